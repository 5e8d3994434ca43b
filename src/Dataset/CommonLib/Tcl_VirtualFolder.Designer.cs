namespace Dataset.CommonLib {
  partial class Tcl_VirtualFolder {
    private System.Windows.Forms.MainMenu MainMenu;
    private System.Windows.Forms.ListView lwListaFiles;
    private System.Windows.Forms.MenuItem mnuApri;
    private System.Windows.Forms.ColumnHeader colName;
    private System.Windows.Forms.ColumnHeader colType;
    private System.Windows.Forms.MenuItem mnuMenu;
    private System.Windows.Forms.MenuItem mnuChiudi;
    private System.Windows.Forms.Panel panelPath;
    private System.Windows.Forms.Label lPath;

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Codice generato da Progettazione schermo

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.MainMenu = new System.Windows.Forms.MainMenu();
      this.mnuApri = new System.Windows.Forms.MenuItem();
      this.mnuMenu = new System.Windows.Forms.MenuItem();
      this.mnuChiudi = new System.Windows.Forms.MenuItem();
      this.lwListaFiles = new System.Windows.Forms.ListView();
      this.colName = new System.Windows.Forms.ColumnHeader();
      this.colType = new System.Windows.Forms.ColumnHeader();
      this.panelPath = new System.Windows.Forms.Panel();
      this.lPath = new System.Windows.Forms.Label();
      this.panelPath.SuspendLayout();
      this.SuspendLayout();
      // 
      // MainMenu
      // 
      this.MainMenu.MenuItems.Add(this.mnuApri);
      this.MainMenu.MenuItems.Add(this.mnuMenu);
      // 
      // mnuApri
      // 
      this.mnuApri.Text = "Apri File";
      this.mnuApri.Click += new System.EventHandler(this.evClick);
      // 
      // mnuMenu
      // 
      this.mnuMenu.MenuItems.Add(this.mnuChiudi);
      this.mnuMenu.Text = "Menu";
      // 
      // mnuChiudi
      // 
      this.mnuChiudi.Text = "Chiudi Gest.Files";
      this.mnuChiudi.Click += new System.EventHandler(this.evClick);
      // 
      // lwListaFiles
      // 
      this.lwListaFiles.Columns.Add(this.colName);
      this.lwListaFiles.Columns.Add(this.colType);
      this.lwListaFiles.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lwListaFiles.Location = new System.Drawing.Point(0, 29);
      this.lwListaFiles.Name = "lwListaFiles";
      this.lwListaFiles.Size = new System.Drawing.Size(320, 157);
      this.lwListaFiles.TabIndex = 0;
      this.lwListaFiles.View = System.Windows.Forms.View.Details;
      this.lwListaFiles.SelectedIndexChanged += new System.EventHandler(this.evOnChange);
      this.lwListaFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.evKeyDown);
      // 
      // colName
      // 
      this.colName.Text = "Nome";
      this.colName.Width = 200;
      // 
      // colType
      // 
      this.colType.Text = "Tipo";
      this.colType.Width = 60;
      // 
      // panelPath
      // 
      this.panelPath.Controls.Add(this.lPath);
      this.panelPath.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelPath.Location = new System.Drawing.Point(0, 0);
      this.panelPath.Name = "panelPath";
      this.panelPath.Size = new System.Drawing.Size(320, 29);
      // 
      // lPath
      // 
      this.lPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
      this.lPath.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Regular);
      this.lPath.Location = new System.Drawing.Point(4, 4);
      this.lPath.Name = "lPath";
      this.lPath.Size = new System.Drawing.Size(313, 19);
      this.lPath.Text = "\\**";
      // 
      // Tcl_VirtualFolder
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(320, 186);
      this.Controls.Add(this.lwListaFiles);
      this.Controls.Add(this.panelPath);
      this.Menu = this.MainMenu;
      this.Name = "Tcl_VirtualFolder";
      this.Text = "Gestione Files";
      this.Load += new System.EventHandler(this.evFormLoad);
      this.panelPath.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
