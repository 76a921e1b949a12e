using System;

using System.ComponentModel;

using System.Drawing;

using System.Windows.Forms;
/// <summary>
/// Dialog for resetting stored orders or other stored data, each guarded by its checkbox and run at
/// most once per progress bar.
/// </summary>
internal sealed class SetupForm : Form
{
    public delegate void CompleteCallback();

    /// <summary>
    /// Invoked only after orders are reset; may be null, in which case nothing is notified.
    /// </summary>
    public SetupForm.CompleteCallback Completed;

    public SetupForm()
    {
        this.InitializeForm();
    }

    public SetupForm(SetupForm.CompleteCallback callback)
    {
        this.InitializeForm();
        this.Completed = callback;
    }

    // Resets every stored order, then clears the items and notifies the caller.
    private void ResetOrdersClick(object sender, EventArgs e)
    {
        // A nonzero progress value means this reset already ran, so a second click does nothing.
        if (this.ordersCheckBox.Checked && this.ordersProgressBar.Value == 0)
        {
            foreach (SaleOrder order in PosData.PaymentStore.Snapshot())
            {
                order.Reset();
                // The bar has Maximum 33; steps past that leave it full.
                this.ordersProgressBar.PerformStep();
            }
            // Items are cleared only after every order is reset, before the caller is notified.
            PosData.ItemStore.Clear();
            if (this.Completed != null)
            {
                this.Completed();
            }
        }
    }

    // Clears the tax and customer data.
    private void ResetDataClick(object sender, EventArgs e)
    {
        if (this.dataCheckBox.Checked && this.dataProgressBar.Value == 0)
        {
            PosData.TaxStore.Clear();
            // Two steps fill the data bar, whose Maximum is 2.
            this.dataProgressBar.PerformStep();
            PosData.CustomerStore.Clear();
            this.dataProgressBar.PerformStep();
        }
    }

    private void CancelClick(object sender, EventArgs e)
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
        ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SetupForm));
        this.ordersLabel = new Label();
        this.dataLabel = new Label();
        this.cancelButton = new Button();
        this.ordersCheckBox = new CheckBox();
        this.dataCheckBox = new CheckBox();
        this.ordersResetLabel = new Label();
        this.dataResetLabel = new Label();
        this.ordersProgressBar = new ProgressBar();
        this.dataProgressBar = new ProgressBar();
        this.titleLabel = new TimedLabel();
        SuspendLayout();
        this.ordersLabel.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.ordersLabel.ForeColor = Color.Gold;
        this.ordersLabel.Location = new Point(50, 45);
        this.ordersLabel.Name = StringTable.Get(-445517498);
        this.ordersLabel.Size = new Size(200, 32);
        this.ordersLabel.TabIndex = 1;
        this.ordersLabel.Text = StringTable.Get(-445517457);
        this.ordersLabel.TextAlign = ContentAlignment.MiddleCenter;
        this.dataLabel.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.dataLabel.ForeColor = Color.Gold;
        this.dataLabel.Location = new Point(50, 135);
        this.dataLabel.Name = StringTable.Get(-445517558);
        this.dataLabel.Size = new Size(200, 32);
        this.dataLabel.TabIndex = 5;
        this.dataLabel.Text = StringTable.Get(-445517549);
        this.dataLabel.TextAlign = ContentAlignment.MiddleCenter;
        this.cancelButton.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.cancelButton.ForeColor = Color.Red;
        this.cancelButton.Location = new Point(210, 230);
        this.cancelButton.Name = StringTable.Get(-445521560);
        this.cancelButton.Size = new Size(80, 30);
        this.cancelButton.TabIndex = 9;
        this.cancelButton.TabStop = false;
        this.cancelButton.Text = StringTable.Get(-445524194);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.CancelClick);
        this.ordersCheckBox.AutoSize = true;
        this.ordersCheckBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.ordersCheckBox.ForeColor = Color.White;
        this.ordersCheckBox.Location = new Point(41, 75);
        this.ordersCheckBox.Name = StringTable.Get(-445517628);
        this.ordersCheckBox.Size = new Size(195, 20);
        this.ordersCheckBox.TabIndex = 2;
        this.ordersCheckBox.Text = StringTable.Get(-445517586);
        this.ordersCheckBox.UseVisualStyleBackColor = true;
        this.dataCheckBox.AutoSize = true;
        this.dataCheckBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.dataCheckBox.ForeColor = Color.White;
        this.dataCheckBox.Location = new Point(40, 175);
        this.dataCheckBox.Name = StringTable.Get(-445517684);
        this.dataCheckBox.Size = new Size(195, 20);
        this.dataCheckBox.TabIndex = 6;
        this.dataCheckBox.Text = StringTable.Get(-445517586);
        this.dataCheckBox.UseVisualStyleBackColor = true;
        this.ordersResetLabel.AutoSize = true;
        this.ordersResetLabel.Cursor = Cursors.Hand;
        this.ordersResetLabel.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold|FontStyle.Underline, GraphicsUnit.Point, 0);
        this.ordersResetLabel.ForeColor = Color.White;
        this.ordersResetLabel.Location = new Point(228, 76);
        this.ordersResetLabel.Name = StringTable.Get(-445517674);
        this.ordersResetLabel.Size = new Size(32, 16);
        this.ordersResetLabel.TabIndex = 3;
        this.ordersResetLabel.Text = StringTable.Get(-445517647);
        this.ordersResetLabel.TextAlign = ContentAlignment.MiddleCenter;
        this.ordersResetLabel.Click += new EventHandler(this.ResetOrdersClick);
        this.dataResetLabel.AutoSize = true;
        this.dataResetLabel.Cursor = Cursors.Hand;
        this.dataResetLabel.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold|FontStyle.Underline, GraphicsUnit.Point, 0);
        this.dataResetLabel.ForeColor = Color.White;
        this.dataResetLabel.Location = new Point(228, 176);
        this.dataResetLabel.Name = StringTable.Get(-445517749);
        this.dataResetLabel.Size = new Size(32, 16);
        this.dataResetLabel.TabIndex = 7;
        this.dataResetLabel.Text = StringTable.Get(-445517647);
        this.dataResetLabel.TextAlign = ContentAlignment.MiddleCenter;
        this.dataResetLabel.Click += new EventHandler(this.ResetDataClick);
        this.ordersProgressBar.Location = new Point(50, 101);
        this.ordersProgressBar.Maximum = 33;
        this.ordersProgressBar.Name = StringTable.Get(-445517742);
        this.ordersProgressBar.Size = new Size(200, 12);
        this.ordersProgressBar.Step = 1;
        this.ordersProgressBar.TabIndex = 4;
        this.dataProgressBar.Location = new Point(50, 201);
        this.dataProgressBar.Maximum = 2;
        this.dataProgressBar.Name = StringTable.Get(-445517711);
        this.dataProgressBar.Size = new Size(200, 12);
        this.dataProgressBar.Step = 1;
        this.dataProgressBar.TabIndex = 8;
        this.titleLabel.SetBlinking(false);
        this.titleLabel.Font = new Font(StringTable.Get(-445523977), 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.titleLabel.ForeColor = Color.Yellow;
        this.titleLabel.Location = new Point(10, 10);
        this.titleLabel.Name = StringTable.Get(-445524211);
        this.titleLabel.Size = new Size(280, 23);
        this.titleLabel.TabIndex = 0;
        this.titleLabel.Text = StringTable.Get(-445517796);
        this.titleLabel.TextAlign = ContentAlignment.TopCenter;
        AutoScaleMode = AutoScaleMode.None;
        this.BackColor = Color.SteelBlue;
        base.ClientSize = new Size(300, 270);
        base.ControlBox = false;
        base.Controls.Add(this.dataProgressBar);
        base.Controls.Add(this.ordersProgressBar);
        base.Controls.Add(this.dataResetLabel);
        base.Controls.Add(this.ordersResetLabel);
        base.Controls.Add(this.dataCheckBox);
        base.Controls.Add(this.ordersCheckBox);
        base.Controls.Add(this.cancelButton);
        base.Controls.Add(this.dataLabel);
        base.Controls.Add(this.ordersLabel);
        base.Controls.Add(this.titleLabel);
        this.Font = new Font(StringTable.Get(-445523977), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        base.FormBorderStyle = FormBorderStyle.None;
        base.Icon = (Icon)componentResourceManager.GetObject(StringTable.Get(-445524181));
        this.Name = StringTable.Get(-445517791);
        this.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterScreen;
        this.Text = StringTable.Get(-445524277);
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    // Do the work associated with the main constructor.
    private void InitializeForm()
    {
        // Layout is suspended around component setup and styling so the form lays out once.
        SuspendLayout();
        InitializeComponent();
        FormStyler.CenterForm(this);
        ResumeLayout(false);
    }

    private IContainer components;
    private TimedLabel titleLabel;
    private Label ordersLabel;
    private Label dataLabel;
    private Button cancelButton;
    private CheckBox ordersCheckBox;
    private CheckBox dataCheckBox;
    private Label ordersResetLabel;
    private Label dataResetLabel;
    private ProgressBar ordersProgressBar;
    private ProgressBar dataProgressBar;
}
