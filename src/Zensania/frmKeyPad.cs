/*
 * On-screen keypad dialog that edits txtEntry's text directly. The constructor lays out SIPControl
 * rows of key captions, and each ButtonClick either drops the last character or appends the key's
 * character while the text is shorter than MaxLength. In POSTAL mode every key, clicked or typed,
 * first passes through Global.PostalEntry, which can refuse or change it. The Load handler copies
 * the form's caption into the label and moves the caret to the end. OK and Cancel close the dialog
 * only through the DialogResult set on their buttons.
 */
namespace Zensania
{
    using NorleRio;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Pop-up keypad. The caller sets txtEntry (text, MaxLength) and entryType before showing it
    /// and reads txtEntry back after OK.
    /// </summary>
    public class frmKeyPad : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnCancel;
        private Button btnOk;
        private Label lblCaption;
        private SIPControl sipKeys;
        public TextBox txtEntry;
        /// <summary>
        /// Only POSTAL changes how keys are handled in this form, and any other value appends keys
        /// unchanged.
        /// </summary>
        public Keypop.EntryType entryType = Keypop.EntryType.NORMAL;

        // Keys that do not type their own caption.
        private string spaceKey = Global.GetLang("SPACE", "ESPACE");
        private const string backKey = "<--";

        public frmKeyPad()
        {
            this.InitializeComponent();
            Global.TransDialog(new Global.LangTrans[] { new Global.LangTrans(this.btnCancel, "Annuler"), new Global.LangTrans(this, "CLAVIER") });

            this.sipKeys.Rows.Add(new ButtonRow(new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" }, 11, 0));
            this.sipKeys.Rows.Add(new ButtonRow(new string[] { "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P" }, 11, 21));
            this.sipKeys.Rows.Add(new ButtonRow(new string[] { "A", "S", "D", "F", "G", "H", "J", "K", "L" }, 21, 42));
            // The point lets amount boxes take cents.
            this.sipKeys.Rows.Add(new ButtonRow(new string[] { "Z", "X", "C", "V", "B", "N", "M", "." }, 32, 63));
            // The space and back keys are one-button rows given their own widths, and the click
            // handler recognises them by caption rather than typing their first character.
            ButtonRow space = new ButtonRow(new string[] { this.spaceKey }, 11, 84);
            space.ButtonWidth = 125;
            this.sipKeys.Rows.Add(space);
            ButtonRow back = new ButtonRow(new string[] { backKey }, 137, 84);
            back.ButtonWidth = 83;
            this.sipKeys.Rows.Add(back);
        }

        /// <summary>
        /// Sets the caption shown above the entry box.
        /// </summary>
        public void SetCaption(string text)
        {
            // lblCaption is filled from Text only in the Load handler, so calling this after the
            // form is shown changes the title but not the label.
            this.Text = text;
        }

        private void frmKeyPad_Load(object sender, EventArgs e)
        {
            // Keypop sets Text directly, so the label is filled here for both ways in.
            this.lblCaption.Text = this.Text;
            this.txtEntry.Focus();
            // Puts the caret after any preset text so hardware typing continues at the end.
            this.txtEntry.SelectionStart = this.txtEntry.Text.Length;
        }

        private void sipKeys_ButtonClick(object sender, ButtonClickEventArgs e)
        {
            string text = this.txtEntry.Text;
            // The back key is tested before the length limit, so it still works when the text is
            // already at MaxLength.
            if (e.Button.Text == backKey)
            {
                if (text.Length > 0)
                    this.txtEntry.Text = text.Substring(0, text.Length - 1);
            }
            else if (text.Length < this.txtEntry.MaxLength)
            {
                // Every other key types the first character of its caption, so "A" gives 'A' and
                // "." gives '.'.
                char key = (e.Button.Text == this.spaceKey) ? ' ' : e.Button.Text[0];
                if (this.entryType == Keypop.EntryType.POSTAL)
                {
                    // The postal rule sees the key as if it had been typed into the box.
                    KeyPressEventArgs kp = new KeyPressEventArgs(key);
                    Global.PostalEntry(kp);
                    // Handled means the postal rule refused the key, so nothing is appended and
                    // the caret is not moved either.
                    if (kp.Handled)
                        return;
                    // Reading KeyChar back lets the postal rule substitute another character.
                    key = kp.KeyChar;
                }
                this.txtEntry.Text = text + key;
            }
            // Assigning Text sends the caret to the start, so it is moved back to the end after
            // every click, including the back key.
            this.txtEntry.SelectionStart = this.txtEntry.Text.Length;
        }

        private void txtEntry_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.entryType == Keypop.EntryType.POSTAL)
                Global.PostalEntry(e);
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
            this.lblCaption = new System.Windows.Forms.Label();
            this.txtEntry = new System.Windows.Forms.TextBox();
            this.sipKeys = new NorleRio.SIPControl();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Location = new System.Drawing.Point(4, 4);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(232, 20);
            // 
            // txtEntry
            // 
            this.txtEntry.Location = new System.Drawing.Point(4, 28);
            this.txtEntry.Name = "txtEntry";
            this.txtEntry.Size = new System.Drawing.Size(232, 21);
            this.txtEntry.TabIndex = 1;
            this.txtEntry.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtEntry_KeyPress);
            // 
            // sipKeys
            // 
            this.sipKeys.Location = new System.Drawing.Point(4, 56);
            this.sipKeys.Name = "sipKeys";
            this.sipKeys.Size = new System.Drawing.Size(232, 106);
            this.sipKeys.TabIndex = 2;
            this.sipKeys.ButtonClick += new NorleRio.ButtonClickEventHandler(this.sipKeys_ButtonClick);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(16, 172);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(72, 24);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(152, 172);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // 
            // frmKeyPad
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.sipKeys);
            this.Controls.Add(this.txtEntry);
            this.Controls.Add(this.lblCaption);
            this.MinimizeBox = false;
            this.Name = "frmKeyPad";
            this.Text = "KEYPAD";
            this.Load += new System.EventHandler(this.frmKeyPad_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
