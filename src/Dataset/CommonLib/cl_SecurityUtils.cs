/*
 * Turns controls on and off according to the current user's rights, taken from a shared security
 * provider that can be replaced. GetControlPath builds a backslash-separated path from the nearest
 * form down to the control. cl_Enabled and cl_Visible look that path up: a request to enable or
 * show can be turned into false, while a request to disable or hide is applied with no lookup. The
 * class also holds a shared window manager and the fixed user and group names.
 */
using System;
using System.Windows.Forms; 

namespace Dataset.CommonLib
{
  public static class cl_SecurityUtils
  {
    #region metodi
    //-----------------------------------------------
    private static Tcl_SecurityProvider _cl_SecurityProvider = new Tcl_SecurityProvider();
    /// <summary>
    /// Static and settable, so replacing the provider changes the rights used by every later
    /// cl_Enabled and cl_Visible call.
    /// </summary>
    public static Tcl_SecurityProvider SecurityProvider
    {
      get
      {
        return _cl_SecurityProvider;
      }
      set
      {
        _cl_SecurityProvider = value;
      }
    }
    //-----------------------------------------------
    private static Tcl_WindowManager _cl_WindowManager = new Tcl_WindowManager();
    public static Tcl_WindowManager WindowManager
    {
      get
      {
        return _cl_WindowManager;
      }
      set
      {
        _cl_WindowManager = value;
      }
    }
    //-----------------------------------------------
    public static string GetControlPath(Control aControl)
    {
      string sOut = "";
      Control vCtrl = aControl;
      do
      {
        // Tcl_Window is tested first so that it contributes its cl_WindowID() rather than a type
        // name or Name.
        if (vCtrl is Tcl_Window)
          sOut = "\\" + (vCtrl as Tcl_Window).cl_WindowID() + sOut;
        else if (vCtrl is Form)
          sOut = "\\" + vCtrl.GetType().Name + sOut;
        else
          sOut = "\\" + vCtrl.Name + sOut;

        // The walk stops at the first Form even if that form has a parent, so the path is rooted
        // at the nearest form.
        if (vCtrl is Form)
          vCtrl = null;
        else
          vCtrl = vCtrl.Parent;

      } while (vCtrl != null);

      return sOut;
    }
    //-----------------------------------------------
    public static void cl_Enabled(object aControl, bool Enabled)
    {
      // Only a request to enable is checked. An aclChange entry with status aesDisabled turns
      // Enabled to false, and any other status keeps the requested value.
      if (Enabled)
      {
        string sPath = "";
        if (aControl is Control)
          sPath = GetControlPath((Control)aControl);
        else
          throw new Exception("Tipo Oggetto non supportato in cl_Enabled");

        if (SecurityProvider.CurrentUser().GetAclStatus(Tcl_ACL_TargetType.attControl, sPath, Tcl_ACL_EntryType.aclChange) == Tcl_ACL_EntryStatus.aesDisabled)
          Enabled = false;
      }

      // A non-Control argument throws whether Enabled is true or false: in the branch above when
      // true, here when false.
      if (aControl is Control)
        (aControl as Control).Enabled = Enabled;
      else
        throw new Exception("Tipo Oggetto non supportato in cl_Enabled");
    }
    //-----------------------------------------------
    public static void cl_Visible(object aControl, bool Visible)
    {
      if (Visible)
      {
        string sPath = "";
        if (aControl is Control)
          sPath = GetControlPath((Control)aControl);
        else
          throw new Exception("Tipo Oggetto non supportato in cl_Enabled");

        // Visibility checks aclRead, not aclChange, so a user may see a control yet still be
        // blocked from enabling it.
        if (SecurityProvider.CurrentUser().GetAclStatus(Tcl_ACL_TargetType.attControl, sPath, Tcl_ACL_EntryType.aclRead) == Tcl_ACL_EntryStatus.aesDisabled)
          Visible = false;
      }

      if (aControl is Control)
        (aControl as Control).Visible = Visible;
      else
        throw new Exception("Tipo Oggetto non supportato in cl_Enabled");
    }
    #endregion

    #region costanti
    public static string cl_SYSTEM_USER = "sysuser";
    public static string cl_SYSTEM_PWD = "<SYSTEM_PASSWORD>";

    public static string cl_ADMIN_USER = "administrator";
    public static string cl_ADMIN_DEFAULT_PWD = "admin";

    public static string cl_SYSTEM_GROUP = "System";
    public static string cl_ADMIN_GROUP = "Administrators";

    public static string cl_EVERYONE_GROUP = "Everyone";

    #endregion
  }
}
