/*
 * Runs a grid of 27 slot buttons, paged 1 to 5, in three modes. In pick mode each tap hands one
 * option to a command handler. In selection mode taps add options to a list or take them out. In
 * group mode at most one option per group stays chosen. Each slot button carries its
 * ModifierOption in Tag, and in selection and group mode the button's red or black colour is the
 * selection mark. Every mode attaches its own click handlers and rewires the exit button, and
 * every path that calls a mode's callback detaches those handlers first, so attach and detach
 * calls must stay paired. The modes share currentPage, and page 0 turns off paging and the
 * creation of new options in empty slots.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed partial class MainForm : Form, IScreenCommands, IPrinterCommands
{
    /// <summary>
    /// Scans the grid from slotButton27 down to slotButton1 and returns the first button whose Tag,
    /// read as a ModifierOption, compares equal to option with ==. It returns null when no button
    /// carries that option. OnMultiSlotClicked calls it only for options whose Page matches
    /// currentPage, so that their red mark can be flipped back.
    /// </summary>
    private Button FindSlotButton(ModifierOption option)
    {
        if (this.slotButton27.Tag as ModifierOption == option)
        {
            return this.slotButton27;
        }
        if (this.slotButton26.Tag as ModifierOption == option)
        {
            return this.slotButton26;
        }
        if (this.slotButton25.Tag as ModifierOption == option)
        {
            return this.slotButton25;
        }
        if (this.slotButton24.Tag as ModifierOption == option)
        {
            return this.slotButton24;
        }
        if (this.slotButton23.Tag as ModifierOption == option)
        {
            return this.slotButton23;
        }
        if (this.slotButton22.Tag as ModifierOption == option)
        {
            return this.slotButton22;
        }
        if (this.slotButton21.Tag as ModifierOption == option)
        {
            return this.slotButton21;
        }
        if (this.slotButton20.Tag as ModifierOption == option)
        {
            return this.slotButton20;
        }
        if (this.slotButton19.Tag as ModifierOption == option)
        {
            return this.slotButton19;
        }
        if (this.slotButton18.Tag as ModifierOption == option)
        {
            return this.slotButton18;
        }
        if (this.slotButton17.Tag as ModifierOption == option)
        {
            return this.slotButton17;
        }
        if (this.slotButton16.Tag as ModifierOption == option)
        {
            return this.slotButton16;
        }
        if (this.slotButton15.Tag as ModifierOption == option)
        {
            return this.slotButton15;
        }
        if (this.slotButton14.Tag as ModifierOption == option)
        {
            return this.slotButton14;
        }
        if (this.slotButton13.Tag as ModifierOption == option)
        {
            return this.slotButton13;
        }
        if (this.slotButton12.Tag as ModifierOption == option)
        {
            return this.slotButton12;
        }
        if (this.slotButton11.Tag as ModifierOption == option)
        {
            return this.slotButton11;
        }
        if (this.slotButton10.Tag as ModifierOption == option)
        {
            return this.slotButton10;
        }
        if (this.slotButton9.Tag as ModifierOption == option)
        {
            return this.slotButton9;
        }
        if (this.slotButton8.Tag as ModifierOption == option)
        {
            return this.slotButton8;
        }
        if (this.slotButton7.Tag as ModifierOption == option)
        {
            return this.slotButton7;
        }
        if (this.slotButton6.Tag as ModifierOption == option)
        {
            return this.slotButton6;
        }
        if (this.slotButton5.Tag as ModifierOption == option)
        {
            return this.slotButton5;
        }
        if (this.slotButton4.Tag as ModifierOption == option)
        {
            return this.slotButton4;
        }
        if (this.slotButton3.Tag as ModifierOption == option)
        {
            return this.slotButton3;
        }
        if (this.slotButton2.Tag as ModifierOption == option)
        {
            return this.slotButton2;
        }
        if (this.slotButton1.Tag as ModifierOption == option)
        {
            return this.slotButton1;
        }
        return null;
    }

    /// <summary>
    /// Command handler for pick mode, reached through commandHandler. OnSlotClicked calls it with
    /// Selected after detaching the grid, and OnCancelClicked calls it with Cancelled and a null
    /// option. Selected ends by rebinding, so the grid accepts the next pick. Cancelled leaves the
    /// grid detached and leaves pick mode through RestoreControls. Any other PickResult returns
    /// with nothing changed.
    /// </summary>
    private void RunSlotAction(PickResult type, ModifierOption option)
    {
        switch (type)
        {
            case PickResult.Selected:
                // OnSlotClicked bumps TapCount just before this call. A button created in that same
                // click was set to -1, so it arrives here as 0 and skips the choice dialog. An
                // existing item that started at 0 arrives as 1 and gets the dialog.
                if (option.TapCount > 0)
                {
                    // PushPanelState and PopPanelState bracket the two modal dialogs. Every path
                    // through this branch reaches the pop below, whatever either dialog returns,
                    // so the panel stack stays balanced.
                    this.PushPanelState();
                    ChoiceForm choiceForm = new ChoiceForm();
                    choiceForm.SetMessage(option.Name);
                    if (choiceForm.ShowDialog() == DialogResult.OK)
                    {
                        // GetChoice is cast to ChoiceResult. A value that matches none of the
                        // three cases falls out of the switch with no action, the same as None.
                        switch ((ChoiceResult)choiceForm.GetChoice())
                        {
                            case ChoiceResult.None:
                                break;
                            case ChoiceResult.Edit:
                                EntryEditorDialog entryEditorDialog = new EntryEditorDialog();
                                entryEditorDialog.ProductProperty = option;
                                if (entryEditorDialog.ShowDialog() == DialogResult.OK)
                                {
                                    // An edit that leaves the name empty is handled like a delete:
                                    // the same two store calls as the Delete case run on the
                                    // edited option. Example: clearing the name of a saved option
                                    // and pressing OK takes the delete path.
                                    option = entryEditorDialog.ProductProperty;
                                    if (option.Name.Equals(string.Empty))
                                    {
                                        PosData.ProductStore.TryRemovePayment(option);
                                        PosData.TableStore.SetPayment(option);
                                    }
                                }
                                entryEditorDialog.Dispose();
                                break;
                            case ChoiceResult.Delete:
                                PosData.ProductStore.TryRemovePayment(option);
                                PosData.TableStore.SetPayment(option);
                                break;
                        }
                    }
                    choiceForm.Dispose();
                    this.PopPanelState();
                }
                // A plain pick and a pick that went through the dialogs both end here. The status
                // line is set from the string table, then BindSlotHandler reattaches the grid that
                // OnSlotClicked detached, which keeps pick mode open for another tap.
                this.SetStatusText(StringTable.Get(-445523798), true, ContentAlignment.MiddleCenter, string.Empty, false, ContentAlignment.MiddleLeft);
                this.BindSlotHandler();
                return;
            case PickResult.Cancelled:
                // OnCancelClicked has already detached the grid. RestoreControls pops the panel
                // state that ShowBusyState pushed and turns the four disabled buttons back on.
                this.RestoreControls();
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Puts the screen into pick mode. The exit, confirm, admin and pick-mode buttons are
    /// disabled first, and then the panel state is pushed. RestoreControls pops it again, so every
    /// call here must be matched by exactly one cancel.
    /// </summary>
    private void ShowBusyState()
    {
        // ResetPanels runs before the panel state is pushed, so the state that RestoreControls
        // later pops is the state after this reset.
        this.ResetPanels();
        this.ExitButton.Enabled = false;
        this.ConfirmButton.Enabled = false;
        this.AdminButton.Enabled = false;
        this.PickModeButton.Enabled = false;
        this.PushPanelState();
        this.SetStatusText(StringTable.Get(-445523880), true, ContentAlignment.MiddleCenter, string.Empty, false, ContentAlignment.MiddleLeft);
        // Binding the handler also re-attaches the slot clicks and turns the exit button back on as
        // the cancel key. This is how it is enabled again right after the line above disabled
        // it.
        this.BindSlotHandler();
    }

    /// <summary>
    /// Wraps RunSlotAction as the command handler. SetCommandHandler then attaches the grid, so
    /// this may only run while the pick-mode handlers are detached, as they are once OnSlotClicked
    /// has called DetachSlotHandlers.
    /// </summary>
    private void BindSlotHandler()
    {
        this.SetCommandHandler(new ApplyItemHandler(this.RunSlotAction));
    }

    /// <summary>
    /// Counterpart of ShowBusyState. It pops the panel state that method pushed, re-enables the
    /// four buttons it disabled, then refreshes the panels and clears the entry. It does not detach
    /// the grid, because OnCancelClicked does that before the cancel reaches here.
    /// </summary>
    private void RestoreControls()
    {
        this.PopPanelState();
        this.ExitButton.Enabled = true;
        this.ConfirmButton.Enabled = true;
        this.AdminButton.Enabled = true;
        this.PickModeButton.Enabled = true;
        this.RefreshPanels();
        this.ResetEntry();
    }

    /// <summary>
    /// Clears the entry before entering pick mode. RestoreControls clears it again on the way out,
    /// so pick mode starts and ends with an empty entry.
    /// </summary>
    private void BeginBusy()
    {
        this.ResetEntry();
        this.ShowBusyState();
    }

    /// <summary>
    /// While pick mode is active, the exit button acts as the cancel key instead. Each call must
    /// be balanced by one DetachSlotHandlers. A second attach without a detach would subscribe
    /// every click handler twice, so each tap would fire twice.
    /// </summary>
    private void AttachSlotHandlers()
    {
        // All 27 slot buttons get the same handler, and OnSlotClicked tells them apart by the
        // sender and its Tag.
        this.slotButton27.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton26.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton25.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton24.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton23.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton22.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton21.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton20.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton19.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton18.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton17.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton16.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton15.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton14.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton13.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton12.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton11.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton10.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton9.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton8.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton7.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton6.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton5.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton4.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton3.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton2.Click += new System.EventHandler(this.OnSlotClicked);
        this.slotButton1.Click += new System.EventHandler(this.OnSlotClicked);
        this.previousPageButton.Click += new System.EventHandler(this.OnPreviousPageClicked);
        this.nextPageButton.Click += new System.EventHandler(this.OnNextPageClicked);
        // Exit is unsubscribed from OnExitClicked before OnCancelClicked is added, so a tap on it
        // only cancels the pick. Removing a delegate that is not subscribed does nothing, so this
        // line is harmless if exit was not wired to OnExitClicked.
        this.ExitButton.Click -= new System.EventHandler(this.OnExitClicked);
        this.ExitButton.Click += new System.EventHandler(this.OnCancelClicked);
        this.ExitButton.SetMouseEnterEventHandler(true);
        this.ExitButton.Enabled = true;
    }

    /// <summary>
    /// Undoes AttachSlotHandlers and hands the exit button back to the exit action. Exit is added here
    /// without a check, so calling this twice would subscribe exit twice.
    /// </summary>
    private void DetachSlotHandlers()
    {
        // The exit button is left disabled and wired back to OnExitClicked. AttachSlotHandlers or
        // RestoreControls turn it on again.
        this.ExitButton.Enabled = false;
        this.ExitButton.SetMouseEnterEventHandler(false);
        this.ExitButton.Click -= new System.EventHandler(this.OnCancelClicked);
        this.ExitButton.Click += new System.EventHandler(this.OnExitClicked);
        this.nextPageButton.Click -= new System.EventHandler(this.OnNextPageClicked);
        this.previousPageButton.Click -= new System.EventHandler(this.OnPreviousPageClicked);
        // Event removal matches delegates by target and method, so these fresh EventHandler
        // instances take off the ones added in AttachSlotHandlers.
        this.slotButton1.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton2.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton3.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton4.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton5.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton6.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton7.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton8.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton9.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton10.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton11.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton12.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton13.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton14.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton15.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton16.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton17.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton18.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton19.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton20.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton21.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton22.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton23.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton24.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton25.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton26.Click -= new System.EventHandler(this.OnSlotClicked);
        this.slotButton27.Click -= new System.EventHandler(this.OnSlotClicked);
    }

    private void RefreshNavigation()
    {
        this.UpdateNavigation();
    }

    private void RefreshPage()
    {
        this.ShowPage();
    }

    /// <summary>
    /// The handler is stored before the grid is attached, because a tap can reach OnSlotClicked
    /// only once the grid is attached, and OnSlotClicked invokes commandHandler. Each call attaches
    /// the grid again, so every call after the first must follow a DetachSlotHandlers.
    /// </summary>
    private void SetCommandHandler(ApplyItemHandler handler)
    {
        this.commandHandler = handler;
        this.RefreshNavigation();
        this.AttachSlotHandlers();
    }

    private void OnSlotClicked(object sender, EventArgs e)
    {
        // Only slot buttons are wired to this handler. Their Tag holds the ModifierOption shown on
        // the button, and an empty slot, or any Tag that is not a ModifierOption, reads as null.
        Button button = sender as Button;
        ModifierOption option = button.Tag as ModifierOption;
        // An empty slot opens the editor only when currentPage is not 0. On page 0 a tap on an
        // empty slot does nothing.
        if (this.currentPage != 0 && option == null)
        {
            this.PushPanelState();
            // The new option takes the current page and the button's slot index, with two empty
            // strings and a zero decimal until the editor fills them in.
            option = new ModifierOption(this.currentPage, this.GetSlotIndex(button), string.Empty, string.Empty, 0m);
            EntryEditorDialog entryEditorDialog = new EntryEditorDialog();
            entryEditorDialog.ProductProperty = option;
            if (entryEditorDialog.ShowDialog() == DialogResult.OK)
            {
                option = entryEditorDialog.ProductProperty;
                if (!option.Name.Equals(string.Empty))
                {
                    option.TapCount = -1;
                    // The button takes the name and keeps the option in Tag, so later taps on it
                    // skip this creation branch, and FindSlotButton can find the option again.
                    button.Text = option.Name;
                    button.Tag = option;
                    PosData.ProductStore.TryAddPayment(option);
                }
            }
            else
            {
                // Cancelling the editor leaves option null. The tap then ends with the grid still
                // attached, so the user can tap again.
                option = null;
            }
            entryEditorDialog.Dispose();
            this.PopPanelState();
        }
        if (option != null)
        {
            // The grid is detached before the command handler runs because RunSlotAction ends by
            // attaching it again. Without this detach, each pick would add another subscription to
            // every button.
            this.HighlightButton(button);
            this.DetachSlotHandlers();
            option.TapCount++;
            this.commandHandler.Invoke(PickResult.Selected, option);
        }
    }

    /// <summary>
    /// Pages cycle from 1 to 5, and page 0 turns paging off. Example: on page 1, previous gives 0,
    /// which wraps to 5, and LoadPageButtons then runs for page 5.
    /// </summary>
    private void OnPreviousPageClicked(object sender, EventArgs e)
    {
        if (this.currentPage != 0)
        {
            this.currentPage--;
            if (this.currentPage == 0)
            {
                this.currentPage = 5;
            }
            this.LoadPageButtons();
        }
    }

    /// <summary>
    /// Example: on page 5, next gives 6, which wraps to 1. On page 0 the tap is ignored and the
    /// page stays 0.
    /// </summary>
    private void OnNextPageClicked(object sender, EventArgs e)
    {
        if (this.currentPage != 0)
        {
            this.currentPage++;
            if (this.currentPage == 6)
            {
                this.currentPage = 1;
            }
            this.LoadPageButtons();
        }
    }

    private void OnCancelClicked(object sender, EventArgs e)
    {
        // Detaching first hands the exit button back to OnExitClicked before RunSlotAction
        // receives Cancelled with a null option.
        this.DetachSlotHandlers();
        this.commandHandler.Invoke(PickResult.Cancelled, null);
    }

    /// <summary>
    /// Selection mode. The exit button confirms the list and confirmToggle cancels it. This must be
    /// balanced by one DetachSelectHandlers, for the same reason as AttachSlotHandlers.
    /// </summary>
    private void AttachSelectHandlers()
    {
        // Unlike pick mode, a slot tap here does not detach the grid. Selection mode stays open
        // until the exit button confirms it or confirmToggle cancels it, and both run
        // DetachSelectHandlers.
        this.slotButton27.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton26.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton25.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton24.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton23.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton22.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton21.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton20.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton19.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton18.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton17.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton16.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton15.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton14.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton13.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton12.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton11.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton10.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton9.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton8.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton7.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton6.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton5.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton4.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton3.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton2.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton1.Click += new System.EventHandler(this.OnSelectSlotClicked);
        this.previousPageButton.Click += new System.EventHandler(this.OnSelectPreviousClicked);
        this.nextPageButton.Click += new System.EventHandler(this.OnSelectNextClicked);
        this.confirmToggle.Click += new System.EventHandler(this.OnSelectCancelled);
        this.confirmToggle.SetMouseEnterEventHandler(true);
        this.ExitButton.Click -= new System.EventHandler(this.OnExitClicked);
        this.ExitButton.Click += new System.EventHandler(this.OnSelectConfirmed);
        this.ExitButton.SetMouseEnterEventHandler(true);
        this.ExitButton.Enabled = true;
    }

    private void DetachSelectHandlers()
    {
        // As in DetachSlotHandlers, exit is added back to OnExitClicked without a check, so a
        // second call without a matching attach would subscribe it twice.
        this.ExitButton.Enabled = false;
        this.ExitButton.SetMouseEnterEventHandler(false);
        this.ExitButton.Click -= new System.EventHandler(this.OnSelectConfirmed);
        this.ExitButton.Click += new System.EventHandler(this.OnExitClicked);
        this.confirmToggle.SetMouseEnterEventHandler(false);
        this.confirmToggle.Click -= new System.EventHandler(this.OnSelectCancelled);
        this.nextPageButton.Click -= new System.EventHandler(this.OnSelectNextClicked);
        this.previousPageButton.Click -= new System.EventHandler(this.OnSelectPreviousClicked);
        this.slotButton1.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton2.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton3.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton4.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton5.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton6.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton7.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton8.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton9.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton10.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton11.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton12.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton13.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton14.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton15.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton16.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton17.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton18.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton19.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton20.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton21.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton22.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton23.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton24.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton25.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton26.Click -= new System.EventHandler(this.OnSelectSlotClicked);
        this.slotButton27.Click -= new System.EventHandler(this.OnSelectSlotClicked);
    }

    private void RefreshSelectNavigation()
    {
        this.UpdateNavigation();
    }

    private void RefreshSelectPage()
    {
        this.ShowPage();
    }

    /// <summary>
    /// ResetSlotColors runs first so that marks from the page shown before do not remain. Then each
    /// selected entry on the current page gets its button, looked up by Slot, painted red, the
    /// colour ToggleSlotSelection reads as marked.
    /// </summary>
    private void HighlightSelectedSlots()
    {
        this.ResetSlotColors();
        Button button;
        foreach (ModifierOption option in this.selectedEntries)
        {
            if (option.Page == this.currentPage)
            {
                button = this.GetSlotButton(option.Slot);
                button.ForeColor = Color.Red;
            }
        }
    }

    /// <summary>
    /// The button's colour is the selection flag. Black becomes Red and returns true, and any other
    /// colour becomes Black and returns false. Color equality also compares the named-colour
    /// identity, so only a colour set as Color.Black counts as unmarked.
    /// </summary>
    private bool ToggleSlotSelection(Button button)
    {
        if (button.ForeColor == Color.Black)
        {
            button.ForeColor = Color.Red;
            return true;
        }
        button.ForeColor = Color.Black;
        return false;
    }

    private void LoadSelectionFromKeys(SelectionHandler handler, ReadOnlyCollection<string> keys)
    {
        // Entry to selection mode. The handler is stored first because the confirm and cancel
        // handlers call it.
        this.selectionHandler = handler;
        this.selectedEntries = new List<ModifierOption>();
        ModifierOption option;
        // Each key is looked up in the product store. Keys with no match are dropped, so the
        // starting list may be shorter than keys, and an empty keys list starts with nothing
        // selected.
        foreach (string key in keys)
        {
            option = PosData.ProductStore.FindPayment(key);
            if (option != null)
            {
                this.selectedEntries.Add(option);
            }
        }
        // The grid is painted from the list before the handlers are attached, so the first tap
        // toggles against marks that are already shown.
        this.RefreshSelectNavigation();
        this.HighlightSelectedSlots();
        this.AttachSelectHandlers();
    }

    private void OnSelectSlotClicked(object sender, EventArgs e)
    {
        Button button = sender as Button;
        ModifierOption option = button.Tag as ModifierOption;
        // Empty slots on pages other than 0 are created through the editor exactly as in
        // OnSlotClicked. The difference is what follows: the tap toggles a mark and does not end
        // the mode.
        if (this.currentPage != 0 && option == null)
        {
            this.PushPanelState();
            option = new ModifierOption(this.currentPage, this.GetSlotIndex(button), string.Empty, string.Empty, 0m);
            EntryEditorDialog entryEditorDialog = new EntryEditorDialog();
            entryEditorDialog.ProductProperty = option;
            if (entryEditorDialog.ShowDialog() == DialogResult.OK)
            {
                option = entryEditorDialog.ProductProperty;
                if (!option.Name.Equals(string.Empty))
                {
                    option.TapCount = -1;
                    button.Text = option.Name;
                    button.Tag = option;
                    PosData.ProductStore.TryAddPayment(option);
                }
            }
            else
            {
                option = null;
            }
            entryEditorDialog.Dispose();
            this.PopPanelState();
        }
        if (option != null)
        {
            option.TapCount++;
            // Marked red: the option is added unless it is already listed. Back to black: it is
            // removed if listed. Example: tapping the same option twice adds it and then removes
            // it, leaving selectedEntries as it was.
            if (this.ToggleSlotSelection(button))
            {
                if (!this.selectedEntries.Contains(option))
                {
                    this.selectedEntries.Add(option);
                }
            }
            else if (this.selectedEntries.Contains(option))
            {
                this.selectedEntries.Remove(option);
            }
        }
    }

    /// <summary>
    /// Same 1 to 5 wrap as OnPreviousPageClicked. Marks are repainted after the page loads because
    /// they are rebuilt from selectedEntries, not kept on the buttons.
    /// </summary>
    private void OnSelectPreviousClicked(object sender, EventArgs e)
    {
        if (this.currentPage != 0)
        {
            this.currentPage--;
            if (this.currentPage == 0)
            {
                this.currentPage = 5;
            }
            this.LoadPageButtons();
            this.HighlightSelectedSlots();
        }
    }

    private void OnSelectNextClicked(object sender, EventArgs e)
    {
        if (this.currentPage != 0)
        {
            // Same wrap as OnNextPageClicked, followed by the same repaint from selectedEntries.
            this.currentPage++;
            if (this.currentPage == 6)
            {
                this.currentPage = 1;
            }
            this.LoadPageButtons();
            this.HighlightSelectedSlots();
        }
    }

    private void OnSelectConfirmed(object sender, EventArgs e)
    {
        this.DetachSelectHandlers();
        // AsReadOnly wraps selectedEntries without copying it. LoadSelectionFromKeys assigns a new
        // list next time, so the collection handed to the callback keeps this session's entries.
        this.selectionHandler.Invoke(SelectionResult.Confirmed, this.selectedEntries.AsReadOnly());
    }

    private void OnSelectCancelled(object sender, EventArgs e)
    {
        this.DetachSelectHandlers();
        // Cancel also passes the current list, and the callback tells the two outcomes apart by
        // SelectionResult.
        this.selectionHandler.Invoke(SelectionResult.Cancelled, this.selectedEntries.AsReadOnly());
    }

    /// <summary>
    /// Group mode allows one option per group. The exit button confirms and confirmToggle cancels. This
    /// must be balanced by one DetachMultiSelectHandlers.
    /// </summary>
    private void AttachMultiSelectHandlers()
    {
        // Group mode has no editor for empty slots: OnMultiSlotClicked ignores taps on buttons
        // that carry no option.
        this.slotButton27.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton26.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton25.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton24.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton23.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton22.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton21.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton20.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton19.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton18.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton17.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton16.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton15.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton14.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton13.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton12.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton11.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton10.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton9.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton8.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton7.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton6.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton5.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton4.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton3.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton2.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton1.Click += new System.EventHandler(this.OnMultiSlotClicked);
        this.previousPageButton.Click += new System.EventHandler(this.OnMultiPreviousClicked);
        this.nextPageButton.Click += new System.EventHandler(this.OnMultiNextClicked);
        this.confirmToggle.Click += new System.EventHandler(this.OnMultiCancelled);
        this.confirmToggle.SetMouseEnterEventHandler(true);
        this.ExitButton.Click -= new System.EventHandler(this.OnExitClicked);
        this.ExitButton.Click += new System.EventHandler(this.OnMultiConfirmed);
        this.ExitButton.SetMouseEnterEventHandler(true);
        this.ExitButton.Enabled = true;
    }

    private void DetachMultiSelectHandlers()
    {
        // Mirrors AttachMultiSelectHandlers in reverse. Exit is disabled and wired back to
        // OnExitClicked, and confirmToggle loses its cancel handler.
        this.ExitButton.Enabled = false;
        this.ExitButton.SetMouseEnterEventHandler(false);
        this.ExitButton.Click -= new System.EventHandler(this.OnMultiConfirmed);
        this.ExitButton.Click += new System.EventHandler(this.OnExitClicked);
        this.confirmToggle.SetMouseEnterEventHandler(false);
        this.confirmToggle.Click -= new System.EventHandler(this.OnMultiCancelled);
        this.nextPageButton.Click -= new System.EventHandler(this.OnMultiNextClicked);
        this.previousPageButton.Click -= new System.EventHandler(this.OnMultiPreviousClicked);
        this.slotButton1.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton2.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton3.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton4.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton5.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton6.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton7.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton8.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton9.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton10.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton11.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton12.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton13.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton14.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton15.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton16.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton17.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton18.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton19.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton20.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton21.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton22.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton23.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton24.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton25.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton26.Click -= new System.EventHandler(this.OnMultiSlotClicked);
        this.slotButton27.Click -= new System.EventHandler(this.OnMultiSlotClicked);
    }

    private void ShowFolder(AlertRequest request)
    {
        // SetMultiSelectHandler calls this before painting marks and attaching handlers, so the
        // request is applied before any tap can be handled.
        this.LoadFolder(request);
    }

    private void RefreshMultiPage()
    {
        this.ShowPage();
    }

    private void HighlightMultiSelectedSlots()
    {
        // Same repaint as HighlightSelectedSlots, but driven by multiSelectedEntries.
        this.ResetSlotColors();
        Button button;
        foreach (ModifierOption option in this.multiSelectedEntries)
        {
            if (option.Page == this.currentPage)
            {
                button = this.GetSlotButton(option.Slot);
                button.ForeColor = Color.Red;
            }
        }
    }

    /// <summary>
    /// Same colour flag as ToggleSlotSelection. OnMultiSlotClicked also calls it on a red button
    /// whose option is being replaced in its group, which turns that mark black.
    /// </summary>
    private bool ToggleMultiSelectMark(Button button)
    {
        if (button.ForeColor == Color.Black)
        {
            button.ForeColor = Color.Red;
            return true;
        }
        button.ForeColor = Color.Black;
        return false;
    }

    private void SetMultiSelectHandler(MultiSelectionHandler handler, AlertRequest request)
    {
        // The handler and the request are stored because OnMultiConfirmed and OnMultiCancelled
        // pass both back.
        this.multiSelectionHandler = handler;
        this.folder = request;
        // The selection starts empty, so the highlight step below only resets colours through
        // ResetSlotColors.
        this.multiSelectedEntries = new List<ModifierOption>();
        this.ShowFolder(request);
        this.HighlightMultiSelectedSlots();
        this.AttachMultiSelectHandlers();
    }

    private void OnMultiSlotClicked(object sender, EventArgs e)
    {
        Button button = sender as Button;
        ModifierOption option = button.Tag as ModifierOption;
        // Taps on buttons with no option are ignored. The grid stays attached and nothing is
        // added.
        if (option != null)
        {
            option.TapCount++;
            if (this.ToggleMultiSelectMark(button))
            {
                if (!this.multiSelectedEntries.Contains(option))
                {
                    // The loop runs over a copy because entries are removed from
                    // multiSelectedEntries inside it, and removing from a List while it is being
                    // enumerated throws. Each entry's Group must not be null, since Equals is
                    // called on it.
                    foreach (ModifierOption selected in new List<ModifierOption>(this.multiSelectedEntries))
                    {
                        // Picking an option clears any earlier pick from the same group. Its mark
                        // is turned back to black through its button when that is on this page.
                        // Example: with groups A and B, picking A2 while A1 and B1 are chosen
                        // leaves B1 and A2.
                        if (selected.Group.Equals(option.Group))
                        {
                            // Only an option on the current page has a button to reach through
                            // FindSlotButton. An option on another page is just dropped from the
                            // list, and HighlightMultiSelectedSlots will not paint it when its
                            // page is shown.
                            if (selected.Page == this.currentPage)
                            {
                                this.ToggleMultiSelectMark(this.FindSlotButton(selected));
                            }
                            this.multiSelectedEntries.Remove(selected);
                        }
                    }
                    this.multiSelectedEntries.Add(option);
                }
            }
            else if (this.multiSelectedEntries.Contains(option))
            {
                // A tap that turns the mark black removes the option, leaving its group with no
                // pick.
                this.multiSelectedEntries.Remove(option);
            }
        }
    }

    private void OnMultiPreviousClicked(object sender, EventArgs e)
    {
        // Same 1 to 5 wrap as the other paging handlers, then the marks are repainted from
        // multiSelectedEntries.
        if (this.currentPage != 0)
        {
            this.currentPage--;
            if (this.currentPage == 0)
            {
                this.currentPage = 5;
            }
            this.LoadPageButtons();
            this.HighlightMultiSelectedSlots();
        }
    }

    private void OnMultiNextClicked(object sender, EventArgs e)
    {
        // Example: on page 5 this moves to page 1, and the picks lying on page 1 are painted red
        // again.
        if (this.currentPage != 0)
        {
            this.currentPage++;
            if (this.currentPage == 6)
            {
                this.currentPage = 1;
            }
            this.LoadPageButtons();
            this.HighlightMultiSelectedSlots();
        }
    }

    private void OnMultiConfirmed(object sender, EventArgs e)
    {
        this.DetachMultiSelectHandlers();
        // The folder request stored by SetMultiSelectHandler goes back with a read-only wrapper
        // over the picks. The next SetMultiSelectHandler assigns a fresh list, so this wrapper
        // keeps the current picks.
        this.multiSelectionHandler.Invoke(MultiSelectionResult.Confirmed, this.folder, this.multiSelectedEntries.AsReadOnly());
    }

    private void OnMultiCancelled(object sender, EventArgs e)
    {
        this.DetachMultiSelectHandlers();
        // Cancel returns the same request and picks as confirm, and the callback tells them apart
        // by MultiSelectionResult.
        this.multiSelectionHandler.Invoke(MultiSelectionResult.Cancelled, this.folder, this.multiSelectedEntries.AsReadOnly());
    }

    private void RefreshMultiNavigation()
    {
        this.UpdateNavigation();
    }

    private void ReloadMultiPage()
    {
        this.ShowPage();
    }

    protected override void Dispose(bool disposing)
    {
        // The designer's components are disposed only when disposing is true, that is, from
        // Dispose() and not from a finalizer. base.Dispose runs in both cases.
        if (disposing & this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
}
