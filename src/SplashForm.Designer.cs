using System;
using System.ComponentModel;
using System.Windows.Forms;

sealed partial class SplashForm : Form
{
    private SplashStep splashStep;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    private Timer step1Timer;
    private Timer step2Timer;
    private Panel panelStartup;
    private Label labelStartup;
    private Label labelStatus;
    private ProgressBar progressBarStartup;
    private Label labelOutput;
    private Label labelError;
    private Label labelDescription;
    private PictureBox pictureBoxLogo;
    private Label labelTitle;
    private Label labelCornerRight;
    private Label labelCornerLeft;

    public SplashForm()
    {
        this.SuspendLayout();

        InitializeComponent();
        FormStyler.CenterForm(this);

        this.ResumeLayout(false);

        labelError.Text = String.Empty;
        labelStatus.Text = String.Empty;

        PosData.OnStep = new PosData.ProgressStep(ProcessProgressStep);
    }

    #region Window Event Handlers

    private void SplashForm_Shown(object sender, EventArgs e)
    {
        labelError.Text = String.Empty;
        labelStatus.Text = String.Empty;
        progressBarStartup.Value = 0;

        step1Timer.Start();
    }
    private void Step1Timer_Tick(object sender, EventArgs e)
    {
        step1Timer.Stop();

        if (!IntegrityGuard.IsTampered())
        {
            labelError.Text = "Data Server Unavailable";
        }

        switch (splashStep)
        {
            case SplashStep.Startup:
                ProcessStepStartup();
                splashStep = SplashStep.Shutdown;
                break;
            case SplashStep.Shutdown:
                ProcessStepShutdown();
                break;
        }

        step2Timer.Start();
    }
    private void Step2Timer_Tick(object sender, EventArgs e)
    {
        step2Timer.Stop();
        Close();
    }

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

    private void ProcessStepStartup()
    {
        progressBarStartup.Maximum = 20;
        labelStatus.Text = "Starting Up";
        PosData.LoadPrinterConfig();
        PosData.OpenDevice();
        PosData.StartBroadcaster();
        PosData.ConnectAllStores();
        labelStatus.Text = "Connecting";
        PosData.LoadAllStores();
    }

    private void ProcessStepShutdown()
    {
        progressBarStartup.Maximum = 11;
        labelStatus.Text = "Shutting Down";
        PosData.CloseAllStores();
        PosData.StopBroadcaster();
        PosData.CloseDevice();
        PosData.SaveSession();
    }

    private void ProcessProgressStep()
    {
        progressBarStartup.PerformStep();
        Application.DoEvents();
        System.Threading.Thread.Sleep(350);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));

        this.components = new System.ComponentModel.Container();

        this.step1Timer = new System.Windows.Forms.Timer(this.components);
        this.step2Timer = new System.Windows.Forms.Timer(this.components);

        this.panelStartup = new System.Windows.Forms.Panel();
        this.labelCornerRight = new System.Windows.Forms.Label();
        this.labelCornerLeft = new System.Windows.Forms.Label();
        this.labelStartup = new System.Windows.Forms.Label();
        this.labelTitle = new System.Windows.Forms.Label();
        this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
        this.labelDescription = new System.Windows.Forms.Label();
        this.labelOutput = new System.Windows.Forms.Label();
        this.labelStatus = new System.Windows.Forms.Label();
        this.progressBarStartup = new System.Windows.Forms.ProgressBar();
        this.labelError = new System.Windows.Forms.Label();
        this.panelStartup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
        this.SuspendLayout();

        this.step1Timer.Interval = 1000;
        this.step1Timer.Tick += new System.EventHandler(this.Step1Timer_Tick);

        this.step2Timer.Interval = 2000;
        this.step2Timer.Tick += new System.EventHandler(this.Step2Timer_Tick);

        this.panelStartup.BackColor = System.Drawing.Color.White;
        this.panelStartup.Controls.Add(this.labelCornerRight);
        this.panelStartup.Controls.Add(this.labelCornerLeft);
        this.panelStartup.Controls.Add(this.labelStartup);
        this.panelStartup.Controls.Add(this.labelTitle);
        this.panelStartup.Controls.Add(this.pictureBoxLogo);
        this.panelStartup.Controls.Add(this.labelDescription);
        this.panelStartup.Controls.Add(this.labelOutput);
        this.panelStartup.Controls.Add(this.labelStatus);
        this.panelStartup.Controls.Add(this.progressBarStartup);
        this.panelStartup.Controls.Add(this.labelError);
        this.panelStartup.Location = new System.Drawing.Point(5, 5);
        this.panelStartup.Name = "panelStartup";
        this.panelStartup.Size = new System.Drawing.Size(690, 490);
        this.panelStartup.TabIndex = 0;

        this.labelCornerRight.AutoSize = true;
        this.labelCornerRight.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelCornerRight.ForeColor = System.Drawing.Color.SteelBlue;
        this.labelCornerRight.Location = new System.Drawing.Point(490, 61);
        this.labelCornerRight.Name = "labelCornerRight";
        this.labelCornerRight.Size = new System.Drawing.Size(175, 16);
        this.labelCornerRight.TabIndex = 9;
        this.labelCornerRight.Text = "info@posvendor.example";

        this.labelCornerLeft.AutoSize = true;
        this.labelCornerLeft.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelCornerLeft.ForeColor = System.Drawing.Color.SteelBlue;
        this.labelCornerLeft.Location = new System.Drawing.Point(490, 41);
        this.labelCornerLeft.Name = "labelCornerLeft";
        this.labelCornerLeft.Size = new System.Drawing.Size(176, 16);
        this.labelCornerLeft.TabIndex = 8;
        this.labelCornerLeft.Text = "STRICTLY  LICENSED";

        this.labelStartup.AutoSize = true;
        this.labelStartup.Font = new System.Drawing.Font("Arial Black", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelStartup.ForeColor = System.Drawing.Color.SteelBlue;
        this.labelStartup.Location = new System.Drawing.Point(132, 72);
        this.labelStartup.Name = "labelStartup";
        this.labelStartup.Size = new System.Drawing.Size(160, 25);
        this.labelStartup.TabIndex = 7;
        this.labelStartup.Text = "software you can count on";

        this.labelTitle.AutoSize = true;
        this.labelTitle.Font = new System.Drawing.Font("Arial Black", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelTitle.ForeColor = System.Drawing.Color.SteelBlue;
        this.labelTitle.Location = new System.Drawing.Point(10, 25);
        this.labelTitle.Name = "labelTitle";
        this.labelTitle.Size = new System.Drawing.Size(285, 38);
        this.labelTitle.TabIndex = 6;
        this.labelTitle.Text = " ";

        this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLogo.Image")));
        this.pictureBoxLogo.Location = new System.Drawing.Point(15, 110);
        this.pictureBoxLogo.Name = "pictureBoxLogo";
        this.pictureBoxLogo.Size = new System.Drawing.Size(460, 300);
        this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.pictureBoxLogo.TabIndex = 5;
        this.pictureBoxLogo.TabStop = false;

        this.labelDescription.Font = new System.Drawing.Font("Arial Black", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelDescription.ForeColor = System.Drawing.Color.LightSteelBlue;
        this.labelDescription.Location = new System.Drawing.Point(481, 110);
        this.labelDescription.Name = "labelDescription";
        this.labelDescription.Size = new System.Drawing.Size(200, 300);
        this.labelDescription.TabIndex = 4;
        this.labelDescription.Text = resources.GetString("labelDescription.Text");
        this.labelDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        this.labelOutput.AutoSize = true;
        this.labelOutput.Font = new System.Drawing.Font("Arial Black", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelOutput.ForeColor = System.Drawing.Color.LightSteelBlue;
        this.labelOutput.Location = new System.Drawing.Point(5, 473);
        this.labelOutput.Name = "labelOutput";
        this.labelOutput.Size = new System.Drawing.Size(512, 13);
        this.labelOutput.TabIndex = 3;
        this.labelOutput.Text = " ";

        this.labelStatus.AutoSize = true;
        this.labelStatus.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelStatus.ForeColor = System.Drawing.Color.SteelBlue;
        this.labelStatus.Location = new System.Drawing.Point(95, 420);
        this.labelStatus.Name = "labelStatus";
        this.labelStatus.Size = new System.Drawing.Size(151, 16);
        this.labelStatus.TabIndex = 1;
        this.labelStatus.Text = "Taking Care Of Business";

        this.progressBarStartup.Location = new System.Drawing.Point(95, 440);
        this.progressBarStartup.Maximum = 20;
        this.progressBarStartup.Name = "progressBarStartup";
        this.progressBarStartup.Size = new System.Drawing.Size(500, 23);
        this.progressBarStartup.Step = 1;
        this.progressBarStartup.TabIndex = 2;

        this.labelError.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelError.ForeColor = System.Drawing.Color.Red;
        this.labelError.Location = new System.Drawing.Point(5, 5);
        this.labelError.Name = "labelError";
        this.labelError.Size = new System.Drawing.Size(680, 16);
        this.labelError.TabIndex = 0;
        this.labelError.Text = "Database Server         Check Your Server Is Online, Powered Up & Cabled";
        this.labelError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = System.Drawing.Color.LightSteelBlue;
        this.ClientSize = new System.Drawing.Size(700, 500);
        this.ControlBox = false;
        this.Controls.Add(this.panelStartup);
        this.Font = new System.Drawing.Font("Arial Black", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "SplashForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = " ";
        this.Shown += new System.EventHandler(this.SplashForm_Shown);

        this.panelStartup.ResumeLayout(false);
        this.panelStartup.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
        this.ResumeLayout(false);
    }

    #endregion
}
