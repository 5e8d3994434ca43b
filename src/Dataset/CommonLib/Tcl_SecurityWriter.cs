namespace Dataset.CommonLib
{
    /// <summary>
    /// Provides a base implementation of a Writer that persist security info used by the Dataset.CommonLib.Tcl_SecurityProvider class
    /// </summary>
    public class Tcl_SecurityWriter {

        /// <summary>
        /// Load Users definitions from a DataSource into a Tcl_UserList
        /// </summary>
        /// <param name="UserList">A Tcl_UserList that will receive user definition</param>
        public virtual bool LoadUsers(Tcl_UserList UserList) {
            // Every load and update in this base writer does nothing and reports success, so a
            // provider wired to it runs with empty lists and never fails.
            return true;
        }
        /// <summary>
        /// Load User Groups definitions from a DataSource into a Tcl_UserGroupList
        /// </summary>
        /// <param name="GroupList">A Tcl_UserGroupList that will receive user defintion</param>
        public virtual bool LoadGroups(Tcl_UserGroupList GroupList) {
            // Returns true without touching GroupList, leaving it as the caller passed it.
            return true;
        }
        /// <summary>
        /// Load User-Groups memberships from a DataSource into a Tcl_UserMembershipList
        /// </summary>
        /// <param name="MembershipList">A Tcl_UserMembershipList that will receive membership association</param>
        public virtual bool LoadMemberships(Tcl_UserMembershipList MembershipList) {
            // Returns true without touching MembershipList; no user is added to any group here.
            return true;
        }
        /// <summary>
        /// Load access control list from a DataSource into a Tcl_ACLList
        /// </summary>
        /// <param name="ACLList">A Tcl_ACLList that will receive access control lists</param>
        public virtual bool LoadACL(Tcl_ACLList ACLList) {
            // Returns true without touching ACLList, so no access entry exists unless a subclass
            // loads one.
            return true;
        }
        /// <summary>
        /// Update data source with last user logged
        /// </summary>
        public virtual bool UpdateLastUser(Tcl_SecurityProvider Provider,Tcl_WriterOperation Operation) {
            // Success is reported even though no last-user record is written.
            return true;
        }
        /// <summary>
        /// Apply operation to user definition in the data source
        /// </summary>
        public virtual bool UpdateUser(Tcl_UserItem UserItem, Tcl_WriterEdOperation Operation) {
            // No user change is persisted here; override to make the operation take effect.
            return true;
        }
        /// <summary>
        /// Apply operation to user group in the data source
        /// </summary>
        public virtual bool UpdateGroup(Tcl_UserGroupItem GroupItem, Tcl_WriterEdOperation Operation) {
            return true;
        }
        /// <summary>
        /// Apply operation to User Group membership
        /// </summary>
        public virtual bool UpdateMembership(Tcl_UserMembershipItem MembershipItem, Tcl_WriterEdOperation Operation) {
            return true;
        }
        /// <summary>
        /// Apply operation to an access control list
        /// </summary>
        public virtual bool UpdateACL(Tcl_ACLItem ACLItem, Tcl_WriterEdOperation Operation) {
            return true;
        }
    }
}
