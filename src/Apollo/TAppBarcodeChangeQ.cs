/*
 * A modal dialog that shows an article's barcode, code and description and asks for a quantity, an
 * optional package count and, where the data module allows it, a colour and lot override. Colour
 * and lot are picked through frame-select controls backed by lookup lists scoped to the article
 * code. Changing the colour clears the lot and narrows the lot list to that colour. Quantity
 * edits, colour changes and menu clicks all run UpdateActions, which decides whether OK is
 * enabled. The Closing handler enforces that state, so an OK result with OK disabled never closes
 * the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Dataset.CommonLib;
using Dataset.CommonLib.Data;
using Dataset.CommonLib.Data.Firebird;
using Microsoft.WindowsCE.Forms;

namespace Apollo
{
    public class TAppBarcodeChangeQ : TAppWnd
    {
        private TSelectArtColore lstSelectColore;
        private TSelectArtPartite lstSelectPartite;
        private Tcl_IBFrameSelect fsColore;
        private Tcl_IBFrameSelect fsPartita;
        private System.Windows.Forms.MainMenu MainMenu;
        private System.Windows.Forms.MenuItem mnuOK;
        private System.Windows.Forms.MenuItem mnuCancel;
        private System.Windows.Forms.TextBox fQuantita;
        private System.Windows.Forms.Label lQuantita;
        private System.Windows.Forms.Label lCodArt;
        private System.Windows.Forms.Label fCodArt;
        private System.Windows.Forms.Label lDescrizione;
        private System.Windows.Forms.Label fDescrizione;
        private System.Windows.Forms.Label lBarCode;
        private System.Windows.Forms.Label fBarCode;
        private System.Windows.Forms.Label lColore;
        private System.Windows.Forms.Label lPartita;
        private System.Windows.Forms.Panel panelArtInfo;
        private System.Windows.Forms.Panel panelColore;
        private System.Windows.Forms.TextBox fColore;
        private System.Windows.Forms.Panel panelPartita;
        private System.Windows.Forms.TextBox fPartita;
        private System.Windows.Forms.Panel panelQuantita;
        private System.Windows.Forms.TextBox fConfezioni;
        private System.Windows.Forms.Label lConfezioni;
        private System.Windows.Forms.Panel panelConfezioni;
        private System.ComponentModel.IContainer components = null;

        public TAppBarcodeChangeQ()
        {
            InitializeComponent();
            this.SetTabOrder(Tcl_TabOrderScheme.DownFirst, true);
            this.lstSelectColore = new TSelectArtColore();
            this.lstSelectColore.ExecuteQueryOnSelect = true;
            this.lstSelectPartite = new TSelectArtPartite();
            this.lstSelectPartite.ExecuteQueryOnSelect = true;
            this.lColore.Text = AppConst.APPLABEL_COLORE;
            this.panelColore.Visible = AppModules.COLORI;
            this.fsColore = new Tcl_IBFrameSelect(this.fColore, this.lstSelectColore);
            // Only the colour selector raises evChanged; lot changes do not rerun UpdateActions.
            this.fsColore.onKeyChange+=new EventHandler(evChanged);
            this.lPartita.Text = AppConst.APPLABEL_PARTITA;
            this.panelPartita.Visible = AppModules.PARTITE;
            this.fsPartita = new Tcl_IBFrameSelect(this.fPartita, this.lstSelectPartite);
            InputModeEditor.SetInputMode(fQuantita, InputMode.Numeric);
            // These assignments go through the property setters, so CodArt also scopes both lookup
            // lists. Setting Quantita writes "0.00" into fQuantita, whose TextChanged handler runs
            // UpdateActions.
            this.BarCode = "";
            this.CodArt = "";
            this.Descrizione = "";
            this.Colore = null;
            this.Partita = null;
            Quantita = 0;
            // The colour and lot overrides are editable only when the data module flags allow
            // them.
            this.fsColore.Enabled = Program.MainDM.BCodeOverrideColore;
            this.fsPartita.Enabled = Program.MainDM.BCodeOverridePartita;
            this.SetInputPoundAsDecimal(fQuantita);
            this.SelectAllOnFocus(this.fQuantita);
            this.SelectAllOnFocus(this.fConfezioni);
            this.fQuantita.Focus();
        }

        private bool _EnableConfezioni = false;
        /// <summary>
        /// The setter calls UpdateActions because that is where the package label and field are
        /// shown or hidden.
        /// </summary>
        public bool EnableConfezioni
        {
            get { return _EnableConfezioni; }
            set
            {
                _EnableConfezioni = value;
                this.UpdateActions();
            }
        }


        public String BarCode
        {
            get { return this.fBarCode.Text; }
            set { fBarCode.Text = value; }
        }

        /// <summary>
        /// The article code is pushed into both lookup lists, so colour and lot choices are limited
        /// to this article.
        /// </summary>
        public String CodArt
        {
            get { return this.fCodArt.Text; }
            set
            {
                this.fCodArt.Text = value;
                this.lstSelectColore.Cod_Art = value;
                this.lstSelectPartite.Cod_Art = value;
            }
        }

        public String Descrizione
        {
            get { return this.fDescrizione.Text; }
            set { this.fDescrizione.Text = value; }
        }

        public String Colore
        {
            get { return cl_Utils.ToString(this.fsColore.KeyValue); }
            set { this.fsColore.KeyValue = value; }
        }

        public String Partita
        {
            get { return cl_Utils.ToString(this.fsPartita.KeyValue); }
            set { this.fsPartita.KeyValue = value; }
        }

        public Double Quantita
        {
            get { return cl_Utils.ToDouble(this.fQuantita.Text); }
            set
            {
                this.fQuantita.Text = String.Format("{0:0.00}", value);
                this.fQuantita.SelectAll();
            }
        }

        public int Confezioni
        {
            get { return cl_Utils.ToInt(this.fConfezioni.Text); }
            set
            {
                this.fConfezioni.Text = String.Format("{0}", value);
                this.fConfezioni.SelectAll();
            }
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog, subject to the check in evFormClosing.
        /// </summary>
        private void evClick(object sender, EventArgs e)
        {
            if (sender == this.mnuOK) this.DialogResult = DialogResult.OK;
            if (sender == this.mnuCancel) this.DialogResult = DialogResult.Cancel;
            this.UpdateActions();
        }

        /// <summary>
        /// This handler is shared by fQuantita's TextChanged and the colour selector's key change.
        /// Only a colour change clears the lot and refilters the lot list, so a lot chosen under
        /// the previous colour is not kept.
        /// </summary>
        private void evChanged(object sender, EventArgs e)
        {
            if (sender == this.fsColore)
            {
                this.fsPartita.KeyValue = null;
                this.lstSelectPartite.Colore = cl_Utils.ToString(this.fsColore.KeyValue);
            }
            this.UpdateActions();
        }

        public override void UpdateActions()
        {
            base.UpdateActions();
            // A negative quantity never enables OK. Zero enables it only in order-preview mode.
            // For example, 0 with OrderPreview off leaves OK disabled, while 0.5 enables it.
            this.mnuOK.Enabled = (this.Quantita > 0) || (Program.MainDM.OrderPreview && (this.Quantita >= 0));
            this.lConfezioni.Visible = this.EnableConfezioni;
            this.fConfezioni.Visible = this.EnableConfezioni;            
        }

        /// <summary>
        /// Enter in the quantity box sets OK without looking at mnuOK; evFormClosing rejects it if
        /// OK is disabled.
        /// </summary>
        private void evKeyDown(object sender, KeyEventArgs e)
        {
            if (sender == this.fQuantita)
            {
                if (e.KeyCode== Keys.Enter)
                {
                  this.DialogResult = DialogResult.OK;
                  e.Handled = true;
                }
            }
        }
 
        /// <summary>
        /// The two lookup lists are created in the constructor rather than added to components, so
        /// they are disposed here explicitly.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                this.lstSelectColore.Dispose();
                this.lstSelectPartite.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.mnuOK = new System.Windows.Forms.MenuItem();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.fQuantita = new System.Windows.Forms.TextBox();
            this.lQuantita = new System.Windows.Forms.Label();
            this.lCodArt = new System.Windows.Forms.Label();
            this.fCodArt = new System.Windows.Forms.Label();
            this.lDescrizione = new System.Windows.Forms.Label();
            this.fDescrizione = new System.Windows.Forms.Label();
            this.lBarCode = new System.Windows.Forms.Label();
            this.fBarCode = new System.Windows.Forms.Label();
            this.lColore = new System.Windows.Forms.Label();
            this.lPartita = new System.Windows.Forms.Label();
            this.panelArtInfo = new System.Windows.Forms.Panel();
            this.panelColore = new System.Windows.Forms.Panel();
            this.fColore = new System.Windows.Forms.TextBox();
            this.panelPartita = new System.Windows.Forms.Panel();
            this.fPartita = new System.Windows.Forms.TextBox();
            this.panelQuantita = new System.Windows.Forms.Panel();
            this.fConfezioni = new System.Windows.Forms.TextBox();
            this.lConfezioni = new System.Windows.Forms.Label();
            this.panelConfezioni = new System.Windows.Forms.Panel();
            this.panelArtInfo.SuspendLayout();
            this.panelColore.SuspendLayout();
            this.panelPartita.SuspendLayout();
            this.panelQuantita.SuspendLayout();
            this.panelConfezioni.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.Add(this.mnuOK);
            this.MainMenu.MenuItems.Add(this.mnuCancel);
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
            // fQuantita
            // 
            this.fQuantita.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Regular);
            this.fQuantita.Location = new System.Drawing.Point(98, 3);
            this.fQuantita.MaxLength = 7;
            this.fQuantita.Name = "fQuantita";
            this.fQuantita.Size = new System.Drawing.Size(66, 25);
            this.fQuantita.TabIndex = 0;
            this.fQuantita.TextChanged += new System.EventHandler(this.evChanged);
            this.fQuantita.KeyDown += new System.Windows.Forms.KeyEventHandler(this.evKeyDown);
            // 
            // lQuantita
            // 
            this.lQuantita.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lQuantita.Location = new System.Drawing.Point(4, 3);
            this.lQuantita.Name = "lQuantita";
            this.lQuantita.Size = new System.Drawing.Size(80, 21);
            this.lQuantita.Text = "Quantità";
            // 
            // lCodArt
            // 
            this.lCodArt.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lCodArt.Location = new System.Drawing.Point(4, 27);
            this.lCodArt.Name = "lCodArt";
            this.lCodArt.Size = new System.Drawing.Size(88, 18);
            this.lCodArt.Text = "Cod.Articolo";
            // 
            // fCodArt
            // 
            this.fCodArt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.fCodArt.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.fCodArt.ForeColor = System.Drawing.Color.Blue;
            this.fCodArt.Location = new System.Drawing.Point(98, 27);
            this.fCodArt.Name = "fCodArt";
            this.fCodArt.Size = new System.Drawing.Size(209, 18);
            this.fCodArt.Text = "*";
            // 
            // lDescrizione
            // 
            this.lDescrizione.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lDescrizione.Location = new System.Drawing.Point(4, 45);
            this.lDescrizione.Name = "lDescrizione";
            this.lDescrizione.Size = new System.Drawing.Size(88, 18);
            this.lDescrizione.Text = "Descrizione";
            // 
            // fDescrizione
            // 
            this.fDescrizione.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.fDescrizione.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.fDescrizione.ForeColor = System.Drawing.Color.Blue;
            this.fDescrizione.Location = new System.Drawing.Point(98, 45);
            this.fDescrizione.Name = "fDescrizione";
            this.fDescrizione.Size = new System.Drawing.Size(209, 41);
            this.fDescrizione.Text = "*";
            // 
            // lBarCode
            // 
            this.lBarCode.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lBarCode.Location = new System.Drawing.Point(4, 9);
            this.lBarCode.Name = "lBarCode";
            this.lBarCode.Size = new System.Drawing.Size(88, 18);
            this.lBarCode.Text = "Bar Code";
            // 
            // fBarCode
            // 
            this.fBarCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.fBarCode.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.fBarCode.ForeColor = System.Drawing.Color.Blue;
            this.fBarCode.Location = new System.Drawing.Point(98, 9);
            this.fBarCode.Name = "fBarCode";
            this.fBarCode.Size = new System.Drawing.Size(209, 18);
            this.fBarCode.Text = "*";
            // 
            // lColore
            // 
            this.lColore.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lColore.Location = new System.Drawing.Point(4, 3);
            this.lColore.Name = "lColore";
            this.lColore.Size = new System.Drawing.Size(80, 25);
            this.lColore.Text = "Colore*";
            // 
            // lPartita
            // 
            this.lPartita.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lPartita.Location = new System.Drawing.Point(4, 3);
            this.lPartita.Name = "lPartita";
            this.lPartita.Size = new System.Drawing.Size(80, 25);
            this.lPartita.Text = "Partita*";
            // 
            // panelArtInfo
            // 
            this.panelArtInfo.Controls.Add(this.lBarCode);
            this.panelArtInfo.Controls.Add(this.fBarCode);
            this.panelArtInfo.Controls.Add(this.lCodArt);
            this.panelArtInfo.Controls.Add(this.fCodArt);
            this.panelArtInfo.Controls.Add(this.lDescrizione);
            this.panelArtInfo.Controls.Add(this.fDescrizione);
            this.panelArtInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelArtInfo.Location = new System.Drawing.Point(0, 0);
            this.panelArtInfo.Name = "panelArtInfo";
            this.panelArtInfo.Size = new System.Drawing.Size(310, 92);
            // 
            // panelColore
            // 
            this.panelColore.Controls.Add(this.fColore);
            this.panelColore.Controls.Add(this.lColore);
            this.panelColore.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelColore.Location = new System.Drawing.Point(0, 92);
            this.panelColore.Name = "panelColore";
            this.panelColore.Size = new System.Drawing.Size(310, 31);
            // 
            // fColore
            // 
            this.fColore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.fColore.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Regular);
            this.fColore.Location = new System.Drawing.Point(98, 3);
            this.fColore.Name = "fColore";
            this.fColore.Size = new System.Drawing.Size(209, 25);
            this.fColore.TabIndex = 4;
            // 
            // panelPartita
            // 
            this.panelPartita.Controls.Add(this.fPartita);
            this.panelPartita.Controls.Add(this.lPartita);
            this.panelPartita.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelPartita.Location = new System.Drawing.Point(0, 123);
            this.panelPartita.Name = "panelPartita";
            this.panelPartita.Size = new System.Drawing.Size(310, 31);
            // 
            // fPartita
            // 
            this.fPartita.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.fPartita.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Regular);
            this.fPartita.Location = new System.Drawing.Point(98, 3);
            this.fPartita.Name = "fPartita";
            this.fPartita.Size = new System.Drawing.Size(209, 25);
            this.fPartita.TabIndex = 2;
            // 
            // panelQuantita
            // 
            this.panelQuantita.Controls.Add(this.lQuantita);
            this.panelQuantita.Controls.Add(this.fQuantita);
            this.panelQuantita.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelQuantita.Location = new System.Drawing.Point(0, 154);
            this.panelQuantita.Name = "panelQuantita";
            this.panelQuantita.Size = new System.Drawing.Size(310, 31);
            // 
            // fConfezioni
            // 
            this.fConfezioni.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Regular);
            this.fConfezioni.Location = new System.Drawing.Point(90, 3);
            this.fConfezioni.MaxLength = 7;
            this.fConfezioni.Name = "fConfezioni";
            this.fConfezioni.Size = new System.Drawing.Size(74, 25);
            this.fConfezioni.TabIndex = 3;
            // 
            // lConfezioni
            // 
            this.lConfezioni.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lConfezioni.Location = new System.Drawing.Point(4, 3);
            this.lConfezioni.Name = "lConfezioni";
            this.lConfezioni.Size = new System.Drawing.Size(74, 21);
            this.lConfezioni.Text = "N.Confez.";
            // 
            // panelConfezioni
            // 
            this.panelConfezioni.Controls.Add(this.fConfezioni);
            this.panelConfezioni.Controls.Add(this.lConfezioni);
            this.panelConfezioni.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelConfezioni.Location = new System.Drawing.Point(0, 185);
            this.panelConfezioni.Name = "panelConfezioni";
            this.panelConfezioni.Size = new System.Drawing.Size(310, 31);
            // 
            // TAppBarcodeChangeQ
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(310, 186);
            this.Controls.Add(this.panelConfezioni);
            this.Controls.Add(this.panelQuantita);
            this.Controls.Add(this.panelPartita);
            this.Controls.Add(this.panelColore);
            this.Controls.Add(this.panelArtInfo);
            this.Menu = this.MainMenu;
            this.Name = "TAppBarcodeChangeQ";
            this.Text = "Modifica Quantità";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.evFormClosing);
            this.panelArtInfo.ResumeLayout(false);
            this.panelColore.ResumeLayout(false);
            this.panelPartita.ResumeLayout(false);
            this.panelQuantita.ResumeLayout(false);
            this.panelConfezioni.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// This cancels the close and beeps whenever OK was requested while mnuOK is disabled,
        /// whether the request came from the menu or the Enter key.
        /// </summary>
        private void evFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((this.DialogResult == DialogResult.OK) && !this.mnuOK.Enabled)
            {
               e.Cancel = true;
               cl_CoreDLL.MessageBeep(0);
            }
        }

    }
}
