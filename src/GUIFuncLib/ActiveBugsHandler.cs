/*
 * Both Log overloads end in one writer, so exceptions and levelled messages share file naming and
 * line format.
 */
using System;
using System.IO;
using CommonInterfaces;

namespace GUIFuncLib
{
    /// <summary>
    /// Appends dated lines to &lt;source&gt;.log in the program's base folder.
    /// </summary>
    public static class ActiveBugsHandler
    {
        public static void Log(Exception ex, string source)
        {
            Write(source, ex.ToString());
        }

        public static void Log(LogInfoLevel level, string message, string source)
        {
            // The level prints as its enum name, giving "LogInfoLow: message".
            Write(source, level + ": " + message);
        }

        private static void Write(string source, string text)
        {
            // File.AppendAllText creates the log on first write; the trailing space in the format
            // separates the time from the text.
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, source + ".log"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
        }
    }
}
