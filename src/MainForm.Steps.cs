using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

using FenveVik.Utils;

internal sealed partial class MainForm : Form, IScreenCommands, IPrinterCommands
{
    private System.ComponentModel.Container components;
    private Button ConfirmButton;
    private Button AdminButton;
    private Button PickModeButton;
    private Panel sidePanel;
    private Panel totalsPanel;
    private Button nextPageButton;
    private Button previousPageButton;
    private Button slotButton1;
    private Button slotButton2;
    private Button slotButton3;
    private Button slotButton4;
    private Button slotButton5;
    private Button slotButton6;
    private Button slotButton7;
    private Button slotButton8;
    private Button slotButton9;
    private Button slotButton10;
    private Button slotButton11;
    private Button slotButton12;
    private Button slotButton13;
    private Button slotButton14;
    private Button slotButton15;
    private Button slotButton16;
    private Button slotButton17;
    private Button slotButton18;
    private Button slotButton19;
    private Button slotButton20;
    private Button slotButton21;
    private Button slotButton22;
    private Button slotButton23;
    private Button slotButton24;
    private Button slotButton25;
    private Button slotButton26;
    private Button slotButton27;
    private TimedLabel titleLabel;
    private TimedLabel valueLabel;
    private TimedButton confirmToggle;
    private Button CloseButton;
    private Button ScrollDownButton;
    private Button SelectButton;
    private Button ScrollUpButton;
    private MouseIgnoringListBox ItemList;
    private Label clockLabel;
    private System.Windows.Forms.Timer refreshTimer;
    private TimedButton ExitButton;

    private SaleOrder CurrentCheck;
    private int FirstItemIndex;
    private int printedLines;
    private int pageIndex;
    private int currentPage;
    private int tickCount;
    private int secondsLeft;
    private int daysRemaining;
    private bool dueWarningPending;
    private string countdownMessage;
    private string pendingRemovalKey;
    private System.Windows.Forms.Timer countdownTimer;
    private ActionHandler onDone;
    private Stack undoStack;
    private ApplyItemHandler commandHandler;
    private SelectionHandler selectionHandler;
    private List<ModifierOption> selectedEntries;
    private MultiSelectionHandler multiSelectionHandler;
    private List<ModifierOption> multiSelectedEntries;
    private AlertRequest folder;

    /// <summary>
    /// What was typed on the number pad since the last step or lookup.
    /// </summary>
    private string entry = string.Empty;
    /// <summary>
    /// The callback of the keypad step that is running.
    /// </summary>
    private Delegate step;
    /// <summary>
    /// Whether the ExitButton was enabled before the step borrowed it.
    /// </summary>
    private bool exitButtonEnabled;
    private Button[] slotButtons;
    private Button[] tableButtons;

    public MainForm()
    {
        this.InitializeComponent();
        this.undoStack = new Stack();
        this.slotButtons = new Button[] { this.slotButton1, this.slotButton2, this.slotButton3, this.slotButton4, this.slotButton5, this.slotButton6, this.slotButton7, this.slotButton8, this.slotButton9, this.slotButton10, this.slotButton11, this.slotButton12, this.slotButton13, this.slotButton14, this.slotButton15, this.slotButton16, this.slotButton17, this.slotButton18, this.slotButton19, this.slotButton20, this.slotButton21, this.slotButton22, this.slotButton23, this.slotButton24, this.slotButton25, this.slotButton26, this.slotButton27 };
        this.tableButtons = new Button[] { this.totalsSlotButton1, this.totalsSlotButton2, this.totalsSlotButton3, this.totalsSlotButton4, this.totalsSlotButton5, this.totalsSlotButton6, this.totalsSlotButton7, this.totalsSlotButton8, this.totalsSlotButton9, this.totalsSlotButton10, this.totalsSlotButton11, this.totalsSlotButton12 };
        foreach (Button key in new Button[] { this.keyButton1, this.keyButton2, this.keyButton3, this.keyButton4, this.keyButton5, this.keyButton6, this.keyButton7, this.keyButton8, this.keyButton9, this.keyButton10, this.wideKeyButton })
        {
            key.Click += new System.EventHandler(this.OnKeyClicked);
        }
        this.functionButton1.Click += new System.EventHandler(this.OnFunctionClicked);
        this.functionButton2.Click += new System.EventHandler(this.OnFunctionClicked);
        this.functionButton3.Click += new System.EventHandler(this.OnFunctionClicked);
        this.totalsPreviousPageButton.Click += new System.EventHandler(this.PreviousPage);
        this.totalsNextPageButton.Click += new System.EventHandler(this.NextPage);
        // Table pages run 1 to 3 and option pages 1 to 5; page 0 would leave the grid unpaged.
        this.pageIndex = 1;
        this.RefreshPage();
        this.currentPage = 1;
        this.RefreshNavigation();
        this.LoadCheck();
        this.RefreshPanels();
    }

    #region Entry and steps

    private void OnKeyClicked(object sender, EventArgs e)
    {
        this.entry += (sender as Button).Text;
        this.ShowStatus(this.entry);
    }

    private void ResetEntry()
    {
        this.entry = string.Empty;
        this.ShowStatus(this.entry);
    }

    private void ShowStatus(string text)
    {
        this.valueLabel.Text = text;
    }

    /// <summary>
    /// A keypad step: the ExitButton confirms what was typed and confirmToggle cancels, as in the
    /// select modes. The caller has already locked the keys and pushed the panel state.
    /// </summary>
    private void BeginStep(Delegate step)
    {
        this.step = step;
        this.entry = string.Empty;
        this.exitButtonEnabled = this.ExitButton.Enabled;
        this.confirmToggle.Click += new System.EventHandler(this.OnStepCancelled);
        this.confirmToggle.SetMouseEnterEventHandler(true);
        this.ExitButton.Click -= new System.EventHandler(this.OnExitClicked);
        this.ExitButton.Click += new System.EventHandler(this.OnStepConfirmed);
        this.ExitButton.SetMouseEnterEventHandler(true);
        this.ExitButton.Enabled = true;
    }

    /// <summary>
    /// Runs before the callback, because the callback may start the next step. The ExitButton goes
    /// back to Exit as it was before the step, and what was typed is taken out of the entry.
    /// </summary>
    private string EndStep()
    {
        string typed = this.entry;
        this.entry = string.Empty;
        this.ExitButton.Enabled = this.exitButtonEnabled;
        this.ExitButton.SetMouseEnterEventHandler(false);
        this.ExitButton.Click -= new System.EventHandler(this.OnStepConfirmed);
        this.ExitButton.Click += new System.EventHandler(this.OnExitClicked);
        this.confirmToggle.SetMouseEnterEventHandler(false);
        this.confirmToggle.Click -= new System.EventHandler(this.OnStepCancelled);
        return typed;
    }

    /// <summary>
    /// Amounts that are empty or do not parse count as zero. The change step reads the typed
    /// number as the payment method.
    /// </summary>
    private void OnStepConfirmed(object sender, EventArgs e)
    {
        string typed = this.EndStep();
        decimal value;
        decimal.TryParse(typed, out value);
        if (this.step is NextStep)
        {
            ((NextStep)this.step)(PaymentAction.Confirm, value);
        }
        else if (this.step is AmountStep)
        {
            ((AmountStep)this.step)(CoverChargeAction.Confirm, value);
        }
        else if (this.step is SeatNumberHandler)
        {
            ((SeatNumberHandler)this.step)(QuantityAction.Confirm, (int)value);
        }
        else if (this.step is ChangeStep)
        {
            ((ChangeStep)this.step)(PaymentSelector.Confirm, (PaymentMethods)(int)value);
        }
        else
        {
            ((CodeStep)this.step)(ResultKind.Confirm, typed);
        }
    }

    private void OnStepCancelled(object sender, EventArgs e)
    {
        this.EndStep();
        if (this.step is NextStep)
        {
            ((NextStep)this.step)(PaymentAction.Cancel, 0m);
        }
        else if (this.step is AmountStep)
        {
            ((AmountStep)this.step)(CoverChargeAction.Cancel, 0m);
        }
        else if (this.step is SeatNumberHandler)
        {
            ((SeatNumberHandler)this.step)(QuantityAction.Cancel, 0);
        }
        else if (this.step is ChangeStep)
        {
            ((ChangeStep)this.step)(PaymentSelector.Cancel, PaymentMethods.cash);
        }
        else
        {
            ((CodeStep)this.step)(ResultKind.Cancel, string.Empty);
        }
    }

    private void RequestCode(CodeStep step)
    {
        this.BeginStep(step);
    }

    #endregion
    #region Lookup, pick mode and the function keys

    /// <summary>
    /// A typed product code starts a new item of that product; with nothing typed, the selected
    /// line's options are chosen again.
    /// </summary>
    private void OpenLookup()
    {
        AlertRequest product = PosData.TableStore.FindCoverCharge(this.entry);
        CartItem item = this.entry.Length == 0 ? this.ItemList.SelectedItem as CartItem : null;
        this.ResetEntry();
        if (product == null & item == null)
        {
            return;
        }
        this.ResetPanels();
        this.ExitButton.Enabled = false;
        this.ConfirmButton.Enabled = false;
        this.AdminButton.Enabled = false;
        this.PickModeButton.Enabled = false;
        this.PushPanelState();
        if (product != null)
        {
            this.SetMultiSelectHandler(new MultiSelectionHandler(this.AddCheckItem), product);
        }
        else
        {
            this.LoadSelectionFromKeys(new SelectionHandler(this.ChangeCheckItem), item.GetModifiers());
        }
    }

    /// <summary>
    /// The new item is still to be sent to the kitchen, which its needs-cooking flag marks.
    /// </summary>
    private void AddCheckItem(MultiSelectionResult result, AlertRequest product, ReadOnlyCollection<ModifierOption> options)
    {
        if (result == MultiSelectionResult.Confirmed)
        {
            CartItem item = new CartItem();
            item.SetNote(Guid.NewGuid().ToString());
            item.SetQuantity(1);
            item.SetProductCode(product.ToKey());
            foreach (ModifierOption option in options)
            {
                item.AddModifier(option.ToKey());
            }
            item.SetNeedsCooking(true);
            PosData.ItemStore.TryAddReceipt(item);
            this.SelectCheckKey(item.GetNote());
        }
        this.EndLookup();
    }

    private void ChangeCheckItem(SelectionResult result, ReadOnlyCollection<ModifierOption> options)
    {
        if (result == SelectionResult.Confirmed)
        {
            List<string> keys = new List<string>();
            foreach (ModifierOption option in options)
            {
                keys.Add(option.ToKey());
            }
            (this.ItemList.SelectedItem as CartItem).SetModifiers(keys.AsReadOnly());
            this.RefreshCheck();
        }
        this.EndLookup();
    }

    private void EndLookup()
    {
        this.ResetEntry();
        this.PopPanelState();
        this.ExitButton.Enabled = true;
        this.ConfirmButton.Enabled = true;
        this.AdminButton.Enabled = true;
        this.PickModeButton.Enabled = true;
        this.RefreshPanels();
        this.RefreshTotals();
    }

    /// <summary>
    /// Pick mode opens when no code is set or the typed entry matches it.
    /// </summary>
    private void OpenPickMode(string code)
    {
        if (code.Equals(string.Empty) | code.Equals(this.entry))
        {
            this.BeginBusy();
            return;
        }
        this.ResetEntry();
    }

    /// <summary>
    /// Not while a step or mode runs, nor while the keys are locked.
    /// </summary>
    private void OnFunctionClicked(object sender, EventArgs e)
    {
        if (this.undoStack.Count > 0 | !this.ConfirmButton.Enabled)
        {
            return;
        }
        if (sender == this.functionButton1)
        {
            this.BeginPrintReceipt();
        }
        else if (sender == this.functionButton2)
        {
            this.BeginTipEntry();
        }
        else
        {
            this.OpenSplit();
        }
    }

    private void OpenSplit()
    {
        TransferForm split = new TransferForm();
        split.SetOrder(this.CurrentCheck);
        split.ShowDialog();
        split.Dispose();
        this.RefreshCheck();
        this.RefreshTotals();
    }

    #endregion
    #region Grids

    /// <summary>
    /// Shows the twelve table checks of the current page.
    /// </summary>
    private void ShowPage()
    {
        this.totalsPageLabel.Text = this.pageIndex.ToString();
        for (int slot = 1; slot <= 12; slot++)
        {
            SaleOrder order = PosData.PaymentStore.FindTax(this.pageIndex + "_" + slot);
            this.tableButtons[slot - 1].Tag = order;
            this.tableButtons[slot - 1].Text = order == null ? string.Empty : order.Reference();
        }
    }

    /// <summary>
    /// Fills the option buttons of the current page from the product store.
    /// </summary>
    private void LoadPageButtons()
    {
        this.ResetSlotColors();
        for (int slot = 1; slot <= 27; slot++)
        {
            ModifierOption option = PosData.ProductStore.FindPayment(this.currentPage + "," + slot);
            this.GetSlotButton(slot).Tag = option;
            this.GetSlotButton(slot).Text = option == null ? string.Empty : option.Name;
        }
        this.sidePageLabel.Text = this.currentPage.ToString();
    }

    private void UpdateNavigation()
    {
        this.LoadPageButtons();
    }

    private Button GetSlotButton(int slot)
    {
        return this.slotButtons[slot - 1];
    }

    private int GetSlotIndex(Button button)
    {
        return Array.IndexOf(this.slotButtons, button) + 1;
    }

    private void HighlightButton(Button button)
    {
        button.ForeColor = Color.Red;
    }

    private void ResetSlotColors()
    {
        foreach (Button button in this.slotButtons)
        {
            button.ForeColor = Color.Black;
        }
    }

    /// <summary>
    /// The options are chosen from the option pages, starting at the first, under the product's
    /// name.
    /// </summary>
    private void LoadFolder(AlertRequest request)
    {
        this.currentPage = 1;
        this.LoadPageButtons();
        this.SetStatusText(request.GetName(), true, ContentAlignment.MiddleCenter, string.Empty, false, ContentAlignment.MiddleLeft);
    }

    #endregion
    #region Screen state and panels

    private void SetScreenState(ScreenState state)
    {
        this.RefreshTotals();
        if (state == ScreenState.Ready)
        {
            this.ShowPage();
        }
    }

    private void ShowItemList()
    {
        this.ItemList.Visible = true;
    }

    private void HideItemList()
    {
        this.ItemList.Visible = false;
    }

    private void ShowButtons()
    {
        this.listButtonsPanel.Visible = true;
    }

    private void HideButtons()
    {
        this.listButtonsPanel.Visible = false;
    }

    private void ShowTotals()
    {
        this.totalsPanel.Visible = true;
    }

    private void HideTotals()
    {
        this.totalsPanel.Visible = false;
    }

    private void ShowSidePanel()
    {
        this.sidePanel.Visible = true;
    }

    private void HideSidePanel()
    {
        this.sidePanel.Visible = false;
    }

    private void ShowExitButton()
    {
        this.ExitButton.Visible = true;
    }

    private void HideExitButton()
    {
        this.ExitButton.Visible = false;
    }

    private void StartRefresh()
    {
        this.refreshTimer.Start();
    }

    private void StopRefresh()
    {
        this.refreshTimer.Stop();
    }

    #endregion
    #region Totals and payment options

    /// <summary>
    /// The summary rows: amount due, tips (Tip), cash or other tender (CashPaid, OtherPaid)
    /// and change (ChangeDue).
    /// </summary>
    private void RefreshTotals()
    {
        this.ShowTotalDue(this.GetTotalDue());
        this.ShowTip(this.CurrentCheck.Tip());
        this.ShowCashPaid(this.CurrentCheck.CashPaid());
        this.ShowChangeDue(this.CurrentCheck.ChangeDue());
    }

    private void ShowTotalDue(decimal amount)
    {
        this.summaryCaptionLabel1.Text = StringTable.Get(-445520601);
        this.summaryValueLabel1.Text = amount.ToString(StringTable.Get(-445527978));
    }

    private void ShowTip(decimal amount)
    {
        this.summaryCaptionLabel2.Text = StringTable.Get(-445520626);
        this.summaryValueLabel2.Text = amount.ToString(StringTable.Get(-445527978));
    }

    private void ShowCashPaid(decimal amount)
    {
        this.summaryCaptionLabel3.Text = StringTable.Get(-445520658);
        this.summaryValueLabel3.Text = amount.ToString(StringTable.Get(-445527978));
    }

    private void ShowOtherPaid(decimal amount)
    {
        this.summaryValueLabel3.Text = amount.ToString(StringTable.Get(-445527978));
    }

    private void ShowPaymentMethod(PaymentMethods method)
    {
        switch (method)
        {
            case PaymentMethods.card:
            case PaymentMethods.cashAndCard:
                this.summaryCaptionLabel3.Text = StringTable.Get(-445520708);
                break;
            case PaymentMethods.cheque:
            case PaymentMethods.cashAndCheque:
                this.summaryCaptionLabel3.Text = StringTable.Get(-445520811);
                break;
            case PaymentMethods.other:
            case PaymentMethods.cashAndOther:
                this.summaryCaptionLabel3.Text = StringTable.Get(-445520886);
                break;
            default:
                this.summaryCaptionLabel3.Text = StringTable.Get(-445520658);
                break;
        }
    }

    private void ShowChangeDue(decimal amount)
    {
        this.summaryCaptionLabel4.Text = StringTable.Get(-445520761);
        this.summaryValueLabel4.Text = amount.ToString(StringTable.Get(-445527978));
    }

    private void ShowCovers(int covers)
    {
        this.SetStatusText(covers.ToString(), false, ContentAlignment.MiddleRight, string.Empty, false, ContentAlignment.MiddleRight);
    }

    /// <summary>
    /// Shows the receipt body just written and the two sale keys beside the green button.
    /// </summary>
    private void ShowPaymentOptions()
    {
        this.ShowItemList();
        this.saleConfirmButton.Visible = true;
        this.saleCancelButton.Visible = true;
    }

    private void OnSaleConfirmClicked(object sender, EventArgs e)
    {
        this.saleConfirmButton.Visible = false;
        this.saleCancelButton.Visible = false;
        this.HandleSaleAction(SaleAction.Confirm);
    }

    private void OnSaleCancelClicked(object sender, EventArgs e)
    {
        this.saleConfirmButton.Visible = false;
        this.saleCancelButton.Visible = false;
        this.HandleSaleAction(SaleAction.Cancel);
    }

    #endregion

    private enum SaleAction { Confirm, Cancel }
    private enum PaymentAction { Confirm, Cancel }
    private enum CoverChargeAction { Confirm, Cancel }
    private enum QuantityAction { Confirm, Cancel }
    private enum PaymentSelector { Confirm, Cancel }
    /// <summary>
    /// The code prompt answers Accepted or Cancelled and the password prompt Confirm or Cancel,
    /// through the same keypad step.
    /// </summary>
    private enum ResultKind { Confirm, Cancel, Accepted = Confirm, Cancelled = Cancel }
    private enum PickResult { Selected, Cancelled }
    private enum SelectionResult { Confirmed, Cancelled }
    private enum MultiSelectionResult { Confirmed, Cancelled }
    private enum ScreenState { Ready, Ordering }
    /// <summary>
    /// None, Edit and Delete match ChoiceForm's Cancel, Yes and No; the menu entries match
    /// ChoiceDialog's Server, Client, Update, Install and Upgrade.
    /// </summary>
    private enum ChoiceResult { None = 0, Edit = 1, Delete = 2, Summary = 1, Discounts = 2, Report = 3, Setup = 4, GratuityReport = 5 }
    private enum OrderView { }
    private enum Payment { }
    private enum Adjustment { }
    private enum ReceiptSender { }
    private enum TransactionSelector { }
}
