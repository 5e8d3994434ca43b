/*
 * Window base that throws Tcl_Exception from its constructor when the main data module reports the
 * database unavailable.
 */
using System.Windows.Forms;

using Dataset.CommonLib;

namespace Apollo {
	public class TAppWnd : TAppOffLineWnd {

		public TAppWnd() {
			if( !Program.MainDM.DataBaseavailable ) {
				throw new Tcl_Exception("Questa funzione non è disponibile quando il Database è off-line.");
			}
		}

	} // endclass
} // endnamespace
