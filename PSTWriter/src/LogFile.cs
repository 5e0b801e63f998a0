using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Logger
{
    /// <summary>
    /// The writers' log: each entry is appended as one line, with its time, to the file given.
    /// </summary>
    public class LogFile
    {
        private readonly string m_strLogFilePath;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogFile(string p_strLogFilePath)
        {
            m_strLogFilePath = p_strLogFilePath;
        }

        /// <summary>
        /// Logs an exception with the class and function it was caught in, its message and stack trace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogError(string p_strClassName, string p_strFunctionName, Exception p_excp)
        {
            LogInformation("ERROR in " + p_strClassName + "." + p_strFunctionName + ": " + p_excp);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogInformation(string p_strMessage)
        {
            File.AppendAllText(m_strLogFilePath, DateTime.Now.ToString("s") + " " + p_strMessage + Environment.NewLine);
        }
    }
}
