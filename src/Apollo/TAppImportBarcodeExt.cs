/*
 * Runs a barcode import screen that looks up an external barcode, shows the matching article, and
 * turns it into a new box barcode. Pressing Enter in the barcode box queries ART_BARCODE_NOMI,
 * joined to names and articles, and a picker dialog chooses between several matches. An accepted
 * row with a positive residual quantity fills the labels and the private fields, and UpdateActions
 * enables Genera only while isValidBarcode passes. Genera creates the box barcode and, when an
 * import reason code is configured, writes a daily Mandato document with article and box movements
 * in the same transaction. It then clears the state.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using Dataset.CommonLib;
using Dataset.CommonLib.Data.Firebird;
using Dataset.CommonLib.Data;

namespace Apollo
{
    /// <summary>
    /// Window di Importazione da BarCodeExt
    /// </summary>
    public class TAppImportBarcodeExt : TAppWnd
    {
        private MainMenu mainMenu;
        private MenuItem mnuChiudi;
        private Panel panelArtInfo;
        private Label lCodArt;
        private Label fCodArt;
        private Label lDescrizione;
        private Label fDescrizione;
        private Panel panelColore;
        private Label lColore;
        private Panel panelPartita;
        private Label lPartita;
        private Panel panelReader;
        private TextBox fBarcode;
        private Label lBarcode;
        private MenuItem mnuGenera;
        private Label fColore;
        private Label fPartita;
        private Panel panelInfo;
        private Label lInfo;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set only when a lookup accepts a row with residual quantity above zero, and null
        /// otherwise; isValidBarcode requires it, so Genera stays disabled until a scan succeeds.
        /// </summary>
        private string fLastBarcode;
        /// <summary>
        /// COD_NOME of the accepted row; it is passed to the box procedure and may replace the
        /// company code as movement origin or destination.
        /// </summary>
        private string fCodNome;
        /// <summary>
        /// ShowInfo compares against this colour to choose the three-beep error signal.
        /// </summary>
        private Color colorError = System.Drawing.Color.Red;
        /// <summary>
        /// Residual quantity and packs of the accepted row, copied unchanged into the box movement
        /// by GeneraScatola.
        /// </summary>
        private double fQuantita;
        private int fConfezioni;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.mnuGenera = new System.Windows.Forms.MenuItem();
            this.mnuChiudi = new System.Windows.Forms.MenuItem();
            this.panelArtInfo = new System.Windows.Forms.Panel();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.lInfo = new System.Windows.Forms.Label();
            this.lCodArt = new System.Windows.Forms.Label();
            this.fCodArt = new System.Windows.Forms.Label();
            this.lDescrizione = new System.Windows.Forms.Label();
            this.fDescrizione = new System.Windows.Forms.Label();
            this.panelColore = new System.Windows.Forms.Panel();
            this.fColore = new System.Windows.Forms.Label();
            this.lColore = new System.Windows.Forms.Label();
            this.panelPartita = new System.Windows.Forms.Panel();
            this.fPartita = new System.Windows.Forms.Label();
            this.lPartita = new System.Windows.Forms.Label();
            this.panelReader = new System.Windows.Forms.Panel();
            this.fBarcode = new System.Windows.Forms.TextBox();
            this.lBarcode = new System.Windows.Forms.Label();
            this.panelArtInfo.SuspendLayout();
            this.panelInfo.SuspendLayout();
            this.panelColore.SuspendLayout();
            this.panelPartita.SuspendLayout();
            this.panelReader.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.mnuGenera);
            this.mainMenu.MenuItems.Add(this.mnuChiudi);
            // 
            // mnuGenera
            // 
            this.mnuGenera.Text = "Genera";
            this.mnuGenera.Click += new System.EventHandler(this.evClick);
            // 
            // mnuChiudi
            // 
            this.mnuChiudi.Text = "Chiudi";
            this.mnuChiudi.Click += new System.EventHandler(this.evClick);
            // 
            // panelArtInfo
            // 
            this.panelArtInfo.Controls.Add(this.panelInfo);
            this.panelArtInfo.Controls.Add(this.lCodArt);
            this.panelArtInfo.Controls.Add(this.fCodArt);
            this.panelArtInfo.Controls.Add(this.lDescrizione);
            this.panelArtInfo.Controls.Add(this.fDescrizione);
            this.panelArtInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelArtInfo.Location = new System.Drawing.Point(0, 0);
            this.panelArtInfo.Name = "panelArtInfo";
            this.panelArtInfo.Size = new System.Drawing.Size(310, 117);
            // 
            // panelInfo
            // 
            this.panelInfo.BackColor = System.Drawing.Color.Green;
            this.panelInfo.Controls.Add(this.lInfo);
            this.panelInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelInfo.Location = new System.Drawing.Point(0, 0);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(310, 31);
            // 
            // lInfo
            // 
            this.lInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lInfo.ForeColor = System.Drawing.Color.White;
            this.lInfo.Location = new System.Drawing.Point(7, 5);
            this.lInfo.Name = "lInfo";
            this.lInfo.Size = new System.Drawing.Size(292, 20);
            this.lInfo.Text = "*";
            // 
            // lCodArt
            // 
            this.lCodArt.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lCodArt.Location = new System.Drawing.Point(3, 42);
            this.lCodArt.Name = "lCodArt";
            this.lCodArt.Size = new System.Drawing.Size(101, 18);
            this.lCodArt.Text = "Cod.Articolo";
            // 
            // fCodArt
            // 
            this.fCodArt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fCodArt.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.fCodArt.ForeColor = System.Drawing.Color.Blue;
            this.fCodArt.Location = new System.Drawing.Point(110, 44);
            this.fCodArt.Name = "fCodArt";
            this.fCodArt.Size = new System.Drawing.Size(197, 18);
            this.fCodArt.Text = "*";
            // 
            // lDescrizione
            // 
            this.lDescrizione.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lDescrizione.Location = new System.Drawing.Point(4, 62);
            this.lDescrizione.Name = "lDescrizione";
            this.lDescrizione.Size = new System.Drawing.Size(100, 19);
            this.lDescrizione.Text = "Descrizione";
            // 
            // fDescrizione
            // 
            this.fDescrizione.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fDescrizione.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.fDescrizione.ForeColor = System.Drawing.Color.Blue;
            this.fDescrizione.Location = new System.Drawing.Point(110, 66);
            this.fDescrizione.Name = "fDescrizione";
            this.fDescrizione.Size = new System.Drawing.Size(197, 41);
            this.fDescrizione.Text = "*";
            // 
            // panelColore
            // 
            this.panelColore.Controls.Add(this.fColore);
            this.panelColore.Controls.Add(this.lColore);
            this.panelColore.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelColore.Location = new System.Drawing.Point(0, 117);
            this.panelColore.Name = "panelColore";
            this.panelColore.Size = new System.Drawing.Size(310, 31);
            // 
            // fColore
            // 
            this.fColore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fColore.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.fColore.ForeColor = System.Drawing.Color.Blue;
            this.fColore.Location = new System.Drawing.Point(110, 3);
            this.fColore.Name = "fColore";
            this.fColore.Size = new System.Drawing.Size(197, 18);
            this.fColore.Text = "*";
            // 
            // lColore
            // 
            this.lColore.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lColore.Location = new System.Drawing.Point(4, 3);
            this.lColore.Name = "lColore";
            this.lColore.Size = new System.Drawing.Size(100, 25);
            this.lColore.Text = "Colore*";
            // 
            // panelPartita
            // 
            this.panelPartita.Controls.Add(this.fPartita);
            this.panelPartita.Controls.Add(this.lPartita);
            this.panelPartita.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelPartita.Location = new System.Drawing.Point(0, 148);
            this.panelPartita.Name = "panelPartita";
            this.panelPartita.Size = new System.Drawing.Size(310, 31);
            // 
            // fPartita
            // 
            this.fPartita.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fPartita.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.fPartita.ForeColor = System.Drawing.Color.Blue;
            this.fPartita.Location = new System.Drawing.Point(110, 3);
            this.fPartita.Name = "fPartita";
            this.fPartita.Size = new System.Drawing.Size(197, 18);
            this.fPartita.Text = "*";
            // 
            // lPartita
            // 
            this.lPartita.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Bold);
            this.lPartita.Location = new System.Drawing.Point(4, 3);
            this.lPartita.Name = "lPartita";
            this.lPartita.Size = new System.Drawing.Size(100, 25);
            this.lPartita.Text = "Partita*";
            // 
            // panelReader
            // 
            this.panelReader.Controls.Add(this.fBarcode);
            this.panelReader.Controls.Add(this.lBarcode);
            this.panelReader.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelReader.Location = new System.Drawing.Point(0, 179);
            this.panelReader.Name = "panelReader";
            this.panelReader.Size = new System.Drawing.Size(310, 36);
            // 
            // fBarcode
            // 
            this.fBarcode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fBarcode.Location = new System.Drawing.Point(89, 3);
            this.fBarcode.Name = "fBarcode";
            this.fBarcode.Size = new System.Drawing.Size(218, 30);
            this.fBarcode.TabIndex = 1;
            this.fBarcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.evKeyDown);
            // 
            // lBarcode
            // 
            this.lBarcode.Location = new System.Drawing.Point(3, 3);
            this.lBarcode.Name = "lBarcode";
            this.lBarcode.Size = new System.Drawing.Size(80, 21);
            this.lBarcode.Text = "Bar-Code";
            // 
            // TAppImportBarcodeExt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(310, 186);
            this.Controls.Add(this.panelReader);
            this.Controls.Add(this.panelPartita);
            this.Controls.Add(this.panelColore);
            this.Controls.Add(this.panelArtInfo);
            this.Menu = this.mainMenu;
            this.Name = "TAppImportBarcodeExt";
            this.Text = "Bar-Code Esterni";
            this.panelArtInfo.ResumeLayout(false);
            this.panelInfo.ResumeLayout(false);
            this.panelColore.ResumeLayout(false);
            this.panelPartita.ResumeLayout(false);
            this.panelReader.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        public TAppImportBarcodeExt()
        {
            InitializeComponent();
            this.SetTabOrder(Tcl_TabOrderScheme.DownFirst, true);

            lColore.Text = AppConst.APPLABEL_COLORE;
            // The picker dialog in CheckBarcode adds its colour and partita columns under these
            // same module flags.
            panelColore.Visible = AppModules.COLORI;
            lPartita.Text = AppConst.APPLABEL_PARTITA;
            panelPartita.Visible = AppModules.PARTITE;

            // Replaces the "*" design-time placeholders with empty labels and leaves Genera
            // disabled before the first scan.
            ClearData();
            fBarcode.Focus();
        }
        private void evKeyDown(object sender, KeyEventArgs e)
        {
            if (sender == fBarcode)
            {
                // Only Enter with non-blank text triggers a lookup; whitespace-only input is
                // ignored. The box is emptied before the lookup, so the next scan starts clean
                // even if the lookup fails.
                if ((e.KeyCode == System.Windows.Forms.Keys.Enter) && (!string.IsNullOrEmpty(fBarcode.Text.Trim())))
                {
                    string Barcode = fBarcode.Text.Trim();
                    fBarcode.Text = "";
                    CheckBarcode(Barcode);
                    e.Handled = true;
                }
            }
            // Runs after every key in the box, not only Enter, so Genera always reflects the
            // current state.
            UpdateActions();
        }
        private void CheckBarcode(string BarCode)
        {
            try
            {
                cl_Utils.SetCursor();
                try
                {
                    // The connection and transaction are used only to read; they are disposed
                    // without a commit.
                    using (FbConnection db = Program.MainDM.NewConnection(true))
                    {
                        using (FbTransaction tr = Program.MainDM.NewTransaction(db))
                        {
                            using (DataTable dt = cl_IBUtils.ExecuteIBQuery("SELECT BC.*,N.RAGSOC,A.DESCRIZIONE FROM ART_BARCODE_NOMI BC   LEFT JOIN NOMI N ON (N.CODICE = BC.COD_NOME)   LEFT JOIN ARTICOLI A ON (A.CODICE = BC.COD_ART) WHERE BC.BARCODE = " + cl_Utils.QuotedStr(BarCode), tr))
                            {
                                // Runs only after the query returns, so if the query throws, the
                                // previous scan's data stays on screen.
                                ClearData();
                                DataRow dRow = null;
                                if (dt.Rows.Count == 0)
                                {

                                    ShowInfo("Barcode non Trovato " + BarCode, colorError);
                                }
                                else
                                {
                                    // Several rows share the barcode, for example the same code
                                    // linked to two names, so the user picks one; a null result
                                    // leaves the cleared state and shows nothing.
                                    if (dt.Rows.Count > 1)
                                    {
                                        Tcl_RecordSelectSimple d = new Tcl_RecordSelectSimple(dt);
                                        d.Text = "Seleziona Nominativo";
                                        d.AddColumn("RAGSOC", "Rag.Sociale", 150);
                                        d.AddColumn("COD_ART", "Articolo", 75);
                                        if (AppModules.COLORI) d.AddColumn("COLORE", AppConst.APPLABEL_COLORE, 100);
                                        if (AppModules.PARTITE) d.AddColumn("PARTITA", AppConst.APPLABEL_PARTITA, 100);
                                        dRow = d.SelectRow();
                                    }
                                    else dRow = dt.Rows[0];
                                }
                                if (dRow != null)
                                {
                                    // A residual of zero or less, for example 0, counts as already
                                    // imported; the fields stay cleared, so Genera stays disabled.
                                    if (cl_Utils.ToDouble(dRow["Q_RESIDUA"]) <= 0)
                                    {
                                        ShowInfo("Barcode già Importato", colorError);
                                    }
                                    else
                                    {
                                        // The fields are filled before isValidBarcode because it
                                        // reads them. An invalid row stays displayed with its
                                        // error message, but Genera remains disabled.
                                        fCodNome = cl_Utils.ToString(dRow["COD_NOME"]);
                                        fLastBarcode = BarCode;
                                        fCodArt.Text = cl_Utils.ToString(dRow["COD_ART"]);
                                        fDescrizione.Text = cl_Utils.ToString(dRow["DESCRIZIONE"]);
                                        fColore.Text = cl_Utils.ToString(dRow["COLORE"]);
                                        fPartita.Text = cl_Utils.ToString(dRow["PARTITA"]);
                                        fQuantita = cl_Utils.ToDouble(dRow["Q_RESIDUA"]);
                                        fConfezioni = cl_Utils.ToInt(dRow["N_CONF_RESIDUE"]);
                                        string msg = "";
                                        if (isValidBarcode(ref msg))
                                        {
                                            ShowInfo(cl_Utils.ToString(dRow["RAGSOC"]));
                                        }
                                        else
                                        {
                                            ShowInfo(msg, colorError);
                                        }
                                    }
                                }
                            }
                            // Refreshes Genera after any outcome, including not found or already
                            // imported.
                            UpdateActions();

                        }
                    }
                }
                finally
                {
                    cl_Utils.ResetCursor();
                }
            }
            catch (Exception e)
            {
                // The inner finally has already reset the cursor when this shows the error.
                cl_Utils.ShowException(e);
            }
        }

        private void ShowInfo(string Info)
        {
            ShowInfo(Info, Color.Green);
        }

        /// <summary>
        /// Shows the coloured status strip and beeps once; the error colour adds two more beeps 150
        /// ms apart, blocking the UI thread about 300 ms in total.
        /// </summary>
        private void ShowInfo(string Info, Color color)
        {
            panelInfo.BackColor = color;
            lInfo.Text = Info;
            panelInfo.Visible = true;
            // Beep
            cl_CoreDLL.MessageBeep(0);
            System.Threading.Thread.Sleep(150);
            if (color == colorError)
            {
                cl_CoreDLL.MessageBeep(0);
                System.Threading.Thread.Sleep(150);
                cl_CoreDLL.MessageBeep(0);
            }
        }

        /// <summary>
        /// Resets every piece of scan state, so isValidBarcode fails and UpdateActions disables
        /// Genera. Refresh repaints at once, so the cleared labels show before any long lookup.
        /// </summary>
        private void ClearData()
        {
            panelInfo.Visible = false;
            fCodNome = null;
            fLastBarcode = null;
            fCodArt.Text = null;
            fDescrizione.Text = null;
            fColore.Text = null;
            fPartita.Text = null;
            fQuantita = 0;
            fConfezioni = 0;
            this.Refresh();
            UpdateActions();
        }

        /// <summary>
        /// Both menu items share this handler; setting DialogResult to Cancel closes the window
        /// when it is shown modally.
        /// </summary>
        private void evClick(object sender, EventArgs e)
        {
            if (sender == mnuGenera) GeneraScatola();
            if (sender == mnuChiudi) this.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Everything runs in one transaction: any exception rolls back the box creation and the
        /// movements together, and skips ClearData, so the user can retry with the same scan.
        /// </summary>
        private void GeneraScatola()
        {
            cl_Utils.SetCursor();
            try
            {
                using (FbConnection db = Program.MainDM.NewConnection(true))
                {
                    using (FbTransaction tr = Program.MainDM.NewTransaction(db))
                    {
                        try
                        {
                            // Passes the owner code, the scanned barcode, the configured series
                            // and "S" or "N" for label printing, and reads back the new BARCODE.
                            string NewBarcode = cl_IBUtils.ExecuteIBScalar_Str("SELECT BARCODE FROM CREA_BARCODE_SCATOLA_F(" + cl_Utils.QuotedStr(fCodNome) + "," + cl_Utils.QuotedStr(fLastBarcode) + "," + cl_Utils.QuotedStrNull(Program.MainDM.BCodeSerieScatola) + "," + cl_Utils.QuotedStr(Program.MainDM.BCodeEnableLabelPrint ? "S" : "N") + ")", tr);

                            // With no import reason code configured, only the box barcode is
                            // created; no document or movement is written.
                            if (!string.IsNullOrEmpty(Program.MainDM.OptCausaleBarcodeImport))
                            {
                                // Both sides default to the company code. Each one becomes
                                // fCodNome when the reason's U_TIPONOME (origin) or E_TIPONOME
                                // (destination) is not Internal. Example: external U and internal
                                // E give origin fCodNome and destination CODE_AZIENDA. With no
                                // matching reason row, both sides keep the company code.
                                string fCodNomeO = AppConst.CODE_AZIENDA;
                                string fCodNomeD = AppConst.CODE_AZIENDA;

                                using (DataTable dtCausale = cl_IBUtils.ExecuteIBQuery("SELECT E_TIPONOME, U_TIPONOME FROM CAUSALI_MAG WHERE CODICE = " + cl_Utils.QuotedStr(Program.MainDM.OptCausaleBarcodeImport), tr))
                                {
                                    if (dtCausale.Rows.Count > 0)
                                    {
                                        DataRow r = dtCausale.Rows[0];
                                        if (AppUtils.GetTipoNome(cl_Utils.ToString(r["U_TIPONOME"])) != TTipoNome.Internal) fCodNomeO = fCodNome;
                                        if (AppUtils.GetTipoNome(cl_Utils.ToString(r["E_TIPONOME"])) != TTipoNome.Internal) fCodNomeD = fCodNome;
                                    }
                                }

                                // One Mandato per day per origin, destination and reason
                                // code. A 0 result means none exists yet, so one is inserted.
                                int IDDoc = cl_IBUtils.ExecuteIBScalar_Int("SELECT ID FROM DOCUMENTI WHERE TIPO = " + ((int)TTipoDoc.Mandato).ToString() + " AND COD_NOME_O = " + cl_Utils.QuotedStr(fCodNomeO) + " AND COD_NOME_D = " + cl_Utils.QuotedStr(fCodNomeD) + " AND COD_CAUSALE = " + cl_Utils.QuotedStr(Program.MainDM.OptCausaleBarcodeImport) + " AND DATA = CURRENT_DATE", tr);
                                if (IDDoc == 0)
                                {
                                    IDDoc = cl_IBUtils.ExecuteIBScalar_Int("SELECT ID FROM INSERT_DOC(" + ((int)TTipoDoc.Mandato).ToString() + ",CURRENT_DATE," + cl_Utils.QuotedStr(Program.MainDM.OptCausaleBarcodeImport) + "," + cl_Utils.QuotedStr(fCodNomeO) + "," + cl_Utils.QuotedStr(fCodNomeD) + ")", tr);
                                }

                                // Writes the article movement with quantity 0, then attaches the
                                // box movement to its ID, carrying the new barcode, the residual
                                // quantity and the packs.
                                int ID = cl_IBUtils.ExecuteIBScalar_Int("SELECT ID FROM INSERT_MOVIMENTO_ARTICOLO(" + IDDoc.ToString() + ",NULL," + cl_Utils.QuotedStr(fCodArt.Text) + "," + cl_IBUtils.FloatToSQL(0) + "," + cl_Utils.QuotedStrNull(fColore.Text) + "," + cl_Utils.QuotedStrNull(fPartita.Text) + ")", tr);
                                cl_IBUtils.ExecuteIBScalar("SELECT ID FROM INSERT_MOVIMENTO_SCATOLE(" + ID.ToString() + "," + cl_Utils.QuotedStr(NewBarcode) + "," + cl_IBUtils.FloatToSQL(fQuantita) + "," + fConfezioni.ToString() + ")", tr);
                            }

                            tr.CommitRetaining();

                            // ClearData hides the strip, and ShowInfo shows it again in green.
                            // With the extra beep below, success sounds two beeps.
                            ClearData();

                            cl_CoreDLL.MessageBeep(0);
                            ShowInfo("BarCode " + NewBarcode + " Generato.");
                        }
                        catch (Exception e)
                        {
                            tr.Rollback();
                            cl_Utils.ShowException(e);
                        }
                    }
                }
            }
            finally
            {
                // Exceptions from opening the connection or transaction escape this method after
                // the cursor is reset here.
                cl_Utils.ResetCursor();
            }

        }

        /// <summary>
        /// Checks in a fixed order: barcode, article, then colour and partita only when the
        /// settings require them. The first gap sets msg, so a missing colour reports "Manca il
        /// Colore" even when the partita is also empty.
        /// </summary>
        private bool isValidBarcode(ref string msg)
        {
            msg = "Errore";
            bool result = false;
            if (!string.IsNullOrEmpty(fLastBarcode))
            {
                if (!string.IsNullOrEmpty(fCodArt.Text))
                {
                    if ((!Program.MainDM.BCodeColoreRequired) || (!cl_Utils.IsNullOrEmptyString(fColore.Text)))
                    {
                        if ((!Program.MainDM.BCodePartitaRequired) || (!cl_Utils.IsNullOrEmptyString(fPartita.Text)))
                        {
                            result = true;
                            msg = "OK";
                        }
                        else
                        {
                            msg = "Manca la Partita";
                        }
                    }
                    else
                    {
                        msg = "Manca il Colore";
                    }
                }
                else
                {
                    msg = "Manca l'Articolo";
                }
            }
            else
            {
                msg = "Manca il Barcode";
            }
            return result;
        }
        /// <summary>
        /// Discards the message; UpdateActions uses this overload only for the enabled state.
        /// </summary>
        private bool isValidBarcode()
        {
            string msg = "";
            return isValidBarcode(ref msg);
        }

        public override void UpdateActions()
        {
            base.UpdateActions();
            mnuGenera.Enabled = isValidBarcode();
        }
    }
}
