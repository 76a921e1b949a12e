using System.IO;
using System.Linq;
using System.Windows.Forms;
using FenveVik.Utils;
using Xunit;

namespace FenveVik.Tests
{
    /// <summary>
    /// Bill, pay, split and save, from the function keys of the main window.
    /// </summary>
    public class PaymentTests
    {
        private static SaleOrder Check(MainForm form)
        {
            return Till.Get<SaleOrder>(form, "CurrentCheck");
        }

        /// <summary>
        /// A check of three items: 11 with A2 and B1 (2.50), 12 with A1 (1.00), 11 with C1 (10.00).
        /// </summary>
        private static MainForm OpenCheck()
        {
            MainForm form = Till.OpenWithOptions();
            Till.AddItem(form, "11", "slotButton2", "slotButton3");
            Till.AddItem(form, "12", "slotButton1");
            Till.AddItem(form, "11", "slotButton4");
            return form;
        }

        private static bool Locked(MainForm form)
        {
            return !Till.Get<Button>(form, "ConfirmButton").Enabled;
        }

        [Fact]
        public void BillAsksTheCoversAndPutsThePatronCoverChargeOnTheCheck()
        {
            MainForm form = OpenCheck();
            PosData.SetCoverChargeSubject(CoverChargeSubjects.patrons);
            PosData.SetCoverChargeTrigger(CoverChargeTriggers.greater);
            PosData.SetCoverChargeValueType(CoverChargeValueTypes.amount);
            PosData.SetCoverChargeAmount(1m);
            PosData.SetCoverChargeValue(2.5m);

            Till.Click(form, "functionButton1");
            Assert.True(Locked(form));
            Till.Step(form, "3");

            SaleOrder check = Check(form);
            Assert.Equal(3, check.Covers());
            Assert.Equal(7.5m, check.CoverCharge());
            Assert.True(check.Closed());
            Assert.All(check.Additions(), key => Assert.False(PosData.ItemStore.FindReceipt(key).GetNeedsCooking()));
            Assert.Equal(21m, Till.Due(form));
            Assert.False(Locked(form));

            // Cancelling the covers leaves no covers and no charge.
            Till.Click(form, "functionButton1");
            Till.Click(form, "confirmToggle");
            Assert.Equal(0, check.Covers());
            Assert.False(Locked(form));
        }

        [Fact]
        public void PayingCashOverTheAmountDueGivesTheChangeAndSavingStoresTheSale()
        {
            MainForm form = OpenCheck();
            SaleOrder check = Check(form);
            string[] items = check.Additions().ToArray();

            Till.Click(form, "functionButton2");
            Till.Step(form, "2");
            Assert.Equal(15.5m, check.TotalDue());
            Till.Step(form, "20");
            Assert.Equal(PaymentMethods.cash, check.PaymentMethod());
            Assert.Equal(4.5m, check.ChangeDue());
            Assert.True(Till.Get<Button>(form, "saleConfirmButton").Visible);

            Till.Click(form, "saleConfirmButton");
            Assert.Empty(check.Additions());
            Assert.False(Locked(form));
            SaleOrder previous = Till.Get<SaleOrder>(form, "PreviousCheck");
            Assert.Equal(items, previous.Additions());
            Sale sale = PosData.TaxStore.FindReport(previous.TicketNumber());
            Assert.Equal(2m, sale.GetTip());
            Assert.Equal(15.5m, sale.GetTotalDue());
            Assert.Equal(20m, sale.GetCashPaid());
            Assert.Equal(4.5m, sale.GetChangeDue());
            OrderLine line = PosData.CustomerStore.FindValue(items[2]);
            Assert.Equal("Soup", line.GetProductName());
            Assert.Equal("Food", line.GetCategory());
            Assert.Equal(10m, line.GetTotal());

            // The files hold them once the till has stopped.
            Till.Down();
            Assert.Contains(File.ReadAllLines(Till.Data + "report.lst"), text => text.Contains(previous.TicketNumber()));
            Assert.Contains(File.ReadAllLines(Till.Data + StringTable.qz(-445524981)), text => text.Contains(items[2]));
        }

        [Fact]
        public void CashBelowTheAmountDueOpensTheSecondTender()
        {
            MainForm form = OpenCheck();
            SaleOrder check = Check(form);
            Till.Click(form, "functionButton2");
            Till.Step(form, string.Empty);
            Till.Step(form, "5");
            Till.Step(form, "1");
            Assert.Equal(PaymentMethods.cashAndCard, check.PaymentMethod());
            Assert.Equal(8.5m, check.OtherPaid());
            Assert.Equal(0m, check.ChangeDue());

            // Cancelling the sale asks for the tender again; exactly the amount due gives no change.
            Till.Click(form, "saleCancelButton");
            Assert.Equal(0m, check.OtherPaid());
            Till.Step(form, "13.5");
            Assert.Equal(PaymentMethods.cash, check.PaymentMethod());
            Assert.Equal(0m, check.ChangeDue());
            Till.Click(form, "saleConfirmButton");
            Assert.Empty(check.Additions());
            // What was typed in the steps does not run into the next product code.
            Assert.NotNull(Till.AddItem(form, "12"));
        }

        [Theory]
        [InlineData("1", PaymentMethods.cashAndCard)]
        [InlineData("2", PaymentMethods.cashAndCheque)]
        [InlineData("3", PaymentMethods.cashAndOther)]
        public void ASecondTenderAfterCashBecomesItsCashAndForm(string typed, PaymentMethods method)
        {
            MainForm form = OpenCheck();
            Till.Click(form, "functionButton2");
            Till.Step(form, string.Empty);
            Till.Step(form, "1");
            Till.Step(form, typed);
            Assert.Equal(method, Check(form).PaymentMethod());
        }

        [Fact]
        public void WithNoCashTheSecondTenderIsTheMethodTyped()
        {
            MainForm form = OpenCheck();
            Till.Click(form, "functionButton2");
            Till.Step(form, string.Empty);
            Till.Step(form, string.Empty);
            Till.Step(form, "2");
            Assert.Equal(PaymentMethods.cheque, Check(form).PaymentMethod());
            Assert.Equal(13.5m, Check(form).OtherPaid());
        }

        [Fact]
        public void EachStepsCancelGoesBackAsItsHandlerSays()
        {
            MainForm form = OpenCheck();
            SaleOrder check = Check(form);
            Till.Click(form, "functionButton2");
            Till.Step(form, "2");
            Till.Step(form, "1");
            Till.Click(form, "confirmToggle");
            // The second tender's cancel asks for the cash again.
            Till.Step(form, "1");
            Assert.Equal(1m, check.CashPaid());
            Till.Click(form, "confirmToggle");
            Till.Click(form, "confirmToggle");
            // The tender's cancel clears the tip and asks for it again; its cancel ends the flow.
            Assert.Equal(0m, check.Tip());
            Assert.True(Locked(form));
            Till.Click(form, "confirmToggle");
            Assert.Equal(0m, check.TotalDue());
            Assert.False(Locked(form));
            Assert.Empty(Till.Get<System.Collections.Stack>(form, "undoStack"));
        }

        [Fact]
        public void CoverChargeRules()
        {
            MainForm form = OpenCheck();
            SaleOrder check = Check(form);
            PosData.SetCoverChargeSubject(CoverChargeSubjects.patrons);
            PosData.SetCoverChargeTrigger(CoverChargeTriggers.greater);
            PosData.SetCoverChargeValueType(CoverChargeValueTypes.amount);
            PosData.SetCoverChargeAmount(2m);
            PosData.SetCoverChargeValue(1.5m);
            check.Covers(2);
            Assert.Equal(0m, Till.Call(form, "GetCoverCharge"));
            check.Covers(3);
            Assert.Equal(4.5m, Till.Call(form, "GetCoverCharge"));
            PosData.SetCoverChargeTrigger(CoverChargeTriggers.less);
            Assert.Equal(0m, Till.Call(form, "GetCoverCharge"));
            check.Covers(1);
            PosData.SetCoverChargeValueType(CoverChargeValueTypes.percentage);
            PosData.SetCoverChargeValue(10m);
            Assert.Equal(1.35m, Till.Call(form, "GetCoverCharge"));

            // By value: the threshold is on the items' total and an amount is charged once.
            PosData.SetCoverChargeSubject(CoverChargeSubjects.value);
            PosData.SetCoverChargeTrigger(CoverChargeTriggers.greater);
            PosData.SetCoverChargeValueType(CoverChargeValueTypes.amount);
            PosData.SetCoverChargeAmount(13.5m);
            Assert.Equal(0m, Till.Call(form, "GetCoverCharge"));
            PosData.SetCoverChargeAmount(13m);
            Assert.Equal(10m, Till.Call(form, "GetCoverCharge"));

            // In inclusive mode the threshold is tested on the total less its tax.
            PosData.SetTaxMode(TaxModes.taxInclusive);
            PosData.SetTaxRate(10m);
            Assert.Equal(0m, Till.Call(form, "GetCoverCharge"));
        }

        [Fact]
        public void SplitMovesLinesAndTheSplitOffPartBecomesTheNextCheck()
        {
            MainForm form = OpenCheck();
            SaleOrder check = Check(form);
            string moved = check.Additions()[1];
            Till.OnDialog<TransferForm>(split =>
            {
                ListBox due = Till.Get<ListBox>(split, "listBoxDueItems");
                Till.Click(split, "buttonRightAll");
                Assert.Empty(due.Items);
                Assert.Equal("$13.50", Till.Get<Label>(split, "labelSplitItemsAmountDue").Text);
                Till.Click(split, "buttonLeftAll");
                due.SelectedIndex = 1;
                Till.Click(split, "buttonRightOne");
                Assert.Equal("$12.50", Till.Get<Label>(split, "labelDueItemsAmountDue").Text);
                Assert.Equal("$1.00", Till.Get<Label>(split, "labelSplitItemsAmountDue").Text);
                Till.Click(split, "buttonOk");
            });
            Till.Click(form, "functionButton3");
            Assert.Equal(new string[] { moved }, check.Removals());
            Assert.Equal(2, check.Additions().Count);
            Assert.Equal(12.5m, Till.Due(form));

            Till.Click(form, "functionButton2");
            Till.Step(form, string.Empty);
            Till.Step(form, "20");
            Till.Click(form, "saleConfirmButton");
            Assert.Equal(new string[] { moved }, check.Additions());
            Assert.Equal(1m, Till.Due(form));
        }

        [Fact]
        public void TheTableArrowsPageThroughTheTableChecks()
        {
            MainForm form = Till.Open();
            PosData.PaymentStore.TryAddTax(new SaleOrder(2, 5, "T25"));
            Label page = Till.Get<Label>(form, "totalsPageLabel");
            Till.Click(form, "totalsPreviousPageButton");
            Assert.Equal("3", page.Text);
            Till.Click(form, "totalsNextPageButton");
            Till.Click(form, "totalsNextPageButton");
            Assert.Equal("2", page.Text);
            Assert.Equal(PosData.PaymentStore.FindTax("2_5").Reference(), Till.Get<Button>(form, "totalsSlotButton5").Text);
            Assert.NotEqual(string.Empty, Till.Get<Button>(form, "totalsSlotButton5").Text);
        }
    }
}
