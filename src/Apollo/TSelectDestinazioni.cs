/*
 * Selection window that lists the active destinations of one name code, ordered by description. It
 * has two search filters, a pattern match and a range, and both require ATTIVO = 'S' and a
 * matching COD_NOME. SetParams replaces the @CodNome placeholder with the quoted CodNome. Changing
 * CodNome clears the cached list, so the next search queries again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dataset.CommonLib;
using Dataset.CommonLib.Data;
using Dataset.CommonLib.Data.Firebird;

namespace Apollo
{
    public class TSelectDestinazioni : Tcl_IBCustomRecordSelect
    {
        private string _CodNome;

        private System.ComponentModel.IContainer components = null;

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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 213);
            this.Name = "TSelectDestinazioni";
            this.Text = "Seleziona Destinazioni";
            this.ResumeLayout(false);
        }

        public TSelectDestinazioni()
        {
            InitializeComponent();
            Lista.AddColumn("DESCRIZIONE", "Descrizione", 250);
            
            // ID is named as the select field, while only DESCRIZIONE is shown as a column.
            SelectFieldName = "ID";
            SQLSelectFields = "ID, DESCRIZIONE FROM DESTINAZIONI";
            SQLOrderBy = "DESCRIZIONE";

            AddFilter(Tcl_SearchFilterType.String, "ATTIVO = " + cl_Utils.QuotedStr("S") + " AND COD_NOME = @CodNome AND UPPER(DESCRIZIONE) LIKE UPPER(@Key)");
            this.AddFilter(Tcl_SearchFilterType.StringRange, "ATTIVO = " + cl_Utils.QuotedStr("S") + " AND COD_NOME = @CodNome AND UPPER(DESCRIZIONE) >= UPPER(@KeyStart) AND UPPER(DESCRIZIONE) <= UPPER(@KeyEnd)");
        }

        protected override void SetParams(ref string sWhere)
        {
            // Only @CodNome is substituted here; the @Key, @KeyStart and @KeyEnd placeholders are
            // left in sWhere.
            sWhere = sWhere.Replace("@CodNome", cl_Utils.QuotedStrNull(CodNome));
        }

        public string CodNome
        {
            get
            {
                return _CodNome;
            }
            set
            {
                // Se c'è stato una variazione in questo campo, bisogna eliminare la cache di selezione..
                if (value!=CodNome) dbLista.Clear();
                _CodNome = value;
            }
        }

    }
}
