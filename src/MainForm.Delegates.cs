using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using FenveVik.Utils;

internal sealed partial class MainForm : Form, IScreenCommands, IPrinterCommands
{
	private SaleOrder PreviousCheck;

	/// <summary>
	/// Open mode only prints a test page and ignores any previous check. The other modes act on the
	/// last check and do nothing without one.
	/// </summary>
	private void OnPrinterModeChanged(object sender, EventArgs e)
	{
		ReceiptPrinterModes mode = PosData.GetPrinterMode();
		if (mode == ReceiptPrinterModes.open)
		{
			PrintTestPage();
			return;
		}
		if (this.PreviousCheck == null)
			return;

		SaleOrder check = this.PreviousCheck;
		switch (mode)
		{
			case ReceiptPrinterModes.printReprint:
			case ReceiptPrinterModes.printReprintOpen:
				// The cash drawer opens only in the "Open" variant of each mode.
				bool openDrawer = mode == ReceiptPrinterModes.printReprintOpen;
				// The first print of an unpaid check writes the full receipt and marks it paid.
				// Any later change to a print mode for the same check produces a reprint instead.
				if (!check.Paid())
				{
					WriteReceipt(check.Additions(), check.Comment(), check.Reference(), check.CoverCharge(), check.Tip(), check.CashPaid(), check.OtherPaid(), check.PaymentMethod(), openDrawer, check.Items());
					check.Paid(true);
				}
				else
					WriteReprint(check.Additions(), check.Comment(), check.Reference(), check.CoverCharge(), check.Tip(), check.CashPaid(), check.OtherPaid(), check.PaymentMethod(), openDrawer, check.Items());
				break;
			case ReceiptPrinterModes.reprint:
			case ReceiptPrinterModes.reprintOpen:
				WriteReprint(check.Additions(), check.Comment(), check.Reference(), check.CoverCharge(), check.Tip(), check.CashPaid(), check.OtherPaid(), check.PaymentMethod(), mode == ReceiptPrinterModes.reprintOpen, check.Items());
				break;
		}
	}

	private delegate void NextStep(PaymentAction action, decimal amount);
	private delegate void OrderLineHandler(OrderView view, ValueEntry entry);
	private delegate void AmountStep(CoverChargeAction action, decimal amount);
	private delegate void PaymentHandler(Payment payment, AlertRequest request);
	private delegate void AdjustmentAmountHandler(Adjustment adjustment, decimal amount);
	private delegate void ApplyItemHandler(PickResult result, ModifierOption option);
	private delegate void MultiSelectionHandler(MultiSelectionResult result, AlertRequest request, ReadOnlyCollection<ModifierOption> options);
	private delegate void SelectionHandler(SelectionResult result, ReadOnlyCollection<ModifierOption> options);
	private delegate void SeatNumberHandler(QuantityAction action, int quantity);
	private delegate void ChangeStep(PaymentSelector selector, PaymentMethods method);
	private delegate void ReceiptHandler(ReceiptSender sender, SaleOrder order);
	private delegate void CodeStep(ResultKind kind, string text);
	private delegate void TransactionHandler(TransactionSelector selector, GridCell cell);
	private delegate void ActionHandler();
}
