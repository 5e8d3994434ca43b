/*
 * Exercises the barcode reader window directly: scanning plain, counted ("3*"), box, order
 * ("ORD?") and supplier ("FOR?") codes into the dbArticoli table, and then editing, validating,
 * mapping, saving and labelling the readings. Open, Scan, Rows and Key are shared with
 * GeneraDocTests. They work the form through its private fields and handlers, reached with
 * Demo.Field and Demo.Call, and pump the message loop after each step. Dialogs opened by a call
 * are answered in advance with Demo.Answer. Every test empties the list before Close, because
 * closing a non-empty list stops at a question.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Apollo;
using Dataset.CommonLib;
using Xunit;

namespace Apollo.Tests
{
    public class ReaderTests
    {
        public static TAppBarCodeReader Open()
        {
            // The barcode module flag is set before the form is created. Callers that need another
            // module, such as GeneraDocTests for DDT, set it before calling.
            AppModules.BARCODE = true;
            TAppBarCodeReader R = new TAppBarCodeReader();
            R.Show();
            // Processes pending window messages so that the form has finished showing before the
            // first scan.
            Application.DoEvents();
            return R;
        }

        public static void Scan(Form W, string Code)
        {
            TextBox T = Demo.Field<TextBox>(W, "fBarcode");
            T.Text = Code;
            // Pressing Enter in the Bar-Code field is what commits a reading, so the handler is
            // called with Keys.Enter after the text is set.
            Demo.Call(W, "evKeyDown", T, new KeyEventArgs(Keys.Enter));
            Application.DoEvents();
        }

        public static DataTable Rows(TAppBarCodeReader R)
        {
            return Demo.Field<DataTable>(R, "dbArticoli");
        }

        /// <summary>An arrow key in the Bar-Code field, as the operator moves through the list.</summary>
        private static void Key(TAppBarCodeReader R, Keys K)
        {
            // OnKeyDown is called on the text box itself, so the arrow goes through the field's
            // own key handling rather than the form's Enter handler.
            Demo.Call(Demo.Field<TextBox>(R, "fBarcode"), "OnKeyDown", new KeyEventArgs(K));
            Application.DoEvents();
        }

        [Fact]
        public void ScansPlainPackageAndCountedCodes()
        {
            Demo.StartDemo();
            using (TAppBarCodeReader R = Open())
            {
                // an arrow key or a tap on the empty list leaves the grid to follow the scans
                Key(R, Keys.Up);
                Demo.Field<DataGrid>(R, "grArticoli").Focus();
                Demo.Field<TextBox>(R, "fBarcode").Focus();
                // A plain 8001 counts 1, a plain 8002 counts a package of 12, and "3*8003" counts
                // 3.
                Scan(R, "8001");
                Scan(R, "8002");
                Scan(R, "3*8003");
                DataTable T = Rows(R);
                Assert.Equal(3, T.Rows.Count);
                Assert.Equal("ART001", T.Rows[0]["COD_ART"]);
                Assert.Equal(1.0, T.Rows[0]["QUANTITA"]);
                Assert.Equal(12.0, T.Rows[1]["QUANTITA"]);
                Assert.Equal(3.0, T.Rows[2]["QUANTITA"]);
                // the reading just scanned is selected and the next scan still goes to the field
                Assert.Equal("ART003", R.CurrentRow["COD_ART"]);
                Assert.True(Demo.Field<TextBox>(R, "fBarcode").Focused);
                T.Clear();
                R.Close();
            }
        }

        private static bool Valid(TAppBarCodeReader R, int Row)
        {
            // IsValidArticolo takes the DataRow, so it can also be asked about a row that is not
            // yet in the table, as below.
            return (bool)Demo.Call(R, "IsValidArticolo", Rows(R).Rows[Row]);
        }

        private static void Select(TAppBarCodeReader R, int Row)
        {
            // Moving the grid's current row is how these tests select a reading before an action
            // that works on the selection.
            Demo.Field<DataGrid>(R, "grArticoli").CurrentRowIndex = Row;
        }

        [Fact]
        public void UnknownCodesAndRepeatedBoxesAreInvalid()
        {
            Demo.StartDemo();
            using (TAppBarCodeReader R = Open())
            {
                // An unknown code still becomes a row, with the "not found" description and the
                // counted quantity 3, but it is invalid.
                Scan(R, "3*XYZ");
                Scan(R, "SC000001");
                Scan(R, "SC000001");
                DataTable T = Rows(R);
                Assert.Equal("<Art.Non Trovato>", T.Rows[0]["DESCRIZIONE"]);
                Assert.Equal(3.0, T.Rows[0]["QUANTITA"]);
                Assert.False(Valid(R, 0));
                // A box reading takes the box's residue (25.5) and its pack count (3).
                Assert.Equal(25.5, T.Rows[1]["QUANTITA"]);
                Assert.Equal(3, T.Rows[1]["CONFEZIONI"]);
                Assert.True(Valid(R, 1));
                // The second scan of the same box is row 2, and it is invalid.
                Assert.False(Valid(R, 2));
                // a repeated box is already invalid before it joins the list, when the beeps sound
                DataRow Again = T.NewRow();
                Again.ItemArray = T.Rows[1].ItemArray;
                Assert.False((bool)Demo.Call(R, "IsValidArticolo", Again));
                // a box read with more than its residue is invalid too
                T.Rows[1]["QUANTITA"] = 30.0;
                Assert.False(Valid(R, 1));
                T.Clear();
                R.Close();
            }
        }

        [Fact]
        public void ChangesDeletesAndProposesTheLastQuantity()
        {
            Demo.StartDemo();
            using (TAppBarCodeReader R = Open())
            {
                Scan(R, "8001");
                Scan(R, "8002");
                Scan(R, "3*8003");
                // Up moves the selection from the last row (ART003) to row 1 (ART002), which
                // ChangeQuantita then edits to 7.
                Key(R, Keys.Up);
                DataTable T = Rows(R);
                Form Q = null;
                Demo.Answer(F => { Q = F; ((TAppBarcodeChangeQ)F).Quantita = 7; F.DialogResult = DialogResult.OK; });
                Demo.Call(R, "ChangeQuantita");
                Assert.Equal(7.0, T.Rows[1]["QUANTITA"]);
                // the dialog's pickers are released with it
                Assert.True(Demo.Field<Form>(Q, "lstSelectColore").IsDisposed);
                // With ProponiQuantita on, a new reading of 8001 takes the last quantity read (3,
                // from "3*8003") instead of 1.
                R.ProponiQuantita = true;
                Scan(R, "8001");
                Assert.Equal(3.0, T.Rows[3]["QUANTITA"]);
                Demo.Call(R, "DeleteCurrent");
                Assert.Equal(3, T.Rows.Count);
                Assert.Equal("ART003", T.Rows[2]["COD_ART"]);
                // the last reading deleted, the new last one is selected, deleted in turn and the
                // selection still follows
                Assert.Equal("ART003", R.CurrentRow["COD_ART"]);
                Demo.Call(R, "DeleteCurrent");
                Scan(R, "8003");
                Key(R, Keys.Up);
                Assert.Equal("ART002", R.CurrentRow["COD_ART"]);
                // Answering No to the close question keeps the window open, so the test clears the
                // list and closes again.
                var Texts = Demo.Answer(Demo.Button("No"));
                R.Close();
                Assert.Contains("La lista contiene alcuni articoli", Texts[0]);
                Assert.True(R.Visible);
                T.Clear();
                R.Close();
            }
        }

        /// <summary>A tap on a picker's list, then on its search field.</summary>
        private static void Tap(Form F)
        {
            Demo.Field<DataGrid>(F, "grLista").Focus();
            Demo.Field<TextBox>(F, "fCerca").Focus();
        }

        private static void Search(Form F, string Text)
        {
            Demo.Field<TextBox>(F, "fCerca").Text = Text;
            Demo.Call(F, "RefineQuery");
        }

        [Fact]
        public void AssociatesAnUnknownBarcode()
        {
            Demo.StartDemo();
            using (TAppBarCodeReader R = Open())
            {
                Scan(R, "9999");
                Select(R, 0);
                bool Refused = false;
                Demo.Answer(F =>
                {
                    // Searching for a code that matches nothing leaves the picker with an empty
                    // list.
                    Tap(F); Search(F, "NESSUNO"); Tap(F);
                    // OK on an empty list keeps the picker open
                    F.DialogResult = DialogResult.OK;
                    // The picker resets DialogResult to None when OK is pressed on an empty list,
                    // which is what Refused records.
                    Refused = F.DialogResult == DialogResult.None;
                    Search(F, "ART001"); Demo.Pick("CODICE", "ART001")(F);
                }, Demo.Pick("COLORE", "BLU"),
                    F => { ((TAppBarcodeChangeQ)F).Quantita = 4; F.DialogResult = DialogResult.OK; });
                // The answers follow the dialog order: article picker, colour picker, then the
                // quantity dialog where 4 is entered as the package quantity.
                Demo.Call(R, "MapBarcode");
                Assert.True(Refused);
                Assert.Equal("Maglia cotone", Rows(R).Rows[0]["DESCRIZIONE"]);
                Rows(R).Clear();
                R.Close();
            }
            // The mapping is saved in ART_BARCODE as article ART001, colour BLU and package
            // quantity 4.
            Assert.Equal("ART001 BLU 4", Demo.Scalar("SELECT COD_ART || ' ' || COLORE || ' ' || CAST(Q_CONFEZIONE AS INTEGER) FROM ART_BARCODE WHERE BARCODE = '9999'"));
        }

        [Fact]
        public void SavesTheListAndQueuesALabel()
        {
            Demo.StartDemo();
            DateTime Before;
            using (TAppBarCodeReader R = Open())
            {
                Scan(R, "8001");
                Scan(R, "8002");
                Select(R, 0);
                var Texts = Demo.Answer(Demo.OK);
                Demo.Call(R, "PrintLabel");
                Assert.Contains("Stampa etichetta inviata", Texts[0]);
                Texts = Demo.Answer(Demo.OK);
                Before = DateTime.Now;
                // Before is taken just before saving so that the stored reading time can be
                // checked against it.
                Demo.Call(R, "SaveBarCodeList");
                Assert.Contains("Salvata Correttamente", Texts[0]);
                Assert.Empty(Rows(R).Rows);
                R.Close();
            }
            Assert.Equal("8001", Demo.Scalar("SELECT BARCODE FROM SERVICE_LABEL_PRINT"));
            // Each reading is saved with its quantity and the logged-in user; LIST is ordered by
            // barcode through the subquery.
            Assert.Equal("8001 1 demo,8002 12 demo", Demo.Scalar("SELECT LIST(BARCODE || ' ' || CAST(QUANTITA AS INTEGER) || ' ' || USERNAME) FROM (SELECT * FROM LETTURE_BARCODE ORDER BY BARCODE)"));
            // the reading time is kept to the millisecond
            Assert.True((DateTime)Demo.Scalar("SELECT MIN(DATA) FROM LETTURE_BARCODE") >= Before.AddTicks(-(Before.Ticks % TimeSpan.TicksPerMillisecond)));
        }

        [Fact]
        public void OrdersOfOneCustomerOnlyAndRequiredBeforeScans()
        {
            Demo.StartDemo("OrderMatchRequired", "true");
            using (TAppBarCodeReader R = Open())
            {
                // With OrderMatchRequired, a scan before any order is refused with a message.
                var Texts = Demo.Answer(Demo.OK);
                Scan(R, "8001");
                Assert.Contains("E' necessario specificare un Ordine", Texts[0]);
                Scan(R, "ORD?10");
                // Orders 10 and 11 are accepted together, while order 12 is refused for belonging
                // to a different customer.
                Scan(R, "ORD?11");
                Texts = Demo.Answer(Demo.OK);
                Scan(R, "ORD?12");
                Assert.Contains("Ordini di nominativi diversi", Texts[0]);
                Scan(R, "8001");
                Scan(R, "8002");
                Assert.Equal(1004, Rows(R).Rows[1]["ID_RIGO_ORD"]);
                Assert.Equal("C001", R.CurrentCodNome);
                Assert.Equal(11, R.CurrentIDOrdine);
                Rows(R).Clear();
                R.Close();
            }
        }

        [Fact]
        public void OrderPreviewListsTheOrderAndSpreadsReadings()
        {
            Demo.StartDemo("EnabledOrderPreview", "true");
            using (TAppBarCodeReader R = Open())
            {
                Scan(R, "ORD?10");
                DataTable T = Rows(R);
                // With the preview enabled, scanning an order lists its two lines before any
                // reading, and the first line is selected.
                Assert.Equal(2, T.Rows.Count);
                Assert.Equal("ART001", R.CurrentRow["COD_ART"]);
                Key(R, Keys.Down);
                Assert.Equal("ART002", R.CurrentRow["COD_ART"]);
                Scan(R, "3*8002");
                // "3*8002" is 3 packages of 12, i.e. 36, added to the ART002 line.
                Assert.Equal(36.0, T.Rows[1]["QUANTITA"]);
                // a new reading linked to ART002 is read again onto its line, which is selected
                Scan(R, "9999");
                var Texts = Demo.Answer(F => { Demo.Call(F, "RefineQuery"); Demo.Pick("CODICE", "ART002")(F); }, Demo.OK, Demo.OK);
                Demo.Call(R, "MapBarcode");
                // Only two dialogs open for the mapping, the picker and one message.
                Assert.Equal(2, Texts.Count);
                Assert.Equal("ART002", R.CurrentRow["COD_ART"]);
                Key(R, Keys.Up);
                Assert.Equal("ART001", R.CurrentRow["COD_ART"]);
                Texts = Demo.Answer(Demo.OK);
                Scan(R, "ORD?12");
                // Order 12 is refused because its customer or destination differs from order 10.
                Assert.Contains("Ordine con cliente o destinazione diverso", Texts[0]);
                Scan(R, "ORD?11");
                // Order 11 adds one line, which brings the count to 3.
                Assert.Equal(3, T.Rows.Count);
                // ART002 is in both orders: its first line keeps its own order line
                Scan(R, "8002");
                Assert.Equal(1002, T.Rows[1]["ID_RIGO_ORD"]);
                T.Clear();
                R.Close();
            }
        }

        [Fact]
        public void SupplierScanUsesItsPackageSize()
        {
            Demo.StartDemo();
            using (TAppBarCodeReader R = Open())
            {
                Scan(R, "FOR?F001");
                Scan(R, "2*8001");
                // For supplier F001 a package of ART001 is 6, so "2*8001" gives 2 × 6 = 12;
                // without a supplier a plain 8001 counts 1.
                Assert.Equal(12.0, Rows(R).Rows[0]["QUANTITA"]);
                Rows(R).Clear();
                R.Close();
            }
        }

        [Fact]
        public void SpalmaQuantitaFillsOpenLinesThenTheFirst()
        {
            Demo.StartDemo("EnabledOrderPreview", "true");
            using (TAppBarCodeReader R = Open())
            {
                DataTable T = Rows(R);
                // Two ART001 order lines: ordered 5 with 3 read, and ordered 4 with none read.
                foreach (double[] V in new[] { new[] { 5.0, 3.0 }, new[] { 4.0, 0.0 } })
                {
                    DataRow N = T.NewRow();
                    N["COD_ART"] = "ART001"; N["Q_ORDINE"] = V[0]; N["QUANTITA"] = V[1];
                    T.Rows.Add(N);
                }
                // 10 is spread over the open amounts first: 2 to fill row 0 (5 − 3), then 4 to
                // fill row 1, and the remaining 4 goes to the first row, which gives 9 and 4.
                Demo.Call(R, "SpalmaQuantita", T.Rows[0], 10.0);
                Assert.Equal(9.0, T.Rows[0]["QUANTITA"]);
                Assert.Equal(4.0, T.Rows[1]["QUANTITA"]);
                T.Clear();
                R.Close();
            }
        }
    }
}
