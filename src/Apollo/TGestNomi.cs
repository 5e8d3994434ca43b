/*
 * Windows Forms window that manages one TTipoNome kind (Clienti, Fornitori, Lavoranti or Agenti):
 * the user picks a record by RAGSOC in fRagSoc and sees its contacts in a grid. The constructor
 * stores the kind and wires a selector list to the text box through fsCodNome. It also sets up the
 * grid columns. Each key change runs evKeyChanged, which queries RECAPITI in Firebird and rebinds
 * the grid. The files menu is enabled only while a key is selected, and it opens a folder dialog
 * keyed by kind and key. Four subclasses fix the kind.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Dataset.CommonLib;
using Dataset.CommonLib.Data;
using Dataset.CommonLib.Data.Firebird;
using System.Data;

namespace Apollo
{
    public class TGestNomi : TAppWnd
    {

        #region Private Properties

        /// <summary>
        /// Set once in the constructor. It picks the window title, the selector's record kind and
        /// the folder type in ShowVirtualFolder.
        /// </summary>
        private TTipoNome _TipoNome;
        private TSelectNomi lstNomi;
        private Tcl_IBFrameSelect fsCodNome;
        private Tcl_GridController grcRecapiti;
        private System.Data.DataTable dbRecapiti;

        #endregion


        #region Constructor/Destructor

        public TGestNomi(TTipoNome tipoNome)
        {
            InitializeComponent();

            SetTabOrder(Tcl_TabOrderScheme.DownFirst, true);

            _TipoNome = tipoNome;

            // The selector list is built for this kind. The form creates it, and Dispose releases
            // it.
            lstNomi = new TSelectNomi(TipoNome);
            fsCodNome = new Tcl_IBFrameSelect(fRagSoc, lstNomi);
            fsCodNome.DisplayFieldName = "RAGSOC";
            // The lookup fetches RAGSOC for the CODICE given through the @Key token, the same
            // field set as DisplayFieldName.
            fsCodNome.LookUpSQL = "SELECT RAGSOC FROM NOMI WHERE CODICE = '@Key'";
            // Every key change from the selector goes to evKeyChanged, which reloads the contacts.
            fsCodNome.onKeyChange += new EventHandler(this.evKeyChanged);

            // For a kind other than these four, the title set in InitializeComponent stays.
            if (TipoNome == TTipoNome.Clienti) this.Text = "Gest.Clienti";
            if (TipoNome == TTipoNome.Fornitori) this.Text = "Gest.Fornitori";
            if (TipoNome == TTipoNome.Lavoranti) this.Text = "Gest.Lavoranti";
            if (TipoNome == TTipoNome.Agenti) this.Text = "Gest.Agenti";


            // The first argument of each column is a RECAPITI field name, so it must match the
            // columns returned by the query in evKeyChanged.
            grcRecapiti = new Tcl_GridController(grRecapiti);
            grcRecapiti.AddColumn("DESCRIZIONE", "Contatto", 100);
            grcRecapiti.AddColumn("POSIZIONE", "Posizione", 100);
            grcRecapiti.AddColumn("TELEFONO", "Telefono", 70);
            grcRecapiti.AddColumn("CELLULARE", "Cellulare", 70);
            grcRecapiti.AddColumn("EMAIL", "E-Mail", 200);
            grcRecapiti.AddController(fRagSoc);
            // An empty table keeps the grid bound before any record is chosen.
            dbRecapiti = new System.Data.DataTable();
            grRecapiti.DataSource = dbRecapiti;

            fRagSoc.Focus();
        }

        #endregion


        #region Gestione Events

        private void evKeyChanged(Object sender, EventArgs e)
        {
            if (sender == fsCodNome)
            {
                // The busy cursor is reset in finally, so it is restored even if the connection or
                // query throws.
                cl_Utils.SetCursor();
                try
                {
                    using (FirebirdSql.Data.FirebirdClient.FbConnection dbConnection = Program.MainDM.NewConnection(true))
                    {
                        using (FirebirdSql.Data.FirebirdClient.FbTransaction dbTrans = Program.MainDM.NewTransaction(dbConnection))
                        {
                            // The key is passed through QuotedStr before being joined into the
                            // SQL. The grid gets a new table each time, ordered by DESCRIZIONE,
                            // and connection and transaction are disposed once it is loaded.
                            dbRecapiti = cl_IBUtils.ExecuteIBQuery("SELECT * FROM RECAPITI WHERE COD_NOME = " + cl_Utils.QuotedStr(fsCodNome.KeyValue) + " ORDER BY DESCRIZIONE", dbTrans);
                            grRecapiti.DataSource = dbRecapiti;
                        }
                    }
                }
                finally
                {
                    cl_Utils.ResetCursor();
                }
            }

        }


        #endregion

        #region Public Properties

        public TTipoNome TipoNome {
            get
            {
                return _TipoNome;
            }
        }

        #endregion

        #region Gestione Form

        private void evFormLoad(object sender, EventArgs e)
        {
            // If no record is selected yet, the selector gets focus on load.
            if (cl_Utils.IsNullOrEmptyString(fsCodNome.KeyValue)) fsCodNome.Select();
        }


        public override void UpdateActions()
        {
            base.UpdateActions();

            // evClick calls this after every menu click, so the files menu follows the current
            // key.
            mnuFiles.Enabled = !cl_Utils.IsNullOrEmptyString(fsCodNome.KeyValue);
        }   

        private void evClick(Object sender, EventArgs e)
        {
            Refresh(); // Forza il Refresh per eventuali errori di @Key nei lookup... 

            // Setting DialogResult to Cancel closes the form when it is shown modally.
            if (sender == mnuChiudi) { DialogResult = DialogResult.Cancel; }
            if (sender == mnuFiles) { ShowVirtualFolder(); };

            UpdateActions();
        }

        private void ShowVirtualFolder()
        {
            // The string stays empty for an unknown kind, and then no dialog opens.
            String vType = "";

            if (TipoNome == TTipoNome.Clienti) vType = "TGestClienti";
            if (TipoNome == TTipoNome.Fornitori) vType = "TGestFornitori";
            if (TipoNome == TTipoNome.Lavoranti) vType = "TGestLavoranti";
            if (TipoNome == TTipoNome.Agenti) vType = "TGestAgenti";

            if (!cl_Utils.IsNullOrEmptyString(vType))
            {
                // The folder is titled with the visible company name and keyed by type name and
                // record key. It is disposed once the modal dialog returns.
                using (Tcl_VirtualFolder vf = new Tcl_VirtualFolder(fRagSoc.Text, vType, cl_Utils.ToString(fsCodNome.KeyValue))) 
                {
                    vf.ShowDialog();
                }
            }
        }
        #endregion

        #region Disegno finestra

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // lstNomi is created by this form, so it is released with it.
            if (disposing) lstNomi.Dispose();
            base.Dispose(disposing);
        }
        private System.Windows.Forms.MainMenu MainMenu;
        private System.Windows.Forms.Panel panelRagSoc;
        private System.Windows.Forms.TextBox fRagSoc;
        private System.Windows.Forms.Label lRagSoc;
        private System.Windows.Forms.DataGrid grRecapiti;
        private System.Windows.Forms.MenuItem mnuChiudi;
        private System.Windows.Forms.MenuItem mnuMenu;
        private System.Windows.Forms.MenuItem mnuFiles;

        private void InitializeComponent()
        {
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.mnuChiudi = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mnuFiles = new System.Windows.Forms.MenuItem();
            this.panelRagSoc = new System.Windows.Forms.Panel();
            this.fRagSoc = new System.Windows.Forms.TextBox();
            this.lRagSoc = new System.Windows.Forms.Label();
            this.grRecapiti = new System.Windows.Forms.DataGrid();
            this.panelRagSoc.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.Add(this.mnuChiudi);
            this.MainMenu.MenuItems.Add(this.mnuMenu);
            // 
            // mnuChiudi
            // 
            this.mnuChiudi.Text = "Chiudi";
            this.mnuChiudi.Click += new System.EventHandler(this.evClick);
            // 
            // mnuMenu
            // 
            this.mnuMenu.MenuItems.Add(this.mnuFiles);
            this.mnuMenu.Text = "Menu";
            // 
            // mnuFiles
            // 
            this.mnuFiles.Text = "Gestione Files";
            this.mnuFiles.Click += new System.EventHandler(this.evClick);
            // 
            // panelRagSoc
            // 
            this.panelRagSoc.Controls.Add(this.fRagSoc);
            this.panelRagSoc.Controls.Add(this.lRagSoc);
            this.panelRagSoc.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRagSoc.Location = new System.Drawing.Point(0, 0);
            this.panelRagSoc.Name = "panelRagSoc";
            this.panelRagSoc.Size = new System.Drawing.Size(320, 66);
            // 
            // fRagSoc
            // 
            this.fRagSoc.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.fRagSoc.Location = new System.Drawing.Point(4, 30);
            this.fRagSoc.Name = "fRagSoc";
            this.fRagSoc.Size = new System.Drawing.Size(313, 30);
            this.fRagSoc.TabIndex = 1;
            // 
            // lRagSoc
            // 
            this.lRagSoc.Location = new System.Drawing.Point(4, 4);
            this.lRagSoc.Name = "lRagSoc";
            this.lRagSoc.Size = new System.Drawing.Size(146, 22);
            this.lRagSoc.Text = "Ragione Sociale";
            // 
            // grRecapiti
            // 
            this.grRecapiti.BackgroundColor = System.Drawing.Color.FromArgb(128,128,128);
            this.grRecapiti.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grRecapiti.Location = new System.Drawing.Point(0, 66);
            this.grRecapiti.Name = "grRecapiti";
            this.grRecapiti.Size = new System.Drawing.Size(320, 120);
            this.grRecapiti.TabIndex = 1;
            // 
            // TGestNomi
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 186);
            this.Controls.Add(this.grRecapiti);
            this.Controls.Add(this.panelRagSoc);
            this.Menu = this.MainMenu;
            this.Name = "TGestNomi";
            this.Text = "Gestione Nominativi";
            this.Load += new System.EventHandler(this.evFormLoad);
            this.panelRagSoc.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }


    /// <summary>
    /// Each subclass only fixes the kind. Its class name matches the vType string used for that
    /// kind in ShowVirtualFolder.
    /// </summary>
    public class TGestClienti : TGestNomi
    {

        public TGestClienti()
            : base(TTipoNome.Clienti)
        {

        }

    }

    public class TGestFornitori : TGestNomi
    {

        public TGestFornitori()
            : base(TTipoNome.Fornitori)
        {

        }

    }

    public class TGestLavoranti : TGestNomi
    {

        public TGestLavoranti()
            : base(TTipoNome.Lavoranti)
        {

        }

    }

    public class TGestAgenti : TGestNomi
    {

        public TGestAgenti()
            : base(TTipoNome.Agenti)
        {

        }

    }


}
