/*
 * Provides shared helpers and progress reporting. cl_Utils is a static class holding a global
 * debug log, SQL literal formatting, token parsing, a character substitution cipher, conversions
 * that fall back to defaults, a cursor stack, message boxes, path helpers and platform checks.
 * Each Tcl_Progress registers its evOnProgress with one shared, reference-counted
 * Tcl_ProgressInterface, which keeps only the first registrant's handler. Tcl_ProgressDialog shows
 * a Tcl_ProgressDialogWnd only for that outermost progress, and the window's Annulla menu ends the
 * operation through Abort. Tcl_FileStream reports position and length after every read or write.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using System.Reflection;
using System.Resources;

using System.Runtime.InteropServices;

namespace Dataset.CommonLib
{
    #region  PUBLIC TYPES
 
    public static class cl_Utils
    {
        private static string _ApplicationTitle = "";
        /// <summary>
        /// Cursors saved by SetCursor and restored by ResetCursor, used as a stack with the newest
        /// entry last.
        /// </summary>
        private static System.Collections.ArrayList CursorHistory = new System.Collections.ArrayList();

        #region  SYSTEM LOG
        //** Global System Log

        public static Tcl_SystemLog SystemLog = null;

        #endregion

        /// <summary>
        /// Runs once before cl_Utils is first used. It reads ApplicationName here, so a title
        /// assigned later through the setter does not change LogFileName. With LogMaxItems 10, only
        /// the latest ten entries stay in memory while the file keeps every one.
        /// </summary>
        static cl_Utils()
        {
            //Initialize the global debuglog.
            SystemLog = new Tcl_SystemLog();

            SystemLog.LogFileName = PathTerminate(ApplicationPath) + ApplicationName + ".debuglog";
            SystemLog.SuppressCRLF = true;
            SystemLog.IncludeTimeStamp = true;
            SystemLog.LogMaxSize = 1024 * 10;
            SystemLog.LogReduceSize = 1024 * 2;
            SystemLog.LogMaxItems = 10;

            SystemLog.IncludeFunctionName = true;
        }
        public static string ApplicationPath
        {
            // Directory of the executing assembly, taken from its CodeBase URI converted to a
            // local path.
            get { return System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath); }
        }
        public static string ApplicationName
        {
            get {
                // A title set here replaces the assembly name.
                if (!string.IsNullOrEmpty(_ApplicationTitle)) return _ApplicationTitle;
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            }
            set {
                _ApplicationTitle = value;
            }
        }

        public static System.Version ApplicationVersion
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public static string QuotedStr(object value)
        {
            return QuotedStr(ToString(value));
        }
        /// <summary>
        /// Doubles embedded single quotes and wraps the value in quotes, so O'Brien becomes
        /// 'O''Brien'; null gives ''.
        /// </summary>
        public static string QuotedStr(string Value)
        {
            if (Value == null) Value = "";
            return "'" + Value.Replace("'", "''") + "'";        
        }

        public static string IntToSQL(int AValue) {
            return IntToSQL(AValue, false);
        }

        public static string IntToSQL(int AValue, bool NullIfZero)
        {
            if (AValue == 0 && NullIfZero)
                return "NULL";
            else
                return AValue.ToString();
        }

        public static string QuotedStrNull(string Value) {
            return QuotedStrNull(Value, false);
        }

        /// <summary>
        /// Null or empty maps to NULL. With IncludeIS_EQ the result carries its comparison
        /// operator, for example " IS NULL" or " = 'abc'", so it can follow a column name.
        /// </summary>
        public static string QuotedStrNull(string Value, bool IncludeIS_EQ) {
            string R = null;
            if (string.IsNullOrEmpty(Value)) {
                R = "NULL";
                if (IncludeIS_EQ)
                    R = " IS " + R;
            } else {
                R = QuotedStr(Value);
                if (IncludeIS_EQ)
                    R = " = " + R;
            }
            return R;
        }

        /// <summary>
        /// Returns the Occurrence-th run of non-separator characters, counting from 1. Each
        /// character is compared as a one-character string with TokenSeparators, so only a
        /// separator exactly one character long matches. A separator advances the count only after
        /// a token, so repeated and leading separators are skipped: ("a,,b", ",", 2) gives "b". An
        /// Occurrence of 0 or less, or past the last token, gives "".
        /// </summary>
        public static string StringGetToken(string AString, string TokenSeparators, int Occurrence)
        {
            int P = 0;
            bool has_token = false;
            string result = "";

            while (( P < AString.Length) && (Occurrence > 0)) {
                if (AString[P].ToString() != TokenSeparators) {
                    has_token = true;
                    if (Occurrence == 1) result += AString[P];
                } else {
                    if (has_token) {
                        has_token = false;
                        Occurrence--;
                    }
                }
                P++;
            } 

            return result;
        }

        /// <summary>
        /// Counts runs the same way as StringGetToken, adding the final run after the loop when the
        /// string does not end with a separator. ("a,,b", ",") gives 2 and "" gives 0.
        /// </summary>
        public static int StrGetTokenCount(string AString, string TokenSeparators) {
            int count = 0;
            
            int P = 0;
            bool has_token = false;
            
            while ( P < AString.Length) {
                if (AString[P].ToString() != TokenSeparators) {
                    has_token = true;
                } else {
                    if (has_token) {
                        has_token = false;
                        count++;
                    }
                }
                P++;
            }

            if (has_token) count++;

            return count;
        }

        public   static  string EncodeStr(string AString)
        {
           return __cl_CryptStr(AString, true);
        }

        public  static  string DecodeStr(string AString)
        {
            return __cl_CryptStr(AString, false);
        }

        /// <summary>
        /// Encoding takes each character's code minus 48, adds BASE and indexes Digits modulo
        /// BaseRange. BASE is the integer part of sqrt(2*(position+1)): 1 at position 0, 2 at 1 and
        /// 4 at 7. Decoding finds the character in Digits and subtracts the same BASE, and
        /// characters outside the range are copied unchanged.
        /// </summary>
        private static string __cl_CryptStr(string AString, bool Crypt)
        {

            string Result = "";

            string Digits = "ZC;VN<:MueL0K>JHyt8rGFD91S+AER]TY?2U=I)OPzx*cv3\\bn[mp4oiXwq@as_5d(fQWghBj6k7l";
            int BaseRange = 77;

            if (AString == null) AString = String.Empty;

            // Turns the escape pairs back into spaces and dots first, undoing the last step of
            // encoding.
            if (!Crypt) {
                AString = AString.Replace("$-", " ");
                AString = AString.Replace("-$", ".");
            }

            int CharCount = AString.Length;
            for (int P = 0; P < CharCount; P++) {
                double FR = Math.Sqrt(2 * (P+1));
                int BASE = (int)FR;
                if (Crypt) {
                    //' Cripta...
                    int C = AString[P] - 48;
                    if (C >= 0 && C <= BaseRange)
                        Result += Digits[(C + BASE) % BaseRange];
                    else
                        Result += AString[P];
                } else {
                    //' DeCripta...
                    int C = Digits.IndexOf(AString[P]);
                    int Num = ((C + BaseRange - (BASE % BaseRange)) % BaseRange) + 48;
                    char Nc = (char)Num;
                    if (C >= 0 && C < BaseRange)
                        Result += Nc;
                    else
                        Result += AString[P];
                }

            }

            // Spaces and dots in the output are escaped as two-character pairs, which the decoding
            // branch expects.
            if (Crypt) {
                Result = Result.Replace(" ", "$-");
                Result = Result.Replace(".", "-$");
            }

            return Result;
        }

        /// <summary>
        /// Emits all 32 bits, most significant first, so 5 gives 29 zeros followed by 101 and a
        /// negative value starts with 1.
        /// </summary>
        public static string IntToBin(int Value)
        {
            string Result = null;

            string BitResult = null;

            for (int I = 31; I >= 0; I--) {
                int bit = ((Value >> I) & 1);
                if (bit == 1)
                    BitResult = "1";
                else
                    BitResult = "0";

                Result += BitResult;
            }

            return Result;
        }

        public static string Encode5Bit(string ABitMask)
        {
            throw new Exception("Not Implemented");
        }

        /// <summary>
        /// Each input character becomes five bits. The listed digits use fixed patterns, and any
        /// other character uses the lowest five bits of its code, so 'A' (65) gives 00001.
        /// </summary>
        public static string Decode5Bit(string AEncoded)
        {
            string Result = "";

            if (!string.IsNullOrEmpty(AEncoded)) {
                for (int P = 0; P < AEncoded.Length; P++) {
                    char D = AEncoded[P];
                    if (D == '0') Result += "00000";
                    else if (D == '1') Result += "11011";
                    else if (D == '2') Result += "11100";
                    else if (D == '3') Result += "11101";
                    else if (D == '4') Result += "11110";
                    else if (D == '5') Result += "11111";
                    else if (D == '6') Result += "01111";
                    else Result += IntToBin(D).Substring(27);
                }
            }

            return Result;
        }

        public static void SetCursor() {
            cl_Utils.SetCursor(System.Windows.Forms.Cursors.WaitCursor);
        }

        /// <summary>
        /// Saves the current cursor before replacing it; each call should be matched by one
        /// ResetCursor.
        /// </summary>
        public static void SetCursor(System.Windows.Forms.Cursor NewCursor)
        {
            CursorHistory.Add(System.Windows.Forms.Cursor.Current);
            System.Windows.Forms.Cursor.Current = NewCursor;
        }

        public static void ResetCursor()
        {
            // Restores the most recently saved cursor, or the default cursor when nothing is
            // saved.
            if (CursorHistory.Count > 0) {
                System.Windows.Forms.Cursor.Current = (Cursor)CursorHistory[CursorHistory.Count - 1];
                CursorHistory.RemoveAt(CursorHistory.Count - 1);
            } else {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        public static bool IsNullOrEmptyString(object value) {
            return string.IsNullOrEmpty(ToString(value));
        }

        /// <summary>
        /// This and the To* converters below use Convert and return a default instead of throwing
        /// when conversion fails: an empty string, 0, false or DateTime.MinValue. Convert.ToString
        /// of null also gives an empty string.
        /// </summary>
        public static string ToString(object value)
        {
            string s = string.Empty;
            try
            {
                s = Convert.ToString(value);
            }
            catch { }
            return s;
        }

        public static int ToInt(object value)
        {
            int i = 0;
            try
            {
                i = Convert.ToInt32(value);
            }
            catch { }
            return i;
        }
        public static DateTime ToDateTime(object value) {
            DateTime d = DateTime.MinValue;
            try {
                d = Convert.ToDateTime(value);
            } catch { }
            return d;
        }

        public static Int64 ToInt64(object value)
        {
            Int64 i = 0;
            try
            {
            i = Convert.ToInt64(value); 
            }
            catch { }
            return i;
        }

        public static Double ToDouble(object value)
        {
            Double D = 0;
            try
            {
                D = Convert.ToDouble(value);
            }
            catch { }
            return D;
        }

        public static bool ToBoolean(object value)
        {
            bool T = false;
            try {
                T = Convert.ToBoolean(value);
            } catch { }
            return T;
        }

        public static bool IsNetworkConnected()
        {
            bool T = false;
            try
            {
                string strMyHostName = System.Net.Dns.GetHostName();
                System.Net.IPHostEntry iphe = System.Net.Dns.GetHostEntry(strMyHostName);
                string IPAddr = iphe.AddressList[0].ToString();
                
                T = IPAddr != (System.Net.IPAddress.Parse("127.0.0.1")).ToString();
            }
            catch { }
            return T;
        }

        public static void ShowException(Exception E)
        {
            MessageBox.Show(E.Message, ApplicationName + " : Errore",
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        public static bool ConfirmDialog(string Text)
        {
            return System.Windows.Forms.MessageBox.Show(
                Text,
                cl_Utils.ApplicationName, 
                MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        public static void InformationDialog(string Text)
        {
            MessageBox.Show(Text,  ApplicationName, 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        public static int GetUniqueID() {
            int R=0;
            // TotalMilliseconds since midnight is at most 86,400,000, so times 10 it still fits
            // an int and grows steadily with time.
            double N = System.DateTime.Now.Subtract(System.DateTime.Today).TotalMilliseconds;
            // The cast applies to N before the multiplication, and the day of week (0 to 6) fills
            // the last digit. One second after midnight on a Wednesday gives 1000 * 10 + 3 =
            // 10003.
            R = (int)N * 10 + cl_Utils.ToInt( DateTime.Today.DayOfWeek);
            return R;
        }

        public static string PathTerminate(string aPath)
        {
            // Null becomes a lone backslash, and a path already ending in a backslash is returned
            // as is.
            if (aPath == null) aPath = String.Empty;
            if (!aPath.EndsWith("\\"))
                aPath = aPath + "\\";

            return (aPath);
        }

        public static string ExtractFileNameOnly(string FileName) {

            // Extract the FileName
            string Result = cl_Utils.ExtractFileName(FileName);
            // Remove the extension
            string Ext = ExtractFileExtension(Result);
            // Strips the extension reported by FileInfo, so C:\data\report.txt gives report.
            Result=Result.Substring(0,Result.Length - Ext.Length);
            return Result;
        }

        public static string ExtractFileName(string FileName) {
            FileInfo F = new FileInfo(FileName);
            return F.Name;
        }

        public static string ExtractFileExtension(string FileName) {
            FileInfo F = new FileInfo(FileName);
            return F.Extension;
        }

        public static string ExtractFilePath(string FileName) {
            FileInfo F = new FileInfo(FileName);
            // Returns the file's directory with a trailing backslash, so C:\data\report.txt gives
            // C:\data\.
            return PathTerminate(F.DirectoryName);
        }

        /// <summary>
        /// Splits on backslashes and creates each level from the root down, so C:\a\b creates C:\a\
        /// and then C:\a\b\. Creation errors are ignored, and the result is whether the final path
        /// exists. A name without any backslash returns false without creating anything.
        /// </summary>
        public static bool CreateDirTree(string DirName) {
            bool Result = false;

            // devide in tokens...
            string[] Tokens = DirName.Split('\\');
            if (Tokens.Length > 1) {
                // Always checks for root Dir...
                string Path = cl_Utils.PathTerminate(Tokens[0]);
                for (int I = 1; I < Tokens.Length - 1; I++) {
                    if (!Directory.Exists(Path)) break;
                    Path = cl_Utils.PathTerminate(Path + Tokens[I]);
                    try {
                        Directory.CreateDirectory(Path);
                    } catch { }
                }

                Path = cl_Utils.PathTerminate(Path + Tokens[Tokens.Length-1]);
                try {
                    Directory.CreateDirectory(Path);
                } catch { }

                Result = System.IO.Directory.Exists(Path);
            }

            return Result;
        }

        public static bool StrTextCompare(string String1, string String2)
        {
            return StrTextCompare(String1, String2, true);
        }
        /// <summary>
        /// Null and empty compare equal because both pass through ToString; the ignore-case branch
        /// compares upper-cased copies.
        /// </summary>
        public static bool StrTextCompare(string String1, string String2, bool IgnoreCase)
        {
            if (IgnoreCase) {
                return cl_Utils.ToString(String1).ToUpper() == cl_Utils.ToString(String2).ToUpper();
            } else {
                return cl_Utils.ToString(String1) == cl_Utils.ToString(String2);
            }
        }

 

        /// <summary>
        /// Returns true only when CreateMutex, named after ApplicationName, returns a non-zero
        /// handle and the last Win32 error is 183. The code treats that code as another instance
        /// already holding the name.
        /// </summary>
        public static bool IsAppInstanceRunning()
        {
            bool T= false;
            IntPtr H = cl_CoreDLL.CreateMutex(IntPtr.Zero, true, ApplicationName );

            if (H != IntPtr.Zero)
            {
                int nError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                if (nError == 183)
                    T = true;
            }

            return T;

        }


        /// <summary>
        /// On Windows CE, the string returned for system parameter 257u selects Standard or
        /// Professional. If neither matches, an OS major version of 5 gives ProfessionalW, and any
        /// other platform stays Unknown.
        /// </summary>
        public static Tcl_MobilePlatformType GetMobilePlatform()
        {
            Tcl_MobilePlatformType R = Tcl_MobilePlatformType.Unknown;
            if (Environment.OSVersion.Platform == System.PlatformID.WinCE) {
                String Platform = cl_CoreDLL.cl_GetSystemParameter(257u);
                if (Platform == "SmartPhone") R = Tcl_MobilePlatformType.Standard;
                if (Platform == "PocketPC") R = Tcl_MobilePlatformType.Professional;

                if (R == Tcl_MobilePlatformType.Unknown) {
                    // Check Win32 specifics...
                    if (Environment.OSVersion.Version.Major == 5) R = Tcl_MobilePlatformType.ProfessionalW;
                }
            }

            return R;
        }
        
        /// <summary>
        /// Rethrows only user aborts, as a new Tcl_UserAbortException with the same message. Other
        /// exceptions return normally so the caller can go on handling them.
        /// </summary>
        public static void CheckUserAbortEx(Exception e)
        {
            if (e is Tcl_UserAbortException)
            {
                throw new Tcl_UserAbortException(e.Message);
            }
        }
    }

    public class Tcl_UserAbortException : System.Exception {
       public Tcl_UserAbortException() : this("Operazione annullata dall'utente.") { }
       public Tcl_UserAbortException(string Message) : base(Message) {
       }
    }

    #region Progress

    /// <summary>
    /// A single shared instance whose users are counted by Create and Free; cancellation is a flag
    /// checked on every progress report.
    /// </summary>
    public class Tcl_ProgressInterface
    {
        static Tcl_ProgressInterface _Instance = null;
        static int _InstanceCount = 0;
        private object _ProgressObject = null;
        private Tcl_ProgressEvent _ProgressEvent = null;
        private bool _CancelRequest = false;

        public bool AllowCancel= false;

        public string Caption;
        public string Description;
        public string Details;

        private Tcl_ProgressInterface()             
        {
            AllowCancel = true;
        }

        /// <summary>
        /// Records the sender and throws Tcl_UserAbortException if cancel was requested. Otherwise
        /// it forwards the report, with this interface as sender, to the handler stored by the
        /// first Create.
        /// </summary>
        public void evOnProgress(object sender, long Progress, long Total)
        {
            _ProgressObject = sender;
            CheckCancelRequest();
            if (_ProgressEvent != null)
                _ProgressEvent(this, Progress, Total);
        }

        protected void CheckCancelRequest()
        {
            if (CancelRequest) {
                // Throw Abort
                throw new Tcl_UserAbortException();
            }
        }

        public void Cancel()
        {
            this.CancelRequest = true;
        }

        /// <summary>
        /// Sets the cancel flag and throws at once. When AllowCancel is false the flag stays unset
        /// and nothing is thrown.
        /// </summary>
        public void Abort()
        {
            this.Cancel();
            this.CheckCancelRequest();
        }

        public bool CancelRequest
        {
            get {
                return _CancelRequest;
            }
            set {
                // Writes are ignored while AllowCancel is false, so Cancel then has no effect.
                if (AllowCancel) _CancelRequest = value;
            }
        }

        public object ProgressObject
        {
            get {
                return _ProgressObject;
            }
        }

        public int InterfaceCount
        {
            get {
                return _InstanceCount;
            }
        }

        /// <summary>
        /// Returns the existing instance when there is one, so evProgress is kept only from the
        /// first caller until every Create has been balanced by Free. Each call increments the
        /// count.
        /// </summary>
        public static Tcl_ProgressInterface Create(Tcl_ProgressEvent evProgress)
        {
            if (_Instance == null) {
                _Instance = new Tcl_ProgressInterface();
                _Instance._ProgressEvent = evProgress;
            }
            _InstanceCount++;
            return _Instance;
        }

        /// <summary>
        /// When the count reaches zero the instance is dropped, and the next Create starts fresh
        /// with a cleared cancel flag and a new handler.
        /// </summary>
        public void Free()
        {
            _InstanceCount--;
            if (_InstanceCount == 0) {
                _Instance = null;
            }
        }
    }

    public abstract class Tcl_Progress : IDisposable
    {
        private Tcl_ProgressInterface _ProgressInterface = null;
        public virtual void evOnProgress(Object sender, long Current, long Total)
        {
        }


        /// <summary>
        /// Registers this object's evOnProgress with the shared interface; Dispose releases that
        /// registration.
        /// </summary>
        public Tcl_Progress()
        {
            _ProgressInterface = Tcl_ProgressInterface.Create(new Tcl_ProgressEvent(this.evOnProgress));

        }

        public virtual void Dispose()
        {
            _ProgressInterface.Free();
        }

        public Tcl_ProgressInterface ProgressInt
        {
            get {
                return _ProgressInterface;
            }
        }
    }

    public class Tcl_FileStream : FileStream {
		public Tcl_ProgressEvent onProgress = null;
		
        public Tcl_FileStream(string path, FileMode mode) : base(path,mode){}

		/// <summary>
		/// After each read or write, the stream reports its new position against its length, for
		/// example 4096 of 10000 bytes.
		/// </summary>
		public override int Read(byte[] array, int offset, int count) {
			int R = base.Read (array, offset, count);
			if (onProgress != null) 
				onProgress (this, base.Position, base.Length);
			return R;
		}

		public override void Write(byte[] array, int offset, int count) {
			base.Write (array, offset, count);
			if (onProgress != null)
				onProgress (this, base.Position, base.Length);
		}
	}

    public class Tcl_ProgressDialogWnd : Tcl_Window
    {
        private System.Windows.Forms.MainMenu MainMenu;
        private System.Windows.Forms.ProgressBar Progress_Bar;

        private System.Windows.Forms.Label fDescription;

        private System.Windows.Forms.Label fDetails;
        private System.Windows.Forms.MenuItem mnuAnnulla;

        int Perc; //** Percentuale di operazione già completata.. 
        bool AbortRequest = false;

        // Required designer variable.
        private System.ComponentModel.Container components = null;

        public Tcl_ProgressDialogWnd()
        {

            this.InitializeComponent();
            fDetails.Text = "";
        }

        /// <summary>
        /// A pending menu abort is handled first: ProgressInt.Abort throws Tcl_UserAbortException
        /// into the running operation. Perc is Current*100/Total, so 250 of 1000 gives 25 and the
        /// suffix " ( 25 % Completato ) ". A Total of 0 or a result of 0 percent shows no suffix.
        /// </summary>
        public void evOnProgress(Tcl_ProgressInterface ProgressInt, long Current, long Total)
        {

            if (AbortRequest) ProgressInt.Abort();

            string St = "";

            Perc = 0;
            if (Total != 0) {
                Perc = (int)(Current * 100L / Total);
            }

            if (Perc > 0) {
                St = " ( " + Perc.ToString() + " % Completato ) ";
            }

            fDescription.Text = ProgressInt.Description + St;

            fDetails.Text = ProgressInt.Details;

            // Progress Bar..
            Progress_Bar.Maximum = (int)Total;
            Progress_Bar.Value = (int)Current;

            this.Refresh();

            // DoEvents lets the window repaint and the Annulla click run while the caller's long
            // operation keeps the thread busy.
            Application.DoEvents();
        }

        private void evClick(System.Object sender, System.EventArgs e)
        {
            //  .. Check user abort
            if (sender == mnuAnnulla) {
                // Only sets the flag once the user confirms; the abort takes effect at the next
                // progress report.
                if (cl_Utils.ConfirmDialog("Interrompere l'operazione corrente?")) {
                    this.AbortRequest = true;
                }
            }
        }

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

        #region Windows Form Designer generated code
        /// <summary>
        /// Lays out the description label, details label and progress bar, and wires the Annulla
        /// menu item to evClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.Progress_Bar = new System.Windows.Forms.ProgressBar();
            this.fDescription = new System.Windows.Forms.Label();
            this.fDetails = new System.Windows.Forms.Label();
            this.mnuAnnulla = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.Add(this.mnuAnnulla);
            this.Progress_Bar.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.Progress_Bar.Location = new System.Drawing.Point(4, 103);
            this.Progress_Bar.Name = "Progress_Bar";
            this.Progress_Bar.Size = new System.Drawing.Size(313, 30);
   
            this.fDescription.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.fDescription.Location = new System.Drawing.Point(4, 4);
            this.fDescription.Name = "fDescription";
            this.fDescription.Size = new System.Drawing.Size(313, 47);
            this.fDescription.Text = "Attendere il completamento dell\'operazione...";
            // 
            // fDetails
            // 
            this.fDetails.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.fDetails.Font = new System.Drawing.Font("Segoe Condensed", 10F, System.Drawing.FontStyle.Regular);
            this.fDetails.Location = new System.Drawing.Point(4, 51);
            this.fDetails.Name = "fDetails";
            this.fDetails.Size = new System.Drawing.Size(313, 45);
            this.fDetails.Text = "Details*";
            // 
            // mnuAnnulla
            // 
            this.mnuAnnulla.Text = "Annulla";
            this.mnuAnnulla.Click += new System.EventHandler(evClick);
            // 
            // Tcl_ProgressDialogWnd
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 186);
            this.Controls.Add(this.fDetails);
            this.Controls.Add(this.fDescription);
            this.Controls.Add(this.Progress_Bar);
            this.Menu = this.MainMenu;
            this.Name = "Tcl_ProgressDialogWnd";
            this.Text = "Attendere...";
            this.ResumeLayout(false);
        }
        #endregion
    }

    public class Tcl_ProgressDialog : Tcl_Progress
    {
        private Tcl_ProgressDialogWnd _Dlg = null;

        /// <summary>
        /// The base constructor has already registered with the interface, so a count of 1 means
        /// this is the outermost progress and it owns the window. Nested progresses show nothing.
        /// </summary>
        public Tcl_ProgressDialog()
        {
            // Only if more than one progress is in, don't update progress bar
            if (ProgressInt.InterfaceCount == 1) {
                _Dlg = new Tcl_ProgressDialogWnd();
                _Dlg.Show();
                _Dlg.Refresh();
            }
        }

        /// <summary>
        /// When only this progress is registered, the window is disposed before Free lowers the
        /// count.
        /// </summary>
        public override void Dispose()
        {
            // Only if more than one progress is in, don't update progress bar
            if (ProgressInt.InterfaceCount == 1) {
                _Dlg.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// Callbacks reach only the first registrant's handler, which for an outermost
        /// Tcl_ProgressDialog is the one that created _Dlg.
        /// </summary>
        public override void evOnProgress(Object sender, long Current, long Total)
        {
            _Dlg.evOnProgress(this.ProgressInt, Current, Total);
        }
    }
    #endregion

    #endregion
}
