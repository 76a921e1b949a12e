/// <summary>
/// Host of gratuity entries.
/// </summary>
interface IGratuityHost
{
    /// <summary>
    /// Returns false when the entry cannot be added.
    /// </summary>
    bool TryAddGratuity(ValueEntry value);
    bool TryRemoveGratuity(ValueEntry value);
    ValueEntry FindGratuity(string name);
    void AddGratuityHandler(GratuityHandler handler);
    void RemoveGratuityHandler(GratuityHandler handler);
    /// <summary>
    /// Links the named entry to a broadcaster so changes reach other terminals.
    /// </summary>
    void ConnectGratuity(string name, SettingsBroadcaster broadcaster);
    void LoadGratuity(bool reset);
    void CloseGratuity();
}

/// <summary>
/// Host of cover charge entries.
/// </summary>
interface ICoverChargeHost
{
    bool TryAddCoverCharge(AlertRequest value);
    bool TryRemoveCoverCharge(AlertRequest value);
    AlertRequest FindCoverCharge(string name);
    /// <summary>
    /// A cover charge host also takes payment and gratuity values.
    /// </summary>
    void SetPayment(ModifierOption value);
    void SetGratuity(ValueEntry value);
    void AddCoverChargeHandler(CoverChargeHandler handler);
    void RemoveCoverChargeHandler(CoverChargeHandler handler);
    void ConnectCoverCharge(string name, SettingsBroadcaster broadcaster);
    void LoadCoverCharge(bool reset);
    void CloseCoverCharge();
}

/// <summary>
/// An object that carries a label.
/// </summary>
interface ILabelled
{
    void SetLabel(string label);
    SessionInfo GetSession();
    void Save();
}

/// <summary>
/// Host of payment entries.
/// </summary>
interface IPaymentHost
{
    bool TryAddPayment(ModifierOption value);
    bool TryRemovePayment(ModifierOption value);
    ModifierOption FindPayment(string name);
    void AddPaymentHandler(PaymentHandler handler);
    void RemovePaymentHandler(PaymentHandler handler);
    void ConnectPayment(string name, SettingsBroadcaster broadcaster);
    void LoadPayment(bool reset);
    void ClosePayment();
}

/// <summary>
/// Holder of a primary and a secondary text.
/// </summary>
interface ITextSettings
{
    /// <summary>
    /// Paired getters and setters for two texts.
    /// </summary>
    string GetPrimaryText();
    string GetSecondaryText();
    void SetSecondaryText(string text);
    void SetPrimaryText(string text);
    ReceiptPrinterSettings GetSettings();
    void Save();
    string GetDefaultName();
    string GetNextName();
}

/// <summary>
/// Holder of settings texts.
/// </summary>
interface IValueSettings
{
    /// <summary>
    /// Paired getters and setters for three free texts; the first text's getter is below.
    /// </summary>
    void SetFirstText(string text);
    string GetSecondText();
    void SetSecondText(string text);
    string GetThirdText();
    void SetThirdText(string text);
    void AddSettingsHandler(SettingsHandler handler);
    void RemoveSettingsHandler(SettingsHandler handler);
    /// <summary>
    /// Takes the same arguments as the other Connect methods.
    /// </summary>
    void ConnectValue(string name, SettingsBroadcaster broadcaster);
    void LoadValue(bool reset);
    PricingRule GetSettings();
    string GetFirstText();
    void CloseValue();
}

/// <summary>
/// Host of report entries.
/// </summary>
interface IReportHost
{
    /// <summary>
    /// Reports and taxes can be added but not removed one at a time; reports are cleared all at
    /// once.
    /// </summary>
    bool TryAddReport(Sale value);
    Sale FindReport(string name);
    void AddReportHandler(ReportHandler handler);
    void RemoveReportHandler(ReportHandler handler);
    void ConnectReport(string name, SettingsBroadcaster broadcaster);
    /// <summary>
    /// Stops the store and saves it; the reports stay. Clear empties it.
    /// </summary>
    void CloseReport();
    void LoadReport(bool reset);
    void Clear();
    System.Collections.Generic.List<Sale> Snapshot();
}

/// <summary>
/// Host of tax entries.
/// </summary>
interface ITaxHost
{
    bool TryAddTax(SaleOrder value);
    SaleOrder FindTax(string name);
    void AddTaxHandler(TaxHandler handler);
    void RemoveTaxHandler(TaxHandler handler);
    void ConnectTax(string name, SettingsBroadcaster broadcaster);
    void LoadTax(bool reset);
    void Close();
    System.Collections.Generic.List<SaleOrder> Snapshot();
}

/// <summary>
/// Host of value entries.
/// </summary>
interface IValueHost
{
    bool TryAddValue(OrderLine value);
    bool TryRemoveValue(OrderLine value);
    OrderLine FindValue(string name);
    void AddValueHandler(ValueHandler handler);
    void RemoveValueHandler(ValueHandler handler);
    /// <summary>
    /// Named ConnectValueHost to keep it apart from IValueSettings.ConnectValue.
    /// </summary>
    void ConnectValueHost(string name, SettingsBroadcaster broadcaster);
    void CloseValueHost();
    void LoadValueHost(bool reset);
    void Clear();
}

/// <summary>
/// Host of receipt entries.
/// </summary>
interface IReceiptHost
{
    bool TryAddReceipt(CartItem value);
    bool TryRemoveReceipt(CartItem value);
    CartItem FindReceipt(string name);
    void AddReceiptHandler(ReceiptHandler handler);
    void RemoveReceiptHandler(ReceiptHandler handler);
    void ConnectReceipt(string name, SettingsBroadcaster broadcaster);
    void CloseReceipt();
    void LoadReceipt(bool reset);
    void Clear();
}

/// <summary>
/// Host of receipt printer entries.
/// </summary>
interface IReceiptPrinterHost
{
    bool TryAddReceiptPrinter(GridCell value);
    bool TryRemoveReceiptPrinter(GridCell value);
    GridCell FindReceiptPrinter(string name);
    void AddReceiptPrinterHandler(ReceiptPrinterHandler handler);
    void RemoveReceiptPrinterHandler(ReceiptPrinterHandler handler);
    void ConnectReceiptPrinter(string name, SettingsBroadcaster broadcaster);
    void LoadReceiptPrinter(bool reset);
    void StopCacheThread();
    System.Collections.Generic.List<GridCell> Snapshot();
}
