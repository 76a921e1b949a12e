/*
 * Drives the check screen of the main form: the two status labels, a one-second countdown, a
 * periodic refresh timer that runs the session checks, the admin menu flow, the check's money
 * amounts, and the receipt text. The receipt text goes both into the on-screen ItemList and into a
 * ReceiptWriter for printing. Status text is saved on undoStack when the admin menu opens and
 * restored when it closes. SetStatusText also shows a one-shot due warning that
 * UpdateDaysRemaining arms from the refresh schedule. BuildReceiptHeader and BuildReceiptBody keep
 * FirstItemIndex and printedLines, which RefreshReceiptHeader and ClearReceiptLines rely on to
 * edit or remove exactly the lines they added.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using FenveVik.Utils;

internal sealed partial class MainForm : Form, IScreenCommands, IPrinterCommands
{
    /// <summary>
    /// Steps back through pages 1 to 3, wrapping from 1 to 3. It relies on pageIndex already lying
    /// in that range, because a start of 0 would go to -1 with no wrap. ShowPage then draws the
    /// chosen page.
    /// </summary>
    private void PreviousPage(object sender, EventArgs e)
    {
        pageIndex--;
        if (pageIndex == 0)
        {
            pageIndex = 3;
        }
        ShowPage();
    }
    /// <summary>
    /// Steps forward with the mirror wrap from 3 to 1, so together with PreviousPage the index
    /// cycles 1, 2, 3.
    /// </summary>
    private void NextPage(object sender, EventArgs e)
    {
        pageIndex++;
        if (pageIndex == 4)
        {
            pageIndex = 1;
        }
        ShowPage();
    }

    /// <summary>
    /// Sets both status labels in one call. An empty value also triggers any pending due warning:
    /// the value label then shows the days-remaining text centred in red. Every other call sets the
    /// colour to lime, which undoes an earlier red warning.
    /// </summary>
    private void SetStatusText(string title, bool titleHighlighted, ContentAlignment titleAlign, string value, bool valueHighlighted, ContentAlignment valueAlign)
    {
        titleLabel.Text = title;
        titleLabel.SetHighlighted(titleHighlighted);
        titleLabel.TextAlign = titleAlign;
        valueLabel.Text = value;
        valueLabel.SetHighlighted(valueHighlighted);
        valueLabel.TextAlign = valueAlign;
        if (value.Equals(string.Empty) && dueWarningPending)
        {
            valueLabel.Text = StringTable.Get(-445521333) + daysRemaining + StringTable.Get(-445521300);
            valueLabel.SetHighlighted(true);
            valueLabel.TextAlign = ContentAlignment.MiddleCenter;
            valueLabel.ForeColor = Color.Red;
            // Clearing the flag makes the warning show once; the next empty-value call takes the
            // lime path unless UpdateDaysRemaining arms it again.
            dueWarningPending = false;
            return;
        }
        valueLabel.ForeColor = Color.Lime;
    }

    /// <summary>
    /// Blanks both labels and left-aligns them. Unlike SetStatusText, it leaves ForeColor as it is,
    /// so a red warning colour stays until the next SetStatusText.
    /// </summary>
    private void ClearStatus()
    {
        titleLabel.Text = string.Empty;
        titleLabel.SetHighlighted(false);
        titleLabel.TextAlign = ContentAlignment.MiddleLeft;
        valueLabel.Text = string.Empty;
        valueLabel.SetHighlighted(false);
        valueLabel.TextAlign = ContentAlignment.MiddleLeft;
    }

    /// <summary>
    /// Shows message with a seconds count on the title label and calls done when the count runs
    /// out. With seconds 3 it shows 3 now and 2 and 1 on the next two ticks; the third tick, about
    /// three seconds in, clears the status and calls done. The value passed is empty, so a pending
    /// due warning appears in the value label during the countdown.
    /// </summary>
    private void StartCountdown(string message, int seconds, ActionHandler done)
    {
       countdownMessage = message;
       secondsLeft = seconds;
       onDone = done;
       // The countdown state lives in countdownMessage, secondsLeft and onDone, which
       // OnCountdownTick reads. Starting a second countdown before the first ends overwrites these
       // fields.
       countdownTimer = new Timer();
       countdownTimer.Interval = 1000;
       countdownTimer.Tick += new EventHandler(OnCountdownTick);
       countdownTimer.Start();
       SetStatusText(countdownMessage + StringTable.Get(-445521285) + secondsLeft + StringTable.Get(-445521403), false, ContentAlignment.MiddleCenter, string.Empty, false, ContentAlignment.BottomLeft);
    }

    /// <summary>
    /// Runs once a second while the countdown timer is on. Each tick above zero redraws the same
    /// message with the lower count.
    /// </summary>
    private void OnCountdownTick(object sender, EventArgs e)
    {
        secondsLeft--;
        if (secondsLeft > 0)
        {
            SetStatusText(countdownMessage + StringTable.Get(-445521285) + secondsLeft + StringTable.Get(-445521403), false, ContentAlignment.MiddleCenter, string.Empty, false, ContentAlignment.BottomLeft);
            return;
        }
        // The timer is stopped before the status is cleared and onDone runs, so no further tick
        // arrives and the callback runs once.
        countdownTimer.Stop();
        ClearStatus();
        onDone();
    }

    /// <summary>
    /// Passes straight through to StartCountdown.
    /// </summary>
    private void ShowCountdown(string message, int seconds, ActionHandler done)
    {
        StartCountdown(message, seconds, done);
    }

    /// <summary>
    /// Shows the check reference and the label of the printer cell found for the check's till on
    /// the title label. When there is no current check, or no cell is found, the status is left
    /// unchanged.
    /// </summary>
    private void ShowCheckTitle()
    {
        if (CurrentCheck != null)
        {
            GridCell cell = PosData.OrderStore.FindReceiptPrinter(CurrentCheck.Till());
            if (cell != null)
            {
                SetStatusText(StringTable.Get(-445521387) + CurrentCheck.Reference() + StringTable.Get(-445521373) + cell.GetLabel(), false, ContentAlignment.MiddleLeft, string.Empty, false, ContentAlignment.MiddleLeft);
            }
        }
    }

    /// <summary>
    /// Saves both labels on undoStack, then blanks them. The property changes sit inside a
    /// SuspendLayout/ResumeLayout pair so they are laid out once. Each push must be matched by
    /// exactly one PopPanelState.
    /// </summary>
    private void PushPanelState()
    {
        FieldLayout state = new FieldLayout(titleLabel.Text, titleLabel.IsHighlighted(), titleLabel.TextAlign, valueLabel.Text, valueLabel.IsHighlighted(), valueLabel.TextAlign);
        undoStack.Push(state);
        SuspendLayout();
        titleLabel.Text = string.Empty;
        titleLabel.SetHighlighted(false);
        titleLabel.TextAlign = ContentAlignment.MiddleLeft;
        valueLabel.Text = string.Empty;
        valueLabel.SetHighlighted(false);
        valueLabel.TextAlign = ContentAlignment.MiddleLeft;
        ResumeLayout();
    }

    private void PopPanelState()
    {
        // Stack.Pop on an empty stack throws InvalidOperationException, so this needs a prior
        // PushPanelState.
        FieldLayout state = undoStack.Pop() as FieldLayout;
        SuspendLayout();
        titleLabel.Text = state.Title();
        titleLabel.SetHighlighted(state.IsTitleHighlighted());
        titleLabel.TextAlign = state.TitleAlignment();
        // A saved value that starts with this prefix is not restored and the value label is left
        // blank. Every other value returns as saved.
        if (state.Value().StartsWith(StringTable.Get(-445521345)))
        {
            valueLabel.Text = string.Empty;
        }
        else
        {
            valueLabel.Text = state.Value();
        }
        valueLabel.SetHighlighted(state.IsValueHighlighted());
        valueLabel.TextAlign = state.ValueAlignment();
        ResumeLayout();
    }

    /// <summary>
    /// Brings the panels back, then subscribes events and starts the refresh. This is the reverse
    /// of ResetPanels, which stops the refresh and unsubscribes first and hides the lists last.
    /// </summary>
    private void RefreshPanels()
    {
        ShowItemList();
        ShowTotals();
        ShowButtons();
        ShowSidePanel();
        SubscribeEvents();
        StartRefresh();
    }

    private void ResetPanels()
    {
        StopRefresh();
        UnsubscribeEvents();
        HideButtons();
        HideItemList();
    }

    /// <summary>
    /// Gives the confirm toggle keyboard focus when the form loads.
    /// </summary>
    private void OnFormLoad(object sender, EventArgs e)
    {
        ActiveControl = confirmToggle;
    }

    #region Event handlers

    /// <summary>
    /// Runs the day-change check once before the periodic refresh starts. A stale activation is
    /// therefore handled at startup rather than after the first full cycle of 3600 ticks.
    /// </summary>
    private void OnFormShown(object sender, EventArgs e)
    {
       ResetIfDayChanged();
       refreshTimer.Start();
    }

    /// <summary>
    /// Applies only when the session is activated and today is later than the activation date;
    /// DateTime.Today carries no time, so this is a date comparison. The reset clears the printer
    /// port and the activation key, reloads settings and returns to the default check.
    /// ResetIfExpired and ResetIfFlagged run the same four steps under other conditions.
    /// </summary>
    private void ResetIfDayChanged()
    {
        if (PosData.GetCurrentSession().IsActivated() && DateTime.Today > PosData.GetCurrentSession().GetActivationDate())
        {
            PosData.SetPrinterPort(string.Empty);
            PosData.GetCurrentSession().ClearActivationKey();
            PosData.ReloadSettings();
            ResetToDefaultCheck();
        }
    }

    /// <summary>
    /// When the session is activated and today has reached the ping date, stores the whole days
    /// from the ping date to the activation date. For example, a ping date on the 3rd and an
    /// activation date on the 10th give 7. It then arms the one-shot warning that SetStatusText
    /// shows. A ping date later than the activation date gives a negative count.
    /// </summary>
    private void UpdateDaysRemaining()
    {
        if (PosData.GetCurrentSession().IsActivated() && DateTime.Today >= PosData.GetCurrentSession().GetPingDate())
        {
            daysRemaining = (PosData.GetCurrentSession().GetActivationDate() - PosData.GetCurrentSession().GetPingDate()).Days;
            dueWarningPending = true;
        }
    }

    /// <summary>
    /// Runs the same reset as ResetIfDayChanged, applied when the cover charge start date lies
    /// after today.
    /// </summary>
    private void ResetIfExpired()
    {
        if (PosData.GetCurrentSession().IsActivated() && PosData.GetCoverChargeStartDate() > DateTime.Today)
            {
                PosData.SetPrinterPort(string.Empty);
                PosData.GetCurrentSession().ClearActivationKey();
                PosData.ReloadSettings();
                ResetToDefaultCheck();
            }
    }

    /// <summary>
    /// Runs the same reset, applied when IsReadyToPrint reports true for an activated session.
    /// </summary>
    private void ResetIfFlagged()
    {
        if (PosData.GetCurrentSession().IsActivated() && PosData.IsReadyToPrint())
        {
            PosData.SetPrinterPort(string.Empty);
            PosData.GetCurrentSession().ClearActivationKey();
            PosData.ReloadSettings();
            ResetToDefaultCheck();
        }
    }
    /// <summary>
    /// Called on every third refresh tick.
    /// </summary>
    private void FlushPendingUpdates()
    {
        PosData.FinishTransaction();
    }

    /// <summary>
    /// Stops the timer while it works and restarts it at the end, so a slow tick cannot overlap the
    /// next one. tickCount drives a schedule counted in ticks. Every 3rd tick flushes, every 300th
    /// checks expiry, and every 600th checks the flag and refreshes the day count while it is below
    /// 5. Every 1800th tick refreshes the count, and tick 3600 runs the day check and restarts the
    /// counter.
    /// </summary>
    private void OnRefreshTick(object sender, EventArgs e)
    {
        refreshTimer.Stop();
        tickCount++;

       // The clock label is updated on every tick, whatever the schedule does.
       clockLabel.Text = PosData.GetCurrentSession().GetTimeString();

       if (tickCount % 3 == 0)
        {
            FlushPendingUpdates();
        }

        if (tickCount % 300 == 0)
        {
            ResetIfExpired();
        }
       
        if (tickCount % 600 == 0)
        {
            ResetIfFlagged();
            // At ticks 1800 and 3600 both this branch and the 1800 branch can call
            // UpdateDaysRemaining. It only sets state, so a second call gives the same result.
            if (daysRemaining < 5)
            {
                UpdateDaysRemaining();
            }
        }
      
        if (tickCount % 1800 == 0)
        {
            UpdateDaysRemaining();
        }

        if (tickCount == 3600)
        {
            ResetIfDayChanged();
            // 3600 is a multiple of 3, 300, 600 and 1800, so this tick has already run every check
            // above. Resetting to 0 repeats the same pattern and keeps the counter bounded.
            tickCount = 0;
        }
        refreshTimer.Start();
    }

    private void OnLookupClicked(object sender, EventArgs e)
    {
        OpenLookup();
    }

    private void OnAdminClicked(object sender, EventArgs e)
    {
        OpenAdminMenu();
    }

    private void OnPickModeClicked(object sender, EventArgs e)
    {
        OpenPickMode(PosData.GetPickModeCode());
    }

    /// <summary>
    /// Closes the form only when the confirmation dialog returns OK; any other result leaves it
    /// open.
    /// </summary>
    private void OnExitClicked(object sender, EventArgs e)
    {
        MessageDialog dialog = new MessageDialog();
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            Close();
        }
    } 
    #endregion

    #region Public

    /// <summary>
    /// Across RunCommand01 to RunCommand22 and RunCommand27 and 28, odd numbers show a control and
    /// even numbers hide it. RunCommand13, 15 and 19 all show sidePanel, and RunCommand14, 16 and
    /// 20 all hide it.
    /// </summary>
    public void RunCommand01()
    {
        ItemList.Visible = true;
    }
    public void RunCommand02()
    {
        ItemList.Visible = false;
    }
    /// <summary>
    /// Shows the three buttons together, as RunCommand04 hides them together; RunCommand05 to
    /// RunCommand10 toggle them one at a time.
    /// </summary>
    public void RunCommand03()
    {
        SelectButton.Visible = true;
        AdminButton.Visible = true;
        PickModeButton.Visible = true;
    }
    public void RunCommand04()
    {
        SelectButton.Visible = false;
        AdminButton.Visible = false;
        PickModeButton.Visible = false;
    }
    public void RunCommand05()
    {
        PickModeButton.Visible = true;
    }
    public void RunCommand06()
    {
        PickModeButton.Visible = false;
    }
    public void RunCommand07()
    {
       AdminButton.Visible = true;
    }
    public void RunCommand08()
    {
       AdminButton.Visible = false;
    }
    public void RunCommand09()
    {
        SelectButton.Visible = true;
    }
    public void RunCommand10()
    {
        SelectButton.Visible = false;
    }
    public void RunCommand11()
    {
        totalsPanel.Visible = true;
    }
    public void RunCommand12()
    {
        totalsPanel.Visible = false;
    }
    public void RunCommand13()
    {
        sidePanel.Visible = true;
    }
    public void RunCommand14()
    {
        sidePanel.Visible = false;
    }
    public void RunCommand15()
    {
        sidePanel.Visible = true;
    }
    public void RunCommand16()
    {
        sidePanel.Visible = false;
    }
    public void RunCommand17()
    {
        CloseButton.Visible = true;
    }
    public void RunCommand18()
    {
       CloseButton.Visible = false;
    }
    public void RunCommand19()
    {
        sidePanel.Visible = true;
    }
    public void RunCommand20()
    {
      sidePanel.Visible = false;
    }
    public void RunCommand21()
    {
        ShowTotals();
    }
    public void RunCommand22()
    {
        HideTotals();
    }
    public void RunCommand23()
    {
        RefreshMultiNavigation();
    }
    public void RunCommand24()
    {
        ReloadMultiPage();
    }
    /// <summary>
    /// Calls ShowTotals, ShowSidePanel and then HideTotals, so HideTotals runs last.
    /// </summary>
    public void RunCommand25()
    {
        ShowTotals();
        ShowSidePanel();
        HideTotals();
    }
    public void RunCommand26()
    {
        HideSidePanel();
    }
    public void RunCommand27()
    {
        ShowExitButton();
    }
    public void RunCommand28()
    {
        HideExitButton();
    }
    #endregion

    #region User choices

    /// <summary>
    /// Handles the result of a code request. Cancelled ends the admin session and restores the
    /// screen. Any kind other than Accepted or Cancelled falls through and nothing happens.
    /// </summary>
    private void HandleResult(ResultKind kind, string entry)
    {

        switch (kind)
        {
            case ResultKind.Accepted:
                // An entered code that matches the admin code opens the menu. Any other code
                // waits 3 seconds and asks again.
                if (entry.Equals(PosData.GetAdminCode()))
                {
                    ShowActionMenu();
                    return;
                }
                // The countdown's callback is PromptForResult, so a wrong code leads to a fresh
                // request after 3 seconds. This repeats until the code matches or the request is
                // cancelled.
                ShowCountdown(StringTable.Get(-445523504), 3, new ActionHandler(PromptForResult));
                return;

            case ResultKind.Cancelled:
                EndAdminMenu();
                return;
        }
    }
    /// <summary>
    /// Requests a code again with HandleResult as the next step, which closes the loop between a
    /// wrong code and the next attempt.
    /// </summary>
    private void PromptForResult()
    {
       RequestCode(new CodeStep(HandleResult));
    }
    /// <summary>
    /// Panels and keys are disabled, and the status is saved, before any prompt. EndAdminMenu
    /// undoes this on every exit path.
    /// </summary>
    private void BeginAdminMenu()
    {
        ResetPanels();
        ExitButton.Enabled = false;
        ConfirmButton.Enabled = false;
        AdminButton.Enabled = false;
        PickModeButton.Enabled = false;
        PushPanelState();
        // A code is asked for only when the admin code is not empty. Otherwise the menu opens
        // straight away.
        if (!PosData.GetAdminCode().Equals(string.Empty))
        {
            RequestCode(new CodeStep(HandleResult));
            return;
        }
        ShowActionMenu();
    }
    /// <summary>
    /// Shows the choice menu again after each action until the menu returns anything other than OK,
    /// then ends the admin session. Each action's form is modal, so the loop waits for it, and each
    /// form and each menu instance is disposed once closed.
    /// </summary>
    private void ShowActionMenu()
    {
        bool done = false;
        while (!done)
        {
            ChoiceDialog menu = new ChoiceDialog();
            if (menu.ShowDialog() == DialogResult.OK)
            {
                switch ((ChoiceResult)menu.GetResult())
                {
                    case ChoiceResult.Summary:
                        SalesSummaryForm summary = new SalesSummaryForm();
                        summary.ShowDialog();
                        summary.Dispose();
                        break;
                    case ChoiceResult.Discounts:
                        DiscountDialog discounts = new DiscountDialog();
                        discounts.ShowDialog();
                        discounts.Dispose();
                        break;
                    // Report and GratuityReport use the same chooser with a different title. A
                    // report form opens only when the chooser returns OK, and the chooser is
                    // disposed either way.
                    case ChoiceResult.Report:
                        GratuityReportDialog reportChooser = new GratuityReportDialog();
                        reportChooser.SetTitle(StringTable.Get(-445520448));
                        if (reportChooser.ShowDialog() == DialogResult.OK)
                        {
                            ReportForm report = new ReportForm(reportChooser.GetSelectedReport());
                            report.ShowDialog();
                            report.Dispose();
                        }
                        reportChooser.Dispose();
                        break;
                    case ChoiceResult.GratuityReport:
                        GratuityReportDialog gratuityChooser = new GratuityReportDialog();
                        gratuityChooser.SetTitle(StringTable.Get(-445520426));
                        if (gratuityChooser.ShowDialog() == DialogResult.OK)
                        {
                            ReportForm gratuityReport = new ReportForm(gratuityChooser.GetSelectedReport());
                            gratuityReport.ShowDialog();
                            gratuityReport.Dispose();
                        }
                        gratuityChooser.Dispose();
                        break;
                    case ChoiceResult.Setup:
                        // Setup gets RebuildReceiptHeader as its completion callback, so finishing
                        // setup redraws the on-screen receipt header.
                        SetupForm setup = new SetupForm(new SetupForm.CompleteCallback(RebuildReceiptHeader));
                        setup.ShowDialog();
                        setup.Dispose();
                        break;
                }
            }
            else
            {
                done = true;
            }
            menu.Dispose();
        }
        EndAdminMenu();
    }
    /// <summary>
    /// Closes the admin session. It returns the screen to Ready, restores the saved status,
    /// re-enables the four buttons that BeginAdminMenu disabled, and brings the panels back.
    /// </summary>
    private void EndAdminMenu()
    {
        // PopPanelState relies on the push made in BeginAdminMenu, so EndAdminMenu must not run
        // without it.
        SetScreenState(ScreenState.Ready);
        PopPanelState();
        ExitButton.Enabled = true;
        ConfirmButton.Enabled = true;
        AdminButton.Enabled = true;
        PickModeButton.Enabled = true;
        RefreshPanels();
    }
    private void OpenAdminMenu()
    {
        BeginAdminMenu();
    }
    /// <summary>
    /// Sums line totals and tax over the given item keys; keys with no stored item are skipped, and
    /// an empty list gives 0 and 0. Each line is quantity times unit price plus modifier total, for
    /// example 2 x (4.50 + 0.50) = 10.00. Inclusive mode takes out the tax already inside the line,
    /// exclusive mode computes tax to add on top, and any other mode leaves tax at 0. Tax is worked
    /// out per line and then summed.
    /// </summary>
    private void SumItemTotals(ReadOnlyCollection<string> keys, out decimal total, out decimal tax)
    {
        total = 0;
        tax = 0;

        CartItem item;
        decimal lineTotal, lineTax;
        
        foreach (string key in keys)
        {
            item = PosData.ItemStore.FindReceipt(key);
            
            if (item != null)
            {
                lineTotal = item.GetQuantity() * (item.GetUnitPrice() + item.GetModifierTotal());
                lineTax = 0;
                switch (PosData.GetTaxMode())
                {
                    case TaxModes.taxInclusive:
                        lineTax = lineTotal - lineTotal / (PosData.GetTaxRate() / 100 + 1);
                        break;

                    case TaxModes.taxExclusive:
                        lineTax = lineTotal * (PosData.GetTaxRate() / 100);
                        break;
                }
               
                total += lineTotal;
                tax += lineTax;
            }
        }
    }

    /// <summary>
    /// Returns the amount due for the current check. With tax disabled or inclusive it is items
    /// plus cover charge plus tip, since any tax is already in the item prices. With tax exclusive,
    /// item tax is added, and an income cover charge is taxed as well while a gratuity is not. For
    /// example, exclusive gratuity with items 100.00, tax 10.00, cover 5.00 and tip 2.00 gives
    /// 117.00.
    /// </summary>
    private decimal GetTotalDue()
    {
        decimal total, tax;
        SumItemTotals(CurrentCheck.Additions(), out total, out tax);
        switch (PosData.GetTaxMode())
        {
            case TaxModes.taxDisabled:
                return total + CurrentCheck.CoverCharge() + CurrentCheck.Tip();
            case TaxModes.taxInclusive:
                return total + CurrentCheck.CoverCharge() + CurrentCheck.Tip();
            case TaxModes.taxExclusive:
                switch (PosData.GetCoverChargeType())
                {
                    case CoverChargeTypes.gratuity:
                        return total + tax + CurrentCheck.CoverCharge() + CurrentCheck.Tip();
                    case CoverChargeTypes.income:
                        return total + tax + CurrentCheck.CoverCharge() + CalculateTaxAmount(CurrentCheck.CoverCharge()) + CurrentCheck.Tip();
                }
                // An exclusive-mode cover charge type outside the two cases ends here and the
                // method returns 0, as does an unlisted tax mode.
                break;
        }
        return 0;
    }
   
    /// <summary>
    /// Tax on a single amount, using the same formulas SumItemTotals applies per line. It is 0 when
    /// tax is off, the part contained in the amount when inclusive, and the extra on top when
    /// exclusive.
    /// </summary>
    private decimal CalculateTaxAmount(decimal amount)
    {
        switch (PosData.GetTaxMode())
        {
            case TaxModes.taxDisabled:
                return 0;
            case TaxModes.taxInclusive:
                return amount - amount / (PosData.GetTaxRate() / 100 + 1);
            case TaxModes.taxExclusive:
                return amount * (PosData.GetTaxRate() / 100);
        }
        return 0;
    }
    /// <summary>
    /// Cover charge triggered by head count. It applies only when Covers() is strictly greater than
    /// the threshold, so a count equal to the threshold gives 0. A percentage applies to the
    /// pre-tax item total, while an amount is charged per cover, for example 6 covers at 2.50 gives
    /// 15.00.
    /// </summary>
    private decimal GetCoverChargeWhenAbove()
    {
        decimal total, tax;
        SumItemTotals(CurrentCheck.Additions(), out total, out tax);
        // In inclusive mode the total still contains tax, so it is removed here to base the charge
        // on the pre-tax amount. Exclusive totals already leave tax out.
        if (PosData.GetTaxMode() == TaxModes.taxInclusive)
        {
            total -= tax;
        }

        if (CurrentCheck.Covers() > PosData.GetCoverChargeAmount())
        {
            switch (PosData.GetCoverChargeValueType())
            {
                case CoverChargeValueTypes.percentage:
                    return total * (PosData.GetCoverChargeValue() / 100);
                case CoverChargeValueTypes.amount:
                    return CurrentCheck.Covers() * PosData.GetCoverChargeValue();
            }
        }
        return 0;
    }
    /// <summary>
    /// Mirrors GetCoverChargeWhenAbove with a strict less-than test on the head count. A count
    /// equal to the threshold again gives 0.
    /// </summary>
    private decimal GetCoverChargeWhenBelow()
    {
        decimal total, tax;
        SumItemTotals(CurrentCheck.Additions(), out total, out tax);
        if (PosData.GetTaxMode() == TaxModes.taxInclusive)
        {
            total -= tax;
        }
        if (CurrentCheck.Covers() < PosData.GetCoverChargeAmount())
        {
            switch (PosData.GetCoverChargeValueType())
            {
                case CoverChargeValueTypes.percentage:
                    return total * (PosData.GetCoverChargeValue() / 100);
                case CoverChargeValueTypes.amount:
                    return CurrentCheck.Covers() * PosData.GetCoverChargeValue();
            }
        }
        return 0;
    }
    /// <summary>
    /// Charge triggered by the pre-tax item total, applied only when that total is strictly above
    /// the threshold. Here an amount is a flat charge that is not multiplied by covers: a net total
    /// of 120.00 against a threshold of 100.00 with value 5.00 gives 5.00.
    /// </summary>
    private decimal GetValueChargeWhenAbove()
    {
        decimal total, tax;
        SumItemTotals(CurrentCheck.Additions(), out total, out tax);
        if (PosData.GetTaxMode() == TaxModes.taxInclusive)
        {
            total -= tax;
        }
        if (total > PosData.GetCoverChargeAmount())
        {
            switch (PosData.GetCoverChargeValueType())
            {
                case CoverChargeValueTypes.percentage:
                    return total * (PosData.GetCoverChargeValue() / 100);
                case CoverChargeValueTypes.amount:
                    return PosData.GetCoverChargeValue();
            }
        }
        return 0;
    }
    /// <summary>
    /// Mirrors GetValueChargeWhenAbove with a strict less-than test on the total.
    /// </summary>
    private decimal GetValueChargeWhenBelow()
    {
        decimal total, tax;
        SumItemTotals(CurrentCheck.Additions(), out total, out tax);
        if (PosData.GetTaxMode() == TaxModes.taxInclusive)
        {
            total -= tax;
        }
        if (total < PosData.GetCoverChargeAmount())
        {
            switch (PosData.GetCoverChargeValueType())
            {
                case CoverChargeValueTypes.percentage:
                    return total * (PosData.GetCoverChargeValue() / 100);
                case CoverChargeValueTypes.amount:
                    return PosData.GetCoverChargeValue();
            }
        }
        return 0;
    }
    /// <summary>
    /// Picks one of the four charge rules by subject and trigger. Any other combination gives 0.
    /// </summary>
    private decimal GetCoverCharge()
    {
        switch (PosData.GetCoverChargeSubject())
        {
            case CoverChargeSubjects.patrons:
                switch (PosData.GetCoverChargeTrigger())
                {
                    case CoverChargeTriggers.greater:
                        return GetCoverChargeWhenAbove();
                      
                    case CoverChargeTriggers.less:
                        return GetCoverChargeWhenBelow();
                }
                break;
            case CoverChargeSubjects.value:
                switch (PosData.GetCoverChargeTrigger())
                {
                    case CoverChargeTriggers.greater:
                        return GetValueChargeWhenAbove();
                    case CoverChargeTriggers.less:
                        return GetValueChargeWhenBelow();
                }
                break;
        }
        return 0;
    }


    /// <summary>
    /// Left-pads text to centre it on a 42-column line using 21 minus half the length; for example,
    /// 10 characters get 16 spaces. Text of 44 or more characters makes the count negative, and the
    /// string constructor then throws ArgumentOutOfRangeException.
    /// </summary>
    private string CenterText(string text)
    {
        return new string(' ', 21 - text.Length / 2) + text;
    }


    private void RefreshReceiptHeader()
    {
        ItemList.Items[0] = CenterText(PosData.GetOperatorId());
        int index = 0;
        foreach (string line in ItemList.Items)
        {
            if (line.StartsWith(StringTable.Get(-445520386)))
            {
                ItemList.Items[index] = (StringTable.Get(-445520386) + CurrentCheck.Comment());
                // Breaking right after the write means the foreach is not advanced over the
                // changed list, and only the first matching line is rewritten.
                break;
            }
            index++;
        }
    }


    /// <summary>
    /// A null comment, or one equal to this specific string, is replaced by the default printer
    /// name before the header is rebuilt. The null test comes first, so Equals is never called on
    /// null.
    /// </summary>
    private void RebuildReceiptHeader()
    {
        if (CurrentCheck.Comment() == null)
        {
            CurrentCheck.Comment(PosData.PrinterStore.GetDefaultName());
        }
        if (CurrentCheck.Comment().Equals(StringTable.Get(-445528252)))
        {
            CurrentCheck.Comment(PosData.PrinterStore.GetDefaultName());
        }
        BuildReceiptHeader(CurrentCheck.Comment());
    }
    /// <summary>
    /// Rebuilds the on-screen header from scratch. FirstItemIndex is raised for each added line, so
    /// it ends as the index where the first item will go: 8 with tax enabled and 7 with tax
    /// disabled. RefreshReceiptHeader later finds the table line by its prefix.
    /// </summary>
    private void BuildReceiptHeader(string table)
    {
        FirstItemIndex = 0;
        ItemList.Items.Clear();
        ItemList.Items.Add(CenterText(PosData.GetOperatorId()));
        FirstItemIndex++;

        string date, time;
        int padding;
        DateTime now = DateTime.Now;
        date = now.ToLongDateString();
        time = DateTime.Now.ToLongTimeString();
        // The date goes flush left and the time flush right on a 42-column line. If the two
        // together fill it, a single space parts them.
        padding = Math.Max(1, ReceiptWriter.LineWidth - date.Length - time.Length);

        // For example, a 25-character date and an 8-character time leave 9 spaces; a 40-character
        // date with the same time still gets 1.
        ItemList.Items.Add(date + new string(' ', padding) + time);
        FirstItemIndex++;

        ItemList.Items.Add(StringTable.Get(-445520512) + PosData.GetReceiptHeader());
        FirstItemIndex++;


        if (PosData.GetTaxMode() != TaxModes.taxDisabled)
        {
           ItemList.Items.Add(PosData.GetReceiptFooter() + StringTable.Get(-445520494) + PosData.GetReceiptLogo());
            FirstItemIndex++;
        }

       ItemList.Items.Add(StringTable.Get(-445520386) + table);
        FirstItemIndex++;

        ItemList.Items.Add(string.Empty);
        FirstItemIndex++;
        ItemList.Items.Add(CenterText(StringTable.Get(-445520477)));
        FirstItemIndex++;
        ItemList.Items.Add(string.Empty);
        FirstItemIndex++;
    }

    /// <summary>
    /// Adds each key's item in list order through AddReceiptItem.
    /// </summary>
    private void AddReceiptItems(ReadOnlyCollection<string> keys)
    {
       foreach (string key in keys)
       {
           AddReceiptItem(key);
       }
    }

    /// <summary>
    /// Adds the item object itself and selects it, then one indented line for each modifier that is
    /// found and priced above 0; free or unknown modifiers are not listed. The selection stays on
    /// the last item added, which ClearReceiptLines scrolls back to.
    /// </summary>
    private void AddReceiptItem(string key)
    {
        CartItem item = PosData.ItemStore.FindReceipt(key);

        if (item != null)
        {
            ItemList.SelectedIndex = ItemList.Items.Add(item);
            ModifierOption option;
            string name;
            foreach (string modifierKey in item.GetModifiers())
            {
                option = PosData.ProductStore.FindPayment(modifierKey);
                if (option != null && option.GetPrice() > 0)
                {
                    name = option.GetName().PadRight(22, ' ');
                    
                    ItemList.Items.Add(StringTable.Get(-445520463) + name);
                }
            }
        }
    }
    /// <summary>
    /// Appends the totals, payment, tax note and staff lines below the items, counting each in
    /// printedLines so ClearReceiptLines can remove exactly this block. Inclusive or disabled tax
    /// prints the subtotal, cover and tip only when either is above 0, then the total. Exclusive
    /// income prints the cover before tax so the tax line includes its share. Exclusive gratuity
    /// prints tax first, then the cover and tip.
    /// </summary>
    private void BuildReceiptBody(ReadOnlyCollection<string> items, decimal coverCharge, decimal tips, decimal cashAmount, decimal otherAmount, PaymentMethods method, ReadOnlyCollection<string> staff)
    {
        // Reset so that only this call's lines are counted.
        printedLines = 0;
        decimal total, tax;
        SumItemTotals(items, out total, out tax);

        ItemList.Items.Add(string.Empty);
        printedLines++;

        decimal coverTax;
        GridCell member;
        switch (PosData.GetTaxMode())
        {
            case TaxModes.taxDisabled:
            case TaxModes.taxInclusive:
                if (coverCharge > 0 || tips > 0)
                {
                    ItemList.Items.Add(StringTable.Get(-445520562) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                    printedLines++;

                    if (coverCharge > 0)
                    {
                        ItemList.Items.Add(PosData.GetCompanyName().PadRight(14, ' ') + StringTable.Get(-445520537) + coverCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                        printedLines++;
                        total += coverCharge;
                        // An income cover charge adds its tax to tax, which the inclusive footer
                        // line reports; with tax disabled CalculateTaxAmount returns 0, so nothing
                        // changes.
                        if (PosData.GetCoverChargeType() == CoverChargeTypes.income)
                        {
                            coverTax = CalculateTaxAmount(coverCharge);
                            tax += coverTax;
                        }
                    }

                    if (tips > 0)
                    {
                        ItemList.Items.Add(StringTable.Get(-445520626) + tips.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                        printedLines++;
                        total += tips;
                    }

                }

                ItemList.Items.Add(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;

                break;

            case TaxModes.taxExclusive:
                switch (PosData.GetCoverChargeType())
                {
                    case CoverChargeTypes.income:
                        ItemList.Items.Add(StringTable.Get(-445520562) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                        printedLines++;
                        
                        if (coverCharge > 0)
                        {
                            ItemList.Items.Add(PosData.GetCompanyName().PadRight(14, ' ') + StringTable.Get(-445520537) + coverCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                            printedLines++;
                            total += coverCharge;
                            tax += CalculateTaxAmount(coverCharge);
                            // With a cover charge, this branch shows two total lines: one after
                            // the cover and another after tax and tip.
                            ItemList.Items.Add(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                            printedLines++;
                        }

                        ItemList.Items.Add((PosData.GetReceiptFooter() + StringTable.Get(-445520676) + PosData.GetTaxRate().ToString(StringTable.Get(-445527978)) + StringTable.Get(-445520682)).PadRight(14, ' ') + StringTable.Get(-445520537) + tax.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                        printedLines++;

                        total += tax;
                        
                        if (tips > 0)
                        {
                            ItemList.Items.Add(StringTable.Get(-445520626) + tips.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                            printedLines++;
                            total += tips;
                        }

                        ItemList.Items.Add(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                        printedLines++;
                        break;

                    case CoverChargeTypes.gratuity:
                        ItemList.Items.Add(StringTable.Get(-445520562) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                        printedLines++;

                        ItemList.Items.Add((PosData.GetReceiptFooter() + StringTable.Get(-445520676) + PosData.GetTaxRate().ToString(StringTable.Get(-445527978)) + StringTable.Get(-445520682)).PadRight(14, ' ') + StringTable.Get(-445520537) + tax.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                        printedLines++;
                        total += tax;

                        // The intermediate total appears only when a cover or tip follows it, so a
                        // check with neither shows one total line.
                        if (coverCharge > 0 || tips > 0)
                        {
                            ItemList.Items.Add(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                            printedLines++;
                            if (coverCharge > 0)
                            {
                                ItemList.Items.Add(PosData.GetCompanyName().PadRight(14, ' ') + StringTable.Get(-445520537) + coverCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                                printedLines++;
                                total += coverCharge;
                            }
                            if (tips > 0)
                            {
                                ItemList.Items.Add(StringTable.Get(-445520626) + tips.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                                printedLines++;
                                total += tips;
                            }
                        }
                        ItemList.Items.Add(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                        printedLines++;
                        break;
                }

               
                break;
        }

        switch (method)
        {
            case PaymentMethods.cash:
                ItemList.Items.Add(StringTable.Get(-445520658) + cashAmount.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                // Change is cash minus the final total; for example, 50.00 paid on 47.30 prints
                // 2.70. A short payment prints a negative amount.
                ItemList.Items.Add(StringTable.Get(-445520761) + (cashAmount - total).ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                break;

            case PaymentMethods.card:
                ItemList.Items.Add(StringTable.Get(-445520708) + otherAmount.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                break;

            case PaymentMethods.cheque:
                ItemList.Items.Add(StringTable.Get(-445520811) + otherAmount.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                break;

            case PaymentMethods.other:
                ItemList.Items.Add(StringTable.Get(-445520886) + otherAmount.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                break;

            case PaymentMethods.cashAndCard:
                ItemList.Items.Add(StringTable.Get(-445520861) + cashAmount.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                ItemList.Items.Add(StringTable.Get(-445520708) + otherAmount.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                break;

            case PaymentMethods.cashAndCheque:
                ItemList.Items.Add(StringTable.Get(-445520861) + cashAmount.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                ItemList.Items.Add(StringTable.Get(-445520811) + otherAmount.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                break;

            case PaymentMethods.cashAndOther:
                ItemList.Items.Add(StringTable.Get(-445520861) + cashAmount.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                ItemList.Items.Add(StringTable.Get(-445520886) + otherAmount.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '));
                printedLines++;
                break;
        }
        ItemList.Items.Add(string.Empty);
        printedLines++;
        // Inclusive mode reports the rate and the tax contained in the total, while exclusive mode
        // prints a fixed note, because its tax already has its own line above. Disabled mode adds
        // nothing here.
        switch (PosData.GetTaxMode())
        {
            case TaxModes.taxInclusive:
               ItemList.Items.Add(PosData.GetReceiptFooter() + StringTable.Get(-445519912) + PosData.GetTaxRate().ToString(StringTable.Get(-445527978)) + StringTable.Get(-445519891) + tax.ToString(StringTable.Get(-445527978)));
                printedLines++;
           
                ItemList.Items.Add(string.Empty);
                printedLines++;
                break;

            case TaxModes.taxExclusive:
               ItemList.Items.Add(StringTable.Get(-445519898) + PosData.GetReceiptFooter() + StringTable.Get(-445519988));
                printedLines++;

                ItemList.Items.Add(string.Empty);
                printedLines++;
                break;

        }

        ItemList.Items.Add(CenterText(StringTable.Get(-445519996)));
            printedLines++;
        

        // Each staff key that maps to a printer cell adds its label centred, unless the label
        // equals this specific string; keys with no cell add nothing.
        foreach (string key in staff)
        {
            member = PosData.OrderStore.FindReceiptPrinter(key);
            if (member != null)
            {
                if (!member.GetLabel().Equals(StringTable.Get(-445524031)))
                {
                    ItemList.Items.Add(CenterText(member.GetLabel()));
                    printedLines++;
                }
            }
        }
        // Scrolls to the last line so the totals and payment are visible.
        ItemList.TopIndex = ItemList.Items.Count - 1;
    }

    /// <summary>
    /// Removes the last printedLines lines, which is the block BuildReceiptBody appended, and
    /// scrolls back to the selected item. It assumes nothing was added after that block. A second
    /// call removes nothing, because the count is reset to 0.
    /// </summary>
    private void ClearReceiptLines()
    {
        for (int i = 0; i < printedLines; i++)
        {
         ItemList.Items.RemoveAt(ItemList.Items.Count - 1);
        }
        printedLines = 0;
        ItemList.TopIndex = ItemList.SelectedIndex;
    }
    /// <summary>
    /// Writes the printed counterpart of BuildReceiptHeader: the same operator, date and time,
    /// header, optional tax line and table line. It then writes the subtitle and a heading chosen
    /// by isBill. The non-bill heading is the same string the on-screen header uses as its title.
    /// </summary>
    private void WriteReceiptHeader(ReceiptWriter writer, string table, bool isBill, string subtitle, bool initialize)
    {
        // The print mode is set only when the caller asks for it: a paid check and the open modes.
        if (initialize)
        {
            writer.SetFont(0);
        }
        writer.AddBoldLine(PosData.GetOperatorId(), true);
        string date, time;
        int padding;
        DateTime now = DateTime.Now;
        date = now.ToLongDateString();
        time = DateTime.Now.ToLongTimeString();
        // Uses the same padding rule as the on-screen header, so date and time sit at opposite
        // ends of the printed line.
        padding = Math.Max(1, ReceiptWriter.LineWidth - date.Length - time.Length);

        writer.AddLine(date + new string(' ', padding) + time, false);
        writer.AddLine(StringTable.Get(-445520512) + PosData.GetReceiptHeader(), false);
        if (PosData.GetTaxMode() != TaxModes.taxDisabled)
        {
            writer.AddLine(PosData.GetReceiptFooter() + StringTable.Get(-445520494) + PosData.GetReceiptLogo(), false);
        }
        writer.AddLine(StringTable.Get(-445520386) + table, false);
        writer.AddLine(string.Empty, false);
        writer.AddCenteredLine(subtitle, true);
        if (isBill)
        {
            writer.AddBoldLine(StringTable.Get(-445519977), true);
        }
        else
        {
            writer.AddBoldLine(StringTable.Get(-445520477), true);
        }

        writer.AddLine(string.Empty, false);
    }

    /// <summary>
    /// Writes each key's item in list order through WriteReceiptItem.
    /// </summary>
    private void WriteReceiptItems(ReceiptWriter writer, ReadOnlyCollection<string> keys)
    {
        foreach (string key in keys)
        {
            WriteReceiptItem(writer, key);
        }
    }

    /// <summary>
    /// Printer version of AddReceiptItem. It writes the item's ToString text, then one indented
    /// line per priced modifier, with the same 22-character padding and the same skip rule for
    /// missing or free modifiers.
    /// </summary>
    private void WriteReceiptItem(ReceiptWriter writer, string key)
    {
        CartItem item = PosData.ItemStore.FindReceipt(key);
        if (item != null)
        {
            writer.AddLine(item.ToString(), false);
            ModifierOption option;
            string name;
            foreach (string modifierKey in item.GetModifiers())
            {
                option = PosData.ProductStore.FindPayment(modifierKey);
                if (option != null && option.GetPrice() > 0)
                {
                    name = option.GetName().PadRight(22, ' ');
                    
                    writer.AddLine(StringTable.Get(-445520463) + name, false);
                }
            }

        }
    }

    #endregion
}
