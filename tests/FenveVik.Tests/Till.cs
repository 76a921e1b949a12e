using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FenveVik.Tests
{
    /// <summary>
    /// Starts and stops the till the way Program does: the splash's first showing runs the startup
    /// through PosData, its second showing the shutdown. The stores are static, so one till serves
    /// every test of the run; the data folder is $HOME/POS, which the test command points at a
    /// folder of the run's own.
    /// </summary>
    internal static class Till
    {
        public static readonly string Data = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/POS/";
        private static SplashForm splash;

        /// <summary>
        /// Products reach a till only from the TableStore file or from another till, so the files
        /// are written before the stores first load: products 11 and 12 in category 1,1 on route
        /// 2,1, whose printer is "Kitchen", and 13 on route 2,2, whose printer is "Bar".
        /// </summary>
        public static void Up()
        {
            if (splash != null)
            {
                return;
            }
            if (!File.Exists(Data + "covercharge.lst"))
            {
                Directory.CreateDirectory(Data);
                File.WriteAllLines(Data + "covercharge.lst", new string[] { Product("11", "Soup", "2,1"), Product("12", "Steak", "2,1"), Product("13", "Beer", "2,2") });
                File.WriteAllLines(Data + "gratuity.lst", new string[] { Entry("quantity=1~itemid=1~itemname=Food~itemtext="), Entry("quantity=2~itemid=1~itemname=Hot~itemtext=Kitchen"), Entry("quantity=2~itemid=2~itemname=Cold~itemtext=Bar") });
            }
            splash = new SplashForm();
            splash.ShowDialog();
        }

        public static void Down()
        {
            if (splash == null)
            {
                return;
            }
            splash.ShowDialog();
            splash.Dispose();
            splash = null;
        }

        public static string Product(string code, string name, string route)
        {
            AlertRequest product = new AlertRequest();
            product.Deserialize("code=" + code + "~name=" + name + "~categorykey=1,1~routekey=" + route);
            return product.Serialize();
        }

        public static string Entry(string fields)
        {
            ValueEntry entry = new ValueEntry();
            entry.Deserialize(fields);
            return entry.Serialize();
        }

        /// <summary>
        /// The main window as Program builds it, shown, on an empty open check, with no tax, no
        /// cover charge, no codes and no receipt printer set. A window left open by an earlier test is closed first.
        /// </summary>
        public static MainForm Open()
        {
            Up();
            foreach (Form open in new System.Collections.ArrayList(Application.OpenForms))
            {
                if (open is MainForm)
                {
                    open.Dispose();
                }
            }
            SaleOrder check = PosData.PaymentStore.FindTax(StringTable.Get(-445528246));
            check.ClearRemovals();
            check.Reset();
            PosData.SetTaxMode(FenveVik.Utils.TaxModes.taxDisabled);
            PosData.SetTaxRate(0m);
            PosData.SetCoverChargeValue(0m);
            PosData.SetPickModeCode(string.Empty);
            PosData.SetAdminCode(string.Empty);
            PosData.SetRemovalPassword(string.Empty);
            PosData.SetPrinterModel(string.Empty);
            PosData.SetPrinterMode(FenveVik.Utils.ReceiptPrinterModes.printReprint);
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// The window with options on page 1: A1 1.00 and A2 2.00 (group A), B1 0.50 (group B) and
        /// C1 10.00 (group C), in slots 1 to 4.
        /// </summary>
        public static MainForm OpenWithOptions()
        {
            Up();
            PosData.ProductStore.TryAddPayment(new ModifierOption(1, 1, "A1", "A", 1m));
            PosData.ProductStore.TryAddPayment(new ModifierOption(1, 2, "A2", "A", 2m));
            PosData.ProductStore.TryAddPayment(new ModifierOption(1, 3, "B1", "B", 0.5m));
            PosData.ProductStore.TryAddPayment(new ModifierOption(1, 4, "C1", "C", 10m));
            return Open();
        }

        /// <summary>
        /// Types the product code, picks the options of the given slots and confirms.
        /// </summary>
        public static CartItem AddItem(MainForm form, string code, params string[] slots)
        {
            Type(form, code);
            Click(form, "ConfirmButton");
            foreach (string slot in slots)
            {
                Click(form, slot);
            }
            Click(form, "ExitButton");
            return Get<MouseIgnoringListBox>(form, "ItemList").SelectedItem as CartItem;
        }

        public static decimal Due(MainForm form)
        {
            return (decimal)Call(form, "GetTotalDue");
        }

        /// <summary>
        /// Types a number and confirms the keypad step with the ExitButton.
        /// </summary>
        public static void Step(MainForm form, string typed)
        {
            Type(form, typed);
            Click(form, "ExitButton");
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        public static void Click(object form, string button)
        {
            Get<Button>(form, button).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Types on the number pad. The keys' captions are hidden texts, so the digits they carry in
        /// a shop are given to them here.
        /// </summary>
        public static void Type(MainForm form, string text)
        {
            Button key = Get<Button>(form, "keyButton1");
            foreach (char c in text)
            {
                key.Text = c.ToString();
                key.PerformClick();
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Answers the next modal dialog: the action runs on it once it is shown.
        /// </summary>
        public static void OnDialog<T>(Action<T> answer) where T : Form
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open is T && open.Visible)
                    {
                        timer.Stop();
                        timer.Dispose();
                        answer((T)open);
                        return;
                    }
                }
            };
            timer.Start();
        }
    }
}
