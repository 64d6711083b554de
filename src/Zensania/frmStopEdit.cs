/*
 * Dialog for editing a package at a stop. It records the amount collected, whether it was paid in
 * cash or by cheque, and a remark. The caller sets the public track-number and amount-due labels
 * and the cash and cheque flags before showing it. After a Yes result, the caller reads back
 * txtCollected, txtRemarks, cash and cheque. The constructor translates the captions through
 * Global.TransDialog and attaches the pop-up keyboard to both text boxes. Done checks the input
 * first, and Cancel closes the dialog with a Cancel result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zensania
{
	public class frmStopEdit : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblStop;
		private System.Windows.Forms.Label lblAmtDue;
		private System.Windows.Forms.Label lblCollected;
		private System.Windows.Forms.CheckBox chkCash;
		private System.Windows.Forms.CheckBox chkCheque;
		private System.Windows.Forms.Label lblRemarks;

		private System.Windows.Forms.Button btnDone;
		public  System.Windows.Forms.Label lblTrackNo;
		public  System.Windows.Forms.Label lblDue;
		public  System.Windows.Forms.TextBox txtCollected;
		public  System.Windows.Forms.TextBox txtRemarks;

		private Keypop keybd;
		/// <summary>
		/// These flags are set by the caller before the dialog is shown, copied into the check
		/// boxes on Load, and written back by Done.
		/// </summary>
		public	bool cheque;
		public	bool cash;

		private System.Windows.Forms.Button btnCancel;
		// -----------------------------------------------------
		public frmStopEdit()
		{
			InitializeComponent();
			Global.LangTrans [] trans = 
				{
					new Global.LangTrans( btnDone, "COMP" ),
					new Global.LangTrans( this, "@ STOP COLIS" ),
					new Global.LangTrans( lblStop, "@ STOP COLIS" ),
					new Global.LangTrans( lblAmtDue, "MONTANT:" ),
					new Global.LangTrans( lblCollected, "PERCU:" ),
					new Global.LangTrans( lblRemarks, "REMARQUES")
				};
			Global.TransDialog( trans );

			keybd = new Keypop();
			keybd.Add( txtRemarks, "REMARKS" );
			keybd.Add( txtCollected, "AMOUNT COLLECTED" );
		}
		// -----------------------------------------------------
		private void frmStopEdit_Load(object sender, System.EventArgs e)
		{
			chkCheque.Checked = cheque;	
			chkCash.Checked = cash;
		}
		// -----------------------------------------------------
		private void btnDone_Click(object sender, System.EventArgs e)
		{
			double amount = 0.0;
			try 
			{ 
				amount = Convert.ToDouble( txtCollected.Text ); 
			}
			catch
			{
				if( txtCollected.Text.Trim().Length == 0 )
					amount = 0.0;
				else
					amount = -1;
			}
			// Text that fails to parse is treated as 0 if blank and as -1 otherwise, so "" becomes
			// 0, "abc" is rejected, and "12.50" gives 12.5; any value outside 0 up to but not
			// including 1,000,000 is refused.
			if( amount < 0 || amount >= 1000000 )
			{
				MessageBox.Show( Global.GetLang( "Invalid Collection Amount", "Montant Invalide" ),
				"", MessageBoxButtons.OK,
				MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return;
			}
			cheque = chkCheque.Checked;
			cash = chkCash.Checked;

			// A zero collection is always recorded as cash, whatever boxes are checked.
			if( amount == 0.0 )
			{
				cash = true;
				cheque = false;
			}
			if( ! cheque && ! cash && amount > 0.0 )
			{
				MessageBox.Show( "Please select one of cash or cheque" );
				return;
			}
			// Setting DialogResult closes a dialog opened with ShowDialog and returns Yes to the
			// caller.
			this.DialogResult = DialogResult.Yes;
		}
		// -----------------------------------------------------
		private void chkCash_Click(object sender, System.EventArgs e)
		{
		}
		// -----------------------------------------------------
		private void chkCheque_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Checking one payment box clears the other, but both may be left unchecked; Done
			// rejects that only when the amount is above zero.
			if( chkCheque.Checked )
				chkCash.Checked = false;	
		}
		// -----------------------------------------------------
		private void chkCash_CheckStateChanged(object sender, System.EventArgs e)
		{
			if( chkCash.Checked )
				chkCheque.Checked = false;	
		}
		// -----------------------------------------------------
		private void txtRemarks_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Global.AlphaNumOnly( e );
		}
		// -----------------------------------------------------
		private void txtCollected_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Global.FloatOnly( e );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblStop = new System.Windows.Forms.Label();
			this.lblTrackNo = new System.Windows.Forms.Label();
			this.lblAmtDue = new System.Windows.Forms.Label();
			this.lblDue = new System.Windows.Forms.Label();
			this.lblCollected = new System.Windows.Forms.Label();
			this.txtCollected = new System.Windows.Forms.TextBox();
			this.chkCash = new System.Windows.Forms.CheckBox();
			this.chkCheque = new System.Windows.Forms.CheckBox();
			this.lblRemarks = new System.Windows.Forms.Label();
			this.txtRemarks = new System.Windows.Forms.TextBox();
			this.btnDone = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblStop
			// 
			this.lblStop.Location = new System.Drawing.Point(8, 4);
			this.lblStop.Name = "lblStop";
			this.lblStop.Size = new System.Drawing.Size(164, 20);
			this.lblStop.Text = "@STOP PACKAGE EDIT";
			// 
			// lblTrackNo
			// 
			this.lblTrackNo.Location = new System.Drawing.Point(20, 32);
			this.lblTrackNo.Name = "lblTrackNo";
			this.lblTrackNo.Size = new System.Drawing.Size(200, 20);
			this.lblTrackNo.Text = "1Z";
			// 
			// lblAmtDue
			// 
			this.lblAmtDue.Location = new System.Drawing.Point(4, 64);
			this.lblAmtDue.Name = "lblAmtDue";
			this.lblAmtDue.Size = new System.Drawing.Size(92, 20);
			this.lblAmtDue.Text = "AMOUNT DUE:";
			// 
			// lblDue
			// 
			this.lblDue.Location = new System.Drawing.Point(104, 64);
			this.lblDue.Name = "lblDue";
			this.lblDue.Size = new System.Drawing.Size(100, 20);
			this.lblDue.Text = "23.05";
			// 
			// lblCollected
			// 
			this.lblCollected.Location = new System.Drawing.Point(4, 92);
			this.lblCollected.Name = "lblCollected";
			this.lblCollected.Size = new System.Drawing.Size(92, 20);
			this.lblCollected.Text = "COLLECTED:";
			// 
			// txtCollected
			// 
			this.txtCollected.Location = new System.Drawing.Point(104, 92);
			this.txtCollected.Name = "txtCollected";
			this.txtCollected.Size = new System.Drawing.Size(100, 21);
			this.txtCollected.TabIndex = 5;
			this.txtCollected.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCollected_KeyPress);
			// 
			// chkCash
			// 
			this.chkCash.Location = new System.Drawing.Point(8, 124);
			this.chkCash.Name = "chkCash";
			this.chkCash.Size = new System.Drawing.Size(80, 20);
			this.chkCash.TabIndex = 6;
			this.chkCash.Text = "CASH";
			this.chkCash.CheckStateChanged += new System.EventHandler(this.chkCash_CheckStateChanged);
			this.chkCash.Click += new System.EventHandler(this.chkCash_Click);
			// 
			// chkCheque
			// 
			this.chkCheque.Location = new System.Drawing.Point(128, 124);
			this.chkCheque.Name = "chkCheque";
			this.chkCheque.Size = new System.Drawing.Size(96, 20);
			this.chkCheque.TabIndex = 7;
			this.chkCheque.Text = "CHEQUE";
			this.chkCheque.CheckStateChanged += new System.EventHandler(this.chkCheque_CheckStateChanged);
			// 
			// lblRemarks
			// 
			this.lblRemarks.Location = new System.Drawing.Point(8, 156);
			this.lblRemarks.Name = "lblRemarks";
			this.lblRemarks.Size = new System.Drawing.Size(100, 20);
			this.lblRemarks.Text = "REMARKS";
			// 
			// txtRemarks
			// 
			this.txtRemarks.Location = new System.Drawing.Point(8, 184);
			this.txtRemarks.MaxLength = 25;
			this.txtRemarks.Name = "txtRemarks";
			this.txtRemarks.Size = new System.Drawing.Size(196, 21);
			this.txtRemarks.TabIndex = 9;
			this.txtRemarks.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRemarks_KeyPress);
			// 
			// btnDone
			// 
			this.btnDone.Location = new System.Drawing.Point(152, 224);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(72, 20);
			this.btnDone.TabIndex = 10;
			this.btnDone.Text = "DONE";
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(64, 224);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 20);
			this.btnCancel.TabIndex = 17;
			this.btnCancel.Text = "Cancel";
			// 
			// frmStopEdit
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.txtRemarks);
			this.Controls.Add(this.lblRemarks);
			this.Controls.Add(this.chkCheque);
			this.Controls.Add(this.chkCash);
			this.Controls.Add(this.txtCollected);
			this.Controls.Add(this.lblCollected);
			this.Controls.Add(this.lblDue);
			this.Controls.Add(this.lblAmtDue);
			this.Controls.Add(this.lblTrackNo);
			this.Controls.Add(this.lblStop);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmStopEdit";
			this.Text = "@STOP PACKAGE EDIT";
			this.Load += new System.EventHandler(this.frmStopEdit_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
