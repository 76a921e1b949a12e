using System;

using System.ComponentModel;

using System.Drawing;

using System.Windows.Forms;
/// <summary>
/// Dialog offering Yes, No or Cancel; read the pick with GetChoice after it closes.
/// </summary>
internal sealed class ChoiceForm : Form
{
    /// <summary>
    /// Defaults to Cancel until a button is clicked.
    /// </summary>
    private ChoiceForm.ChoiceResult choice;

    public ChoiceForm() : base()
    {
        this.SuspendLayout();
        InitializeComponent();
        FormStyler.CenterForm(this);
        ResumeLayout(false);
    }

    public ChoiceForm.ChoiceResult GetChoice()
    {
        return this.choice;
    }

    public void SetMessage(string text)
    {
        this.messageLabel.Text = text;
    }

    private void YesClick(object sender, EventArgs e)
    {
        this.choice = ChoiceResult.Yes;
        // Yes and No both close with OK, so callers must use GetChoice to tell them apart.
        this.DialogResult = DialogResult.OK;
    }

    private void NoClick(object sender, EventArgs e)
    {
        this.choice = ChoiceResult.No;
        this.DialogResult = DialogResult.OK;
    }

    private void CancelClick(object sender, EventArgs e)
    {
        this.choice = ChoiceResult.Cancel;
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
        ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ChoiceForm));
        this.titleLabel = new TimedLabel();
        this.cancelButton = new Button();
        this.noButton = new Button();
        this.yesButton = new Button();
        this.messageLabel = new Label();
        SuspendLayout();
        this.titleLabel.SetBlinking(false);
        this.titleLabel.Font = new Font(StringTable.Get(-445523977), 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.titleLabel.ForeColor = Color.Yellow;
        this.titleLabel.Location = new Point(10, 10);
        this.titleLabel.Name = StringTable.Get(-445524211);
        this.titleLabel.Size = new Size(180, 25);
        this.titleLabel.TabIndex = 0;
        this.titleLabel.Text = StringTable.Get(-445517769);
        this.titleLabel.TextAlign = ContentAlignment.TopCenter;
        this.cancelButton.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.cancelButton.ForeColor = Color.Red;
        this.cancelButton.Location = new Point(10, 160);
        this.cancelButton.Name = StringTable.Get(-445521560);
        this.cancelButton.Size = new Size(180, 30);
        this.cancelButton.TabIndex = 4;
        this.cancelButton.TabStop = false;
        this.cancelButton.Text = StringTable.Get(-445524194);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.CancelClick);
        this.noButton.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.noButton.ForeColor = Color.Navy;
        this.noButton.Location = new Point(10, 120);
        this.noButton.Name = StringTable.Get(-445516862);
        this.noButton.Size = new Size(180, 30);
        this.noButton.TabIndex = 3;
        this.noButton.TabStop = false;
        this.noButton.Text = StringTable.Get(-445516846);
        this.noButton.UseVisualStyleBackColor = true;
        this.noButton.Click += new EventHandler(this.NoClick);
        this.yesButton.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.yesButton.ForeColor = Color.Navy;
        this.yesButton.Location = new Point(10, 80);
        this.yesButton.Name = StringTable.Get(-445516831);
        this.yesButton.Size = new Size(180, 30);
        this.yesButton.TabIndex = 2;
        this.yesButton.TabStop = false;
        this.yesButton.Text = StringTable.Get(-445516815);
        this.yesButton.UseVisualStyleBackColor = true;
        this.yesButton.Click += new EventHandler(this.YesClick);
        this.messageLabel.Font = new Font(StringTable.Get(-445523977), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.messageLabel.ForeColor = Color.Gold;
        this.messageLabel.Location = new Point(10, 47);
        this.messageLabel.Name = StringTable.Get(-445516916);
        this.messageLabel.Size = new Size(180, 16);
        this.messageLabel.TabIndex = 1;
        this.messageLabel.Text = StringTable.Get(-445516910);
        this.messageLabel.TextAlign = ContentAlignment.MiddleCenter;
        AutoScaleMode = AutoScaleMode.None;
        this.BackColor = Color.SteelBlue;
        base.ClientSize = new Size(200, 200);
        base.ControlBox = false;
        base.Controls.Add(this.messageLabel);
        base.Controls.Add(this.yesButton);
        base.Controls.Add(this.noButton);
        base.Controls.Add(this.cancelButton);
        base.Controls.Add(this.titleLabel);
        this.Font = new Font(StringTable.Get(-445523977), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        base.FormBorderStyle = FormBorderStyle.None;
        base.Icon = (Icon)componentResourceManager.GetObject(StringTable.Get(-445524181));
        this.Name = StringTable.Get(-445516892);
        this.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterScreen;
        this.Text = StringTable.Get(-445524277);
        base.ResumeLayout(false);
    }

    private IContainer components;

    private TimedLabel titleLabel;

    private Button cancelButton;

    private Button noButton;

    private Button yesButton;

    private Label messageLabel;

    public enum ChoiceResult
    {
        Cancel,
        Yes,
        No
    }
}
