/*
 * Copies a web response into a file in 32 KB chunks, and after each chunk may call two events
 * whose handlers can end the transfer by setting Abort. Download maps every outcome onto a
 * ConnError number and deletes the file at the path for any result but NoError. The credential
 * from SetCredential is sent with each later request of the same instance.
 */
using System;
using System.IO;
using System.Net;

namespace KeyUtilities
{
    public class AbortCheckEventArgs : EventArgs
    {
        /// <summary>
        /// Set by a handler to stop the download.
        /// </summary>
        public bool Abort;
    }

    public class PercentDoneEventArgs : EventArgs
    {
        public int PercentDone;

        /// <summary>
        /// Set by a handler to stop the download.
        /// </summary>
        public bool Abort;

        public PercentDoneEventArgs(int percentDone)
        {
            PercentDone = percentDone;
        }
    }

    /// <summary>
    /// Downloads a URL (http, ftp or file) to a file, asking OnAbortCheck every heartbeatMs and
    /// reporting OnPercentDone as the percentage grows.
    /// </summary>
    public class AsyncWeb
    {
        /// <summary>
        /// Download returns these as int, so callers compare against the numbers, which must stay
        /// as they are.
        /// </summary>
        public enum ConnError
        {
            NoError = 0,
            NoResponse = 1,
            NotFound = 2,
            Aborted = 3,
            WriteError = 4,
            Unknown = 5
        }

        public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
        public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);

        public event AbortCheckEventHandler OnAbortCheck;
        public event PercentDoneEventHandler OnPercentDone;

        /// <summary>
        /// How often, in milliseconds, OnAbortCheck is asked while data arrives.
        /// </summary>
        public int heartbeatMs = 1000;

        /// <summary>
        /// Null until SetCredential is called; while it is null, Download sets no credential on the
        /// request.
        /// </summary>
        private ICredentials _credential;

        public void SetCredential(string user, string password)
        {
            _credential = new NetworkCredential(user, password);
        }

        /// <summary>
        /// Returns a ConnError value as int; a failed or aborted download leaves no file.
        /// </summary>
        public int Download(string url, string path)
        {
            ConnError result = ConnError.NoError;
            try
            {
                WebRequest request = WebRequest.Create(url);
                if (_credential != null)
                {
                    request.Credentials = _credential;
                }
                using (WebResponse response = request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = File.Create(path))
                {
                    // ContentLength is -1 when the response carries no length; percent then stays
                    // 0 for the whole download.
                    long length = response.ContentLength;
                    long done = 0;
                    int lastPercent = -1;
                    // MinValue makes the first chunk always reach the abort check.
                    DateTime nextCheck = DateTime.MinValue;
                    byte[] buffer = new byte[32768];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        // The check comes after the chunk is written, so an abort leaves part of
                        // the file, which the cleanup after the catches deletes.
                        if (DateTime.Now >= nextCheck && OnAbortCheck != null)
                        {
                            // The next check is timed from before the handler runs, so a slow
                            // handler shortens the gap to the following one.
                            nextCheck = DateTime.Now.AddMilliseconds(heartbeatMs);
                            AbortCheckEventArgs check = new AbortCheckEventArgs();
                            OnAbortCheck(this, check);
                            if (check.Abort)
                            {
                                result = ConnError.Aborted;
                                break;
                            }
                        }
                        // The product is taken in long so large files don't overflow: with length
                        // 200000 and done 65536, 6553600 / 200000 gives 32.
                        int percent = length > 0 ? (int)(done * 100 / length) : 0;
                        // Raised only when the whole-number percent changes; with no known length
                        // it fires once, for 0.
                        if (percent != lastPercent && OnPercentDone != null)
                        {
                            lastPercent = percent;
                            PercentDoneEventArgs progress = new PercentDoneEventArgs(percent);
                            OnPercentDone(this, progress);
                            if (progress.Abort)
                            {
                                result = ConnError.Aborted;
                                break;
                            }
                        }
                    }
                }
            }
            catch (WebException e)
            {
                // A 404 reply maps to NotFound, a failure with no response at all to NoResponse,
                // and any other reply to Unknown.
                HttpWebResponse http = e.Response as HttpWebResponse;
                if (http != null && http.StatusCode == HttpStatusCode.NotFound)
                {
                    result = ConnError.NotFound;
                }
                else if (e.Response == null)
                {
                    result = ConnError.NoResponse;
                }
                else
                {
                    result = ConnError.Unknown;
                }
            }
            catch (IOException)
            {
                // An IOException, such as one from creating or writing the file, maps to
                // WriteError.
                result = ConnError.WriteError;
            }
            catch (Exception)
            {
                result = ConnError.Unknown;
            }
            // This also removes a file that was already at the path when the failure came before
            // File.Create replaced it.
            if (result != ConnError.NoError && File.Exists(path))
            {
                File.Delete(path);
            }
            return (int)result;
        }
    }
}
