/*
 * Lists lots from PARTITE for one article and colour, showing opening date, closed flag and notes,
 * newest opening date first. All four search filters require COD_ART and COLORE to match the
 * Cod_Art and Colore properties. They then test PARTITA by case-insensitive pattern or range, or
 * DATAAPERTURA by exact date or inclusive date range.
 */
using System;
using System.Windows.Forms;
using Dataset.CommonLib;
using FirebirdSql.Data.FirebirdClient;


namespace Apollo {
  public class TSelectArtPartite: Dataset.CommonLib.Data.Firebird.Tcl_IBCustomRecordSelect {
        private string _Cod_Art;
        private string _Colore;

    
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

       #region Codice generato da Progettazione Windows Form

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 213);
            this.Name = "TSelectArtPartite";
            this.Text = "Seleziona Partita*";
            this.ResumeLayout(false);
        }
        #endregion		
        private System.ComponentModel.IContainer components = null;

        public TSelectArtPartite() {
            InitializeComponent();
            Text = "Seleziona " + AppConst.APPLABEL_PARTITA;
            Lista.AddColumn("PARTITA", AppConst.APPLABEL_PARTITA, 150);
            Lista.AddColumn("DATAAPERTURA", "Data Ap.", 75);
            Lista.AddColumn("CHIUSA", "Chiusa", 40);
            Lista.AddColumn("NOTE", "Note", 200);

            SelectFieldName = "PARTITA";
            SQLSelectFields = "PARTITA, DATAAPERTURA, CHIUSA, NOTE FROM PARTITE";
            SQLOrderBy = "DATAAPERTURA DESC";

				AddFilter(Dataset.CommonLib.Data.Firebird.Tcl_SearchFilterType.String,"COD_ART = @Cod_Art AND COLORE = @Colore AND UPPER(PARTITA) LIKE UPPER(@Key)");
				// The range search on PARTITA overrides the default order and sorts by PARTITA, so
				// its results follow the searched range.
				AddFilter(Dataset.CommonLib.Data.Firebird.Tcl_SearchFilterType.StringRange,"COD_ART = @Cod_Art AND COLORE = @Colore AND UPPER(PARTITA) >= UPPER(@KeyStart) AND UPPER(PARTITA) <= UPPER(@KeyEnd)").OrderBy = "PARTITA";
				AddFilter(Dataset.CommonLib.Data.Firebird.Tcl_SearchFilterType.Date,"COD_ART = @Cod_Art AND COLORE = @Colore AND DATAAPERTURA = @Key");
				AddFilter(Dataset.CommonLib.Data.Firebird.Tcl_SearchFilterType.DateRange,"COD_ART = @Cod_Art AND COLORE = @Colore AND DATAAPERTURA >= @KeyStart AND DATAAPERTURA <= @KeyEnd");
		  }

        public string Cod_Art {
            get { return _Cod_Art; }
            set {
                // Changing either key clears the loaded list, since its rows belong to the
                // previous article or colour.
                if (_Cod_Art != value) dbLista.Clear();
                _Cod_Art = value;
            }
        }
        public string Colore {
            get { return _Colore; }
            set {
                if (_Colore != value) dbLista.Clear();
                _Colore = value;
            }
        }

        protected override void SetParams(ref string sWhere) {
            base.SetParams(ref sWhere);
            sWhere = sWhere.Replace("@Cod_Art", cl_Utils.QuotedStr(Cod_Art));
            // Both keys are substituted as quoted strings after the base class has handled the
            // rest of the clause. Replace changes every occurrence of each placeholder, not just
            // the first.
            sWhere = sWhere.Replace("@Colore", cl_Utils.QuotedStr(Colore));
        }
    }
}
