using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FenveVik.Tests
{
    public class StartupTests
    {
        [Fact]
        public void StartsOnTheOpenCheckAndExitWritesEveryStoreFile()
        {
            MainForm form = Till.Open();
            Assert.NotNull(Till.Get<SaleOrder>(form, "CurrentCheck"));
            Assert.True(Till.Get<MouseIgnoringListBox>(form, "ItemList").Items.Count > 0);
            Thread.Sleep(1100);
            Application.DoEvents();
            Assert.NotEqual(string.Empty, Till.Get<Label>(form, "clockLabel").Text);

            Till.OnDialog<MessageDialog>(dialog => Till.Click(dialog, "OKBtn"));
            Till.Click(form, "ExitButton");
            Assert.True(form.IsDisposed);

            DateTime stopped = DateTime.Now.AddSeconds(-1);
            Till.Down();
            foreach (string name in new string[] { "settings.lst", "gratuity.lst", "payment.lst", "covercharge.lst", "cache.lst", "report.lst", "session.lst", "printer.lst" })
            {
                Assert.True(File.GetLastWriteTime(Till.Data + name) > stopped, name);
            }
        }
    }
}
