/*
 * Routes virtual-file ID creation, folder listing, and file reads and writes to the database
 * helper cl_DBUtilsDM.Current, keeping the base class's working-copy handling unchanged.
 */
using System.IO;

namespace Dataset.CommonLib.Data
{
    /// <summary>
    /// Provides a class extension to the Tcl_VirtualFileManager that works on a database server
    /// </summary>
    public class Tcl_DBVirtualFileManager : Tcl_VirtualFileManager {

        public Tcl_DBVirtualFileManager() : base() { }

        public override int CreateNewFileID() {
            int File_id = cl_DBUtilsDM.Current.CreateNewVirtualFileID();
            // A zero ID from the database is treated as no ID, and the base class's unique-ID
            // generator supplies one instead.
            if (File_id == 0) {
                File_id = base.CreateNewFileID();
            }
            return File_id;
        }

        public override bool LoadFolder(int ParentID,string FolderID, string FolderKey, Tcl_VirtualFileList Dest) {
            return cl_DBUtilsDM.Current.LoadVirtualFolder(ParentID,FolderID, FolderKey, Dest);
        }

        public override bool ReadFileData(Tcl_VirtualFile vFile,Stream MS) {
            return cl_DBUtilsDM.Current.ReadVirtualFileData(vFile,MS);
        }

        public override bool WriteFileData(Tcl_VirtualFile vFile,Stream MS) {
            return cl_DBUtilsDM.Current.WriteVirtualFileData(vFile,MS);
        }
    }
}
