/*
 * A modal dialog for typing a shipper account. The constructor builds the controls, puts in the
 * French texts when that language is set, and registers the account box with a Keypop. Key presses
 * in that box are filtered, and OK closes the dialog with DialogResult.OK.
 */
namespace Zensania
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Asks the shipper account of a package whose number does not carry one. The caller fills
	/// lblFor and txtAccount and reads txtAccount after the dialog closes.
	/// </summary>
	public class frmAccount : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblShipper;
		public System.Windows.Forms.Label lblFor;
		private System.Windows.Forms.Label lblAccount;
		public System.Windows.Forms.TextBox txtAccount;
		private System.Windows.Forms.Button btnOk;

		private Keypop keybd;

		public frmAccount()
		{
			InitializeComponent();
			// This runs after InitializeComponent, because the labels must already exist before
			// their texts can be replaced.
			Global.LangTrans [] Details = {
											  new Global.LangTrans( this, "COMPTE"),
											  new Global.LangTrans( lblShipper, "COMPTE EXPEDITEUR"),
											  new Global.LangTrans( lblAccount, "COMPTE:")
										  };
			Global.TransDialog(Details);
			keybd = new Keypop();
			keybd.Add(txtAccount, Global.GetLang("ACCOUNT", "COMPTE"));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblShipper = new System.Windows.Forms.Label();
			this.lblFor = new System.Windows.Forms.Label();
			this.lblAccount = new System.Windows.Forms.Label();
			this.txtAccount = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblShipper
			// 
			this.lblShipper.Location = new System.Drawing.Point(8, 8);
			this.lblShipper.Name = "lblShipper";
			this.lblShipper.Size = new System.Drawing.Size(168, 20);
			this.lblShipper.Text = "SHIPPER ACCOUNT";
			// 
			// lblFor
			// 
			this.lblFor.Location = new System.Drawing.Point(8, 36);
			this.lblFor.Name = "lblFor";
			this.lblFor.Size = new System.Drawing.Size(224, 20);
			this.lblFor.Text = "for";
			// 
			// lblAccount
			// 
			this.lblAccount.Location = new System.Drawing.Point(4, 76);
			this.lblAccount.Name = "lblAccount";
			this.lblAccount.Size = new System.Drawing.Size(132, 20);
			this.lblAccount.Text = "ACCOUNT:";
			// 
			// txtAccount
			// 
			this.txtAccount.Location = new System.Drawing.Point(144, 76);
			this.txtAccount.MaxLength = 6;
			this.txtAccount.Name = "txtAccount";
			this.txtAccount.Size = new System.Drawing.Size(88, 21);
			this.txtAccount.TabIndex = 3;
			this.txtAccount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAccount_KeyPress);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(152, 120);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 24);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "OK";
			// 
			// frmAccount
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtAccount);
			this.Controls.Add(this.lblAccount);
			this.Controls.Add(this.lblFor);
			this.Controls.Add(this.lblShipper);
			this.MinimizeBox = false;
			this.Name = "frmAccount";
			this.Text = "Account";
			this.ResumeLayout(false);
		}
		#endregion

		private void txtAccount_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Letters, digits, spaces and control keys pass, and the designer's MaxLength of 6
			// caps the entry.
			Global.AlphaNumOnly(e);
		}
	}
}
