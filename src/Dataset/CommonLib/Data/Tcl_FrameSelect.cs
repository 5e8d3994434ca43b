using System;
using System.Windows.Forms;
using System.Drawing;

namespace Dataset.CommonLib.Data
{
  /// <summary>
  /// Turns a TextBox into a read-only lookup field with a search button placed at its right edge.
  /// </summary>
  class Tcl_FrameSelect {
    private Control _TargetControl; //-- Textbox o Combobox
    Tcl_SpeedButton btSelect = null;
    object _KeyValue = null;   
    bool _Enabled = true;
    public string DisplayFieldName = null;   
    private Tcl_RecordSelectWindow _SelectWnd;
    public event EventHandler onKeyChange;

    /// <summary>
    /// Any control other than TextBox throws, but only after the button has been added to the
    /// parent and the control narrowed.
    /// </summary>
    public Tcl_FrameSelect(Control targetControl, Tcl_RecordSelectWindow selectWnd) {
      _TargetControl = targetControl;
      _SelectWnd = selectWnd;
  
      TargetControl.KeyDown += new KeyEventHandler(evKeyDown);
      TargetControl.Paint += new PaintEventHandler(evPaint);

      btSelect = new Tcl_SpeedButton();
      btSelect.ButtonImage = cl_Graphics.LoadBitmapFromResource("CommonLib.Net.Mobile.Images.Trova.bmp");
      // The button is square at the control height; for example, a 21-pixel-high field gets a
      // 21x21 button.
      btSelect.Height = TargetControl.Height;
      btSelect.Width = btSelect.Height; //-- Attenzione... non si ha un riferimento ai dpi... significa che se si ha un DPI particolare (anzi lo scaling) bisogna modificare questo parametro in modo che rimanga quadrato.

      if ((TargetControl.Anchor & AnchorStyles.Right) == AnchorStyles.Right)
        btSelect.Anchor = AnchorStyles.Right;
      else
        btSelect.Anchor = AnchorStyles.Left;

      //-- imposta anche il Top
      if ((TargetControl.Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
        btSelect.Anchor = btSelect.Anchor | AnchorStyles.Bottom;
      else
        btSelect.Anchor = btSelect.Anchor | AnchorStyles.Top;


      btSelect.Top = TargetControl.Top;

      // Placed over the right end of the original width, then the control shrinks by the button
      // width plus 4 to leave a gap.
      btSelect.Left = TargetControl.Left + TargetControl.Width - btSelect.Width;
      btSelect.Click += new EventHandler(evClick);
      // Requires targetControl to already have a Parent, otherwise this throws.
      targetControl.Parent.Controls.Add(btSelect);

      TargetControl.Width = TargetControl.Width - btSelect.Width - 4;

      if (TargetControl is TextBox) {
        (TargetControl as TextBox).ReadOnly = true;
      }
      else {
        throw new Exception("Targetcontrol not supported.");
      }

      _KeyValue = null;

    }

    ~Tcl_FrameSelect() {
      if (btSelect != null)
        btSelect.Dispose();
    }

    private void evClick(object sender, EventArgs e) {
      if (sender == btSelect)
        Select();
    }

    public Control TargetControl {
      get { return _TargetControl; }
    }

    public Tcl_RecordSelectWindow SelectWnd {
      get { return _SelectWnd; }
      set { _SelectWnd = value; }
    }

    /// <summary>
    /// Each assignment redisplays the text, raises onKeyChange and refreshes the window actions,
    /// even when the value is unchanged.
    /// </summary>
    public object KeyValue {
      get { return _KeyValue; }
      //-- 15/11/2007 Con questa modifica mi tolgo il seguente errore.
      //--  Utilizzando il Frame di selezione in modo diretto
      //--  e inserendo un valore (Associta del tipo int).
      //--  Avendo un solo parametro int il risultato ?
      //--  inserito il valore senza errori.
      //--  Inserendo per?, anche il valore per il Tipo del file
      //--    (in pratica due valori int).
      //--  Questo causa un errore subito dopo l'inserimento
      //--  del valore nella form.
      //-- Conclusione... in questo caso... togliendo il modificatore da return si ha 
      //--  lo stesso risultato sulla selezione ma "senza" blocchi.
      set {
        cl_Utils.SetCursor();
        try {
          _KeyValue = value;
          UpdateDisplayField();
          if (onKeyChange != null)
            onKeyChange(this, EventArgs.Empty);

          Tcl_Window W = ParentWindow;
          if (W != null)
            W.UpdateActions();

        }
        catch (Exception E) {
          cl_Utils.ShowException(E);
        }
        finally {
          cl_Utils.ResetCursor();
        }
      }
    }

    public bool Enabled {
      get { return _Enabled; }
      set {
        _Enabled = value;
        TargetControl.Enabled = Enabled;
        btSelect.Enabled = Enabled;
      }
    }

    /// <summary>
    /// Null and DBNull results from the window are ignored, so cancelling leaves the current key as
    /// it is.
    /// </summary>
    public void Select() {
      if (Enabled) {
        object K = SelectWnd.Select();
        if (K != null && !Convert.IsDBNull(K)) {
          Tcl_Window Wnd = ParentWindow;
          if (Wnd != null)
            Wnd.Refresh();
          KeyValue = K;
        }
      }
    }

    /// <summary>
    /// Shows the raw key first; it is replaced by DisplayFieldName only when FindKey locates the
    /// record. True means the text was resolved.
    /// </summary>
    protected virtual bool UpdateDisplayField() {
      bool Result = false;
      if (TargetControl is TextBox) {
        TextBox TB = TargetControl as TextBox;
        if (cl_Utils.IsNullOrEmptyString(KeyValue)) {
          TB.Text = "";
          Result = true;
        }
        else {
          TB.Text = cl_Utils.ToString(KeyValue);
          if (!String.IsNullOrEmpty(DisplayFieldName)) {
            if (SelectWnd.FindKey(KeyValue)) {
              TB.Text = cl_Utils.ToString(SelectWnd.GetFieldValue(DisplayFieldName));
              Result = true;
            }
          }

        }
      }
      return Result;
    }

    /// <summary>
    /// The loop keeps climbing to the top, so the outermost Tcl_Window is returned, not the nearest
    /// one.
    /// </summary>
    protected Tcl_Window ParentWindow {
      get {
        Tcl_Window Result = null;
        Control C = TargetControl;
        while (C.Parent != null) {
          if (C.Parent is Tcl_Window)
            Result = (Tcl_Window) C.Parent;
          C = C.Parent;
        }
        return Result;
      }
    }

    private void evPaint(object sender, PaintEventArgs e) {
      if (sender == TargetControl) {
        Rectangle R = TargetControl.Bounds;

        //-- Incornicia la parte riservata al pulsante di selezione rosso.
        using (Pen P = new Pen( Color.Red))
          e.Graphics.DrawRectangle(P, R.Width - 20, 0, 20, R.Height);
      }
    }

    private void evKeyDown(object sender, KeyEventArgs e) {

      if (sender == TargetControl) {
        if (e.KeyCode == Keys.Enter) {
          Select();
          e.Handled = true;
        }

        // Backspace, Space or Cancel clears the key, as the box cannot be typed into.
        if (e.KeyCode == Keys.Back || 
            e.KeyCode == Keys.Space ||
            e.KeyCode == Keys.Cancel)
        {
          Tcl_Window Wnd = ParentWindow;
          if (Wnd != null)
            Wnd.Refresh();
          KeyValue = null;
          e.Handled = true;
        }

        Tcl_Window W = ParentWindow;
        if (W != null)
          W.UpdateActions();
      }
    }

  }
}
