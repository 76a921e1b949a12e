using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FenveVik.Utils;
using Xunit;

namespace FenveVik.Tests
{
    /// <summary>
    /// The option buttons and the items of the open check, clicked as a cashier would.
    /// </summary>
    public class OrderingTests
    {
        private static void Answer(Form dialog, string name, string group, string price)
        {
            Till.Get<TextBox>(dialog, "nameTextBox").Text = name;
            Till.Get<TextBox>(dialog, "groupTextBox").Text = group;
            Till.Get<TextBox>(dialog, "priceTextBox").Text = price;
            Till.Click(dialog, "okButton");
        }

        [Fact]
        public void PickModeCreatesEditsAndDeletesOptionButtons()
        {
            MainForm form = Till.Open();
            Till.Click(form, "PickModeButton");
            Assert.False(Till.Get<Button>(form, "ConfirmButton").Enabled);
            Till.OnDialog<EntryEditorDialog>(dialog => Answer(dialog, "Salt", "S", "0.25"));
            Till.Click(form, "slotButton27");
            ModifierOption option = PosData.ProductStore.FindPayment("1,27");
            Assert.Equal("Salt", option.Name);
            Assert.Equal(0.25m, option.GetPrice());

            // A new window loads the buttons from the product store again.
            form = Till.Open();
            Assert.Equal("Salt", Till.Get<Button>(form, "slotButton27").Text);
            Till.Click(form, "PickModeButton");
            Till.OnDialog<ChoiceForm>(choice =>
            {
                Till.OnDialog<EntryEditorDialog>(dialog => Answer(dialog, "Pepper", "S", "0.25"));
                Till.Click(choice, "yesButton");
            });
            Till.Click(form, "slotButton27");
            Assert.Equal("Pepper", Till.Get<Button>(form, "slotButton27").Text);

            Till.OnDialog<ChoiceForm>(choice => Till.Click(choice, "noButton"));
            Till.Click(form, "slotButton27");
            Assert.Null(PosData.ProductStore.FindPayment("1,27"));
            Assert.Equal(string.Empty, Till.Get<Button>(form, "slotButton27").Text);

            Till.Click(form, "previousPageButton");
            Assert.Equal("5", Till.Get<Label>(form, "sidePageLabel").Text);
            Till.Click(form, "nextPageButton");
            Assert.Equal("1", Till.Get<Label>(form, "sidePageLabel").Text);

            Till.Click(form, "ExitButton");
            Assert.True(Till.Get<Button>(form, "ConfirmButton").Enabled);
            Assert.Empty(Till.Get<System.Collections.Stack>(form, "undoStack"));
        }

        [Fact]
        public void AnEmptiedNameDeletesTheOptionAndAnEmptyNewOneIsNotStored()
        {
            MainForm form = Till.Open();
            Till.Click(form, "PickModeButton");
            // The unstored option still goes on to the choice, which is cancelled here.
            Till.OnDialog<EntryEditorDialog>(dialog =>
            {
                Till.OnDialog<ChoiceForm>(choice => Till.Click(choice, "cancelButton"));
                Answer(dialog, string.Empty, "S", "1");
            });
            Till.Click(form, "slotButton26");
            Assert.Null(PosData.ProductStore.FindPayment("1,26"));

            Till.OnDialog<EntryEditorDialog>(dialog => Answer(dialog, "Oil", "S", "1"));
            Till.Click(form, "slotButton26");
            Till.OnDialog<ChoiceForm>(choice =>
            {
                Till.OnDialog<EntryEditorDialog>(dialog => Answer(dialog, string.Empty, "S", "1"));
                Till.Click(choice, "yesButton");
            });
            Till.Click(form, "slotButton26");
            Assert.Null(PosData.ProductStore.FindPayment("1,26"));
        }

        [Fact]
        public void ThePickModeCodeGuardsPickMode()
        {
            MainForm form = Till.Open();
            PosData.SetPickModeCode("77");
            Till.Type(form, "78");
            Till.Click(form, "PickModeButton");
            Assert.True(Till.Get<Button>(form, "ConfirmButton").Enabled);
            Assert.Equal(string.Empty, Till.Get<string>(form, "entry"));

            Till.Type(form, "77");
            Till.Click(form, "PickModeButton");
            Assert.False(Till.Get<Button>(form, "ConfirmButton").Enabled);
            Till.Type(form, "5");
            Till.Click(form, "ExitButton");
            Assert.Equal(string.Empty, Till.Get<string>(form, "entry"));
        }

        [Fact]
        public void ATypedProductCodeAddsAnItemWithOneOptionPerGroup()
        {
            MainForm form = Till.OpenWithOptions();
            CartItem item = Till.AddItem(form, "11", "slotButton1", "slotButton3", "slotButton2");

            Assert.Equal("11", item.GetProductCode());
            Assert.Equal(new string[] { "1,3", "1,2" }, item.GetModifiers());
            Assert.Equal(1, item.GetQuantity());
            Assert.True(item.GetNeedsCooking());
            Assert.Same(item, PosData.ItemStore.FindReceipt(item.GetNote()));
            Assert.Contains(item.GetNote(), Till.Get<SaleOrder>(form, "CurrentCheck").Additions());
            Assert.Equal(2.5m, Till.Due(form));
            Assert.True(Till.Get<Button>(form, "ConfirmButton").Enabled);
        }

        [Fact]
        public void AnOptionPickedOnAnotherPageReplacesThePickOfItsGroup()
        {
            PosData.ProductStore.TryAddPayment(new ModifierOption(2, 1, "A3", "A", 3m));
            MainForm form = Till.OpenWithOptions();
            CartItem item = Till.AddItem(form, "11", "slotButton1", "nextPageButton", "slotButton1");
            Assert.Equal(new string[] { "2,1" }, item.GetModifiers());
        }

        [Fact]
        public void AnUnknownCodeOrACancelAddsNothing()
        {
            MainForm form = Till.OpenWithOptions();
            Till.Type(form, "99");
            Till.Click(form, "ConfirmButton");
            Assert.True(Till.Get<Button>(form, "ConfirmButton").Enabled);

            Till.Type(form, "12");
            Till.Click(form, "ConfirmButton");
            Till.Click(form, "slotButton1");
            Till.Type(form, "4");
            Till.Click(form, "confirmToggle");
            Assert.Empty(Till.Get<SaleOrder>(form, "CurrentCheck").Additions());
            Assert.True(Till.Get<Button>(form, "ConfirmButton").Enabled);
            Assert.Equal(string.Empty, Till.Get<string>(form, "entry"));

            // With a line selected, an unknown code opens nothing either.
            CartItem item = Till.AddItem(form, "11", "slotButton2");
            Till.Type(form, "99");
            Till.Click(form, "ConfirmButton");
            Assert.True(Till.Get<Button>(form, "ConfirmButton").Enabled);
            Assert.Equal(string.Empty, Till.Get<string>(form, "entry"));
            Assert.Equal(new string[] { "1,2" }, item.GetModifiers());
        }

        [Fact]
        public void ConfirmWithNothingTypedChangesTheSelectedItemsOptions()
        {
            MainForm form = Till.OpenWithOptions();
            CartItem item = Till.AddItem(form, "12", "slotButton2", "slotButton3");

            Till.Click(form, "ConfirmButton");
            Assert.Equal(Color.Red, Till.Get<Button>(form, "slotButton2").ForeColor);
            Assert.Equal(Color.Black, Till.Get<Button>(form, "slotButton1").ForeColor);
            Till.Click(form, "slotButton2");
            Till.Click(form, "slotButton1");
            Till.Click(form, "ExitButton");

            Assert.Equal(new string[] { "1,3", "1,1" }, item.GetModifiers());
            Assert.Equal(1.5m, Till.Due(form));
            Assert.Contains(item, Till.Get<MouseIgnoringListBox>(form, "ItemList").Items.Cast<object>());
        }

        [Fact]
        public void RemovingAnItemAsksThePasswordOnlyOnceItWentToTheKitchen()
        {
            MainForm form = Till.OpenWithOptions();
            CartItem first = Till.AddItem(form, "11");
            PosData.SetRemovalPassword("99");
            Till.Click(form, "SelectButton");
            Assert.DoesNotContain(first.GetNote(), Till.Get<SaleOrder>(form, "CurrentCheck").Additions());

            CartItem sent = Till.AddItem(form, "12", "slotButton3");
            sent.SetNeedsCooking(false);
            Till.Click(form, "SelectButton");
            Till.Type(form, "98");
            Till.Click(form, "ExitButton");
            for (int i = 0; i < 40; i++)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }
            Assert.Contains(sent.GetNote(), Till.Get<SaleOrder>(form, "CurrentCheck").Additions());

            Till.Type(form, "99");
            Till.Click(form, "ExitButton");
            Assert.Empty(Till.Get<SaleOrder>(form, "CurrentCheck").Additions());
            Assert.Equal(0m, Till.Due(form));
            Assert.Empty(Till.Get<System.Collections.Stack>(form, "undoStack"));
        }

        [Fact]
        public void WithNoPasswordAnItemGoesAtOnceAndTheTotalsFollow()
        {
            MainForm form = Till.OpenWithOptions();
            CartItem item = Till.AddItem(form, "11", "slotButton2");
            item.SetNeedsCooking(false);
            Label due = Till.Get<Label>(form, "summaryValueLabel1");
            due.Text = string.Empty;
            Till.Click(form, "SelectButton");
            Assert.Empty(Till.Get<SaleOrder>(form, "CurrentCheck").Additions());
            Assert.NotEqual(string.Empty, due.Text);
        }

        [Fact]
        public void TheAmountDueFollowsTheTaxMode()
        {
            MainForm form = Till.OpenWithOptions();
            Till.AddItem(form, "11", "slotButton4");
            PosData.SetTaxRate(10m);
            Assert.Equal(10m, Till.Due(form));
            PosData.SetTaxMode(TaxModes.taxInclusive);
            Assert.Equal(10m, Till.Due(form));
            PosData.SetTaxMode(TaxModes.taxExclusive);
            Assert.Equal(11m, Till.Due(form));
            PosData.SetCoverChargeType(CoverChargeTypes.income);
            Till.Get<SaleOrder>(form, "CurrentCheck").CoverCharge(10m);
            Assert.Equal(22m, Till.Due(form));
            PosData.SetCoverChargeType(CoverChargeTypes.gratuity);
            Assert.Equal(21m, Till.Due(form));
        }
    }
}
