/*
 * Extends the frame select with a Firebird fallback: when the base class cannot fill the display
 * field, the key is looked up with LookUpSQL and the result is written into the target TextBox.
 * The fallback runs only if LookUpSQL is set, the current database utility is the Firebird one,
 * the target is a TextBox and the key is not empty.
 */
using System;
using System.Windows.Forms;
using Dataset.CommonLib;

namespace Dataset.CommonLib.Data.Firebird
{
    class Tcl_IBFrameSelect : Tcl_FrameSelect
    {
        public string LookUpSQL = null;    

        public Tcl_IBFrameSelect(Control targetControl, Tcl_RecordSelectWindow selectWnd)
            : base(targetControl, selectWnd)
        {
        }

        protected override bool UpdateDisplayField()
        {
            bool Result = base.UpdateDisplayField();
            if (!Result && !String.IsNullOrEmpty(LookUpSQL) && cl_DBUtilsDM.Current is Tcl_IBUtilsDM)
            {
                if (TargetControl is TextBox)
                {
                    TextBox T = TargetControl as TextBox;
                    if (!cl_Utils.IsNullOrEmptyString(KeyValue))
                    {
                        // Each lookup opens its own connection and transaction, and both are
                        // disposed when it ends.
                        using (FirebirdSql.Data.FirebirdClient.FbConnection Cn = (cl_DBUtilsDM.Current as Tcl_IBUtilsDM).NewConnection(true))
                        {
                            using (FirebirdSql.Data.FirebirdClient.FbTransaction Tr = (cl_DBUtilsDM.Current as Tcl_IBUtilsDM).NewTransaction(Cn))
                            {
                                string KeyStr = cl_Utils.ToString(KeyValue);
                                // Single quotes are doubled so that the key fits inside a quoted
                                // SQL literal; for example, AB'C becomes AB''C.
                                if (KeyStr != null) KeyStr = KeyStr.Replace("'", "''");
                                object TmpObj = cl_IBUtils.ExecuteIBScalar(LookUpSQL.Replace("@Key", KeyStr), Tr);
                                // A null or empty result leaves the text box untouched and Result
                                // false.
                                if (!cl_Utils.IsNullOrEmptyString(TmpObj))
                                {
                                    T.Text = cl_Utils.ToString(TmpObj); Result = true;
                                }
                            }
                        }
                    }
                }
            }
            return Result;
        }
    }
}
