/*
 * Abstract error log that writes timestamped lines to a text file under GetRootLogPath and
 * switches between two file names once the current file passes 100000 bytes. LogError and LogInfo
 * take _lockObj, and LogError first drops repeats of the same type id from the same thread within
 * one second. Each new file starts with a line built from GetDeviceInfo, which subclasses supply.
 * Failures while creating or writing the file are swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Core.DeviceInfo;
using Core.Helpers.Logger;

namespace Common.Util
{
    public abstract class Logger : ILogger
    {
        private StreamWriter _streamWriter;

        protected abstract IDeviceInfo GetDeviceInfo();

        /// <summary>
        /// Keyed by type id plus thread id and holds the last time that pair was written; cleared
        /// on each file rollover.
        /// </summary>
        private readonly Dictionary<string, DateTime> _errorIdAndLastWritingTimeDictionary = new Dictionary<string, DateTime>();

        /// <summary>
        /// GetDeviceInfo is called from this base constructor, before the derived constructor body
        /// runs; any failure leaves the writer null, and WriteLogMessage tries again on the next
        /// write.
        /// </summary>
        protected Logger()
        {
            try
            {
                _streamWriter = CreateNewLogFile();
            }
            catch { }
        }

        private readonly object _lockObj = new object();

        private bool _useFirstLogFile = true;

        public string CombineFullNameLogFile()
        {
			lock (_lockObj)
			{
				return Path.Combine(GetRootLogPath(), _useFirstLogFile ? "errors.txt" : "errors2.txt");
			}
        }

        public void LogError(Exception ex, string typeId, string info = null, bool criticalError = false)
        {
            lock (_lockObj)
            {
                if (ShouldErrorBeSkipped(typeId))
                    return;

                // Example: info "Load", message "Timeout" and type "A1" give "Load - Timeout
                // (A1)"; a null info makes the line start with " - ".
                string errorMessage = info + " - " + ex.Message + " (" + typeId + ")";
                if (criticalError)
                    errorMessage += Environment.NewLine + ex.StackTrace;

                WriteLogMessage(errorMessage);
            }
        }
        public void LogInfo(string info)
        {
            lock (_lockObj)
            {
                WriteLogMessage(info);
            }
        }

        protected virtual string GetRootLogPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        private void WriteLogMessage(string logMessage)
        {
            try
            {
                if (_streamWriter == null)
                {
                    _streamWriter = CreateNewLogFile();
                }

                // The time is UTC, with day, abbreviated month and 24-hour time but no year.
                string fullLogMessage = $"{DateTime.UtcNow:dd/MMM H:mm:ss} {logMessage}";
                _streamWriter.WriteLine(fullLogMessage);

                // On a rollover the flag flips first, so the new file takes the other name and the
                // full file is kept.
                if (_streamWriter.BaseStream.Length > 100000)
                {
                    _streamWriter?.Dispose();
                    _errorIdAndLastWritingTimeDictionary.Clear();
                    _useFirstLogFile = !_useFirstLogFile;
                    _streamWriter = CreateNewLogFile();
                }
            }
            catch
            {

            }
        }

        private StreamWriter CreateNewLogFile()
        {
            var logFileName = CombineFullNameLogFile();
            // Opening with append false truncates the file, so a name reused after two rollovers
            // loses what it held; AutoFlush keeps BaseStream.Length current for the size check.
            var streamWriter = new StreamWriter(logFileName, false)
            {
                AutoFlush = true
            };

            var deviceInfo = GetDeviceInfo();
            var versionMessage = $"Lornelio Cloud: {deviceInfo.AppVersion}; OS: {deviceInfo.SystemName} {deviceInfo.SystemVersion}; Model: {deviceInfo.DeviceName}";
            streamWriter.WriteLine(versionMessage);

            return streamWriter;
        }

        /// <summary>
        /// Only written entries refresh the timestamp. Example: an entry written at 0 s, repeats at
        /// 0.5 s and 0.9 s are skipped, and a repeat at 1.2 s is written and restarts the window.
        /// </summary>
        private bool ShouldErrorBeSkipped(string typeId)
        {
            var key = typeId + Thread.CurrentThread.ManagedThreadId.ToString();
            if (!_errorIdAndLastWritingTimeDictionary.ContainsKey(key))
            {
                _errorIdAndLastWritingTimeDictionary[key] = DateTime.UtcNow;
                return false;
            }
            else
            {
                var secondsSinceLastFix = DateTime.UtcNow - _errorIdAndLastWritingTimeDictionary[key];
                if (secondsSinceLastFix.TotalSeconds > 1)
                {
                    _errorIdAndLastWritingTimeDictionary[key] = DateTime.UtcNow;
                    return false;
                }
            }
            return true;
        }
    }
}
