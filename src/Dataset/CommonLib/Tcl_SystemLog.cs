/*
 * Keeps an in-memory list of log lines and can mirror each one to a text file. Add shapes the
 * message with a prefix, flattened line breaks and a timestamp, then stores it and drops the
 * oldest entries once LogMaxItems is exceeded. It then appends the same text to LogFileName and
 * raises onAddLog. AddVerbose also raises onAddLogNotify, and LastLogMessage holds the formatted
 * text of the latest entry.
 */
using System;
using System.Collections;

using System.IO;

namespace Dataset.CommonLib
{
    public class Tcl_SystemLog
    {
        //
        // Log Items
        //
        private ArrayList _Items = null;
        public string LastLogMessage = null;
        //
        // Log File attributes
        //
        public string LogFileName = null;
        public UInt32 LogMaxSize = 0;
        public UInt32 LogReduceSize = 0;
        public int LogMaxItems = 0;

        public bool IncludeTimeStamp = false;
        public bool IncludeMemUsage = false;
        public bool SuppressCRLF = false;
        public bool IncludeFunctionName = false;

        public string LogItemPrefix = null;

        public Tcl_SystemLog()
        {
            _Items = new System.Collections.ArrayList();
        }

        public int Count
        {
            get {
                return _Items.Count;
            }
        }

        public string this[int Index]
        {
            get {
                return _Items[Index].ToString();
            }
        }

        public event EventHandler onAddLogNotify;
        public event EventHandler onAddLog;


        public void Clear()
        {
            _Items.Clear();
        }

        public int Add(string S)
        {
            int R = -1;

            // The prefix is added before line breaks are replaced, so a CR or LF inside it is
            // flattened too; the timestamp is put in front afterwards in the current culture's
            // general date format.
            if (!string.IsNullOrEmpty(LogItemPrefix))
                S = LogItemPrefix + S;

            this.LastLogMessage = S;
            if (SuppressCRLF) {
                this.LastLogMessage = this.LastLogMessage.Replace('\r', ' ');
                this.LastLogMessage = this.LastLogMessage.Replace('\n', ' ');
            }

            if (IncludeMemUsage) {
                throw new Exception("Include Mem Usage not implemented yet..");

            }

            if (IncludeTimeStamp) {
                this.LastLogMessage =
                    string.Format("{0:G}", System.DateTime.Now) + " : " + this.LastLogMessage;
            }

            // ArrayList.Add returns the new item's index, and subtracting the trimmed count keeps
            // R pointing at the new item. For example, with LogMaxItems 10 and 10 items stored, R
            // is 10, one item is removed and 9 is returned.
            R = _Items.Add(this.LastLogMessage);

            // Check Log Size...
            if (LogMaxItems > 0) {
                if (this.Count > LogMaxItems) {
                    R -= this.ReduceLogItems(LogMaxItems);
                }
            }

            // File.AppendText creates the file when it is missing. Any failure to open or write it
            // is caught and ignored, so the in-memory entry and the onAddLog event still happen.
            if (!string.IsNullOrEmpty(LogFileName))
            {
                try
                {                       
                    StreamWriter W = File.AppendText(LogFileName);
                    try
                    {
                        W.WriteLine(this.LastLogMessage);
                    }
                    finally
                    {
                        W.Close();
                    }
                }
                catch (Exception) 
                {
                }
            }

            if (onAddLog != null)
                onAddLog(this, EventArgs.Empty);

            return R;
        }

        public int AddVerbose(string S)
        {
            // Add raises onAddLog before this raises onAddLogNotify, so handlers of both see the
            // entry already stored.
            int R = this.Add(S);
            if (onAddLogNotify != null)
                onAddLogNotify(this, EventArgs.Empty);

            return R;
        }

        public void ReduceLogFile(UInt32 NewSizeBytes)
        {
            throw new Exception("Tcl_SystemLog.ReduceLogFile not implemented");
        }

        /// <summary>
        /// Removes entries from the front, oldest first, until at most NewCount remain, and returns
        /// how many were removed. A NewCount of 0 empties the list and a negative count throws.
        /// </summary>
        public int ReduceLogItems(int NewCount)
        {
            int R = 0;
            if (NewCount < 0) throw new Exception("Cannot reduce log items to a negative number.");

            while (this.Count > NewCount) {
                _Items.RemoveAt(0);
                R++;
            }

            return R;
        }

        public void ResetLog()
        {
            // The list is cleared before the file name check, so it is emptied even when the call
            // throws for a missing LogFileName.
            this._Items.Clear();

            if (string.IsNullOrEmpty(LogFileName))
                throw new Exception("LogFileName not specified.");

            try {
                // File.Create truncates an existing file to zero length or creates a new one;
                // failures are ignored.
                System.IO.File.Create(LogFileName).Close();
            } catch (Exception) 
            { }
        }
    }

}
