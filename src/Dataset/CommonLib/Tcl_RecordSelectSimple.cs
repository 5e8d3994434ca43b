using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace Dataset.CommonLib
{
  /// <summary>
  /// Selection dialog over an in-memory DataTable; the chosen row is read back by grid position.
  /// </summary>
  public class Tcl_RecordSelectSimple : Tcl_RecordSelectWindow {
    protected DataTable dbLista; 
    protected Data.Tcl_GridController Lista = null;
    private System.Windows.Forms.MainMenu mainMenu;
    private System.Windows.Forms.DataGrid grLista;
    private System.Windows.Forms.MenuItem mnuOK;
    private System.Windows.Forms.MenuItem mnuAnnulla;
    public string SelectFieldName = "ID";
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// The table is kept by reference, so rows added to it later show up in the grid.
    /// </summary>
    public Tcl_RecordSelectSimple(DataTable table)
    {
      InitializeComponent();
      dbLista = table;
      Lista = new Data.Tcl_GridController(grLista);
    }

    /// <summary>
    /// Paints the focused row with the grid selection colours before delegating to the default cell
    /// drawing.
    /// </summary>
    private void evDrawDataCell(Data.Tcl_GridColumn C, Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, System.Drawing.Brush backBrush, System.Drawing.Brush foreBrush, bool alignToRight)
    {
      System.Drawing.Brush SelBack = null, SelFore = null;
      if (C.IsFocused(rowNum))
      {
        backBrush = SelBack = new SolidBrush(grLista.SelectionBackColor);
        foreBrush = SelFore = new SolidBrush(grLista.SelectionForeColor);
      }

      C.DefaultDrawCell(g, bounds, source, rowNum,    backBrush, foreBrush, alignToRight);
      if (SelBack != null) { SelBack.Dispose(); SelFore.Dispose(); }
    }

    /// <summary>
    /// Con questa funzione andiamo ad aggiungere le colonne alla finestra
    /// di selezione. 
    /// </summary>
    /// <param name="ColumnName">Nome del Campo del database.</param>
    /// <param name="Caption">Titolo della colonna.</param>
    /// <returns></returns>
    public DataGridColumnStyle AddColumn(string ColumnName, string Caption)
    {
      // DataSource is reassigned after each added column so the grid picks up the new column
      // style.
      DataGridColumnStyle C = Lista.AddColumn(ColumnName, Caption);
      grLista.DataSource = dbLista;
      return C;
    }

    /// <summary>
    /// Con questa funzione andiamo ad aggiungere le colonne alla finestra
    /// di selezione. 
    /// </summary>
    /// <param name="ColumnName">Nome del Campo del database.</param>
    /// <param name="Caption">Titolo della colonna.</param>
    /// <param name="Width">Larghezza della colonna.</param>
    /// <returns></returns>
    public Data.Tcl_GridColumn AddColumn(string ColumnName, string Caption, int Width)
    {
      Data.Tcl_GridColumn C = Lista.AddColumn(ColumnName, Caption, Width);
      grLista.DataSource = dbLista;
      return C;
    }

    private void evKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (sender == grLista)
      {
        if (e.KeyCode == Keys.Enter)
          DialogResult = DialogResult.OK;
      }
    }

    /// <summary>
    /// UpdateActions runs for every menu click, including the ones that close the dialog.
    /// </summary>
    private void evClick(object sender, System.EventArgs e)
    {
      if (sender == mnuAnnulla)
        DialogResult = DialogResult.Cancel;

      if (sender == mnuOK)
        DialogResult = DialogResult.OK;

      UpdateActions();
    }

    /// <summary>
    /// Con questa funzione andiamo ad avviare la finestra di selezione.
    /// Restituiamo il valore del campo SelectFieldName
    /// presente nella tabella dei dati.
    /// </summary>
    /// <param name="SearchBuffer">Buffer di ricerca da usare per
    /// posizionare la selezione.</param>
    /// <returns></returns>
    public override object Select(string SearchBuffer) {
      // Returns null when the dialog is cancelled or an exception was shown, so callers must treat
      // null as no selection.
      object Result = null;
      try
      {
        DataRow R = SelectRow();
        if (R != null)
        {
          //-- Andiamo a prendere il Valore del campo da restituire.
          Result = R[SelectFieldName];
        }
      }
      catch (Exception E)
      {
        cl_Utils.ShowException(E);
      }
      return Result;
    }

    /// <summary>
    /// Con questa funzione andiamo ad avviare la finestra di selezione.
    /// Restituiamo il Record selezionato.
    /// </summary>
    /// <returns></returns>
    public DataRow SelectRow()
    {
      // Null on cancel or error; exceptions are shown here and never reach the caller.
      DataRow Result = null;
      try
      {
        //-- Prepariamo la lista delle colonne se non sono gi? state prese da altri.
        if (Lista.ColumnCount == 0)
        {
          foreach (DataColumn C in dbLista.Columns)
            Lista.AddColumn(C.ColumnName, C.Caption);
        }

        //-- Inseriamo ulteriori controlli prima di andare in selezione.
        grLista.DataSource = dbLista;

        //-- Iniziamo... l'action sar? caricata prima del DoSelect.
        if (ShowDialog() == DialogResult.OK)
        {
          //-- Restituiamo il record corrente
          Result = dbLista.Rows[grLista.CurrentRowIndex];
        }
      }
      catch (Exception E)
      {
        cl_Utils.ShowException(E);
      }
      return Result;
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if( components != null )
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.mainMenu = new System.Windows.Forms.MainMenu();
      this.grLista = new System.Windows.Forms.DataGrid();
      this.mnuOK = new System.Windows.Forms.MenuItem();
      this.mnuAnnulla = new System.Windows.Forms.MenuItem();
      this.SuspendLayout();
      // 
      // mainMenu
      // 
      this.mainMenu.MenuItems.Add(this.mnuOK);
      this.mainMenu.MenuItems.Add(this.mnuAnnulla);
      // 
      // grLista
      // 
      this.grLista.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(128)));
      this.grLista.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grLista.Location = new System.Drawing.Point(0, 0);
      this.grLista.Name = "grLista";
      this.grLista.Size = new System.Drawing.Size(320, 186);
      this.grLista.TabIndex = 2;
      this.grLista.KeyDown += new System.Windows.Forms.KeyEventHandler(this.evKeyDown);
      // 
      // mnuOK
      // 
      this.mnuOK.Text = "OK";
      this.mnuOK.Click += new System.EventHandler(this.evClick);
      // 
      // mnuAnnulla
      // 
      this.mnuAnnulla.Text = "Annulla";
      this.mnuAnnulla.Click += new System.EventHandler(this.evClick);
      // 
      // Tcl_RecordSelectSimple
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(320, 186);
      this.Controls.Add(this.grLista);
      this.Menu = this.mainMenu;
      this.Name = "Tcl_RecordSelectSimple";
      this.Text = "Seleziona Elemento";
      this.ResumeLayout(false);

    }
    #endregion
  }
}
