/*
 * Table style that attaches itself to a DataGrid and makes the grid read-only, with keyboard input
 * handled by a separate control. Columns added through AddColumn are Tcl_GridColumn: they never
 * open a cell editor and paint through onDrawDataCell when a handler is attached. After
 * AddController, arrow keys in the control move the grid's row or column and beep at a limit.
 * Letters and digits typed in the grid are passed to the control. After each controller key and
 * each cell change, UpdateActions is called on the outermost enclosing Tcl_Window so its commands
 * follow the selection.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

namespace Dataset.CommonLib.Data
{
    public class Tcl_GridController : DataGridTableStyle
    {
        private DataGrid _Grid;
        private Control _Controller;
        public event Tcl_GridColumnDrawEvent onDrawDataCell;

        public Tcl_GridController(DataGrid grid)
        {
            if (grid == null) throw new Exception("Grid cannot be null");
            _Grid = grid;
            // Adding itself to TableStyles makes this style govern the grid's columns.
            Grid.TableStyles.Add(this);
            // Read-only, as the handheld's grid was: no add-new row, no cell editing; the input
            // field, not the grid, takes the focus when the window opens.
            Grid.ReadOnly = true;
            Grid.TabStop = false;
            Grid.KeyDown += new KeyEventHandler(evGridKeyDown);
            Grid.CurrentCellChanged += new EventHandler(evGridCellChanged);
            Grid.DataSourceChanged += new EventHandler(evGridDataSourceChanged);
        }

        //---------------------------------------------------------------------------------------------------------------
        public DataGrid Grid
        {
            get
            {
                return _Grid;
            }
        }

        public Control Controller
        {
            get
            {
                return _Controller;
            }
        }

        public int ColumnCount
        {
            get
            {
                return GridColumnStyles.Count;
            }
        }
        //---------------------------------------------------------------------------------------------------------------
        public DataGridColumnStyle AddColumn(string ColumnName, string Caption)
        {
            // Uses a default width of 50.
            return AddColumn(ColumnName, Caption, 50);
        }

        public Tcl_GridColumn AddColumn(string ColumnName, string Caption, int Width)
        {
            Tcl_GridColumn Column = new Tcl_GridColumn(this);
            Column.MappingName = ColumnName;
            Column.NullText = "";
            Column.HeaderText = Caption;
            Column.Width = Width;
            // Handlers are copied into the column at creation, so a handler added to
            // onDrawDataCell later does not reach columns that already exist.
            if (onDrawDataCell!=null) Column.onDrawDataCell += this.onDrawDataCell;
            GridColumnStyles.Add(Column);
            return Column;
        }

        public void AddController(Control controller)
        {
            // Only the latest controller is kept in _Controller; Grid keys are forwarded to it.
            _Controller = controller;
            Controller.KeyDown += new KeyEventHandler(evControllerKeyDown);
            // On the Standard platform the grid is disabled, so all navigation goes through the
            // controller's keys.
            if (cl_Utils.GetMobilePlatform() == Tcl_MobilePlatformType.Standard) Grid.Enabled = false;
        }

        private void evControllerKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                // Each arrow is marked handled so the control does not act on it too. A move that
                // fails beeps and leaves the selection where it was.
                if (!SelectPreviousRow()) cl_CoreDLL.MessageBeep(0);
                e.Handled = true;
            }

            if (e.KeyCode == Keys.Down)
            {
                if (!SelectNextRow()) cl_CoreDLL.MessageBeep(0);
                e.Handled = true;
            }

            if (e.KeyCode == Keys.Left)
            {
                if (!SelectPreviousColumn()) cl_CoreDLL.MessageBeep(0);
                e.Handled = true;
            }

            if (e.KeyCode == Keys.Right)
            {
                if (!SelectNextColumn()) cl_CoreDLL.MessageBeep(0);
                e.Handled = true;
            }

            // Runs after every key on the controller, not only after arrows.
            if (ParentWindow != null)
            {
                ParentWindow.UpdateActions();
            }
        }

        private void evGridKeyDown(object sender, KeyEventArgs e)
        {
            if (sender == Grid)
            {
                // Only letters and digits are redirected; any other key stays with the grid.
                if (((e.KeyCode >= Keys.A) && (e.KeyCode <= Keys.Z)) ||
                    ((e.KeyCode >= Keys.NumPad0) && (e.KeyCode <= Keys.NumPad9)) ||
                    ((e.KeyCode >= Keys.D0) && (e.KeyCode <= Keys.D9)))
                {
                    int Key = e.KeyValue;
                    // A keypad digit's key code is not its character: it becomes the digit.
                    if ((e.KeyCode >= Keys.NumPad0) && (e.KeyCode <= Keys.NumPad9)) Key -= Keys.NumPad0 - Keys.D0;
                    // Keys values for A–Z and D0–D9 equal their uppercase ASCII codes, so Keys.A
                    // gives "A", and NumPad7, once shifted, gives "7".
                    string Str = (char)Key + "";
                    if (Controller is TextBox)
                    {
                        TextBox T = Controller as TextBox;
                        T.Focus();
                        // The control's text is replaced, not appended to, with the single
                        // character. The caret is placed after it so typing continues there.
                        T.Text = Str;
                        T.SelectionStart = 1;
                        T.SelectionLength = 0;
                    }
                }
            }
        }

        private void evGridCellChanged(object sender, EventArgs e)
        {
            if (sender == Grid)
            {
                if (ParentWindow != null) ParentWindow.UpdateActions();
            }
        }

        // Mono's grid would otherwise edit the add-new row of an empty list.
        private void evGridDataSourceChanged(object sender, EventArgs e)
        {
            if (Grid.DataSource is DataTable) ((DataTable)Grid.DataSource).DefaultView.AllowNew = false;
        }

        public bool SelectNextRow()
        {
            // An empty list returns false without moving anything. Any exception from the move
            // also becomes false, which the controller handler turns into a beep.
            try { if (Grid.BindingContext[Grid.DataSource, Grid.DataMember].Count == 0) return false; Grid.CurrentRowIndex = Grid.CurrentRowIndex + 1; return true; }
            catch { return false; }
        }

        public bool SelectPreviousRow()
        {
            try { if (Grid.BindingContext[Grid.DataSource, Grid.DataMember].Count == 0) return false; Grid.CurrentRowIndex = Grid.CurrentRowIndex - 1; return true; }
            catch { return false; }
        }

        public bool SelectNextColumn()
        {
            // Column moves keep the current row; any failure is reported as false.
            try { Grid.CurrentCell = new DataGridCell(Grid.CurrentRowIndex, Grid.CurrentCell.ColumnNumber + 1); return true; }
            catch { return false; }
        }

        public bool SelectPreviousColumn()
        {
            try { Grid.CurrentCell = new DataGridCell(Grid.CurrentRowIndex, Grid.CurrentCell.ColumnNumber - 1); return true; }
            catch { return false; }
        }

        public int ColumnIndex(Tcl_GridColumn C)
        {
            int Idx = -1;
            for (int i = 0; i < ColumnCount; i++)
            {
                // Matches by MappingName without stopping, so if two styles share a name the last
                // index wins; -1 means no match.
                if (GridColumnStyles[i].MappingName == C.MappingName) Idx = i;
            }
            return Idx;
        }
       
        //---------------------------------------------------------------------------------------------------------------
        private Tcl_Window ParentWindow
        {
            get
            {
                Tcl_Window TempParentWindow = null;
                Control c = Grid;
                // Walks to the top of the parent chain, keeping the last Tcl_Window seen. It
                // returns the outermost enclosing Tcl_Window, or null when there is none.
                while (c.Parent != null)
                {
                    if (c.Parent is Tcl_Window) TempParentWindow = (Tcl_Window)c.Parent;
                    c = c.Parent;
                }
                return TempParentWindow;
            }
        }        
    }


    public class Tcl_GridColumn : DataGridTextBoxColumn
    {
        //Property
        private Tcl_GridController _Controller;
        private Tcl_GridColumnType _ColumnType;
        //Event
        public event Tcl_GridColumnDrawEvent onDrawDataCell;
        //---------------------------------------------------------

        public Tcl_GridColumn(Tcl_GridController controller) : base()
        {
            if (controller == null) throw new Exception("Controller cannot be null");
            _Controller = controller;
            // New columns start as Text.
            _ColumnType = Tcl_GridColumnType.Text;
        }

        //---------------------------------------------------------------------------------------------------------------
        public Tcl_GridController Controller
        {
            get
            {
                return _Controller;
            }
        }

        public Tcl_GridColumnType ColumnType
        {
            get
            {
                return _ColumnType;
            }
            set
            {
                _ColumnType = value;
            }
        }
        //---------------------------------------------------------------------------------------------------------------
        public bool IsFocused()
        {
            int tmpIndex = Controller.ColumnIndex(this);
            // True when the grid's current cell lies in this column; an index of -1 never matches.
            return ((tmpIndex >= 0) && Controller.Grid.CurrentCell.ColumnNumber == tmpIndex);
        }

        public bool IsFocused(int RowIndex)
        {
            // Also requires the current row to equal RowIndex, so a negative RowIndex always gives
            // false.
            return ((RowIndex >= 0) && (IsFocused()) && Controller.Grid.CurrentCell.RowNumber == RowIndex);
        }
        //---------------------------------------------------------------------------------------------------------------
        public void DefaultDrawCell(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            // Lets onDrawDataCell handlers fall back to the standard text painting for a cell.
            base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
        }

        //---------------------------------------------------------------------------------------------------------------
        // The handheld's grid had no cell editor: the controller field keeps the focus when the row moves.
        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string displayText, bool cellIsVisible)
        {
        }

        //---------------------------------------------------------------------------------------------------------------
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum,
                                      Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            // When a handler is attached, it does all the painting; the standard text appears only
            // if the handler calls DefaultDrawCell.
            if (onDrawDataCell != null) onDrawDataCell(this, g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
            else DefaultDrawCell(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight); 
        }
        //---------------------------------------------------------------------------------------------------------------
    }
}
