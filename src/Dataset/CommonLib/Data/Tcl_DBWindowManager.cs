using System.Windows.Forms;


namespace Dataset.CommonLib.Data
{
    /// <summary>
    /// Provides a database implementation of the Tcl_WindowManager class
    /// </summary>
    public class Tcl_DBWindowManager : Tcl_WindowManager {
        /// <summary>
        /// Write information about DBGridColumn in a database
        /// </summary>
        public override bool UpdateDBGridColumns(string ID, GridColumnStylesCollection Columns,Tcl_WriterOperation Operation) {
            // Delegates to the data module, which receives the same key and operation for both
            // save and load.
            return cl_DBUtilsDM.Current.UpdateDBGridColumns(ID,Columns,Operation);
        }
    }
}
