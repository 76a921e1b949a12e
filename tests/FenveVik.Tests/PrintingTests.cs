using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using FenveVik.Utils;
using Xunit;

namespace FenveVik.Tests
{
    /// <summary>
    /// Receipts, bills and kitchen tickets, read back from the printer stand-in's spool folder.
    /// </summary>
    public class PrintingTests
    {
        /// <summary>
        /// The jobs printed while the action runs, by printer name.
        /// </summary>
        private static Dictionary<string, string> Printed(Action action)
        {
            string spool = Till.Data + "spool/";
            Directory.CreateDirectory(spool);
            string[] before = Directory.GetFiles(spool);
            action();
            Dictionary<string, string> jobs = new Dictionary<string, string>();
            foreach (string file in Directory.GetFiles(spool).Except(before))
            {
                string text = File.ReadAllText(file);
                jobs.Add(text.Substring(9, text.IndexOf('\n') - 9).TrimEnd('\r'), text);
            }
            return jobs;
        }

        private static MainForm PayCash(string model, ReceiptPrinterModes mode, out CartItem item)
        {
            MainForm form = Till.OpenWithOptions();
            PosData.SetPrinterModel(model);
            PosData.SetPrinterMode(mode);
            item = Till.AddItem(form, "11", "slotButton2");
            Till.Click(form, "functionButton2");
            Till.Step(form, string.Empty);
            Till.Step(form, "5");
            return form;
        }

        [Fact]
        public void ConfirmingASaleInAReprintModePrintsTheReceiptBeforeSaving()
        {
            CartItem item;
            MainForm form = PayCash("Front", ReceiptPrinterModes.reprint, out item);
            Dictionary<string, string> jobs = Printed(() => Till.Click(form, "saleConfirmButton"));

            string receipt = jobs["Front"];
            Assert.Contains("JOB: " + StringTable.Get(-445519939), receipt);
            Assert.Contains(StringTable.Get(-445520477), receipt);
            Assert.Contains(item.ToString(), receipt);
            Assert.Contains("2.00", item.ToString());
            Assert.Contains(StringTable.Get(-445520601), receipt);
            Assert.Contains(StringTable.Get(-445520658), receipt);
            Assert.EndsWith("<<CUT>>", receipt.TrimEnd());
            Assert.True(Till.Get<SaleOrder>(form, "PreviousCheck").Paid());
            Assert.Empty(Till.Get<SaleOrder>(form, "CurrentCheck").Additions());
        }

        [Fact]
        public void WithNoPrinterModelNoReceiptIsPrinted()
        {
            CartItem item;
            MainForm form = PayCash(string.Empty, ReceiptPrinterModes.reprint, out item);
            Assert.Equal(new string[] { "Kitchen" }, Printed(() => Till.Click(form, "saleConfirmButton")).Keys);
            Assert.Empty(Printed(() => Till.Click(form, "CloseButton")));
        }

        [Fact]
        public void ThePrintKeyPrintsTheLastCheckOnceThenReprintsIt()
        {
            CartItem item;
            MainForm form = PayCash("Front", ReceiptPrinterModes.printReprint, out item);
            Assert.False(Printed(() => Till.Click(form, "saleConfirmButton")).ContainsKey("Front"));
            SaleOrder previous = Till.Get<SaleOrder>(form, "PreviousCheck");
            Assert.False(previous.Paid());

            string receipt = Printed(() => Till.Click(form, "CloseButton"))["Front"];
            Assert.Contains(StringTable.Get(-445520477), receipt);
            Assert.Contains(item.ToString(), receipt);
            Assert.True(previous.Paid());
            string reprint = Printed(() => Till.Click(form, "CloseButton"))["Front"];
            Assert.Contains(StringTable.Get(-445519977), reprint);
            Assert.Contains(item.ToString(), reprint);

            PosData.SetPrinterMode(ReceiptPrinterModes.reprintOpen);
            Assert.Contains(StringTable.Get(-445519977), Printed(() => Till.Click(form, "CloseButton"))["Front"]);
            PosData.SetPrinterMode(ReceiptPrinterModes.open);
            string test = Printed(() => Till.Click(form, "CloseButton"))["Front"];
            Assert.Contains("JOB: " + StringTable.Get(-445520053), test);
            Assert.DoesNotContain(item.ToString(), test);
        }

        [Fact]
        public void TheBillPrintsItsSummaryThenAReprint()
        {
            MainForm form = Till.OpenWithOptions();
            PosData.SetPrinterModel("Front");
            CartItem item = Till.AddItem(form, "12", "slotButton1");
            string bill = Printed(() => Till.Click(form, "functionButton1"))["Front"];
            Assert.Contains("JOB: " + StringTable.Get(-445520170), bill);
            Assert.Contains(StringTable.Get(-445520026), bill);
            Assert.Contains(item.ToString(), bill);
            Assert.Contains(StringTable.Get(-445520601), bill);
            Assert.EndsWith("<<CUT>>", bill.TrimEnd());

            string reprint = Printed(() => Till.Click(form, "functionButton1"))["Front"];
            Assert.Contains(StringTable.Get(-445520048), reprint);
            Assert.Contains(item.ToString(), reprint);
        }

        /// <summary>
        /// A culture whose long date and long time take more than the 42 columns of the line.
        /// </summary>
        [Fact]
        public void ALongDateAndTimeKeepASpaceOnTheScreenAndEveryTicket()
        {
            CultureInfo culture = (CultureInfo)CultureInfo.GetCultureInfo("es-MX").Clone();
            culture.DateTimeFormat.LongTimePattern = "hh:mm:ss tt 'hora del centro'";
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = culture;
            try
            {
                CartItem item;
                MainForm form = PayCash("Front", ReceiptPrinterModes.reprint, out item);
                string date = DateTime.Now.ToLongDateString() + " ";
                Assert.StartsWith(date, Till.Get<MouseIgnoringListBox>(form, "ItemList").Items[1].ToString());
                Dictionary<string, string> paid = Printed(() => Till.Click(form, "saleConfirmButton"));
                Till.AddItem(form, "12");
                Dictionary<string, string> billed = Printed(() => Till.Click(form, "functionButton1"));
                Assert.Contains(date, paid["Front"]);
                Assert.Contains(date, paid["Kitchen"]);
                Assert.Contains(date, billed["Front"]);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }

        [Fact]
        public void EachItemGoesOnceToTheKitchenPrinterOfItsRoute()
        {
            MainForm form = Till.OpenWithOptions();
            CartItem soup = Till.AddItem(form, "11", "slotButton2", "slotButton3");
            CartItem beer = Till.AddItem(form, "13");
            CartItem steak = Till.AddItem(form, "12", "slotButton1");
            Dictionary<string, string> tickets = Printed(() => Till.Click(form, "functionButton1"));

            Assert.Equal(new string[] { "Bar", "Kitchen" }, tickets.Keys.OrderBy(name => name));
            Assert.Contains(soup.ToShortString(), tickets["Kitchen"]);
            Assert.Contains(steak.ToShortString(), tickets["Kitchen"]);
            Assert.Contains("B1", tickets["Kitchen"]);
            Assert.DoesNotContain("Beer", tickets["Kitchen"]);
            Assert.Contains(beer.ToShortString(), tickets["Bar"]);
            Assert.DoesNotContain("Soup", tickets["Bar"]);
            Assert.False(soup.GetNeedsCooking() | beer.GetNeedsCooking() | steak.GetNeedsCooking());

            Till.AddItem(form, "13");
            tickets = Printed(() => Till.Click(form, "functionButton1"));
            Assert.Equal(new string[] { "Bar" }, tickets.Keys);
            Assert.Single(tickets["Bar"].Split('\n'), line => line.Contains("Beer"));
        }
    }
}
