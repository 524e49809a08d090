/*
 * Appends timestamped lines to one file per day in a logs folder beside the program, creating the
 * folder when needed.
 */
using System;
using System.IO;

namespace LearnNote.Commom.System
{
    public static class LogHelper
    {
        private static readonly object fileLock = new object();

        /// <summary>
        /// Appends the line, with its time, to logs/yyyy-MM-dd.log beside the program.
        /// </summary>
        public static void WriteLog(string message)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "logs");
            // The static lock stops calls in this process from writing the file at the same time;
            // it does nothing across processes.
            lock (fileLock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                    DateTime.Now.ToString("HH:mm:ss.fff") + " " + message + Environment.NewLine);
            }
        }
    }
}
