using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FenveVik.Utils;
using Xunit;

namespace FenveVik.Tests
{
    /// <summary>
    /// The admin menu, opened with the check screen's AdminButton: its code, and the screens it
    /// opens on stored sales. The stores are shared by the whole run, so each test clears or sets
    /// what it reads, and puts back the settings it changes.
    /// </summary>
    public class AdminTests
    {
        [Fact]
        public void TheCodeGuardsTheMenuAndTheCheckComesBackAsItWas()
        {
            string code = PosData.GetAdminCode();
            using (MainForm form = Till.Open())
            {
                List<string> check = Lines(Till.Get<MouseIgnoringListBox>(form, "ItemList").Items);
                int menus = 0;
                try
                {
                    PosData.SetAdminCode("4321");
                    Till.OnDialog<ChoiceDialog>(menu => { menus++; Till.Click(menu, "btnCancel"); });
                    // Cancel at the code step returns to the check.
                    Till.Click(form, "AdminButton");
                    Till.Click(form, "confirmToggle");
                    Assert.Equal(0, menus);
                    Assert.Empty(Till.Get<System.Collections.Stack>(form, "undoStack"));

                    // A wrong code shows the countdown, then the code is asked again.
                    Till.Click(form, "AdminButton");
                    Till.Type(form, "1234");
                    Delegate wrong = Till.Get<Delegate>(form, "step");
                    Till.Click(form, "ExitButton");
                    Assert.Equal(0, menus);
                    Assert.StartsWith(StringTable.Get(-445523504), Till.Get<TimedLabel>(form, "titleLabel").Text);
                    Assert.False(Till.Get<TimedButton>(form, "ExitButton").Enabled);
                    Pump(3.5);
                    // A new code step is running, so the ExitButton confirms again.
                    Assert.NotSame(wrong, Till.Get<Delegate>(form, "step"));
                    Till.Type(form, "4321");
                    Till.Click(form, "ExitButton");
                    Assert.Equal(1, menus);

                    // With no code the menu opens at once.
                    PosData.SetAdminCode(string.Empty);
                    Till.OnDialog<ChoiceDialog>(menu => { menus++; Till.Click(menu, "btnCancel"); });
                    Till.Click(form, "AdminButton");
                    Assert.Equal(2, menus);
                }
                finally
                {
                    PosData.SetAdminCode(code);
                }
                Assert.Equal(check, Lines(Till.Get<MouseIgnoringListBox>(form, "ItemList").Items));
                Assert.Empty(Till.Get<System.Collections.Stack>(form, "undoStack"));
                Assert.True(Till.Get<Button>(form, "AdminButton").Enabled && Till.Get<Button>(form, "ConfirmButton").Enabled);
            }
        }

        [Fact]
        public void SummaryCountsTheSalesAndTotalsEachPaymentMethod()
        {
            using (MainForm form = Till.Open())
            {
                PosData.TaxStore.Clear();
                Pay(form, "2", "10", null);
                Pay(form, "4", "1", "1");
                PosData.TaxStore.TryAddReport(Sale("Ann", 3m, 33m, PaymentMethods.card));
                PosData.TaxStore.TryAddReport(Sale("Bob", 0m, 12.5m, PaymentMethods.cheque));

                List<string> lines = null;
                int menus = Menu<SalesSummaryForm>(form, "btnServer", summary =>
                {
                    lines = Lines(Till.Get<ListBox>(summary, "summaryListBox").Items);
                    Till.Click(summary, "closeButton");
                });

                Assert.Equal(2, menus);
                Assert.Equal(new List<string> {
                    "4", (PosData.GetCompanyName() + " 0.00").Trim(), StringTable.Get(-445520626) + " 9.00", StringTable.Get(-445520601) + " 51.50", "",
                    "cash 1 2.00", "card 1 33.00", "cheque 1 12.50", "other 0 0.00", "cashAndCard 1 4.00", "cashAndCheque 0 0.00", "cashAndOther 0 0.00" }, lines);
            }
        }

        [Fact]
        public void DiscountsOkStoresTheCoverChargeForTheNextBillAndCancelLeavesIt()
        {
            CoverChargeSubjects subject = PosData.GetCoverChargeSubject();
            CoverChargeTriggers trigger = PosData.GetCoverChargeTrigger();
            decimal amount = PosData.GetCoverChargeAmount();
            CoverChargeValueTypes valueType = PosData.GetCoverChargeValueType();
            decimal value = PosData.GetCoverChargeValue();
            using (MainForm form = Till.Open())
            {
                try
                {
                    string shown = null;
                    // A fixed 2.50 on every bill under 100.
                    Menu<DiscountDialog>(form, "btnClient", dialog =>
                    {
                        shown = Till.Get<TextBox>(dialog, "valueTextBox").Text;
                        Till.Get<ComboBox>(dialog, "subjectComboBox").SelectedItem = CoverChargeSubjects.value;
                        Till.Get<ComboBox>(dialog, "triggerComboBox").SelectedItem = CoverChargeTriggers.less;
                        Till.Get<TextBox>(dialog, "amountTextBox").Text = "100";
                        Till.Get<ComboBox>(dialog, "valueTypeComboBox").SelectedItem = CoverChargeValueTypes.amount;
                        Till.Get<TextBox>(dialog, "valueTextBox").Text = "2.50";
                        Till.Click(dialog, "okButton");
                    });
                    Assert.Equal(value.ToString(System.Globalization.CultureInfo.InvariantCulture), shown);
                    Menu<DiscountDialog>(form, "btnClient", dialog =>
                    {
                        Till.Get<TextBox>(dialog, "valueTextBox").Text = "9";
                        Till.Click(dialog, "cancelButton");
                    });
                    Assert.Equal(2.50m, PosData.GetCoverChargeValue());
                    Assert.Equal(CoverChargeSubjects.value, PosData.GetCoverChargeSubject());

                    PosData.TaxStore.Clear();
                    Till.Click(form, "functionButton1");
                    Pay(form, "0", "5", null);
                    Sale sale = PosData.TaxStore.Snapshot()[0];
                    Assert.Equal(2.50m, sale.GetCoverCharge());
                    Assert.Equal(2.50m, sale.GetTotalDue());
                }
                finally
                {
                    PosData.SetCoverChargeSubject(subject);
                    PosData.SetCoverChargeTrigger(trigger);
                    PosData.SetCoverChargeAmount(amount);
                    PosData.SetCoverChargeValueType(valueType);
                    PosData.SetCoverChargeValue(value);
                }
            }
        }

        [Theory]
        [InlineData("Save", DialogResult.OK)]
        [InlineData("Cancel", DialogResult.Cancel)]
        public void ThePromptClosesAsItsButtonSays(string caption, DialogResult result)
        {
            using (PromptForm prompt = new PromptForm())
            {
                Till.OnDialog<PromptForm>(shown => PressCaptioned(shown, caption));
                Assert.Equal(result, prompt.ShowDialog());
            }
        }

        /// <summary>
        /// Ann has tips of 3 and 3, Bob of 4, and Cy is staff: the report shares them as the
        /// chosen option says, and the choice is saved only when it changed.
        /// </summary>
        [Fact]
        public void ReportSharesTheTipsThreeWaysAndSavesOnlyAChangedChoice()
        {
            string setting = FenveVik.Properties.Settings.Default.gratuityReport;
            GridCell staff = new GridCell(9, 9, "Cy");
            int saves = 0;
            SettingsSavingEventHandler counter = delegate { saves++; };
            using (MainForm form = Till.Open())
            {
                try
                {
                    PosData.TaxStore.Clear();
                    PosData.TaxStore.TryAddReport(Sale("Ann", 3m, 13m, PaymentMethods.cash));
                    PosData.TaxStore.TryAddReport(Sale("Bob", 4m, 24m, PaymentMethods.card));
                    PosData.TaxStore.TryAddReport(Sale("Ann", 3m, 13m, PaymentMethods.cash));
                    PosData.OrderStore.TryAddReceiptPrinter(staff);
                    FenveVik.Properties.Settings.Default.gratuityReport = "openingWaiterOnly";
                    FenveVik.Properties.Settings.Default.SettingsSaving += counter;

                    Assert.Equal(new List<string> { "Ann 6.00", "Bob 4.00" }, Report(form, null));
                    Assert.Equal(0, saves);
                    Assert.Equal(new List<string> { "Ann 5.00", "Bob 5.00" }, Report(form, "sharedAmongWaitersCheckBox"));
                    Assert.Equal(1, saves);
                    Assert.Equal("sharedAmongWaiters", FenveVik.Properties.Settings.Default.gratuityReport);

                    List<string> lines = Report(form, "sharedAmongWaitersAndStaffCheckBox");
                    Assert.Equal(2, saves);
                    Assert.Equal(new List<string> { "Ann", "Bob" }, lines.GetRange(0, 2).ConvertAll(line => line.Split(' ')[0]));
                    Assert.Contains(lines, line => line.StartsWith("Cy "));
                    Assert.All(lines, line => Assert.EndsWith(" " + (10m / lines.Count).ToString("#,##0.00"), line));
                }
                finally
                {
                    FenveVik.Properties.Settings.Default.SettingsSaving -= counter;
                    PosData.OrderStore.TryRemoveReceiptPrinter(staff);
                    FenveVik.Properties.Settings.Default.gratuityReport = setting;
                    FenveVik.Properties.Settings.Default.Save();
                }
            }
        }

        [Fact]
        public void ResetOrdersRunsOnlyWithItsBoxTickedAndOncePerOpening()
        {
            using (MainForm form = Till.Open())
            {
                MouseIgnoringListBox list = Till.Get<MouseIgnoringListBox>(form, "ItemList");
                SaleOrder table = PosData.PaymentStore.Snapshot().Find(order => order.Key() == "2_5");
                table.Comment("T5");
                table.AddAddition("x");
                string item = Till.AddItem(form, "11").GetNote();
                CartItem later = new CartItem();
                later.SetNote(Guid.NewGuid().ToString());
                string unticked = null;
                Menu<SetupForm>(form, "btnInstall", setup =>
                {
                    Press(setup, "ordersResetLabel");
                    unticked = table.Comment();
                    Till.Get<CheckBox>(setup, "ordersCheckBox").Checked = true;
                    Press(setup, "ordersResetLabel");
                    PosData.ItemStore.TryAddReceipt(later);
                    Press(setup, "ordersResetLabel");
                    Till.Click(setup, "cancelButton");
                });

                Assert.Equal("T5", unticked);
                Assert.Equal("null", table.Comment());
                Assert.Empty(table.Additions());
                Assert.Null(PosData.ItemStore.FindReceipt(item));
                Assert.NotNull(PosData.ItemStore.FindReceipt(later.GetNote()));
                // The callback rebuilt the receipt: its header, without the item's line.
                Assert.Equal(Till.Get<int>(form, "FirstItemIndex"), list.Items.Count);
            }
        }

        [Fact]
        public void ResetDataClearsSalesAndOrderLinesOnlyWithItsBoxTickedAndOnce()
        {
            using (MainForm form = Till.Open())
            {
                PosData.TaxStore.Clear();
                string item = Till.AddItem(form, "12").GetNote();
                Pay(form, "1", "20", null);
                Assert.NotNull(PosData.CustomerStore.FindValue(item));
                int unticked = -1, left = -1;
                Menu<SetupForm>(form, "btnInstall", setup =>
                {
                    Press(setup, "dataResetLabel");
                    unticked = PosData.TaxStore.Snapshot().Count;
                    Till.Get<CheckBox>(setup, "dataCheckBox").Checked = true;
                    Press(setup, "dataResetLabel");
                    left = PosData.TaxStore.Snapshot().Count;
                    PosData.TaxStore.TryAddReport(Sale("Ann", 1m, 1m, PaymentMethods.cash));
                    Press(setup, "dataResetLabel");
                    Till.Click(setup, "cancelButton");
                });

                Assert.Equal(1, unticked);
                Assert.Equal(0, left);
                Assert.Null(PosData.CustomerStore.FindValue(item));
                Assert.Single(PosData.TaxStore.Snapshot());
            }
        }

        /// <summary>
        /// Opens the admin menu (with no code set) from the check, picks an entry, answers the
        /// screen it opens, then dismisses the menu when it comes back. Returns how often the
        /// menu showed.
        /// </summary>
        private static int Menu<T>(MainForm form, string entry, Action<T> answer) where T : Form
        {
            string code = PosData.GetAdminCode();
            int menus = 0;
            PosData.SetAdminCode(string.Empty);
            Till.OnDialog<ChoiceDialog>(menu =>
            {
                menus++;
                Till.OnDialog<T>(screen =>
                {
                    Till.OnDialog<ChoiceDialog>(again => { menus++; Till.Click(again, "btnCancel"); });
                    answer(screen);
                });
                Till.Click(menu, entry);
            });
            try
            {
                Till.Click(form, "AdminButton");
            }
            finally
            {
                PosData.SetAdminCode(code);
            }
            return menus;
        }

        /// <summary>
        /// Presses the dialog's button by its caption, the text that a user reads.
        /// </summary>
        private static void PressCaptioned(Form dialog, string caption)
        {
            Till.Click(dialog, dialog.Controls.OfType<Button>().Single(button => button.Text == caption).Name);
        }

        /// <summary>
        /// The gratuity report through the menu: ticks the option (or leaves the loaded one),
        /// confirms with the dialog's Save button, which saves the choice and opens the report, and
        /// returns the report's lines.
        /// </summary>
        private static List<string> Report(MainForm form, string option)
        {
            List<string> lines = null;
            Menu<GratuityReportDialog>(form, "btnAdmin", dialog =>
            {
                if (option != null)
                {
                    Till.Get<RadioButton>(dialog, option).Checked = true;
                }
                Till.OnDialog<ReportForm>(report =>
                {
                    lines = Lines(Till.Get<ListBox>(Till.Get<GratuityReportControl>(report, "GratuityReportsControl"), "sharesListBox").Items);
                    report.Close();
                });
                PressCaptioned(dialog, "Save");
            });
            return lines;
        }

        /// <summary>
        /// Pays the open check on the number pad: the tip, the cash, the second tender's method
        /// when the cash is short, then the sale key.
        /// </summary>
        private static void Pay(MainForm form, string tip, string cash, string method)
        {
            Till.Click(form, "functionButton2");
            Till.Step(form, tip);
            Till.Step(form, cash);
            if (method != null)
            {
                Till.Step(form, method);
            }
            Till.Click(form, "saleConfirmButton");
        }

        private static int tickets;

        /// <summary>
        /// The store keeps sales in the order of their ticket numbers, so these follow each other.
        /// </summary>
        private static Sale Sale(string waiter, decimal tips, decimal due, PaymentMethods method)
        {
            Sale sale = new Sale();
            sale.SetTicketNumber("S" + (++tickets).ToString("D4"));
            sale.SetMemo(waiter);
            sale.SetTip(tips);
            sale.SetTotalDue(due);
            sale.SetPaymentMethod(method);
            return sale;
        }

        /// <summary>
        /// A list's lines with their padding taken out: words joined by single spaces.
        /// </summary>
        private static List<string> Lines(System.Collections.IEnumerable items)
        {
            List<string> lines = new List<string>();
            foreach (object item in items)
            {
                lines.Add(string.Join(" ", item.ToString().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
            }
            return lines;
        }

        /// <summary>
        /// Setup's resets are labels, which have no PerformClick: this raises the label's Click.
        /// </summary>
        private static void Press(Form form, string label)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Till.Get<Label>(form, label), new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        private static void Pump(double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
