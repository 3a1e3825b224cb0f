/*
 * Starts the Windows Forms app: sets up rendering, crash logging, a UI-thread exception handler
 * and sound, then runs a WrapperForm until it closes.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Little_Strike
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);

            CrashDebugger.setup("CrashLog");
            Application.ThreadException += new ThreadExceptionEventHandler(MainPage.UnhandledThreadExceptionHandler);
            Sound.initSound();
            Application.Run(new WrapperForm());
            
        }
    }
}
