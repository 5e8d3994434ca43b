/*
 * Runs the whole start from a reset database: login, the database check and opening of the main
 * window. It checks the schema version, the current user and the window title after Initialize.
 */
using Apollo;
using Dataset.CommonLib;
using Xunit;

namespace Apollo.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsLogsInAndOpensTheMainWindow()
        {
            Demo.Reset();
            Assert.True(Demo.Start("demo", "demo"));
            Assert.True(Program.MainDM.DataBaseavailable);
            Assert.Equal("5.8.1", Program.MainDM.CurrentDBVersion);
            Assert.Equal("demo", cl_SecurityUtils.SecurityProvider.CurrentUser().UserName);
            using (MainW W = new MainW())
            {
                W.Initialize();
                Assert.Equal("Apollo Mobile", W.Text);
                W.Close();
            }
        }
    }
}
