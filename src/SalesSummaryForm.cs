using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FenveVik.Utils;

/// <summary>
/// Summary of the stored sales (PosData.TaxStore): the number of sales, the sums of their cover
/// charges, tips and amounts due, then the count and amount due per payment method.
/// </summary>
internal sealed class SalesSummaryForm : Form
{
    public SalesSummaryForm()
    {
        this.SuspendLayout();
        InitializeComponent();
        FormStyler.CenterForm(this);
        this.ResumeLayout(false);

        List<Sale> sales = PosData.TaxStore.Snapshot();
        Totals totals = SumSales(sales);
        // Lines: sales count, cover charges, tips, amounts due, an empty line, then one line per
        // payment method with its count and amount due.
        this.summaryListBox.Items.Add(Line(string.Empty, sales.Count.ToString(), string.Empty));
        this.summaryListBox.Items.Add(Line(PosData.GetCompanyName(), string.Empty, totals.CoverCharges.ToString("#,##0.00")));
        this.summaryListBox.Items.Add(Line(StringTable.Get(-445520626), string.Empty, totals.Tips.ToString("#,##0.00")));
        this.summaryListBox.Items.Add(Line(StringTable.Get(-445520601), string.Empty, totals.AmountsDue.ToString("#,##0.00")));
        this.summaryListBox.Items.Add(string.Empty);
        foreach (ItemBatch batch in GroupByPaymentMethod(sales))
        {
            this.summaryListBox.Items.Add(Line(batch.Name, batch.ItemCount().ToString(), batch.Total.ToString("#,##0.00")));
        }
    }

    /// <summary>
    /// Sums of the sales: the cover charges, the tips and the amounts due.
    /// </summary>
    internal static Totals SumSales(List<Sale> sales)
    {
        Totals totals = new Totals();
        foreach (Sale sale in sales)
        {
            totals.CoverCharges += sale.GetCoverCharge();
            totals.Tips += sale.GetTip();
            totals.AmountsDue += sale.GetTotalDue();
        }
        return totals;
    }

    /// <summary>
    /// One batch per payment method, in the enum's order, named after it, holding its sales, with
    /// the sum of their amounts due.
    /// </summary>
    internal static List<ItemBatch> GroupByPaymentMethod(List<Sale> sales)
    {
        List<ItemBatch> batches = new List<ItemBatch>();
        foreach (PaymentMethods method in Enum.GetValues(typeof(PaymentMethods)))
        {
            ItemBatch batch = new ItemBatch(method.ToString());
            foreach (Sale sale in sales)
            {
                if (sale.GetPaymentMethod() == method)
                {
                    batch.Items.Add(sale);
                    batch.Total += sale.GetTotalDue();
                }
            }
            batches.Add(batch);
        }
        return batches;
    }

    private static string Line(string caption, string count, string amount)
    {
        return caption.PadRight(22, ' ') + count.PadLeft(6, ' ') + amount.PadLeft(14, ' ');
    }

    private void CloseClick(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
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
        this.summaryListBox = new ListBox();
        this.closeButton = new Button();
        SuspendLayout();
        this.titleLabel.SetBlinking(false);
        this.titleLabel.Font = new Font(StringTable.Get(-445523977), 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.titleLabel.ForeColor = Color.Yellow;
        this.titleLabel.Location = new Point(10, 10);
        this.titleLabel.Name = "titleLabel";
        this.titleLabel.Size = new Size(380, 25);
        this.titleLabel.TabIndex = 0;
        this.titleLabel.Text = string.Empty;
        this.titleLabel.TextAlign = ContentAlignment.TopCenter;
        this.summaryListBox.Font = new Font(StringTable.Get(-445521530), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.summaryListBox.IntegralHeight = false;
        this.summaryListBox.Location = new Point(10, 45);
        this.summaryListBox.Name = "summaryListBox";
        this.summaryListBox.Size = new Size(380, 300);
        this.summaryListBox.TabIndex = 1;
        this.summaryListBox.TabStop = false;
        this.closeButton.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.closeButton.ForeColor = Color.Red;
        this.closeButton.Location = new Point(160, 355);
        this.closeButton.Name = "closeButton";
        this.closeButton.Size = new Size(80, 30);
        this.closeButton.TabIndex = 2;
        this.closeButton.TabStop = false;
        this.closeButton.Text = StringTable.Get(-445524194);
        this.closeButton.UseVisualStyleBackColor = true;
        this.closeButton.Click += new EventHandler(this.CloseClick);
        AutoScaleMode = AutoScaleMode.None;
        this.BackColor = Color.SteelBlue;
        base.ClientSize = new Size(400, 395);
        base.ControlBox = false;
        base.Controls.Add(this.closeButton);
        base.Controls.Add(this.summaryListBox);
        base.Controls.Add(this.titleLabel);
        this.Font = new Font(StringTable.Get(-445523977), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        base.FormBorderStyle = FormBorderStyle.None;
        this.Name = "SalesSummaryForm";
        this.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterScreen;
        this.Text = StringTable.Get(-445524277);
        base.ResumeLayout(false);
    }

    private IContainer components;

    private TimedLabel titleLabel;

    private ListBox summaryListBox;

    private Button closeButton;
}
