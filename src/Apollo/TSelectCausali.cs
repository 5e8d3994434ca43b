/*
 * A lookup list of rows from CAUSALI_MAG restricted to one TTipoCausale value and ordered by code.
 * The free-text filter matches code or description case-insensitively, and the range filter bounds
 * the code. SetParams replaces @Tipo with the enum's integer value before the query runs.
 */
using Dataset.CommonLib.Data.Firebird;

namespace Apollo
{
    public class TSelectCausali : Tcl_IBCustomRecordSelect
    {
        public TSelectCausali(TTipoCausale tipoCausale)
        {
            InitializeComponent();
            this._TipoCausale = tipoCausale;
            this.Lista.AddColumn("CODICE", "Cod.", 50);
            this.Lista.AddColumn("DESCRIZIONE", "Descrizione", 200);
            this.Lista.AddColumn("FATTURARE", "Fatt.", 30);
            this.Lista.AddColumn("RESOLAVORATO", "Reso", 40);
            this.SelectFieldName = "CODICE";
            this.SQLSelectFields = "CODICE, DESCRIZIONE, FATTURARE, RESOLAVORATO FROM CAUSALI_MAG";
            this.SQLOrderBy = "CODICE";
            this.AddFilter(Tcl_SearchFilterType.String, "TIPO = @Tipo AND (UPPER(CODICE) LIKE UPPER(@Key) OR UPPER(DESCRIZIONE) LIKE UPPER(@Key))");
            this.AddFilter(Tcl_SearchFilterType.StringRange, "TIPO = @Tipo AND UPPER(CODICE) >= UPPER(@KeyStart) AND UPPER(CODICE) <= UPPER(@KeyEnd)");
        }

        private TTipoCausale _TipoCausale;
        public TTipoCausale TipoCausale
        {
            get { return this._TipoCausale; }
            set
            {
                // The comparison uses the current value, and a different type clears the loaded
                // rows so entries of the previous type are not shown.
                if (value != this.TipoCausale) 
                    this.dbLista.Clear();
                this._TipoCausale = value;
            }
        }

        protected override void SetParams(ref string sWhere)
        {
            base.SetParams(ref sWhere);
            // The base class handles the other parameters first. @Tipo is then inserted as literal
            // integer text, so an enum value of 2 yields "TIPO = 2" in the WHERE clause.
            sWhere = sWhere.Replace("@Tipo", ((int)this.TipoCausale).ToString());
        }

        #region Windows Forms

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TSelectCausali
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 213);
            this.Name = "TSelectCausali";
            this.Text = "Seleziona Causale";
            this.ResumeLayout(false);
        }

        #endregion

    }
}
