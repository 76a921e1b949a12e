using System;
using System.ComponentModel;
using System.Windows.Forms;

sealed class TransferForm : Form
{
    private SaleOrder order;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    private TimedLabel labelTitle;
    private Button buttonOk;
    private GroupBox groupBoxDueItems;
    private ListBox listBoxDueItems;
    private GroupBox groupBoxSplitItems;
    private ListBox listBoxSplitItems;
    private Button buttonRightOne;
    private Button buttonLeftOne;
    private Label labelDueItemsAmountDue;
    private Label labelDueItemsLabel;
    private Label labelSplitItemsAmountDue;
    private Label labelSplitItemsLabel;
    private Button buttonRightAll;
    private Button buttonLeftAll;

    public TransferForm()
    {
        this.SuspendLayout();

        InitializeComponent();
        FormStyler.CenterForm(this);

        this.ResumeLayout(false);
    }

    private void UpdateTotals()
    {
        decimal ret = 0;
        foreach (CartItem item in this.listBoxDueItems.Items)
        {
            ret += item.GetTotal();
        }
        this.labelDueItemsAmountDue.Text = ret.ToString("$0.00");

        ret = 0;
        foreach (CartItem item in this.listBoxSplitItems.Items)
        {
            ret += item.GetTotal();
        }
        this.labelSplitItemsAmountDue.Text = ret.ToString("$0.00");
    }

    #region Window Event Handlers

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion
    #region Methods

    public SaleOrder GetOrder()
    {
        return this.order;
    }
    public void SetOrder(SaleOrder value)
    {
        this.order = value;
        this.LoadItems();
    }

    private void LoadItems()
    {
        this.listBoxDueItems.Items.Clear();
        this.listBoxSplitItems.Items.Clear();
        CartItem item;
        foreach (string row in this.order.Additions())
        {
            item = PosData.ItemStore.FindReceipt(row);
            this.listBoxDueItems.Items.Add(item);
        }
        foreach (string row in this.order.Removals())
        {
            item = PosData.ItemStore.FindReceipt(row);
            this.listBoxSplitItems.Items.Add(item);
        }
        this.UpdateTotals();
    }

    private void SwitchLeft(Object sender, EventArgs e)
    {
        if (this.listBoxSplitItems.SelectedIndex > -1)
        {
            this.listBoxDueItems.Items.Add(this.listBoxSplitItems.Items[this.listBoxSplitItems.SelectedIndex]);
            this.listBoxSplitItems.Items.RemoveAt(this.listBoxSplitItems.SelectedIndex);

            this.UpdateTotals();
        }
    }

    private void SwitchAllLeft(Object sender, EventArgs e)
    {
        this.listBoxDueItems.Items.AddRange(this.listBoxSplitItems.Items);
        this.listBoxSplitItems.Items.Clear();

        this.UpdateTotals();
    }

    private void SwitchRight(Object sender, EventArgs e)
    {
        if (this.listBoxDueItems.SelectedIndex > -1)
        {
            this.listBoxSplitItems.Items.Add(this.listBoxDueItems.Items[this.listBoxDueItems.SelectedIndex]);
            this.listBoxDueItems.Items.RemoveAt(this.listBoxDueItems.SelectedIndex);

            this.UpdateTotals();
        }
    }

    private void SwitchAllRight(Object sender, EventArgs e)
    {
        this.listBoxSplitItems.Items.AddRange(this.listBoxDueItems.Items);
        this.listBoxDueItems.Items.Clear();

        this.UpdateTotals();
    }

    private void Done(Object sender, EventArgs e)
    {
        this.order.ClearAdditions();
        foreach (CartItem row in this.listBoxDueItems.Items)
        {
            this.order.AddAddition(row.GetNote());
        }
        this.order.ClearRemovals();
        foreach (CartItem row in this.listBoxSplitItems.Items)
        {
            this.order.AddRemoval(row.GetNote());
        }
        this.DialogResult = DialogResult.OK;
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransferForm));

        this.buttonOk = new System.Windows.Forms.Button();
        this.groupBoxDueItems = new System.Windows.Forms.GroupBox();
        this.labelDueItemsAmountDue = new System.Windows.Forms.Label();
        this.labelDueItemsLabel = new System.Windows.Forms.Label();
        this.listBoxDueItems = new System.Windows.Forms.ListBox();
        this.groupBoxSplitItems = new System.Windows.Forms.GroupBox();
        this.labelSplitItemsAmountDue = new System.Windows.Forms.Label();
        this.labelSplitItemsLabel = new System.Windows.Forms.Label();
        this.listBoxSplitItems = new System.Windows.Forms.ListBox();
        this.buttonRightOne = new System.Windows.Forms.Button();
        this.buttonLeftOne = new System.Windows.Forms.Button();
        this.buttonRightAll = new System.Windows.Forms.Button();
        this.buttonLeftAll = new System.Windows.Forms.Button();
        this.labelTitle = new TimedLabel();
        this.groupBoxDueItems.SuspendLayout();
        this.groupBoxSplitItems.SuspendLayout();
        this.SuspendLayout();

        this.buttonOk.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.buttonOk.ForeColor = System.Drawing.Color.Navy;
        this.buttonOk.Location = new System.Drawing.Point(630, 390);
        this.buttonOk.Name = "buttonOk";
        this.buttonOk.Size = new System.Drawing.Size(80, 30);
        this.buttonOk.TabIndex = 7;
        this.buttonOk.TabStop = false;
        this.buttonOk.Text = " OK";
        this.buttonOk.UseVisualStyleBackColor = true;
        this.buttonOk.Click += new System.EventHandler(this.Done);

        this.groupBoxDueItems.Controls.Add(this.labelDueItemsAmountDue);
        this.groupBoxDueItems.Controls.Add(this.labelDueItemsLabel);
        this.groupBoxDueItems.Controls.Add(this.listBoxDueItems);
        this.groupBoxDueItems.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.groupBoxDueItems.ForeColor = System.Drawing.Color.Gold;
        this.groupBoxDueItems.Location = new System.Drawing.Point(5, 50);
        this.groupBoxDueItems.Name = "groupBoxDueItems";
        this.groupBoxDueItems.Size = new System.Drawing.Size(320, 320);
        this.groupBoxDueItems.TabIndex = 1;
        this.groupBoxDueItems.TabStop = false;
        this.groupBoxDueItems.Text = "THOSE WHO OWE";

        this.labelDueItemsAmountDue.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelDueItemsAmountDue.ForeColor = System.Drawing.Color.Gold;
        this.labelDueItemsAmountDue.Location = new System.Drawing.Point(170, 285);
        this.labelDueItemsAmountDue.Name = "labelDueItemsAmountDue";
        this.labelDueItemsAmountDue.Size = new System.Drawing.Size(140, 23);
        this.labelDueItemsAmountDue.TabIndex = 2;
        this.labelDueItemsAmountDue.Text = "$0.00";
        this.labelDueItemsAmountDue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

        this.labelDueItemsLabel.AutoSize = true;
        this.labelDueItemsLabel.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelDueItemsLabel.ForeColor = System.Drawing.Color.Gold;
        this.labelDueItemsLabel.Location = new System.Drawing.Point(5, 285);
        this.labelDueItemsLabel.Name = "labelDueItemsLabel";
        this.labelDueItemsLabel.Size = new System.Drawing.Size(65, 23);
        this.labelDueItemsLabel.TabIndex = 1;
        this.labelDueItemsLabel.Text = "$0.00";
        this.labelDueItemsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        this.listBoxDueItems.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.listBoxDueItems.ItemHeight = 15;
        this.listBoxDueItems.Location = new System.Drawing.Point(5, 30);
        this.listBoxDueItems.Name = "listBoxDueItems";
        this.listBoxDueItems.Size = new System.Drawing.Size(310, 244);
        this.listBoxDueItems.TabIndex = 0;

        this.groupBoxSplitItems.Controls.Add(this.labelSplitItemsAmountDue);
        this.groupBoxSplitItems.Controls.Add(this.labelSplitItemsLabel);
        this.groupBoxSplitItems.Controls.Add(this.listBoxSplitItems);
        this.groupBoxSplitItems.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.groupBoxSplitItems.ForeColor = System.Drawing.Color.Gold;
        this.groupBoxSplitItems.Location = new System.Drawing.Point(395, 50);
        this.groupBoxSplitItems.Name = "groupBoxSplitItems";
        this.groupBoxSplitItems.Size = new System.Drawing.Size(320, 320);
        this.groupBoxSplitItems.TabIndex = 2;
        this.groupBoxSplitItems.TabStop = false;
        this.groupBoxSplitItems.Text = "PAYING FOR";

        this.labelSplitItemsAmountDue.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelSplitItemsAmountDue.ForeColor = System.Drawing.Color.Gold;
        this.labelSplitItemsAmountDue.Location = new System.Drawing.Point(170, 285);
        this.labelSplitItemsAmountDue.Name = "labelSplitItemsAmountDue";
        this.labelSplitItemsAmountDue.Size = new System.Drawing.Size(140, 23);
        this.labelSplitItemsAmountDue.TabIndex = 2;
        this.labelSplitItemsAmountDue.Text = "$0.00";
        this.labelSplitItemsAmountDue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

        this.labelSplitItemsLabel.AutoSize = true;
        this.labelSplitItemsLabel.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelSplitItemsLabel.ForeColor = System.Drawing.Color.Gold;
        this.labelSplitItemsLabel.Location = new System.Drawing.Point(5, 285);
        this.labelSplitItemsLabel.Name = "labelSplitItemsLabel";
        this.labelSplitItemsLabel.Size = new System.Drawing.Size(65, 23);
        this.labelSplitItemsLabel.TabIndex = 1;
        this.labelSplitItemsLabel.Text = "$0.00";
        this.labelSplitItemsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        this.listBoxSplitItems.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.listBoxSplitItems.ItemHeight = 15;
        this.listBoxSplitItems.Location = new System.Drawing.Point(5, 30);
        this.listBoxSplitItems.Name = "listBoxSplitItems";
        this.listBoxSplitItems.Size = new System.Drawing.Size(310, 244);
        this.listBoxSplitItems.TabIndex = 0;

        this.buttonRightOne.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 2);
        this.buttonRightOne.ForeColor = System.Drawing.Color.Navy;
        this.buttonRightOne.Location = new System.Drawing.Point(330, 79);
        this.buttonRightOne.Name = "buttonRightOne";
        this.buttonRightOne.Size = new System.Drawing.Size(60, 30);
        this.buttonRightOne.TabIndex = 3;
        this.buttonRightOne.TabStop = false;
        this.buttonRightOne.Text = ">";
        this.buttonRightOne.UseVisualStyleBackColor = true;
        this.buttonRightOne.Click += new System.EventHandler(this.SwitchRight);

        this.buttonLeftOne.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 2);
        this.buttonLeftOne.ForeColor = System.Drawing.Color.Navy;
        this.buttonLeftOne.Location = new System.Drawing.Point(330, 294);
        this.buttonLeftOne.Name = "buttonLeftOne";
        this.buttonLeftOne.Size = new System.Drawing.Size(60, 30);
        this.buttonLeftOne.TabIndex = 6;
        this.buttonLeftOne.TabStop = false;
        this.buttonLeftOne.Text = "<";
        this.buttonLeftOne.UseVisualStyleBackColor = true;
        this.buttonLeftOne.Click += new System.EventHandler(this.SwitchLeft);

        this.buttonRightAll.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 2);
        this.buttonRightAll.ForeColor = System.Drawing.Color.Navy;
        this.buttonRightAll.Location = new System.Drawing.Point(330, 119);
        this.buttonRightAll.Name = "buttonRightAll";
        this.buttonRightAll.Size = new System.Drawing.Size(60, 60);
        this.buttonRightAll.TabIndex = 4;
        this.buttonRightAll.TabStop = false;
        this.buttonRightAll.Text = ">>";
        this.buttonRightAll.UseVisualStyleBackColor = true;
        this.buttonRightAll.Click += new System.EventHandler(this.SwitchAllRight);

        this.buttonLeftAll.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 2);
        this.buttonLeftAll.ForeColor = System.Drawing.Color.Navy;
        this.buttonLeftAll.Location = new System.Drawing.Point(330, 224);
        this.buttonLeftAll.Name = "buttonLeftAll";
        this.buttonLeftAll.Size = new System.Drawing.Size(60, 60);
        this.buttonLeftAll.TabIndex = 5;
        this.buttonLeftAll.TabStop = false;
        this.buttonLeftAll.Text = "<<";
        this.buttonLeftAll.UseVisualStyleBackColor = true;
        this.buttonLeftAll.Click += new System.EventHandler(this.SwitchAllLeft);

        this.labelTitle.SetBlinking(false);
        this.labelTitle.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelTitle.ForeColor = System.Drawing.Color.Yellow;
        this.labelTitle.Location = new System.Drawing.Point(55, 10);
        this.labelTitle.Name = "labelTitle";
        this.labelTitle.Size = new System.Drawing.Size(610, 25);
        this.labelTitle.TabIndex = 0;
        this.labelTitle.Text = "SPLIT  TENDER";
        this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;

        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = System.Drawing.Color.SteelBlue;
        this.ClientSize = new System.Drawing.Size(720, 430);
        this.ControlBox = false;
        this.Controls.Add(this.buttonLeftAll);
        this.Controls.Add(this.buttonRightAll);
        this.Controls.Add(this.buttonLeftOne);
        this.Controls.Add(this.buttonRightOne);
        this.Controls.Add(this.groupBoxSplitItems);
        this.Controls.Add(this.groupBoxDueItems);
        this.Controls.Add(this.buttonOk);
        this.Controls.Add(this.labelTitle);
        this.Font = new System.Drawing.Font("Arial Black", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "TransferForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = " ";
        this.TopMost = true;

        this.groupBoxDueItems.ResumeLayout(false);
        this.groupBoxDueItems.PerformLayout();
        this.groupBoxSplitItems.ResumeLayout(false);
        this.groupBoxSplitItems.PerformLayout();
        this.ResumeLayout(false);
    }

    #endregion
}
