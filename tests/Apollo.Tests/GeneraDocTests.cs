/*
 * Drives the barcode reader window through document generation (GeneraDoc) against the demo
 * database. Each test scans codes, queues answers for the dialogs that generation opens, and then
 * checks the saved rows in DOCUMENTI, MOVIMENTI, MOVIMENTI_SCATOLE and ART_BARCODE. Start options
 * set through Demo.StartDemo decide which questions are asked, for example a preset causale for
 * the DDT. Readings are cleared, or emptied by a successful generation, before Close so that
 * closing does not stop on the prompt about a non-empty list.
 */
using System.Data;
using Apollo;
using Xunit;

namespace Apollo.Tests
{
    public class GeneraDocTests
    {
        /// <summary>
        /// The DDT module flag has to be set before the window is built, because ReaderTests.Open
        /// only turns on the barcode module.
        /// </summary>
        private static TAppBarCodeReader OpenWithDocuments()
        {
            AppModules.DDT = true;
            return ReaderTests.Open();
        }

        /// <summary>
        /// Returns the current row count of a table so a test can compare counts taken before and
        /// after generation; it is only called with fixed table names.
        /// </summary>
        private static int Count(string Table)
        {
            return Dataset.CommonLib.cl_Utils.ToInt(Demo.Scalar("SELECT COUNT(*) FROM " + Table));
        }

        [Fact]
        public void GeneratesADDTFromAnOrderItsReadingsAndABox()
        {
            // With the causale preset to VEN, only the final confirmation is answered, so Texts[0]
            // holds the completion message.
            Demo.StartDemo("OptCausaleDDT", "VEN");
            using (TAppBarCodeReader R = OpenWithDocuments())
            {
                ReaderTests.Scan(R, "ORD?12");
                ReaderTests.Scan(R, "8001");
                ReaderTests.Scan(R, "8001");
                ReaderTests.Scan(R, "SC000001");
                var Texts = Demo.Answer(Demo.OK);
                Demo.Call(R, "GeneraDoc", TTipoDoc.DDT);
                Assert.Contains("DDT n.3 generato", Texts[0]);
                // A successful generation empties the reading list, so Close needs no answer.
                Assert.Empty(ReaderTests.Rows(R).Rows);
                R.Close();
            }
            Assert.Equal("VEN C002", Demo.Scalar("SELECT COD_CAUSALE || ' ' || COD_NOME_D FROM DOCUMENTI WHERE ID = (SELECT MAX(ID) FROM DOCUMENTI)"));
            // The two plain scans of 8001 are summed into one ART001 line: 1 + 1 = 2.
            Assert.Equal(2.0, Demo.Scalar("SELECT QUANTITA FROM MOVIMENTI WHERE IDDOCUMENTO = (SELECT MAX(ID) FROM DOCUMENTI) AND COD_ART = 'ART001'"));
            Assert.Equal(25.5, Demo.Scalar("SELECT QUANTITA FROM MOVIMENTI WHERE IDDOCUMENTO = (SELECT MAX(ID) FROM DOCUMENTI) AND COD_ART = 'ART003'"));
            // The box row records all 3 packs and 'N' in SCARICA_SCATOLA.
            Assert.Equal("SC000001 3 N", Demo.Scalar("SELECT S.BARCODE || ' ' || S.N_CONFEZIONI || ' ' || S.SCARICA_SCATOLA FROM MOVIMENTI_SCATOLE S JOIN MOVIMENTI M ON M.ID = S.IDMOVIMENTO WHERE M.IDDOCUMENTO = (SELECT MAX(ID) FROM DOCUMENTI)"));
            // The box is used up: its residue drops from 25.5 to 0 and its pack count to 0.
            Assert.Equal(0.0, Demo.Scalar("SELECT Q_RESIDUA FROM ART_BARCODE WHERE BARCODE = 'SC000001'"));
            Assert.Equal(0, Demo.Scalar("SELECT N_CONF_RESIDUE FROM ART_BARCODE WHERE BARCODE = 'SC000001'"));
            Assert.Equal(3.0, Demo.Scalar("SELECT Q_RESIDUA FROM MOVIMENTI WHERE ID = 1005"));
        }

        [Fact]
        public void AsksCausaleAndCustomerWhenNotPreset()
        {
            Demo.StartDemo();
            using (TAppBarCodeReader R = OpenWithDocuments())
            {
                ReaderTests.Scan(R, "8003");
                // Answers are given in the order the dialogs open: causale, customer, destination
                // by ID, then the completion message, which is why the message lands in Texts[3].
                var Texts = Demo.Answer(Demo.Pick("CODICE", "VEN"), Demo.Pick("CODICE", "C001"), Demo.Pick("ID", 1), Demo.OK);
                Demo.Call(R, "GeneraDoc", TTipoDoc.DDT);
                Assert.StartsWith("Seleziona Causale", Texts[0]);
                Assert.StartsWith("Seleziona Cliente", Texts[1]);
                Assert.Contains("DDT n.3 generato", Texts[3]);
                R.Close();
            }
            Assert.Equal("C001 1", Demo.Scalar("SELECT COD_NOME_D || ' ' || IDDESTINAZIONE FROM DOCUMENTI WHERE ID = (SELECT MAX(ID) FROM DOCUMENTI)"));
        }

        [Fact]
        public void CancellingTheCausaleWritesNothingAndKeepsTheList()
        {
            Demo.StartDemo();
            int Documents = Count("DOCUMENTI");
            using (TAppBarCodeReader R = OpenWithDocuments())
            {
                ReaderTests.Scan(R, "8001");
                // Cancelling the first question (the causale) stops generation before anything is
                // written.
                Demo.Answer(Demo.Cancel);
                Demo.Call(R, "GeneraDoc", TTipoDoc.DDT);
                Assert.Single(ReaderTests.Rows(R).Rows);
                // The reading is still in the list, so it is cleared here; otherwise Close would
                // ask about a non-empty list.
                ReaderTests.Rows(R).Clear();
                R.Close();
            }
            Assert.Equal(Documents, Count("DOCUMENTI"));
        }

        [Fact]
        public void AGroupedRowKeepsThePacksOfItsBoxes()
        {
            Demo.StartDemo("OptCausaleDDT", "VEN");
            // A second box of ART003, same colour and lot, holding 5 in 1 pack, so that both boxes
            // can merge into one line.
            Demo.Scalar("INSERT INTO ART_BARCODE (BARCODE, TIPO, COD_ART, COLORE, PARTITA, NUMERO_SCATOLA, Q_RESIDUA, N_CONF_RESIDUE) VALUES (@P0, 3, 'ART003', 'NERO', 'L10', 9, 5, 1)", "SC000009");
            using (TAppBarCodeReader R = OpenWithDocuments())
            {
                ReaderTests.Scan(R, "ORD?12");
                ReaderTests.Scan(R, "SC000001");
                ReaderTests.Scan(R, "SC000009");
                object Packs = null;
                // CONFEZIONI is read while the final dialog is open, before generation clears the
                // list: 3 packs from SC000001 plus 1 from SC000009 gives 4.
                Demo.Answer(F => { Packs = ReaderTests.Rows(R).Rows[0]["CONFEZIONI"]; Demo.OK(F); });
                Demo.Call(R, "GeneraDoc", TTipoDoc.DDT);
                Assert.Equal(4, Packs);
                R.Close();
            }
            Assert.Equal(1L, Demo.Scalar("SELECT COUNT(*) FROM MOVIMENTI WHERE IDDOCUMENTO = (SELECT MAX(ID) FROM DOCUMENTI)"));
            // The single movement carries both boxes: 25.5 + 5 = 30.5, with one MOVIMENTI_SCATOLE
            // row per box (3 and 1 packs).
            Assert.Equal(30.5, Demo.Scalar("SELECT QUANTITA FROM MOVIMENTI WHERE IDDOCUMENTO = (SELECT MAX(ID) FROM DOCUMENTI)"));
            Assert.Equal("3,1", Demo.Scalar("SELECT LIST(S.N_CONFEZIONI) FROM MOVIMENTI_SCATOLE S JOIN MOVIMENTI M ON M.ID = S.IDMOVIMENTO WHERE M.IDDOCUMENTO = (SELECT MAX(ID) FROM DOCUMENTI)"));
        }

        [Fact]
        public void OrderLinesResidueDropsButNotBelowZero()
        {
            Demo.StartDemo("OptCausaleDDT", "VEN");
            using (TAppBarCodeReader R = OpenWithDocuments())
            {
                ReaderTests.Scan(R, "ORD?10");
                ReaderTests.Scan(R, "40*8001");
                ReaderTests.Scan(R, "8002");
                Demo.Answer(Demo.OK);
                Demo.Call(R, "GeneraDoc", TTipoDoc.DDT);
                R.Close();
            }
            Assert.Equal(0.0, Demo.Scalar("SELECT Q_RESIDUA FROM MOVIMENTI WHERE ID = 1001"));
            Assert.Equal(12.0, Demo.Scalar("SELECT Q_RESIDUA FROM MOVIMENTI WHERE ID = 1002"));
        }
    }
}
