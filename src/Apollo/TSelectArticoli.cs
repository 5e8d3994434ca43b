/*
 * Article picker dialog. It sets up the inherited Firebird record-select window with the ARTICOLI
 * table, two display columns and two search filters, so a selection returns the chosen row's
 * CODICE.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Dataset.CommonLib;
using Dataset.CommonLib.Data.Firebird;

namespace Apollo
{
	public class TSelectArticoli : Tcl_IBCustomRecordSelect
	{
		#region Component Designer generated code
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructor/Destructor
		public TSelectArticoli()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Set after InitializeComponent so it replaces the designer caption.
			this.Text = "Seleziona Articolo";
			this.Lista.AddColumn("CODICE", "Cod.Art", 100);
			this.Lista.AddColumn("DESCRIZIONE", "Descrizione", 300);

			// Select reads this column from the current row, so callers get the article code.
			this.SelectFieldName = "CODICE";
			this.SQLSelectFields = "CODICE, DESCRIZIONE FROM ARTICOLI";
			this.SQLOrderBy = "CODICE";

			// Each filter type may be added once, because a second AddFilter of the same type
			// throws. Both filters exclude obsolete articles. The range filter keeps codes between
			// the two keys, with both ends included.
			this.AddFilter(Tcl_SearchFilterType.String, "OBSOLETO = " + cl_Utils.QuotedStr("N") + " AND ( CODICE_UCASE LIKE UPPER(@Key) OR DESCRIZIONE_UCASE LIKE UPPER(@Key) )");
			this.AddFilter(Tcl_SearchFilterType.StringRange, "OBSOLETO = " + cl_Utils.QuotedStr("N") + " AND CODICE_UCASE >= UPPER(@KeyStart) AND CODICE_UCASE <= UPPER(@KeyEnd)");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Window Designer Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // TSelectArticoli
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 213);
            this.Name = "TSelectArticoli";
            this.Text = "SelectArticoliW";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
