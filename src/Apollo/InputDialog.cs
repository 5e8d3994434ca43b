/*
 * Asks for a single value in a modal dialog, as a text box or, once isBoolean is set, as a check
 * box. The OK and Annulla menu items set DialogResult, and the value always ends up in
 * fValue.Text, which the check box keeps at "true" or "false".
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dataset.CommonLib;

namespace Apollo
{
  public class InputDialog : Dataset.CommonLib.Tcl_Window
  {
    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem mnuOK;
    private System.Windows.Forms.MenuItem mnuCancel;
    public System.Windows.Forms.Label lPrompt;
    public System.Windows.Forms.Label lHelp;
    public System.Windows.Forms.TextBox fValue;
    private System.Windows.Forms.CheckBox cbEnabled;
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.mnuOK = new System.Windows.Forms.MenuItem();
      this.mnuCancel = new System.Windows.Forms.MenuItem();
      this.lPrompt = new System.Windows.Forms.Label();
      this.lHelp = new System.Windows.Forms.Label();
      this.fValue = new System.Windows.Forms.TextBox();
      this.cbEnabled = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.mnuOK);
      this.mainMenu1.MenuItems.Add(this.mnuCancel);
      // 
      // mnuOK
      // 
      this.mnuOK.Text = "OK";
      this.mnuOK.Click += new System.EventHandler(this.evClick);
      // 
      // mnuCancel
      // 
      this.mnuCancel.Text = "Annulla";
      this.mnuCancel.Click += new System.EventHandler(this.evClick);
      // 
      // lPrompt
      // 
      this.lPrompt.Dock = System.Windows.Forms.DockStyle.Top;
      this.lPrompt.Location = new System.Drawing.Point(0, 0);
      this.lPrompt.Name = "lPrompt";
      this.lPrompt.Size = new System.Drawing.Size(320, 30);
      this.lPrompt.Text = "Inserire un valore";
      // 
      // lHelp
      // 
      this.lHelp.Dock = System.Windows.Forms.DockStyle.Top;
      this.lHelp.Location = new System.Drawing.Point(0, 30);
      this.lHelp.Name = "lHelp";
      this.lHelp.Size = new System.Drawing.Size(320, 87);
      // 
      // fValue
      // 
      this.fValue.Dock = System.Windows.Forms.DockStyle.Top;
      this.fValue.Location = new System.Drawing.Point(0, 117);
      this.fValue.Name = "fValue";
      this.fValue.Size = new System.Drawing.Size(320, 30);
      this.fValue.TabIndex = 15;
      // 
      // cbEnabled
      // 
      this.cbEnabled.Dock = System.Windows.Forms.DockStyle.Top;
      this.cbEnabled.Location = new System.Drawing.Point(0, 147);
      this.cbEnabled.Name = "cbEnabled";
      this.cbEnabled.Size = new System.Drawing.Size(320, 30);
      this.cbEnabled.TabIndex = 16;
      this.cbEnabled.Text = "Abilitato";
      this.cbEnabled.CheckStateChanged += new System.EventHandler(this.evClick);
      // 
      // InputDialog
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(320, 186);
      this.Controls.Add(this.cbEnabled);
      this.Controls.Add(this.fValue);
      this.Controls.Add(this.lHelp);
      this.Controls.Add(this.lPrompt);
      this.Menu = this.mainMenu1;
      this.Name = "InputDialog";
      this.Text = "Modifica";
      this.ResumeLayout(false);

    }
    #endregion

    private bool _isBoolean = false;

    public InputDialog()
    {
      InitializeComponent();
      // _isBoolean is still false here, so the dialog opens in text mode until a caller sets
      // isBoolean.
      this.fValue.Visible = !this.isBoolean;
      this.cbEnabled.Visible = this.isBoolean;
    }

    private void evClick(object sender, EventArgs e)
    {
      if (sender == mnuOK)
        DialogResult = DialogResult.OK;

      if (sender == mnuCancel)
        DialogResult = DialogResult.Cancel;

      // Copies the check box into fValue.Text so that callers read the same field in either mode.
      if (sender == this.cbEnabled)
        this.fValue.Text = (cbEnabled.Checked) ? "true" : "false";
    }

    public bool isBoolean
    {
      get
      {
        return _isBoolean;
      }
      set
      {
        // Only a real change switches the mode, so assigning the current value again leaves the
        // check box alone.
        if (value != _isBoolean)
        {

          _isBoolean = value;
          this.fValue.Visible = !_isBoolean;
          this.cbEnabled.Visible = _isBoolean;
          // The check box starts from the current text, so set fValue.Text before turning
          // isBoolean on. The explicit evClick then rewrites the text as "true" or "false", even
          // when Checked did not change and no event fired.
          this.cbEnabled.Checked = cl_Utils.ToBoolean(this.fValue.Text);
          evClick(this.cbEnabled, EventArgs.Empty);
        }

      }
    }
  }
}
