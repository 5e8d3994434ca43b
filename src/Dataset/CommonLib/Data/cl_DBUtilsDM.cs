/*
 * Holds the current data module and the table-name settings, and defines a base data module for
 * subclasses to fill in. The constructor registers the new instance as current and installs the DB
 * virtual file manager, security writer and window manager. Initialize loads the configuration,
 * connects, then saves the configuration, in that order. In this base class, each load and update
 * hook returns true without touching its argument, CreateNewVirtualFileID returns 0, and the three
 * Initialize steps do nothing.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Dataset.CommonLib.Data.Firebird;

namespace Dataset.CommonLib.Data
{
    public static class cl_DBUtilsDM
    {
        /// <summary>
        /// Assigned by every Tcl_DBUtilsDM constructor, so the instance built last is the current
        /// one.
        /// </summary>
        static private Tcl_DBUtilsDM _Current;
        static public Tcl_DBUtilsDM Current
        {
            get { return _Current; }
            set { _Current = value; }
        }

        /// <summary>
        /// Plain static fields, not readonly, so they can be reassigned at startup to point at
        /// other table names.
        /// </summary>
        static public string cl_DB_SYSTABLE = "SYSTEM_CFG";
        static public string cl_DB_CLIENT_TABLE = "SYSTEM_CLIENTS";
        static public string cl_DB_USERS_TABLE = "SYSTEM_USERS";
        static public string cl_DB_GROUPS_TABLE = "SYSTEM_GROUPS";
        static public string cl_DB_MEMBERSHIP_TABLE = "SYSTEM_MEMBERSHIP";
        static public string cl_DB_ACL_TABLE = "SYSTEM_ACL";
        static public string cl_DB_FRIGHTS_GTABLE = "GROUP_RIGHTS";
        static public string cl_DB_FRIGHTS_TABLE = "USER_RIGHTS";
        static public string cl_DB_CRIGHTS_GTABLE = "CGROUP_RIGHTS";
        static public string cl_DB_CRIGHTS_TABLE = "CUSER_RIGHTS";
        static public string cl_DB_SYSTEM_FOLDERS = "SYSTEM_FOLDERS";

        // --- Database Version ------------------------------------------
        static public string cl_DB_VERSION_REQUIRED = "1.0.0";
        // ---------------------------------------------------------------
    }

    
    public class Tcl_DBUtilsDM
    {
        static public string cl_INI_CFG_FILENAME = "PROGETTO.CFG";

        /// <summary>
        /// Keeps this placeholder text until a subclass stores a real version.
        /// </summary>
        public string CurrentDBVersion = "Non Disponibile";

        /// <summary>
        /// Creating an instance replaces global state: the current module, the virtual file
        /// manager, the security writer and the window manager.
        /// </summary>
        public Tcl_DBUtilsDM()
        {
            cl_DBUtilsDM.Current = this;
            
            Tcl_VirtualFileManager.Current = new Tcl_DBVirtualFileManager();
            
            cl_SecurityUtils.SecurityProvider.SecurityWriter = new Tcl_DBSecurityWriter();
            
            cl_SecurityUtils.WindowManager = new Tcl_DBWindowManager();
        }


        public virtual void Initialize()
        {
            LoadDBConfiguration();
            ConnectDB();
            SaveDBConfiguration();
        }

        public string CfgFileName()
        {
            // For example, an application path of C:\App gives C:\App\PROGETTO.CFG.
            return cl_Utils.ApplicationPath + "\\" + cl_INI_CFG_FILENAME;
        }
        
        /// <summary>
        /// The base ignores FolderID and maps every folder to one table.
        /// </summary>
        public virtual string VFolderTableName(string FolderID)
        {
            return cl_DBUtilsDM.cl_DB_SYSTEM_FOLDERS;
        }
        
        protected virtual void SaveDBConfiguration()
        {
        }

        protected virtual void ConnectDB()
        {
        }

        protected virtual void LoadDBConfiguration()
        {
        }

        /// <summary>
        /// Returning true while leaving the list untouched means a subclass must override these
        /// hooks for any data to load or save.
        /// </summary>
        public virtual bool LoadUsers(Tcl_UserList UserList)
        {
            return true;
        }

        public virtual bool LoadGroups(Tcl_UserGroupList GroupList)
        {
            return true;
        }

        public virtual bool LoadMemberships(Tcl_UserMembershipList MembershipList)
        {
            return true;
        }

        public virtual bool LoadACL(Tcl_ACLList ACLList)
        {
            return true;
        }

        public virtual bool UpdateDBGridColumns(string ID, GridColumnStylesCollection Columns, Tcl_WriterOperation Operation)
        {
            return true;
        }

        public virtual bool UpdateLastUser(Tcl_SecurityProvider Provider, Tcl_WriterOperation Operation)
        {
            return true;
        }
        
        public virtual bool UpdateUser(Tcl_UserItem UserItem, Tcl_WriterEdOperation Operation)
        {
            return true;
        }

        /// <summary>
        /// The base returns 0 as the file ID.
        /// </summary>
        public virtual int CreateNewVirtualFileID()
        {
            return 0;
        }
        
        public virtual bool WriteVirtualFileData(Tcl_VirtualFile vFile, Stream MS)
        {
            return true;
        }

        public virtual bool ReadVirtualFileData(Tcl_VirtualFile vFile, Stream MS)
        {
            return true;
        }

        public virtual bool LoadVirtualFolder(int ParentID, string FolderID, string FolderKey, Tcl_VirtualFileList Dest)
        {
            return true;
        }


    }

}
