/*
 * Opens the program's windows against the demo database and acts the way a user would. Key types
 * into a field and sends Enter, Demo.Answer handles the dialogs that follow, and the tests then
 * check labels, grids, database rows and the configuration file. The tests cover barcode info,
 * importing external barcodes, the settings window, the about box, off-line start, ACL checks,
 * saved grid layouts and option loading.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Apollo;
using Dataset.CommonLib;
using Xunit;

namespace Apollo.Tests
{
    public class FeatureTests
    {
        private static void Key(Form W, string Field, string Text)
        {
            // Calls the form's key handler directly with Enter, as a reader does after a barcode,
            // and then lets pending messages run.
            TextBox T = Demo.Field<TextBox>(W, Field);
            T.Text = Text;
            Demo.Call(W, "evKeyDown", T, new KeyEventArgs(Keys.Enter));
            Application.DoEvents();
        }

        private static string Label(Form W, string Field)
        {
            return Demo.Field<Label>(W, Field).Text;
        }

        [Fact]
        public void InfoBarcodeShowsBoxResidueAndStock()
        {
            Demo.StartDemo();
            // Modules are off after Reset, so the barcode window needs its module turned on before
            // it is built.
            AppModules.BARCODE = true;
            using (TInfoBarcode W = new TInfoBarcode())
            {
                W.Show();
                // a tap on the empty stock grid and a digit typed there go back to the field
                DataGrid G = Demo.Field<DataGrid>(W, "grGiacenze");
                G.Focus();
                Demo.Call(G, "OnKeyDown", new KeyEventArgs(Keys.D8));
                Key(W, "fBarcode", "SC000002");
                Assert.Equal("ART001", Label(W, "fCodArt"));
                // the article is drawn on screen too: a label whose line is too tall stays blank
                Label L = Demo.Field<Label>(W, "fCodArt");
                using (System.Drawing.Bitmap B = new System.Drawing.Bitmap(L.Width, L.Height))
                {
                    L.DrawToBitmap(B, new System.Drawing.Rectangle(0, 0, L.Width, L.Height));
                    // Counts dark pixels to show the article code was actually drawn.
                    int Dark = 0;
                    for (int x = 0; x < B.Width; x++)
                        for (int y = 0; y < B.Height; y++)
                            if (B.GetPixel(x, y).GetBrightness() < 0.5f) Dark++;
                    Assert.True(Dark > 0);
                }
                Assert.Equal("10.00", Label(W, "fQResidua"));
                Assert.Equal(System.Drawing.Color.Red, Demo.Field<Panel>(W, "pRiservato").BackColor);
                DataTable Stock = (DataTable)G.DataSource;
                Assert.Equal(80.0, Stock.Rows[0]["GIACENZA"]);
                // at the window's own size the stock row, the field and its label are in sight
                Assert.True(G.GetCellBounds(0, 0).Bottom <= G.ClientSize.Height);
                Assert.True(Demo.Field<Panel>(W, "panelReader").Top >= Demo.Field<Panel>(W, "panel2").Bottom);
                Label Caption = Demo.Field<Label>(W, "lBarcode");
                Assert.True(Caption.Height >= Caption.PreferredHeight);
                // An unknown barcode shows the not-found text and empties the stock grid.
                Key(W, "fBarcode", "NONESISTE");
                Assert.Equal("Articolo non trovato", Label(W, "fCodArt"));
                Assert.Equal(0, ((DataTable)G.DataSource).Rows.Count);
                G.Focus();
                Demo.Field<TextBox>(W, "fBarcode").Focus();
                W.Close();
            }
        }

        [Fact]
        public void ImportsExternalBarcodesIntoBoxesAndTheDaysDocument()
        {
            Demo.StartDemo();
            using (TAppImportBarcodeExt W = new TAppImportBarcodeExt())
            {
                W.Show();
                Key(W, "fBarcode", "EXT003");
                Assert.Equal("Barcode già Importato", Label(W, "lInfo"));
                // Queues the choice of supplier F002 for the picker that the next barcode opens.
                Demo.Answer(Demo.Pick("COD_NOME", "F002"));
                Key(W, "fBarcode", "EXT002");
                Assert.Equal("Filati Neri", Label(W, "lInfo"));
                Demo.Call(W, "GeneraScatola");
                Assert.StartsWith("BarCode SC", Label(W, "lInfo"));
                Demo.Answer(Demo.Pick("COD_NOME", "F002"));
                Key(W, "fBarcode", "EXT002");
                Assert.Equal("Barcode già Importato", Label(W, "lInfo"));
                // With the import causale cleared, this last import still makes a box. The checks
                // below find only one import document, made by the earlier import.
                Program.MainDM.OptCausaleBarcodeImport = "";
                Key(W, "fBarcode", "EXT001");
                Demo.Call(W, "GeneraScatola");
                W.Close();
            }
            Assert.Equal("F002 **********", Demo.Scalar("SELECT COD_NOME_O || ' ' || COD_NOME_D FROM DOCUMENTI WHERE TIPO = 4"));
            Assert.Equal("20 4", Demo.Scalar("SELECT CAST(S.QUANTITA AS INTEGER) || ' ' || S.N_CONFEZIONI FROM MOVIMENTI_SCATOLE S"));
            // Two new boxes were made, one for each import that reached GeneraScatola.
            Assert.Equal(2L, Demo.Scalar("SELECT COUNT(*) FROM ART_BARCODE WHERE TIPO = 3 AND NUMERO_SCATOLA > 2"));
        }

        private static Action<Form> Password(string Value)
        {
            return F => { ((InputDialog)F).fValue.Text = Value; F.DialogResult = DialogResult.OK; };
        }

        [Fact]
        public void SettingsNeedThePasswordAndSaveOnlyOnSalva()
        {
            Demo.StartDemo();
            // The settings password is EncodeStr of today's month, day and year joined as digits
            // with no padding.
            string Today = DateTime.Today.Month.ToString() + DateTime.Today.Day.ToString() + DateTime.Today.Year.ToString();
            // Three steps in order: a wrong password, the OK on its error box, and the right
            // password. The error box's text is therefore Texts[1].
            var Texts = Demo.Answer(Password("sbagliata"), Demo.OK, Password(cl_Utils.EncodeStr(Today)));
            using (TEditConfiguration W = new TEditConfiguration())
            {
                W.Show();
                Demo.Pump(1500);
                Assert.Contains("Password non valida", Texts[1]);
                Demo.Answer(F => { ((InputDialog)F).fValue.Text = "server2"; F.DialogResult = DialogResult.OK; });
                Demo.Call(W, "EditSetting");
                // The edited value reaches the file only through the Salva menu item. The second
                // window below closes with Chiudi, and its edit is lost.
                Demo.Call(W, "evClick", Demo.Field<MenuItem>(W, "mnuSalva"), EventArgs.Empty);
            }
            Assert.Contains("value=\"server2\"", File.ReadAllText(Demo.CfgFile));
            Texts = Demo.Answer(Password(cl_Utils.EncodeStr(Today)));
            using (TEditConfiguration W = new TEditConfiguration())
            {
                W.Show();
                Demo.Pump(800);
                Demo.Answer(F => { ((InputDialog)F).fValue.Text = "server3"; F.DialogResult = DialogResult.OK; });
                Demo.Call(W, "EditSetting");
                Demo.Call(W, "evClick", Demo.Field<MenuItem>(W, "mnuChiudi"), EventArgs.Empty);
            }
            Assert.DoesNotContain("server3", File.ReadAllText(Demo.CfgFile));
            // the saved file keeps what marks a setting as a check box
            Assert.True(new Tcl_ConfigFile(Demo.CfgFile).IsSettingBoolean("CacheSecurity"));
        }

        [Fact]
        public void AboutShowsApplicationAndDatabaseVersion()
        {
            Demo.StartDemo();
            using (MainW W = new MainW())
            {
                var Texts = Demo.Answer(Demo.OK);
                Demo.Call(W, "DisplayAbout");
                // The about box names the database version read from the demo database.
                Assert.Contains("Database v.5.8.1", Texts[0]);
            }
        }

        [Fact]
        public void AnUnreachableServerWithoutCacheFailsTheStart()
        {
            Demo.Reset();
            // A port with no server and no cache to fall back on makes the start throw.
            Demo.SetOption("ServerPort", "3999");
            Assert.ThrowsAny<Exception>(() => Demo.Start("demo", "demo"));
        }

        [Fact]
        public void OffLineStartUsesTheCacheAndRefusesDatabaseScreens()
        {
            Demo.StartDemo("CacheSecurity", "true");
            // the administrator the first start added, and a password changed at login, are what the next start loads
            Assert.True(Demo.Start("demo", "demo"));
            // These two steps answer the dialogs of the administrator's login that sets the new
            // password. The next starts show that the new password is the one that works.
            Demo.Answer(Demo.OK, LoginTests.NewPassword("nuova1"));
            Assert.True(Demo.Start("administrator", "admin"));
            Assert.True(Demo.Start("administrator", "nuova1"));
            // an expired cache is read again from the server
            Demo.Scalar("UPDATE SYSTEM_USERS SET NOME_COMPLETO = 'Nuovo Nome' WHERE USERNAME = 'demo'");
            // A zero expiration makes the cache count as expired, so Initialize reads the users
            // again from the server.
            Program.MainDM.CacheExpiration = TimeSpan.Zero;
            cl_SecurityUtils.SecurityProvider.Initialize();
            Assert.Equal("Nuovo Nome", cl_SecurityUtils.SecurityProvider.Users.Find("demo").NomeCompleto);
            Demo.SetOption("DataBaseOffLine", "true");
            Assert.True(Demo.Start("demo", "demo"));
            // Off-line, windows that need the database refuse to open, but the main window can
            // still be built.
            Assert.False(Program.MainDM.DataBaseavailable);
            AppModules.BARCODE = true;
            var E = Assert.Throws<Tcl_Exception>(() => new TInfoBarcode());
            Assert.Contains("off-line", E.Message);
            using (MainW W = new MainW()) { }
        }

        [Fact]
        public void AnAclEntryDeniesAWindow()
        {
            Demo.Reset();
            Assert.True(Demo.Start("demo", "demo"));
            // A user entry with read set to N denies the window. It takes effect on the next
            // start, which loads the ACL again.
            Demo.Scalar("INSERT INTO SYSTEM_ACL (TIPO_ACL, NOME_ACL, TIPO_TARGET, NOME_TARGET, ACL_READ) VALUES ('U', @P0, 'N', @P1, 'N')", "demo", "TInfoBarcode");
            Assert.True(Demo.Start("demo", "demo"));
            AppModules.BARCODE = true;
            Assert.Equal("Accesso Negato", Assert.Throws<Tcl_Exception>(() => new TInfoBarcode()).Message);
        }

        [Fact]
        public void AclOrderUserEntryBeatsGroupAndEveryone()
        {
            Demo.Reset();
            Assert.True(Demo.Start("demo", "demo"));
            Demo.Scalar("INSERT INTO SYSTEM_ACL (TIPO_ACL, NOME_ACL, TIPO_TARGET, NOME_TARGET, ACL_READ) VALUES ('G', 'Magazzino', 'N', 'TInfoBarcode', 'N')");
            Assert.True(Demo.Start("demo", "demo"));
            Tcl_UserItem U = cl_SecurityUtils.SecurityProvider.CurrentUser();
            // A group entry alone disables the window for demo. A user entry with read set to S
            // then enables it again.
            Assert.Equal(Tcl_ACL_EntryStatus.aesDisabled, U.GetAclStatus(Tcl_ACL_TargetType.attNormal, "TInfoBarcode", Tcl_ACL_EntryType.aclRead));
            Demo.Scalar("INSERT INTO SYSTEM_ACL (TIPO_ACL, NOME_ACL, TIPO_TARGET, NOME_TARGET, ACL_READ) VALUES ('U', 'demo', 'N', 'TInfoBarcode', 'S')");
            Assert.True(Demo.Start("demo", "demo"));
            U = cl_SecurityUtils.SecurityProvider.CurrentUser();
            Assert.Equal(Tcl_ACL_EntryStatus.aesEnabled, U.GetAclStatus(Tcl_ACL_TargetType.attNormal, "TInfoBarcode", Tcl_ACL_EntryType.aclRead));
            // with no entry at all the window is allowed
            Assert.Equal(Tcl_ACL_EntryStatus.aesEnabled, U.GetAclStatus(Tcl_ACL_TargetType.attNormal, "TAppBarCodeReader", Tcl_ACL_EntryType.aclRead));
        }

        [Fact]
        public void GridLayoutIsSavedOnCloseAndRestoredOnOpen()
        {
            Demo.StartDemo();
            AppModules.BARCODE = true;
            using (TInfoBarcode W = new TInfoBarcode())
            {
                W.Show();
                // The width is changed in memory. Closing the window saves it, and a new window of
                // the same type restores it.
                Demo.Field<DataGrid>(W, "grGiacenze").TableStyles[0].GridColumnStyles[0].Width = 77;
                W.Close();
            }
            using (TInfoBarcode W = new TInfoBarcode())
            {
                W.Show();
                Assert.Equal(77, Demo.Field<DataGrid>(W, "grGiacenze").TableStyles[0].GridColumnStyles[0].Width);
                W.Close();
            }
        }

        [Fact]
        public void OptionsNeedTheirModule()
        {
            Demo.StartDemo("BCodeColoreRequired", "true");
            // The option is set in the file but read as false while the colours module is off.
            // Turning the module on and reloading makes it count.
            Assert.False(Program.MainDM.BCodeColoreRequired);
            AppModules.COLORI = true;
            Program.MainDM.LoadConfiguration();
            Assert.True(Program.MainDM.BCodeColoreRequired);
        }

        [Fact]
        public void ConfigFileKeepsSettingsAcrossSaveAndLoad()
        {
            string F = Path.Combine(Path.GetTempPath(), "apollo_test.cfg");
            if (File.Exists(F)) File.Delete(F);
            Tcl_ConfigFile C = new Tcl_ConfigFile(F, true);
            string V = "uno"; bool B = true; int I = 42;
            C.SettingsString("Testo", Tcl_ConfigFile.Operation.Save, ref V);
            C.SettingsBool("Flag", Tcl_ConfigFile.Operation.Save, ref B);
            C.SettingsInt("Numero", Tcl_ConfigFile.Operation.Save, ref I);
            // Save collects the values and SaveConfig writes the file. A fresh instance loads them
            // back with their types: text, true and 42.
            C.SaveConfig();
            C = new Tcl_ConfigFile(F);
            V = null; B = false; I = 0;
            C.SettingsString("Testo", Tcl_ConfigFile.Operation.Load, ref V);
            C.SettingsBool("Flag", Tcl_ConfigFile.Operation.Load, ref B);
            C.SettingsInt("Numero", Tcl_ConfigFile.Operation.Load, ref I);
            Assert.Equal("uno", V);
            Assert.True(B);
            Assert.Equal(42, I);
            // Opening without the create flag needs the file to exist.
            Assert.Throws<FileNotFoundException>(() => new Tcl_ConfigFile(F + ".manca"));
        }
    }
}
