using System;
using System.IO;

namespace Dataset.CommonLib
{
    /// <summary>
    /// Manager class for Tcl_VirtualFile
    /// Provides access to virtual files by implementing base methods for file manipulation
    /// New virtual file access types must subclassing this type and create an instance that replaces the existing
    /// </summary>
    public class Tcl_VirtualFileManager {

        /// <summary>
        /// The last error message encountered
        /// </summary>
        protected string LastError;

        public Tcl_VirtualFileManager() { }

        /// <summary>
        /// Return last error message
        /// </summary>
        public string LastErrorMessage {
            get { return LastError; }
        }

        /// <summary>
        /// Compute the working file area used to create working copies from virtual files
        /// </summary>
        public string WorkFolder {
            // Working copies go in a "Temp" folder under the application path, for example
            // "\Program Files\App\Temp".
            get { return cl_Utils.PathTerminate(cl_Utils.ApplicationPath) + "Temp"; }
        }

        /// <summary>
        /// Create a new id value that will later be assigned to a virtual file
        /// </summary>
        public virtual int CreateNewFileID() {
            // Base IDs come from cl_Utils.GetUniqueID; subclasses may replace this with a
            // database-issued value.
            return cl_Utils.GetUniqueID();
        }

        /// <summary>
        /// Searches a Virtual Folder and return the content into a Tcl_VirtualFileList
        /// </summary>
        public virtual bool LoadFolder(int ParentID, string FolderID, string FolderKey, Tcl_VirtualFileList Dest) {
            // The base manager reports success but leaves Dest untouched, so every folder appears
            // empty.
            return true;
        }

        public virtual bool WriteFileData(Tcl_VirtualFile vFile,Stream MS) {
            return true;
        }

        public virtual bool ReadFileData(Tcl_VirtualFile vFile,Stream MS) {
            // Base read succeeds without writing bytes, so a working copy keeps only the length
            // set by CreateWorkingCopy.
            return true;
        }

        /// <summary>
        /// Returns true only when the shell started a process for the copy; on any failure the
        /// working copy is removed and the message kept in LastErrorMessage.
        /// </summary>
        public bool OpenVirtualFile(Tcl_VirtualFile vFile) {
            bool res = false;
            try {
                
                // An empty path means the copy failed; its own error was already recorded and is
                // replaced by the message below.
                string sWorking = CreateWorkingCopy(vFile);
                if (cl_Utils.IsNullOrEmptyString(sWorking))
                    throw new Exception("Call to CreateWorkingCopy failed.");

                string sPath = cl_Utils.ExtractFilePath(sWorking);
                System.Diagnostics.ProcessStartInfo staInfo = new System.Diagnostics.ProcessStartInfo();
                staInfo.Verb = "open";
                staInfo.WorkingDirectory = sPath;
                staInfo.FileName = sWorking;
                // UseShellExecute lets the shell pick the program registered for the file's
                // extension.
                staInfo.UseShellExecute = true;

                using (System.Diagnostics.Process edit = new System.Diagnostics.Process()) {
                    edit.StartInfo = staInfo;
                    res = edit.Start();
                }
            }
            catch (Exception e) {
                LastError = e.Message;
                DeleteWorkingCopy(vFile);
            }
            return res;
        }

        /// <summary>
        /// A read-only attribute is cleared first because deleting a read-only file throws.
        /// </summary>
        public bool DeleteWorkingCopy(Tcl_VirtualFile vFile) {
            bool res = false;
            try {
                FileInfo fi = new FileInfo(GetWorkingFileName(vFile));
                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    fi.Attributes = FileAttributes.Normal;
                fi.Delete();
                res = true;
            }
            catch (Exception e) {
                LastError = e.Message;
                // The error is kept in LastError before CheckUserAbortEx runs, so it stays
                // recorded even if that call throws.
                cl_Utils.CheckUserAbortEx(e);
            }
            return res;
        }

        public string GetWorkingFileName(Tcl_VirtualFile vFile) {
            // The ID prefix keeps files with the same name apart, for example ID 42 and
            // "report.pdf" give "42 - report.pdf".
            return cl_Utils.PathTerminate(WorkFolder) + vFile.ID.ToString() + " - " + vFile.FileFullName;
        }

        public string CreateWorkingCopy(Tcl_VirtualFile vFile) {
            string sWorking = "";
            try {
                string sTarget = GetWorkingFileName(vFile);

                cl_Utils.CreateDirTree(WorkFolder);
                // FileMode.Create truncates any existing copy of the same file, so every open
                // downloads fresh data.
                using (Tcl_FileStream tcl_fs = new Tcl_FileStream(sTarget, FileMode.Create)) {
                    using (Tcl_ProgressDialog tcl_p = new Tcl_ProgressDialog()) {
                        tcl_p.ProgressInt.Description = "Download in corso";
                        tcl_p.ProgressInt.Details = "File : " + vFile.FileFullName;
                        // Presizing to FileSize lets the progress events measure against the final
                        // length; Position is reset so data is written from the start.
                        tcl_fs.SetLength(vFile.FileSize);
                        tcl_fs.Position = 0;
                        tcl_fs.onProgress += new Tcl_ProgressEvent(tcl_p.evOnProgress);
                        if (ReadFileData(vFile, tcl_fs)) {
                            sWorking = sTarget;
                         }
                        else {
                            throw new Exception("Tcl_VirtualFileManager.ReadFileData failed");
                        }
                    }
                }
            }
            catch (Exception e) {
                LastError = e.Message;
                // The partly written file is removed so a failed download never leaves a copy that
                // looks complete.
                DeleteWorkingCopy(vFile);
                cl_Utils.CheckUserAbortEx(e);
            }
            return sWorking;
        }

        /// <summary>
        ///  Current File Manager
        /// Initially set to an instance of Tcl_VirtualFileManager returning an empty folder and virtual access to file
        /// Sublcass Tcl_VirtualFileManager and assign an instance to Current to implement the required access methods
        /// </summary>
        public static Tcl_VirtualFileManager Current = new Tcl_VirtualFileManager();
    }
}
