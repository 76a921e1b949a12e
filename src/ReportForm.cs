using System.Windows.Forms;

using FenveVik.Reports;
using FenveVik.Utils;

internal sealed class ReportForm : Form
{
	private System.ComponentModel.IContainer components;
	private GratuityReportControl GratuityReportsControl;
	/// <summary>
	/// This overload leaves the report control uninitialised. The GratuityReports overload is
	/// needed to show a report.
	/// </summary>
	public ReportForm()
	{
		InitializeComponent();
	}
	public ReportForm(GratuityReports GratuityReports)
	{
		InitializeComponent();

		GratuityReportsControl.Initialize(GratuityReports);
	}
	protected override void Dispose(bool disposing)
	{
		if (disposing && (this.components != null))
			this.components.Dispose();
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
        this.GratuityReportsControl = new GratuityReportControl();
        this.SuspendLayout();
        // 
        // GratuityReportsControl
        // 
        this.GratuityReportsControl.BackColor = System.Drawing.Color.MintCream;
        this.GratuityReportsControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.GratuityReportsControl.Location = new System.Drawing.Point(7, 3);
        this.GratuityReportsControl.Name = "GratuityReportsControl";
        this.GratuityReportsControl.Size = new System.Drawing.Size(740, 530);
        this.GratuityReportsControl.TabIndex = 0;
        // 
        // GratuityReportsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.LightSlateGray;
        this.ClientSize = new System.Drawing.Size(754, 536);
        this.Controls.Add(this.GratuityReportsControl);
        this.DoubleBuffered = true;
        this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.Name = "GratuityReportsForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Solo Reports";
        this.ResumeLayout(false);

	}
}
