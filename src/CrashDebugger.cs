/*
 * Appends diagnostic lines to a text file named at setup in the current directory, with one lock
 * serialising writes from any thread.
 */
using System;
using Microsoft;
using System.IO;

namespace Little_Strike
{
    class CrashDebugger
    {
        public static String path = "";
        private static Object lockToken = new Object();
        public static bool enableDebugger = false;

        public static void setup(String name)
        {
            path = Path.GetFullPath(Directory.GetCurrentDirectory() + "\\" + name + ".txt");
        }

        /// <summary>
        /// Writes only when enableDebugger is set and setup has run. Each call opens, appends to
        /// and closes the file.
        /// </summary>
        public static void WriteLine(String s)
        {
            if (enableDebugger && path != "")
            {
                lock (lockToken)
                {
                    using (StreamWriter sw = File.AppendText(path))
                    {
                        sw.WriteLine(s);
                    }
                }
            }
        }

        /// <summary>
        /// Same as WriteLine but ignores enableDebugger, needing only setup.
        /// </summary>
        public static void MustWriteLine(String s)
        {
            if (path != "")
            {
                lock (lockToken)
                {
                    using (StreamWriter sw = File.AppendText(path))
                    {
                        sw.WriteLine(s);
                    }
                }
            }
        }
    }
}
