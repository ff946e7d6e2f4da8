using System;
using System.IO;

namespace ErrorHandler
{
    /// <summary>
    /// Writes errors to ErrorLog.txt in the application's base directory.
    /// </summary>
    public class ErrorHandlerClass
    {
        /// <summary>
        /// Appends one line with the time, the module and the message.
        /// </summary>
        public void GetErrorMessage(string vMessage, string vModule)
        {
            string vPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog.txt");
            File.AppendAllText(vPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + vModule + " : " + vMessage + Environment.NewLine);
        }
    }
}
