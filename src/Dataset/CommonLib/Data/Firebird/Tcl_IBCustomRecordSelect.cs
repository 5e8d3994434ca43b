using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;

#if WindowsCE
using Microsoft.WindowsCE.Forms;
#endif

using Dataset.CommonLib;

namespace Dataset.CommonLib.Data.Firebird
{
	public class Tcl_IBCustomRecordSelect : Tcl_RecordSelectWindow
	{
		#region Grid Drawing Routines
		private void evDrawDataCell(Tcl_GridColumn C, Graphics g, Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			Brush SelBack = null, SelFore = null;
			if( C.IsFocused(rowNum) )
			{
				backBrush = SelBack = new SolidBrush(grLista.SelectionBackColor);
				foreBrush = SelFore = new SolidBrush(grLista.SelectionForeColor);
			}

			C.DefaultDrawCell(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
			if (SelBack != null) { SelBack.Dispose(); SelFore.Dispose(); }
		}
		#endregion

		#region Private/Protected fields/members
		protected DataTable dbLista;
		protected Tcl_GridController Lista;
		private System.Windows.Forms.MenuItem mnuOK;
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem mnuTrova;
		private System.Windows.Forms.MenuItem mnuAnnulla;
		private System.Windows.Forms.Panel panelFilter;
		private System.Windows.Forms.DataGrid grLista;
		private System.Windows.Forms.TextBox fCerca;
		private System.Windows.Forms.Label lCerca;
		private System.Windows.Forms.Label lNoRecordsFound;
		private System.Windows.Forms.Panel panelCercaTouch;
		private System.Windows.Forms.LinkLabel lnkTrova;

		protected string SQLSelectFields = "";
		protected string SQLOrderBy = "";
		protected string SelectFieldName = "ID";
		private List<Tcl_SearchFilterItem> _Filters = new List<Tcl_SearchFilterItem>();
		public bool ExecuteQueryOnSelect = false;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Event Handlers
		/////////////////////////////////////////////////////////
		// E V E N T   H A N D L E R M E T H O D S
		/////////////////////////////////////////////////////////
		private void evClick(object sender, System.EventArgs e) 
		{ 
			if( sender == lnkTrova )	RefineQuery(); 
			if( sender == mnuTrova )	RefineQuery(); 

			if( sender == mnuAnnulla )  DialogResult = DialogResult.Cancel; 
			if( sender == mnuOK )		DialogResult = DialogResult.OK; 

			UpdateActions();
		}

		private void evKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if( sender == fCerca )
			{
				if( e.KeyCode == Keys.Return ) DialogResult = DialogResult.OK;
			}

			if( sender == grLista )
			{
				if( e.KeyCode == Keys.Return ) DialogResult = DialogResult.OK;
			}
		}
		#endregion

		#region Search Methods
		public override bool FindKey(object Key)
		{
			bool Result = base.FindKey(Key);
			try
			{
				int I = 0;
				while( !Result && I < dbLista.Rows.Count )
				{
					if( dbLista.Rows[I][SelectFieldName].Equals(Key) )
						Result = true;

					I++;
				}
			}
			catch { }

			return Result;
		}

		public override object Select(string SearchBuffer)
		{
			object Result = null;
			try
			{
				if( this.ExecuteQueryOnSelect )
				{
					cl_Utils.SetCursor();
					try
					{
						RefineQuery();
					}
					finally
					{
						cl_Utils.ResetCursor();
					}
				}

				if( this.ShowDialog() == DialogResult.OK  )
				{
					Result = dbLista.Rows[grLista.CurrentRowIndex][SelectFieldName];
				}
			}
			catch (Exception X)
			{
				cl_Utils.ShowException(X);
			}

			return Result;
		}

		protected string FilterText { get { return this.fCerca.Text; } }

		protected Tcl_SearchFilterItem Filters(Tcl_SearchFilterType FilterType)
		{
			Tcl_SearchFilterItem Result = null;
			foreach( Tcl_SearchFilterItem Item in this._Filters )
				if( Item.FilterType == FilterType )
					Result = Item;

			return Result;
		}

		protected Tcl_SearchFilterType FilterType { get { return Tcl_SearchFilterItem.GetType(FilterText); } }

		protected Tcl_SearchFilterItem AddFilter(Tcl_SearchFilterType FilterType, string SQLWhere)
		{
			Tcl_SearchFilterItem Result = new Tcl_SearchFilterItem(FilterType, SQLWhere);

			if( this.Filters(FilterType) != null )
				throw new Exception("Duplicate search filter type.");

			this._Filters.Add(Result);

			return Result;
		}

		protected virtual void SetParams(ref string sWhere)
		{
		}

		/// <summary>
		/// Effettua la ricerca sulla tabella
		/// </summary>
		virtual protected void RefineQuery()
		{
			lNoRecordsFound.Visible = false; // Hide existing (now invalid) warning
			lNoRecordsFound.Refresh();

			dbLista.Clear();
			grLista.Refresh();// Declutter UI while performing query
			
			cl_Utils.SetCursor();

			try
			{
				// Base query string
				string sqlQuery = "SELECT FIRST 100 " + this.SQLSelectFields;
				string sWhere = "";
				string orderBy = this.SQLOrderBy;
				
				Tcl_SearchFilterItem F = Filters(this.FilterType);
				if( F == null && FilterType == Tcl_SearchFilterType.NumericRange)
					F = Filters(Tcl_SearchFilterType.StringRange);
				if( F == null)
					F = Filters(Tcl_SearchFilterType.String);

				if( F != null )
				{
					sWhere = F.BuildWhere(this.FilterText);
					if( !string.IsNullOrEmpty(F.OrderBy) )
						orderBy = F.OrderBy;
				}

				if( !string.IsNullOrEmpty(sWhere) )
				{					
					this.SetParams(ref sWhere);
					sqlQuery = sqlQuery + " WHERE " + sWhere;
				}
				
				if( !string.IsNullOrEmpty(orderBy) )
					sqlQuery = sqlQuery + " ORDER BY " + orderBy;
				
				//Execute the query
				if( cl_DBUtilsDM.Current is Tcl_IBUtilsDM )
				{
					using (FirebirdSql.Data.FirebirdClient.FbConnection db = (cl_DBUtilsDM.Current as Tcl_IBUtilsDM).NewConnection(true))
					using( FirebirdSql.Data.FirebirdClient.FbTransaction Tr = (cl_DBUtilsDM.Current as Tcl_IBUtilsDM).NewTransaction(db) )
					{
						this.dbLista = cl_IBUtils.ExecuteIBQuery(sqlQuery,Tr);
						this.grLista.DataSource = this.dbLista;
						this.lNoRecordsFound.Visible = this.dbLista.Rows.Count == 0;
					}
				}
				else
				{
					throw new Exception("cl_DBUtilsDB must be a Tcl_IButilsDM");
				}
			}
			finally
			{
				cl_Utils.ResetCursor();
			}
		}
		#endregion

		#region Component Designer generated code
		#region Constructor/Destructor
		public Tcl_IBCustomRecordSelect()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.SetTabOrder(Tcl_TabOrderScheme.DownFirst, true);

			this.dbLista = new DataTable();
			this.Lista = new Tcl_GridController(grLista);
			this.Lista.onDrawDataCell += new Tcl_GridColumnDrawEvent(evDrawDataCell);
			this.Lista.AddController(fCerca);
			this.grLista.DataSource = this.dbLista;
			
			this.mnuOK = new MenuItem();
			this.mnuOK.Text = "OK";
			this.mnuOK.Click+=new EventHandler(evClick);


			if( cl_Utils.GetMobilePlatform() != Tcl_MobilePlatformType.Standard )
			{
				this.MainMenu.MenuItems.Remove(mnuTrova);
				this.MainMenu.MenuItems.Remove(mnuAnnulla);
				this.MainMenu.MenuItems.Add(this.mnuOK);
				this.MainMenu.MenuItems.Add(this.mnuAnnulla);
			}
			else
			{
				this.panelCercaTouch.Visible = false;
				this.fCerca.Width = this.fCerca.Width + this.panelCercaTouch.Width;
			}

			this.fCerca.Focus();
		}
		
		public override object GetFieldValue(string FieldName)
		{
			object Result = null;
			try
			{
				Result = dbLista.Rows[grLista.CurrentRowIndex][FieldName];
			}
			catch 
			{}

			return Result;
		}
		#endregion

		#region Constructor/Destructor
		private void evFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if( this.DialogResult == DialogResult.OK && (grLista.CurrentRowIndex < 0 || dbLista.Rows.Count == 0) )
			{
				e.Cancel = true;
				cl_CoreDLL.MessageBeep(0);
			}
		}

		public override void UpdateActions()
		{
			base.UpdateActions ();
			this.mnuOK.Enabled = this.grLista.CurrentRowIndex >= 0;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Window Designer Code
		private void InitializeComponent()
		{
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.mnuTrova = new System.Windows.Forms.MenuItem();
			this.mnuAnnulla = new System.Windows.Forms.MenuItem();
			this.panelFilter = new System.Windows.Forms.Panel();
			this.panelCercaTouch = new System.Windows.Forms.Panel();
			this.lnkTrova = new System.Windows.Forms.LinkLabel();
			this.fCerca = new System.Windows.Forms.TextBox();
			this.lCerca = new System.Windows.Forms.Label();
			this.grLista = new System.Windows.Forms.DataGrid();
			this.lNoRecordsFound = new System.Windows.Forms.Label();
			this.panelFilter.SuspendLayout();
			this.panelCercaTouch.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.Add(this.mnuTrova);
			this.MainMenu.MenuItems.Add(this.mnuAnnulla);
			// 
			// mnuTrova
			// 
			this.mnuTrova.Text = "Trova";
			this.mnuTrova.Click += new System.EventHandler(this.evClick);
			// 
			// mnuAnnulla
			// 
			this.mnuAnnulla.Text = "Annulla";
			this.mnuAnnulla.Click += new System.EventHandler(this.evClick);
			// 
			// panelFilter
			// 
			this.panelFilter.Controls.Add(this.panelCercaTouch);
			this.panelFilter.Controls.Add(this.fCerca);
			this.panelFilter.Controls.Add(this.lCerca);
			this.panelFilter.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelFilter.Location = new System.Drawing.Point(0, 0);
			this.panelFilter.Name = "panelFilter";
			this.panelFilter.Size = new System.Drawing.Size(320, 33);
			// 
			// panelCercaTouch
			// 
			this.panelCercaTouch.Controls.Add(this.lnkTrova);
			this.panelCercaTouch.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelCercaTouch.Location = new System.Drawing.Point(259, 0);
			this.panelCercaTouch.Name = "panelCercaTouch";
			this.panelCercaTouch.Size = new System.Drawing.Size(61, 33);
			// 
			// lnkTrova
			// 
			this.lnkTrova.Location = new System.Drawing.Point(3, 4);
			this.lnkTrova.Name = "lnkTrova";
			this.lnkTrova.Size = new System.Drawing.Size(55, 26);
			this.lnkTrova.TabIndex = 0;
			this.lnkTrova.Text = "Trova";
			this.lnkTrova.Click += new System.EventHandler(this.evClick);
			// 
			// fCerca
			// 
			this.fCerca.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.fCerca.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Regular);
			this.fCerca.Location = new System.Drawing.Point(59, 3);
			this.fCerca.Name = "fCerca";
			this.fCerca.Size = new System.Drawing.Size(194, 25);
			this.fCerca.TabIndex = 3;
			this.fCerca.KeyDown += new System.Windows.Forms.KeyEventHandler(this.evKeyDown);
			// 
			// lCerca
			// 
			this.lCerca.Location = new System.Drawing.Point(4, 3);
			this.lCerca.Name = "lCerca";
			this.lCerca.Size = new System.Drawing.Size(49, 22);
			this.lCerca.Text = "Cerca";
			// 
			// grLista
			// 
			this.grLista.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(128)));
			this.grLista.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grLista.Location = new System.Drawing.Point(0, 33);
			this.grLista.Name = "grLista";
			this.grLista.Size = new System.Drawing.Size(320, 153);
			this.grLista.TabIndex = 1;
			this.grLista.KeyDown += new System.Windows.Forms.KeyEventHandler(this.evKeyDown);
			// 
			// lNoRecordsFound
			// 
			this.lNoRecordsFound.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lNoRecordsFound.BackColor = System.Drawing.Color.Red;
			this.lNoRecordsFound.ForeColor = System.Drawing.Color.White;
			this.lNoRecordsFound.Location = new System.Drawing.Point(4, 60);
			this.lNoRecordsFound.Name = "lNoRecordsFound";
			this.lNoRecordsFound.Size = new System.Drawing.Size(313, 25);
			this.lNoRecordsFound.Text = "<Nessun Risultato>";
			this.lNoRecordsFound.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lNoRecordsFound.Visible = false;
			// 
			// Tcl_IBCustomRecordSelect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(320, 186);
			this.Controls.Add(this.lNoRecordsFound);
			this.Controls.Add(this.grLista);
			this.Controls.Add(this.panelFilter);
			this.Menu = this.MainMenu;
			this.Name = "Tcl_IBCustomRecordSelect";
			this.Text = "Ricerca";
			this.Closing+=new System.ComponentModel.CancelEventHandler(this.evFormClosing);
			this.panelFilter.ResumeLayout(false);
			this.panelCercaTouch.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
