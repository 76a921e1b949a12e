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
    private GroupBox groupBoxDueEmployees;
    private ListBox listBoxDueEmployees;
    private GroupBox groupBoxSplitEmployees;
    private ListBox listBoxSplitEmployees;
    private Button buttonRightOne;
    private Button buttonLeftOne;
    private Label labelDueEmployeesAmountDue;
    private Label labelDueEmployeesLabel;
    private Label labelSplitEmployeesAmountDue;
    private Label labelSplitEmployeesLabel;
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
        foreach (CartItem item in this.listBoxDueEmployees.Items)
        {
            ret += item.GetTotal();
        }
        this.labelDueEmployeesAmountDue.Text = ret.ToString("$0.00");

        ret = 0;
        foreach (CartItem item in this.listBoxSplitEmployees.Items)
        {
            ret += item.GetTotal();
        }
        this.labelSplitEmployeesAmountDue.Text = ret.ToString("$0.00");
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
        this.listBoxDueEmployees.Items.Clear();
        this.listBoxSplitEmployees.Items.Clear();
        CartItem item;
        foreach (string row in this.order.Additions())
        {
            item = PosData.ItemStore.FindReceipt(row);
            this.listBoxDueEmployees.Items.Add(item);
        }
        foreach (string row in this.order.Removals())
        {
            item = PosData.ItemStore.FindReceipt(row);
            this.listBoxSplitEmployees.Items.Add(item);
        }
        this.UpdateTotals();
    }

    private void SwitchLeft(Object sender, EventArgs e)
    {
        if (this.listBoxSplitEmployees.SelectedIndex > -1)
        {
            this.listBoxDueEmployees.Items.Add(this.listBoxSplitEmployees.Items[this.listBoxSplitEmployees.SelectedIndex]);
            this.listBoxSplitEmployees.Items.RemoveAt(this.listBoxSplitEmployees.SelectedIndex);

            this.UpdateTotals();
        }
    }

    private void SwitchAllLeft(Object sender, EventArgs e)
    {
        this.listBoxDueEmployees.Items.AddRange(this.listBoxSplitEmployees.Items);
        this.listBoxSplitEmployees.Items.Clear();

        this.UpdateTotals();
    }

    private void SwitchRight(Object sender, EventArgs e)
    {
        if (this.listBoxDueEmployees.SelectedIndex > -1)
        {
            this.listBoxSplitEmployees.Items.Add(this.listBoxDueEmployees.Items[this.listBoxDueEmployees.SelectedIndex]);
            this.listBoxDueEmployees.Items.RemoveAt(this.listBoxDueEmployees.SelectedIndex);

            this.UpdateTotals();
        }
    }

    private void SwitchAllRight(Object sender, EventArgs e)
    {
        this.listBoxSplitEmployees.Items.AddRange(this.listBoxDueEmployees.Items);
        this.listBoxDueEmployees.Items.Clear();

        this.UpdateTotals();
    }

    private void Done(Object sender, EventArgs e)
    {
        this.order.ClearAdditions();
        foreach (CartItem row in this.listBoxDueEmployees.Items)
        {
            this.order.AddAddition(row.GetNote());
        }
        this.order.ClearRemovals();
        foreach (CartItem row in this.listBoxSplitEmployees.Items)
        {
            this.order.AddRemoval(row.GetNote());
        }
        this.DialogResult = DialogResult.OK;
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransferForm));

        this.buttonOk = new System.Windows.Forms.Button();
        this.groupBoxDueEmployees = new System.Windows.Forms.GroupBox();
        this.labelDueEmployeesAmountDue = new System.Windows.Forms.Label();
        this.labelDueEmployeesLabel = new System.Windows.Forms.Label();
        this.listBoxDueEmployees = new System.Windows.Forms.ListBox();
        this.groupBoxSplitEmployees = new System.Windows.Forms.GroupBox();
        this.labelSplitEmployeesAmountDue = new System.Windows.Forms.Label();
        this.labelSplitEmployeesLabel = new System.Windows.Forms.Label();
        this.listBoxSplitEmployees = new System.Windows.Forms.ListBox();
        this.buttonRightOne = new System.Windows.Forms.Button();
        this.buttonLeftOne = new System.Windows.Forms.Button();
        this.buttonRightAll = new System.Windows.Forms.Button();
        this.buttonLeftAll = new System.Windows.Forms.Button();
        this.labelTitle = new TimedLabel();
        this.groupBoxDueEmployees.SuspendLayout();
        this.groupBoxSplitEmployees.SuspendLayout();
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

        this.groupBoxDueEmployees.Controls.Add(this.labelDueEmployeesAmountDue);
        this.groupBoxDueEmployees.Controls.Add(this.labelDueEmployeesLabel);
        this.groupBoxDueEmployees.Controls.Add(this.listBoxDueEmployees);
        this.groupBoxDueEmployees.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.groupBoxDueEmployees.ForeColor = System.Drawing.Color.Gold;
        this.groupBoxDueEmployees.Location = new System.Drawing.Point(5, 50);
        this.groupBoxDueEmployees.Name = "groupBoxDueEmployees";
        this.groupBoxDueEmployees.Size = new System.Drawing.Size(320, 320);
        this.groupBoxDueEmployees.TabIndex = 1;
        this.groupBoxDueEmployees.TabStop = false;
        this.groupBoxDueEmployees.Text = "THOSE WHO OWE";

        this.labelDueEmployeesAmountDue.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelDueEmployeesAmountDue.ForeColor = System.Drawing.Color.Gold;
        this.labelDueEmployeesAmountDue.Location = new System.Drawing.Point(170, 285);
        this.labelDueEmployeesAmountDue.Name = "labelDueEmployeesAmountDue";
        this.labelDueEmployeesAmountDue.Size = new System.Drawing.Size(140, 23);
        this.labelDueEmployeesAmountDue.TabIndex = 2;
        this.labelDueEmployeesAmountDue.Text = "$0.00";
        this.labelDueEmployeesAmountDue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

        this.labelDueEmployeesLabel.AutoSize = true;
        this.labelDueEmployeesLabel.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelDueEmployeesLabel.ForeColor = System.Drawing.Color.Gold;
        this.labelDueEmployeesLabel.Location = new System.Drawing.Point(5, 285);
        this.labelDueEmployeesLabel.Name = "labelDueEmployeesLabel";
        this.labelDueEmployeesLabel.Size = new System.Drawing.Size(65, 23);
        this.labelDueEmployeesLabel.TabIndex = 1;
        this.labelDueEmployeesLabel.Text = "$0.00";
        this.labelDueEmployeesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        this.listBoxDueEmployees.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.listBoxDueEmployees.ItemHeight = 15;
        this.listBoxDueEmployees.Location = new System.Drawing.Point(5, 30);
        this.listBoxDueEmployees.Name = "listBoxDueEmployees";
        this.listBoxDueEmployees.Size = new System.Drawing.Size(310, 244);
        this.listBoxDueEmployees.TabIndex = 0;

        this.groupBoxSplitEmployees.Controls.Add(this.labelSplitEmployeesAmountDue);
        this.groupBoxSplitEmployees.Controls.Add(this.labelSplitEmployeesLabel);
        this.groupBoxSplitEmployees.Controls.Add(this.listBoxSplitEmployees);
        this.groupBoxSplitEmployees.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.groupBoxSplitEmployees.ForeColor = System.Drawing.Color.Gold;
        this.groupBoxSplitEmployees.Location = new System.Drawing.Point(395, 50);
        this.groupBoxSplitEmployees.Name = "groupBoxSplitEmployees";
        this.groupBoxSplitEmployees.Size = new System.Drawing.Size(320, 320);
        this.groupBoxSplitEmployees.TabIndex = 2;
        this.groupBoxSplitEmployees.TabStop = false;
        this.groupBoxSplitEmployees.Text = "PAYING FOR";

        this.labelSplitEmployeesAmountDue.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelSplitEmployeesAmountDue.ForeColor = System.Drawing.Color.Gold;
        this.labelSplitEmployeesAmountDue.Location = new System.Drawing.Point(170, 285);
        this.labelSplitEmployeesAmountDue.Name = "labelSplitEmployeesAmountDue";
        this.labelSplitEmployeesAmountDue.Size = new System.Drawing.Size(140, 23);
        this.labelSplitEmployeesAmountDue.TabIndex = 2;
        this.labelSplitEmployeesAmountDue.Text = "$0.00";
        this.labelSplitEmployeesAmountDue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

        this.labelSplitEmployeesLabel.AutoSize = true;
        this.labelSplitEmployeesLabel.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelSplitEmployeesLabel.ForeColor = System.Drawing.Color.Gold;
        this.labelSplitEmployeesLabel.Location = new System.Drawing.Point(5, 285);
        this.labelSplitEmployeesLabel.Name = "labelSplitEmployeesLabel";
        this.labelSplitEmployeesLabel.Size = new System.Drawing.Size(65, 23);
        this.labelSplitEmployeesLabel.TabIndex = 1;
        this.labelSplitEmployeesLabel.Text = "$0.00";
        this.labelSplitEmployeesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        this.listBoxSplitEmployees.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.listBoxSplitEmployees.ItemHeight = 15;
        this.listBoxSplitEmployees.Location = new System.Drawing.Point(5, 30);
        this.listBoxSplitEmployees.Name = "listBoxSplitEmployees";
        this.listBoxSplitEmployees.Size = new System.Drawing.Size(310, 244);
        this.listBoxSplitEmployees.TabIndex = 0;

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
        this.Controls.Add(this.groupBoxSplitEmployees);
        this.Controls.Add(this.groupBoxDueEmployees);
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

        this.groupBoxDueEmployees.ResumeLayout(false);
        this.groupBoxDueEmployees.PerformLayout();
        this.groupBoxSplitEmployees.ResumeLayout(false);
        this.groupBoxSplitEmployees.PerformLayout();
        this.ResumeLayout(false);
    }

    #endregion
}
