/*
 * Writes each error record as one line of a plain text log file, and never lets a failure while
 * logging reach the caller.
 */
using System;
using System.IO;

namespace eBilling_Details.Models
{
    public class ErrorDetails
    {
        public DateTime dtErrorTime { get; set; }
        public string strErrorOriginalDetails { get; set; }
        public string strErrorFunctionName { get; set; }
    }

    public class ErrorLogging
    {
        public void insertErrorDetails(ErrorDetails objError)
        {
            try
            {
                string strLogPath = Path.Combine(AppContext.BaseDirectory, "logs");
                Directory.CreateDirectory(strLogPath);
                // The file is named by the error's own date, so each record lands in
                // error_yyyyMMdd.log for that day, and each line reads time | function | message.
                File.AppendAllText(Path.Combine(strLogPath, "error_" + objError.dtErrorTime.ToString("yyyyMMdd") + ".log"),
                    objError.dtErrorTime.ToString("yyyy-MM-dd HH:mm:ss") + " | " + objError.strErrorFunctionName + " | " + objError.strErrorOriginalDetails + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
