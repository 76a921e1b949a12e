using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using FenveVik.Data.Domain;
using FenveVik.Utils;
using Xunit;

namespace FenveVik.Tests
{
    /// <summary>
    /// The stores on disk and between tills, the session and the licence checks. Stores of their own
    /// get a folder and a broadcaster (with its message server) on a port of their own, so the run's
    /// shared till is not touched.
    /// </summary>
    public class StoreTests
    {
        [Fact]
        public void OptionsProductsAndRoutesComeBackFromTheirFiles()
        {
            string dir = Folder("keyed");
            SettingsBroadcaster link = Link(10300);
            PaymentHost options = new PaymentHost();
            CoverChargeHost products = new CoverChargeHost();
            GratuityHost routes = new GratuityHost();
            options.ConnectPayment(dir, link);
            products.ConnectCoverCharge(dir, link);
            routes.ConnectGratuity(dir, link);
            ModifierOption option = new ModifierOption(2, 5, "", "", 0m);
            option.Name = "Fries";
            option.Group = "Sides";
            option.SetPrice(3.5m);
            Assert.True(options.TryAddPayment(option));
            Assert.True(products.TryAddCoverCharge(Record<AlertRequest>("code=P9~name=Pie~categorykey=1,2~routekey=2,1")));
            Assert.True(routes.TryAddGratuity(Record<ValueEntry>("quantity=2~itemid=1~itemname=Kitchen~itemtext=K1")));
            options.ClosePayment();
            products.CloseCoverCharge();
            routes.CloseGratuity();

            PaymentHost options2 = new PaymentHost();
            CoverChargeHost products2 = new CoverChargeHost();
            GratuityHost routes2 = new GratuityHost();
            options2.ConnectPayment(dir, link);
            products2.ConnectCoverCharge(dir, link);
            routes2.ConnectGratuity(dir, link);
            options2.LoadPayment(true);
            products2.LoadCoverCharge(true);
            routes2.LoadGratuity(true);
            ModifierOption back = options2.FindPayment("2,5");
            Assert.Equal(new object[] { "Fries", "Sides", 3.5m }, new object[] { back.GetName(), back.Group, back.GetPrice() });
            AlertRequest product = products2.FindCoverCharge("P9");
            Assert.Equal(new string[] { "Pie", "1,2", "2,1" }, new string[] { product.GetName(), product.GetCategoryKey(), product.GetRouteKey() });
            ValueEntry route = routes2.FindGratuity("2,1");
            Assert.Equal(new string[] { "Kitchen", "K1" }, new string[] { route.GetText(), route.GetValue() });
            options2.ClosePayment();
            products2.CloseCoverCharge();
            routes2.CloseGratuity();
            link.Stop();
        }

        /// <summary>
        /// A sale is kept under its receipt number, so the counter must go on after a restart: a
        /// number handed out twice would make the report store refuse the second sale.
        /// </summary>
        [Fact]
        public void SalesAndTheReceiptCounterComeBackFromTheirFiles()
        {
            string dir = Folder("sales");
            SettingsBroadcaster link = Link(10310);
            TextSettingsStore printer = new TextSettingsStore();
            printer.SetPrimaryText(dir);
            printer.SetSecondaryText("C");
            ReportHost reports = new ReportHost();
            reports.ConnectReport(dir, link);
            reports.LoadReport(true);
            Sale sale = new Sale();
            sale.SetTicketNumber(printer.GetNextName());
            sale.SetChangeDue(12.5m);
            Assert.True(reports.TryAddReport(sale));
            reports.CloseReport();

            TextSettingsStore printer2 = new TextSettingsStore();
            printer2.SetPrimaryText(dir);
            printer2.SetSecondaryText("C");
            Assert.Equal("C2", printer2.GetNextName());
            ReportHost reports2 = new ReportHost();
            reports2.ConnectReport(dir, link);
            reports2.LoadReport(true);
            Assert.Equal(12.5m, reports2.FindReport("C1").GetChangeDue());
            reports2.CloseReport();
            link.Stop();
        }

        /// <summary>
        /// With no file the rule's name is empty, not null (it is padded for printing) and the texts
        /// are empty; what is set is written at shutdown and read by the next store.
        /// </summary>
        [Fact]
        public void SettingsHaveDefaultsAndComeBackFromTheirFile()
        {
            string dir = Folder("settings");
            SettingsBroadcaster link = Link(10320);
            ValueSettingsStore settings = new ValueSettingsStore();
            settings.ConnectValue(dir, link);
            settings.LoadValue(true);
            Assert.Equal(new string[] { "", "", "", "" }, new string[] { settings.GetSettings().Name(), settings.GetFirstText(), settings.GetSecondText(), settings.GetThirdText() });
            settings.GetSettings().Amount(7.5m);
            settings.GetSettings().TaxMode(TaxModes.taxInclusive);
            settings.SetFirstText("VAT");
            settings.CloseValue();

            ValueSettingsStore settings2 = new ValueSettingsStore();
            settings2.ConnectValue(dir, link);
            settings2.LoadValue(true);
            Assert.Equal(7.5m, settings2.GetSettings().Amount());
            Assert.Equal(TaxModes.taxInclusive, settings2.GetSettings().TaxMode());
            Assert.Equal("VAT", settings2.GetFirstText());
            settings2.CloseValue();
            link.Stop();
        }

        [Fact]
        public void MessagesSentOnLoopbackAreDequeuedByType()
        {
            MessageServer server = new MessageServer();
            server.Start(10330);
            // A till that connects and sends nothing holds the server up only until its read times out.
            TcpClient idle = new TcpClient("127.0.0.1", 10330);
            MessageSender sender = new MessageSender();
            sender.Initialize("127.0.0.1", 10330);
            ModifierOption option = new ModifierOption(1, 3, "Salad", "", 4m);
            option.DbAction = DBActions.update;
            sender.EnqueueModifierOption(option);
            sender.EnqueueAlertRequest(Record<AlertRequest>("mode=add~code=P7~name=Tart"));
            sender.EnqueueValueEntry(Record<ValueEntry>("mode=remove~quantity=1~itemid=4~itemname=Drinks"));

            ModifierOption task = Wait(server.DequeueModifierOption);
            Assert.Equal(new object[] { DBActions.update, "1,3", "Salad", 4m }, new object[] { task.DbAction, task.ToKey(), task.GetName(), task.GetPrice() });
            AlertRequest alert = Wait(server.DequeueAlertRequest);
            Assert.Equal(new object[] { DBActions.add, "P7", "Tart" }, new object[] { alert.DbAction, alert.ToKey(), alert.GetName() });
            ValueEntry channel = Wait(server.DequeueValueEntry);
            Assert.Equal(new object[] { DBActions.remove, "1,4", "Drinks" }, new object[] { channel.DbAction, channel.ToKey(), channel.GetText() });
            Assert.Null(server.DequeueModifierOption());
            idle.Close();
            sender.Shutdown();
            server.Stop();
        }

        /// <summary>
        /// A peer that drops the connection before it answers (here one that is restarting) gets
        /// the message again once its server is up.
        /// </summary>
        [Fact]
        public void AMessageIsKeptUntilThePeerAnswers()
        {
            TcpListener restarting = new TcpListener(IPAddress.Loopback, 10350);
            restarting.Start();
            MessageSender sender = new MessageSender();
            sender.Initialize("127.0.0.1", 10350);
            sender.EnqueueModifierOption(new ModifierOption(1, 4, "Tea", "", 1m));
            TcpClient dropped = restarting.AcceptTcpClient();
            dropped.LingerState = new LingerOption(true, 0);
            dropped.Close();
            restarting.Stop();
            MessageServer server = new MessageServer();
            server.Start(10350);
            Assert.Equal("1,4", Wait(server.DequeueModifierOption).ToKey());
            sender.Shutdown();
            server.Stop();
        }

        /// <summary>
        /// A save that fails on the minute's tick (a folder stands where the file goes) is made on
        /// the next tick, and a tick still running when the cache closes does not start it again.
        /// </summary>
        [Fact]
        public void AFailedSaveIsMadeOnTheNextTickAndAClosedCacheStaysStopped()
        {
            string dir = Folder("orders");
            SettingsBroadcaster link = Link(10360);
            RecordCache orders = new RecordCache();
            orders.ConnectTax(dir, link);
            orders.LoadTax(true);
            string file = Till.Get<string>(orders, "file");
            Directory.CreateDirectory(file);
            FieldInfo cycle = typeof(RecordCache).GetField("cycle", BindingFlags.Instance | BindingFlags.NonPublic);
            cycle.SetValue(orders, 59);
            Wait(() => (int)cycle.GetValue(orders) >= 60 ? file : null);
            Directory.Delete(file);
            Wait(() => File.Exists(file) ? file : null);

            orders.Close();
            Till.Call(orders, "tick", new object[] { null });
            int ticks = (int)cycle.GetValue(orders);
            Thread.Sleep(2500);
            Assert.Equal(ticks, (int)cycle.GetValue(orders));
            link.Stop();
        }

        /// <summary>
        /// What another till sends on the payment channel: an add of a new key is kept, and an
        /// update is copied into the instance already held, so buttons that hold it show the change.
        /// </summary>
        [Fact]
        public void APeersOptionIsAddedAndUpdatedInPlace()
        {
            SettingsBroadcaster link = Link(10340);
            PaymentHost options = new PaymentHost();
            options.ConnectPayment(Folder("peer"), link);
            options.LoadPayment(true);
            MessageSender peer = new MessageSender();
            peer.Initialize("127.0.0.1", 10340);
            ModifierOption sent = new ModifierOption(3, 1, "Cola", "", 2m);
            sent.DbAction = DBActions.add;
            peer.EnqueueModifierOption(sent);
            ModifierOption held = Wait(() => options.FindPayment("3,1"));
            sent.DbAction = DBActions.update;
            sent.SetPrice(2.5m);
            peer.EnqueueModifierOption(sent);
            Wait(() => held.GetPrice() == 2.5m ? held : null);
            Assert.Same(held, options.FindPayment("3,1"));
            peer.Shutdown();
            options.ClosePayment();
            link.Stop();
        }

        /// <summary>
        /// Station, group and operator come from session.lst; without a file, or with a station that
        /// does not start with a capital letter (the ports are counted from it), they are "A", "", "".
        /// The key handed over is never written back.
        /// </summary>
        [Fact]
        public void SessionComesFromItsFileWithDefaults()
        {
            Till.Up();
            string file = PosData.PrinterStore.GetPrimaryText() + "session.lst";
            string kept = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                File.Delete(file);
                Assert.Equal(new string[] { "A", "", "" }, Session("KEY-1"));
                File.WriteAllText(file, "station=c~group=G1~operator=\n");
                Assert.Equal(new string[] { "A", "G1", "" }, Session("KEY-1"));
                File.WriteAllText(file, "station=C~group=G1~operator=Bistro\n");
                Assert.Equal(new string[] { "C", "G1", "Bistro" }, Session("KEY-1"));
                File.Delete(file);
                LabelledStore store = new LabelledStore();
                store.SetLabel("KEY-1");
                store.Save();
                Assert.Equal("station=A~group=~operator=", File.ReadAllText(file).Trim());
            }
            finally
            {
                if (kept != null)
                {
                    File.WriteAllText(file, kept);
                }
                else
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// A key in the printer settings reaches the session, which is still not activated, so the
        /// main window's licence checks leave the key and the warning alone.
        /// </summary>
        [Fact]
        public void NotActivatedWithAKeyInThePrinterSettings()
        {
            MainForm form = Till.Open();
            string kept = PosData.GetPrinterPort();
            try
            {
                PosData.SetPrinterPort("KEY-2");
                PosData.ReloadSettings();
                Assert.False(PosData.GetCurrentSession().IsActivated());
                Assert.False(PosData.IsReadyToPrint());
                foreach (string check in new string[] { "ResetIfDayChanged", "UpdateDaysRemaining", "ResetIfExpired", "ResetIfFlagged" })
                {
                    typeof(MainForm).GetMethod(check, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
                }
                Assert.Equal("KEY-2", PosData.GetPrinterPort());
                Assert.False(Till.Get<bool>(form, "dueWarningPending"));
            }
            finally
            {
                PosData.SetPrinterPort(kept);
                PosData.ReloadSettings();
                form.Dispose();
            }
        }

        private static string[] Session(string key)
        {
            LabelledStore store = new LabelledStore();
            store.SetLabel(key);
            SessionInfo session = store.GetSession();
            return new string[] { session.GetStationCode(), session.GetGroup(), session.GetOperatorId() };
        }

        private static string Folder(string name)
        {
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/stores-" + name + "/";
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            return dir;
        }

        /// <summary>
        /// A broadcaster as StartBroadcaster makes one, with its message server on the given port.
        /// Its multicast listener is not started, so it has no peers.
        /// </summary>
        private static SettingsBroadcaster Link(int port)
        {
            SettingsBroadcaster link = new SettingsBroadcaster(new MulticastListener("127.0.0.1", port, "127.0.0.1", 2772));
            link.Start(port, port + 1);
            return link;
        }

        private static T Record<T>(string fields) where T : RecordBase, new()
        {
            T record = new T();
            record.Deserialize(fields);
            return record;
        }

        private static T Wait<T>(Func<T> get) where T : class
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            T value = get();
            while (value == null && DateTime.Now < end)
            {
                Thread.Sleep(100);
                value = get();
            }
            Assert.NotNull(value);
            return value;
        }
    }
}
