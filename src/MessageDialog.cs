using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class FieldLayout {
	private string title;
	private bool titleHighlighted;
	private string value;
	private ContentAlignment titleAlignment;
	private bool valueHighlighted;
	private ContentAlignment valueAlignment;
	
	public FieldLayout(string title, bool titleHighlighted, ContentAlignment titleAlignment, string value,bool valueHighlighted, ContentAlignment valueAlignment) {
		this.title=title;
		this.titleHighlighted=titleHighlighted;
		this.titleAlignment=titleAlignment;
		this.value=value;
		this.valueHighlighted=valueHighlighted;
		this.valueAlignment=valueAlignment;
	}
	public string Title() {
		return this.title;
	}
	public bool IsTitleHighlighted() {
		return titleHighlighted;
	}
	public ContentAlignment TitleAlignment() {
		return titleAlignment;
	}
	
	public string Value() {
		return value;
	}
	public bool IsValueHighlighted() {
		return valueHighlighted;
	}
	public ContentAlignment ValueAlignment() {
		return valueAlignment;
	}
}

internal sealed class MessageDialog : Form {
	private System.ComponentModel.IContainer components;	
	private TimedLabel titleLbl;
	private Label messageLbl;
	private Button CancelBtn;
	private Button OKBtn;

	public MessageDialog() {
		this.SuspendLayout();
		InitializeComponent();	
// Initialization of variables and controls
		FormStyler.CenterForm(this);			
		this.ResumeLayout(false);
	}	
	
	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	private void InitializeComponent() {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageDialog));
		this.messageLbl = new System.Windows.Forms.Label();
		this.CancelBtn = new System.Windows.Forms.Button();
		this.OKBtn = new System.Windows.Forms.Button();
		this.titleLbl = new TimedLabel();
		this.SuspendLayout();
// 
// messageLbl
// 
		this.messageLbl.Font = new System.Drawing.Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		this.messageLbl.ForeColor = System.Drawing.Color.Gold;
		this.messageLbl.Location = new System.Drawing.Point(10, 55);
		this.messageLbl.Name = "messageLbl";
		this.messageLbl.Size = new System.Drawing.Size(280, 32);
		this.messageLbl.TabIndex = 1;
		this.messageLbl.Text = "Download multiple files?";
		this.messageLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
// 
// CancelBtn
// 
		this.CancelBtn.Font = new System.Drawing.Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		this.CancelBtn.ForeColor = System.Drawing.Color.Red;
		this.CancelBtn.Location = new System.Drawing.Point(65, 120);
		this.CancelBtn.Name = "CancelBtn";
		this.CancelBtn.Size = new System.Drawing.Size(80, 30);
		this.CancelBtn.TabIndex = 2;
		this.CancelBtn.TabStop = false;
		this.CancelBtn.Text = "Cancel";
		this.CancelBtn.UseVisualStyleBackColor = true;
		this.CancelBtn.Click += new System.EventHandler(CancelBtn_Click);
// 
// OKBtn
// 
		this.OKBtn.Font = new System.Drawing.Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		this.OKBtn.ForeColor = System.Drawing.Color.Navy;
		this.OKBtn.Location = new System.Drawing.Point(155, 120);
		this.OKBtn.Name = "OKBtn";
		this.OKBtn.Size = new System.Drawing.Size(80, 30);
		this.OKBtn.TabIndex = 3;
		this.OKBtn.TabStop = false;
		this.OKBtn.Text = "OK";
		this.OKBtn.UseVisualStyleBackColor = true;
		this.OKBtn.Click += new System.EventHandler(OKBtn_Click);
// 
// titleLbl
// 
		this.titleLbl.SetBlinking(false);
		this.titleLbl.Font = new System.Drawing.Font("Arial", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		this.titleLbl.ForeColor = System.Drawing.Color.Yellow;
		this.titleLbl.Location = new System.Drawing.Point(10, 10);
		this.titleLbl.Name = StringTable.Get(-445524211);
		this.titleLbl.Size = new System.Drawing.Size(280, 23);
		this.titleLbl.TabIndex = 0;
		this.titleLbl.Text = StringTable.Get(-445524194);
		this.titleLbl.TextAlign = System.Drawing.ContentAlignment.TopCenter;
// 
// MessageDialog
// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.BackColor = System.Drawing.Color.SteelBlue;
		this.ClientSize = new System.Drawing.Size(300, 160);
		this.ControlBox = false;
		this.Controls.Add(this.OKBtn);
		this.Controls.Add(this.CancelBtn);
		this.Controls.Add(this.messageLbl);
		this.Controls.Add(this.titleLbl);
		this.Font = new System.Drawing.Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Name = "PopUp";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "LanraNex RetailPlus";
		this.ResumeLayout(false);
	}
	
	void CancelBtn_Click(object sender, System.EventArgs e)
	{
		this.DialogResult=DialogResult.Cancel;
	}
	void OKBtn_Click(object sender, System.EventArgs e)
	{
		this.DialogResult=DialogResult.OK;		}

}
