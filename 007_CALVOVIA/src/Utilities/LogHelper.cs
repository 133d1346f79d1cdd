/*
 * Appends exception entries to a per-day file under the application base directory and returns a
 * fresh identifier for each entry, so the same id can be shown elsewhere and found in the file.
 */
using System;
using System.IO;

namespace CALVOVIA.Utilities
{
    /// <summary>
    /// 日志：每天一个文件，App_Data/Logs/yyyyMMdd.log
    /// </summary>
    public static class LogHelper
    {
        private static readonly object _locker = new object();

        /// <summary>
        /// 写入异常，返回该条日志的编号
        /// </summary>
        public static string WriteLog(Exception exception)
        {
            return WriteLog(exception, null);
        }

        public static string WriteLog(Exception exception, string message)
        {
            // The "N" format gives 32 hex digits with no hyphens.
            string logId = Guid.NewGuid().ToString("N");
            string directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Logs");
            // Layout: bracketed timestamp and id, the message (empty when null), a newline, the
            // exception's text, then a closing newline.
            string entry = string.Format("[{0:yyyy-MM-dd HH:mm:ss}] [{1}] {2}{3}{4}{3}", DateTime.Now, logId, message, Environment.NewLine, exception);

            // The lock serializes writes within this process so concurrent entries do not
            // interleave; the folder is created on demand.
            lock (_locker)
            {
                Directory.CreateDirectory(directory);
                // DateTime.Now is read a second time here, so an entry written across midnight can
                // carry the earlier day's timestamp in the later day's file.
                File.AppendAllText(Path.Combine(directory, DateTime.Now.ToString("yyyyMMdd") + ".log"), entry);
            }
            return logId;
        }
    }
}
