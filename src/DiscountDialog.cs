using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using FenveVik.Utils;

/// <summary>
/// Edits the six cover-charge settings (a negative value is a discount). OK stores them through
/// PosData; Cancel leaves them as they were.
/// </summary>
internal sealed class DiscountDialog : Form
{
    public DiscountDialog()
    {
        this.SuspendLayout();
        InitializeComponent();
        FormStyler.CenterForm(this);
        this.ResumeLayout(false);

        // The boxes read in the settings' order: type, subject, trigger, amount (the threshold),
        // value type and value (the charge). Amounts are edited with a '.' decimal point.
        this.typeComboBox.SelectedItem = PosData.GetCoverChargeType();
        this.subjectComboBox.SelectedItem = PosData.GetCoverChargeSubject();
        this.triggerComboBox.SelectedItem = PosData.GetCoverChargeTrigger();
        this.amountTextBox.Text = PosData.GetCoverChargeAmount().ToString(CultureInfo.InvariantCulture);
        this.valueTypeComboBox.SelectedItem = PosData.GetCoverChargeValueType();
        this.valueTextBox.Text = PosData.GetCoverChargeValue().ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Stores the settings and closes; an amount that is not a number keeps the dialog open with
    /// that box selected.
    /// </summary>
    private void OkClick(object sender, EventArgs e)
    {
        decimal amount, value;
        if (!decimal.TryParse(this.amountTextBox.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
        {
            this.amountTextBox.Focus();
            this.amountTextBox.SelectAll();
            return;
        }
        if (!decimal.TryParse(this.valueTextBox.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
        {
            this.valueTextBox.Focus();
            this.valueTextBox.SelectAll();
            return;
        }
        PosData.SetCoverChargeType((CoverChargeTypes)this.typeComboBox.SelectedItem);
        PosData.SetCoverChargeSubject((CoverChargeSubjects)this.subjectComboBox.SelectedItem);
        PosData.SetCoverChargeTrigger((CoverChargeTriggers)this.triggerComboBox.SelectedItem);
        PosData.SetCoverChargeAmount(amount);
        PosData.SetCoverChargeValueType((CoverChargeValueTypes)this.valueTypeComboBox.SelectedItem);
        PosData.SetCoverChargeValue(value);
        this.DialogResult = DialogResult.OK;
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
        this.titleLabel = new TimedLabel();
        this.typeComboBox = new ComboBox();
        this.subjectComboBox = new ComboBox();
        this.triggerComboBox = new ComboBox();
        this.amountTextBox = new TextBox();
        this.valueTypeComboBox = new ComboBox();
        this.valueTextBox = new TextBox();
        this.okButton = new Button();
        this.cancelButton = new Button();
        SuspendLayout();
        this.titleLabel.SetBlinking(false);
        this.titleLabel.Font = new Font(StringTable.Get(-445523977), 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.titleLabel.ForeColor = Color.Yellow;
        this.titleLabel.Location = new Point(10, 10);
        this.titleLabel.Name = "titleLabel";
        this.titleLabel.Size = new Size(300, 25);
        this.titleLabel.TabIndex = 0;
        this.titleLabel.Text = string.Empty;
        this.titleLabel.TextAlign = ContentAlignment.TopCenter;
        this.typeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.typeComboBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.typeComboBox.Items.AddRange(new object[] { CoverChargeTypes.gratuity, CoverChargeTypes.income });
        this.typeComboBox.Location = new Point(60, 45);
        this.typeComboBox.Name = "typeComboBox";
        this.typeComboBox.Size = new Size(200, 24);
        this.typeComboBox.TabIndex = 1;
        this.subjectComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.subjectComboBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.subjectComboBox.Items.AddRange(new object[] { CoverChargeSubjects.patrons, CoverChargeSubjects.value });
        this.subjectComboBox.Location = new Point(60, 75);
        this.subjectComboBox.Name = "subjectComboBox";
        this.subjectComboBox.Size = new Size(200, 24);
        this.subjectComboBox.TabIndex = 2;
        this.triggerComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.triggerComboBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.triggerComboBox.Items.AddRange(new object[] { CoverChargeTriggers.greater, CoverChargeTriggers.less });
        this.triggerComboBox.Location = new Point(60, 105);
        this.triggerComboBox.Name = "triggerComboBox";
        this.triggerComboBox.Size = new Size(200, 24);
        this.triggerComboBox.TabIndex = 3;
        this.amountTextBox.BackColor = Color.White;
        this.amountTextBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.amountTextBox.Location = new Point(60, 135);
        this.amountTextBox.Name = "amountTextBox";
        this.amountTextBox.Size = new Size(200, 23);
        this.amountTextBox.TabIndex = 4;
        this.valueTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.valueTypeComboBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.valueTypeComboBox.Items.AddRange(new object[] { CoverChargeValueTypes.percentage, CoverChargeValueTypes.amount });
        this.valueTypeComboBox.Location = new Point(60, 165);
        this.valueTypeComboBox.Name = "valueTypeComboBox";
        this.valueTypeComboBox.Size = new Size(200, 24);
        this.valueTypeComboBox.TabIndex = 5;
        this.valueTextBox.BackColor = Color.White;
        this.valueTextBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.valueTextBox.Location = new Point(60, 195);
        this.valueTextBox.Name = "valueTextBox";
        this.valueTextBox.Size = new Size(200, 23);
        this.valueTextBox.TabIndex = 6;
        this.okButton.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.okButton.ForeColor = Color.Navy;
        this.okButton.Location = new Point(75, 230);
        this.okButton.Name = "okButton";
        this.okButton.Size = new Size(80, 30);
        this.okButton.TabIndex = 7;
        this.okButton.TabStop = false;
        this.okButton.Text = StringTable.Get(-445516815);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new EventHandler(this.OkClick);
        this.cancelButton.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.cancelButton.ForeColor = Color.Red;
        this.cancelButton.Location = new Point(165, 230);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new Size(80, 30);
        this.cancelButton.TabIndex = 8;
        this.cancelButton.TabStop = false;
        this.cancelButton.Text = StringTable.Get(-445524194);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.CancelClick);
        AutoScaleMode = AutoScaleMode.None;
        this.BackColor = Color.SteelBlue;
        base.ClientSize = new Size(320, 270);
        base.ControlBox = false;
        base.Controls.Add(this.cancelButton);
        base.Controls.Add(this.okButton);
        base.Controls.Add(this.valueTextBox);
        base.Controls.Add(this.valueTypeComboBox);
        base.Controls.Add(this.amountTextBox);
        base.Controls.Add(this.triggerComboBox);
        base.Controls.Add(this.subjectComboBox);
        base.Controls.Add(this.typeComboBox);
        base.Controls.Add(this.titleLabel);
        this.Font = new Font(StringTable.Get(-445523977), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        base.FormBorderStyle = FormBorderStyle.None;
        this.Name = "DiscountDialog";
        this.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterScreen;
        this.Text = StringTable.Get(-445524277);
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    private IContainer components;

    private TimedLabel titleLabel;

    private ComboBox typeComboBox;

    private ComboBox subjectComboBox;

    private ComboBox triggerComboBox;

    private TextBox amountTextBox;

    private ComboBox valueTypeComboBox;

    private TextBox valueTextBox;

    private Button okButton;

    private Button cancelButton;
}
