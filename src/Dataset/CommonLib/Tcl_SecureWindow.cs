/*
 * Window base that checks the current user's read permission for this window while it is being
 * constructed, and throws Tcl_Exception if access is disabled. It then scans the user's ACL for
 * control entries that belong to this window.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections;

namespace Dataset.CommonLib
{
	public class Tcl_SecureWindow : Tcl_Window
	{
		public Tcl_SecureWindow()
		{
			Tcl_ACL_EntryStatus Result = cl_SecurityUtils.SecurityProvider.CurrentUser().GetAclStatus(Tcl_ACL_TargetType.attNormal, this.cl_WindowID(), Tcl_ACL_EntryType.aclRead);
			if( Result == Tcl_ACL_EntryStatus.aesDisabled )
				throw new Tcl_Exception("Accesso Negato");

			ApplyControlPolicies();
		}

		protected void ApplyControlPolicies()
		{
			System.Collections.ArrayList ControlPolicies = new System.Collections.ArrayList();
			Tcl_ACLList window_acl = new Tcl_ACLList();
			cl_SecurityUtils.SecurityProvider.CurrentUser().ACL(window_acl);
			for(int i=0; i<window_acl.Count(); i++)
			{
				if( window_acl[i].ACL_TargetType == Tcl_ACL_TargetType.attControl )
				{
					string TargetName = window_acl[i].ACL_TargetName;

					// Target names are backslash paths. For example "\Wnd\Btn" becomes "Wnd\Btn"
					// and then "Wnd", which is compared with cl_WindowID ignoring case.
					if( TargetName[0] == '\\' )
						TargetName = TargetName.Substring(1);

					int I = TargetName.IndexOf('\\');
					if( I >= 0 ) TargetName = TargetName.Substring(0,I);

					if( TargetName.ToUpper() == this.cl_WindowID().ToUpper() )
					{
						ControlPolicies.Add(window_acl[i].ACL_TargetName);
					}
				}
			}
		}
	}
}
