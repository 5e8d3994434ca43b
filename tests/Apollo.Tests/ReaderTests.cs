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
            AppModules.BARCODE = true;
            TAppBarCodeReader R = new TAppBarCodeReader();
            R.Show();
            Application.DoEvents();
            return R;
        }

        public static void Scan(Form W, string Code)
        {
            TextBox T = Demo.Field<TextBox>(W, "fBarcode");
            T.Text = Code;
            Demo.Call(W, "evKeyDown", T, new KeyEventArgs(Keys.Enter));
            Application.DoEvents();
        }

        public static DataTable Rows(TAppBarCodeReader R)
        {
            return Demo.Field<DataTable>(R, "dbArticoli");
        }

        [Fact]
        public void ScansPlainPackageAndCountedCodes()
        {
            Demo.StartDemo();
            using (TAppBarCodeReader R = Open())
            {
                Scan(R, "8001");
                Scan(R, "8002");
                Scan(R, "3*8003");
                DataTable T = Rows(R);
                Assert.Equal(3, T.Rows.Count);
                Assert.Equal("ART001", T.Rows[0]["COD_ART"]);
                Assert.Equal(1.0, T.Rows[0]["QUANTITA"]);
                Assert.Equal(12.0, T.Rows[1]["QUANTITA"]);
                Assert.Equal(3.0, T.Rows[2]["QUANTITA"]);
                T.Clear();
                R.Close();
            }
        }
    }
}
