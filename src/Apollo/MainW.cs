/*
 * Main window of the application. The constructor picks a splash image from the AppModules flags,
 * copies it into an editable bitmap and draws the version on it, in red with an OffLine suffix
 * when the database is unavailable. It also takes two items off the menu. Initialize must run
 * after construction: it removes the items for features that are off, then shows the form. A
 * single click handler sends each menu item to a helper that opens a modal dialog and reports any
 * exception.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Dataset.CommonLib;

namespace Apollo
{
  public class MainW : Dataset.CommonLib.Tcl_Window
  {
    private System.Windows.Forms.MainMenu MainMenu;
    private System.Windows.Forms.MenuItem mnuExit;
    private System.Windows.Forms.MenuItem mnuMenu;
    private System.Windows.Forms.PictureBox imgWallpaper;
    private System.Windows.Forms.MenuItem mnuSeparator1;
    private System.Windows.Forms.MenuItem mnuAbout;
    private MenuItem mnuReadBarCode;
    private MenuItem mnuAcquireImage;
    private MenuItem mnuAnagrafiche;
    private MenuItem mnuAnagClienti;
    private MenuItem mnuAnagFornitori;
    private MenuItem mnuImportBarcode;
    private MenuItem mnuInfoBarcode;
    private MenuItem mnuSettings;
    private System.ComponentModel.IContainer components = null;

    public MainW()
    {
      InitializeComponent();

      // APOLLOTEX is tested before APOLLOTEK, so it wins when both are set; the Com image is used
      // when neither flag is set.
      if (AppModules.APOLLOTEX)
        this.imgWallpaper.Image = cl_Graphics.LoadBitmapFromResource("Images.ApolloTexSplash.gif");
      else if (AppModules.APOLLOTEK)
        this.imgWallpaper.Image = cl_Graphics.LoadBitmapFromResource("Images.ApolloTekSplash.gif");
      else
        this.imgWallpaper.Image = cl_Graphics.LoadBitmapFromResource("Images.ApolloComSplash.gif");

      // A GIF may decode to an indexed bitmap, which Graphics.FromImage refuses: draw on a copy.
      this.imgWallpaper.Image = new Bitmap(this.imgWallpaper.Image);
      // The version text is drawn into the bitmap itself rather than onto the control, so it
      // survives repaints and is stretched together with the image.
      using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.imgWallpaper.Image))
      {
        System.Drawing.Font f = new Font(this.Font.Name, 8, FontStyle.Regular);
        System.Drawing.Brush ftBrush = null;
        string saMsg = "v." + cl_Utils.ApplicationVersion;
        // The online state is read once here, and this code draws the label only at construction.
        if (!Program.MainDM.DataBaseavailable)
        {
          saMsg += " - OffLine";
          ftBrush = new System.Drawing.SolidBrush(Color.Red);
        }
        else
        {
          ftBrush = new System.Drawing.SolidBrush(Color.Black);
        }
        // The coordinates are in the bitmap's own pixels, so moving the text means checking them
        // against the splash image size, not against the form's 320x186 client area.
        g.DrawString(saMsg, f, ftBrush, new System.Drawing.PointF(52f, 130f));
        f.Dispose();
        ftBrush.Dispose();
      }
      this.imgWallpaper.Refresh();

      // Removing mnuAnagrafiche also removes its Clienti and Fornitori subitems from the menu.
      mnuMenu.MenuItems.Remove(this.mnuAnagrafiche); //dismissed menu
      mnuMenu.MenuItems.Remove(this.mnuAcquireImage); //dismissed menu
    }

    /// <summary>
    /// Trims the menu before calling Show, so the user never sees an item that is about to be
    /// removed.
    /// </summary>
    public void Initialize()
    {
      // The same AppModules.BARCODE flag controls both the reader and the info items. The import
      // item depends instead on EnableBarcodeImport from Program.MainDM.
      if (!AppModules.BARCODE)
        mnuMenu.MenuItems.Remove(this.mnuReadBarCode); //not available

      if (!Program.MainDM.EnableBarcodeImport)
        mnuMenu.MenuItems.Remove(this.mnuImportBarcode); //not available

      if (!AppModules.BARCODE)
        mnuMenu.MenuItems.Remove(this.mnuInfoBarcode); //not available

      this.Show();
      this.Refresh();
    }

    /// <summary>
    /// One handler serves every clickable menu item and compares the sender by reference. The
    /// Refresh at the start repaints the main form before any dialog opens over it.
    /// </summary>
    private void evClick(object sender, EventArgs e)
    {
      this.Refresh();

      if (sender == mnuExit)
        this.Close();

      if (sender == this.mnuAbout)
        DisplayAbout();

      if (sender == this.mnuAcquireImage)
        AcquireImages();

      if (sender == this.mnuAnagClienti)
        this.ShowGestClienti();

      if (sender == this.mnuAnagFornitori)
        this.ShowGestFornitori();

      if (sender == this.mnuReadBarCode)
        ReadBarCode();

      if (sender == this.mnuInfoBarcode)
        InfoBarCode();

      if (sender == this.mnuImportBarcode)
        ImportBarCode();

      if (sender == this.mnuSettings)
        ShowSettings();
    }

    /// <summary>
    /// Each dialog helper follows the same pattern: the dialog is shown modally inside a using
    /// block, so it is disposed when it closes, and any exception goes to cl_Utils.ShowException
    /// instead of leaving the click handler.
    /// </summary>
    private void InfoBarCode()
    {
      try
      {
        using (TInfoBarcode dlg = new TInfoBarcode())
        {
          dlg.ShowDialog();
        }
      }
      catch (Exception e)
      {
        cl_Utils.ShowException(e);
      }
    }

    private void ImportBarCode()
    {
      try
      {
        using (TAppImportBarcodeExt dlg = new TAppImportBarcodeExt())
        {
          dlg.ShowDialog();
        }
      }
      catch (Exception e)
      {
        cl_Utils.ShowException(e);
      }
    }

    private void ShowGestFornitori()
    {
      try
      {
        // The variable is typed as the shared TGestNomi base, so the constructed subclass is the
        // only difference from ShowGestClienti.
        using (TGestNomi dlg = new TGestFornitori())
        {
          dlg.ShowDialog();
        }
      }
      catch (Exception e)
      {
        cl_Utils.ShowException(e);
      }
    }

    private void ShowGestClienti()
    {
      try
      {
        using (TGestNomi dlg = new TGestClienti())
        {
          dlg.ShowDialog();
        }
      }
      catch (Exception e)
      {
        cl_Utils.ShowException(e);
      }
    }

    private void ShowSettings()
    {
      try
      {
        using (TEditConfiguration dlg = new TEditConfiguration())
        {
          // Only an OK result shows the restart notice; this code does not apply the changed
          // settings to the running session.
          if (dlg.ShowDialog() == DialogResult.OK)
          {
            MessageBox.Show("Apollo deve essere riavviato per consentire l'applicazione dei cambiamenti.");
          }
        }
      }
      catch (Exception e)
      {
        cl_Utils.ShowException(e);
      }
    }

    private void AcquireImages()
    {
      try
      {
        using (TAcquireImage dlg = new TAcquireImage())
        {
          dlg.ShowDialog();
        }
      }
      catch (Exception e)
      {
        cl_Utils.ShowException(e);
      }
    }

    private void ReadBarCode()
    {
      try
      {
        using (TAppBarCodeReader dlg = new TAppBarCodeReader())
        {
          dlg.ShowDialog();
        }
      }
      catch (Exception e)
      {
        cl_Utils.ShowException(e);
      }
    }

    private void DisplayAbout()
    {
      // Builds two lines: the application name and version, then the database version reported by
      // Program.MainDM.
      string saMsg = cl_Utils.ApplicationName + " v." + cl_Utils.ApplicationVersion + "\nDatabase v." + Program.MainDM.CurrentDBVersion;
      MessageBox.Show(saMsg);
    }

    /// <summary>
    /// Pulire le risorse in uso.
    /// </summary>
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

    #region Codice generato da Progettazione Windows Form
    /// <summary>
    /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
    /// il contenuto del metodo con l'editor di codice.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainW));
      this.MainMenu = new System.Windows.Forms.MainMenu();
      this.mnuMenu = new System.Windows.Forms.MenuItem();
      this.mnuReadBarCode = new System.Windows.Forms.MenuItem();
      this.mnuInfoBarcode = new System.Windows.Forms.MenuItem();
      this.mnuImportBarcode = new System.Windows.Forms.MenuItem();
      this.mnuAnagrafiche = new System.Windows.Forms.MenuItem();
      this.mnuAnagClienti = new System.Windows.Forms.MenuItem();
      this.mnuAnagFornitori = new System.Windows.Forms.MenuItem();
      this.mnuAcquireImage = new System.Windows.Forms.MenuItem();
      this.mnuSeparator1 = new System.Windows.Forms.MenuItem();
      this.mnuAbout = new System.Windows.Forms.MenuItem();
      this.mnuExit = new System.Windows.Forms.MenuItem();
      this.imgWallpaper = new System.Windows.Forms.PictureBox();
      this.mnuSettings = new System.Windows.Forms.MenuItem();
      this.SuspendLayout();
      // 
      // MainMenu
      // 
      this.MainMenu.MenuItems.Add(this.mnuMenu);
      // 
      // mnuMenu
      // 
      this.mnuMenu.MenuItems.Add(this.mnuReadBarCode);
      this.mnuMenu.MenuItems.Add(this.mnuInfoBarcode);
      this.mnuMenu.MenuItems.Add(this.mnuImportBarcode);
      this.mnuMenu.MenuItems.Add(this.mnuAnagrafiche);
      this.mnuMenu.MenuItems.Add(this.mnuAcquireImage);
      this.mnuMenu.MenuItems.Add(this.mnuSeparator1);
      this.mnuMenu.MenuItems.Add(this.mnuSettings);
      this.mnuMenu.MenuItems.Add(this.mnuAbout);
      this.mnuMenu.MenuItems.Add(this.mnuExit);
      this.mnuMenu.Text = "Menu";
      // 
      // mnuReadBarCode
      // 
      this.mnuReadBarCode.Text = "Lettore Bar-Code";
      this.mnuReadBarCode.Click += new System.EventHandler(this.evClick);
      // 
      // mnuInfoBarcode
      // 
      this.mnuInfoBarcode.Text = "Info Bar-Code";
      this.mnuInfoBarcode.Click += new System.EventHandler(this.evClick);
      // 
      // mnuImportBarcode
      // 
      this.mnuImportBarcode.Text = "Importa Barcode Esterni";
      this.mnuImportBarcode.Click += new System.EventHandler(this.evClick);
      // 
      // mnuAnagrafiche
      // 
      this.mnuAnagrafiche.MenuItems.Add(this.mnuAnagClienti);
      this.mnuAnagrafiche.MenuItems.Add(this.mnuAnagFornitori);
      this.mnuAnagrafiche.Text = "Anagrafiche";
      // 
      // mnuAnagClienti
      // 
      this.mnuAnagClienti.Text = "Clienti";
      this.mnuAnagClienti.Click += new System.EventHandler(this.evClick);
      // 
      // mnuAnagFornitori
      // 
      this.mnuAnagFornitori.Text = "Fornitori";
      this.mnuAnagFornitori.Click += new System.EventHandler(this.evClick);
      // 
      // mnuAcquireImage
      // 
      this.mnuAcquireImage.Text = "Acquisizione Immagini";
      this.mnuAcquireImage.Click += new System.EventHandler(this.evClick);
      // 
      // mnuSeparator1
      // 
      this.mnuSeparator1.Text = "-";
      // 
      // mnuAbout
      // 
      this.mnuAbout.Text = "Informazioni su...";
      this.mnuAbout.Click += new System.EventHandler(this.evClick);
      // 
      // mnuExit
      // 
      this.mnuExit.Text = "Exit";
      this.mnuExit.Click += new System.EventHandler(this.evClick);
      // 
      // imgWallpaper
      // 
      this.imgWallpaper.Dock = System.Windows.Forms.DockStyle.Fill;
      this.imgWallpaper.Image = ((System.Drawing.Image)(resources.GetObject("imgWallpaper.Image")));
      this.imgWallpaper.Location = new System.Drawing.Point(0, 0);
      this.imgWallpaper.Name = "imgWallpaper";
      this.imgWallpaper.Size = new System.Drawing.Size(320, 186);
      this.imgWallpaper.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      // 
      // mnuSettings
      // 
      this.mnuSettings.Text = "Impostazioni";
      this.mnuSettings.Click += new System.EventHandler(this.evClick);
      // 
      // MainW
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.AutoScroll = true;
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(320, 186);
      this.Controls.Add(this.imgWallpaper);
      this.Menu = this.MainMenu;
      this.Name = "MainW";
      this.Text = "Apollo Mobile";
      this.ResumeLayout(false);

    }
    #endregion
  }
}
