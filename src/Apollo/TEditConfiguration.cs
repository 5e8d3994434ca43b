/*
 * Edits the application's configuration file in a grid that stays hidden behind a password prompt.
 * The constructor loads the config and copies in any setting that exists only in the sample file
 * beside the executable. It then fills an in-memory table, with the sample also supplying help
 * text, a boolean flag and which settings to hide. The grid is bound to the table only after the
 * Load handler accepts a password. Menu clicks then edit one row through a dialog, or write every
 * table row back to the config and close.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Data;
using Dataset.CommonLib;
using FirebirdSql.Data.FirebirdClient;

namespace Apollo {
	/// <summary>
	/// Descrizione di riepilogo per TEditConfiguration.
	/// </summary>
	public class TEditConfiguration : Dataset.CommonLib.Tcl_Window
	{
		private System.ComponentModel.IContainer components = null;
		private MainMenu mainMenu1;
		private MenuItem mnuEdit;
		private MenuItem mnuMenu;
		private System.Windows.Forms.DataGrid grSettings;
		private MenuItem mnuSalva;
		private MenuItem mnuChiudi;
		/// <summary>
		/// Holds one row per visible setting. NAME and VALUE are shown in the grid, while HELP and
		/// BOOLEAN stay off-screen and only feed the edit dialog.
		/// </summary>
		private DataTable dbSettings;

        public TEditConfiguration() {
            //
            // Necessario per il supporto di Progettazione Windows Form
            //
            InitializeComponent();

            Tcl_ConfigFile cConfig = new Tcl_ConfigFile(Program.MainDM.CfgFileName());
            Tcl_ConfigFile cSample = null;
            // Keys present in the sample but absent from the config are copied with the sample's
            // value, so new settings appear with defaults. SaveConfig is not called here;
            // SaveSettings later writes the values held in the table.
            if (File.Exists(cl_Utils.ApplicationPath + "\\Apollo_Sample.Cfg")) {
                cSample = new Tcl_ConfigFile(cl_Utils.ApplicationPath + "\\Apollo_Sample.Cfg");
                string[] aNames = cSample.SettingNames;
                foreach(string Key in aNames) {
                    if (!cConfig.hasSetting(Key)) {
                        string SetValue = "";
                        cSample.SettingsString(Key, Tcl_ConfigFile.Operation.Load, ref SetValue);
                        cConfig.SettingsString(Key, Tcl_ConfigFile.Operation.Save, ref SetValue);
                    }
                }
            }
            dbSettings = new DataTable();
            dbSettings.Columns.Add("NAME",typeof(string));
            dbSettings.Columns.Add("VALUE",typeof(string));
            dbSettings.Columns.Add("HELP",typeof(string));
            dbSettings.Columns.Add("BOOLEAN",typeof(bool));
            string[] sArrNames = cConfig.SettingNames;
            foreach (string scName in sArrNames) {
                string sValue = "";
                cConfig.SettingsString(scName, Tcl_ConfigFile.Operation.Load, ref sValue);
                // Without a sample file every setting is listed and HELP and BOOLEAN stay null.
                // With one, settings it marks hidden are left out of the table, so SaveSettings
                // never rewrites them.
                if (cSample == null || !cSample.IsSettingHidden(scName)) {
                    DataRow Row = dbSettings.NewRow();
                    Row["NAME"] = scName;
                    Row["VALUE"] = sValue;
                    if (cSample != null) {
                        Row["HELP"] = cSample.SettingHelp(scName);
                        Row["BOOLEAN"] = cSample.IsSettingBoolean(scName) ? "true" : "false";
                    }
                    dbSettings.Rows.Add(Row);
                }
            }

            DataGridTableStyle cSettingsStyle = new DataGridTableStyle();
            DataGridTextBoxColumn aCol;
            aCol = new DataGridTextBoxColumn();
            aCol.MappingName = "NAME";
            aCol.NullText = "";
            aCol.HeaderText = "Nome";
            aCol.Width = 100;
            cSettingsStyle.GridColumnStyles.Add(aCol);
            aCol = new DataGridTextBoxColumn();
            aCol.MappingName = "VALUE";
            aCol.NullText = "";
            aCol.HeaderText = "Valore";
            aCol.Width = 100;
            cSettingsStyle.GridColumnStyles.Add(aCol);
            grSettings.TableStyles.Add(cSettingsStyle);
            this.Load += new EventHandler(evOnLoad);
        }

        #region Codice generato da Progettazione Windows Form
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
		/// il contenuto del metodo utilizzando l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuEdit = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mnuSalva = new System.Windows.Forms.MenuItem();
            this.mnuChiudi = new System.Windows.Forms.MenuItem();
            this.grSettings = new System.Windows.Forms.DataGrid();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuEdit);
            this.mainMenu1.MenuItems.Add(this.mnuMenu);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Text = "Modifica";
            this.mnuEdit.Click += new System.EventHandler(this.evClick);
            // 
            // mnuMenu
            // 
            this.mnuMenu.MenuItems.Add(this.mnuSalva);
            this.mnuMenu.MenuItems.Add(this.mnuChiudi);
            this.mnuMenu.Text = "Menu";
            // 
            // mnuSalva
            // 
            this.mnuSalva.Text = "Salva";
            this.mnuSalva.Click += new System.EventHandler(this.evClick);
            // 
            // mnuChiudi
            // 
            this.mnuChiudi.Text = "Chiudi";
            this.mnuChiudi.Click += new System.EventHandler(this.evClick);
            // 
            // grSettings
            // 
            this.grSettings.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(128)));
            this.grSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grSettings.Location = new System.Drawing.Point(0, 0);
            this.grSettings.Name = "grSettings";
            this.grSettings.Size = new System.Drawing.Size(320, 186);
            this.grSettings.TabIndex = 0;
            // 
            // TEditConfiguration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 186);
            this.Controls.Add(this.grSettings);
            this.Menu = this.mainMenu1;
            this.Name = "TEditConfiguration";
            this.Text = "Configurazione";
            this.ResumeLayout(false);

		}
		#endregion
        #endregion

        private void evOnLoad(object sender, System.EventArgs e) {
            bool bOK = false;
            // The month, day and year digits are joined without padding. The help label shows this
            // string, and the accepted answer is either a fixed literal or the result of
            // cl_Utils.EncodeStr on it.
            string sPassword = DateTime.Today.Month.ToString() + DateTime.Today.Day.ToString() + DateTime.Today.Year.ToString();
            using (InputDialog cInput = new InputDialog()) {
                cInput.Text = "Security";
                cInput.lPrompt.Text = "Password";
                cInput.lHelp.Text = "Inserire la password corrispondente a : " + sPassword;
                cInput.fValue.PasswordChar = '*';
                // Loops until an entry matches or the dialog returns anything other than OK; each
                // wrong entry shows a message and reopens the dialog.
                while (!bOK && cInput.ShowDialog() == DialogResult.OK) {
                    bOK = cInput.fValue.Text == "MASTER_PASSWORD_PLACEHOLDER" || cInput.fValue.Text == cl_Utils.EncodeStr(sPassword);
                    if (!bOK) MessageBox.Show("Password non valida");
                }
            }
            // The grid stays unbound unless the password was accepted; otherwise the form closes
            // with Cancel before any setting is shown.
            if (bOK) grSettings.DataSource = dbSettings;
            else {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void evClick(object sender, EventArgs e) {
            // Salva writes all rows and closes with OK, Chiudi closes with Cancel and leaves table
            // edits unwritten, and Modifica edits the current row.
            if (sender == mnuSalva) {
                SaveSettings();
                DialogResult = DialogResult.OK;
                Close();
            }
            if (sender == mnuChiudi) {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            if (sender == mnuEdit) {
                EditSetting();
            }
        }

        public DataRow CurrentRow {
            get {
                DataRow R = null;
                // Maps the grid's current row index straight to the table's row list, and returns
                // null when nothing is selected or the index is past the last row.
                if (grSettings.CurrentRowIndex >= 0 && grSettings.CurrentRowIndex < dbSettings.Rows.Count)
                    R = dbSettings.Rows[grSettings.CurrentRowIndex];
                return R;
            }
        }

        private void SaveSettings() {
            // Reopens the config file, saves every table row by name, then calls SaveConfig once
            // after the loop.
            Tcl_ConfigFile cConfig = new Tcl_ConfigFile(Program.MainDM.CfgFileName());
            foreach(DataRow Row in dbSettings.Rows) {
                string Name = cl_Utils.ToString(Row["NAME"]);
                string Value = cl_Utils.ToString(Row["VALUE"]);
                cConfig.SettingsString(Name, Tcl_ConfigFile.Operation.Save, ref Value);
            }
            cConfig.SaveConfig();

        }

        private void EditSetting() {
            if (CurrentRow != null) {
                // The dialog is filled from the current row, and the off-screen BOOLEAN column
                // sets isBoolean. VALUE changes only on OK, and only in the table until
                // SaveSettings runs.
                using (InputDialog cInput = new InputDialog()) {
                    cInput.lPrompt.Text = cl_Utils.ToString(CurrentRow["NAME"]);
                    cInput.lHelp.Text = cl_Utils.ToString(CurrentRow["HELP"]);
                    cInput.fValue.Text = cl_Utils.ToString(CurrentRow["VALUE"]);
                    cInput.isBoolean = cl_Utils.ToBoolean(CurrentRow["BOOLEAN"]);
                    if (cInput.ShowDialog() == DialogResult.OK) {
                        CurrentRow["VALUE"] = cInput.fValue.Text;
                    }
                }
            }
            else {
                MessageBox.Show("Non ci sono opzioni da modificare");
            }
        }

	}
}
