using System.Windows.Forms;

namespace Dataset.CommonLib
{
    /// <summary>
    /// Manager that saves and restores the DBGrid column configuration of Tcl_Window instances
    /// </summary>
    public class Tcl_WindowManager {
        /// <summary>
        /// Called to write information about DBGridColumn in a data source
        /// Instances of Tcl_DBWindowManager override this method for writing the data in a database
        /// </summary>
        public virtual bool UpdateDBGridColumns(string ID, GridColumnStylesCollection Columns, Tcl_WriterOperation Operation) {
            // Base version writes and reads nothing and reports success, so saved grid layouts are
            // lost unless a subclass is installed.
            return true;
        }
        /// <summary>
        /// Save configuration information about DBGrid style for a Tcl_Window instance
        /// </summary>
        /// <param name="aForm">Tcl_Window to process</param>
        public void SaveDBGrids(Tcl_Window aForm) {
            CycleAllDBGrids(aForm, aForm, Tcl_WriterOperation.woSave);
        }
        /// <summary>
        /// Restore configuration information about DBGrid style for a Tcl_Window instance
        /// </summary>
        /// <param name="aForm">Tcl_Window to process</param>
        public void RestoreDBGrids(Tcl_Window aForm) {
            CycleAllDBGrids(aForm,aForm,Tcl_WriterOperation.woLoad);
        }
        /// <summary>
        /// Walks the control tree depth first; a grid's own child controls are not searched, only
        /// non-grid controls are descended into.
        /// </summary>
        private void CycleAllDBGrids(Tcl_Window aForm, Control StartControl, Tcl_WriterOperation Operation) {
            foreach(Control c in StartControl.Controls) {
                if (c is DataGrid) {
                    DataGrid grid = (DataGrid)c;
                    // The key joins the window ID and the control path with "*", so the same grid
                    // in two windows, or two grids in one window, get distinct keys.
                    string ID = aForm.cl_WindowID() + "*" + cl_SecurityUtils.GetControlPath(c);
                    // Only the first table style is saved or restored; a grid with no style is
                    // skipped because there are no columns to store.
                    if (grid.TableStyles.Count > 0) { // do not work on empty grids
                        UpdateDBGridColumns(ID, grid.TableStyles[0].GridColumnStyles, Operation);
                    }
                }
                else {
                    CycleAllDBGrids(aForm,c,Operation);
                }
            }
        }
    }
}
