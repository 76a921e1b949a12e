using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Dialog offering Server, Client, Admin, Install, Upgrade or Cancel; read the pick with GetResult after it closes.
/// </summary>
sealed class ChoiceDialog : Form
{
    /// <summary>
    /// Update is the value set by the Admin button.
    /// </summary>
    public enum ChoiceResult {
        /// <summary>
        /// The numeric values are explicit, so callers may depend on them; keep them stable.
        /// </summary>
        Cancel = 0, Server = 1, Client = 2, Update = 3, Install = 4, Upgrade = 5 };

    // private member variables.
    private ChoiceResult choice;
    private IContainer components;
    private Button btnAdmin;
    private TimedLabel lblTitle;
    private Button btnInstall;
    private Button btnCancel;
    private Button btnClient;
    private Button btnServer;
    private Button btnUpgrade;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ChoiceDialog()
    {
        // The centring call runs inside the suspended layout, after the controls exist.
        this.SuspendLayout();
        this.InitializeComponent();

        // Center to the screen.
        FormStyler.CenterForm(this);
        this.ResumeLayout(false);

        // Determine if its a master renew (upgrade) system.
        if (PosData.GetCurrentSession().ReNewSystem)
        {
            // Upgrade starts disabled in InitializeComponent and is enabled only for a renew
            // system.
            this.btnUpgrade.Enabled = true;
        }
    }

    /// <summary>
    /// Retrieve the choice of connection (ie. server, client, cancel etc..)
    /// </summary>
    /// <returns></returns>
    public ChoiceResult GetResult()
    {
        return this.choice;
    }

    /// <summary>
    /// Event called when the Server button has been clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnServerClick(object sender, EventArgs e)
    {
        this.choice = ChoiceResult.Server;
        // Setting DialogResult closes a modal dialog; choice is set first so GetResult is valid
        // afterwards.
        this.DialogResult = DialogResult.OK;
    } // OnServerClick.


    /// <summary>
    /// Event called when the Client button has been clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnClientClick(object sender, EventArgs e)
    {
        this.choice = ChoiceResult.Client;
        this.DialogResult = DialogResult.OK;
    } // OnClientClick.


    /// <summary>
    /// Event called when the Admin button has been clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnAdminClick(object sender, EventArgs e)
    {
        this.choice = ChoiceResult.Update;
        this.DialogResult = DialogResult.OK;
    } // OnAdminClick.

    /// <summary>
    /// Event called when the Install button has been clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnInstallClick(object sender, EventArgs e)
    {
        this.choice = ChoiceResult.Install;
        this.DialogResult = DialogResult.OK;
    } // OnInstallClick.

    /// <summary>
    /// Event called when the Upgrade button has been clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnUpgradeClick(object sender, EventArgs e)
    {
        this.choice = ChoiceResult.Upgrade;
        this.DialogResult = DialogResult.OK;
    } // OnUpgradeClick.


    /// <summary>
    /// Event called when the Cancel button has been clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCancelClick(object sender, EventArgs e)
    {
        this.choice = ChoiceResult.Cancel;
        // Only Cancel returns DialogResult.Cancel; every other choice returns OK.
        this.DialogResult = DialogResult.Cancel;
    } // OnCancelClick.

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // components may be null when no designer components were added.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    } // Dispose.

    /// <summary>
    /// Builds the dialog's controls.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ChoiceDialog));
        this.btnAdmin = new Button();
        this.lblTitle = new TimedLabel();
        this.btnInstall = new Button();
        this.btnCancel = new Button();
        this.btnClient = new Button();
        this.btnServer = new Button();
        this.btnUpgrade = new Button();
        this.SuspendLayout();
        //
        // btnAdmin
        //
        this.btnAdmin.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.btnAdmin.ForeColor = Color.Navy;
        this.btnAdmin.Location = new Point(10, 120);
        this.btnAdmin.Name = "btnAdmin";
        this.btnAdmin.Size = new Size(180, 30);
        this.btnAdmin.TabIndex = 3;
        this.btnAdmin.TabStop = false;
        this.btnAdmin.Text = "Admin";
        this.btnAdmin.UseVisualStyleBackColor = true;
        this.btnAdmin.Click += new EventHandler(this.OnAdminClick);
        //
        // lblTitle
        //
        this.lblTitle.SetBlinking(false);
        this.lblTitle.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.lblTitle.ForeColor = Color.Yellow;
        this.lblTitle.Location = new Point(10, 10);
        this.lblTitle.Name = "lblTitle";
        this.lblTitle.Size = new Size(180, 25);
        this.lblTitle.TabIndex = 0;
        this.lblTitle.Text = "Select Mode";
        this.lblTitle.TextAlign = ContentAlignment.TopCenter;
        //
        // btnInstall
        //
        this.btnInstall.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.btnInstall.ForeColor = Color.Navy;
        this.btnInstall.Location = new Point(10, 160);
        this.btnInstall.Name = "btnInstall";
        this.btnInstall.Size = new Size(180, 30);
        this.btnInstall.TabIndex = 4;
        this.btnInstall.TabStop = false;
        this.btnInstall.Text = "Install";
        this.btnInstall.UseVisualStyleBackColor = true;
        this.btnInstall.Click += new EventHandler(this.OnInstallClick);
        //
        // btnCancel
        //
        this.btnCancel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.btnCancel.ForeColor = Color.Red;
        this.btnCancel.Location = new Point(8, 240);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new Size(180, 30);
        this.btnCancel.TabIndex = 6;
        this.btnCancel.TabStop = false;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new EventHandler(this.OnCancelClick);
        //
        // btnClient
        //
        this.btnClient.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.btnClient.ForeColor = Color.Navy;
        this.btnClient.Location = new Point(10, 80);
        this.btnClient.Name = "btnClient";
        this.btnClient.Size = new Size(180, 30);
        this.btnClient.TabIndex = 2;
        this.btnClient.TabStop = false;
        this.btnClient.Text = "Client";
        this.btnClient.UseVisualStyleBackColor = true;
        this.btnClient.Click += new EventHandler(this.OnClientClick);
        //
        // btnServer
        //
        this.btnServer.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.btnServer.ForeColor = Color.Navy;
        this.btnServer.Location = new Point(10, 40);
        this.btnServer.Name = "btnServer";
        this.btnServer.Size = new Size(180, 30);
        this.btnServer.TabIndex = 1;
        this.btnServer.TabStop = false;
        this.btnServer.Text = "Server";
        this.btnServer.UseVisualStyleBackColor = true;
        this.btnServer.Click += new EventHandler(this.OnServerClick);
        //
        // btnUpgrade
        //
        this.btnUpgrade.Enabled = false;
        this.btnUpgrade.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.btnUpgrade.ForeColor = Color.Olive;
        this.btnUpgrade.Location = new Point(10, 200);
        this.btnUpgrade.Name = "btnUpgrade";
        this.btnUpgrade.Size = new Size(180, 30);
        this.btnUpgrade.TabIndex = 5;
        this.btnUpgrade.TabStop = false;
        this.btnUpgrade.Text = "Upgrade";
        this.btnUpgrade.UseVisualStyleBackColor = true;
        this.btnUpgrade.Click += new EventHandler(this.OnUpgradeClick);
        //
        // ChoiceDialog
        //
        this.AutoScaleMode = AutoScaleMode.None;
        this.BackColor = Color.SteelBlue;
        this.ClientSize = new Size(200, 280);
        this.ControlBox = false;
        this.Controls.Add(this.btnUpgrade);
        this.Controls.Add(this.btnServer);
        this.Controls.Add(this.btnClient);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.btnInstall);
        this.Controls.Add(this.lblTitle);
        this.Controls.Add(this.btnAdmin);
        this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.FormBorderStyle = FormBorderStyle.None;
        this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
        this.Name = "ChoiceDialog";
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "Select Mode";
        this.ResumeLayout(false);
    }
}
