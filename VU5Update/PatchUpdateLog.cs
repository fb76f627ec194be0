/*
 * Keeps one process-wide log file in the application log folder and feeds it Trace output through
 * a TextWriterTraceListener. The singleton is built on first use: it deletes the file if it has
 * grown past ten megabytes, then opens it for appending. Text reaches the file only while callers
 * have added LogTextListener to Trace.Listeners.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using VCUtility;

namespace VU5Update
{
    public class PatchUpdateLog : IDisposable
    {
        private FileStream objStream;
        private TextWriterTraceListener textListener;
        private const string LOG_FILE = "ftpdownload.log";
        /// <summary>
        /// 10,485,760 bytes. A file one byte larger is deleted at startup; a file of exactly this
        /// size is kept.
        /// </summary>
        private long TEN_MB = 10 * 1024 * 1024;
        #region Singleton model to get updateLog
        private static readonly PatchUpdateLog instance = new PatchUpdateLog();
        private PatchUpdateLog() {
            Initialize(); 
        }
        public void Initialize()
        {
            string LogFolderPath = VCPathManager.LogFolderPath;

            if (!Directory.Exists(LogFolderPath))
                Directory.CreateDirectory(LogFolderPath);

            // Plain concatenation, so LogFolderPath must already end with a directory separator.
            string LogFilePath = LogFolderPath + LOG_FILE;
            if (File.Exists(LogFilePath))
            {
                FileInfo file = new FileInfo(LogFilePath);
                try
                {
                    // A failed delete is ignored, and the new stream then appends to the existing
                    // file.
                    if (file.Length > TEN_MB)
                        File.Delete(LogFilePath);
                }
                catch (Exception e) { }
            }
            // Append mode creates the file if it is missing and writes after any existing content.
            // The stream stays open until Dispose is called.
            objStream = new FileStream(LogFilePath, FileMode.Append);
            textListener = new TextWriterTraceListener(objStream);
        }


        public TextWriterTraceListener LogTextListener
        {
            get
            {
                return textListener;
            }
        }
        public static PatchUpdateLog Instance
        {
            get { return instance; }
        }
        #endregion

        public void Dispose()
        {
            // The listener flushes into the stream, so it goes first.
            if (textListener != null)
            {
                textListener.Dispose();
            }
            if (objStream != null)
            {
                objStream.Dispose();
            }
            GC.SuppressFinalize(this);
        }

        public void LogText(string text)
        {
            // Empty input writes a blank separator line with no timestamp.
            if (string.IsNullOrEmpty(text))
            {
                Trace.WriteLine(string.Empty);
                return;
            }
            // The timestamp is month-day-year followed by 24-hour time, using the invariant
            // culture so the format does not change with the user's locale.
            Trace.WriteLine(text + @", Time Stamp: " + DateTime.Now.ToString(@"MM-dd-yyyy:HH:mm:ss", CultureInfo.InvariantCulture));
        }
    }
}
