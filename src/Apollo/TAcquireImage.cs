/*
 * Form for choosing a customer and storing a photo in that customer's virtual folder. The customer
 * text field is linked to a name-selection list through a frame-select helper, which fills the
 * name from NOMI by code. The photo command runs the device camera dialog, which writes Camera.jpg
 * in the application folder. That file is then streamed into the virtual file manager under a
 * timestamped name, folder "TGestClienti" and the customer's key. The folder command opens the
 * same folder and key for browsing, and UpdateActions enables both commands only while a customer
 * key is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Forms;
using Dataset.CommonLib;
using Dataset.CommonLib.Data;
using Dataset.CommonLib.Data.Firebird;
using System.IO;

namespace Apollo
{
    public class TAcquireImage : TAppWnd
    {
        private TSelectNomi lstListaClienti;
        private Tcl_IBFrameSelect fsCliente;
        private MainMenu MainMenu;
        private MenuItem mnuChiudi;
        private MenuItem mnuMenu;
        private PictureBox imgPicture;
        private TextBox fCliente;
        private Label label1;
        private Panel panel1;
        private MenuItem mnuCartellaVirtuale;
        private MenuItem mnuAcquisisciFoto;
        private MenuItem mnuSeparator1;
        private System.ComponentModel.IContainer components = null;

        public TAcquireImage()
        {
            InitializeComponent();
            // This selection list is created here, not by the designer, and is disposed by hand in
            // Dispose.
            lstListaClienti = new TSelectNomi(TTipoNome.Clienti);
            fsCliente = new Tcl_IBFrameSelect(this.fCliente, lstListaClienti);
            fsCliente.DisplayFieldName = "RAGSOC";
            // Tcl_IBFrameSelect substitutes the selected code for @Key, doubling any single quotes
            // first.
            fsCliente.LookUpSQL = "SELECT RAGSOC FROM NOMI WHERE CODICE = '@Key'"; 
        }

        private void mnuChiudi_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void acquisisciFoto()
        {
            try
            {
                using (CameraCaptureDialog CameraDlg = new CameraCaptureDialog())
                {
                    // The previously shown image is released before a new capture starts.
                    if (imgPicture.Image != null) imgPicture.Image.Dispose();
                    imgPicture.Image = null;
                    // Any leftover Camera.jpg is removed first, so the file found after the dialog
                    // is normally this capture. If the delete fails, the error is swallowed and
                    // capture goes ahead.
                    if (System.IO.File.Exists(cl_Utils.PathTerminate(cl_Utils.ApplicationPath) + "Camera.jpg"))
                    {
                        try { System.IO.File.Delete(cl_Utils.PathTerminate(cl_Utils.ApplicationPath) + "Camera.jpg"); }
                        catch { /*Non è possibile cancellare il file*/ }
                    }
                    CameraDlg.Title = "Acq. Immagine";
                    CameraDlg.Mode = CameraCaptureMode.Still;
                    CameraDlg.StillQuality = CameraCaptureStillQuality.High;
                    CameraDlg.InitialDirectory = cl_Utils.ApplicationPath;
                    CameraDlg.DefaultFileName = "Camera.jpg";
                    // Any result other than OK leaves the method without storing anything.
                    if (CameraDlg.ShowDialog() == DialogResult.OK)
                    {
                        // Repaints the form after the camera dialog closes, before the slower save
                        // begins.
                        this.Refresh();
                        Tcl_VirtualFile MyNewFile = new Tcl_VirtualFile(cl_Utils.PathTerminate(cl_Utils.ApplicationPath) + "Camera.jpg");
                        if (File.Exists(MyNewFile.PathName))
                        {
                            cl_Utils.SetCursor();
                            try
                            {
                                // The stream is open only while WriteFileData copies it; the
                                // stored record takes its name from the fields set below.
                                using (FileStream F = new FileStream(MyNewFile.PathName, FileMode.Open))
                                {
                                    // Only the stored name changes; the stream still reads
                                    // Camera.jpg. Dots replace colons because colons are not
                                    // allowed in Windows file names. For example, day 5, month 3
                                    // at 9:07:03 gives "05-03-<year> 09.07.03.jpg".
                                    MyNewFile.PathName = DateTime.Today.Day.ToString().PadLeft(2, '0') + "-" + DateTime.Today.Month.ToString().PadLeft(2, '0') + "-" + DateTime.Today.Year.ToString() +
                                                         " " + DateTime.Now.Hour.ToString().PadLeft(2, '0') + "." + DateTime.Now.Minute.ToString().PadLeft(2, '0') + "." + DateTime.Now.Second.ToString().PadLeft(2, '0') + ".jpg";
                                    // A new ID is assigned before writing, so each capture becomes
                                    // a separate record.
                                    MyNewFile.CreateNewID();
                                    MyNewFile.Folder_ID = "TGestClienti";
                                    MyNewFile.Folder_Key = cl_Utils.ToString(fsCliente.KeyValue);
                                    // A false result is turned into an exception so that it
                                    // reaches the same ShowException handler as every other
                                    // failure.
                                    if (Tcl_VirtualFileManager.Current.WriteFileData(MyNewFile, F))
                                    {
                                        cl_Utils.InformationDialog("Immagine Salvata.");
                                    }
                                    else
                                    {
                                        throw new Exception("Errore: Immagine non salvata");
                                    }
                                }
                            }
                            finally
                            {
                                cl_Utils.ResetCursor();
                            }
                        }
                    }
                }
            }
            catch (Exception FatalException)
            {
                // Camera, file and storage errors are all shown and swallowed here, so the menu
                // click never throws.
                cl_Utils.ShowException(FatalException);
            }
        }

        public override void UpdateActions()
        {
            base.UpdateActions();
            // Both commands file under the customer key, so neither is available until a customer
            // is chosen.
            mnuCartellaVirtuale.Enabled = !cl_Utils.IsNullOrEmptyString(fsCliente.KeyValue);
            mnuAcquisisciFoto.Enabled = !cl_Utils.IsNullOrEmptyString(fsCliente.KeyValue);            
        }

        private void mnuCartellaVirtuale_Click(object sender, EventArgs e)
        {
            // The dialog title is the customer's displayed name, and it opens the same folder ID
            // and key that acquisisciFoto writes to.
            using(Tcl_VirtualFolder F = new Tcl_VirtualFolder(fCliente.Text,"TGestClienti",cl_Utils.ToString(fsCliente.KeyValue))) F.ShowDialog();
        }

        private void mnuAcquisisciFoto_Click(object sender, EventArgs e)
        {
            acquisisciFoto();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Disposed only when disposing is true, alongside the designer components.
            if (disposing) lstListaClienti.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mnuCartellaVirtuale = new System.Windows.Forms.MenuItem();
            this.mnuAcquisisciFoto = new System.Windows.Forms.MenuItem();
            this.mnuSeparator1 = new System.Windows.Forms.MenuItem();
            this.mnuChiudi = new System.Windows.Forms.MenuItem();
            this.imgPicture = new System.Windows.Forms.PictureBox();
            this.fCliente = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.Add(this.mnuMenu);
            // 
            // mnuMenu
            // 
            this.mnuMenu.MenuItems.Add(this.mnuCartellaVirtuale);
            this.mnuMenu.MenuItems.Add(this.mnuAcquisisciFoto);
            this.mnuMenu.MenuItems.Add(this.mnuSeparator1);
            this.mnuMenu.MenuItems.Add(this.mnuChiudi);
            this.mnuMenu.Text = "Menu";
            // 
            // mnuCartellaVirtuale
            // 
            this.mnuCartellaVirtuale.Text = "Cartella Virtuale";
            this.mnuCartellaVirtuale.Click += new System.EventHandler(this.mnuCartellaVirtuale_Click);
            // 
            // mnuAcquisisciFoto
            // 
            this.mnuAcquisisciFoto.Text = "Acquisisci Foto";
            this.mnuAcquisisciFoto.Click += new System.EventHandler(this.mnuAcquisisciFoto_Click);
            // 
            // mnuSeparator1
            // 
            this.mnuSeparator1.Text = "-";
            // 
            // mnuChiudi
            // 
            this.mnuChiudi.Text = "Chiudi";
            this.mnuChiudi.Click += new System.EventHandler(this.mnuChiudi_Click);
            // 
            // imgPicture
            // 
            this.imgPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgPicture.Location = new System.Drawing.Point(0, 0);
            this.imgPicture.Name = "imgPicture";
            this.imgPicture.Size = new System.Drawing.Size(320, 186);
            this.imgPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // fCliente
            // 
            this.fCliente.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fCliente.Location = new System.Drawing.Point(3, 22);
            this.fCliente.Name = "fCliente";
            this.fCliente.Size = new System.Drawing.Size(314, 30);
            this.fCliente.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(207, 19);
            this.label1.Text = "Cliente";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.fCliente);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(320, 58);
            // 
            // TAcquireImage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 186);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.imgPicture);
            this.Menu = this.MainMenu;
            this.Name = "TAcquireImage";
            this.Text = "Clienti";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
