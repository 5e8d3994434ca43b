/*
 * Test support that drives the real program without its message loop. Reset rebuilds the database
 * with the db/create.sh script, rewrites the configuration from the sample and turns every module
 * off. Start repeats the program's start-up and login. Scalar, Field and Call read the database
 * and the forms' private members. Answer arms a timer that handles the next modal forms one step
 * at a time, while Pump keeps messages flowing so the timer can fire. Tests run one at a time
 * because this state is static and shared.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Apollo;
using Dataset.CommonLib;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Apollo.Tests
{
    /// <summary>
    /// Starts the program as Program.Main joins it, against a freshly made demo database, and
    /// answers its modal dialogs from a timer.
    /// </summary>
    public static class Demo
    {
        public static string AppPath { get { return cl_Utils.ApplicationPath; } }

        public static string CfgFile { get { return Path.Combine(AppPath, "Apollo.CFG"); } }

        /// <summary>A fresh demo database and Apollo.CFG made from the sample.</summary>
        public static void Reset()
        {
            string Dir = AppPath;
            while (!File.Exists(Path.Combine(Dir, "db", "create.sh"))) Dir = Path.GetDirectoryName(Dir);
            Process P = Process.Start(new ProcessStartInfo("bash", Path.Combine(Dir, "db", "create.sh")) { UseShellExecute = false, RedirectStandardOutput = true });
            // The output is read to the end before waiting. If it were not, a full output pipe
            // would block the script and the wait would never end.
            P.StandardOutput.ReadToEnd();
            P.WaitForExit();
            Assert.Equal(0, P.ExitCode);
            if (File.Exists(CfgFile)) File.Delete(CfgFile);
            foreach (string D in new[] { "Cache", "GridsCache" })
                if (Directory.Exists(Path.Combine(AppPath, D))) Directory.Delete(Path.Combine(AppPath, D), true);
            new Tcl_ConfigFile(CfgFile, true, Path.Combine(AppPath, "Apollo_Sample.Cfg"));
            // Sets every public static field of AppModules to false. Each test therefore starts
            // with all modules off and turns on only the ones it needs.
            foreach (FieldInfo F in typeof(AppModules).GetFields()) F.SetValue(null, false);
        }

        public static void SetOption(string Key, string Value)
        {
            Tcl_ConfigFile C = new Tcl_ConfigFile(CfgFile);
            C.SettingsString(Key, Tcl_ConfigFile.Operation.Save, ref Value);
            C.SaveConfig();
        }

        /// <summary>Program.Main's start-up, without its message loop.</summary>
        public static bool Start(string UserName, string Password)
        {
            // The configuration file name is set before the data module is created and loads its
            // settings.
            Dataset.CommonLib.Data.Tcl_DBUtilsDM.cl_INI_CFG_FILENAME = "Apollo.CFG";
            using (TSplashW Splash = new TSplashW())
            {
                Program.MainDM = new TDMMain();
                Program.MainDM.Initialize();
                AppStartUpManager.Initialize(Splash);
                Program.MainDM.LoadConfiguration();
            }
            return cl_SecurityUtils.SecurityProvider.Login(UserName, Password);
        }

        /// <summary>Reset, set the options given as key, value pairs, start as the demo user.</summary>
        public static void StartDemo(params string[] Options)
        {
            Reset();
            // Options come in key, value pairs. An odd last item has no value and is ignored.
            for (int i = 0; i + 1 < Options.Length; i += 2) SetOption(Options[i], Options[i + 1]);
            Assert.True(Start("demo", "demo"));
        }

        public static FbConnection Connect()
        {
            return Program.MainDM.NewConnection(true);
        }

        /// <summary>
        /// Unlike ExecSQL, a null value here is passed as it is and is not turned into DBNull.
        /// </summary>
        public static object Scalar(string SQL, params object[] Values)
        {
            using (FbConnection CN = Connect())
            using (FbCommand C = new FbCommand(SQL, CN))
            {
                for (int i = 0; i < Values.Length; i++) C.Parameters.AddWithValue("@P" + i, Values[i]);
                return C.ExecuteScalar();
            }
        }

        private static FieldInfo FindField(Type T, string Name)
        {
            FieldInfo F = null;
            // GetField does not return private fields declared in base classes, so each base type
            // is searched in turn.
            for (; F == null && T != null; T = T.BaseType)
                F = T.GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            return F;
        }

        public static T Field<T>(object Owner, string Name)
        {
            FieldInfo F = FindField(Owner.GetType(), Name);
            // A field that cannot be found gives default(T). Answer relies on this to tell message
            // boxes, which have msgbox_text, from other forms.
            return F == null ? default(T) : (T)F.GetValue(Owner);
        }

        public static object Call(object Owner, string Name, params object[] Args)
        {
            return Owner.GetType().GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(Owner, Args);
        }

        private static Timer Answering = null;

        /// <summary>
        /// Answers the next modal forms in order, one step each, from a timer; returns the texts
        /// of the forms it answered.
        /// </summary>
        public static System.Collections.Generic.List<string> Answer(params Action<Form>[] Steps)
        {
            // Forms already open now are treated as seen, so only forms opened after this call are
            // answered.
            var Seen = Application.OpenForms.Cast<Form>().ToList();
            var Texts = new System.Collections.Generic.List<string>();
            int Next = 0;
            // Only one answering timer runs at a time. A new Answer call replaces any steps not
            // yet used.
            if (Answering != null) Answering.Stop();
            Timer T = Answering = new Timer();
            T.Interval = 150;
            T.Tick += delegate
            {
                // Hidden forms are dropped from Seen, so the same form shown again can be answered
                // again. The last visible form not yet seen is taken to be the newest modal one.
                Seen.RemoveAll(x => !x.Visible);
                Form F = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && !Seen.Contains(x));
                if (F == null) return;
                Seen.Add(F);
                Texts.Add(F.Text + ": " + (Field<string>(F, "msgbox_text") ?? string.Join(" ", F.Controls.Cast<Control>().Select(c => c.Text))));
                // A failing step closes its form so the modal call it blocks can return. The error
                // goes into the returned texts.
                try { Steps[Next++](F); }
                catch (Exception E) { Texts.Add("Step failed: " + E.Message); F.Close(); }
                if (Next >= Steps.Length) T.Stop();
            };
            T.Start();
            // The list is filled later, from timer ticks. Callers read it only after the dialogs
            // have run.
            return Texts;
        }

        /// <summary>Clicks the button of a message box whose text is given.</summary>
        public static Action<Form> Button(string Text)
        {
            return F =>
            {
                foreach (Control C in F.Controls)
                    if (C is Button && ((Button)C).Text.Replace("&", "") == Text) { ((Button)C).PerformClick(); return; }
                F.Close();
            };
        }

        /// <summary>Picks the row of a record picker whose field has the value.</summary>
        public static Action<Form> Pick(string FieldName, object Value)
        {
            return F =>
            {
                System.Data.DataTable T = Field<System.Data.DataTable>(F, "dbLista");
                DataGrid G = Field<DataGrid>(F, "grLista");
                // The loop does not stop at the first match, so the last matching row is the one
                // selected.
                for (int i = 0; i < T.Rows.Count; i++)
                    if (T.Rows[i][FieldName].ToString() == Value.ToString()) G.CurrentRowIndex = i;
                F.DialogResult = DialogResult.OK;
            };
        }

        /// <summary>Lets the message loop run until the answered dialogs are done.</summary>
        public static void Pump(int Milliseconds)
        {
            DateTime Until = DateTime.Now.AddMilliseconds(Milliseconds);
            // DoEvents lets the Answer timer's ticks run while the test thread waits.
            while (DateTime.Now < Until) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it and returns that value from ShowDialog.
        /// </summary>
        public static readonly Action<Form> OK = F => F.DialogResult = DialogResult.OK;
        public static readonly Action<Form> Cancel = F => F.DialogResult = DialogResult.Cancel;
    }
}
