/*
 * Typed list of virtual file records with no behaviour of its own.
 */
using System.Collections.Generic;

namespace Dataset.CommonLib
{
  public class Tcl_VirtualFileList : System.Collections.Generic.List<Tcl_VirtualFile> {
    public Tcl_VirtualFileList()
      : base() {
    }
  }

}
