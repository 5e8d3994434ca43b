/*
 * A selection dialog that lists open COMMESSE rows with the client name from NOMI and returns the
 * chosen CODICE. Both search filters leave out rows with a closing date. The CodNome value set by
 * the caller is placed into the SQL by SetParams, which narrows the list to one client.
 */
using System.ComponentModel;
using Dataset.CommonLib.Data.Firebird;
using Dataset.CommonLib;
using System.Windows.Forms;

namespace Apollo
{
    public class TSelectCommesse : Tcl_IBCustomRecordSelect
    {
        private IContainer components = null;

        private string _CodNome;

        public TSelectCommesse()
        {
            InitializeComponent();

            Lista.AddColumn("CODICE", "Cod.", 75);
            Lista.AddColumn("DESCRIZIONE", "Descrizione", 200);
            Lista.AddColumn("RAGSOC", "Cliente", 200);
            SelectFieldName = "CODICE";
            // The LEFT JOIN keeps commesse that have no matching client, with an empty Cliente
            // column.
            SQLSelectFields = "C.CODICE, C.DESCRIZIONE, N.RAGSOC  FROM COMMESSE C  LEFT JOIN NOMI N ON (C.COD_NOME = N.CODICE) ";


            SQLOrderBy = "C.DESCRIZIONE";

            //FILTRO 1
            AddFilter(Tcl_SearchFilterType.String, "C.DATA_CHIUSURA IS NULL AND (@CodNome IS NULL OR C.COD_NOME = @CodNome) AND (UPPER(C.DESCRIZIONE) LIKE UPPER(@Key) OR UPPER(C.CODICE) LIKE UPPER(@Key) OR UPPER(N.RAGSOC) LIKE UPPER(@Key))");
            //FILTRO 2
            AddFilter(Tcl_SearchFilterType.StringRange, "C.DATA_CHIUSURA IS NULL AND (@CodNome IS NULL OR C.COD_NOME = @CodNome) AND UPPER(C.CODICE) >= UPPER(@KeyStart) AND UPPER(C.CODICE) <= UPPER(@KeyEnd)");


        }


        protected override void SetParams(ref string sWhere)
        {
            sWhere = sWhere.Replace("@CodNome", cl_Utils.QuotedStrNull(CodNome));


        }

        public string CodNome
        {
            get { return _CodNome; }
            set 
            {
                // Clears the current results only when the client really changes, so the list
                // never shows rows that belong to a different client. The comparison has to come
                // before the assignment.
                if (value != CodNome)
                    dbLista.Clear();

                _CodNome = value; 
            }

            

        }







        protected override void Dispose(bool disposing)
        {
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TSelectCommesse
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(320, 213);
			this.Name = "TSelectCommesse";
			this.Text = "Seleziona Commessa";
			this.ResumeLayout(false);

        }


        
    }



}
