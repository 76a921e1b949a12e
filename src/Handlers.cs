/// <summary>
/// Each handler type matches the payload type of one broadcast channel.
/// </summary>
delegate void GratuityHandler(ValueEntry value);
delegate void CoverChargeHandler(AlertRequest value);
delegate void PaymentHandler(ModifierOption value);
delegate void SettingsHandler(PricingRule value);
delegate void ReportHandler(Sale value);
delegate void TaxHandler(SaleOrder value);
delegate void ReceiptHandler(CartItem value);
delegate void ValueHandler(OrderLine value);
/// <summary>
/// The GridCell payload is what the receipt printer channel carries.
/// </summary>
delegate void ReceiptPrinterHandler(GridCell value);
