using System;
using System.Windows.Forms;

namespace Zensania
{
  public partial class frmDriver
  {
    protected override void Dispose( bool disposing ) {
      if( disposing && components != null )
        components.Dispose();
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      btnOK = new System.Windows.Forms.Button();
      btnCancel = new System.Windows.Forms.Button();
      mainMenu1 = new System.Windows.Forms.MainMenu();
      tabControl = new System.Windows.Forms.TabControl();
      tabSettings = new System.Windows.Forms.TabPage();
      txtCountry = new System.Windows.Forms.TextBox();
      lblCountry = new System.Windows.Forms.Label();
      cboLanguage = new System.Windows.Forms.ComboBox();
      lblLanguage = new System.Windows.Forms.Label();
      lblCurrency = new System.Windows.Forms.Label();
      txtCurrency = new System.Windows.Forms.TextBox();
      txtLoopId = new System.Windows.Forms.TextBox();
      lblLoopId = new System.Windows.Forms.Label();
      txtContract = new System.Windows.Forms.TextBox();
      lblContract = new System.Windows.Forms.Label();
      chkProvRequired = new System.Windows.Forms.CheckBox();
      cboPostal = new System.Windows.Forms.ComboBox();
      lblRegion = new System.Windows.Forms.Label();
      tabComms = new System.Windows.Forms.TabPage();
      lblVersion = new System.Windows.Forms.Label();
      txtRetention = new System.Windows.Forms.TextBox();
      lblRetention = new System.Windows.Forms.Label();
      txtEODURL = new System.Windows.Forms.TextBox();
      lblEODURL = new System.Windows.Forms.Label();
      cboConnection = new System.Windows.Forms.ComboBox();
      lblConnection = new System.Windows.Forms.Label();
      btnUnlock = new System.Windows.Forms.Button();
      lblGPRS = new System.Windows.Forms.Label();
      chkGPRS = new System.Windows.Forms.CheckBox();
      tabControl.SuspendLayout();
      tabSettings.SuspendLayout();
      tabComms.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnOK
      // 
      btnOK.Location = new System.Drawing.Point(74, 241);
      btnOK.Name = "btnOK";
      btnOK.Size = new System.Drawing.Size(76, 24);
      btnOK.TabIndex = 50;
      btnOK.Text = "&Ok";
      btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      btnCancel.Location = new System.Drawing.Point(156, 241);
      btnCancel.Name = "btnCancel";
      btnCancel.Size = new System.Drawing.Size(76, 24);
      btnCancel.TabIndex = 52;
      btnCancel.Text = "&Cancel";
      // 
      // tabControl
      // 
      tabControl.Controls.Add(tabSettings);
      tabControl.Controls.Add(tabComms);
      tabControl.Location = new System.Drawing.Point(0, 0);
      tabControl.Name = "tabControl";
      tabControl.SelectedIndex = 0;
      tabControl.Size = new System.Drawing.Size(240, 235);
      tabControl.TabIndex = 53;
      // 
      // tabSettings
      // 
      tabSettings.Controls.Add(txtCountry);
      tabSettings.Controls.Add(lblCountry);
      tabSettings.Controls.Add(cboLanguage);
      tabSettings.Controls.Add(lblLanguage);
      tabSettings.Controls.Add(lblCurrency);
      tabSettings.Controls.Add(txtCurrency);
      tabSettings.Controls.Add(txtLoopId);
      tabSettings.Controls.Add(lblLoopId);
      tabSettings.Controls.Add(txtContract);
      tabSettings.Controls.Add(lblContract);
      tabSettings.Controls.Add(chkProvRequired);
      tabSettings.Controls.Add(cboPostal);
      tabSettings.Controls.Add(lblRegion);
      tabSettings.Location = new System.Drawing.Point(0, 0);
      tabSettings.Name = "tabSettings";
      tabSettings.Size = new System.Drawing.Size(240, 212);
      tabSettings.Text = "Settings";
      // 
      // txtCountry
      // 
      txtCountry.Enabled = false;
      txtCountry.Location = new System.Drawing.Point(88, 61);
      txtCountry.MaxLength = 2;
      txtCountry.Name = "txtCountry";
      txtCountry.Size = new System.Drawing.Size(44, 21);
      txtCountry.TabIndex = 10;
      txtCountry.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtContract_KeyPress);
      // 
      // lblCountry
      // 
      lblCountry.Location = new System.Drawing.Point(8, 61);
      lblCountry.Name = "lblCountry";
      lblCountry.Size = new System.Drawing.Size(72, 20);
      lblCountry.Text = "COUNTRY";
      // 
      // cboLanguage
      // 
      cboLanguage.Enabled = false;
      cboLanguage.Location = new System.Drawing.Point(88, 169);
      cboLanguage.Name = "cboLanguage";
      cboLanguage.Size = new System.Drawing.Size(144, 22);
      cboLanguage.TabIndex = 30;
      // 
      // lblLanguage
      // 
      lblLanguage.Location = new System.Drawing.Point(8, 171);
      lblLanguage.Name = "lblLanguage";
      lblLanguage.Size = new System.Drawing.Size(68, 20);
      lblLanguage.Text = "LANGUAGE";
      // 
      // lblCurrency
      // 
      lblCurrency.Location = new System.Drawing.Point(7, 88);
      lblCurrency.Name = "lblCurrency";
      lblCurrency.Size = new System.Drawing.Size(72, 20);
      lblCurrency.Text = "CURRENCY";
      // 
      // txtCurrency
      // 
      txtCurrency.Enabled = false;
      txtCurrency.Location = new System.Drawing.Point(88, 88);
      txtCurrency.MaxLength = 3;
      txtCurrency.Name = "txtCurrency";
      txtCurrency.Size = new System.Drawing.Size(44, 21);
      txtCurrency.TabIndex = 15;
      txtCurrency.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtContract_KeyPress);
      // 
      // txtLoopId
      // 
      txtLoopId.Location = new System.Drawing.Point(88, 34);
      txtLoopId.MaxLength = 3;
      txtLoopId.Name = "txtLoopId";
      txtLoopId.Size = new System.Drawing.Size(44, 21);
      txtLoopId.TabIndex = 5;
      txtLoopId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtContract_KeyPress);
      // 
      // lblLoopId
      // 
      lblLoopId.Location = new System.Drawing.Point(7, 34);
      lblLoopId.Name = "lblLoopId";
      lblLoopId.Size = new System.Drawing.Size(72, 20);
      lblLoopId.Text = "LOOP ID";
      // 
      // txtContract
      // 
      txtContract.Enabled = false;
      txtContract.Location = new System.Drawing.Point(88, 7);
      txtContract.MaxLength = 7;
      txtContract.Name = "txtContract";
      txtContract.Size = new System.Drawing.Size(108, 21);
      txtContract.TabIndex = 1;
      txtContract.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtContract_KeyPress);
      // 
      // lblContract
      // 
      lblContract.Location = new System.Drawing.Point(8, 7);
      lblContract.Name = "lblContract";
      lblContract.Size = new System.Drawing.Size(72, 20);
      lblContract.Text = "LOCATION";
      // 
      // chkProvRequired
      // 
      chkProvRequired.Enabled = false;
      chkProvRequired.Location = new System.Drawing.Point(8, 143);
      chkProvRequired.Name = "chkProvRequired";
      chkProvRequired.Size = new System.Drawing.Size(224, 20);
      chkProvRequired.TabIndex = 25;
      chkProvRequired.Text = "Province/State Mandatory?";
      // 
      // cboPostal
      // 
      cboPostal.Enabled = false;
      cboPostal.Location = new System.Drawing.Point(88, 115);
      cboPostal.Name = "cboPostal";
      cboPostal.Size = new System.Drawing.Size(144, 22);
      cboPostal.TabIndex = 20;
      // 
      // lblRegion
      // 
      lblRegion.Location = new System.Drawing.Point(7, 115);
      lblRegion.Name = "lblRegion";
      lblRegion.Size = new System.Drawing.Size(68, 20);
      lblRegion.Text = "POSTAL";
      // 
      // tabComms
      // 
      tabComms.Controls.Add(chkGPRS);
      tabComms.Controls.Add(lblGPRS);
      tabComms.Controls.Add(lblVersion);
      tabComms.Controls.Add(txtRetention);
      tabComms.Controls.Add(lblRetention);
      tabComms.Controls.Add(txtEODURL);
      tabComms.Controls.Add(lblEODURL);
      tabComms.Controls.Add(cboConnection);
      tabComms.Controls.Add(lblConnection);
      tabComms.Location = new System.Drawing.Point(0, 0);
      tabComms.Name = "tabComms";
      tabComms.Size = new System.Drawing.Size(240, 212);
      tabComms.Text = "Comms";
      // 
      // lblVersion
      // 
      lblVersion.Location = new System.Drawing.Point(7, 178);
      lblVersion.Name = "lblVersion";
      lblVersion.Size = new System.Drawing.Size(224, 20);
      // 
      // txtRetention
      // 
      txtRetention.Enabled = false;
      txtRetention.Location = new System.Drawing.Point(88, 108);
      txtRetention.MaxLength = 3;
      txtRetention.Name = "txtRetention";
      txtRetention.Size = new System.Drawing.Size(44, 21);
      txtRetention.TabIndex = 50;
      // 
      // lblRetention
      // 
      lblRetention.Location = new System.Drawing.Point(8, 108);
      lblRetention.Name = "lblRetention";
      lblRetention.Size = new System.Drawing.Size(72, 20);
      lblRetention.Text = "RETENTION";
      // 
      // txtEODURL
      // 
      txtEODURL.Enabled = false;
      txtEODURL.Location = new System.Drawing.Point(8, 50);
      txtEODURL.MaxLength = 80;
      txtEODURL.Name = "txtEODURL";
      txtEODURL.Size = new System.Drawing.Size(224, 21);
      txtEODURL.TabIndex = 35;
      // 
      // lblEODURL
      // 
      lblEODURL.Location = new System.Drawing.Point(8, 29);
      lblEODURL.Name = "lblEODURL";
      lblEODURL.Size = new System.Drawing.Size(68, 20);
      lblEODURL.Text = "EOD URL";
      // 
      // cboConnection
      // 
      cboConnection.Enabled = false;
      cboConnection.Location = new System.Drawing.Point(88, 4);
      cboConnection.Name = "cboConnection";
      cboConnection.Size = new System.Drawing.Size(144, 22);
      cboConnection.TabIndex = 30;
      cboConnection.Visible = false;
      // 
      // lblConnection
      // 
      lblConnection.Location = new System.Drawing.Point(8, 4);
      lblConnection.Name = "lblConnection";
      lblConnection.Size = new System.Drawing.Size(80, 20);
      lblConnection.Text = "CONNECTION";
      lblConnection.Visible = false;
      // 
      // btnUnlock
      // 
      btnUnlock.Location = new System.Drawing.Point(3, 241);
      btnUnlock.Name = "btnUnlock";
      btnUnlock.Size = new System.Drawing.Size(62, 20);
      btnUnlock.TabIndex = 58;
      btnUnlock.Text = "Unlock";
      btnUnlock.Click += new System.EventHandler(this.btnUnlock_Click);
      // 
      // lblGPRS
      // 
      lblGPRS.Location = new System.Drawing.Point(8, 142);
      lblGPRS.Name = "lblGPRS";
      lblGPRS.Size = new System.Drawing.Size(64, 20);
      lblGPRS.Text = "GPRS";
      // 
      // chkGPRS
      // 
      chkGPRS.Enabled = false;
      chkGPRS.Location = new System.Drawing.Point(88, 142);
      chkGPRS.Name = "chkGPRS";
      chkGPRS.Size = new System.Drawing.Size(24, 20);
      chkGPRS.TabIndex = 52;
      // 
      // frmDriver
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(240, 268);
      this.ControlBox = false;
      this.Controls.Add(btnUnlock);
      this.Controls.Add(tabControl);
      this.Controls.Add(btnCancel);
      this.Controls.Add(btnOK);
      this.Menu = this.mainMenu1;
      this.MinimizeBox = false;
      this.Name = "frmDriver";
      this.Text = "Configuration";
      this.Load += new System.EventHandler(this.frmDriver_Load);
      tabControl.ResumeLayout(false);
      tabSettings.ResumeLayout(false);
      tabComms.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
