using System.Data.SqlClient;
using Dataset.CommonLib.Data;

namespace Dataset.CommonLib.Data
{
    /// <summary>
    /// Provides an implementation of Tcl_SecurityWriter operating on a database 
    /// </summary>
    public class Tcl_DBSecurityWriter : Tcl_SecurityWriter {

        /// <summary>
        /// Load Users definitions from a DataSource into a Tcl_UserList
        /// </summary>
        /// <param name="UserList">A Tcl_UserList that will receive user definition</param>
        public override bool LoadUsers(Tcl_UserList UserList) {
            // Every call goes through cl_DBUtilsDM.Current, so the database used is whichever
            // instance is current at call time.
            return cl_DBUtilsDM.Current.LoadUsers(UserList);
        }
        /// <summary>
        /// Load User Groups definitions from a DataSource into a Tcl_UserGroupList
        /// </summary>
        /// <param name="GroupList">A Tcl_UserGroupList that will receive user defintion</param>
        public override bool LoadGroups(Tcl_UserGroupList GroupList) {
            return cl_DBUtilsDM.Current.LoadGroups(GroupList);
        }
        /// <summary>
        /// Load User-Groups memberships from a DataSource into a Tcl_UserMembershipList
        /// </summary>
        /// <param name="MembershipList">A Tcl_UserMembershipList that will receive membership association</param>
        public override bool LoadMemberships(Tcl_UserMembershipList MembershipList) {
            return cl_DBUtilsDM.Current.LoadMemberships(MembershipList);
        }
        /// <summary>
        /// Load access control list from a DataSource into a Tcl_ACLList
        /// </summary>
        /// <param name="ACLList">A Tcl_ACLList that will receive access control lists</param>
        public override bool LoadACL(Tcl_ACLList ACLList) {
            // The result of the data module is passed back unchanged; false from it means the list
            // load failed.
            return cl_DBUtilsDM.Current.LoadACL(ACLList);
        }
        /// <summary>
        /// Update data source with last user logged
        /// </summary>
        public override bool UpdateLastUser(Tcl_SecurityProvider Provider,Tcl_WriterOperation Operation) {
            // Only users and last-user updates are overridden here; group, membership and ACL
            // updates still fall back to the base, which writes nothing and returns true.
            return cl_DBUtilsDM.Current.UpdateLastUser(Provider,Operation);
        }
        /// <summary>
        /// Apply operation to user definition in the data source
        /// </summary>
        public override bool UpdateUser(Tcl_UserItem UserItem, Tcl_WriterEdOperation Operation) {
            return cl_DBUtilsDM.Current.UpdateUser(UserItem, Operation);
        }
    }
}
