/*
 * Edits the amount on a delivery package in a modal dialog. The caller sets pickupFlag, amtdue and
 * collect before showing it. Load fills the text boxes from those fields, and OK parses the boxes
 * back into the same fields. OK returns DialogResult.OK only when both values lie between 0 and
 * 999,999.99. Void closes with Cancel and Cancel closes with No, and neither writes the fields.
 */
namespace Zensania
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Edit Delivery Package.
	/// </summary>
	public class frmDelPkgEdit : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label lblAmountDue;
		public System.Windows.Forms.TextBox txtAmountDue;
		/// <summary>
		/// Closes the form directly through its DialogResult property (Cancel) without running
		/// btnOk_Click, while btnCancel closes with No, so a caller can tell a void from a cancel.
		/// </summary>
		private System.Windows.Forms.Button btnVoid;
		private System.Windows.Forms.Button btnOk;
		public System.Windows.Forms.Label lblTrackNo;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// When true, Load also shows the collect box and its label and relabels the main amount as
		/// a declared value.
		/// </summary>
		public bool pickupFlag;
		public double amtdue;
		public double collect;
		private System.Windows.Forms.TextBox txtCollect;
		private System.Windows.Forms.Label lblCol;
		public System.Windows.Forms.Label lblDelivery;

		private Keypop keybd; 

		public frmDelPkgEdit()
		{
			InitializeComponent();
		   	Global.LangTrans [] Details = { 	
													 new Global.LangTrans( lblAmountDue, "MONTANT"),
													 new Global.LangTrans( btnVoid, "VOID COLIS")
												   };	
			Global.TransDialog(Details);	      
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
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblDelivery = new System.Windows.Forms.Label();
			this.lblTrackNo = new System.Windows.Forms.Label();
			this.lblAmountDue = new System.Windows.Forms.Label();
			this.txtAmountDue = new System.Windows.Forms.TextBox();
			this.btnVoid = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtCollect = new System.Windows.Forms.TextBox();
			this.lblCol = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblDelivery
			// 
			this.lblDelivery.Location = new System.Drawing.Point(8, 8);
			this.lblDelivery.Name = "lblDelivery";
			this.lblDelivery.Size = new System.Drawing.Size(168, 20);
			this.lblDelivery.Text = "DELIVERY PACKAGE";
			// 
			// lblTrackNo
			// 
			this.lblTrackNo.Location = new System.Drawing.Point(36, 48);
			this.lblTrackNo.Name = "lblTrackNo";
			this.lblTrackNo.Size = new System.Drawing.Size(164, 20);
			this.lblTrackNo.Text = "Tracking no.";
			// 
			// lblAmountDue
			// 
			this.lblAmountDue.Location = new System.Drawing.Point(4, 116);
			this.lblAmountDue.Name = "lblAmountDue";
			this.lblAmountDue.Size = new System.Drawing.Size(132, 20);
			this.lblAmountDue.Text = "AMOUNT DUE";
			// 
			// txtAmountDue
			// 
			this.txtAmountDue.Location = new System.Drawing.Point(144, 116);
			this.txtAmountDue.Name = "txtAmountDue";
			this.txtAmountDue.Size = new System.Drawing.Size(88, 21);
			this.txtAmountDue.TabIndex = 3;
			this.txtAmountDue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAmountDue_KeyPress);
			// 
			// btnVoid
			// 
			this.btnVoid.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnVoid.Location = new System.Drawing.Point(16, 188);
			this.btnVoid.Name = "btnVoid";
			this.btnVoid.Size = new System.Drawing.Size(92, 20);
			this.btnVoid.TabIndex = 4;
			this.btnVoid.Text = "VOID PKG";
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(152, 188);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 20);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btnCancel.Location = new System.Drawing.Point(152, 220);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 20);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "Cancel";
			// 
			// txtCollect
			// 
			this.txtCollect.Location = new System.Drawing.Point(144, 143);
			this.txtCollect.MaxLength = 10;
			this.txtCollect.Name = "txtCollect";
			this.txtCollect.Size = new System.Drawing.Size(88, 21);
			this.txtCollect.TabIndex = 40;
			this.txtCollect.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAmountDue_KeyPress);
			// 
			// lblCol
			// 
			this.lblCol.Location = new System.Drawing.Point(3, 144);
			this.lblCol.Name = "lblCol";
			this.lblCol.Size = new System.Drawing.Size(52, 20);
			this.lblCol.Text = "$COL";
			// 
			// frmDelPkgEdit
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.lblCol);
			this.Controls.Add(this.txtCollect);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnVoid);
			this.Controls.Add(this.txtAmountDue);
			this.Controls.Add(this.lblAmountDue);
			this.Controls.Add(this.lblTrackNo);
			this.Controls.Add(this.lblDelivery);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmDelPkgEdit";
			this.Text = "Delivery Package Edit";
			this.Load += new System.EventHandler(this.frmDelPkgEdit_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void frmDelPkgEdit_Load(object sender, System.EventArgs e)
		{
			keybd = new Keypop();

			txtCollect.Visible = pickupFlag;
			lblCol.Visible = pickupFlag;

			if (pickupFlag == true)
			{
				lblAmountDue.Text = Global.GetLang("DECLARED VALUE:", "VALEUR DECLAREE");
				keybd.Add(txtAmountDue, Global.GetLang("DECLARED VALUE", "VALEUR DECLAREE"));
				keybd.Add(txtCollect, Global.GetLang("COD COLLECT", "COD"));
				// The "#####0.00" format always gives two decimals and at least one integer digit,
				// e.g. 12.5 becomes "12.50" and 0 becomes "0.00".
				txtCollect.Text = collect.ToString("#####0.00");
			}
			else 
			{
				lblAmountDue.Text = Global.GetLang("AMOUNT DUE:", "MONTANT:");
				keybd.Add(txtAmountDue, Global.GetLang("COD AMOUNT DUE", "MONTANT COD"));
			}
			txtAmountDue.Text = amtdue.ToString("#####0.00");
			txtAmountDue.SelectAll();
		}
		
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			collect = 0.0; 
			// Text that does not parse counts as 0.0 rather than an error, including the empty box
			// that stays hidden when pickupFlag is false.
			try {collect = Convert.ToDouble(txtCollect.Text);} 
			catch {collect = 0.0;}
			// The upper bound is exclusive: 999999.99 passes, but 1000000 shows the warning and
			// leaves the dialog open with collect already overwritten.
			if (collect < 0 || collect >= 1000000)
			{
				MessageBox.Show(Global.GetLang("Invalid  amount must be between 0 and 999,999", "No. Invalide. Entre 0 et 999,999"), "Zensania", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return;
			}
			amtdue = 0.0; 
			// A parse failure keeps amtdue at 0.0, so unreadable text is accepted as zero.
			try {amtdue = Convert.ToDouble(txtAmountDue.Text);} 
			catch {}
			if (amtdue < 0 || amtdue >= 1000000)
			{
				MessageBox.Show(Global.GetLang("Invalid Amount", "Montant Invalide"), "Zensania", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return;
			}
			// Setting DialogResult closes the modal form, and this line is reached only after both
			// range checks pass.
			DialogResult = DialogResult.OK;
		}

		private void txtAmountDue_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Both amount boxes share this handler and filter their keystrokes through
			// Global.FloatOnly.
			Global.FloatOnly(e);
		}
	}
}
