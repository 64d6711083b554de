/*
 * Shows a summary of one stop's packages, captures a signature and a clarify name, and completes
 * the stop in the local SQL CE database. The caller sets stopkey, and then Load reads the stop row
 * and calls UpdateTotals. UpdateTotals counts the packages, sums the amounts owed and sets the
 * delivered field. Complete checks that field, then runs CODCheck, then writes the signature and
 * status to the stop row and marks the delivered packages. Update/Pkg opens frmStopUpdate for the
 * same stop; when it returns, this form either closes with OK or recomputes its totals.
 */
namespace Zensania
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Data;
    using System.Data.SqlServerCe;

    /// <summary>
    /// Summary description for frmStopSummary.
    /// </summary>
    public class frmStopSummary : System.Windows.Forms.Form
    {
        /// <summary>
        /// stopkey must be set before the form loads, since every query here filters on it.
        /// delivered counts the packages with status DES; UpdateTotals recomputes it and
        /// btnComplete_Click refuses to complete while it is zero.
        /// </summary>
        public int stopkey = 0, delivered = 0;

        /// <summary>
        /// Sized and positioned over the hidden areaSignature panel in the constructor; its Lines
        /// count tells whether anything has been signed, and SignatureBits is saved as the
        /// signature.
        /// </summary>
        private SignatureControl _signature = new SignatureControl();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblCust;
        private System.Windows.Forms.Label lblTotalCap;
        private System.Windows.Forms.Label lblTotal;
        private System.Windows.Forms.Label lblDeliv;
        private System.Windows.Forms.Label lblDelivRec;
        private System.Windows.Forms.Label lblAmt;
        private System.Windows.Forms.Label lblSig;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Label lblClarify;
        private System.Windows.Forms.Button btnComplete;
        private System.Windows.Forms.Button btnUpdatePkg;
        public System.Windows.Forms.TextBox txtClarify;
        private System.Windows.Forms.Panel areaSignature;
        private System.Windows.Forms.RadioButton radResidential;
        private System.Windows.Forms.RadioButton radCommercial;
        private Keypop keybd;

        public frmStopSummary()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Pairs this form and several of its controls with French captions, and the whole
            // array goes to Global.TransDialog.
            Global.LangTrans[] aryTrans = {new Global.LangTrans(this, "@ STOP-SOMMAIRE"),
                                              new Global.LangTrans(lblDeliv, "LIVREES"),
                                              new Global.LangTrans(this.btnComplete,			"TERMINER"),
                                              new Global.LangTrans(this.lblClarify,				"CLARIFIER"),
                                              new Global.LangTrans(this.btnClear,				"EFFACE SIG"),
                                         };
            Global.TransDialog(aryTrans);

            // Place the signature control over the signature panel area
            _signature.Location = this.areaSignature.Location;
            // areaSignature is invisible, so only its bounds matter: the signature control takes
            // its 220x85 area at (8,116).
            _signature.Size = this.areaSignature.Size;
            Controls.Add(_signature);

            // Keypop is attached to the clarify box with a bilingual prompt from Global.GetLang.
            keybd = new Keypop();
            keybd.Add(txtClarify, Global.GetLang("CLARIFY NAME", "NOM CLARIFIER"));
        }

        private void frmStopSummary_Load(object sender, System.EventArgs e)
        {
            // Subscribed on every Load, not in the constructor.
            _signature.SignatureUpdate += new EventHandler(SignatureUpdate);

            SqlStmt db = new SqlStmt();
            // Read moves to the stop's row, which supplies the customer name and the previously
            // saved clarify name used to prefill the box.
            db.Execute("SELECT * FROM stop WHERE stopkey = " + stopkey.ToString());
            db.Read();

            // clear the signature control when the form loads
            _signature.Clear();
            _signature.Enabled = true;
            this.lblCust.Text = db.fetch("custname");
            this.txtClarify.Text = db.fetch("sigconfirm");

            // Neither location type is preselected, so the user must choose one each time the form
            // opens; Complete and Update/Pkg both refuse until a choice is made.
            radResidential.Checked = false;
            radCommercial.Checked = false;

            db.Close();

            // Passing true lets the signature-required prompt appear once, when the form opens.
            UpdateTotals(true);
        }

        /// <summary>
        /// Shows a message only when the event's sender is the areaSignature panel; for any other
        /// sender it does nothing.
        /// </summary>
        private void SignatureUpdate(object sender, EventArgs args)
        {
            if (sender == this.areaSignature)
            {
                MessageBox.Show("hello");
            }
        }

        /// <summary>
        /// Every non-voided package counts toward the total, but only packages with status DES
        /// count as delivered and add to the amount. A DES package with amtcol 0, amtdue above 0
        /// and cheque set adds amtdue; any other adds amtcol. For example, amtcol 0, amtdue 25 and
        /// cheque true adds 25.00, while the same package with cheque false adds 0.
        /// </summary>
        private void UpdateTotals(bool onShow)
        {
            // This routine updates the values on the form when someone changes something for a package

            string trackno;

            SqlStmt db = new SqlStmt();
            db.Execute("SELECT * FROM packages WHERE stopkey = " + stopkey.ToString() + " and status <> 'VOI'");

            int packages = 0;
            this.delivered = 0;
            double amtdue = 0;
            bool asrFlag = false;
            bool srFlag = false;

            while (db.Read())
            {
                packages++;
                if (db.fetch("status") == "DES")
                {
                    this.delivered++;
                    if (db.fetchDouble("amtcol") == 0 && db.fetchDouble("amtdue") > 0 && db.fetchBool("cheque"))
                    {
                        amtdue += db.fetchDouble("amtdue");
                    }
                    else
                    {
                        amtdue += db.fetchDouble("amtcol");
                    }
                }

                trackno = db.fetch("trackno");

                // Only 18-character tracking numbers are checked: characters at index 8 and 9
                // become the code, so "ABCDEFGH12IJKLMNOP" yields "12". Numbers of any other
                // length set neither flag.
                if (trackno.Length == 18)
                {
                    trackno = trackno.Substring(8, 2);
                    if (Global.IsASRCode(trackno))
                    {
                        asrFlag = true;
                    }
                    if (Global.IsSRCode(trackno))
                    {
                        srFlag = true;
                    }
                }

            }

            // "##0" always prints at least one digit, so 0 shows as "0"; "####0.00" shows 12.5 as
            // "12.50".
            this.lblTotal.Text = packages.ToString("##0");
            this.lblDelivRec.Text = this.delivered.ToString("##0");

            if (MyAppSettings.Default.LanguageCode == Global.LanguageCodes.FRENCH_CANADA)
                this.lblAmt.Text = "MONT: ";
            else
                this.lblAmt.Text = "AMT: ";

            this.lblAmt.Text += amtdue.ToString("####0.00");

            db.Close();

            //in case we flipped flags
            if (srFlag || asrFlag)
            {
                if (onShow)
                {
                    string msgText;

                    if (asrFlag)
                    {
                        msgText = @"Adult Signature Required";
                    }
                    else
                    {
                        msgText = @"Signature Required";
                    }

                    //signature required dialog
                    MessageBox.Show(msgText + "\n\nPress OK to confirm",
                        "Signature Required",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.None,
                        MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Uses the same unpaid test as UpdateTotals, checking only delivered packages. It returns
        /// false at the first one that matches, and true when none match or the stop has no DES
        /// packages.
        /// </summary>
        private bool CODCheck()
        {
            // This method checks to see that any packages with COD 
            // have had COD amounts collected

            bool collected = true;

            SqlStmt db = new SqlStmt();
            db.Execute("SELECT * FROM packages WHERE stopkey = " +
                this.stopkey.ToString() + " and status = 'DES'");

            while (db.Read())
            {
                if (db.fetchDouble("amtcol") == 0 && db.fetchDouble("amtdue") > 0 && db.fetchBool("cheque"))
                {
                    // We have not collected COD
                    collected = false;
                    break;
                }
            }

            db.Close();

            return collected;
        }

        private void btnComplete_Click(object sender, System.EventArgs e)
        {
            // Checks run in a fixed order and each one stops at its first failure: clarify name
            // and signature strokes, then delivered count, then unpaid COD, then location type.
            if (this.txtClarify.Text.Trim().Length == 0 || _signature.Lines.Count == 0)
            {
                MessageBox.Show(Global.GetLang("Incomplete signature", "Signature incomplete"),
                    "Zensania", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }
            if (this.delivered == 0)
            {
                MessageBox.Show(Global.GetLang("No packages to deliver", "Nombre de colis"),
                    "Zensania", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }
            if (!CODCheck())
            {
                MessageBox.Show(Global.GetLang("Outstanding COD's", "Cod impaye"),
                    "Zensania", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }
            if (!radCommercial.Checked && !radResidential.Checked)
            {
                MessageBox.Show(Global.GetLang("Please select 'Residential or Commercial'", "Please select 'Residential' or 'Commercial'"),
                    "Invalid Location Type",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1);
                return;
            }

            // No is the default button, and any answer other than No goes on to complete the stop.
            if (MessageBox.Show(Global.GetLang("Complete this stop?", "Terminer cet arret?"),
                Global.GetLang("STOP STATUS", "STATUT D'ARRET"), MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.No)
            {
                //The Fun begins..we are live !!

                SqlCeCommand command = Global.connDb.CreateCommand();
                NorleRio.SqlHelper parms = new NorleRio.SqlHelper();
                DateTime now = DateTime.Now;

                try
                {
                    DbFunc.CreateConnection();

                    // The points column is bound to @sig, which carries the signature bytes as a
                    // binary parameter instead of being written into the SQL text.
                    parms.Add("points", "@sig", false);
                    command.Parameters.Add(new SqlCeParameter("@sig", System.Data.SqlDbType.Binary));
                    command.Parameters["@sig"].Value = _signature.SignatureBits;

                    parms.Add("sigconfirm", this.txtClarify.Text);
                    parms.Add("completed", now);
                    parms.Add("stopupdated", now);
                    // The stop is marked complete with status C and flagged as unsent, stamped
                    // with the same time in both completed and stopupdated.
                    parms.Add("status", "C"); //COMPLETE
                    parms.Add("sent", false);
                    parms.Add("residential", radResidential.Checked);

                    command.CommandText = parms.BuildUpdate("UPDATE stop", "WHERE stopkey = " + stopkey.ToString());
                    command.ExecuteNonQuery();
                }
                finally
                {
                    // The command is disposed even if the update throws. The exception still
                    // propagates, so the package update below does not run.
                    command.Dispose();
                }

                SqlStmt db = new SqlStmt();

                // Reuses the helper for a second update: every DES package on this stop becomes
                // DEL, stamped with the same time as the stop.
                parms.Clear();
                parms.Add("status", "DEL");
                parms.Add("pkgupdatetime", now);
                db.ExecuteNonQuery(parms.BuildUpdate("UPDATE packages",
                    "WHERE stopkey = " + stopkey.ToString() + " and status = 'DES'"));
                db.Close();

                // Setting OK closes the modal form, and the Closing warning only fires for Cancel,
                // so it stays silent here.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Refuses while any signature stroke exists, so packages can only change before signing;
        /// it also requires the location type, because that choice goes to frmStopUpdate.
        /// </summary>
        private void btnUpdatePkg_Click(object sender, System.EventArgs e)
        {
            //return updated flags to stop
            if (_signature.Lines.Count > 0)
            {
                MessageBox.Show(Global.GetLang("Must clear signature to update/add a package", "Must clear signature to update/add a package"),
                                "Signature Problem", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button1);
                return;
            }

            if (!radCommercial.Checked && !radResidential.Checked)
            {
                MessageBox.Show(Global.GetLang("Please select 'Residential or Commercial'", "Please select 'Residential' or 'Commercial'"),
                    "Invalid Location Type",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1);
                return;
            }

            frmStopUpdate dlgStopUpdate = new frmStopUpdate();
            dlgStopUpdate.stopkey = stopkey;
            dlgStopUpdate.pickupFlag = false;
            dlgStopUpdate.ResiLocation = radResidential.Checked;
            DialogResult result = dlgStopUpdate.ShowDialog();
            dlgStopUpdate.Dispose();
            dlgStopUpdate = null;

            Global.FormBringToFront(this);

            // OK from frmStopUpdate closes this form too; any other result recomputes the totals
            // without the signature prompt.
            if (result == DialogResult.OK)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                UpdateTotals(false);
                Global.FormBringToFront(this);
            }
        }

        /// <summary>
        /// Clears both parts of the signature requirement, the strokes and the clarify name.
        /// </summary>
        private void btnClear_Click(object sender, System.EventArgs e)
        {
            _signature.Clear();
            this.txtClarify.Text = "";
        }

        private void txtClarify_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            //only allow alphabetic characters in the box.
            Global.AlphaOnly(e);
        }

        /// <summary>
        /// Warns only when the form is closing with Cancel while a clarify name or any signature
        /// stroke exists. Yes is the default answer, and answering No cancels the close and keeps
        /// the form open.
        /// </summary>
        private void frmStopSummary_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.DialogResult == DialogResult.Cancel)
            {
                if (this.txtClarify.Text.Trim().Length > 0 || _signature.Lines.Count > 0)
                {
                    // Warn
                    DialogResult result = MessageBox.Show("Signature and clarify will be lost. Do you want to exit without completing the stop?", "Warning",
                                              MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                              MessageBoxDefaultButton.Button1);
                    if (result == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                }
            }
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
        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lblCust = new System.Windows.Forms.Label();
            this.lblTotalCap = new System.Windows.Forms.Label();
            this.lblTotal = new System.Windows.Forms.Label();
            this.lblDeliv = new System.Windows.Forms.Label();
            this.lblDelivRec = new System.Windows.Forms.Label();
            this.lblAmt = new System.Windows.Forms.Label();
            this.lblSig = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.lblClarify = new System.Windows.Forms.Label();
            this.txtClarify = new System.Windows.Forms.TextBox();
            this.btnComplete = new System.Windows.Forms.Button();
            this.btnUpdatePkg = new System.Windows.Forms.Button();
            this.areaSignature = new System.Windows.Forms.Panel();
            this.radResidential = new System.Windows.Forms.RadioButton();
            this.radCommercial = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();

            this.lblCust.Location = new System.Drawing.Point(0, 2);
            this.lblCust.Name = "lblCust";
            this.lblCust.Size = new System.Drawing.Size(228, 20);
            this.lblCust.Text = "JANE SAMPLE";

            this.lblTotalCap.Location = new System.Drawing.Point(0, 22);
            this.lblTotalCap.Name = "lblTotalCap";
            this.lblTotalCap.Size = new System.Drawing.Size(84, 20);
            this.lblTotalCap.Text = "TOTAL";

            this.lblTotal.Location = new System.Drawing.Point(84, 22);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new System.Drawing.Size(44, 20);
            this.lblTotal.Text = "=2";

            this.lblDeliv.Location = new System.Drawing.Point(0, 42);
            this.lblDeliv.Name = "lblDeliv";
            this.lblDeliv.Size = new System.Drawing.Size(84, 20);
            this.lblDeliv.Text = "DELIVREC";

            this.lblDelivRec.Location = new System.Drawing.Point(84, 42);
            this.lblDelivRec.Name = "lblDelivRec";
            this.lblDelivRec.Size = new System.Drawing.Size(44, 20);
            this.lblDelivRec.Text = "=2";

            this.lblAmt.Location = new System.Drawing.Point(128, 42);
            this.lblAmt.Name = "lblAmt";
            this.lblAmt.Size = new System.Drawing.Size(108, 20);
            this.lblAmt.Text = "AMT: 50000";

            this.lblSig.Location = new System.Drawing.Point(8, 93);
            this.lblSig.Name = "lblSig";
            this.lblSig.Size = new System.Drawing.Size(100, 20);
            this.lblSig.Text = "SIGNATURE:";

            this.btnClear.Location = new System.Drawing.Point(128, 93);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(100, 20);
            this.btnClear.TabIndex = 15;
            this.btnClear.Text = "CLEAR SIGN";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);

            this.lblClarify.Location = new System.Drawing.Point(8, 212);
            this.lblClarify.Name = "lblClarify";
            this.lblClarify.Size = new System.Drawing.Size(64, 20);
            this.lblClarify.Text = "CLARIFY";

            this.txtClarify.Location = new System.Drawing.Point(80, 212);
            this.txtClarify.MaxLength = 15;
            this.txtClarify.Name = "txtClarify";
            this.txtClarify.Size = new System.Drawing.Size(148, 21);
            this.txtClarify.TabIndex = 20;
            this.txtClarify.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtClarify_KeyPress);

            this.btnComplete.Location = new System.Drawing.Point(8, 240);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.Size = new System.Drawing.Size(96, 20);
            this.btnComplete.TabIndex = 25;
            this.btnComplete.Text = "COMPLETE";
            this.btnComplete.Click += new System.EventHandler(this.btnComplete_Click);

            this.btnUpdatePkg.Location = new System.Drawing.Point(132, 240);
            this.btnUpdatePkg.Name = "btnUpdatePkg";
            this.btnUpdatePkg.Size = new System.Drawing.Size(96, 20);
            this.btnUpdatePkg.TabIndex = 30;
            this.btnUpdatePkg.Text = "UPDATE/PKG";
            this.btnUpdatePkg.Click += new System.EventHandler(this.btnUpdatePkg_Click);

            this.areaSignature.BackColor = System.Drawing.Color.Gainsboro;
            this.areaSignature.Location = new System.Drawing.Point(8, 116);
            this.areaSignature.Name = "areaSignature";
            this.areaSignature.Size = new System.Drawing.Size(220, 85);
            this.areaSignature.Visible = false;

            this.radResidential.Location = new System.Drawing.Point(3, 65);
            this.radResidential.Name = "radResidential";
            this.radResidential.Size = new System.Drawing.Size(100, 20);
            this.radResidential.TabIndex = 5;
            this.radResidential.Text = "Residential";

            this.radCommercial.Location = new System.Drawing.Point(109, 65);
            this.radCommercial.Name = "radCommercial";
            this.radCommercial.Size = new System.Drawing.Size(100, 20);
            this.radCommercial.TabIndex = 10;
            this.radCommercial.Text = "Commercial";

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(radCommercial);
            this.Controls.Add(radResidential);
            this.Controls.Add(this.areaSignature);
            this.Controls.Add(this.btnUpdatePkg);
            this.Controls.Add(this.btnComplete);
            this.Controls.Add(this.txtClarify);
            this.Controls.Add(this.lblClarify);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.lblSig);
            this.Controls.Add(this.lblAmt);
            this.Controls.Add(this.lblDelivRec);
            this.Controls.Add(this.lblDeliv);
            this.Controls.Add(this.lblTotal);
            this.Controls.Add(this.lblTotalCap);
            this.Controls.Add(this.lblCust);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "frmStopSummary";
            this.Text = "@Stop Summary";
            this.Load += new System.EventHandler(this.frmStopSummary_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmStopSummary_Closing);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
