using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FenveVik.Reports;

/// <summary>
/// The gratuity report hosted by ReportForm: one line per person with their share of the tips of
/// the stored sales, shared as the chosen GratuityReports option says.
/// </summary>
internal sealed class GratuityReportControl : UserControl
{
    public GratuityReportControl()
    {
        this.SuspendLayout();
        InitializeComponent();
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Fills the report from the stored sales (PosData.TaxStore) and, for the staff option, the
    /// staff names of the order store.
    /// </summary>
    public void Initialize(GratuityReports option)
    {
        this.titleLabel.Text = option.ToString();
        this.sharesListBox.Items.Clear();
        foreach (KeyValuePair<string, decimal> share in ComputeShares(option, PosData.TaxStore.Snapshot(), StaffNames(PosData.OrderStore.Snapshot())))
        {
            this.sharesListBox.Items.Add(share.Key.PadRight(22, ' ') + share.Value.ToString("#,##0.00").PadLeft(10, ' '));
        }
    }

    /// <summary>
    /// The sales grouped by waiter (Sale.GetMemo(); a sale without one goes under an empty name),
    /// in the order the waiters first appear.
    /// </summary>
    internal static List<Section> GroupByWaiter(List<Sale> sales)
    {
        List<Section> sections = new List<Section>();
        Dictionary<string, Section> byName = new Dictionary<string, Section>();
        foreach (Sale sale in sales)
        {
            string waiter = sale.GetMemo() ?? string.Empty;
            Section section;
            if (!byName.TryGetValue(waiter, out section))
            {
                section = new Section(waiter);
                byName.Add(waiter, section);
                sections.Add(section);
            }
            section.Items.Add(sale);
        }
        return sections;
    }

    /// <summary>
    /// The staff names among the order store's cells: each label once, skipping empty labels and
    /// cells that still carry the default label (as the receipt footer does).
    /// </summary>
    internal static List<string> StaffNames(List<GridCell> cells)
    {
        List<string> names = new List<string>();
        foreach (GridCell cell in cells)
        {
            string label = cell.GetLabel();
            if (!string.IsNullOrEmpty(label) && !label.Equals(StringTable.Get(-445524031)) && !names.Contains(label))
            {
                names.Add(label);
            }
        }
        return names;
    }

    /// <summary>
    /// Each person's share of the tips, waiters first in the order they
    /// first appear, then staff not already listed:
    /// openingWaiterOnly: each waiter gets the tips of their own sales;
    /// sharedAmongWaiters: all tips are split evenly among the waiters;
    /// sharedAmongWaitersAndStaff: all tips are split evenly among the waiters and the staff.
    /// Shares are not rounded. A sale's tips are its discount amount: SaleOrder.BuildReceipt stores
    /// the check's Tip there, the amount of the tip step that receipts print as tips.
    /// </summary>
    internal static List<KeyValuePair<string, decimal>> ComputeShares(GratuityReports option, List<Sale> sales, List<string> staff)
    {
        List<KeyValuePair<string, decimal>> shares = new List<KeyValuePair<string, decimal>>();
        List<Section> sections = GroupByWaiter(sales);

        if (option == GratuityReports.openingWaiterOnly)
        {
            foreach (Section section in sections)
            {
                decimal tips = 0m;
                foreach (Sale sale in section.Items)
                {
                    tips += sale.GetTip();
                }
                shares.Add(new KeyValuePair<string, decimal>(section.Name, tips));
            }
            return shares;
        }

        decimal total = 0m;
        foreach (Sale sale in sales)
        {
            total += sale.GetTip();
        }

        List<string> people = new List<string>();
        foreach (Section section in sections)
        {
            people.Add(section.Name);
        }
        if (option == GratuityReports.sharedAmongWaitersAndStaff)
        {
            foreach (string name in staff)
            {
                if (!people.Contains(name))
                {
                    people.Add(name);
                }
            }
        }

        foreach (string name in people)
        {
            shares.Add(new KeyValuePair<string, decimal>(name, total / people.Count));
        }
        return shares;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.titleLabel = new TimedLabel();
        this.sharesListBox = new ListBox();
        this.SuspendLayout();
        this.titleLabel.SetBlinking(false);
        this.titleLabel.Font = new Font(StringTable.Get(-445523977), 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.titleLabel.ForeColor = Color.SteelBlue;
        this.titleLabel.Location = new Point(10, 10);
        this.titleLabel.Name = "titleLabel";
        this.titleLabel.Size = new Size(720, 25);
        this.titleLabel.TabIndex = 0;
        this.titleLabel.Text = string.Empty;
        this.titleLabel.TextAlign = ContentAlignment.TopCenter;
        this.sharesListBox.Font = new Font(StringTable.Get(-445521530), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.sharesListBox.IntegralHeight = false;
        this.sharesListBox.Location = new Point(10, 45);
        this.sharesListBox.Name = "sharesListBox";
        this.sharesListBox.Size = new Size(720, 475);
        this.sharesListBox.TabIndex = 1;
        this.sharesListBox.TabStop = false;
        this.Controls.Add(this.sharesListBox);
        this.Controls.Add(this.titleLabel);
        this.Font = new Font(StringTable.Get(-445523977), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.Name = "GratuityReportControl";
        this.Size = new Size(740, 530);
        this.ResumeLayout(false);
    }

    private IContainer components;

    private TimedLabel titleLabel;

    private ListBox sharesListBox;
}
