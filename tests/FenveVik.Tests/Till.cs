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
        /// Products reach a till only from the TableStore file or from another till, so the file is
        /// written before the stores first load: P1 and P2, each routed to the kitchen route.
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
                File.WriteAllLines(Data + "covercharge.lst", new string[] { Product("P1", "Soup"), Product("P2", "Steak") });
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

        public static string Product(string code, string name)
        {
            AlertRequest product = new AlertRequest();
            product.Deserialize("code=" + code + "~name=" + name + "~categorykey=1,1~routekey=2,1");
            return product.Serialize();
        }

        /// <summary>
        /// The main window as Program builds it, shown, with an empty check.
        /// </summary>
        public static MainForm Open()
        {
            Up();
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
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
