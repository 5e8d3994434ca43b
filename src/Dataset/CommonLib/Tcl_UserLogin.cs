/*
 * A login window with a user name box, a masked password box and a menu holding OK and Annulla.
 * Both menu items share one click handler that sets DialogResult. OK is accepted only when both
 * fields are non-empty, and otherwise the window just beeps. Callers read the typed values back
 * through UserName and Password.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dataset.CommonLib
{
	public class Tcl_UserLogin : Tcl_Window 
  {
    private System.Windows.Forms.MainMenu MainMenu;
    private System.Windows.Forms.MenuItem mnuOK;
    private System.Windows.Forms.MenuItem mnuAnnulla;
    private System.Windows.Forms.Label lLogin;
    private System.Windows.Forms.TextBox fUserName;
    private System.Windows.Forms.Label lPassword;
    private System.Windows.Forms.TextBox fPassWord;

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


    /// <summary>
    /// Both menu items are wired to evClick, which tells them apart by comparing sender.
    /// </summary>
    private void InitializeComponent()
    {
      this.MainMenu = new System.Windows.Forms.MainMenu();
      this.mnuOK = new System.Windows.Forms.MenuItem();
      this.mnuAnnulla = new System.Windows.Forms.MenuItem();
      this.lLogin = new System.Windows.Forms.Label();
      this.fUserName = new System.Windows.Forms.TextBox();
      this.lPassword = new System.Windows.Forms.Label();
      this.fPassWord = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // MainMenu
      // 
      this.MainMenu.MenuItems.Add(this.mnuOK);
      this.MainMenu.MenuItems.Add(this.mnuAnnulla);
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
      // lLogin
      // 
      this.lLogin.Location = new System.Drawing.Point(4, 4);
      this.lLogin.Name = "lLogin";
      this.lLogin.Size = new System.Drawing.Size(207, 19);
      this.lLogin.Text = "Nome Utente";
      // 
      // fUserName
      // 
      this.fUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.fUserName.Location = new System.Drawing.Point(4, 26);
      this.fUserName.Name = "fUserName";
      this.fUserName.Size = new System.Drawing.Size(313, 30);
      this.fUserName.TabIndex = 1;
      // 
      // lPassword
      // 
      this.lPassword.Location = new System.Drawing.Point(4, 59);
      this.lPassword.Name = "lPassword";
      this.lPassword.Size = new System.Drawing.Size(207, 20);
      this.lPassword.Text = "Password";
      // 
      // fPassWord
      // 
      this.fPassWord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.fPassWord.Location = new System.Drawing.Point(3, 82);
      this.fPassWord.Name = "fPassWord";
      this.fPassWord.PasswordChar = '*';
      this.fPassWord.Size = new System.Drawing.Size(314, 30);
      this.fPassWord.TabIndex = 3;
      // 
      // Tcl_UserLogin
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(320, 186);
      this.Controls.Add(this.fPassWord);
      this.Controls.Add(this.lPassword);
      this.Controls.Add(this.fUserName);
      this.Controls.Add(this.lLogin);
      this.Menu = this.MainMenu;
      this.Name = "Tcl_UserLogin";
      this.Text = "Security : Login";
      this.ResumeLayout(false);
    }


    private System.ComponentModel.IContainer components = null;

    public Tcl_UserLogin()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

    /// <summary>
    /// With an empty name or password, DialogResult is left unset, so the form stays open and only
    /// a beep is given.
    /// </summary>
    private void evClick(object sender, EventArgs e)
    {
      if (sender == mnuOK)
      {
         if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password))
           this.DialogResult = DialogResult.OK;
         else
           cl_CoreDLL.MessageBeep(0);
      }

      if (sender == mnuAnnulla)
        this.DialogResult = DialogResult.Cancel;
     
    }

    /// <summary>
    /// UserName reads and writes the text box directly, so setting it before the form is shown
    /// prefills the field.
    /// </summary>
    public string UserName
    {
      get { return fUserName.Text;} 
      set { fUserName.Text = value;}
    }

    public string Password
    {
      get { return fPassWord.Text;} 
      set { fPassWord.Text = value;}
    }

  }
}
