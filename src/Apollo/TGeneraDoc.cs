/*
 * Turns the reader's article rows into one stored document. Genera first settles the causale, the
 * two names, the destination and, for a provisional DDT, the commessa. Each comes from the options
 * or the constructor when set, otherwise from a picker; a cancelled pick ends the call with false.
 * It then writes the document, one article line per row and one box line per box, all in a single
 * transaction that is rolled back on any error. Only after the commit can PrintDoc queue the
 * document, in a transaction of its own. The pickers are kept in fields so Dispose can release
 * them.
 */
using System;
using System.Data;
using Dataset.CommonLib;
using FirebirdSql.Data.FirebirdClient;

namespace Apollo
{
    /// <summary>
    /// Generates a document of the given type from the barcode reader's rows: asks what the options
    /// leave open (causale, name, destination, commessa), then writes the document, its article
    /// lines and their box lines in one transaction.
    /// </summary>
    public class TGeneraDoc : IDisposable
    {
        /// <summary>
        /// The document type that Genera passes to INSERT_DOC. It also chooses which causale option
        /// applies and whether a commessa is required.
        /// </summary>
        private TTipoDoc TipoDoc;
        /// <summary>
        /// Rows need QUANTITA, COD_ART, COLORE, PARTITA and ID_RIGO_ORD. They may also hold a
        /// DataTable in DB_SCATOLE with the boxes read for that article.
        /// </summary>
        private DataTable Articoli;
        private string CodCommessa;
        /// <summary>
        /// May be empty. GetNome fills it from the picker, and from then on the same name serves
        /// every non-internal side.
        /// </summary>
        private string CodNome;
        /// <summary>
        /// Zero means no destination. Genera may fill it from a picker, and a zero is written as
        /// NULL.
        /// </summary>
        private int IDDestinazione;
        /// <summary>
        /// Created only when needed, kept so Dispose can release them. Each stays null if Genera
        /// never reached its picker.
        /// </summary>
        private TSelectCausali SelectCausali = null;
        private TSelectNomi SelectNomi = null;
        private TSelectDestinazioni SelectDestinazioni = null;
        private TSelectCommesse SelectCommesse = null;

        public TGeneraDoc(TTipoDoc TipoDoc, DataTable Articoli, string CodCommessa, string CodNome, int IDDestinazione)
        {
            this.TipoDoc = TipoDoc;
            this.Articoli = Articoli;
            this.CodCommessa = CodCommessa;
            this.CodNome = CodNome;
            this.IDDestinazione = IDDestinazione;
        }

        public void Dispose()
        {
            if (SelectCausali != null) SelectCausali.Dispose();
            if (SelectNomi != null) SelectNomi.Dispose();
            if (SelectDestinazioni != null) SelectDestinazioni.Dispose();
            if (SelectCommesse != null) SelectCommesse.Dispose();
        }

        /// <summary>
        /// Types with no option listed here, such as DDTProvvisorio, get "". Genera then asks for
        /// the causale with a picker. Invoices and credit notes share one option with their
        /// provisional forms.
        /// </summary>
        private string OptCausale()
        {
            string Causale = "";
            if (TipoDoc == TTipoDoc.DDT) Causale = Program.MainDM.OptCausaleDDT;
            if (TipoDoc == TTipoDoc.Mandato) Causale = Program.MainDM.OptCausaleMandato;
            if (TipoDoc == TTipoDoc.Fattura || TipoDoc == TTipoDoc.FatturaProvvisoria) Causale = Program.MainDM.OptCausaleFatt;
            if (TipoDoc == TTipoDoc.NC || TipoDoc == TTipoDoc.NCProvvisoria) Causale = Program.MainDM.OptCausaleNC;
            if (TipoDoc == TTipoDoc.OrdineAcquisto) Causale = Program.MainDM.OptCausaleOrdA;
            if (TipoDoc == TTipoDoc.OrdineVendita) Causale = Program.MainDM.OptCausaleOrdV;
            if (TipoDoc == TTipoDoc.Preventivo) Causale = Program.MainDM.OptCausalePrev;
            return Causale;
        }

        /// <summary>
        /// Runs SQL with its values passed as the parameters @P0, @P1, ... in order.
        /// </summary>
        private static object ExecSQL(FbTransaction TR, string SQL, params object[] Values)
        {
            // Binds each value by position, so the order of Values must match @P0, @P1 and so on
            // in the SQL. A null becomes DBNull, so ExecSQL can pass null for a missing order
            // line, destination or commessa. ExecuteScalar returns the first column of the first
            // row, which carries the ID from the INSERT_ procedures; for UPDATE statements the
            // result is ignored.
            using (FbCommand C = new FbCommand(SQL, TR.Connection, TR))
            {
                for (int i = 0; i < Values.Length; i++)
                    C.Parameters.AddWithValue("@P" + i.ToString(), Values[i] ?? DBNull.Value);
                return C.ExecuteScalar();
            }
        }

        /// <summary>
        /// A side the causale marks as not internal takes the name, asked when none was read.
        /// </summary>
        private string GetNome(string TipoNome)
        {
            // The company code is used without asking. Otherwise the name is asked only once:
            // after the first pick CodNome is set, so both sides get the same name. An empty
            // result tells Genera to stop.
            if (AppUtils.GetTipoNome(TipoNome) == TTipoNome.Internal) return AppConst.CODE_AZIENDA;
            if (String.IsNullOrEmpty(CodNome))
            {
                SelectNomi = new TSelectNomi(AppUtils.GetTipoNome(TipoNome));
                SelectNomi.ExecuteQueryOnSelect = true;
                CodNome = cl_Utils.ToString(SelectNomi.Select());
            }
            return CodNome;
        }

        /// <summary>
        /// Returns true only when the document was committed. It returns false when a choice was
        /// cancelled or an exception was shown. The print question comes after the connection is
        /// closed.
        /// </summary>
        public bool Genera()
        {
            int IDDoc;
            string Causale = OptCausale();
            if (String.IsNullOrEmpty(Causale))
            {
                SelectCausali = new TSelectCausali(AppUtils.GetTipoCausale(TipoDoc));
                SelectCausali.ExecuteQueryOnSelect = true;
                Causale = cl_Utils.ToString(SelectCausali.Select());
            }
            // No causale means nothing can be written, so no connection is opened.
            if (String.IsNullOrEmpty(Causale)) return false;

            try
            {
                string CodNomeO, CodNomeD;
                using (FbConnection CN = Program.MainDM.NewConnection(true))
                {
                    using (FbTransaction TR = Program.MainDM.NewTransaction(CN))
                    {
                        // When the causale code is not found, both stay "", and GetNome receives
                        // an empty type.
                        string ETipoNome = "", UTipoNome = "";
                        using (FbCommand C = new FbCommand("SELECT E_TIPONOME, U_TIPONOME FROM CAUSALI_MAG WHERE CODICE = @CODICE", CN, TR))
                        {
                            C.Parameters.AddWithValue("@CODICE", Causale);
                            using (FbDataReader DR = C.ExecuteReader())
                            {
                                if (DR.Read())
                                {
                                    ETipoNome = cl_Utils.ToString(DR["E_TIPONOME"]);
                                    UTipoNome = cl_Utils.ToString(DR["U_TIPONOME"]);
                                }
                            }
                        }
                        // The U_TIPONOME side gives the origin name and the E_TIPONOME side the
                        // destination name. Up to here only SELECTs have run, so returning false
                        // leaves nothing written.
                        CodNomeO = GetNome(UTipoNome);
                        if (String.IsNullOrEmpty(CodNomeO)) return false;
                        CodNomeD = GetNome(ETipoNome);
                        if (String.IsNullOrEmpty(CodNomeD)) return false;

                        // The destination picker is shown only when no destination was given and
                        // the name has at least one active destination. Otherwise IDDestinazione
                        // stays 0 and is stored as NULL.
                        if (IDDestinazione == 0 && !String.IsNullOrEmpty(CodNome) &&
                            cl_Utils.ToInt(ExecSQL(TR, "SELECT COUNT(*) FROM DESTINAZIONI WHERE COD_NOME = @P0 AND ATTIVO = 'S'", CodNome)) > 0)
                        {
                            SelectDestinazioni = new TSelectDestinazioni();
                            SelectDestinazioni.CodNome = CodNome;
                            SelectDestinazioni.ExecuteQueryOnSelect = true;
                            IDDestinazione = cl_Utils.ToInt(SelectDestinazioni.Select());
                        }

                        // Only a provisional DDT needs a commessa. Cancelling its picker ends the
                        // call before anything is inserted.
                        if (TipoDoc == TTipoDoc.DDTProvvisorio && String.IsNullOrEmpty(CodCommessa))
                        {
                            SelectCommesse = new TSelectCommesse();
                            SelectCommesse.CodNome = CodNome;
                            SelectCommesse.ExecuteQueryOnSelect = true;
                            CodCommessa = cl_Utils.ToString(SelectCommesse.Select());
                            if (String.IsNullOrEmpty(CodCommessa)) return false;
                        }

                        cl_Utils.SetCursor();
                        try
                        {
                            // Everything from here on shares TR. If any statement throws, the
                            // catch below rolls back the document together with all its lines.
                            IDDoc = cl_Utils.ToInt(ExecSQL(TR, "SELECT ID FROM INSERT_DOC(@P0, CURRENT_DATE, @P1, @P2, @P3)",
                                (int)TipoDoc, Causale, CodNomeO, CodNomeD));
                            ExecSQL(TR, "UPDATE DOCUMENTI SET IDDESTINAZIONE = @P0, COD_COMMESSA = @P1 WHERE ID = @P2",
                                IDDestinazione == 0 ? null : (object)IDDestinazione, String.IsNullOrEmpty(CodCommessa) ? null : CodCommessa, IDDoc);
                            foreach (DataRow R in Articoli.Rows)
                            {
                                // Rows with zero quantity write no line. Their boxes and their
                                // order line are skipped too.
                                Double Quantita = cl_Utils.ToDouble(R["QUANTITA"]);
                                if (Quantita == 0) continue;
                                DataTable Scatole = R["DB_SCATOLE"] as DataTable;
                                // The article line carries only the quantity not already held in
                                // boxes. For example, QUANTITA 10 with boxes of 4 and 3 gives an
                                // article line of 3, and the 7 goes on the two box lines.
                                Double QScatole = 0;
                                if (Scatole != null)
                                    foreach (DataRow S in Scatole.Rows) QScatole += cl_Utils.ToDouble(S["QUANTITA"]);
                                int IDRigoOrd = cl_Utils.ToInt(R["ID_RIGO_ORD"]);
                                int IDMov = cl_Utils.ToInt(ExecSQL(TR, "SELECT ID FROM INSERT_MOVIMENTO_ARTICOLO(@P0, @P1, @P2, @P3, @P4, @P5)",
                                    IDDoc, IDRigoOrd == 0 ? null : (object)IDRigoOrd, cl_Utils.ToString(R["COD_ART"]), Quantita - QScatole,
                                    cl_Utils.ToString(R["COLORE"]), cl_Utils.ToString(R["PARTITA"])));
                                if (Scatole != null)
                                {
                                    foreach (DataRow S in Scatole.Rows)
                                    {
                                        int IDScatola = cl_Utils.ToInt(ExecSQL(TR, "SELECT ID FROM INSERT_MOVIMENTO_SCATOLE(@P0, @P1, @P2, @P3)",
                                            IDMov, cl_Utils.ToString(S["BARCODE"]), cl_Utils.ToDouble(S["QUANTITA"]), cl_Utils.ToInt(S["CONFEZIONI"])));
                                        // The flag is set after the insert, on the row whose ID
                                        // the procedure returned.
                                        ExecSQL(TR, "UPDATE MOVIMENTI_SCATOLE SET SCARICA_SCATOLA = @P0 WHERE ID = @P1", cl_Utils.ToString(S["SCARICA_SCATOLA"]), IDScatola);
                                        // What leaves the company is taken from the box.
                                        if (CodNomeO == AppConst.CODE_AZIENDA)
                                            ExecSQL(TR, "UPDATE ART_BARCODE SET Q_RESIDUA = Q_RESIDUA - @P0, N_CONF_RESIDUE = N_CONF_RESIDUE - @P1 WHERE BARCODE = @P2",
                                                cl_Utils.ToDouble(S["QUANTITA"]), cl_Utils.ToInt(S["CONFEZIONI"]), cl_Utils.ToString(S["BARCODE"]));
                                    }
                                }
                                // The order line's residue drops by the whole quantity read,
                                // including the boxes, and is kept from going below zero. For
                                // example, a residue of 5 and a quantity of 8 give 0.
                                if (Program.MainDM.EnableEvasioneOrdV && IDRigoOrd > 0)
                                    ExecSQL(TR, "UPDATE MOVIMENTI SET Q_RESIDUA = MAXVALUE(Q_RESIDUA - @P0, 0) WHERE ID = @P1", Quantita, IDRigoOrd);
                            }
                            // An optional statement from the options runs inside the same
                            // transaction. It receives the new document as @ID, so it can change
                            // it before the commit.
                            if (!String.IsNullOrEmpty(Program.MainDM.BCodeGeneraDocOptSQL))
                            {
                                using (FbCommand C = new FbCommand(Program.MainDM.BCodeGeneraDocOptSQL, CN, TR))
                                {
                                    C.Parameters.AddWithValue("@ID", IDDoc);
                                    C.ExecuteNonQuery();
                                }
                            }
                            // Read before the commit because the number is shown in the message
                            // that follows it.
                            string Numero = cl_Utils.ToString(ExecSQL(TR, "SELECT NUMERO FROM DOCUMENTI WHERE ID = @P0", IDDoc));
                            TR.Commit();
                            cl_Utils.InformationDialog(AppUtils.GetDescrDoc(TipoDoc) + " n." + Numero + " generato");
                        }
                        catch
                        {
                            // Undoes the document and every line written so far. The rethrow takes
                            // the error to the outer catch, which shows it and returns false.
                            TR.Rollback();
                            throw;
                        }
                        finally
                        {
                            cl_Utils.ResetCursor();
                        }
                    }
                }

            }
            catch (Exception E)
            {
                cl_Utils.ShowException(E);
                return false;
            }
            // IDDoc is set here, because every path that did not assign it has already returned.
            if (Program.MainDM.EnablePrintDoc && cl_Utils.ConfirmDialog("Stampare il documento?")) PrintDoc(IDDoc);
            return true;
        }

        /// <summary>
        /// Queues the document for the print server, as the reader queues labels.
        /// </summary>
        private void PrintDoc(int IDDoc)
        {
            // The print row is committed on its own. A failure here is shown but leaves the
            // committed document as it is and does not change Genera's result.
            try
            {
                using (FbConnection CN = Program.MainDM.NewConnection(true))
                {
                    using (FbTransaction TR = Program.MainDM.NewTransaction(CN))
                    {
                        ExecSQL(TR, "INSERT INTO SERVICE_DOC_PRINT (ID, IDDOCUMENTO) VALUES (GEN_ID(SERVICE_DOC_PRINT, 1), @P0)", IDDoc);
                        TR.Commit();
                    }
                }
            }
            catch (Exception E)
            {
                cl_Utils.ShowException(E);
            }
        }
    }
}
