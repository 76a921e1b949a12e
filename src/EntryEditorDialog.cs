using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

/// <summary>
/// Edits a slot product in place: its name, group and price. OK writes the boxes back into the
/// option and closes with OK; Cancel closes with Cancel and leaves it. An emptied name is the
/// caller's delete request.
/// </summary>
internal sealed class EntryEditorDialog : Form
{
    private ModifierOption productProperty;

    public EntryEditorDialog()
    {
        this.SuspendLayout();
        InitializeComponent();
        FormStyler.CenterForm(this);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Setting the option fills the boxes from it.
    /// </summary>
    public ModifierOption ProductProperty
    {
        get { return this.productProperty; }
        set
        {
            this.productProperty = value;
            this.nameTextBox.Text = value.Name;
            this.groupTextBox.Text = value.Group;
            this.priceTextBox.Text = value.GetPrice().ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The price box takes digits, one '.' and editing keys only.
    /// </summary>
    private void PriceKeyDown(object sender, KeyEventArgs e)
    {
        if (!KeyFilters.IsAllowedDecimalKey(e.KeyCode, this.priceTextBox.Text))
        {
            e.SuppressKeyPress = true;
        }
    }

    /// <summary>
    /// An empty price box is a price of zero.
    /// </summary>
    private void OkClick(object sender, EventArgs e)
    {
        decimal price;
        decimal.TryParse(this.priceTextBox.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out price);
        this.productProperty.Name = this.nameTextBox.Text;
        this.productProperty.Group = this.groupTextBox.Text;
        this.productProperty.SetPrice(price);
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
        this.nameTextBox = new TextBox();
        this.groupTextBox = new TextBox();
        this.priceTextBox = new TextBox();
        this.okButton = new Button();
        this.cancelButton = new Button();
        SuspendLayout();
        this.titleLabel.SetBlinking(false);
        this.titleLabel.Font = new Font(StringTable.Get(-445523977), 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.titleLabel.ForeColor = Color.Yellow;
        this.titleLabel.Location = new Point(10, 10);
        this.titleLabel.Name = "titleLabel";
        this.titleLabel.Size = new Size(280, 25);
        this.titleLabel.TabIndex = 0;
        this.titleLabel.Text = string.Empty;
        this.titleLabel.TextAlign = ContentAlignment.TopCenter;
        this.nameTextBox.BackColor = Color.White;
        this.nameTextBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.nameTextBox.Location = new Point(50, 45);
        this.nameTextBox.Name = "nameTextBox";
        this.nameTextBox.Size = new Size(200, 23);
        this.nameTextBox.TabIndex = 1;
        this.groupTextBox.BackColor = Color.White;
        this.groupTextBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.groupTextBox.Location = new Point(50, 75);
        this.groupTextBox.Name = "groupTextBox";
        this.groupTextBox.Size = new Size(200, 23);
        this.groupTextBox.TabIndex = 2;
        this.priceTextBox.BackColor = Color.White;
        this.priceTextBox.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.priceTextBox.Location = new Point(50, 105);
        this.priceTextBox.Name = "priceTextBox";
        this.priceTextBox.Size = new Size(200, 23);
        this.priceTextBox.TabIndex = 3;
        this.priceTextBox.KeyDown += new KeyEventHandler(this.PriceKeyDown);
        this.okButton.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.okButton.ForeColor = Color.Navy;
        this.okButton.Location = new Point(65, 140);
        this.okButton.Name = "okButton";
        this.okButton.Size = new Size(80, 30);
        this.okButton.TabIndex = 4;
        this.okButton.TabStop = false;
        this.okButton.Text = StringTable.Get(-445516815);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new EventHandler(this.OkClick);
        this.cancelButton.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.cancelButton.ForeColor = Color.Red;
        this.cancelButton.Location = new Point(155, 140);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new Size(80, 30);
        this.cancelButton.TabIndex = 5;
        this.cancelButton.TabStop = false;
        this.cancelButton.Text = StringTable.Get(-445524194);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.CancelClick);
        AutoScaleMode = AutoScaleMode.None;
        this.BackColor = Color.SteelBlue;
        base.ClientSize = new Size(300, 180);
        base.ControlBox = false;
        base.Controls.Add(this.cancelButton);
        base.Controls.Add(this.okButton);
        base.Controls.Add(this.priceTextBox);
        base.Controls.Add(this.groupTextBox);
        base.Controls.Add(this.nameTextBox);
        base.Controls.Add(this.titleLabel);
        this.Font = new Font(StringTable.Get(-445523977), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        base.FormBorderStyle = FormBorderStyle.None;
        this.Name = "EntryEditorDialog";
        this.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterScreen;
        this.Text = StringTable.Get(-445524277);
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    private IContainer components;

    private TimedLabel titleLabel;

    private TextBox nameTextBox;

    private TextBox groupTextBox;

    private TextBox priceTextBox;

    private Button okButton;

    private Button cancelButton;
}
