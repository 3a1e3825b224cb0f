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
            Application.SetCompatibleTextRenderingDefault(false);

            Application.ThreadException += new ThreadExceptionEventHandler(MainPage.UnhandledThreadExceptionHandler);
            Application.Run(new WrapperForm());
            
        }
    }
}
