using System;
using System.Windows.Forms;

/// <summary>
/// A borderless dialog with a caption and a text box limited to 16 characters. Callers read the
/// entry through GetInput after it closes.
/// </summary>
internal sealed class PromptForm : Form
{
	private System.ComponentModel.IContainer components;
	private TimedLabel promptCaption;
	private System.Windows.Forms.Label errorPrompt;
	private System.Windows.Forms.TextBox errorText;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Button buttonSave;

	public PromptForm() : base()
	{
		this.SuspendLayout();

		this.InitializeComponent();
		FormStyler.CenterForm(this);

		this.ResumeLayout(false);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
			components.Dispose();
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PromptForm));
		this.errorPrompt = new System.Windows.Forms.Label();
		this.errorText = new System.Windows.Forms.TextBox();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.buttonSave = new System.Windows.Forms.Button();
		this.promptCaption = new TimedLabel();
		this.SuspendLayout();

		this.errorPrompt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.errorPrompt.ForeColor = System.Drawing.Color.Gold;
		this.errorPrompt.Location = new System.Drawing.Point(8, 50);
		this.errorPrompt.Name = "errorPrompt";
		this.errorPrompt.Size = new System.Drawing.Size(285, 16);
		this.errorPrompt.TabIndex = 1;
		this.errorPrompt.Text = "Reason for Error:";
		this.errorPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

		this.errorText.BackColor = System.Drawing.Color.White;
		this.errorText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.errorText.Location = new System.Drawing.Point(60, 80);
		this.errorText.MaxLength = 16;
		this.errorText.Name = "errorText";
		this.errorText.Size = new System.Drawing.Size(180, 23);
		this.errorText.TabIndex = 2;

		this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.buttonCancel.ForeColor = System.Drawing.Color.Red;
		this.buttonCancel.Location = new System.Drawing.Point(65, 130);
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.Size = new System.Drawing.Size(80, 30);
		this.buttonCancel.TabIndex = 3;
		this.buttonCancel.TabStop = false;
		this.buttonCancel.Text = "Cancel";
		this.buttonCancel.UseVisualStyleBackColor = true;
		this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);

		this.buttonSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.buttonSave.Location = new System.Drawing.Point(155, 130);
		this.buttonSave.Name = "buttonSave";
		this.buttonSave.Size = new System.Drawing.Size(80, 30);
		this.buttonSave.TabIndex = 4;
		this.buttonSave.TabStop = false;
		this.buttonSave.Text = "Save";
		this.buttonSave.UseVisualStyleBackColor = true;
		this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);

		this.promptCaption.SetBlinking(false);
		this.promptCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.promptCaption.ForeColor = System.Drawing.Color.Yellow;
		this.promptCaption.Location = new System.Drawing.Point(10, 10);
		this.promptCaption.Name = "promptCaption";
		this.promptCaption.Size = new System.Drawing.Size(280, 23);
		this.promptCaption.TabIndex = 0;
		this.promptCaption.Text = "Error To Be Echoed";
		this.promptCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.BackColor = System.Drawing.Color.SteelBlue;
		this.ClientSize = new System.Drawing.Size(300, 170);
		this.ControlBox = false;
		this.Controls.Add(this.buttonSave);
		this.Controls.Add(this.buttonCancel);
		this.Controls.Add(this.errorText);
		this.Controls.Add(this.errorPrompt);
		this.Controls.Add(this.promptCaption);
		this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Name = "ErrorInputBox";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Servipoint For Windows";

		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Returns the text box content whichever button closed the form.
	/// </summary>
	public string GetInput()
	{
		return this.errorText.Text;
	}
	public void SetInput(string text)
	{
		this.errorText.Text = text;
	}

	private void buttonCancel_Click(object sender, EventArgs e)
	{
		this.DialogResult = DialogResult.Cancel;
	}

	private void buttonSave_Click(object sender, EventArgs e)
	{
		this.DialogResult = DialogResult.OK;
	}
}
