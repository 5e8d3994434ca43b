/*
 * Runs the database's stored procedures directly against a freshly built demo database. The tests
 * cover document numbering by INSERT_DOC, making a box from an external barcode, and the stock
 * figures of GET_GIACENZE.
 */
using System;
using Xunit;

namespace Apollo.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void InsertDocNumbersWithinTypeAndYear()
        {
            Demo.StartDemo();
            // Inserts a document of the given type and date through INSERT_DOC, then reads back
            // the number it was given.
            object Next(int Tipo, DateTime Data) => Demo.Scalar("SELECT NUMERO FROM DOCUMENTI WHERE ID = @P0",
                Demo.Scalar("SELECT ID FROM INSERT_DOC(@P0, @P1, 'VEN', '**********', 'C001')", Tipo, Data));
            // Numbers continue from the demo data within the same type and year. A later year
            // starts again at 1, and a different type keeps its own count.
            Assert.Equal(3, Next(1, new DateTime(2026, 5, 1)));
            Assert.Equal(4, Next(1, new DateTime(2026, 6, 1)));
            Assert.Equal(1, Next(1, new DateTime(2027, 1, 2)));
            Assert.Equal(4, Next(3, new DateTime(2026, 6, 1)));
        }

        [Fact]
        public void CreaBarcodeScatolaMakesTheBoxAndEmptiesTheSource()
        {
            Demo.StartDemo();
            // The new box for supplier F001 takes the next SC code. It gets the source's article,
            // colour and batch, and it is queued for label printing.
            Assert.Equal("SC000003", Demo.Scalar("SELECT BARCODE FROM CREA_BARCODE_SCATOLA_F(@P0, @P1, @P2, @P3)", "F001", "EXT002", "SC", "S"));
            Assert.Equal("ART001 ROSSO P002 15 1 3", Demo.Scalar("SELECT COD_ART || ' ' || COLORE || ' ' || PARTITA || ' ' || CAST(Q_RESIDUA AS INTEGER) || ' ' || N_CONF_RESIDUE || ' ' || NUMERO_SCATOLA FROM ART_BARCODE WHERE BARCODE = 'SC000003'"));
            // Only the residue of the supplier named in the call is emptied. The same external
            // barcode stays at 20 for F002.
            Assert.Equal(0.0, Demo.Scalar("SELECT Q_RESIDUA FROM ART_BARCODE_NOMI WHERE COD_NOME = 'F001' AND BARCODE = 'EXT002'"));
            Assert.Equal(20.0, Demo.Scalar("SELECT Q_RESIDUA FROM ART_BARCODE_NOMI WHERE COD_NOME = 'F002' AND BARCODE = 'EXT002'"));
            Assert.Equal("SC000003", Demo.Scalar("SELECT BARCODE FROM SERVICE_LABEL_PRINT"));
        }

        [Fact]
        public void GetGiacenzeSumsLoadsUnloadsAndOrders()
        {
            Demo.StartDemo();
            // The fields are warehouse, boxes, stock, ordered, committed and available. Available
            // is stock plus ordered minus committed: 80 + 50 - 35 = 95.
            Assert.Equal("01 1 80 50 35 95", Demo.Scalar("SELECT COD_MAG || ' ' || NUM_SCATOLE || ' ' || CAST(GIACENZA AS INTEGER) || ' ' || CAST(ORDINATO AS INTEGER) || ' ' || CAST(IMPEGNATO AS INTEGER) || ' ' || CAST(DISPONIBILE AS INTEGER) FROM GET_GIACENZE(@P0, NULL, @P1, @P2, NULL, NULL, '', NULL)", "ART001", "ROSSO", "P001"));
            // a filter on the name keeps only that name's documents
            Assert.Equal(-20.0, Demo.Scalar("SELECT GIACENZA FROM GET_GIACENZE(@P0, NULL, '', '', @P1, NULL, '', NULL)", "ART001", "C002"));
        }
    }
}
