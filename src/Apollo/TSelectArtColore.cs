/*
 * Lists the colours stored in ART_COLORI for one article as a record-selection form. Both search
 * filters restrict rows to the article in Cod_Art and compare COLORE case-insensitively, either by
 * LIKE pattern or by inclusive range.
 */
using System;
using System.Windows.Forms;
using Dataset.CommonLib;
using FirebirdSql.Data.FirebirdClient;


namespace Apollo {
  public class TSelectArtColore: Dataset.CommonLib.Data.Firebird.Tcl_IBCustomRecordSelect {
      private string _Cod_Art;
    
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
            this.Name = "TSelectArtColore";
            this.Text = "Seleziona Colore*";
            this.ResumeLayout(false);
        }
        #endregion		
        private System.ComponentModel.IContainer components = null;

        public TSelectArtColore() {
            InitializeComponent();
            Text = "Seleziona " + AppConst.APPLABEL_COLORE;
            Lista.AddColumn("COLORE", AppConst.APPLABEL_COLORE, 200);

            SelectFieldName = "COLORE";
            SQLSelectFields = "COLORE FROM ART_COLORI";
            SQLOrderBy = "COLORE";

            AddFilter(Dataset.CommonLib.Data.Firebird.Tcl_SearchFilterType.String, "COD_ART = @Cod_Art AND UPPER(COLORE) LIKE UPPER(@Key)");
            AddFilter(Dataset.CommonLib.Data.Firebird.Tcl_SearchFilterType.StringRange, "COD_ART = @Cod_Art AND UPPER(COLORE) >= UPPER(@KeyStart) AND UPPER(COLORE) <= UPPER(@KeyEnd)");
		  }
        public string Cod_Art {
            get { return _Cod_Art; }
            set {
                // A different article makes the loaded rows stale, so the list is cleared before
                // the new code is stored; setting the same code keeps them.
                if (_Cod_Art != value) dbLista.Clear();
                _Cod_Art = value;
            }
        }

        protected override void SetParams(ref string sWhere) {
            base.SetParams(ref sWhere);
            // Runs after the base class has prepared the clause. @Cod_Art is replaced by quoted
            // text, so a search uses whatever Cod_Art holds at that moment.
            sWhere = sWhere.Replace("@Cod_Art", cl_Utils.QuotedStr(Cod_Art));
        }

    }


}
