/*
 * Shows a selection window over the NOMI table, limited to one name type and to rows whose
 * OBSOLETO is 'N'. The constructor sets two columns, the key field CODICE, the select and order
 * text, and four search filters. All four filter where clauses share a @Tipo placeholder, which
 * SetParams fills in. The TipoNome setter empties the loaded rows when the type changes and picks
 * the window title.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using Dataset.CommonLib;

namespace Apollo {
	/// <summary>
	/// Summary description for TSelectNomi.
	/// </summary>
	public class TSelectNomi : Dataset.CommonLib.Data.Firebird.Tcl_IBCustomRecordSelect {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

    public TSelectNomi(TTipoNome tipoNome) {
			// Must run before the TipoNome assignment, because the designer sets Text to a
			// placeholder title that the setter then replaces.
			InitializeComponent();

      // This goes through the setter, so if tipoNome equals the field's default enum value,
      // dbLista is not cleared.
      TipoNome = tipoNome;

      Lista.AddColumn("CODICE", "Cod.", 40);
      Lista.AddColumn("RAGSOC", "Ragione Sociale", 200);

      SelectFieldName = "CODICE";
      SQLSelectFields = "CODICE, RAGSOC FROM NOMI";
      // This is the default ordering; the two numeric filters override it with STR2INT(CODICE).
      SQLOrderBy = "RAGSOC";

      //-- String
      AddFilter(Dataset.CommonLib.Data.Firebird.Tcl_SearchFilterType.String, "OBSOLETO = " + cl_Utils.QuotedStr("N") + " AND TIPO = @Tipo AND UPPER(RAGSOC) LIKE UPPER(@Key)");
      //-- StringRange
      AddFilter(Dataset.CommonLib.Data.Firebird.Tcl_SearchFilterType.StringRange, "OBSOLETO = " + cl_Utils.QuotedStr("N") + " AND TIPO = @Tipo AND UPPER(RAGSOC) >= UPPER(@KeyStart) AND UPPER(RAGSOC) <= UPPER(@KeyEnd)");
      //-- Numeric
      AddFilter(Dataset.CommonLib.Data.Firebird.Tcl_SearchFilterType.Numeric, "OBSOLETO = " + cl_Utils.QuotedStr("N") + " AND TIPO = @Tipo AND STR2INT(CODICE) = @Key").OrderBy = "STR2INT(CODICE)";
      //-- NumericRange
      AddFilter(Dataset.CommonLib.Data.Firebird.Tcl_SearchFilterType.NumericRange, "OBSOLETO = " + cl_Utils.QuotedStr("N") + " AND TIPO = @Tipo AND STR2INT(CODICE) >= @KeyStart AND STR2INT(CODICE) <= @KeyEnd").OrderBy = "STR2INT(CODICE)";
    }

    protected override void SetParams(ref string sWhere) {
      string tipoNome = cl_Utils.QuotedStrNull(AppUtils.GetTipoNome(TipoNome));
      sWhere = sWhere.Replace("@Tipo", tipoNome);
    }

    private TTipoNome _TipoNome;

    public TTipoNome TipoNome {
      get { return _TipoNome; }
      set {
        // Compares with the old value before storing it, so rows are cleared only on a real change
        // of type.
        if (value != TipoNome)
          dbLista.Clear();
        _TipoNome = value; 

        // Any type other than the four named ones gets the generic title.
        if (TipoNome == TTipoNome.Clienti)
          Text = "Seleziona Cliente";
        else
          if (TipoNome == TTipoNome.Fornitori)
            Text = "Seleziona Fornitore";
          else if (TipoNome == TTipoNome.Lavoranti)
            Text = "Seleziona Lavorante";
          else if (TipoNome == TTipoNome.Agenti)
            Text = "Seleziona Agente";
          else 
            Text = "Seleziona Nominativo";   

      }
    }
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Codice generato da Progettazione schermo
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // TSelectNomi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 213);
            this.Name = "TSelectNomi";
            this.Text = "SelectNomiW";
            this.ResumeLayout(false);

		}
		#endregion
	}

}
