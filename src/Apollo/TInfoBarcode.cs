/*
 * Shows what a scanned barcode refers to: its article, description, colour, lot, box data and
 * stock by warehouse. The constructor blanks the labels, chooses grid columns from the enabled
 * modules and binds an empty table. Pressing Enter in the barcode box looks the code up in
 * ART_BARCODE, fills the labels and loads stock through GET_GIACENZE. Both queries run in one
 * connection and transaction. An unknown code shows a red message and clears everything else.
 */
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dataset.CommonLib;
using Dataset.CommonLib.Data;
using Dataset.CommonLib.Data.Firebird;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;
using FirebirdSql.Data.FirebirdClient;
using System;

namespace Apollo
{
	public class TInfoBarcode : TAppWnd
	{
		private Tcl_GridController ListaGiacenze;
		private MainMenu mainMenu1;
		private Panel panelReader;
		private TextBox fBarcode;
		private Label lBarcode;
		private MenuItem mnuChiudi;
		private DataGrid grGiacenze;		
		private Panel panelArtInfo;
		private Panel pRiservato;
		private Label label1;
		private Label fOutBarcode;
		private Label lCodArt;
		private Label fCodArt;
		private Label lDescrizione;
		private Label fDescrizione;
		private Panel panelColore;
		private Label lColore;
		private Label fColore;
		private Panel panelPartita;
		private Label lPartita;
		private Label fPartita;
		private Panel panelScatola;
		private Label fQResidua;
		private Label label4;
		private Label fNConf;
		private Label label3;
		private Panel panel2;
		private System.ComponentModel.IContainer components = null;

		//---------------------------------------------------------------------
		public TInfoBarcode()
		{
			// Windows Form designer support
			InitializeComponent();
			// The designer fills these labels with "*" placeholders, so they are emptied here to
			// open the form blank until the first scan.
			fOutBarcode.Text = "";
			fCodArt.Text = "";
			fColore.Text = "";
			fPartita.Text = "";
			fDescrizione.Text = "";
			fNConf.Text = "";
			fQResidua.Text = "";
			lColore.Text = AppConst.APPLABEL_COLORE;
			// The colour and lot rows appear only when their modules are enabled, so their fields
			// may stay hidden even after a successful lookup.
			panelColore.Visible = AppModules.COLORI;
			lPartita.Text = AppConst.APPLABEL_PARTITA;
			panelPartita.Visible = AppModules.PARTITE;
			// The designer paints this marker green, so it is reset to white to show no reserved
			// or free state before a scan.
			pRiservato.BackColor = Color.White;

			//Controller della lista di giacenze
			ListaGiacenze = new Tcl_GridController(grGiacenze);
			ListaGiacenze.AddColumn("COD_MAG", "Mag.",30);
			ListaGiacenze.AddColumn("NUM_SCATOLE", "N.Scatole", 60);
			ListaGiacenze.AddColumn("COD_UM", "U.M.", 30);
			// The columns depend on configuration: ORDINATO needs ORDA, and IMPEGNATO with
			// DISPONIBILE need PROD. The format "#,##0.00" shows 1234.5 as 1,234.50 under the
			// current culture.
			if (AppModules.ORDA)
				ListaGiacenze.AddColumn("ORDINATO", "Ord.", 50).Format = "#,##0.00";
			ListaGiacenze.AddColumn("GIACENZA", "Giac.", 50).Format = "#,##0.00";
			if (AppModules.PROD)
			{
				ListaGiacenze.AddColumn("IMPEGNATO", "Imp.", 50).Format = "#,##0.00";
				ListaGiacenze.AddColumn("DISPONIBILE", "Disp.", 50).Format = "#,##0.00";
			}

			ListaGiacenze.AddController(fBarcode);
			// An empty table keeps the grid bound and blank before the first lookup.
			grGiacenze.DataSource = new DataTable();
			//Parto dalla prima casella
			fBarcode.Focus();
		}

		//---------------------------------------------------------------------
		private void evClick(object sender, EventArgs e)
		{
			// Setting DialogResult closes the form when it was opened as a dialog.
			if (sender == mnuChiudi)
				DialogResult = DialogResult.Cancel;
		}
		//---------------------------------------------------------------------
		private void evKeyDown(object sender, KeyEventArgs e)
		{
			if (sender == fBarcode)
			{
				// Any key in the barcode box clears the red "not found" colour left by an earlier
				// failed lookup.
				fCodArt.ForeColor = Color.Black;
				// Only Enter with non-blank text starts a lookup, but the query uses the untrimmed
				// text.
				if ((e.KeyCode == Keys.Return)&&(!string.IsNullOrEmpty(fBarcode.Text.Trim())))
				{
					cl_Utils.SetCursor();
					try
					{
						using (FbConnection MyCnn = Program.MainDM.NewConnection(true))
						{
							using (FbTransaction MyTran = Program.MainDM.NewTransaction(MyCnn))
							{
								using (DataTable dt = Dataset.CommonLib.Data.Firebird.cl_IBUtils.ExecuteIBQuery(
									"SELECT BC.BARCODE, BC.COD_ART, A.DESCRIZIONE, BC.COLORE, BC.PARTITA," +
										"BC.NUMERO_SCATOLA,BC.Q_RESIDUA,BC.ID_RIGO_ORDINE,BC.NUM_CONFEZIONI,BC.NOTE " +
										"FROM ART_BARCODE BC " +
										"LEFT JOIN ARTICOLI A ON (BC.COD_ART = A.CODICE) WHERE " +
										"BC.BARCODE=" + cl_Utils.QuotedStr(fBarcode.Text), MyTran))
								{
									// If several rows share the barcode, only the first is shown.
									if (dt.Rows.Count > 0)
									{
										DataRow dr = dt.Rows[0];
										// The box details and the reservation marker appear only
										// for rows with a box number above zero.
										panelScatola.Visible = cl_Utils.ToInt(dr["NUMERO_SCATOLA"]) > 0;
										pRiservato.Visible = cl_Utils.ToInt(dr["NUMERO_SCATOLA"]) > 0;
										fOutBarcode.Text = cl_Utils.ToString(dr["BARCODE"]);
										fCodArt.Text = cl_Utils.ToString(dr["COD_ART"]);
										fDescrizione.Text = cl_Utils.ToString(dr["DESCRIZIONE"]);
										fColore.Text = cl_Utils.ToString(dr["COLORE"]);
										fPartita.Text = cl_Utils.ToString(dr["PARTITA"]);
										fNConf.Text = cl_Utils.ToString(dr["NUM_CONFEZIONI"]);
										// The residual quantity gets two decimals, so 3.456
										// becomes "3.46".
										fQResidua.Text = string.Format("{0:0.00}", cl_Utils.ToDouble(dr["Q_RESIDUA"]));
										// Green means no order line is linked to the barcode, and
										// red means one is.
										if (cl_Utils.IsNullOrEmptyString(dr["ID_RIGO_ORDINE"]))
											pRiservato.BackColor = Color.Green;
										else
											pRiservato.BackColor = Color.Red;
										// Stock is filtered by the found row's article, colour and
										// lot, with the other procedure arguments passed as NULL
										// or an empty string.
										grGiacenze.DataSource = Dataset.CommonLib.Data.Firebird.cl_IBUtils.ExecuteIBQuery(
											"SELECT * FROM GET_GIACENZE (" +
											cl_Utils.QuotedStr(cl_Utils.ToString(dr["COD_ART"])) +
											",NULL," + cl_Utils.QuotedStr(cl_Utils.ToString(dr["COLORE"])) +
											"," + cl_Utils.QuotedStr(cl_Utils.ToString(dr["PARTITA"])) + ",NULL,NULL,'',NULL)", MyTran);
									}
									else
									{
										// The scanned text is echoed so the user can see which
										// code failed.
										fOutBarcode.Text = fBarcode.Text;
										fCodArt.ForeColor = Color.Red;
										fCodArt.Text = "Articolo non trovato";
										fColore.Text = "";
										fPartita.Text = "";
										fDescrizione.Text = "";
										fNConf.Text = "";
										fQResidua.Text = "";
										grGiacenze.DataSource = new DataTable();
										panelScatola.Visible = false;
										pRiservato.Visible = false;
									}
								}
								// The input is cleared after either branch so the next scan starts
								// fresh. After an exception it keeps its text.
								fBarcode.Text = "";
							}
						}
					}
					finally
					{
						// The cursor is restored even when a query throws.
						cl_Utils.ResetCursor();
					}
				}
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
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
			this.mnuChiudi = new System.Windows.Forms.MenuItem();
			this.panelReader = new System.Windows.Forms.Panel();
			this.fBarcode = new System.Windows.Forms.TextBox();
			this.lBarcode = new System.Windows.Forms.Label();
			this.grGiacenze = new System.Windows.Forms.DataGrid();
			this.panelArtInfo = new System.Windows.Forms.Panel();
			this.pRiservato = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.fOutBarcode = new System.Windows.Forms.Label();
			this.lCodArt = new System.Windows.Forms.Label();
			this.fCodArt = new System.Windows.Forms.Label();
			this.lDescrizione = new System.Windows.Forms.Label();
			this.fDescrizione = new System.Windows.Forms.Label();
			this.panelColore = new System.Windows.Forms.Panel();
			this.lColore = new System.Windows.Forms.Label();
			this.fColore = new System.Windows.Forms.Label();
			this.panelPartita = new System.Windows.Forms.Panel();
			this.lPartita = new System.Windows.Forms.Label();
			this.fPartita = new System.Windows.Forms.Label();
			this.panelScatola = new System.Windows.Forms.Panel();
			this.fQResidua = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.fNConf = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panelReader.SuspendLayout();
			this.panelArtInfo.SuspendLayout();
			this.panelColore.SuspendLayout();
			this.panelPartita.SuspendLayout();
			this.panelScatola.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuChiudi);
			// 
			// mnuChiudi
			// 
			this.mnuChiudi.Text = "Chiudi";
			this.mnuChiudi.Click += new System.EventHandler(this.evClick);
			// 
			// panelReader
			// 
			this.panelReader.Controls.Add(this.fBarcode);
			this.panelReader.Controls.Add(this.lBarcode);
			this.panelReader.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelReader.Location = new System.Drawing.Point(0, 154);
			this.panelReader.Name = "panelReader";
			this.panelReader.Size = new System.Drawing.Size(176, 26);
			// 
			// fBarcode
			// 
			this.fBarcode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.fBarcode.Location = new System.Drawing.Point(90, 2);
			this.fBarcode.Name = "fBarcode";
			this.fBarcode.Size = new System.Drawing.Size(66, 22);
			this.fBarcode.TabIndex = 1;
			this.fBarcode.KeyDown += new KeyEventHandler(this.evKeyDown);
			// 
			// lBarcode
			// 
			this.lBarcode.Location = new System.Drawing.Point(4, 6);
			this.lBarcode.Name = "lBarcode";
			this.lBarcode.Size = new System.Drawing.Size(80, 21);
			this.lBarcode.Text = "Bar-Code";
			// 
			// grGiacenze
			// 
			this.grGiacenze.BackgroundColor = Color.FromArgb(128,128,128);
			this.grGiacenze.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grGiacenze.Location = new System.Drawing.Point(0, 168);
			this.grGiacenze.Name = "grGiacenze";
			this.grGiacenze.Size = new System.Drawing.Size(176, 0);
			this.grGiacenze.TabIndex = 10;
			// 
			// panelArtInfo
			// 
			this.panelArtInfo.Controls.Add(this.pRiservato);
			this.panelArtInfo.Controls.Add(this.label1);
			this.panelArtInfo.Controls.Add(this.fOutBarcode);
			this.panelArtInfo.Controls.Add(this.lCodArt);
			this.panelArtInfo.Controls.Add(this.fCodArt);
			this.panelArtInfo.Controls.Add(this.lDescrizione);
			this.panelArtInfo.Controls.Add(this.fDescrizione);
			this.panelArtInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelArtInfo.Location = new System.Drawing.Point(0, 0);
			this.panelArtInfo.Name = "panelArtInfo";
			this.panelArtInfo.Size = new System.Drawing.Size(176, 83);
			// 
			// pRiservato
			// 
			this.pRiservato.BackColor = System.Drawing.Color.Green;
			this.pRiservato.Location = new System.Drawing.Point(154, 7);
			this.pRiservato.Name = "pRiservato";
			this.pRiservato.Size = new System.Drawing.Size(17, 17);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(4, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(60, 18);
			this.label1.Text = "Bar Code";
			// 
			// fOutBarcode
			// 
			this.fOutBarcode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.fOutBarcode.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Regular);
			this.fOutBarcode.ForeColor = System.Drawing.Color.Black;
			this.fOutBarcode.Location = new System.Drawing.Point(68, 9);
			this.fOutBarcode.Name = "fOutBarcode";
			this.fOutBarcode.Size = new System.Drawing.Size(80, 18);
			this.fOutBarcode.Text = "*";
			// 
			// lCodArt
			// 
			this.lCodArt.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.lCodArt.Location = new System.Drawing.Point(4, 27);
			this.lCodArt.Name = "lCodArt";
			this.lCodArt.Size = new System.Drawing.Size(60, 18);
			this.lCodArt.Text = "Articolo";
			// 
			// fCodArt
			// 
			this.fCodArt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.fCodArt.Font = new System.Drawing.Font("Segoe Condensed", 12F, System.Drawing.FontStyle.Regular);
			this.fCodArt.ForeColor = System.Drawing.Color.Black;
			this.fCodArt.Location = new System.Drawing.Point(68, 27);
			this.fCodArt.Name = "fCodArt";
			this.fCodArt.Size = new System.Drawing.Size(105, 18);
			this.fCodArt.Text = "*";
			// 
			// lDescrizione
			// 
			this.lDescrizione.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.lDescrizione.Location = new System.Drawing.Point(4, 54);
			this.lDescrizione.Name = "lDescrizione";
			this.lDescrizione.Size = new System.Drawing.Size(60, 18);
			this.lDescrizione.Text = "Descr.";
			// 
			// fDescrizione
			// 
			this.fDescrizione.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.fDescrizione.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Regular);
			this.fDescrizione.ForeColor = System.Drawing.Color.Black;
			this.fDescrizione.Location = new System.Drawing.Point(68, 54);
			this.fDescrizione.Name = "fDescrizione";
			this.fDescrizione.Size = new System.Drawing.Size(105, 27);
			this.fDescrizione.Text = "*";
			// 
			// panelColore
			// 
			this.panelColore.Controls.Add(this.lColore);
			this.panelColore.Controls.Add(this.fColore);
			this.panelColore.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelColore.Location = new System.Drawing.Point(0, 83);
			this.panelColore.Name = "panelColore";
			this.panelColore.Size = new System.Drawing.Size(176, 25);
			// 
			// lColore
			// 
			this.lColore.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.lColore.Location = new System.Drawing.Point(4, 3);
			this.lColore.Name = "lColore";
			this.lColore.Size = new System.Drawing.Size(60, 18);
			this.lColore.Text = "Colore";
			// 
			// fColore
			// 
			this.fColore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.fColore.Font = new System.Drawing.Font("Segoe Condensed", 12F, System.Drawing.FontStyle.Regular);
			this.fColore.ForeColor = System.Drawing.Color.Black;
			this.fColore.Location = new System.Drawing.Point(68, 3);
			this.fColore.Name = "fColore";
			this.fColore.Size = new System.Drawing.Size(105, 18);
			this.fColore.Text = "*";
			// 
			// panelPartita
			// 
			this.panelPartita.Controls.Add(this.lPartita);
			this.panelPartita.Controls.Add(this.fPartita);
			this.panelPartita.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelPartita.Location = new System.Drawing.Point(0, 108);
			this.panelPartita.Name = "panelPartita";
			this.panelPartita.Size = new System.Drawing.Size(176, 25);
			// 
			// lPartita
			// 
			this.lPartita.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.lPartita.Location = new System.Drawing.Point(4, 3);
			this.lPartita.Name = "lPartita";
			this.lPartita.Size = new System.Drawing.Size(60, 18);
			this.lPartita.Text = "Partita";
			// 
			// fPartita
			// 
			this.fPartita.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.fPartita.Font = new System.Drawing.Font("Segoe Condensed", 12F, System.Drawing.FontStyle.Regular);
			this.fPartita.ForeColor = System.Drawing.Color.Black;
			this.fPartita.Location = new System.Drawing.Point(68, 3);
			this.fPartita.Name = "fPartita";
			this.fPartita.Size = new System.Drawing.Size(105, 18);
			this.fPartita.Text = "*";
			// 
			// panelScatola
			// 
			this.panelScatola.Controls.Add(this.fQResidua);
			this.panelScatola.Controls.Add(this.label4);
			this.panelScatola.Controls.Add(this.fNConf);
			this.panelScatola.Controls.Add(this.label3);
			this.panelScatola.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelScatola.Location = new System.Drawing.Point(0, 133);
			this.panelScatola.Name = "panelScatola";
			this.panelScatola.Size = new System.Drawing.Size(176, 33);
			// 
			// fQResidua
			// 
			this.fQResidua.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.fQResidua.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.fQResidua.ForeColor = System.Drawing.Color.Black;
			this.fQResidua.Location = new System.Drawing.Point(66, 3);
			this.fQResidua.Name = "fQResidua";
			this.fQResidua.Size = new System.Drawing.Size(105, 13);
			this.fQResidua.Text = "*";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.label4.Location = new System.Drawing.Point(4, 3);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(61, 15);
			this.label4.Text = "Q.Res.";
			// 
			// fNConf
			// 
			this.fNConf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.fNConf.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.fNConf.ForeColor = System.Drawing.Color.Black;
			this.fNConf.Location = new System.Drawing.Point(66, 18);
			this.fNConf.Name = "fNConf";
			this.fNConf.Size = new System.Drawing.Size(105, 13);
			this.fNConf.Text = "*";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.label3.Location = new System.Drawing.Point(4, 18);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 15);
			this.label3.Text = "N.Conf.";
			// 
			// panel2
			// 
			this.panel2.AutoScroll = true;
			this.panel2.Controls.Add(this.panelScatola);
			this.panel2.Controls.Add(this.panelPartita);
			this.panel2.Controls.Add(this.panelColore);
			this.panel2.Controls.Add(this.panelArtInfo);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(176, 168);
			// 
			// TInfoBarcode
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.grGiacenze);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panelReader);
			this.Menu = this.mainMenu1;
			this.Name = "TInfoBarcode";
			this.Text = "Informazioni Cod. a barre";
			this.panelReader.ResumeLayout(false);
			this.panelArtInfo.ResumeLayout(false);
			this.panelColore.ResumeLayout(false);
			this.panelPartita.ResumeLayout(false);
			this.panelScatola.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}

}
