/*
 * Declares shared value types for the library: a plain field struct for connection parameters, a
 * delegate for progress reporting, and small enums. These enums cover writer load/save, edit
 * operations, tab ordering, access-control entries, platform kinds and virtual file entries.
 */
using System;

namespace Dataset.CommonLib
{
  /// <summary>
  /// In a C# struct the fields keep their declaration order, so reordering or retyping them changes
  /// the struct's layout.
  /// </summary>
  public struct ConnectionInfo
  {
      public uint cbSize;
      public uint dwParams;
      public uint dwFlags;
      public uint dwPriority;
      /// <summary>
      /// bExclusive and bDisabled are int rather than bool, so they hold a numeric flag.
      /// </summary>
      public int bExclusive;
      public int bDisabled;
      public Guid guidDestNet;
      public IntPtr hWnd; 
      public uint uMsg ;
      public uint lParam;
      public uint ulMaxCost;
      public uint ulMinRcvBw;
      public uint ulMaxConnLatency;
  }  

  public enum Tcl_WriterOperation
  {
    woLoad,
    woSave
  }

  public enum Tcl_WriterEdOperation { ewoInsert , ewoUpdate , ewoDelete }

  public enum Tcl_TabOrderScheme
  {
    AcrossFirst,
    DownFirst
  }

  /// <summary>
  /// Progress and Total arrive as two counts, and the receiver works out the share itself; for
  /// example, 250 of 1000 is a quarter.
  /// </summary>
  public delegate void Tcl_ProgressEvent(object sender, long Progress, long Total);

  public enum Tcl_ACL_Type
  {
    atUser,
    atGroup
  }

  public enum Tcl_ACL_TargetType
  {
    attNormal,
    attControl
  }

  public enum Tcl_ACL_EntryType
  {
    aclRead,
    aclChange,
    aclCreate,
    aclDelete,
    aclPrint
  }

  /// <summary>
  /// aesUnassigned is the zero member, so a freshly created status starts unassigned.
  /// </summary>
  public enum Tcl_ACL_EntryStatus
  {
    aesUnassigned,
    aesEnabled,
    aesDisabled
  }

  public enum Tcl_MobilePlatformType
  {
    Unknown,
    Standard,
    Professional,
    ProfessionalW
  }

  public enum Tcl_VirtualFileAttr
  {
    faFile,
    faDirectory,
    faParentDirectory
  }

}
