/*
 * Starts the application: it names the config file, hooks a global exception handler and, if no
 * other instance is running, builds and initializes the data module behind a splash screen. It
 * then logs in with the stored or last-used credentials and runs the main window. If
 * initialization fails, it shows the error, opens the configuration editor and then throws, so
 * startup stops. On every exit, the finally block clears the static MainWindow and MainDM.
 */
using System;
using System.Windows.Forms;
using Dataset.CommonLib;
using Dataset.CommonLib.Data;
using Dataset.CommonLib.Data.Firebird;
using FirebirdSql.Data.FirebirdClient;

namespace Apollo
{
    static class Program
    {
        /// <summary>
        /// Application-wide data module, created in Main before anything else that touches the
        /// database.
        /// </summary>
        public static TDMMain MainDM = null;

        public static MainW MainWindow = null;

        [MTAThread()]
        static void Main()
        {
            string UserName = null;
            string Password = null;
            // Per poter condividere il file CFG con altri programmi, il file CFG ora deve contenere anche il nome del programma
            Tcl_DBUtilsDM.cl_INI_CFG_FILENAME = "Apollo.CFG"; 

            // Registered before the try, so exceptions that escape Main reach the dialog in
            // evHandleException. This includes the one thrown after the configuration editor
            // closes.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(evHandleException);
            try
            {
                // When another instance is running, Main skips straight to the finally block with
                // both statics still null.
                if (!cl_Utils.IsAppInstanceRunning())
                {
                    // C is read further down for the stored user name and encoded password.
                    Tcl_ConfigFile C = new Tcl_ConfigFile(cl_Utils.ApplicationPath + "\\" + Tcl_DBUtilsDM.cl_INI_CFG_FILENAME, true, cl_Utils.ApplicationPath + "\\Apollo_Sample.Cfg");
                    using (TSplashW TmpSplash = new TSplashW())
                    {
                        TmpSplash.Show();
                        TmpSplash.Refresh();
                        cl_Utils.SetCursor();
                        try
                        {
                            MainDM = new TDMMain();
                            TmpSplash.InfoText = "Connessione...";
                            try
                            {
                                MainDM.Initialize();
                                // Runs only after MainDM.Initialize succeeds, and receives the
                                // splash window.
                                AppStartUpManager.Initialize(TmpSplash);
                            }
                            catch (Exception E)  //in caso di errore fatale
                            {
                                // After the error is shown, the configuration editor runs as its
                                // own modal message loop. The throw afterwards ends this start, so
                                // the edited settings take effect only on the next launch.
                                cl_Utils.ShowException(E);
                                Application.Run(new TEditConfiguration());
                                throw new Tcl_Exception("Apollo deve essere riavviato.");
                            }

                            MainDM.LoadConfiguration();

                            C.SettingsString("AppUserName", Tcl_ConfigFile.Operation.Load, ref UserName);
                            // An empty stored user name falls back to the security provider's last
                            // user name.
                            if (String.IsNullOrEmpty(UserName)) UserName = cl_SecurityUtils.SecurityProvider.LastUserName;
                            C.SettingsString("AppUserPassword", Tcl_ConfigFile.Operation.Load, ref Password);
                            // The password is kept encoded in the config file and decoded only
                            // just before login.
                            Password = cl_Utils.DecodeStr(Password);

                            TmpSplash.InfoText = "Autenticazione...";
                            // On a failed login this return still runs both finally blocks and
                            // disposes the splash. MainWindow stays null and Application.Run is
                            // never reached.
                            if (!cl_SecurityUtils.SecurityProvider.Login(UserName, Password)) return;

                            MainWindow = new MainW();
                            MainWindow.Initialize();
                        }
                        finally
                        {
                            cl_Utils.ResetCursor();
                        }
                    }
                    // Called after the splash's using block has ended, so the splash is already
                    // disposed when the main message loop starts.
                    Application.Run(MainWindow);
                }
            }
            finally
            {
                if (MainWindow != null) { MainWindow.Dispose(); MainWindow = null; }
                if (MainDM != null) MainDM = null;
            }
        }

        private static void evHandleException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception E;
            // The runtime may report an object that is not an Exception. It is wrapped in a
            // generic Exception so that ShowException always receives one.
            if (e.ExceptionObject is Exception)
                E = (Exception)e.ExceptionObject;
            else
                E = new Exception("Si è verificato un errore sconosciuto.");
            cl_Utils.ShowException(E);
        }
    }
}
