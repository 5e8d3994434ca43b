/*
 * Static Firebird helpers. The format methods write dates and numbers as culture-independent SQL
 * literal text. The execute methods run SQL through a caller's transaction, returning a table, a
 * scalar (with typed conversions through cl_Utils) or an affected-row count. Each execute method
 * builds its command on the transaction's own connection, so the caller owns both the connection
 * and the transaction, and commits. GenID advances a named generator by one and returns the new
 * value.
 */
using System;
using System.Windows.Forms;
using System.Data;
using FirebirdSql.Data.FirebirdClient;

namespace Dataset.CommonLib.Data.Firebird
{
    public static class cl_IBUtils
    {
        private const int IBERR_NOTNULL = 335544347;

        private const int IBERR_CHECK = 335544558;

        private const int IBERR_FOREIGN = 335544466;

        private const int IBERR_PRIMARY = 335544665;

        private const int IBERR_LOCK = 335544345;
        //LOCK-CONFLICT
        public static string DateToSQL(DateTime Value)
        {
            string D = Value.Day.ToString().PadLeft(2, '0');
            string M = Value.Month.ToString().PadLeft(2, '0');
            string Y = Value.Year.ToString();
            // Month comes first: day 5 of month 3 in year Y gives "03/05/Y".
            string DateStr = M + "/" + D + "/" + Y;
            return DateStr;
        }

        public static string DateTimeToSQL(DateTime Value)
        {
            string D = Value.Day.ToString().PadLeft(2, '0');
            string M = Value.Month.ToString().PadLeft(2, '0');
            string Y = Value.Year.ToString();
            string H = Value.Hour.ToString().PadLeft(2, '0');
            string Mi = Value.Minute.ToString().PadLeft(2, '0');
            string S = Value.Second.ToString().PadLeft(2, '0');
            string Z = Value.Millisecond.ToString().PadLeft(3, '0');
            // Same month-first order, with the time appended and milliseconds padded to three
            // digits. For example, 9:07:03.045 gives "09:07:03.045".
            string DateTimeStr = M + "/" + D + "/" + Y + " " + H + ":" + Mi + ":" + S + "." + Z;
            return DateTimeStr;
        }

        public static string FloatToSQL(double Value)
        {
            // Fixing a dot as the decimal separator and using no group separator makes 1234.5
            // render as "1234.5" whatever the device culture.
            System.Globalization.NumberFormatInfo F = new System.Globalization.NumberFormatInfo();
            F.NumberDecimalSeparator = ".";
            F.NumberGroupSeparator = "";
            return System.Convert.ToString(Value, F);
        }

        public static DataTable ExecuteIBQuery(string ASQL, FbTransaction Trans)
        {
            DataTable Result = new DataTable();
            using (FbCommand Cmd = new FbCommand(ASQL, Trans.Connection, Trans))
            {
                using (FbDataAdapter Da = new FbDataAdapter(Cmd))
                {
                    // Fill adds the result columns even when no rows come back, so an empty result
                    // is a table with columns and no rows.
                    Da.Fill(Result);
                }
            }
            return Result;
        }

        public static object ExecuteIBScalar(string ASQL, FbTransaction Trans)
        {
            using (FbCommand Cmd = new FbCommand(ASQL, Trans.Connection, Trans))
            {
                // Returns the first column of the first row, or null when the query yields no
                // rows.
                return Cmd.ExecuteScalar();
            }
        }

        public static long ExecuteIBScalar_Int64(string ASQL, FbTransaction Trans)
        {
            // The typed variants pass whatever ExecuteIBScalar returns, null included, through the
            // matching cl_Utils converter.
            return cl_Utils.ToInt64(ExecuteIBScalar(ASQL, Trans));
        }

        public static int ExecuteIBScalar_Int(string ASQL, FbTransaction Trans)
        {
            return cl_Utils.ToInt(ExecuteIBScalar(ASQL, Trans));
        }

        public static string ExecuteIBScalar_Str(string ASQL, FbTransaction Trans)
        {
            return cl_Utils.ToString(ExecuteIBScalar(ASQL, Trans));
        }

        public static double ExecuteIBScalar_Double(string ASQL, FbTransaction Trans)
        {
            return cl_Utils.ToDouble(ExecuteIBScalar(ASQL, Trans));
        }

        public static DateTime ExecuteIBScalar_Date(string ASQL, FbTransaction Trans)
        {
            return cl_Utils.ToDateTime(ExecuteIBScalar(ASQL, Trans));
        }

        public static int ExecuteIBSQL(string ASQL, FbTransaction Trans)
        {
            using (FbCommand Cmd = new FbCommand(ASQL, Trans.Connection, Trans))
            {
                // Returns the number of rows affected.
                return Cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Usare solo nel caso di inserimenti o update di un unica tabella (viene usato il generatore *_ID).
        /// GeneratorName rappresenta il valore di default del generatore (Nome_Tabella + _ID) .
        /// Viene restituito il nuovo valore ottenuto dal generatore (principio sia SELECT GEN_ID WITHIN TRANSACTION).
        /// Attenzione se si usano altre transazioni durante questo metodo, potrebbe tornare un ID non corretto.
        /// </summary>
        public static long GenID(string GeneratorName, FbTransaction Tran)
        {
            // RDB$DATABASE always holds exactly one row, so the query yields a single value. In
            // Firebird, a generator increment is not undone by rolling back the transaction.
            return ExecuteIBScalar_Int64("SELECT GEN_ID(" + GeneratorName + ",1) FROM RDB$DATABASE", Tran);
        }
    }
}
