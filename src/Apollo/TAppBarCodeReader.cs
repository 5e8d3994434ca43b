/*
 * Collects barcode readings on a handheld form into the in-memory table dbArticoli, which is shown
 * in grArticoli. Each reading is looked up in ART_BARCODE and ARTICOLI through Firebird, and can
 * be tied to the lines of a scanned order. Input arrives through evKeyDown on fBarcode, which
 * sends an order prefix, a supplier prefix or a plain barcode down separate paths. Plain barcodes
 * go to Add, which creates or increases a row, while evDrawCell colours rows by box, order and
 * validity state. The finished list is either saved to LETTURE_BARCODE or passed to TGeneraDoc,
 * and both resets the order, customer, supplier and QOrdList state on success. UpdateActions
 * recomputes menu enabling after every command, key and text change, and IsValidArticolo is the
 * one validity rule shared by drawing, menus and the save and generate gates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.WindowsCE.Forms;
using Dataset.CommonLib;
using Dataset.CommonLib.Data;
using Dataset.CommonLib.Data.Firebird;

namespace Apollo
{
    /// <summary>
    /// Reading-session form: it owns the reading table, the order or supplier context and the menu
    /// state, and overrides UpdateActions from TAppWnd to work out which commands apply.
    /// </summary>
    public class TAppBarCodeReader : TAppWnd
    {
        private MainMenu MainMenu;
        private MenuItem mnuChangeQuantita;
        private MenuItem mnuMenu;
        private MenuItem mnuDeleteArt;
        private MenuItem mnuAssocia;
        private MenuItem mnuRaggruppaArticoli;
        private MenuItem mnuSeparator2;
        private MenuItem mnuAbort;
        private MenuItem mnuSeparator1;
        private MenuItem mnuGeneraDDT;
        private MenuItem mnuGeneraMandato;
        private Panel panelReader;
        private TextBox fBarcode;
        private Label lBarcode;
        private MenuItem mnuProponiQuantita;
        private MenuItem mnuGeneraDocumento;
        private MenuItem mnuGeneraPList;
        private Panel panelCheck;
        private Label lNumeroLetture;
        private MenuItem mnuGeneraFattura;
        private MenuItem mnuGeneraFattProvv;
        private MenuItem mnuGeneraDDTProvv;
        private MenuItem mnuSaveList;
        private MenuItem mnuPrintLabel;
        private Panel PanelOrdine;
        private Label lOrdine;
        private DataGrid grArticoli;
        /// <summary>
        /// Rows read in this session, one per reading or per loaded order line; the grid is bound
        /// to it and every command reads or edits it directly. Non-zero Q_SCATOLA and CONF_SCATOLA
        /// mark a box barcode, and ID_RIGO_ORD links a row to an order line.
        /// </summary>
        private DataTable dbArticoli;
        /// <summary>
        /// Grid controller that adds the visible columns and calls evDrawCell for each data cell.
        /// </summary>
        private Dataset.CommonLib.Data.Tcl_GridController ListaArticoli;
        /// <summary>
        /// Destination of the current order, 0 when none; it is passed to TGeneraDoc, and in
        /// preview mode every further order must match it.
        /// </summary>
        public int CurrentIDDestinazione;
        /// <summary>
        /// Supplier code set by a FOR? reading. When non-empty it blocks order readings, and with
        /// BCodeForceSupplierPack it selects the supplier's package size in Add.
        /// </summary>
        public string CurrentCodFor = "";
        /// <summary>
        /// Customer code of the loaded order or orders; a later order for another customer is
        /// refused, and the value is passed to TGeneraDoc.
        /// </summary>
        public string CurrentCodNome = "";
        /// <summary>
        /// Value of the configured BCodeLimitGeneraDocField taken from the order's row; when
        /// non-empty, UpdateActions enables only the document item whose code equals it (DDT, MAN,
        /// PAK, FAT, FAT_P or DDT_P).
        /// </summary>
        public string CurrentLimitCreaDoc = "";
        /// <summary>
        /// IDs of the orders loaded in preview mode, used only to refuse loading the same order
        /// twice.
        /// </summary>
        public List<int> IDOrdini = new List<int>();
        /// <summary>
        /// Last order read, 0 meaning no order; Add matches readings against its lines.
        /// </summary>
        public int CurrentIDOrdine = 0;
        /// <summary>
        /// Per barcode, the quantity read against the quantity ordered. It is filled in Add and
        /// reduced in DeleteCurrent only when MatchOrder is on without OrderPreview, and evDrawCell
        /// reads it to flag over-reading.
        /// </summary>
        public Dictionary<string, Qta> QOrdList;
        
        /// <summary>
        /// Builds the table schema and grid columns from the settings, then prunes menu items for
        /// disabled features and modules. InitializeComponent must run first because the grid, the
        /// menu items and the toggle properties all depend on the controls it creates.
        /// </summary>
        public TAppBarCodeReader()
        {
            CurrentIDDestinazione = 0;
            InitializeComponent();
            QOrdList = new Dictionary<string, Qta>();
            dbArticoli = new DataTable();
            dbArticoli.Columns.Add("BARCODE", typeof(System.String));
            dbArticoli.Columns.Add("COD_ART", typeof(System.String));
            dbArticoli.Columns.Add("DESCRIZIONE", typeof(System.String));
            // Q_ORDINE exists only in preview mode; each read or write of it elsewhere sits on a
            // path reachable only when OrderPreview is on, including order-line loading and
            // SpalmaQuantita.
            if (Program.MainDM.OrderPreview)
                dbArticoli.Columns.Add("Q_ORDINE", typeof(Double));
            dbArticoli.Columns.Add("QUANTITA", typeof(System.Double));
            dbArticoli.Columns.Add("CONFEZIONI", typeof(Int32));
            dbArticoli.Columns.Add("Q_SCATOLA", typeof(Double));
            dbArticoli.Columns.Add("CONF_SCATOLA", typeof(Int32));
            dbArticoli.Columns.Add("COLORE", typeof(System.String));
            dbArticoli.Columns.Add("PARTITA", typeof(System.String));
            // Holds a per-row DataTable of box entries, which GeneraDoc builds just before
            // generation.
            dbArticoli.Columns.Add("DB_SCATOLE", typeof(System.Object));
            dbArticoli.Columns.Add("ID_RIGO_ORD", typeof(Int32));
            // Ordered quantity of the linked order line, set by Add when preview is off; with
            // preview on, Q_ORDINE holds the residue instead.
            dbArticoli.Columns.Add("Q_ORD", typeof(Double)); 
            
            ListaArticoli = new Tcl_GridController(grArticoli);
            // AddColumn order is the display order; COLORE and PARTITA are shown only when their
            // modules are active, although both columns always exist in the table.
            ListaArticoli.onDrawDataCell += new Tcl_GridColumnDrawEvent(evDrawCell);
            if(Program.MainDM.OrderPreview) 
                ListaArticoli.AddColumn("Q_ORDINE", "Q.Ord.", 35);
            ListaArticoli.AddColumn("QUANTITA", "Q.tà", 35);
            ListaArticoli.AddColumn("COD_ART", "Cod.Articolo", 75);
            ListaArticoli.AddColumn("DESCRIZIONE", "Descrizione", 150);
            if(AppModules.COLORI) ListaArticoli.AddColumn("COLORE", AppConst.APPLABEL_COLORE, 100);
            if(AppModules.PARTITE) ListaArticoli.AddColumn("PARTITA", AppConst.APPLABEL_PARTITA, 100);
            ListaArticoli.AddColumn("BARCODE", "Bar Code", 100);
            ListaArticoli.AddController(fBarcode);
            grArticoli.DataSource = dbArticoli;
            // Both toggles start from the data module's settings, and afterwards their state lives
            // only in the menu check marks.
            RaggruppaArticoli = Program.MainDM.RaggruppaArticoli;
            ProponiQuantita = Program.MainDM.ProponiQuantita;
            // Feature flags and modules remove the matching menu items outright, so UpdateActions
            // may still set Enabled on items that are no longer in any menu.
            if (!Program.MainDM.BCodeEnableLabelPrint)
                mnuMenu.MenuItems.Remove(mnuPrintLabel);
            if(!Program.MainDM.BCodeEnableSaveList)
                mnuMenu.MenuItems.Remove(mnuSaveList);
            if(!Program.MainDM.BCodeEnableMapping)
                mnuMenu.MenuItems.Remove(mnuAssocia);
            if(!AppModules.DDT)
                mnuGeneraDocumento.MenuItems.Remove(mnuGeneraDDT);
            if(!AppModules.MANDATI)
                mnuGeneraDocumento.MenuItems.Remove(mnuGeneraMandato);
            if(!AppModules.PACK)
                mnuGeneraDocumento.MenuItems.Remove(mnuGeneraPList);
            if(!AppModules.FAT)
                mnuGeneraDocumento.MenuItems.Remove(mnuGeneraFattura);
            if(!AppModules.FAT)
                mnuGeneraDocumento.MenuItems.Remove(mnuGeneraFattProvv);
            if(!AppModules.COMMESSE)
                mnuGeneraDocumento.MenuItems.Remove(mnuGeneraDDTProvv);

            // When no document type is left or generation is turned off, the submenu is removed,
            // and with it the grouping toggle, which only affects GeneraDoc.
            if (mnuGeneraDocumento.MenuItems.Count == 0 || !Program.MainDM.BCodeEnableGeneraDoc)
            {
                mnuMenu.MenuItems.Remove(mnuGeneraDocumento);
                mnuMenu.MenuItems.Remove(mnuRaggruppaArticoli);
            }
            // The barcode field starts in numeric input, and the order label stays blank until an
            // order or supplier is read.
            InputModeEditor.SetInputMode(fBarcode, InputMode.Numeric);
            SetInputPoundAsDecimal(fBarcode);
            lOrdine.Text = " ";
            fBarcode.Focus();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Chooses the brushes for one cell and then draws it with the default renderer. Later
        /// checks override earlier ones, so priority rises from box state, through order state and
        /// selection, to invalid rows, which always end up red on white.
        /// </summary>
        private void evDrawCell(Tcl_GridColumn C, Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            // Box rows are green when the read quantity equals the box quantity and orange when it
            // was changed, as isScatolaChanged decides.
            if (cl_Utils.ToDouble(dbArticoli.Rows[rowNum]["Q_SCATOLA"]) != 0)
            {
                if (isScatolaChanged(dbArticoli.Rows[rowNum]))
                {
                    backBrush = System.Drawing.Brushes.Orange;
                    foreBrush = System.Drawing.Brushes.Black;
                }
                else
                {
                    backBrush = System.Drawing.Brushes.Green;
                    foreBrush = System.Drawing.Brushes.White;
                }
            }
            if (Program.MainDM.MatchOrder)
            {
                // Rows linked to an order line are checked against the ordered quantity, with a
                // different rule for each preview mode.
                if (cl_Utils.ToInt(dbArticoli.Rows[rowNum]["ID_RIGO_ORD"]) > 0)
                {
                    if (!Program.MainDM.OrderPreview)
                    {
                        // Without preview the check is per barcode across rows: with QOrdine 10
                        // and QLetta 12, each linked row of that barcode turns orange on red. In
                        // this mode Add creates the QOrdList entry whenever it sets ID_RIGO_ORD,
                        // so the key is expected to exist.
                        if (QOrdList[Convert.ToString(dbArticoli.Rows[rowNum]["BARCODE"])].QLetta >
                            QOrdList[Convert.ToString(dbArticoli.Rows[rowNum]["BARCODE"])].QOrdine)
                        {
                            backBrush = System.Drawing.Brushes.Orange;
                            foreBrush = System.Drawing.Brushes.Red;
                        }
                    }
                    else
                    {
                        // With preview on, the row itself is compared: Q_ORDINE 10 with QUANTITA
                        // 10 gives green, 12 gives orange on red, and 7 keeps the colour chosen
                        // above.
                        Double QORD = cl_Utils.ToDouble(dbArticoli.Rows[rowNum]["Q_ORDINE"]);
                        Double QARR = cl_Utils.ToDouble(dbArticoli.Rows[rowNum]["QUANTITA"]);
                        if (QORD == QARR)
                        {
                            backBrush = System.Drawing.Brushes.Green;
                            foreBrush = System.Drawing.Brushes.White;
                        }
                        if (QORD < QARR)
                        {
                            backBrush = System.Drawing.Brushes.Orange;
                            foreBrush = System.Drawing.Brushes.Red;
                        }
                    }
                }
                else
                {
                    // A reading with no order line while an order is loaded is shown orange on
                    // black.
                    if (CurrentIDOrdine > 0)
                    {
                        backBrush = System.Drawing.Brushes.Orange;
                        foreBrush = System.Drawing.Brushes.Black;
                    }
                }
            }
            // Selection brushes are created here and disposed after drawing; the stock brushes
            // from Brushes are shared and are not disposed.
            Brush SelBack = null, SelFore = null;
            if (C.IsFocused(rowNum))
            {
                backBrush = SelBack = new SolidBrush(grArticoli.SelectionBackColor);
                foreBrush = SelFore = new SolidBrush(grArticoli.SelectionForeColor);
            }   
            // This check runs after the selection step, so a selected invalid row still shows red.
            if (!IsValidArticolo(dbArticoli.Rows[rowNum]))
            {
                backBrush = System.Drawing.Brushes.Red;
                foreBrush = System.Drawing.Brushes.White;
            }
            C.DefaultDrawCell(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
            if (SelBack != null) { SelBack.Dispose(); SelFore.Dispose(); }
        }

        #region Properties
		public DataRow CurrentRow
		{
			get 
			{
                DataRow R = null;
                // Null when the grid has no selected row (an empty list may still report row 0).
                // Callers check this before use.
                if (grArticoli.CurrentRowIndex >= 0 && grArticoli.CurrentRowIndex < dbArticoli.Rows.Count) R = dbArticoli.Rows[grArticoli.CurrentRowIndex];
                return R;
            }
		}

        /// <summary>
        /// Backed by the menu check mark; GeneraDoc reads it to decide whether rows with the same
        /// article, colour and lot are merged.
        /// </summary>
        public Boolean RaggruppaArticoli
        {
            get { return mnuRaggruppaArticoli.Checked; }
            set { mnuRaggruppaArticoli.Checked = value; }
        }

        /// <summary>
        /// Backed by the menu check mark; when it is on, evKeyDown proposes the last row's quantity
        /// for a plain reading instead of 1.
        /// </summary>
        public Boolean ProponiQuantita
        {
            get { return mnuProponiQuantita.Checked; }
            set { mnuProponiQuantita.Checked = value; }
        }

        /// <summary>
        /// Sums QUANTITA over all rows for the counter label. An empty list gives 0, and an
        /// exception inside the loop is swallowed, returning whatever was summed so far.
        /// </summary>
        public Double TotQuantita
        {
            get
            {
                Double Tot = 0;
                try
                {
                    foreach (DataRow R in dbArticoli.Rows)
                        Tot += cl_Utils.ToDouble(R["QUANTITA"]);
                }
                catch { }
                return Tot;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Single Click handler for every command item: it refreshes first, runs the action that
        /// matches the sender, and then calls UpdateActions so enabling reflects the changed list.
        /// </summary>
        private void evClick(object sender, System.EventArgs e)
		{
            Refresh();
            
            // On a modal form, setting DialogResult closes it, and the close goes through
            // evFormClosing and its confirmation when rows remain.
            if(sender == mnuAbort)
				DialogResult = DialogResult.Cancel;

            if (sender == mnuRaggruppaArticoli) RaggruppaArticoli = !RaggruppaArticoli;
            if (sender == mnuProponiQuantita) ProponiQuantita = !ProponiQuantita;
            if (sender == mnuDeleteArt) DeleteCurrent();
            if (sender == mnuGeneraDDT) GeneraDoc(TTipoDoc.DDT);
            if (sender == mnuGeneraMandato) GeneraDoc(TTipoDoc.Mandato);
            if (sender == mnuGeneraPList) GeneraDoc(TTipoDoc.PackingList);
            if (sender == mnuGeneraFattura) GeneraDoc(TTipoDoc.Fattura);
            if (sender == mnuGeneraFattProvv) GeneraDoc(TTipoDoc.FatturaProvvisoria);
            if (sender == mnuGeneraDDTProvv) GeneraDoc(TTipoDoc.DDTProvvisorio);
            if (sender == mnuChangeQuantita) ChangeQuantita();
            if (sender == mnuAssocia) MapBarcode();
            if (sender == mnuSaveList) SaveBarCodeList();
            if (sender == mnuPrintLabel) PrintLabel();
            UpdateActions();
		}

        /// <summary>
        /// Requests a label reprint by inserting the current barcode into SERVICE_LABEL_PRINT under
        /// a new generator ID. UpdateActions enables this only for a valid row that is not a
        /// changed box, so CurrentRow is set whenever it runs.
        /// </summary>
        private void PrintLabel()
        {
            cl_Utils.SetCursor();
            try
            {
                using (FbConnection CN = Program.MainDM.NewConnection(true))
                {
                    using (FbTransaction TR = Program.MainDM.NewTransaction(CN))
                    {
                        try
                        {
                            cl_IBUtils.ExecuteIBSQL("INSERT INTO SERVICE_LABEL_PRINT (ID, BARCODE) VALUES (GEN_ID(SERVICE_LABEL_PRINT,1),"
                                + cl_Utils.QuotedStr(cl_Utils.ToString(CurrentRow["BARCODE"]))+")", TR);
                            // CommitRetaining commits the request; the transaction and connection
                            // are then released by their using blocks.
                            TR.CommitRetaining();
                            cl_Utils.InformationDialog("Stampa etichetta inviata al server.");
                        }
                        catch (Exception E)
                        {
                            TR.Rollback();
                            cl_Utils.ShowException(E);
                        }
                    }
                }
            }
            catch (Exception E)
            {
                // This outer handler covers failures opening the connection or transaction, while
                // the inner one rolls back failed statements.
                cl_Utils.ShowException(E);
            }
            finally
            {
                cl_Utils.ResetCursor();
            }
        }

        /// <summary>
        /// Stores the whole list as one numbered reading list in LETTURE_BARCODE. Every row shares
        /// one generator ID and one timestamp, and each row also records the terminal, the user,
        /// its quantity, packages and order line. The command is enabled only when the list has a
        /// current row and no invalid rows.
        /// </summary>
        private void SaveBarCodeList()
        {
            cl_Utils.SetCursor();
            try
            {
                using (FbConnection CN = Program.MainDM.NewConnection(true))
                {
                    using (FbTransaction TR = Program.MainDM.NewTransaction(CN))
                    {
                        try
                        {
                            Int64 IDLista = cl_IBUtils.GenID("LISTA_LETTURE", TR);
                            DateTime DT = DateTime.Now;
                            foreach (DataRow R in dbArticoli.Rows)
                            {
                                cl_IBUtils.ExecuteIBSQL("INSERT INTO LETTURE_BARCODE (ID_LISTA,ID_TERM, DATA, BARCODE, QUANTITA, N_CONFEZIONI,USERNAME,ID_RIGO_ORD) VALUES ("+
                                    IDLista.ToString() + "," +
                                    cl_Utils.QuotedStr(Program.MainDM.IDTerm) + "," +
                                    cl_Utils.QuotedStr(cl_IBUtils.DateTimeToSQL(DT)) + "," +
                                    cl_Utils.QuotedStr(cl_Utils.ToString(R["BARCODE"])) + "," +
                                    cl_IBUtils.FloatToSQL(cl_Utils.ToDouble(R["QUANTITA"])) + "," +
                                    cl_Utils.ToInt(R["CONFEZIONI"]).ToString() + "," +
                                    cl_Utils.QuotedStr(cl_SecurityUtils.SecurityProvider.CurrentUser().UserName) + "," +
                                    cl_Utils.QuotedStrNull(cl_Utils.ToString(R["ID_RIGO_ORD"])) + ")", TR);
                            }
                            // The session is reset only after a successful commit, the same way
                            // GeneraDoc resets it after a generated document; on failure the
                            // rollback leaves the list in place for another attempt.
                            TR.CommitRetaining();
                            dbArticoli.Clear();
                            QOrdList.Clear();
                            CurrentCodNome = "";
                            CurrentCodFor = "";
                            CurrentLimitCreaDoc = "";
                            CurrentIDOrdine = 0;
                            IDOrdini.Clear();
                            CurrentIDDestinazione = 0;
                            lOrdine.Text = " ";
                            Refresh();
                            // Reports the list number taken from the generator.
                            cl_Utils.InformationDialog("Lista n." + IDLista.ToString() + "\nSalvata Correttamente");
                        }
                        catch (Exception E)
                        {
                            TR.Rollback();
                            cl_Utils.ShowException(E);
                        }
                    }
                }
            }
            catch (Exception E)
            {
                cl_Utils.ShowException(E);
            }
            finally
            {
                cl_Utils.ResetCursor();
            }
        }

        /// <summary>
        /// Links an unknown or incomplete barcode to an article, colour and lot chosen by the user,
        /// writes that link to ART_BARCODE, and refreshes the row. Each step may open a picker, and
        /// an empty choice in any picker that is shown ends the method without writing anything.
        /// MapBarcodeEnabled requires a current row before the menu item can be used.
        /// </summary>
        private void MapBarcode()
        {
            using (TSelectArticoli SA = new TSelectArticoli())
            using (TSelectArtColore SAC = new TSelectArtColore())
            using (TSelectArtPartite SAP = new TSelectArtPartite())
            {
                String CodArt = cl_Utils.ToString(CurrentRow["COD_ART"]);
                String Colore = cl_Utils.ToString(CurrentRow["COLORE"]);
                String Partita = cl_Utils.ToString(CurrentRow["PARTITA"]);
                // A row with no article starts from scratch: the user picks the article, and any
                // colour or lot on the row is dropped.
                if (cl_Utils.IsNullOrEmptyString(CodArt))
                {
                    CodArt = cl_Utils.ToString(SA.Select()); Colore = ""; Partita = "";
                }
                if (!String.IsNullOrEmpty(CodArt))
                {
                    Boolean ExistColors = false;
                    using (FbConnection CN = Program.MainDM.NewConnection(true))
                    {
                        using (FbTransaction TR = Program.MainDM.NewTransaction(CN))
                        {
                            // Checks only whether the article has any colour at all; the answer
                            // decides whether the colour picker is offered and whether the mapping
                            // may continue without a colour.
                            using (DataTable TA = cl_IBUtils.ExecuteIBQuery("SELECT FIRST 1 ID FROM ART_COLORI WHERE COD_ART = " + cl_Utils.QuotedStr(CodArt), TR))
                            {
                                ExistColors = (TA.Rows.Count > 0);
                            }
                        }
                    }
                    if (ExistColors)
                    {
                        SAC.Cod_Art = CodArt;
                        SAC.ExecuteQueryOnSelect = true;
                        if (Program.MainDM.BCodeMapColore && cl_Utils.IsNullOrEmptyString(Colore))
                        {
                            Colore = cl_Utils.ToString(SAC.Select()); Partita = "";
                        }
                    }
                    // The mapping continues when a colour is known, colour mapping is off, or a
                    // colour is neither required nor available for the article. Example:
                    // BCodeMapColore on, colours exist and the picker is cancelled, so all three
                    // tests fail and nothing is written.
                    if (!cl_Utils.IsNullOrEmptyString(Colore) || !Program.MainDM.BCodeMapColore || 
                        !(Program.MainDM.BCodeColoreRequired || ExistColors))
                    {
                        SAP.Cod_Art = CodArt;
                        SAP.Colore = Colore;
                        SAP.ExecuteQueryOnSelect = true;
                        // The same rule applies to the lot: with lot mapping on, an empty lot
                        // after the picker stops the mapping.
                        if (Program.MainDM.BCodeMapPartita && cl_Utils.IsNullOrEmptyString(Partita)) Partita = cl_Utils.ToString(SAP.Select());
                        if (!Program.MainDM.BCodeMapPartita || !cl_Utils.IsNullOrEmptyString(Partita)) 
                        {
                            cl_Utils.SetCursor();
                            try
                            {
                                using (FbConnection CN = Program.MainDM.NewConnection(true))
                                {
                                    using (FbTransaction TR = Program.MainDM.NewTransaction(CN))
                                    {
                                        try
                                        {
                                            // Package quantity defaults to 1. When a package field
                                            // is configured, the user confirms the value, anything
                                            // below 1 becomes 1, and a cancel sets 0 so nothing is
                                            // written.
                                            Double NewQuantita = 1;
                                            if (!String.IsNullOrEmpty(Program.MainDM.BCodePackageField))
                                            {
                                                using (TAppBarcodeChangeQ QTY = new TAppBarcodeChangeQ())
                                                {
                                                    QTY.BarCode = cl_Utils.ToString(CurrentRow["BARCODE"]);
                                                    QTY.CodArt = CodArt;
                                                    QTY.Colore = Colore;
                                                    QTY.Partita = Partita;
                                                    QTY.Quantita = 1;
                                                    if (QTY.ShowDialog() == DialogResult.OK)
                                                    {
                                                        NewQuantita = Math.Max(QTY.Quantita, 1);
                                                    }
                                                    else
                                                        NewQuantita = 0;
                                                }
                                            }
                                            if (NewQuantita > 0)
                                            {
                                                // A row without an article gets a new ART_BARCODE
                                                // record with TIPO 2 and STAMPA 'N'; a row with an
                                                // article updates the record for its barcode.
                                                if (cl_Utils.IsNullOrEmptyString(CurrentRow["COD_ART"]))
                                                    cl_IBUtils.ExecuteIBSQL("INSERT INTO ART_BARCODE(BARCODE, TIPO, COD_ART, COLORE, PARTITA, STAMPA)" +
                                                        " VALUES (" +
                                                        cl_Utils.QuotedStr(cl_Utils.ToString(CurrentRow["BARCODE"])) + ",2," +
                                                        cl_Utils.QuotedStrNull(CodArt) + "," + cl_Utils.QuotedStrNull(Colore) + "," +
                                                        cl_Utils.QuotedStrNull(Partita) + "," +
                                                        cl_Utils.QuotedStr("N") + ")", TR);
                                                else
                                                    cl_IBUtils.ExecuteIBSQL("UPDATE ART_BARCODE SET " +
                                                        " COD_ART = " + cl_Utils.QuotedStrNull(CodArt) +
                                                        ", COLORE = " + cl_Utils.QuotedStrNull(Colore) +
                                                        ", PARTITA = " + cl_Utils.QuotedStrNull(Partita) +
                                                        " WHERE BARCODE = " + cl_Utils.QuotedStr(cl_Utils.ToString(CurrentRow["BARCODE"])), TR);

                                                // The configured package field name goes into the
                                                // statement as a column name, and the quantity is
                                                // written as a quoted value.
                                                if(!String.IsNullOrEmpty(Program.MainDM.BCodePackageField))
                                                    cl_IBUtils.ExecuteIBSQL("UPDATE ART_BARCODE SET " +
                                                        Program.MainDM.BCodePackageField + " = " + cl_Utils.QuotedStr(cl_IBUtils.FloatToSQL(NewQuantita)) +
                                                        " WHERE BARCODE = " + cl_Utils.QuotedStr(cl_Utils.ToString(CurrentRow["BARCODE"])), TR);

                                                // CommitRetaining keeps the transaction open, so the
                                                // next query in it reads the new mapping and the
                                                // article description and copies them back into the
                                                // row.
                                                TR.CommitRetaining();

                                                using (DataTable TB = cl_IBUtils.ExecuteIBQuery("SELECT BC.COD_ART, A.DESCRIZIONE, BC.COLORE, BC.PARTITA" +
                                                    " FROM ART_BARCODE BC LEFT JOIN ARTICOLI A ON (BC.COD_ART = A.CODICE) " +
                                                    " WHERE BC.BARCODE=" + cl_Utils.QuotedStr(cl_Utils.ToString(CurrentRow["BARCODE"])), TR))
                                                {
                                                    if (TB.Rows.Count > 0)
                                                    {
                                                        DataRow R = TB.Rows[0];
                                                        CurrentRow["COD_ART"] = cl_Utils.ToString(R["COD_ART"]);
                                                        CurrentRow["DESCRIZIONE"] = cl_Utils.ToString(R["DESCRIZIONE"]);
                                                        CurrentRow["COLORE"] = cl_Utils.ToString(R["COLORE"]);
                                                        CurrentRow["PARTITA"] = cl_Utils.ToString(R["PARTITA"]);
                                                    }
                                                }

                                                // The full commit comes only after the row has been
                                                // refreshed from the stored mapping.
                                                TR.Commit();
                                                // With an order in preview, the row is removed and
                                                // read again through Add, with its quantity passed
                                                // as the explicit count. It is then matched and
                                                // spread over the order's lines like a fresh
                                                // reading.
                                                if (CurrentIDOrdine > 0 && Program.MainDM.OrderPreview)
                                                {
                                                    String BARCODE = cl_Utils.ToString(CurrentRow["BARCODE"]);
                                                    Double QTY = cl_Utils.ToDouble(CurrentRow["QUANTITA"]);
                                                    RemoveCurrentRow();
                                                    Add(BARCODE, QTY, QTY);
                                                }
                                            }
                                        }
                                        catch (Exception E)
                                        {
                                            TR.Rollback();
                                            cl_Utils.ShowException(E);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                cl_Utils.ResetCursor();
                            }
                        }
                    }
                }
            }
            // The repaint updates the row colours for the new mapping.
            Refresh();
        }

        /// <summary>
        /// Lets the user edit the quantity, packages, colour and lot of the current row; OK writes
        /// all four back, and cancel changes nothing. It is enabled only when the row has an
        /// article, and package editing is offered only for box rows.
        /// </summary>
        private void ChangeQuantita()
        {
            using (TAppBarcodeChangeQ QTY = new TAppBarcodeChangeQ())
            {
                QTY.BarCode = cl_Utils.ToString(CurrentRow["BARCODE"]);
                QTY.CodArt = cl_Utils.ToString(CurrentRow["COD_ART"]);
                QTY.Descrizione = cl_Utils.ToString(CurrentRow["DESCRIZIONE"]);
                QTY.Colore = cl_Utils.ToString(CurrentRow["COLORE"]);
                QTY.Partita = cl_Utils.ToString(CurrentRow["PARTITA"]);
                QTY.Quantita = cl_Utils.ToDouble(CurrentRow["QUANTITA"]);
                QTY.Confezioni = cl_Utils.ToInt(CurrentRow["CONFEZIONI"]);
                if (cl_Utils.ToDouble(CurrentRow["Q_SCATOLA"]) != 0) QTY.EnableConfezioni = true;
                if (QTY.ShowDialog() == DialogResult.OK)
                {
                    CurrentRow["QUANTITA"] = QTY.Quantita;
                    CurrentRow["CONFEZIONI"] = QTY.Confezioni;
                    CurrentRow["COLORE"] = QTY.Colore;
                    CurrentRow["PARTITA"] = QTY.Partita;
                }
            }
        }

        /// <summary>
        /// Builds the box entries for every row, optionally merges rows, and hands the list to
        /// TGeneraDoc. The merge runs on the same dbArticoli the generator received, after
        /// construction and before Genera, so Genera processes the grouped rows.
        /// </summary>
        private void GeneraDoc(TTipoDoc TipoDoc)
        {
            // DB_SCATOLE is rebuilt on every call, so entries from an earlier failed run are not
            // carried over.
            foreach(DataRow R in dbArticoli.Rows)
            {
                DataTable TAB = new DataTable();
                TAB.Columns.Add("BARCODE", typeof(System.String));
                TAB.Columns.Add("QUANTITA", typeof(System.Double));
                TAB.Columns.Add("CONFEZIONI", typeof(System.Int32));
                TAB.Columns.Add("SCARICA_SCATOLA", typeof(System.String));
                R["DB_SCATOLE"] = TAB;
                if (cl_Utils.ToDouble(R["Q_SCATOLA"]) != 0)
                {
                    DataRow R1 = TAB.NewRow();
                    R1["BARCODE"] = cl_Utils.ToString(R["BARCODE"]);
                    R1["QUANTITA"] = cl_Utils.ToDouble(R["QUANTITA"]);
                    R1["CONFEZIONI"] = cl_Utils.ToInt(R["CONFEZIONI"]);
                    // SCARICA_SCATOLA is S when the read quantity differs from the box quantity: a
                    // box of 24 read as 20 gives S, and read as 24 gives N.
                    if (cl_Utils.ToDouble(R["QUANTITA"]) != cl_Utils.ToDouble(R["Q_SCATOLA"]))
                         R1["SCARICA_SCATOLA"] = "S";
                    else R1["SCARICA_SCATOLA"] = "N";
                    TAB.Rows.Add(R1);
                }
            }
            using (TGeneraDoc M = new TGeneraDoc(TipoDoc, dbArticoli, null,CurrentCodNome,CurrentIDDestinazione))
            {
                if (RaggruppaArticoli)
                {
                    // Walks from the last row down to row 1, merging each row into the nearest
                    // earlier row with the same article, colour and lot and then removing it.
                    // Removing at i1 leaves the lower indexes untouched, so the loop stays valid.
                    // Example: A 2, B 1, A 3 becomes A 5, B 1.
                    for (Int32 i1 = dbArticoli.Rows.Count - 1; i1 > 0; i1--)
                    {
                        Boolean RiferimentoTrovato = false;
                        for (Int32 i2 = i1 - 1; i2 >= 0; i2--)
                        {
                            // RiferimentoTrovato stops a row from being added into more than one
                            // earlier row.
                            if (!RiferimentoTrovato && 
                                cl_Utils.ToString(dbArticoli.Rows[i1]["COD_ART"]) == cl_Utils.ToString(dbArticoli.Rows[i2]["COD_ART"]) &&
                                cl_Utils.ToString(dbArticoli.Rows[i1]["COLORE"]) == cl_Utils.ToString(dbArticoli.Rows[i2]["COLORE"]) &&
                                cl_Utils.ToString(dbArticoli.Rows[i1]["PARTITA"]) == cl_Utils.ToString(dbArticoli.Rows[i2]["PARTITA"]))
                            {
                                RiferimentoTrovato = true;
                                dbArticoli.Rows[i2]["QUANTITA"] = cl_Utils.ToDouble(dbArticoli.Rows[i2]["QUANTITA"]) + 
                                    cl_Utils.ToDouble(dbArticoli.Rows[i1]["QUANTITA"]);
                                dbArticoli.Rows[i2]["CONFEZIONI"] = cl_Utils.ToInt(dbArticoli.Rows[i2]["CONFEZIONI"]) + 
                                    cl_Utils.ToInt(dbArticoli.Rows[i1]["CONFEZIONI"]);
                                // Box entries from the merged row are carried over into the
                                // surviving row, so a grouped row keeps every box it covers.
                                DataTable DA1 = (DataTable)dbArticoli.Rows[i1]["DB_SCATOLE"];
                                DataTable DA2 = (DataTable)dbArticoli.Rows[i2]["DB_SCATOLE"];
                                foreach(DataRow RR in DA1.Rows)
                                {
                                    DataRow RR1 = DA2.NewRow();
                                    RR1["BARCODE"] = cl_Utils.ToString(RR["BARCODE"]);
                                    RR1["QUANTITA"] = cl_Utils.ToDouble(RR["QUANTITA"]);
                                    RR1["CONFEZIONI"] = cl_Utils.ToInt(RR["CONFEZIONI"]);
                                    RR1["SCARICA_SCATOLA"] = cl_Utils.ToString(RR["SCARICA_SCATOLA"]);
                                    DA2.Rows.Add(RR1);
                                }
                                dbArticoli.Rows.RemoveAt(i1);
                            }
                        }
                    }
                }
                // Only a successful generation clears the list and the session; otherwise the rows
                // remain, already merged if grouping was on.
                if (M.Genera())
                {
                    dbArticoli.Clear();
                    QOrdList.Clear();
                    CurrentCodFor = "";
                    CurrentCodNome = "";
                    CurrentLimitCreaDoc = "";
                    CurrentIDOrdine = 0;
                    IDOrdini.Clear();
                    CurrentIDDestinazione = 0;
                    lOrdine.Text = " ";
                }
                Refresh();
            }
        }

        /// <summary>
        /// Handles the Enter key on the barcode field, and the text picks the branch. ORD? followed
        /// by a document ID loads an order, FOR? followed by a code sets a supplier, and anything
        /// else is an article reading passed to Add. Errors from every branch are shown by the
        /// catch, and UpdateActions runs after every key.
        /// </summary>
        private void evKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if(sender == fBarcode)
                {
                    if(e.KeyCode == Keys.Enter && !String.IsNullOrEmpty(fBarcode.Text.Trim()))
                    {
                        String BarCode = fBarcode.Text.Trim();
                        // The field is cleared before processing, so the next reading starts empty
                        // even when this one fails.
                        fBarcode.Text = "";
                        // The prefix counts only when MatchOrder is on; otherwise the text is
                        // treated as a plain barcode.
                        if (BarCode.StartsWith("ORD?") && Program.MainDM.MatchOrder)
                        {
                            // An order and a supplier exclude each other, and each branch refuses
                            // to start while the other is set.
                            if (!String.IsNullOrEmpty(CurrentCodFor)) throw new Exception("Impossibile selezionare un ordine quando è stato selezionato un fornitore.");
                            using (FbConnection CN = Program.MainDM.NewConnection(true))
                            {
                                using (FbTransaction TR = Program.MainDM.NewTransaction(CN))
                                {
                                    // N.* joins the customer record, so RAGSOC and the configured
                                    // limit field can be read from the same row.
                                    using (DataTable TB = cl_IBUtils.ExecuteIBQuery("SELECT D.ID, D.NUMERO, D.COD_NOME_D, D.IDDESTINAZIONE, N.* FROM DOCUMENTI D " + 
                                        " LEFT JOIN NOMI N ON D.COD_NOME_D = N.CODICE " + 
                                        " WHERE D.ID =" + cl_Utils.QuotedStr(BarCode.Replace("ORD?",""))
                                        , TR))
                                    {
                                        if (TB.Rows.Count > 0)
                                        {
                                            DataRow R = TB.Rows[0];
                                            // In preview mode the order's open lines are loaded as
                                            // rows up front, and later readings fill them in.
                                            // Several orders may be combined, but only distinct
                                            // ones for the same customer and destination.
                                            if (Program.MainDM.OrderPreview)
                                            {
                                                if (CurrentIDOrdine != 0)
                                                {
                                                    // Verifico se l'ordine è già presente
                                                    if (IDOrdini.IndexOf(cl_Utils.ToInt(R["ID"])) >= 0)
                                                        throw new Tcl_Exception("Impossibile aggiungere 2 volte lo stesso ordine.");
                                                    // Verifico il cliente e la destinazione
                                                    if (CurrentCodNome != R["COD_NOME_D"].ToString() || CurrentIDDestinazione != cl_Utils.ToInt(R["IDDESTINAZIONE"]))
                                                        throw new Tcl_Exception("Ordine con cliente o destinazione diverso.");
                                                }
                                                // Only lines with residue left are loaded, sorted by
                                                // article, colour and lot; an order with none is
                                                // refused as already fulfilled.
                                                using (DataTable TBR = cl_IBUtils.ExecuteIBQuery("SELECT M.ID, M.COD_ART, M.COLORE, M.PARTITA " +
                                                    ",M.DESCRIZIONE AS DESCRIZIONE, M.Q_RESIDUA" +
                                                    " FROM MOVIMENTI M " +
                                                    " WHERE M.IDDOCUMENTO = " + cl_Utils.ToInt(R["ID"]) +
                                                    " AND M.Q_RESIDUA > 0 ORDER BY M.COD_ART, M.COLORE, M.PARTITA"
                                                    , TR))
                                                {
                                                    if (TBR.Rows.Count == 0)
                                                        throw new Tcl_Exception("Ordine già evaso");
                                                    // Ok l'ordine può essere aggiunto
                                                    IDOrdini.Add(cl_Utils.ToInt(R["ID"]));
                                                    Int32 RowIndexToSelect = dbArticoli.Rows.Count;
                                                    // Mono's grid and the first row of an empty list:
                                                    // the lines are added unbound.
                                                    if (RowIndexToSelect == 0) grArticoli.DataSource = null;
                                                    // Each open line becomes a row with quantity 0 and
                                                    // Q_ORDINE set to its residue, linked by
                                                    // ID_RIGO_ORD; its barcode stays empty until a
                                                    // reading matches it.
                                                    foreach (DataRow RR in TBR.Rows)
                                                    {
                                                        DataRow NewRow = dbArticoli.NewRow();
                                                        NewRow["COD_ART"] = cl_Utils.ToString(RR["COD_ART"]);
                                                        NewRow["DESCRIZIONE"] = cl_Utils.ToString(RR["DESCRIZIONE"]);
                                                        NewRow["COLORE"] = cl_Utils.ToString(RR["COLORE"]);
                                                        NewRow["PARTITA"] = cl_Utils.ToString(RR["PARTITA"]);
                                                        NewRow["ID_RIGO_ORD"] = cl_Utils.ToInt(RR["ID"]);
                                                        NewRow["Q_ORDINE"] = cl_Utils.ToDouble(RR["Q_RESIDUA"]);
                                                        NewRow["QUANTITA"] = 0;
                                                        NewRow["CONFEZIONI"] = 0;
                                                        dbArticoli.Rows.Add(NewRow);
                                                    }
                                                    if (grArticoli.DataSource == null) grArticoli.DataSource = dbArticoli;
                                                    // Selects the first row of the order just added.
                                                    if(RowIndexToSelect < dbArticoli.Rows.Count)
                                                        grArticoli.CurrentRowIndex = RowIndexToSelect;
                                                }
                                            }
                                            // This check applies in both modes: without preview, a
                                            // second order for a different customer is refused
                                            // here, while one for the same customer replaces the
                                            // current order.
                                            if(CurrentCodNome != "" && 
                                                CurrentCodNome != R["COD_NOME_D"].ToString())
                                                {
                                                    throw new Tcl_Exception("Ordini di nominativi diversi");
                                                }
                                            CurrentCodNome = R["COD_NOME_D"].ToString();
                                            // The configured field must be a column of this
                                            // query's row; its value limits which document can be
                                            // generated.
                                            if (!String.IsNullOrEmpty(Program.MainDM.BCodeLimitGeneraDocField))
                                            {
                                                CurrentLimitCreaDoc = cl_Utils.ToString(R[Program.MainDM.BCodeLimitGeneraDocField]);
                                            }
                                            CurrentIDOrdine = cl_Utils.ToInt(R["ID"]);
                                            CurrentIDDestinazione = cl_Utils.ToInt(R["IDDESTINAZIONE"]);
                                            // The label shows the order number and the customer
                                            // name.
                                            lOrdine.Text = "Ord.n." + R["NUMERO"].ToString() + "-" + R["RAGSOC"].ToString();
                                        }
                                        else
                                        {
                                            throw new Tcl_Exception("Ordine non trovato");
                                        }
                                    }
                                }
                            }
                        }
                        else if (BarCode.StartsWith("FOR?") && Program.MainDM.BCodeForceSupplierPack)
                        {
                            // Sets the supplier whose package sizes Add uses; this is refused once
                            // an order is loaded.
                            if (CurrentIDOrdine != 0) throw new Exception("Impossibile impostare un fornitore quando è stato selezionato un ordine.");
                            using (FbConnection CN = Program.MainDM.NewConnection(true))
                            {
                                using (FbTransaction TR = Program.MainDM.NewTransaction(CN))
                                {
                                    // Each ? after the prefix becomes _ before the code is looked
                                    // up. A missing supplier only shows a message and leaves the
                                    // state unchanged.
                                    using (DataTable TB = cl_IBUtils.ExecuteIBQuery("SELECT N.CODICE, N.RAGSOC FROM NOMI N" +
                                        " WHERE N.CODICE = " + cl_Utils.QuotedStr(BarCode.Substring(4).Replace('?', '_'))
                                        , TR))
                                    {
                                        if (TB.Rows.Count > 0)
                                        {
                                            DataRow R = TB.Rows[0];
                                            CurrentCodFor = Convert.ToString(R["CODICE"]);
                                            lOrdine.Text = "Forn. "+ Convert.ToString(R["RAGSOC"]);
                                        }
                                        else
                                        {
                                            MessageBox.Show("Fornitore non trovato.");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With MatchOrderRequired, plain readings are refused until an order
                            // is loaded.
                            if (Program.MainDM.MatchOrder && Program.MainDM.MatchOrderRequired &&
                                CurrentIDOrdine == 0)
                            {
                                throw new Tcl_Exception("E' necessario specificare un Ordine");
                            }
                            // This local shadows the ProponiQuantita property;
                            // this.ProponiQuantita below refers to the menu toggle.
                            Double ProponiQuantita = 0;
                            Double QuantitaEsplicita = 0;
                            // An explicit count may come before the barcode: 3*8001234 gives count
                            // 3 and barcode 8001234. Any text after a second * is ignored.
                            if (BarCode.IndexOf('*') >= 0)
                            {
                                String[] Items = BarCode.Split(new Char[] { '*' });
                                QuantitaEsplicita = cl_Utils.ToDouble(Items[0]);
                                BarCode = Items[1];
                            }
                            // With the toggle on, the last row's quantity is proposed: 6 on the
                            // last row gives Add(barcode, 6, 0). An empty list or a non-positive
                            // value falls back to 1.
                            if (this.ProponiQuantita && ProponiQuantita == 0)
                            {
                                if (dbArticoli.Rows.Count > 0)
                                    ProponiQuantita = cl_Utils.ToDouble(dbArticoli.Rows[dbArticoli.Rows.Count - 1]["QUANTITA"]);
                            }
                            if (ProponiQuantita <= 0) ProponiQuantita = 1;
                            Add(BarCode, ProponiQuantita, QuantitaEsplicita);
                        }
                        // The key is marked as handled only when processing finished; an exception
                        // skips this line.
                        e.Handled = true;
                    }
                }
            }
            catch (Exception E)
            {
                cl_Utils.ShowException(E);
            }
            UpdateActions();
        }
        /// <summary>
        /// Keeps enabling current as the barcode text changes.
        /// </summary>
        private void evChanged(object sender, EventArgs e)
        {
            UpdateActions();
        }
        /// <summary>
        /// Recomputes panel visibility, menu enabling and the counter from the list and the session
        /// state.
        /// </summary>
        public override void UpdateActions()
        {
            base.UpdateActions();
            PanelOrdine.Visible = Program.MainDM.MatchOrder;
            mnuAssocia.Enabled = MapBarcodeEnabled();
            // Reprint needs a valid row that is not a changed box.
            mnuPrintLabel.Enabled = (CurrentRow != null) && IsValidArticolo(CurrentRow) && !isScatolaChanged(CurrentRow);
            mnuChangeQuantita.Enabled = (CurrentRow != null) && !String.IsNullOrEmpty(cl_Utils.ToString(CurrentRow["COD_ART"]));
            mnuDeleteArt.Enabled = (CurrentRow != null);
            // Saving, and every document item, need a current row and no invalid rows as counted
            // by ArtErrorCount.
            mnuSaveList.Enabled = (CurrentRow != null) && (ArtErrorCount() == 0);
            // A document item also needs its module and, when CurrentLimitCreaDoc is set, a
            // matching code: with FAT, only the invoice item stays enabled.
            mnuGeneraDDT.Enabled = (String.IsNullOrEmpty(CurrentLimitCreaDoc) || CurrentLimitCreaDoc == "DDT") && 
                AppModules.DDT && (CurrentRow != null) && (ArtErrorCount() == 0);
            mnuGeneraMandato.Enabled = (String.IsNullOrEmpty(CurrentLimitCreaDoc) || CurrentLimitCreaDoc == "MAN") && 
                AppModules.MANDATI && (CurrentRow != null) && (ArtErrorCount() == 0);
            mnuGeneraPList.Enabled = (String.IsNullOrEmpty(CurrentLimitCreaDoc) || CurrentLimitCreaDoc == "PAK") && 
                AppModules.PACK && (CurrentRow != null) && (ArtErrorCount() == 0);
            mnuGeneraFattura.Enabled = (String.IsNullOrEmpty(CurrentLimitCreaDoc) || CurrentLimitCreaDoc == "FAT") && 
                 AppModules.FAT && (CurrentRow != null) && (ArtErrorCount() == 0);
            mnuGeneraFattProvv.Enabled = (String.IsNullOrEmpty(CurrentLimitCreaDoc) || CurrentLimitCreaDoc == "FAT_P") && 
                AppModules.FAT  && (CurrentRow != null) && (ArtErrorCount() == 0);
            mnuGeneraDDTProvv.Enabled = (String.IsNullOrEmpty(CurrentLimitCreaDoc) || CurrentLimitCreaDoc == "DDT_P") && 
                AppModules.COMMESSE && (CurrentRow != null) && (ArtErrorCount() == 0);
            // The counter shows the row count and the total quantity with two decimals and digit
            // grouping.
            lNumeroLetture.Text = "N.Letture: "+dbArticoli.Rows.Count.ToString()+ " - Quantità: " + TotQuantita.ToString("#,##0.00");
        }

        /// <summary>
        /// Mapping is offered only for an invalid, non-box current row, which then also needs
        /// BCodeMapOverride or an empty article. An article missing its colour also needs
        /// BCodeMapColore, and one with a colour but no lot needs BCodeMapPartita. Example:
        /// override on, article set, colour empty, BCodeMapColore off gives disabled.
        /// </summary>
        private Boolean MapBarcodeEnabled()
        {
            Boolean Result = false;
            if ((CurrentRow != null) &&
                    !IsValidArticolo(CurrentRow) && cl_Utils.ToDouble(CurrentRow["Q_SCATOLA"]) == 0)
            {
                Result = Program.MainDM.BCodeMapOverride || cl_Utils.IsNullOrEmptyString(CurrentRow["COD_ART"]);
                if(Result)
                {
                    if (!cl_Utils.IsNullOrEmptyString(CurrentRow["COD_ART"]) &&
                        cl_Utils.IsNullOrEmptyString(CurrentRow["COLORE"]))
                        Result = Program.MainDM.BCodeMapColore;
                    else if (!cl_Utils.IsNullOrEmptyString(CurrentRow["COD_ART"]) &&
                        !cl_Utils.IsNullOrEmptyString(CurrentRow["COLORE"])
                        && cl_Utils.IsNullOrEmptyString(CurrentRow["PARTITA"]))
                        Result = Program.MainDM.BCodeMapPartita;
                }
            }
            return Result;
        }
        /// <summary>
        /// True for a box row whose read quantity differs from the box quantity: Q_SCATOLA 24 with
        /// QUANTITA 20 gives true, and a non-box row is never reported as changed.
        /// </summary>
        private Boolean isScatolaChanged(DataRow R)
        {
            Boolean Result = false;
            if (cl_Utils.ToDouble(R["Q_SCATOLA"]) != 0 && cl_Utils.ToDouble(R["Q_SCATOLA"]) != cl_Utils.ToDouble(R["QUANTITA"]))
            {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// A row is valid when it has an article and, where the settings require them, a colour and
        /// a lot. Box rows must also stay within the box: a quantity above Q_SCATOLA or packages
        /// above CONF_SCATOLA makes them invalid, as when a box of 24 is read as 30.
        /// </summary>
        private Boolean IsValidArticolo(DataRow R)
        {
            Boolean Result = false;
            if (!cl_Utils.IsNullOrEmptyString(R["COD_ART"]))
            {
                if (!Program.MainDM.BCodeColoreRequired || !cl_Utils.IsNullOrEmptyString(R["COLORE"]))
                {
                    if (!Program.MainDM.BCodePartitaRequired || !cl_Utils.IsNullOrEmptyString(R["PARTITA"]))
                    {
                        Result = true;
                    }
                }
            }
            if (cl_Utils.ToDouble(R["Q_SCATOLA"]) != 0)
            {
                if (cl_Utils.ToDouble(R["QUANTITA"]) > cl_Utils.ToDouble(R["Q_SCATOLA"])) Result = false;
                if (cl_Utils.ToDouble(R["CONFEZIONI"]) > cl_Utils.ToDouble(R["CONF_SCATOLA"])) Result = false;
                // For a box barcode, a row is invalid when the same barcode appears on any row
                // above it. Only earlier rows are checked, so the first reading of a box stays
                // valid and each repeat turns red.
                // A row not yet added to the list is checked against every row.
                Int32 Index = R.Table.Rows.IndexOf(R);
                if (Index < 0) Index = R.Table.Rows.Count;
                for (Int32 i = Index - 1; i >= 0; i--)
                {
                    if (cl_Utils.ToString(R["BARCODE"]) == cl_Utils.ToString(R.Table.Rows[i]["BARCODE"]))
                    {
                        Result = false;
                    }
                }
            }

            return Result;
        }
        /// <summary>
        /// Adds one reading to the list, or, in preview with an order loaded, adds it to the
        /// matching order rows. Quantita is the proposed count and QEsplicita the typed count, 0
        /// when none was typed. For a known non-box barcode the resulting count is multiplied by
        /// the package size.
        /// </summary>
        private void Add(String BarCode, Double Quantita, Double QEsplicita)
        {
            Int32 Confezioni = 0;
            Double DefaultQuantita = 1;
            cl_Utils.SetCursor();
            try
            {
                using (FbConnection CN = Program.MainDM.NewConnection(true))
                {
                    using (FbTransaction TR = Program.MainDM.NewTransaction(CN))
                    {
                        using (DataTable TB = cl_IBUtils.ExecuteIBQuery("SELECT A.DESCRIZIONE, BC.* FROM ART_BARCODE BC" +
                            " LEFT JOIN ARTICOLI A ON (BC.COD_ART = A.CODICE) " +
                            " WHERE BC.BARCODE=" + cl_Utils.QuotedStr(BarCode), TR))
                        {
                            Boolean Nuovo = false;
                            DataRow Row = null;
                            // In preview with an order, the first row with the same article,
                            // colour and lot takes the reading, normally one of the order rows
                            // loaded earlier; otherwise a new row is created.
                            if (Program.MainDM.OrderPreview && TB.Rows.Count > 0 && CurrentIDOrdine > 0)
                            {
                                foreach (DataRow RR in dbArticoli.Rows)
                                {
                                    if (Row == null)
                                    {
                                        if (cl_Utils.ToString(RR["COD_ART"]) == cl_Utils.ToString(TB.Rows[0]["COD_ART"]) &&
                                            cl_Utils.ToString(RR["COLORE"]) == cl_Utils.ToString(TB.Rows[0]["COLORE"]) &&
                                            cl_Utils.ToString(RR["PARTITA"]) == cl_Utils.ToString(TB.Rows[0]["PARTITA"]))
                                            Row = RR;
                                    }
                                }
                            }
                            if (Row == null)
                            {
                                Row = dbArticoli.NewRow();
                                Nuovo = true;
                            }
                            // An existing row takes on the barcode of this reading.
                            Row["BARCODE"] = BarCode;
                            if (TB.Rows.Count > 0)
                            {
                                DataRow R = TB.Rows[0];
                                // The package size comes from the configured ART_BARCODE column,
                                // and 0 becomes 1.
                                if (!String.IsNullOrEmpty(Program.MainDM.BCodePackageField))
                                {
                                    DefaultQuantita = cl_Utils.ToDouble(R[Program.MainDM.BCodePackageField]);
                                    if (DefaultQuantita == 0) DefaultQuantita = 1;
                                }
                                // With a supplier set, that supplier's own package size from
                                // PREZZIARTICOLO replaces it. The row used has no job and no list,
                                // the same article, and a colour and lot matching nulls as well
                                // through IS NOT DISTINCT FROM; 0 again becomes 1.
                                if (!String.IsNullOrEmpty(CurrentCodFor) && Program.MainDM.BCodeForceSupplierPack &&
                                    !String.IsNullOrEmpty(Program.MainDM.BCodePAPackageField)
                                    )
                                {
                                    DefaultQuantita = cl_IBUtils.ExecuteIBScalar_Double("SELECT " + Program.MainDM.BCodePAPackageField + 
                                        " FROM PREZZIARTICOLO WHERE " + 
                                        " COD_NOME = " + cl_Utils.QuotedStrNull(CurrentCodFor)+
                                        " AND COD_COMMESSA IS NULL " +
                                        " AND COD_LISTINO IS NULL " +
                                        " AND COD_ART = " + cl_Utils.QuotedStrNull(cl_Utils.ToString(R["COD_ART"])) +
                                        " AND COLORE IS NOT DISTINCT FROM "+cl_Utils.QuotedStrNull(cl_Utils.ToString(R["COLORE"])) +
                                        " AND PARTITA IS NOT DISTINCT FROM "+ cl_Utils.QuotedStrNull(cl_Utils.ToString(R["PARTITA"]))
                                        , TR);
                                    if (DefaultQuantita == 0) DefaultQuantita = 1;
                                }

                                Row["COD_ART"] = cl_Utils.ToString(R["COD_ART"]);
                                Row["DESCRIZIONE"] = cl_Utils.ToString(R["DESCRIZIONE"]);
                                Row["COLORE"] = cl_Utils.ToString(R["COLORE"]);
                                Row["PARTITA"] = cl_Utils.ToString(R["PARTITA"]);
                                // Q_RESIDUA and N_CONF_RESIDUE from the barcode record fill the
                                // box columns, and a non-zero value marks the reading as a box.
                                Row["Q_SCATOLA"] = cl_Utils.ToDouble(R["Q_RESIDUA"]);
                                Row["CONF_SCATOLA"] = cl_Utils.ToInt(R["N_CONF_RESIDUE"]);

                                if(Program.MainDM.MatchOrder && cl_Utils.ToInt(Row["ID_RIGO_ORD"]) == 0)
                                {
                                    // Links the reading to the first line of the current order
                                    // with the same article, unless the row already has its order
                                    // line. Colour and lot narrow the match only when the barcode
                                    // record has them.
                                    String SQL = "SELECT FIRST 1 M.ID, M.QUANTITA, M.Q_RESIDUA FROM MOVIMENTI M " + 
                                        "WHERE M.IDDOCUMENTO = " + CurrentIDOrdine.ToString() + " AND M.COD_ART ="+cl_Utils.QuotedStr(R["COD_ART"]);
                                    if(!String.IsNullOrEmpty(R["COLORE"].ToString()))
                                    {
                                        SQL += " AND COLORE = " + cl_Utils.QuotedStr(R["COLORE"]);
                                    }
                                    if(!String.IsNullOrEmpty(R["PARTITA"].ToString()))
                                    {
                                        SQL += " AND PARTITA = " + cl_Utils.QuotedStr(R["PARTITA"]);
                                    }
                                    using(DataTable TBM = cl_IBUtils.ExecuteIBQuery(SQL, TR))
                                    {
                                        if(TBM.Rows.Count > 0)
                                        {
                                            DataRow RM = TBM.Rows[0];
                                            Row["ID_RIGO_ORD"] = cl_Utils.ToInt(RM["ID"]);
                                            if (Program.MainDM.OrderPreview)
                                                Row["Q_ORDINE"] = cl_Utils.ToDouble(RM["Q_RESIDUA"]);
                                            else
                                                Row["Q_ORD"] = cl_Utils.ToDouble(RM["QUANTITA"]);
                                            // Without preview, the quantity read per barcode is
                                            // tracked against the ordered quantity so over-reading
                                            // can be shown in red. QLetta adds the explicit count,
                                            // or else the proposed one, times the package size.
                                            if (!Program.MainDM.OrderPreview)
                                            {
                                                Qta Q;
                                                // The first reading of a barcode records the ordered
                                                // quantity; later readings add to QLetta and keep
                                                // that ordered quantity.
                                                if (!QOrdList.ContainsKey(BarCode))
                                                {
                                                    Q = new Qta();
                                                    Q.QLetta = (QEsplicita != 0 ? QEsplicita : Quantita) * DefaultQuantita;
                                                    Q.QOrdine = cl_Utils.ToDouble(RM["QUANTITA"]);
                                                    QOrdList.Add(BarCode, Q);
                                                }
                                                else
                                                {
                                                    Q = new Qta();
                                                    Q.QLetta = QOrdList[BarCode].QLetta + (QEsplicita != 0 ? QEsplicita : Quantita) * DefaultQuantita;
                                                    Q.QOrdine = QOrdList[BarCode].QOrdine;
                                                    QOrdList[BarCode] = Q;
                                                }
                                            }
                                        }
                                    }
                                }
                                // An explicit count replaces the proposed one, then the package
                                // size applies: 2*barcode with a package of 12 gives 24.
                                if (QEsplicita != 0) Quantita = QEsplicita;
                                Quantita = Quantita * DefaultQuantita;
                                // Non-box readings can be confirmed in a dialog that may also
                                // change the colour and lot; cancel sets 0, so nothing is added.
                                if (Program.MainDM.BCodePromptQuantita && 
                                    Convert.ToDouble(Row["Q_SCATOLA"]) == 0)
                                {
                                    using (TAppBarcodeChangeQ QTY = new TAppBarcodeChangeQ())
                                    {
                                        QTY.BarCode = cl_Utils.ToString(Row["BARCODE"]);
                                        QTY.CodArt = cl_Utils.ToString(Row["COD_ART"]);
                                        QTY.Descrizione = cl_Utils.ToString(Row["DESCRIZIONE"]);
                                        QTY.Colore = cl_Utils.ToString(Row["COLORE"]);
                                        QTY.Partita = cl_Utils.ToString(Row["PARTITA"]);
                                        QTY.Quantita = Quantita;
                                        if (QTY.ShowDialog() == DialogResult.OK)
                                        {
                                            Quantita = QTY.Quantita;
                                            Row["COLORE"] = QTY.Colore;
                                            Row["PARTITA"] = QTY.Partita;
                                        }
                                        else
                                            Quantita = 0;
                                    }
                                }
                                else
                                {
                                    // A box reading takes the whole remaining box and its
                                    // packages, unless an explicit count was typed, which is then
                                    // used as typed without the package size: a box of 24 with
                                    // 10*barcode gives 10.
                                    if (cl_Utils.ToDouble(Row["Q_SCATOLA"]) != 0)
                                    {
                                        Quantita = cl_Utils.ToDouble(Row["Q_SCATOLA"]);
                                        Confezioni = cl_Utils.ToInt(Row["CONF_SCATOLA"]);
                                        if (QEsplicita != 0)
                                        {
                                            Quantita = QEsplicita;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // An unknown barcode is still listed, with a placeholder
                                // description and no article, so it stays invalid until mapped; an
                                // explicit count is used as typed.
                                Row["DESCRIZIONE"] = "<Art.Non Trovato>";
                                Row["COD_ART"] = "";
                                Row["COLORE"] = "";
                                Row["PARTITA"] = "";
                                if (QEsplicita != 0) Quantita = QEsplicita;
                            }
                            // No row is added or increased when both the quantity and the packages
                            // are 0, as after a cancelled dialog.
                            if (Quantita != 0 || Confezioni != 0)
                            {
                                if (Nuovo)
                                {
                                    Row["QUANTITA"] = Quantita;
                                    Row["CONFEZIONI"] = Confezioni;
                                }
                                else
                                {
                                    // An existing order row spreads the quantity over the order's
                                    // lines through SpalmaQuantita, which returns the first row so
                                    // it can be selected.
                                    Row = SpalmaQuantita(Row, Quantita);
                                }
                                // Three beeps 150 ms apart warn the operator that this reading is
                                // invalid.
                                if (!IsValidArticolo(Row))
                                {
                                    cl_CoreDLL.MessageBeep(0);
                                    System.Threading.Thread.Sleep(150);
                                    cl_CoreDLL.MessageBeep(0);
                                    System.Threading.Thread.Sleep(150);
                                    cl_CoreDLL.MessageBeep(0);
                                }
                                // Mono's grid stops following the current row when the first
                                // row comes into its empty list: that row is added unbound.
                                if (Nuovo && dbArticoli.Rows.Count == 0) grArticoli.DataSource = null;
                                if (Nuovo) dbArticoli.Rows.Add(Row);
                                if (grArticoli.DataSource == null) grArticoli.DataSource = dbArticoli;
                                // After rebinding a detached table, selects the row just added or
                                // increased, on its first column.
                                grArticoli.CurrentRowIndex = dbArticoli.Rows.IndexOf(Row);
                                grArticoli.CurrentCell = new DataGridCell(grArticoli.CurrentRowIndex, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception E)
            {
                cl_Utils.ShowException(E);
            }
            finally
            {
                cl_Utils.ResetCursor();
            }
        }

        /// <summary>
        /// Finds the nearest row after R with the same article, colour and lot, or null when none
        /// follows.
        /// </summary>
        private DataRow GetNextRow(DataRow R)
        {
            DataRow Result = null;
            DataRow RWork = null;
            int IndexRow = dbArticoli.Rows.IndexOf(R);
            // If R is not in the table, IndexOf gives -1 and the search starts at row 0.
            for (int i = IndexRow + 1; i < dbArticoli.Rows.Count; i++)
            {
                if (Result == null)
                {
                    RWork = dbArticoli.Rows[i];
                    if (cl_Utils.ToString(RWork["COD_ART"]) == cl_Utils.ToString(R["COD_ART"]) &&
                        cl_Utils.ToString(RWork["COLORE"]) == cl_Utils.ToString(R["COLORE"]) &&
                        cl_Utils.ToString(RWork["PARTITA"]) == cl_Utils.ToString(R["PARTITA"]))
                    {
                        Result = RWork;
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Spreads Quantita over the rows of R's article, colour and lot, starting at R and moving
        /// down. Each row takes up to its open quantity, Q_ORDINE minus QUANTITA, and whatever is
        /// left goes onto R. Example: R ordered 5 and read 3, next row ordered 4 and read 0, adding
        /// 8: R goes to 5, the next row to 4, and the remaining 2 go onto R, giving 7.
        /// </summary>
        private DataRow SpalmaQuantita(DataRow R, Double Quantita)
        {
            DataRow Result = R;
            bool Next;
            do
            {
                Double QRes = cl_Utils.ToDouble(R["Q_ORDINE"]) - cl_Utils.ToDouble(R["QUANTITA"]);
                // Rows that are already full or over are skipped.
                if (QRes > 0)
                {
                    R["QUANTITA"] = cl_Utils.ToDouble(R["QUANTITA"]) + Math.Min(QRes, Quantita);
                    Quantita -= Math.Min(QRes, Quantita);
                }
                R = GetNextRow(R);
                // The loop stops when everything has been placed or no further row matches.
                Next = (Quantita > 0 && R != null);
            } while (Next);

            // The leftover goes onto the first row, so that is the row that shows the
            // over-reading.
            R = Result;
            if (Quantita > 0)
            {
                R["QUANTITA"] = cl_Utils.ToDouble(R["QUANTITA"]) + Quantita;
            }
            return R;
        }

        // Mono's list moves off a deleted last row without telling the grid, which then keeps
        // a row that no longer exists: the row before it is selected first.
        private void RemoveCurrentRow()
        {
            int Index = grArticoli.CurrentRowIndex;
            // Before the last row is removed the selection moves up one; for an earlier row the
            // index stays valid after removal.
            if (Index > 0 && Index == dbArticoli.Rows.Count - 1) grArticoli.CurrentRowIndex = Index - 1;
            dbArticoli.Rows.RemoveAt(Index);
        }

        /// <summary>
        /// Removes the selected row. In preview, a row linked to an order line can also delete that
        /// line from MOVIMENTI, committed immediately on its own; the row leaves the list whatever
        /// the answer.
        /// </summary>
        private void DeleteCurrent()
        {
            if (grArticoli.CurrentRowIndex >= 0)
            {
                // These values are read before the row is removed.
                int IDRigoOrdine = cl_Utils.ToInt(dbArticoli.Rows[grArticoli.CurrentRowIndex]["ID_RIGO_ORD"]);
                String BARCODE = dbArticoli.Rows[grArticoli.CurrentRowIndex]["BARCODE"].ToString();
                Double Quantita = System.Convert.ToDouble(dbArticoli.Rows[grArticoli.CurrentRowIndex]["QUANTITA"]);
                if (Program.MainDM.OrderPreview && IDRigoOrdine > 0)
                {
                    if (cl_Utils.ConfirmDialog("Eliminare anche il rigo dall'ordine ordine ?"))
                    {
                        using (FbConnection CN = Program.MainDM.NewConnection(true))
                        {
                            using (FbTransaction TR = Program.MainDM.NewTransaction(CN))
                            {
                                try
                                {
                                    cl_IBUtils.ExecuteIBSQL("DELETE FROM MOVIMENTI WHERE ID = " + IDRigoOrdine, TR);
                                    TR.CommitRetaining();
                                }
                                catch (Exception E)
                                {
                                    TR.Rollback();
                                    cl_Utils.ShowException(E);
                                }
                            }
                        }
                    }
                }
                RemoveCurrentRow();
                // The removed quantity comes off the barcode's read total: QLetta 12 minus a row
                // of 5 leaves 7, which may clear the over-reading colour.
                if (QOrdList.ContainsKey(BARCODE))
                {
                    Qta Q1 = new Qta();
                    Q1.QLetta = QOrdList[BARCODE].QLetta - Quantita;
                    Q1.QOrdine = QOrdList[BARCODE].QOrdine;
                    QOrdList[BARCODE] = Q1;
                }
            }
        }

		/// <summary>
		/// Counts invalid rows. A count of zero is required for saving and generating, and it is
		/// recomputed for each menu check.
		/// </summary>
		private Int32 ArtErrorCount()
		{
			Int32 Result = 0;
			foreach (DataRow R in dbArticoli.Rows)
			{
				if (!IsValidArticolo(R)) Result++;
			}
			return Result;
		}

        #endregion
        #region Events
        /// <summary>
        /// Every close of the form goes through here: it is refused unless the list is empty or the
        /// user confirms.
        /// </summary>
        private void evFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;

            if (dbArticoli.Rows.Count == 0 || cl_Utils.ConfirmDialog("La lista contiene alcuni articoli\nUscire dal lettore BarCode?"))
            {
                e.Cancel = false;
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// InitializeComponent does not assign this field, so Dispose only passes the call on to
        /// the base class.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer layout: the grid fills the space between the order panel docked at the top and
        /// the counter and input panels docked at the bottom. Every command item sends Click to
        /// evClick, and fBarcode sends TextChanged to evChanged and KeyDown to evKeyDown.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.mnuChangeQuantita = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mnuDeleteArt = new System.Windows.Forms.MenuItem();
            this.mnuAssocia = new System.Windows.Forms.MenuItem();
            this.mnuProponiQuantita = new System.Windows.Forms.MenuItem();
            this.mnuRaggruppaArticoli = new System.Windows.Forms.MenuItem();
            this.mnuPrintLabel = new System.Windows.Forms.MenuItem();
            this.mnuSeparator2 = new System.Windows.Forms.MenuItem();
            this.mnuGeneraDocumento = new System.Windows.Forms.MenuItem();
            this.mnuGeneraDDTProvv = new System.Windows.Forms.MenuItem();
            this.mnuGeneraDDT = new System.Windows.Forms.MenuItem();
            this.mnuGeneraMandato = new System.Windows.Forms.MenuItem();
            this.mnuGeneraPList = new System.Windows.Forms.MenuItem();
            this.mnuGeneraFattura = new System.Windows.Forms.MenuItem();
            this.mnuGeneraFattProvv = new System.Windows.Forms.MenuItem();
            this.mnuSaveList = new System.Windows.Forms.MenuItem();
            this.mnuSeparator1 = new System.Windows.Forms.MenuItem();
            this.mnuAbort = new System.Windows.Forms.MenuItem();
            this.panelReader = new System.Windows.Forms.Panel();
            this.fBarcode = new System.Windows.Forms.TextBox();
            this.lBarcode = new System.Windows.Forms.Label();
            this.panelCheck = new System.Windows.Forms.Panel();
            this.lNumeroLetture = new System.Windows.Forms.Label();
            this.PanelOrdine = new System.Windows.Forms.Panel();
            this.lOrdine = new System.Windows.Forms.Label();
            this.grArticoli = new System.Windows.Forms.DataGrid();
            this.panelReader.SuspendLayout();
            this.panelCheck.SuspendLayout();
            this.PanelOrdine.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.Add(this.mnuChangeQuantita);
            this.MainMenu.MenuItems.Add(this.mnuMenu);
            // 
            // mnuChangeQuantita
            // 
            this.mnuChangeQuantita.Text = "Cambia Q.tà";
            this.mnuChangeQuantita.Click += new System.EventHandler(this.evClick);
            // 
            // mnuMenu
            // 
            this.mnuMenu.MenuItems.Add(this.mnuDeleteArt);
            this.mnuMenu.MenuItems.Add(this.mnuAssocia);
            this.mnuMenu.MenuItems.Add(this.mnuProponiQuantita);
            this.mnuMenu.MenuItems.Add(this.mnuRaggruppaArticoli);
            this.mnuMenu.MenuItems.Add(this.mnuPrintLabel);
            this.mnuMenu.MenuItems.Add(this.mnuSeparator2);
            this.mnuMenu.MenuItems.Add(this.mnuGeneraDocumento);
            this.mnuMenu.MenuItems.Add(this.mnuSaveList);
            this.mnuMenu.MenuItems.Add(this.mnuSeparator1);
            this.mnuMenu.MenuItems.Add(this.mnuAbort);
            this.mnuMenu.Text = "Menu";
            // 
            // mnuDeleteArt
            // 
            this.mnuDeleteArt.Text = "Elimina Articolo";
            this.mnuDeleteArt.Click += new System.EventHandler(this.evClick);
            // 
            // mnuAssocia
            // 
            this.mnuAssocia.Text = "Associa Bar-Code";
            this.mnuAssocia.Click += new System.EventHandler(this.evClick);
            // 
            // mnuProponiQuantita
            // 
            this.mnuProponiQuantita.Text = "Proponi Ultima Q.tà";
            this.mnuProponiQuantita.Click += new System.EventHandler(this.evClick);
            // 
            // mnuRaggruppaArticoli
            // 
            this.mnuRaggruppaArticoli.Checked = true;
            this.mnuRaggruppaArticoli.Text = "Raggruppa Articoli";
            this.mnuRaggruppaArticoli.Click += new System.EventHandler(this.evClick);
            // 
            // mnuPrintLabel
            // 
            this.mnuPrintLabel.Text = "Ristampa Etichetta";
            this.mnuPrintLabel.Click += new System.EventHandler(this.evClick);
            // 
            // mnuSeparator2
            // 
            this.mnuSeparator2.Text = "-";
            // 
            // mnuGeneraDocumento
            // 
            this.mnuGeneraDocumento.MenuItems.Add(this.mnuGeneraDDTProvv);
            this.mnuGeneraDocumento.MenuItems.Add(this.mnuGeneraDDT);
            this.mnuGeneraDocumento.MenuItems.Add(this.mnuGeneraMandato);
            this.mnuGeneraDocumento.MenuItems.Add(this.mnuGeneraPList);
            this.mnuGeneraDocumento.MenuItems.Add(this.mnuGeneraFattura);
            this.mnuGeneraDocumento.MenuItems.Add(this.mnuGeneraFattProvv);
            this.mnuGeneraDocumento.Text = "Genera Documento";
            // 
            // mnuGeneraDDTProvv
            // 
            this.mnuGeneraDDTProvv.Text = "Doc.Provvisorio";
            this.mnuGeneraDDTProvv.Click += new System.EventHandler(this.evClick);
            // 
            // mnuGeneraDDT
            // 
            this.mnuGeneraDDT.Text = "D.D.T.";
            this.mnuGeneraDDT.Click += new System.EventHandler(this.evClick);
            // 
            // mnuGeneraMandato
            // 
            this.mnuGeneraMandato.Text = "Mandato";
            this.mnuGeneraMandato.Click += new System.EventHandler(this.evClick);
            // 
            // mnuGeneraPList
            // 
            this.mnuGeneraPList.Text = "Packing List";
            this.mnuGeneraPList.Click += new System.EventHandler(this.evClick);
            // 
            // mnuGeneraFattura
            // 
            this.mnuGeneraFattura.Text = "Fattura";
            this.mnuGeneraFattura.Click += new System.EventHandler(this.evClick);
            // 
            // mnuGeneraFattProvv
            // 
            this.mnuGeneraFattProvv.Text = "Fattura Provv.";
            this.mnuGeneraFattProvv.Click += new System.EventHandler(this.evClick);
            // 
            // mnuSaveList
            // 
            this.mnuSaveList.Text = "Salva Lista BarCode";
            this.mnuSaveList.Click += new System.EventHandler(this.evClick);
            // 
            // mnuSeparator1
            // 
            this.mnuSeparator1.Text = "-";
            // 
            // mnuAbort
            // 
            this.mnuAbort.Text = "Chiudi Lettore Barcode";
            this.mnuAbort.Click += new System.EventHandler(this.evClick);
            // 
            // panelReader
            // 
            this.panelReader.Controls.Add(this.fBarcode);
            this.panelReader.Controls.Add(this.lBarcode);
            this.panelReader.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelReader.Location = new System.Drawing.Point(0, 150);
            this.panelReader.Name = "panelReader";
            this.panelReader.Size = new System.Drawing.Size(320, 36);
            // 
            // fBarcode
            // 
            this.fBarcode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.fBarcode.Location = new System.Drawing.Point(89, 3);
            this.fBarcode.Name = "fBarcode";
            this.fBarcode.Size = new System.Drawing.Size(228, 30);
            this.fBarcode.TabIndex = 1;
            this.fBarcode.TextChanged += new System.EventHandler(this.evChanged);
            this.fBarcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.evKeyDown);
            // 
            // lBarcode
            // 
            this.lBarcode.Location = new System.Drawing.Point(3, 3);
            this.lBarcode.Name = "lBarcode";
            this.lBarcode.Size = new System.Drawing.Size(80, 21);
            this.lBarcode.Text = "Bar-Code";
            // 
            // panelCheck
            // 
            this.panelCheck.Controls.Add(this.lNumeroLetture);
            this.panelCheck.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelCheck.Location = new System.Drawing.Point(0, 119);
            this.panelCheck.Name = "panelCheck";
            this.panelCheck.Size = new System.Drawing.Size(320, 31);
            // 
            // lNumeroLetture
            // 
            this.lNumeroLetture.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lNumeroLetture.Font = new System.Drawing.Font("Segoe Condensed", 10F, System.Drawing.FontStyle.Regular);
            this.lNumeroLetture.Location = new System.Drawing.Point(3, 8);
            this.lNumeroLetture.Name = "lNumeroLetture";
            this.lNumeroLetture.Size = new System.Drawing.Size(314, 20);
            this.lNumeroLetture.Text = "N.Letture: **";
            // 
            // PanelOrdine
            // 
            this.PanelOrdine.Controls.Add(this.lOrdine);
            this.PanelOrdine.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelOrdine.Location = new System.Drawing.Point(0, 0);
            this.PanelOrdine.Name = "PanelOrdine";
            this.PanelOrdine.Size = new System.Drawing.Size(320, 27);
            // 
            // lOrdine
            // 
            this.lOrdine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lOrdine.Location = new System.Drawing.Point(3, 4);
            this.lOrdine.Name = "lOrdine";
            this.lOrdine.Size = new System.Drawing.Size(314, 18);
            this.lOrdine.Text = " Ordine";
            // 
            // grArticoli
            // 
            this.grArticoli.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.grArticoli.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grArticoli.Location = new System.Drawing.Point(0, 27);
            this.grArticoli.Name = "grArticoli";
            this.grArticoli.Size = new System.Drawing.Size(320, 92);
            this.grArticoli.TabIndex = 4;
            // 
            // TAppBarCodeReader
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 186);
            this.Controls.Add(this.grArticoli);
            this.Controls.Add(this.PanelOrdine);
            this.Controls.Add(this.panelCheck);
            this.Controls.Add(this.panelReader);
            this.Font = new System.Drawing.Font("Segoe Condensed", 10F, System.Drawing.FontStyle.Regular);
            this.Menu = this.MainMenu;
            this.Name = "TAppBarCodeReader";
            this.Text = "Lettore Bar-Code";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.evFormClosing);
            this.panelReader.ResumeLayout(false);
            this.panelCheck.ResumeLayout(false);
            this.PanelOrdine.ResumeLayout(false);
            this.ResumeLayout(false);

		}

        #endregion

        /// <summary>
        /// Read and ordered totals for one barcode. As a struct it cannot be changed in place
        /// through the dictionary indexer, so Add and DeleteCurrent build a new value and store it
        /// back.
        /// </summary>
        public struct Qta
        {
            public Double QOrdine;
            public Double QLetta;
        }
    }
}
