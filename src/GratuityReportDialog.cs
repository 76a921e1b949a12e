using System;
using System.Windows.Forms;

using FenveVik.Reports;

internal sealed class GratuityReportDialog : Form
{
	private System.ComponentModel.IContainer components;
	private TimedLabel promptCaption;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Button buttonSave;
	private System.Windows.Forms.ToolTip toolTip;
	private System.Windows.Forms.RadioButton openingWaiterOnlyCheckBox;
	private System.Windows.Forms.RadioButton sharedAmongWaitersCheckBox;
	private System.Windows.Forms.RadioButton sharedAmongWaitersAndStaffCheckBox;
	private GratuityReports ReportOption;

	public GratuityReportDialog() : base()
	{
		this.SuspendLayout();

		this.InitializeComponent();
		FormStyler.CenterForm(this);

		this.ResumeLayout(false);

		// The setting is stored as the enum name. A value that fails to parse falls back to
		// sharedAmongWaiters.
		try
		{
			this.ReportOption = (GratuityReports)Enum.Parse(typeof(GratuityReports), FenveVik.Properties.Settings.Default.gratuityReport.ToString());
		}
		catch
		{
			this.ReportOption = GratuityReports.sharedAmongWaiters;
		}

		// The default branch leaves every radio button unchecked when the parsed value is none of
		// the three known options.
		switch (this.ReportOption)
		{
			default:
				return;
			case GratuityReports.openingWaiterOnly:
				this.openingWaiterOnlyCheckBox.Checked = true;
				this.ActiveControl = this.openingWaiterOnlyCheckBox;
				return;
			case GratuityReports.sharedAmongWaiters:
				this.sharedAmongWaitersCheckBox.Checked = true;
				this.ActiveControl = this.sharedAmongWaitersCheckBox;
				return;
			case GratuityReports.sharedAmongWaitersAndStaff:
				this.sharedAmongWaitersAndStaffCheckBox.Checked = true;
				this.ActiveControl = this.sharedAmongWaitersAndStaffCheckBox;
				return;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
			components.Dispose();
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GratuityReportDialog));
		this.buttonCancel = new System.Windows.Forms.Button();
		this.buttonSave = new System.Windows.Forms.Button();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.promptCaption = new TimedLabel();
		this.openingWaiterOnlyCheckBox = new System.Windows.Forms.RadioButton();
		this.sharedAmongWaitersCheckBox = new System.Windows.Forms.RadioButton();
		this.sharedAmongWaitersAndStaffCheckBox = new System.Windows.Forms.RadioButton();
		this.SuspendLayout();

		this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.buttonCancel.ForeColor = System.Drawing.Color.Red;
		this.buttonCancel.Location = new System.Drawing.Point(75, 180);
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.Size = new System.Drawing.Size(80, 30);
		this.buttonCancel.TabIndex = 4;
		this.buttonCancel.TabStop = false;
		this.buttonCancel.Text = "Cancel";
		this.buttonCancel.UseVisualStyleBackColor = true;
		this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);

		this.buttonSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.buttonSave.ForeColor = System.Drawing.Color.Navy;
		this.buttonSave.Location = new System.Drawing.Point(165, 180);
		this.buttonSave.Name = "buttonSave";
		this.buttonSave.Size = new System.Drawing.Size(80, 30);
		this.buttonSave.TabIndex = 5;
		this.buttonSave.TabStop = false;
		this.buttonSave.Text = "Save";
		this.buttonSave.UseVisualStyleBackColor = true;
		this.buttonSave.Click += new System.EventHandler(this.buttonReportOption);

		this.toolTip.AutoPopDelay = 10000;
		this.toolTip.InitialDelay = 500;
		this.toolTip.IsBalloon = true;
		this.toolTip.ReshowDelay = 100;

		this.promptCaption.SetBlinking(false);
		this.promptCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.promptCaption.ForeColor = System.Drawing.Color.Yellow;
		this.promptCaption.Location = new System.Drawing.Point(10, 10);
		this.promptCaption.Name = "promptCaption";
		this.promptCaption.Size = new System.Drawing.Size(300, 25);
		this.promptCaption.TabIndex = 0;
		this.promptCaption.Text = "";
		this.promptCaption.TextAlign = System.Drawing.ContentAlignment.TopCenter;

		this.openingWaiterOnlyCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.openingWaiterOnlyCheckBox.ForeColor = System.Drawing.Color.Gold;
		this.openingWaiterOnlyCheckBox.Location = new System.Drawing.Point(10, 50);
		this.openingWaiterOnlyCheckBox.Name = "openingWaiterOnlyCheckBox";
		this.openingWaiterOnlyCheckBox.Size = new System.Drawing.Size(300, 20);
		this.openingWaiterOnlyCheckBox.TabIndex = 1;
		this.openingWaiterOnlyCheckBox.TabStop = true;
		this.openingWaiterOnlyCheckBox.Text = "";
		this.openingWaiterOnlyCheckBox.UseVisualStyleBackColor = true;

		this.sharedAmongWaitersCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.sharedAmongWaitersCheckBox.ForeColor = System.Drawing.Color.Gold;
		this.sharedAmongWaitersCheckBox.Location = new System.Drawing.Point(10, 75);
		this.sharedAmongWaitersCheckBox.Name = "sharedAmongWaitersCheckBox";
		this.sharedAmongWaitersCheckBox.Size = new System.Drawing.Size(300, 40);
		this.sharedAmongWaitersCheckBox.TabIndex = 2;
		this.sharedAmongWaitersCheckBox.TabStop = true;
		this.sharedAmongWaitersCheckBox.Text = "";
		this.sharedAmongWaitersCheckBox.UseVisualStyleBackColor = true;

		this.sharedAmongWaitersAndStaffCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.sharedAmongWaitersAndStaffCheckBox.ForeColor = System.Drawing.Color.Gold;
		this.sharedAmongWaitersAndStaffCheckBox.Location = new System.Drawing.Point(10, 115);
		this.sharedAmongWaitersAndStaffCheckBox.Name = "sharedAmongWaitersAndStaffCheckBox";
		this.sharedAmongWaitersAndStaffCheckBox.Size = new System.Drawing.Size(300, 40);
		this.sharedAmongWaitersAndStaffCheckBox.TabIndex = 3;
		this.sharedAmongWaitersAndStaffCheckBox.TabStop = true;
		this.sharedAmongWaitersAndStaffCheckBox.Text = "";
		this.sharedAmongWaitersAndStaffCheckBox.UseVisualStyleBackColor = true;

		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.BackColor = System.Drawing.Color.SteelBlue;
		this.ClientSize = new System.Drawing.Size(320, 225);
		this.ControlBox = false;
		this.Controls.Add(this.sharedAmongWaitersAndStaffCheckBox);
		this.Controls.Add(this.sharedAmongWaitersCheckBox);
		this.Controls.Add(this.openingWaiterOnlyCheckBox);
		this.Controls.Add(this.buttonSave);
		this.Controls.Add(this.buttonCancel);
		this.Controls.Add(this.promptCaption);
		this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Name = "GratuityReportDialog";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Servipoint For Windows";

		this.ResumeLayout(false);
	}

	/// <summary>
	/// Returns the option loaded at construction, or the one chosen on confirmation.
	/// </summary>
	public GratuityReports GetSelectedReport()
	{
		return this.ReportOption;
	}
	public void SetTitle(string text)
	{
		this.promptCaption.Text = text;
	}

	private void buttonCancel_Click(object sender, EventArgs e)
	{
		this.DialogResult = DialogResult.Cancel;
	}

	/// <summary>
	/// Each checked box overrides the earlier assignment, so the last checked in this order wins.
	/// With none checked, the option stays as loaded.
	/// </summary>
	private void buttonReportOption(object sender, EventArgs e)
	{
		GratuityReports PreviousReportOption = this.ReportOption;

		if (this.openingWaiterOnlyCheckBox.Checked) this.ReportOption = GratuityReports.openingWaiterOnly;
		if (this.sharedAmongWaitersCheckBox.Checked) this.ReportOption = GratuityReports.sharedAmongWaiters;
		if (this.sharedAmongWaitersAndStaffCheckBox.Checked) this.ReportOption = GratuityReports.sharedAmongWaitersAndStaff;

		// Settings are written only when the choice actually changed, so confirming without a
		// change saves nothing.
		if (this.ReportOption != PreviousReportOption)
		{
			FenveVik.Properties.Settings.Default.gratuityReport = Enum.GetName(typeof(GratuityReports), this.ReportOption);
			FenveVik.Properties.Settings.Default.Save();
		}

		this.DialogResult = DialogResult.OK;
	}
}
