/*
 * Splash form that reads the AppSplashType entry from the configuration file in the application
 * folder to choose its image. A blue status bar at the top shows progress text set through
 * InfoText. Unlike MainW, which decides with AppModules flags, this form reads the file directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dataset.CommonLib;
using Dataset.CommonLib.Data;

namespace Apollo
{
	public class TSplashW : System.Windows.Forms.Form
	{
    private string _InfoText = String.Empty;

		public TSplashW()
		{
			InitializeComponent();

      Tcl_ConfigFile vConfigFile = new Tcl_ConfigFile(cl_Utils.ApplicationPath + "\\" + Tcl_DBUtilsDM.cl_INI_CFG_FILENAME);
      string sSplashType = "";
      // Any value other than exactly "TEX" or "TEK", including an empty one, selects the Com
      // image, and the comparison is case-sensitive.
      vConfigFile.SettingsString("AppSplashType", Tcl_ConfigFile.Operation.Load, ref sSplashType);

      if (sSplashType == "TEX")
        this.imgSplash.Image = cl_Graphics.LoadBitmapFromResource("Images.ApolloTexSplash.gif");
      else if (sSplashType == "TEK")
        this.imgSplash.Image = cl_Graphics.LoadBitmapFromResource("Images.ApolloTekSplash.gif");
      else
        this.imgSplash.Image = cl_Graphics.LoadBitmapFromResource("Images.ApolloComSplash.gif");

      // Removes the caption buttons, so the user cannot close or minimize the splash from there.
      this.ControlBox = false;
      this.MinimizeBox = false;
      this.imgSplash.Refresh();
		}

    public string InfoText
    {
      get { return _InfoText; }
      // Null or empty text resets the label to "Apollo Mobile". Refresh repaints at once, so each
      // new message appears even while the caller keeps the UI thread busy.
      set
      {
        _InfoText = value;
        this.lStatus.Text = "Apollo Mobile";
        if (!String.IsNullOrEmpty(_InfoText))
          this.lStatus.Text = _InfoText;
        this.Refresh();
      }
    }

		/// <summary>
		/// Pulire le risorse in uso.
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

		#region Codice generato da Progettazione Windows Form
		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
      this.imgSplash = new System.Windows.Forms.PictureBox();
      this.lStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// imgSplash
			// 
      this.imgSplash.Dock = System.Windows.Forms.DockStyle.Fill;
      this.imgSplash.Location = new System.Drawing.Point(0, 25);
      this.imgSplash.Name = "imgSplash";
      this.imgSplash.Size = new System.Drawing.Size(320, 215);
      this.imgSplash.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      // 
      // lStatus
      // 
      this.lStatus.BackColor = System.Drawing.Color.Blue;
      this.lStatus.Dock = System.Windows.Forms.DockStyle.Top;
      this.lStatus.Font = new System.Drawing.Font("Segoe Condensed", 11F, System.Drawing.FontStyle.Bold);
      this.lStatus.ForeColor = System.Drawing.Color.White;
      this.lStatus.Location = new System.Drawing.Point(0, 0);
      this.lStatus.Name = "lStatus";
      this.lStatus.Size = new System.Drawing.Size(320, 25);
      this.lStatus.Text = "Attendere...";
      this.lStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// TSplashW
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(320, 240);
      this.Controls.Add(this.imgSplash);
      this.Controls.Add(this.lStatus);
			this.Name = "TSplashW";
			this.Text = "Apollo Mobile";
      this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);

		}
		#endregion

    private System.Windows.Forms.PictureBox imgSplash;
    private System.Windows.Forms.Label lStatus;
		private System.ComponentModel.IContainer components = null;
	}
}
