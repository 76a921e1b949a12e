	/*
	 * Builds the receipt printouts and runs the checkout flow on the main form, with every step
	 * reading and writing the shared CurrentCheck. WriteReceipt and WriteReprint add header and
	 * item lines, then PrintCheckReceipt adds totals, tender and footer before Print.
	 * WriteSummaryReceipt and WriteSummaryReprint do the same through PrintReceiptHeader,
	 * PrintItemList and PrintSummary. RoutePrintJobs groups flagged items by route value and
	 * prints one ticket for each value. The payment flow moves from BeginTipEntry to
	 * HandleTipEntry, then BeginTenderPrompt and HandlePaymentAction, and optionally
	 * BeginChangePrompt and HandleTender. Each Begin method that pushes a panel state is matched
	 * by a pop in the handler that ends the step.
	 */
	#region Imports

	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows.Forms;
	using Drawing = System.Drawing;

	using FenveVik.Utils;

	#endregion

	internal sealed partial class MainForm : Form, IScreenCommands, IPrinterCommands
	{

		#region Methods
		#region Functions
		#region Text building

		/// <summary>
		/// Writes the totals, tender and footer block onto a writer that already holds the header
		/// and item lines, and ends with a feed and a cut. The running total starts at the item
		/// total from SumItemTotals. Cover charge, extra charge and, in exclusive mode, tax are
		/// added to it in an order set by the tax mode and the cover charge type. The final total
		/// then drives the change line for cash.
		/// </summary>
		private void PrintCheckReceipt(ReceiptWriter writer, ReadOnlyCollection<string> items, decimal coverCharge, decimal extraCharge, decimal cashPaid, decimal otherPaid, PaymentMethods paymentMethod, ReadOnlyCollection<string> footerKeys)
		{

			decimal total, tax;

			// On return, total holds the item total and tax the item tax, before any cover or
			// extra charge is applied.
			this.SumItemTotals(items, out total, out tax);

			writer.AddLine(string.Empty, false);

			decimal coverTax;

			switch (PosData.GetTaxMode()) {

				#region Disabled & Inclusive

				case TaxModes.taxInclusive:
				case TaxModes.taxDisabled:

					// In inclusive and disabled modes, the subtotal line appears only when there
					// is a cover or extra charge. Otherwise the bold total line stands alone.
					if (coverCharge > 0 | extraCharge > 0) {

						writer.AddLine(StringTable.Get(-445520562) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

						if (coverCharge > 0) {

							writer.AddLine(PosData.GetCompanyName().PadRight(14, ' ') + StringTable.Get(-445520537) + coverCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
							total += coverCharge;

							// For an income cover charge, the cover's tax goes into tax only. It
							// is never added to total here, so it only affects the inclusive tax
							// line printed further down.
							if (PosData.GetCoverChargeType() == CoverChargeTypes.income) {

								coverTax = this.CalculateTaxAmount(coverCharge);
								tax += coverTax;

							}

						}

						if (extraCharge > 0) {

							writer.AddLine(StringTable.Get(-445520626) + extraCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
							total += extraCharge;

						}

					}

					writer.AddBoldLine(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

					break;

				#endregion
				#region Exclusive

				// In exclusive mode, tax is added to the total as its own line. The cover charge
				// type decides whether the cover charge comes before that tax line and is taxed,
				// or comes after it and is not taxed.
				case TaxModes.taxExclusive:

					switch (PosData.GetCoverChargeType()) {

						#region Income

						case CoverChargeTypes.income:

							writer.AddLine(StringTable.Get(-445520562) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

							if (coverCharge > 0) {

								writer.AddLine(PosData.GetCompanyName().PadRight(14, ' ') + StringTable.Get(-445520537) + coverCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
								total += coverCharge;

								// Worked example for income: subtotal 20.00 plus cover 5.00 gives
								// 25.00. If the item tax is 2.00 and CalculateTaxAmount returns
								// 0.50, the tax line shows 2.50 and the total becomes 27.50. An
								// extra charge of 3.00 then gives 30.50.
								tax += this.CalculateTaxAmount(coverCharge);

								writer.AddLine(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

							}

							writer.AddLine((PosData.GetReceiptFooter() + StringTable.Get(-445520676) + PosData.GetTaxRate().ToString(StringTable.Get(-445527978)) + StringTable.Get(-445520682)).PadRight(14, ' ') + StringTable.Get(-445520537) + tax.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
							total += tax;

							if (extraCharge > 0) {

								writer.AddLine(StringTable.Get(-445520626) + extraCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
								total += extraCharge;

							}

							writer.AddLine(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

							break;

						#endregion
						#region Gratuity

						case CoverChargeTypes.gratuity:

							writer.AddLine(StringTable.Get(-445520562) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

							// In gratuity mode the tax line is printed before the cover charge is
							// added, so the cover charge is never taxed. For example, subtotal
							// 20.00 and tax 2.00 give 22.00, and a cover of 3.00 then gives 25.00.
							writer.AddLine((PosData.GetReceiptFooter() + StringTable.Get(-445520676) + PosData.GetTaxRate().ToString(StringTable.Get(-445527978)) + StringTable.Get(-445520682)).PadRight(14, ' ') + StringTable.Get(-445520537) + tax.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
							total += tax;

							if (coverCharge > 0 | extraCharge > 0) {

								writer.AddLine(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

								if (coverCharge > 0) {

									writer.AddLine(PosData.GetCompanyName().PadRight(14, ' ') + StringTable.Get(-445520537) + coverCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
									total += coverCharge;

								}

								if (extraCharge > 0) {

									writer.AddLine(StringTable.Get(-445520626) + extraCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
									total += extraCharge;

								}

							}

							writer.AddBoldLine(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

							break;

						#endregion

					}

					break;

				#endregion

			}

			// Cash prints the amount tendered and the change, worked out from the receipt's own
			// running total rather than from the check. For example, 30.00 tendered against a
			// total of 27.50 prints 2.50. Card, cheque and other print only otherPaid. The mixed
			// methods print the cash line and then the other line.
			switch (paymentMethod) {

				case PaymentMethods.cash:
					writer.AddLine(StringTable.Get(-445520658) + cashPaid.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					writer.AddLine(StringTable.Get(-445520761) + (cashPaid - total).ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					break;

				case PaymentMethods.card:
					writer.AddLine(StringTable.Get(-445520708) + otherPaid.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					break;

				case PaymentMethods.cheque:
					writer.AddLine(StringTable.Get(-445520811) + otherPaid.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					break;

				case PaymentMethods.other:
					writer.AddLine(StringTable.Get(-445520886) + otherPaid.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					break;

				case PaymentMethods.cashAndCard:
					writer.AddLine(StringTable.Get(-445520861) + cashPaid.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					writer.AddLine(StringTable.Get(-445520708) + otherPaid.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					break;

				case PaymentMethods.cashAndCheque:
					writer.AddLine(StringTable.Get(-445520861) + cashPaid.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					writer.AddLine(StringTable.Get(-445520811) + otherPaid.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					break;

				case PaymentMethods.cashAndOther:
					writer.AddLine(StringTable.Get(-445520861) + cashPaid.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					writer.AddLine(StringTable.Get(-445520886) + otherPaid.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
					break;

			}

			writer.AddLine(string.Empty, false);

			// A second pass on the tax mode adds the tax note under the totals. Inclusive mode
			// shows the rate and the tax amount that is contained in the total. Disabled mode
			// prints nothing here.
			switch (PosData.GetTaxMode()) {

				case TaxModes.taxInclusive:
					writer.AddLine(PosData.GetReceiptFooter() + StringTable.Get(-445519912) + PosData.GetTaxRate().ToString(StringTable.Get(-445527978)) + StringTable.Get(-445519891) + tax.ToString(StringTable.Get(-445527978)), false);
					writer.AddLine(string.Empty, false);
					break;

				case TaxModes.taxExclusive:
					writer.AddLine(StringTable.Get(-445519898) + PosData.GetReceiptFooter() + StringTable.Get(-445519988), false);
					writer.AddLine(string.Empty, false);
					break;

			}

			writer.AddBoldLine(StringTable.Get(-445519996), true);

			// Each footer key is looked up as a cell. Keys with no cell, or whose label equals the
			// string-table value also used as the empty label in RoutePrintJobs, are skipped.
			foreach (string key in footerKeys) {

				GridCell cell = PosData.OrderStore.FindReceiptPrinter(key);
				if (cell != null && !cell.GetLabel().Equals(StringTable.Get(-445524031))) {

					writer.AddLine(cell.GetLabel(), true);

				}


			}

			// Feeds five lines and then cuts, so only Print should follow on this writer.
			writer.FeedLines((byte)5); writer.Cut();

		}

		/// <summary>
		/// Prints a customer receipt only when a printer model is set, and does nothing otherwise.
		/// This method differs from WriteReprint only in the false reprint flag passed to the
		/// header. The print job name is a string-table prefix followed by the check name.
		/// </summary>
		private void WriteReceipt(ReadOnlyCollection<string> items, string checkName, string caption, decimal coverCharge, decimal extraCharge, decimal cashPaid, decimal otherPaid, PaymentMethods paymentMethod, bool isCopy, ReadOnlyCollection<string> footerKeys)
		{

			if (Validator.HasValue(PosData.GetPrinterModel())) {

				ReceiptWriter writer = new ReceiptWriter(PosData.GetPrinterModel());

				this.WriteReceiptHeader(writer, checkName, false, caption, isCopy);
				this.WriteReceiptItems(writer, items);
				this.PrintCheckReceipt(writer, items, coverCharge, extraCharge, cashPaid, otherPaid, paymentMethod, footerKeys);

				writer.Print(StringTable.Get(-445519939) + checkName);

			}

		}

		/// <summary>
		/// Same as WriteReceipt, but passes true as the reprint flag to WriteReceiptHeader.
		/// </summary>
		private void WriteReprint(ReadOnlyCollection<string> items, string checkName, string caption, decimal coverCharge, decimal extraCharge, decimal cashPaid, decimal otherPaid, PaymentMethods paymentMethod, bool isCopy, ReadOnlyCollection<string> footerKeys)
		{

			if (Validator.HasValue(PosData.GetPrinterModel())) {

				ReceiptWriter writer = new ReceiptWriter(PosData.GetPrinterModel());

				this.WriteReceiptHeader(writer, checkName, true, caption, isCopy);
				this.WriteReceiptItems(writer, items);
				this.PrintCheckReceipt(writer, items, coverCharge, extraCharge, cashPaid, otherPaid, paymentMethod, footerKeys);

				writer.Print(StringTable.Get(-445519939) + checkName);

			}

		}

		/// <summary>
		/// Sets font 0 and prints straight away without adding any lines. It does nothing when no
		/// printer model is set.
		/// </summary>
		private void PrintTestPage()
		{

			if (Validator.HasValue(PosData.GetPrinterModel())) {

				ReceiptWriter writer = new ReceiptWriter(PosData.GetPrinterModel());

				writer.SetFont(0);

				writer.Print(StringTable.Get(-445520053));

			}

		}

		/// <summary>
		/// Lays out, in order, the operator id, a date and time line, the header text, a tax line
		/// (skipped when tax is disabled) and the check name. A blank line follows, then the
		/// caption in bold, then a centered marker that differs between a reprint and a first
		/// print.
		/// </summary>
		private void PrintReceiptHeader(ReceiptWriter writer, string checkName, bool isReprint, string caption)
		{

			writer.AddCenteredLine(PosData.GetOperatorId(), true);

			string date, time;
			int padding;

			date = DateTime.Now.ToLongDateString();
			time = DateTime.Now.ToLongTimeString();
			// The date and time share a 42-character line, with the gap filling the space between
			// them. For example, a 27-character date and an 8-character time leave 7 spaces. A
			// combined length of 42 or more leaves a single space.
			padding = Math.Max(1, ReceiptWriter.LineWidth - date.Length - time.Length);

			writer.AddLine(date + new String(' ', padding) + time, false);
			writer.AddLine(StringTable.Get(-445520512) + PosData.GetReceiptHeader(), false);

			if (PosData.GetTaxMode() != TaxModes.taxDisabled) {

				writer.AddLine(PosData.GetReceiptFooter() + StringTable.Get(-445520494) + PosData.GetReceiptLogo(), false);

			}

			writer.AddLine(StringTable.Get(-445520386) + checkName, false);

			writer.AddLine(string.Empty, false);
			writer.AddBoldLine(caption, true);

			if (isReprint == true) {

				writer.AddCenteredLine(StringTable.Get(-445520048), true);

			}
			else {

				writer.AddCenteredLine(StringTable.Get(-445520026), true);

			}

			writer.AddLine(string.Empty, false);

		}

		/// <summary>
		/// Prints each key through PrintItemDetail. Keys that match no item are skipped without a
		/// line.
		/// </summary>
		private void PrintItemList(ReceiptWriter writer, ReadOnlyCollection<string> items)
		{

			foreach (string key in items) {

				this.PrintItemDetail(writer, key);

			}

		}

		/// <summary>
		/// Prints the item's ToString line, followed by one line for each modifier that has a price
		/// above zero. A modifier with a zero or negative price, or whose key finds no option, is
		/// left off.
		/// </summary>
		private void PrintItemDetail(ReceiptWriter writer, string key)
		{

			CartItem item = PosData.ItemStore.FindReceipt(key);
			if (item != null) {

				writer.AddLine(item.ToString(), false);

				foreach (string modifierKey in item.GetModifiers()) {

					ModifierOption option = PosData.ProductStore.FindPayment(modifierKey);
					if (option != null) {

						if (option.GetPrice() > 0) {

							// PadRight only lengthens names shorter than 22 characters. A longer
							// name is printed in full.
							string name = option.GetName().PadRight(22, ' ');
							writer.AddLine(StringTable.Get(-445520463) + name, false);

						}

					}

				}

			}

		}

		/// <summary>
		/// Writes the totals block for a summary. It follows the tax rules of PrintCheckReceipt but
		/// has no extra charge and no tender section, so every condition depends only on
		/// coverCharge. Two bold lines and the footer labels follow, then a feed and a cut.
		/// </summary>
		private void PrintSummary(ReceiptWriter writer, ReadOnlyCollection<string> items, decimal coverCharge, ReadOnlyCollection<string> footerKeys)
		{

			decimal total, tax;

			this.SumItemTotals(items, out total, out tax);

			writer.AddLine(string.Empty, false);

			decimal coverTax;

			switch (PosData.GetTaxMode()) {

				#region Disabled & Inclusive

				case TaxModes.taxInclusive:
				case TaxModes.taxDisabled:

					// With no cover charge, the subtotal line is skipped and only the bold total
					// appears.
					if (coverCharge > 0) {

						writer.AddLine(StringTable.Get(-445520562) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

						if (coverCharge > 0) {

							writer.AddLine(PosData.GetCompanyName().PadRight(14, ' ') + StringTable.Get(-445520537) + coverCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
							total += coverCharge;

							if (PosData.GetCoverChargeType() == CoverChargeTypes.income) {

								coverTax = this.CalculateTaxAmount(coverCharge);
								tax += coverTax;

							}

						}

					}

					writer.AddBoldLine(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

					break;

				#endregion
				#region Exclusive

				case TaxModes.taxExclusive:

					switch (PosData.GetCoverChargeType()) {

						#region Income

						case CoverChargeTypes.income:

							writer.AddLine(StringTable.Get(-445520562) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

							if (coverCharge > 0) {

								writer.AddLine(PosData.GetCompanyName().PadRight(14, ' ') + StringTable.Get(-445520537) + coverCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
								total += coverCharge;

								tax += this.CalculateTaxAmount(coverCharge);

								writer.AddLine(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

							}

							writer.AddLine((PosData.GetReceiptFooter() + StringTable.Get(-445520676) + PosData.GetTaxRate().ToString(StringTable.Get(-445527978)) + StringTable.Get(-445520682)).PadRight(14, ' ') + StringTable.Get(-445520537) + tax.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
							total += tax;

							writer.AddLine(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

							break;

						#endregion
						#region Gratuity

						// Gratuity mode again places the tax before the cover charge. The
						// intermediate total line appears only when a cover charge follows it.
						case CoverChargeTypes.gratuity:

							writer.AddLine(StringTable.Get(-445520562) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

							writer.AddLine((PosData.GetReceiptFooter() + StringTable.Get(-445520676) + PosData.GetTaxRate().ToString(StringTable.Get(-445527978)) + StringTable.Get(-445520682)).PadRight(14, ' ') + StringTable.Get(-445520537) + tax.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
							total += tax;

							if (coverCharge > 0) {

								writer.AddLine(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

								if (coverCharge > 0) {

									writer.AddLine(PosData.GetCompanyName().PadRight(14, ' ') + StringTable.Get(-445520537) + coverCharge.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);
									total += coverCharge;

								}

							}

							writer.AddBoldLine(StringTable.Get(-445520601) + total.ToString(StringTable.Get(-445527978)).PadLeft(10, ' '), false);

							break;

						#endregion

					}

					break;

				#endregion

			}

			writer.AddLine(string.Empty, false);

			switch (PosData.GetTaxMode()) {

				case TaxModes.taxInclusive:
					writer.AddLine(PosData.GetReceiptFooter() + StringTable.Get(-445519912) + PosData.GetTaxRate().ToString(StringTable.Get(-445527978)) + StringTable.Get(-445519891) + tax.ToString(StringTable.Get(-445527978)), false);
					writer.AddLine(string.Empty, false);
					break;

				case TaxModes.taxExclusive:
					writer.AddLine(StringTable.Get(-445519898) + PosData.GetReceiptFooter() + StringTable.Get(-445519988), false);
					writer.AddLine(string.Empty, false);
					break;

			}

			// Two-line feeds separate the two bold lines that sit between the tax note and the
			// footer.
			writer.FeedLines((byte)2);
			writer.AddBoldLine(StringTable.Get(-445520012), false);

			writer.FeedLines((byte)2);
			writer.AddBoldLine(StringTable.Get(-445520089), false);
			writer.AddLine(string.Empty, false);
			writer.AddBoldLine(StringTable.Get(-445519996), true);

			foreach (string key in footerKeys) {

				GridCell cell = PosData.OrderStore.FindReceiptPrinter(key);
				if (cell != null && !cell.GetLabel().Equals(StringTable.Get(-445524031))) {

					writer.AddLine(cell.GetLabel(), true);

				}

			}

			writer.FeedLines((byte)5); writer.Cut();

		}

		/// <summary>
		/// Prints a first summary only when a printer model is set. It uses header, item list and
		/// summary, and a print job name prefix different from WriteReceipt's.
		/// </summary>
		private void WriteSummaryReceipt(ReadOnlyCollection<string> items, string checkName, string caption, decimal coverCharge, ReadOnlyCollection<string> footerKeys)
		{

			if (Validator.HasValue(PosData.GetPrinterModel())) {

				ReceiptWriter writer = new ReceiptWriter(PosData.GetPrinterModel());

				this.PrintReceiptHeader(writer, checkName, false, caption);
				this.PrintItemList(writer, items);
				this.PrintSummary(writer, items, coverCharge, footerKeys);

				writer.Print(StringTable.Get(-445520170) + checkName);

			}

		}

		/// <summary>
		/// Same as WriteSummaryReceipt, but passes true as the reprint flag so the header prints
		/// its reprint marker.
		/// </summary>
		private void WriteSummaryReprint(ReadOnlyCollection<string> items, string checkName, string caption, decimal coverCharge, ReadOnlyCollection<string> footerKeys)
		{

			if (Validator.HasValue(PosData.GetPrinterModel())) {

				ReceiptWriter writer = new ReceiptWriter(PosData.GetPrinterModel());

				this.PrintReceiptHeader(writer, checkName, true, caption);
				this.PrintItemList(writer, items);
				this.PrintSummary(writer, items, coverCharge, footerKeys);

				writer.Print(StringTable.Get(-445520170) + checkName);

			}

		}

		/// <summary>
		/// Header for routed tickets. It uses the same date and time padding rule as
		/// PrintReceiptHeader, so the gap is never smaller than one space. The label and check name
		/// each get their own prefixed line. A reprint marker is added only when isReprint is true,
		/// and the caption is centered rather than bold.
		/// </summary>
		private void PrintSummaryHeader(ReceiptWriter writer, string checkName, bool isReprint, string caption, string label)
		{

			writer.AddCenteredLine(PosData.GetOperatorId(), true);

			string date, time;
			int padding;

			date = DateTime.Now.ToLongDateString();
			time = DateTime.Now.ToLongTimeString();
			padding = Math.Max(1, ReceiptWriter.LineWidth - date.Length - time.Length);

			writer.AddLine(date + new String(' ', padding) + time, false);

			writer.AddLine(StringTable.Get(-445520153) + label, false);
			writer.AddLine(StringTable.Get(-445520140) + checkName, false);

			writer.AddLine(string.Empty, false);

			if (isReprint == true) {

				writer.AddCenteredLine(StringTable.Get(-445520251), true);
				writer.AddLine(string.Empty, false);

			}

			writer.AddCenteredLine(caption, true);
			writer.AddLine(string.Empty, false);

		}

		/// <summary>
		/// Prints each key through PrintModifier, skipping keys that match no item.
		/// </summary>
		private void PrintModifierList(ReceiptWriter writer, ReadOnlyCollection<string> items)
		{

			foreach (string key in items) {

				this.PrintModifier(writer, key);

			}

		}

		/// <summary>
		/// Uses the item's short form and lists every modifier found, whatever its price, unlike
		/// PrintItemDetail, which drops modifiers that have no price.
		/// </summary>
		private void PrintModifier(ReceiptWriter writer, string key)
		{

			CartItem item = PosData.ItemStore.FindReceipt(key);
			if (item != null) {

				writer.AddLine(item.ToShortString(), false);

				foreach (string modifierKey in item.GetModifiers()) {

					ModifierOption option = PosData.ProductStore.FindPayment(modifierKey);
					if (option != null) {

						string name = option.GetName().PadRight(22, ' ');
						writer.AddLine(StringTable.Get(-445520463) + name, false);

					}

				}

			}

		}

		/// <summary>
		/// Closes a routed ticket. The label line is left out when it equals the string-table value
		/// that RoutePrintJobs uses as its default label.
		/// </summary>
		private void PrintFooter(ReceiptWriter writer, string label)
		{

			writer.AddLine(string.Empty, false);
			writer.AddBoldLine(StringTable.Get(-445519996), true);

			if (!label.Equals(StringTable.Get(-445524031))) {

				writer.AddLine(label, true);

			}

			writer.FeedLines((byte)5); writer.Cut();

		}


		/// <summary>
		/// Collects the check's additions that are flagged for cooking and groups their keys by the
		/// value of their route entry. It then prints one ticket for each distinct value, passing
		/// that value to ReceiptWriter as the printer. The flag is cleared on every flagged item,
		/// even when no request or route is found, so later calls never print that item again.
		/// </summary>
		private void RoutePrintJobs(SaleOrder order)
		{

			Dictionary<string, List<string>> jobs = new Dictionary<string, List<string>>();

			foreach (string key in order.Additions()) {

				CartItem item = PosData.ItemStore.FindReceipt(key);

				if (item != null && item.GetNeedsCooking() == true) {

					item.SetNeedsCooking(false);

					// These two order calls run once for each flagged item, not once for each
					// ticket.
					order.Cashier(order.Till());
					order.AddItem(order.Cashier());

					AlertRequest request = PosData.TableStore.FindCoverCharge(item.GetProductCode());
					if (request != null) {

						ValueEntry route = PosData.GratuityStore.FindGratuity(request.GetRouteKey());
						if (route != null && Validator.HasValue(route.GetValue())) {

							List<string> keys;

							// Keys with the same route value share one list. For example, two
							// items routed to one value and one item routed to another produce two
							// tickets.
							if (jobs.ContainsKey(route.GetValue())) {

								keys = jobs[route.GetValue()];

							}
							else {

								keys = new List<string>();
								jobs.Add(route.GetValue(), keys);

							}

							keys.Add(key);

						}

					}

				}

			}

			// The label starts as the string-table value that PrintFooter skips. It is replaced
			// only when the till has a cell.
			string label = StringTable.Get(-445524031);

			GridCell cell = PosData.OrderStore.FindReceiptPrinter(order.Till());
			if (cell != null) {

				label = cell.GetLabel();

			}

			foreach (string printer in jobs.Keys) {

				List<string> keys = jobs[printer];

				ReceiptWriter writer = new ReceiptWriter(printer);

				this.PrintSummaryHeader(writer, order.Comment(), false, order.Reference(), label);

				this.PrintModifierList(writer, keys.AsReadOnly());

				this.PrintFooter(writer, label);

				// The print job name is the order reference, not the check name used by the
				// receipt methods.
				writer.Print(order.Reference());

			}

		}

		/// <summary>
		/// Reacts only to changes on the current check. Invoke runs RefreshCheck on the form's UI
		/// thread and blocks until it finishes.
		/// </summary>
		private void OnCheckChanged(SaleOrder order)
		{
			if (order.Key().Equals(this.CurrentCheck.Key())) {

				this.Invoke(new MethodInvoker(this.RefreshCheck));

			}
		}

		/// <summary>
		/// Registers the check-change handler and the four button handlers. UnsubscribeEvents
		/// removes the same set in reverse order.
		/// </summary>
		private void SubscribeEvents()
		{
			PosData.PaymentStore.AddTaxHandler(new TaxHandler(this.OnCheckChanged));

			this.ScrollUpButton.Click += this.OnScrollUpClick;
			this.SelectButton.Click += this.OnSelectClick;
			this.ScrollDownButton.Click += this.OnScrollDownClick;
			this.CloseButton.Click += this.OnPrinterModeChanged;
		}

		private void UnsubscribeEvents()
		{

			this.CloseButton.Click -= this.OnPrinterModeChanged;
			this.ScrollDownButton.Click -= this.OnScrollDownClick;
			this.SelectButton.Click -= this.OnSelectClick;
			this.ScrollUpButton.Click -= this.OnScrollUpClick;

			PosData.PaymentStore.RemoveTaxHandler(new TaxHandler(this.OnCheckChanged));
		}

		/// <summary>
		/// Stores one order line for each item, then sets the ticket number and timestamp before
		/// BuildReceipt is called and the report is stored. PreviousCheck is taken from Clone
		/// before Reset runs on CurrentCheck. LoadCheck then replaces CurrentCheck with the check
		/// found under a fixed key.
		/// </summary>
		private void SaveCheck()
		{

			foreach (string key in this.CurrentCheck.Additions()) {

				CartItem item = PosData.ItemStore.FindReceipt(key);
				if (item != null) {

					PosData.CustomerStore.TryAddValue(item.ToOrderLine());

				}

			}

			this.CurrentCheck.TicketNumber(PosData.PrinterStore.GetNextName());
			this.CurrentCheck.Timestamp(DateTime.Now);

			PosData.TaxStore.TryAddReport(this.CurrentCheck.BuildReceipt());

			this.PreviousCheck = this.CurrentCheck.Clone();
			this.CurrentCheck.Reset();

			this.LoadCheck();

		}

		/// <summary>
		/// Reloads CurrentCheck from the payment store, redraws it and returns the screen to
		/// ordering.
		/// </summary>
		private void LoadCheck()
		{

			this.CurrentCheck = PosData.PaymentStore.FindTax(StringTable.Get(-445528246));

			this.RefreshCheck();

			this.SetScreenState(MainForm.ScreenState.Ordering);
			this.ShowCheckTitle();

		}

		/// <summary>
		/// A null comment, an empty one, or one equal to a fixed string-table value is replaced by
		/// the default name. The null test must come first, because calling Equals on a null
		/// comment would throw.
		/// </summary>
		private void RefreshCheck()
		{

			if (this.CurrentCheck.Comment() == null) {

				this.CurrentCheck.Comment(PosData.PrinterStore.GetDefaultName());

			}

			if (this.CurrentCheck.Comment().Equals(string.Empty)) {

				this.CurrentCheck.Comment(PosData.PrinterStore.GetDefaultName());

			}

			if (this.CurrentCheck.Comment().Equals(StringTable.Get(-445528252))) {

				this.CurrentCheck.Comment(PosData.PrinterStore.GetDefaultName());

			}

			this.BuildReceiptHeader(this.CurrentCheck.Comment());
			this.AddReceiptItems(this.CurrentCheck.Additions());

		}

		/// <summary>
		/// Adds the key to the check first, then draws that one receipt line and updates the
		/// totals.
		/// </summary>
		private void SelectCheckKey(string key)
		{

			this.CurrentCheck.AddAddition(key);

			this.AddReceiptItem(key);
			this.RefreshTotals();

		}

		/// <summary>
		/// Disables the four main buttons. Nothing in this method enables them again.
		/// </summary>
		private void ResetToDefaultCheck()
		{

			this.CurrentCheck.Comment(PosData.PrinterStore.GetDefaultName());
			this.RefreshReceiptHeader();

			this.ExitButton.Enabled = false;
			this.ConfirmButton.Enabled = false;
			this.AdminButton.Enabled = false;
			this.PickModeButton.Enabled = false;

		}

		/// <summary>
		/// On Confirm, the printer mode decides the output. The print-and-reprint modes route
		/// kitchen tickets and save the check without a customer receipt. The reprint and open
		/// modes also print the receipt with isCopy set to true and mark the check paid before
		/// saving. Any other mode prints and saves nothing, but the buttons are still enabled
		/// again.
		/// </summary>
		private void HandleSaleAction(MainForm.SaleAction action)
		{
			switch (action) {

				case MainForm.SaleAction.Confirm:

					this.PopPanelState();

					switch (PosData.GetPrinterMode()) {

						case ReceiptPrinterModes.printReprint:
						case ReceiptPrinterModes.printReprintOpen:

							this.RoutePrintJobs(this.CurrentCheck);
							this.SaveCheck();

							break;

						case ReceiptPrinterModes.reprint:
						case ReceiptPrinterModes.reprintOpen:
						case ReceiptPrinterModes.open:

							this.RoutePrintJobs(this.CurrentCheck);

							this.WriteReceipt(this.CurrentCheck.Additions(), this.CurrentCheck.Comment(), this.CurrentCheck.Reference(), this.CurrentCheck.CoverCharge(), this.CurrentCheck.Tip(), this.CurrentCheck.CashPaid(), this.CurrentCheck.OtherPaid(), this.CurrentCheck.PaymentMethod(), true, this.CurrentCheck.Items());
							this.CurrentCheck.Paid(true);

							this.SaveCheck();

							break;

					}

					this.ExitButton.Enabled = true;
					this.ConfirmButton.Enabled = true;
					this.AdminButton.Enabled = true;
					this.PickModeButton.Enabled = true;
					this.RefreshPanels();

					this.RefreshTotals();

					break;

				case MainForm.SaleAction.Cancel:

					// Cancel clears the tender amounts but keeps the tip, then asks for
					// the tender again.
					this.CurrentCheck.CashPaid(0);
					this.CurrentCheck.OtherPaid(0);
					this.CurrentCheck.ChangeDue(0);

					this.ShowCashPaid(this.CurrentCheck.CashPaid()); this.ShowOtherPaid(this.CurrentCheck.OtherPaid()); this.ShowChangeDue(this.CurrentCheck.ChangeDue());

					this.ClearReceiptLines();

					this.PopPanelState();

					this.ExitButton.Enabled = true;
					this.ConfirmButton.Enabled = true;
					this.AdminButton.Enabled = true;
					this.PickModeButton.Enabled = true;
					this.RefreshPanels();

					this.BeginTenderPrompt();

					break;

			}
		}

		/// <summary>
		/// Clears the panels, disables the four buttons, pushes a panel state and then shows the
		/// payment options.
		/// </summary>
		private void EnterPaymentMode()
		{

			this.ResetPanels();

			// The exit button and the others stay disabled while a step owns input. Every handler
			// re-enables them after popping the panel state.
			this.ExitButton.Enabled = false;
			this.ConfirmButton.Enabled = false;
			this.AdminButton.Enabled = false;
			this.PickModeButton.Enabled = false;

			this.PushPanelState();
			this.ShowPaymentOptions();

		}

		/// <summary>
		/// Confirm records the amount as cash. If it is short of the total due, the change prompt
		/// runs to take the rest by another method; the panel state stays pushed, and HandleTender
		/// pops it. For example, 15.00 against 20.00 due leads there. Otherwise the change is
		/// stored, the receipt body is rebuilt and payment mode starts again.
		/// </summary>
		private void HandlePaymentAction(MainForm.PaymentAction action, decimal amount)
		{

			switch (action) {

				case MainForm.PaymentAction.Confirm:

					this.CurrentCheck.PaymentMethod(PaymentMethods.cash);
					this.CurrentCheck.CashPaid(amount);

					if (this.CurrentCheck.CashPaid() < this.CurrentCheck.TotalDue()) {

						this.RefreshPanels();

						this.BeginChangePrompt();

					}
					else {

						// The change owed is tendered plus other tender minus due. For example,
						// 25.00 cash against 20.00 due gives 5.00.
						this.CurrentCheck.ChangeDue(this.CurrentCheck.CashPaid() + this.CurrentCheck.OtherPaid() - this.CurrentCheck.TotalDue());

						this.BuildReceiptBody(this.CurrentCheck.Additions(), this.CurrentCheck.CoverCharge(), this.CurrentCheck.Tip(), this.CurrentCheck.CashPaid(), this.CurrentCheck.OtherPaid(), this.CurrentCheck.PaymentMethod(), this.CurrentCheck.Items());

						this.ShowChangeDue(this.CurrentCheck.ChangeDue());

						this.PopPanelState();

						this.ExitButton.Enabled = true;
						this.ConfirmButton.Enabled = true;
						this.AdminButton.Enabled = true;
						this.PickModeButton.Enabled = true;
						this.RefreshPanels();

						this.EnterPaymentMode();

					}

					break;

				case MainForm.PaymentAction.Cancel:

					this.CurrentCheck.PaymentMethod(PaymentMethods.cash);
					// Cancel at the tender stage also clears the tip, and the flow
					// restarts from amount entry.
					this.CurrentCheck.Tip(0);
					this.CurrentCheck.CashPaid(0);
					this.CurrentCheck.OtherPaid(0);
					this.CurrentCheck.ChangeDue(0);

					this.ShowTip(this.CurrentCheck.Tip());
					this.ShowCashPaid(this.CurrentCheck.CashPaid()); this.ShowOtherPaid(this.CurrentCheck.OtherPaid()); this.ShowChangeDue(this.CurrentCheck.ChangeDue());

					this.PopPanelState();

					this.ExitButton.Enabled = true;
					this.ConfirmButton.Enabled = true;
					this.AdminButton.Enabled = true;
					this.PickModeButton.Enabled = true;
					this.RefreshPanels();

					this.BeginTipEntry();

					break;

			}

		}

		/// <summary>
		/// Disables the buttons and pushes a panel state, which HandlePaymentAction or HandleTender
		/// pops later, then asks for the amount tendered.
		/// </summary>
		private void BeginTenderPrompt()
		{

			this.ResetPanels();

			this.ExitButton.Enabled = false;
			this.ConfirmButton.Enabled = false;
			this.AdminButton.Enabled = false;
			this.PickModeButton.Enabled = false;

			this.PushPanelState();

			this.BeginStep(new MainForm.NextStep(this.HandlePaymentAction));

		}

		/// <summary>
		/// Confirm stores the tip and the total due and moves on to the tender prompt. Cancel
		/// zeroes the tip and the total due and ends the flow without asking for tender.
		/// </summary>
		private void HandleTipEntry(MainForm.CoverChargeAction action, decimal amount)
		{
			switch (action) {

				case MainForm.CoverChargeAction.Confirm:

					this.CurrentCheck.Tip(amount);
					// The total due is kept once the tip is known. The tender steps compare
					// cash against this value.
					this.CurrentCheck.TotalDue(this.GetTotalDue());

					this.ShowTotalDue(this.CurrentCheck.TotalDue());

					this.PopPanelState();

					this.ExitButton.Enabled = true;
					this.ConfirmButton.Enabled = true;
					this.AdminButton.Enabled = true;
					this.PickModeButton.Enabled = true;
					this.RefreshPanels();

					this.BeginTenderPrompt();

					break;

				case MainForm.CoverChargeAction.Cancel:

					this.CurrentCheck.Tip(0);
					this.CurrentCheck.TotalDue(0);

					this.RefreshTotals();

					this.PopPanelState();

					this.ExitButton.Enabled = true;
					this.ConfirmButton.Enabled = true;
					this.AdminButton.Enabled = true;
					this.PickModeButton.Enabled = true;
					this.RefreshPanels();

					break;

			}

		}

		/// <summary>
		/// The status text shows the total due from GetTotalDue together with the check reference
		/// before the tip amount is asked for.
		/// </summary>
		private void BeginTipEntry()
		{

			this.ResetPanels();

			this.ExitButton.Enabled = false;
			this.ConfirmButton.Enabled = false;
			this.AdminButton.Enabled = false;
			this.PickModeButton.Enabled = false;

			this.PushPanelState();

			this.SetStatusText(StringTable.Get(-445520213) + this.GetTotalDue().ToString(StringTable.Get(-445527978)), false, Drawing.ContentAlignment.MiddleRight, this.CurrentCheck.Reference(), false, Drawing.ContentAlignment.MiddleRight);
			this.BeginStep(new MainForm.AmountStep(this.HandleTipEntry));

		}

		/// <summary>
		/// Confirm stores the cover count and continues to FinishPayment. Cancel zeroes the count
		/// and prints nothing.
		/// </summary>
		private void HandleQuantityAction(MainForm.QuantityAction action, int count)
		{

			switch (action) {

				case MainForm.QuantityAction.Confirm:

					this.CurrentCheck.Covers(count);

					this.RefreshTotals();
					this.PopPanelState();

					this.ExitButton.Enabled = true;
					this.ConfirmButton.Enabled = true;
					this.AdminButton.Enabled = true;
					this.PickModeButton.Enabled = true;
					this.RefreshPanels();

					this.FinishPayment();

					break;

				case MainForm.QuantityAction.Cancel:

					this.CurrentCheck.Covers(0);
					this.RefreshTotals();

					this.PopPanelState();

					this.ExitButton.Enabled = true;
					this.ConfirmButton.Enabled = true;
					this.AdminButton.Enabled = true;
					this.PickModeButton.Enabled = true;
					this.RefreshPanels();

					break;

			}

		}

		/// <summary>
		/// When covers count as patrons, the cover count is asked for first and
		/// HandleQuantityAction continues from there. Otherwise FinishPayment runs at once.
		/// </summary>
		private void BeginPrintReceipt()
		{

			if (PosData.IsPatronCoverCharge() == true) {

				this.ResetPanels();

				this.ExitButton.Enabled = false;
				this.ConfirmButton.Enabled = false;
				this.AdminButton.Enabled = false;
				this.PickModeButton.Enabled = false;

				this.PushPanelState();

				this.ShowCovers(this.CurrentCheck.Covers());

				this.BeginStep(new MainForm.SeatNumberHandler(this.HandleQuantityAction));

			}
			else {

				this.FinishPayment();

			}

		}

		/// <summary>
		/// Sets the cover charge first, so that every printout below uses it. An open check with
		/// changes gets kitchen tickets and a summary and is then marked closed. An open check with
		/// no changes prints nothing. A closed check gets kitchen tickets and a reprinted summary.
		/// </summary>
		private void FinishPayment()
		{

			// A cover charge of zero means no cover line is printed on the summary.
			if (PosData.HasCoverCharge() == true) {

				this.CurrentCheck.CoverCharge(this.GetCoverCharge());

			}
			else {

				this.CurrentCheck.CoverCharge(0);

			}

			if (this.CurrentCheck.Closed() == false) {

				if (this.CurrentCheck.HasChanges() == true) {

					this.RoutePrintJobs(this.CurrentCheck);
					this.WriteSummaryReceipt(this.CurrentCheck.Additions(), this.CurrentCheck.Comment(), this.CurrentCheck.Reference(), this.CurrentCheck.CoverCharge(), this.CurrentCheck.Items());

					this.CurrentCheck.Closed(true);

				}

				return;

			}

			this.RoutePrintJobs(this.CurrentCheck);
			this.WriteSummaryReprint(this.CurrentCheck.Additions(), this.CurrentCheck.Comment(), this.CurrentCheck.Reference(), this.CurrentCheck.CoverCharge(), this.CurrentCheck.Items());

		}

		/// <summary>
		/// Confirm merges the chosen method with any cash already given. Card, cheque and other
		/// become their cash-and variants, and any other method leaves the stored method unchanged.
		/// With no cash given, the chosen method is stored as it is. Cancel clears all tender and
		/// asks for it again.
		/// </summary>
		private void HandleTender(MainForm.PaymentSelector action, PaymentMethods paymentMethod)
		{

			switch (action) {

				case MainForm.PaymentSelector.Confirm:

					if (this.CurrentCheck.CashPaid() > 0) {

						switch (paymentMethod) {

							case PaymentMethods.card:

								this.CurrentCheck.PaymentMethod(PaymentMethods.cashAndCard);
								break;

							case PaymentMethods.cheque:

								this.CurrentCheck.PaymentMethod(PaymentMethods.cashAndCheque);
								break;

							case PaymentMethods.other:

								this.CurrentCheck.PaymentMethod(PaymentMethods.cashAndOther);
								break;

						}

					}
					else {

						this.CurrentCheck.PaymentMethod(paymentMethod);

					}

					// Other tender covers exactly what cash did not, so the change works out to
					// zero. For example, 20.00 due with 15.00 cash gives 5.00 other and 0.00
					// change.
					this.CurrentCheck.OtherPaid(this.CurrentCheck.TotalDue() - this.CurrentCheck.CashPaid());
					this.CurrentCheck.ChangeDue(this.CurrentCheck.CashPaid() + this.CurrentCheck.OtherPaid() - this.CurrentCheck.TotalDue());

					this.BuildReceiptBody(this.CurrentCheck.Additions(), this.CurrentCheck.CoverCharge(), this.CurrentCheck.Tip(), this.CurrentCheck.CashPaid(), this.CurrentCheck.OtherPaid(), this.CurrentCheck.PaymentMethod(), this.CurrentCheck.Items());

					this.ShowPaymentMethod(this.CurrentCheck.PaymentMethod());
					this.ShowOtherPaid(this.CurrentCheck.OtherPaid());

					this.ShowChangeDue(this.CurrentCheck.ChangeDue());

					this.PopPanelState();

					this.ExitButton.Enabled = true;
					this.ConfirmButton.Enabled = true;
					this.AdminButton.Enabled = true;
					this.PickModeButton.Enabled = true;
					this.RefreshPanels();

					this.EnterPaymentMode();

					break;

				case MainForm.PaymentSelector.Cancel:

					this.CurrentCheck.PaymentMethod(PaymentMethods.cash);
					this.CurrentCheck.CashPaid(0);
					this.CurrentCheck.OtherPaid(0);
					this.CurrentCheck.ChangeDue(0);

					this.ShowCashPaid(this.CurrentCheck.CashPaid()); this.ShowOtherPaid(this.CurrentCheck.OtherPaid()); this.ShowChangeDue(this.CurrentCheck.ChangeDue());

					this.PopPanelState();

					this.ExitButton.Enabled = true;
					this.ConfirmButton.Enabled = true;
					this.AdminButton.Enabled = true;
					this.PickModeButton.Enabled = true;
					this.RefreshPanels();

					this.BeginTenderPrompt();

					break;

			}

		}

		/// <summary>
		/// Neither disables the buttons nor pushes a panel state, because it runs inside the state
		/// that BeginTenderPrompt pushed.
		/// </summary>
		private void BeginChangePrompt()
		{

			this.ResetPanels();

			this.BeginStep(new MainForm.ChangeStep(this.HandleTender));

		}

		/// <summary>
		/// On a mismatch the panel state is not popped, so the retry runs inside the same pushed
		/// state. Cancel leaves pendingRemovalKey unchanged and removes nothing.
		/// </summary>
		private void HandleSelection(MainForm.ResultKind result, string value)
		{
			switch (result) {

				case MainForm.ResultKind.Confirm:

					// A matching entry removes the item held in pendingRemovalKey. A mismatch shows the
					// countdown message and then asks again through BeginReprintSelection.
					if (value.Equals(PosData.GetRemovalPassword()) == true) {

						this.CurrentCheck.RemoveAddition(this.pendingRemovalKey);

						this.RefreshCheck();
						this.SetScreenState(MainForm.ScreenState.Ordering);

						this.PopPanelState();
						this.RefreshPanels();

					}
					else {

						this.ShowCountdown(StringTable.Get(-445523504), 3, new MainForm.ActionHandler(this.BeginReprintSelection));

					}

					break;

				case MainForm.ResultKind.Cancel:

					this.SetScreenState(MainForm.ScreenState.Ordering);

					this.PopPanelState();
					this.RefreshPanels();

					break;

			}
		}

		/// <summary>
		/// Starts the code step again without pushing a panel state, so retries do not stack extra
		/// states.
		/// </summary>
		private void BeginReprintSelection()
		{

			this.BeginStep(new MainForm.CodeStep(this.HandleSelection));

		}
		#endregion
		#endregion

		#region Event methods

		/// <summary>
		/// Moves the selection up by one, then keeps moving until an entry's text starts with the
		/// string-table prefix. When the selection lands within five entries of FirstItemIndex, the
		/// list scrolls back to the top.
		/// </summary>
		private void OnScrollUpClick(object sender, EventArgs e)
		{

			if (this.ItemList.SelectedIndex > this.FirstItemIndex) {

				this.ItemList.SelectedIndex -= 1;

				while (!this.ItemList.Items[this.ItemList.SelectedIndex].ToString().StartsWith(StringTable.Get(-445520205))) {

					this.ItemList.SelectedIndex -= 1;

				}

				if (this.ItemList.SelectedIndex < (this.FirstItemIndex + 5)) {

					this.ItemList.TopIndex = 0;

				}

			}

		}

		/// <summary>
		/// The key that is removed or held is the item's note, not its product code.
		/// </summary>
		private void OnSelectClick(object sender, EventArgs e)
		{

			if (this.ItemList.SelectedIndex > -1) {

				CartItem item = this.ItemList.Items[this.ItemList.SelectedIndex] as CartItem;

				// With no password configured, or for a flagged item, the item is removed at once.
				// Otherwise its key is kept in pendingRemovalKey until the password step confirms.
				if (PosData.GetRemovalPassword().Equals(string.Empty) | item.GetNeedsCooking()) {

					this.CurrentCheck.RemoveAddition(item.GetNote());
					this.RefreshCheck();
					this.RefreshTotals();

				}
				else {

					this.pendingRemovalKey = item.GetNote();

					this.ResetPanels();

					this.PushPanelState();
					this.BeginStep(new MainForm.CodeStep(this.HandleSelection));

				}

			}

		}

		/// <summary>
		/// Looks forward from the next entry for one whose text starts with the string-table
		/// prefix. If none is found before the end, the selection stays where it was. For example,
		/// with 4 selected in a list of 7 and no match at 5 or 6, the index reaches 7 and the
		/// selection falls back to 4.
		/// </summary>
		private void OnScrollDownClick(object sender, EventArgs e)
		{

			if (this.ItemList.SelectedIndex > this.FirstItemIndex - 1 && this.ItemList.SelectedIndex < this.ItemList.Items.Count - 1) {

				int index = this.ItemList.SelectedIndex + 1;

				while (!this.ItemList.Items[index].ToString().StartsWith(StringTable.Get(-445520205))) {

					index += 1;

					if (index == this.ItemList.Items.Count) {

						index = this.ItemList.SelectedIndex;
						break;

					}

				}

				this.ItemList.SelectedIndex = index;

			}

		}
		#endregion
		#endregion
	}
