/*
 * Password prompt whose OK and Cancel buttons set DialogResult, so ShowDialog returns that value.
 * The caller then reads the public txtPassword box, which masks input with '*'. The box is
 * registered with the pop-up keyboard using an extra true argument.
 */
namespace Zensania
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class frmPassword : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnCancel;
        private Button btnOk;
        private Keypop keybd;
        private Label lblPassword;
        private MainMenu mainMenu1;
        public TextBox txtPassword;

        public frmPassword()
        {
            this.InitializeComponent();
            // Translates only the Cancel caption; the other captions keep their designer text.
            Global.TransDialog(new Global.LangTrans[] { new Global.LangTrans(this.btnCancel, "Annuler") });
            this.keybd = new Keypop();
            this.keybd.Add(this.txtPassword, Global.GetLang("PASSWORD", "PASSWORD"), true);
        }

        private void frmPassword_Load(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(3, 18);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(77, 20);
            this.lblPassword.Text = "PASSWORD";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(86, 17);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(131, 21);
            this.txtPassword.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(86, 56);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(72, 20);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "Ok";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(164, 56);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 20);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // 
            // frmPassword
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPassword);
            this.Menu = this.mainMenu1;
            this.Name = "frmPassword";
            this.Text = "Password Entry";
            this.Load += new System.EventHandler(this.frmPassword_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
