/*
 * Dialog that asks for one COD amount. The constructor translates the captions through Global and
 * registers the amount box with a Keypop. Key presses in the box pass through Global.FloatOnly,
 * and OK parses, range-checks and stores the amount before closing.
 */
namespace Zensania
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Asks the COD amount due on a package. The caller fills lblFor and reads amtdue after the
	/// dialog closes.
	/// </summary>
	public class frmCODAmt : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblCOD;
		public System.Windows.Forms.Label lblFor;
		private System.Windows.Forms.Label lblAmount;
		private System.Windows.Forms.TextBox txtAmount;
		private System.Windows.Forms.Button btnOk;
		/// <summary>
		/// Stays 0 until btnOk_Click accepts an entry, and it is written only just before the
		/// dialog closes with OK.
		/// </summary>
		public double amtdue;

		private Keypop keybd;

		public frmCODAmt()
		{
			InitializeComponent();
			Global.LangTrans [] Details = {
											  new Global.LangTrans( this, "MONTANT COD"),
											  new Global.LangTrans( lblCOD, "MONTANT COD"),
											  new Global.LangTrans( lblAmount, "MONTANT:")
										  };
			Global.TransDialog(Details);
			keybd = new Keypop();
			keybd.Add(txtAmount, Global.GetLang("COD AMOUNT DUE", "MONTANT COD"));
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
			this.lblCOD = new System.Windows.Forms.Label();
			this.lblFor = new System.Windows.Forms.Label();
			this.lblAmount = new System.Windows.Forms.Label();
			this.txtAmount = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblCOD
			// 
			this.lblCOD.Location = new System.Drawing.Point(8, 8);
			this.lblCOD.Name = "lblCOD";
			this.lblCOD.Size = new System.Drawing.Size(168, 20);
			this.lblCOD.Text = "COD AMOUNT DUE";
			// 
			// lblFor
			// 
			this.lblFor.Location = new System.Drawing.Point(8, 36);
			this.lblFor.Name = "lblFor";
			this.lblFor.Size = new System.Drawing.Size(224, 20);
			this.lblFor.Text = "for";
			// 
			// lblAmount
			// 
			this.lblAmount.Location = new System.Drawing.Point(4, 76);
			this.lblAmount.Name = "lblAmount";
			this.lblAmount.Size = new System.Drawing.Size(132, 20);
			this.lblAmount.Text = "AMOUNT:";
			// 
			// txtAmount
			// 
			this.txtAmount.Location = new System.Drawing.Point(144, 76);
			this.txtAmount.MaxLength = 10;
			this.txtAmount.Name = "txtAmount";
			this.txtAmount.Size = new System.Drawing.Size(88, 21);
			this.txtAmount.TabIndex = 3;
			this.txtAmount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAmount_KeyPress);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(152, 120);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 24);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// frmCODAmt
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtAmount);
			this.Controls.Add(this.lblAmount);
			this.Controls.Add(this.lblFor);
			this.Controls.Add(this.lblCOD);
			this.MinimizeBox = false;
			this.Name = "frmCODAmt";
			this.Text = "COD Amount";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Empty or unreadable text counts as 0. The accepted range is 0 up to but not
			// including 1,000,000, as on the package edit screen.
			double amt = 0.0;
			try {amt = Convert.ToDouble(txtAmount.Text);}
			catch {}
			// Example: 999999.99 is kept and 1000000 is refused. On refusal the method returns
			// without setting DialogResult, so the dialog stays open with the text as typed.
			if (amt < 0 || amt >= 1000000)
			{
				MessageBox.Show(Global.GetLang("Invalid Amount", "Montant Invalide"), "Zensania", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return;
			}
			amtdue = amt;
			// amtdue is assigned first because setting DialogResult ends the modal ShowDialog
			// call.
			DialogResult = DialogResult.OK;
		}

		private void txtAmount_KeyPress(object sender, KeyPressEventArgs e)
		{
			Global.FloatOnly(e);
		}
	}
}
