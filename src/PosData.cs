using System;
using FenveVik.Utils;

/// <summary>
/// Static access point for the settings stores and the multicast link. The startup order is
/// LoadPrinterConfig, OpenDevice, StartBroadcaster, ConnectAllStores and LoadAllStores. Shutdown
/// runs CloseAllStores, StopBroadcaster, CloseDevice and SaveSession.
/// </summary>
internal sealed class PosData
{
    /// <summary>
    /// This callback advances the splash progress bar once per completed step. Its null state is
    /// not handled anywhere in this class.
    /// </summary>
    public static ProgressStep OnStep;
    private static MulticastSender sender;
    private static MulticastListener listener;
    private static SettingsBroadcaster broadcaster;

    public static readonly ITextSettings PrinterStore = new TextSettingsStore();
    public static readonly IValueSettings ReceiptStore = new ValueSettingsStore();
    public static readonly ILabelled ShiftStore = new LabelledStore();
    public static readonly IGratuityHost GratuityStore = new GratuityHost();
    public static readonly IPaymentHost ProductStore = new PaymentHost();
    public static readonly ICoverChargeHost TableStore = new CoverChargeHost();
    public static readonly IReceiptPrinterHost OrderStore = new EntryStore();
    public static readonly ITaxHost PaymentStore = new RecordCache();
    public static readonly IReportHost TaxStore = new ReportHost();
    public static readonly IReceiptHost ItemStore = new RowCache();
    public static readonly IValueHost CustomerStore = new ItemCache();

    #region Printer Settings

    public static string GetPrinterPort()
    {
        return PrinterStore.GetSettings().Template();
    }
    public static void SetPrinterPort(string value)
    {
        PrinterStore.GetSettings().Template(value);
    }
    public static ReceiptPrinterModes GetPrinterMode()
    {
        return PrinterStore.GetSettings().PrintMode();
    }
    public static void SetPrinterMode(ReceiptPrinterModes value)
    {
        PrinterStore.GetSettings().PrintMode(value);
    }
    public static string GetPrinterModel()
    {
        return PrinterStore.GetSettings().PrinterName();
    }
    public static void SetPrinterModel(string value)
    {
        PrinterStore.GetSettings().PrinterName(value);
    }

    #endregion
    #region Receipt Settings

    public static string GetReceiptHeader()
    {
        return ReceiptStore.GetSettings().Code();
    }
    public static void SetReceiptHeader(string value)
    {
        ReceiptStore.GetSettings().Code(value);
    }
    public static string GetReceiptFooter()
    {
        return ReceiptStore.GetSettings().Description();
    }
    public static void SetReceiptFooter(string value)
    {
        ReceiptStore.GetSettings().Description(value);
    }
    public static string GetReceiptLogo()
    {
        return ReceiptStore.GetSettings().Category();
    }
    public static void SetReceiptLogo(string value)
    {
        ReceiptStore.GetSettings().Category(value);
    }
    public static decimal GetTaxRate()
    {
        return ReceiptStore.GetSettings().Amount();
    }
    public static void SetTaxRate(decimal value)
    {
        ReceiptStore.GetSettings().Amount(value);
    }
    public static TaxModes GetTaxMode()
    {
        return ReceiptStore.GetSettings().TaxMode();
    }
    public static void SetTaxMode(TaxModes value)
    {
        ReceiptStore.GetSettings().TaxMode(value);
    }
    /// <summary>
    /// The pick-mode code, admin code and removal password are the first, second and third free
    /// texts of the receipt store, not inside its settings object.
    /// </summary>
    public static string GetPickModeCode()
    {
        return ReceiptStore.GetFirstText();
    }
    public static void SetPickModeCode(string value)
    {
        ReceiptStore.SetFirstText(value);
    }
    public static string GetAdminCode()
    {
        return ReceiptStore.GetSecondText();
    }
    public static void SetAdminCode(string value)
    {
        ReceiptStore.SetSecondText(value);
    }
    public static string GetRemovalPassword()
    {
        return ReceiptStore.GetThirdText();
    }
    public static void SetRemovalPassword(string value)
    {
        ReceiptStore.SetThirdText(value);
    }
    public static string GetCompanyName()
    {
        return ReceiptStore.GetSettings().Name();
    }
    public static void SetCompanyName(string value)
    {
        ReceiptStore.GetSettings().Name(value);
    }

    #endregion
    #region Cover Charge Settings

    /// <summary>
    /// The cover charge settings live in the receipt store, not in TableStore.
    /// </summary>
    public static CoverChargeTypes GetCoverChargeType()
    {
        return ReceiptStore.GetSettings().ChargeType();
    }
    public static void SetCoverChargeType(CoverChargeTypes value)
    {
        ReceiptStore.GetSettings().ChargeType(value);
    }
    public static CoverChargeSubjects GetCoverChargeSubject()
    {
        return ReceiptStore.GetSettings().Subject();
    }
    public static void SetCoverChargeSubject(CoverChargeSubjects value)
    {
        ReceiptStore.GetSettings().Subject(value);
    }
    public static CoverChargeTriggers GetCoverChargeTrigger()
    {
        return ReceiptStore.GetSettings().Trigger();
    }
    public static void SetCoverChargeTrigger(CoverChargeTriggers value)
    {
        ReceiptStore.GetSettings().Trigger(value);
    }
    public static decimal GetCoverChargeAmount()
    {
        return ReceiptStore.GetSettings().Limit();
    }
    public static void SetCoverChargeAmount(decimal value)
    {
        ReceiptStore.GetSettings().Limit(value);
    }
    public static CoverChargeValueTypes GetCoverChargeValueType()
    {
        return ReceiptStore.GetSettings().ValueType();
    }
    public static void SetCoverChargeValueType(CoverChargeValueTypes value)
    {
        ReceiptStore.GetSettings().ValueType(value);
    }
    public static decimal GetCoverChargeValue()
    {
        return ReceiptStore.GetSettings().Rate();
    }
    public static void SetCoverChargeValue(decimal value)
    {
        ReceiptStore.GetSettings().Rate(value);
    }
    public static DateTime GetCoverChargeStartDate()
    {
        return ReceiptStore.GetSettings().EffectiveDate();
    }
    /// <summary>
    /// Any nonzero value counts as a cover charge, including a negative one. Zero means none.
    /// </summary>
    public static bool HasCoverCharge()
    {
        return ReceiptStore.GetSettings().Rate() != 0m;
    }
    /// <summary>
    /// True only when a cover charge value is set and it applies to patrons.
    /// </summary>
    public static bool IsPatronCoverCharge()
    {
        return ReceiptStore.GetSettings().Rate() != 0m
            & ReceiptStore.GetSettings().Subject() == CoverChargeSubjects.patrons;
    }

    #endregion
    #region Session

    public static string GetOperatorId()
    {
        return ShiftStore.GetSession().GetOperatorId();
    }
    public static SessionInfo GetCurrentSession()
    {
        return ShiftStore.GetSession();
    }

    /// <summary>
    /// Raises OnStep twice. The startup total is 2 here, 9 in ConnectAllStores and 9 in
    /// LoadAllStores, which makes 20 and matches the splash progress bar Maximum. Keep these
    /// counts in step when adding or removing calls.
    /// </summary>
    public static void LoadPrinterConfig()
    {
        // Resolves to a POS folder under the user's Personal folder. The trailing separator lets
        // stores append file names directly.
        string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\POS\\";
        PrinterStore.SetPrimaryText(path);
        // OnStep has no null check, so it must be assigned before any load or save method runs.
        OnStep();
        ShiftStore.SetLabel(GetPrinterPort());
        OnStep();
        PrinterStore.SetSecondaryText(GetCurrentSession().GetStationCode());
    }

    /// <summary>
    /// Raises OnStep twice. Together with the 9 in CloseAllStores, that makes the 11 used as the
    /// shutdown progress bar Maximum.
    /// </summary>
    public static void SaveSession()
    {
        ShiftStore.Save();
        OnStep();
        PrinterStore.Save();
        OnStep();
    }

    /// <summary>
    /// Repeats the last two steps of LoadPrinterConfig without resetting the path and without
    /// raising OnStep, so it can be called outside the splash screen.
    /// </summary>
    public static void ReloadSettings()
    {
        ShiftStore.SetLabel(GetPrinterPort());
        PrinterStore.SetSecondaryText(GetCurrentSession().GetStationCode());
    }

    #endregion
    #region Network

    public static void OpenDevice()
    {
        // The first character of the station code picks the port offset: 'A' gives 65 - 65 + 1 =
        // 1, so port 10234, and 'C' gives 10236. An empty station code throws here.
        int offset = GetCurrentSession().GetStationCode()[0] - 65 + 1;
        int port = 10233 + offset;
        sender = new MulticastSender(FenveVik.Properties.Settings.Default.multicastAddress, 2772);
        sender.Start(port, GetOperatorId(), GetCurrentSession().GetGroup(), GetCurrentSession().GetStationCode());
        listener = new MulticastListener(sender.GetLocalAddress(), port, FenveVik.Properties.Settings.Default.multicastAddress, 2772);
        listener.Start();
    }

    /// <summary>
    /// Stops the listener before the sender. Both are created only in OpenDevice, so calling this
    /// first fails on null.
    /// </summary>
    public static void CloseDevice()
    {
        listener.Stop();
        sender.Stop();
    }

    /// <summary>
    /// This must run after OpenDevice, because the broadcaster is built on the listener that
    /// OpenDevice creates.
    /// </summary>
    public static void StartBroadcaster()
    {
        int offset = GetCurrentSession().GetStationCode()[0] - 65 + 1;
        int sendPort = 10233 + offset;
        // The send and receive ports sit on either side of 10233. For station 'B' (offset 2), it
        // sends on 10235 and receives on 10231.
        int receivePort = 10233 - offset;
        broadcaster = new SettingsBroadcaster(listener);
        broadcaster.Start(sendPort, receivePort);
    }

    /// <summary>
    /// Valid only after StartBroadcaster has created the broadcaster.
    /// </summary>
    public static void StopBroadcaster()
    {
        broadcaster.Stop();
    }

    /// <summary>
    /// The &amp;&amp; skips the listener check whenever the session is inactive.
    /// </summary>
    public static bool IsReadyToPrint()
    {
        return GetCurrentSession().IsActive() && listener.ContainsMessage(GetCurrentSession().GetGroup());
    }

    /// <summary>
    /// Clears received messages and then prunes subscribers on the same broadcaster.
    /// StartBroadcaster must already have run.
    /// </summary>
    public static void FinishTransaction()
    {
        listener.PurgeMessages();
        broadcaster.RemoveStaleSubscribers();
    }

    #endregion
    #region Stores

    /// <summary>
    /// Every store is connected with the current broadcaster, so StartBroadcaster must have run
    /// first. Each store raises exactly one OnStep.
    /// </summary>
    public static void ConnectAllStores()
    {
        string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\POS\\";
        ReceiptStore.ConnectValue(path, broadcaster);
        OnStep();
        GratuityStore.ConnectGratuity(path, broadcaster);
        OnStep();
        ProductStore.ConnectPayment(path, broadcaster);
        OnStep();
        TableStore.ConnectCoverCharge(path, broadcaster);
        OnStep();
        OrderStore.ConnectReceiptPrinter(path, broadcaster);
        OnStep();
        PaymentStore.ConnectTax(path, broadcaster);
        OnStep();
        TaxStore.ConnectReport(path, broadcaster);
        OnStep();
        ItemStore.ConnectReceipt(path, broadcaster);
        OnStep();
        CustomerStore.ConnectValueHost(path, broadcaster);
        OnStep();
    }

    /// <summary>
    /// Releases the stores in the reverse order of ConnectAllStores, with one OnStep each.
    /// </summary>
    public static void CloseAllStores()
    {
        CustomerStore.CloseValueHost();
        OnStep();
        ItemStore.CloseReceipt();
        OnStep();
        TaxStore.CloseReport();
        OnStep();
        PaymentStore.Close();
        OnStep();
        OrderStore.StopCacheThread();
        OnStep();
        TableStore.CloseCoverCharge();
        OnStep();
        ProductStore.ClosePayment();
        OnStep();
        GratuityStore.CloseGratuity();
        OnStep();
        ReceiptStore.CloseValue();
        OnStep();
    }

    /// <summary>
    /// Each store loads its file, first asking a peer for it unless the listener holds no messages
    /// at startup. The same flag goes to all nine stores.
    /// </summary>
    public static void LoadAllStores()
    {
        bool reset = listener.IsEmpty();
        ReceiptStore.LoadValue(reset);
        OnStep();
        GratuityStore.LoadGratuity(reset);
        OnStep();
        ProductStore.LoadPayment(reset);
        OnStep();
        TableStore.LoadCoverCharge(reset);
        OnStep();
        OrderStore.LoadReceiptPrinter(reset);
        OnStep();
        PaymentStore.LoadTax(reset);
        OnStep();
        TaxStore.LoadReport(reset);
        OnStep();
        ItemStore.LoadReceipt(reset);
        OnStep();
        CustomerStore.LoadValueHost(reset);
        OnStep();
    }

    #endregion

    public delegate void ProgressStep();
}
