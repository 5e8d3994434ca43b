/*
 * Declares the editing states of a data set, the signature of a callback that paints one grid
 * column cell, and the kinds of grid column content.
 */
using System.Drawing;
using System.Windows.Forms;
using Dataset.CommonLib.Data;

namespace Dataset.CommonLib.Data
{
  public enum Tcl_DBDataSetState
  {
    /// <summary>
    /// dsBrowse is the zero member, so it is the default state.
    /// </summary>
    dsBrowse,
    dsEdit,
    dsInsert
  }

  /// <summary>
  /// Handlers receive the column, the Graphics to paint on, the cell bounds, the data source with
  /// the row number, the background and foreground brushes, and an alignToRight flag.
  /// </summary>
  public delegate void Tcl_GridColumnDrawEvent( Tcl_GridColumn sender, 
                                                Graphics g,
                                                Rectangle bounds, 
                                                CurrencyManager source, 
                                                int rowNum, 
                                                Brush backBrush, 
                                                Brush foreBrush, 
                                                bool alignToRight );

  public enum Tcl_GridColumnType
  {
    Text,
    CheckBox
  }
}
