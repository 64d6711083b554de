/*
 * Records repeated barcode scans against one chosen status code. On load it fills the scan-type
 * combo from the statuscodes table, keeps a parallel list of raw guidisplay codes, then creates
 * the reader and starts an asynchronous read. Each successful read, or a tracking number typed
 * through the keypad dialog, goes to ProcessScan. ProcessScan checks the number, requires a loop
 * ID for LOA types, shows the number in the recent list and inserts a row into scan. Reading stops
 * when the form is deactivated, resumes when it is activated, and the reader is released when the
 * form closes.
 */
namespace Zensania
{
    using NorleRio;
    using Symbol;
    using Symbol.Barcode;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class frmBulkScan : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnDone;
        private Button btnKey;
        private ComboBox cboScanType;
        private DateTimePicker dtpDate;
        private Keypop keybd;
        /// <summary>
        /// Holds the raw guidisplay code for each combo item at the same index, so
        /// cboScanType.SelectedIndex indexes it directly; both lists are filled together in
        /// frmBulkScan_Load.
        /// </summary>
        private ArrayList guiList = new ArrayList();
        private Label lblBuildingScan;
        private Label lblDetail;
        private Label lblLoop;
        private Label lblScanType;
        private Label lblTrackingNumbers;
        private ListBox lstTracking;
        private MainMenu mainMenu1;
        private Reader MyReader;
        private ReaderData MyReaderData;
        private EventHandler MyEventHandler;
        private TextBox txtDetail;
        private TextBox txtLoop;

        public frmBulkScan()
        {
            this.InitializeComponent();
            Global.TransDialog(new Global.LangTrans[] { new Global.LangTrans(this.lblBuildingScan, "SCAN GLOBAL"), new Global.LangTrans(this, "SCAN GLOBAL"), new Global.LangTrans(this.btnDone, "COMP"), new Global.LangTrans(this.lblScanType, "TYPE DE SCAN"), new Global.LangTrans(this.lblTrackingNumbers, "NO DE SUIVI") });
            this.keybd = new Keypop();
            this.keybd.Add(this.txtLoop, Global.GetLang("LOOP ID", "BOUCLE"));
            this.keybd.Add(this.txtDetail, Global.GetLang("DETAIL", "DETAIL"));
        }

        /// <summary>
        /// Creates the reader only once. Returns true only when it created the reader on this call,
        /// so Load starts reading only after a fresh init. Success feedback plays a wave file,
        /// since BeepTime is set to 0.
        /// </summary>
        private bool InitReader()
        {
            if (this.MyReader == null)
            {
                this.MyReader = new Reader();
                this.MyReaderData = new ReaderData(ReaderDataTypes.Text, ReaderDataLengths.MaximumLabel);
                this.MyEventHandler = new EventHandler(this.MyReader_ReadNotify);
                this.MyReader.Actions.Enable();
                this.MyReader.Parameters.Feedback.Success.BeepTime = 0;
                this.MyReader.Parameters.Feedback.Success.WaveFile = @"\windows\alarm3.wav";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disables and disposes the reader and its data buffer, then nulls both fields so a later
        /// InitReader would rebuild them.
        /// </summary>
        private void TermReader()
        {
            if (this.MyReader != null)
            {
                this.MyReader.Actions.Disable();
                this.MyReader.Dispose();
                this.MyReader = null;
            }
            if (this.MyReaderData != null)
            {
                this.MyReaderData.Dispose();
                this.MyReaderData = null;
            }
        }

        /// <summary>
        /// Does nothing until InitReader has run. Read is asynchronous, and its result arrives in
        /// MyReader_ReadNotify.
        /// </summary>
        private void StartRead()
        {
            if ((this.MyReader != null) && (this.MyReaderData != null))
            {
                // Unhooked first, so re-arming after a scan keeps one subscription.
                this.MyReader.ReadNotify -= this.MyEventHandler;
                this.MyReader.ReadNotify += this.MyEventHandler;
                this.MyReader.Actions.Read(this.MyReaderData);
            }
        }

        /// <summary>
        /// Unhooking the handler and flushing the pending read means no scan is delivered while the
        /// form is inactive.
        /// </summary>
        private void StopRead()
        {
            if (this.MyReader != null)
            {
                this.MyReader.ReadNotify -= this.MyEventHandler;
                this.MyReader.Actions.Flush();
            }
        }

        /// <summary>
        /// Only a SUCCESS result is processed and re-armed here, so after any other result reading
        /// resumes only on the next activation.
        /// </summary>
        private void MyReader_ReadNotify(object sender, EventArgs e)
        {
            ReaderData nextReaderData = this.MyReader.GetNextReaderData();
            if (nextReaderData.Result == Results.SUCCESS)
            {
                this.ProcessScan(nextReaderData.Text);
                this.StartRead();
            }
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Uses the configured loop ID as the default and today as the date.
        /// </summary>
        private void frmBulkScan_Load(object sender, EventArgs e)
        {
            this.txtLoop.Text = MyAppSettings.Default.LoopId;
            this.dtpDate.Value = DateTime.Now;
            SqlStmt stmt = new SqlStmt();
            stmt.Execute("SELECT * FROM statuscodes WHERE dropdown = 3 ORDER BY disporder");
            while (stmt.Read())
            {
                string code = stmt.fetchFull("guidisplay");
                // Padding with six spaces and then cutting to six gives every item a fixed-width
                // code field at its end; for example "FDD" becomes " - FDD   ".
                // cboScanType_SelectedIndexChanged reads the code back from there.
                code = code + "      ";
                code = code.Substring(0, 6);
                code = " - " + code;
                this.cboScanType.Items.Add(stmt.fetch("description") + code);
                this.guiList.Add(stmt.fetchFull("guidisplay"));
            }
            stmt.Close();
            // Reading is started here only when this call created the reader.
            if (this.InitReader())
            {
                this.StartRead();
            }
        }
        /// <summary>
        /// Three checks run in order: the checksum, a selected scan type, and for codes starting
        /// with LOA a loop ID that is exactly 3 characters after trimming. Any failure shows a
        /// message, brings the form back to front and drops the scan.
        /// </summary>
        private void ProcessScan(string scanStr)
        {
            if (!Global.UPSCheckSum(scanStr))
            {
                MessageBox.Show(Global.GetLang("Please Re-Scan BarCode", "Veuillez scanner encore"), Global.GetLang("Invalid Barcode", "No de suivi invalide"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                Global.FormBringToFront(this);
            }
            else if (this.cboScanType.SelectedIndex == -1)
            {
                MessageBox.Show(Global.GetLang("Please Select Type First", "Choisir raison avant"), Global.GetLang("Invalid Type", "Raison invalide"));
                Global.FormBringToFront(this);
            }
            else
            {
                string statusCode = this.guiList[this.cboScanType.SelectedIndex].ToString();
                if (statusCode.Substring(0, 3) == "LOA" && txtLoop.Text.Trim().Length != 3)
                {
                    MessageBox.Show(Global.GetLang("Please Enter Loop ID", "Please Enter Loop ID"), Global.GetLang("Invalid Loop ID", "Boucle invalide"));
                    Global.FormBringToFront(this);
                }
                else
                {
                    // With more than 20 items, the bottom (oldest) entry is removed before the new
                    // one goes on top, so the list holds at most 21 entries. For example, 21 items
                    // drop to 20 and then go back to 21.
                    if (this.lstTracking.Items.Count > 20)
                    {
                        this.lstTracking.Items.RemoveAt(this.lstTracking.Items.Count - 1);
                    }
                    this.lstTracking.Items.Insert(0, scanStr);
                    this.lstTracking.SelectedIndex = 0;
                    SqlStmt stmt = new SqlStmt();
                    SqlHelper helper = new SqlHelper();
                    helper.Add("contractid", MyAppSettings.Default.Contract);
                    // LOA rows take the loop and detail from the form; other rows use the
                    // configured LoopId and send no details.
                    if (statusCode.Substring(0, 3) == "LOA")
                    {
                        helper.Add("loopid", this.txtLoop.Text);
                        helper.Add("details", this.txtDetail.Text);
                    }
                    else
                    {
                        helper.Add("loopid", MyAppSettings.Default.LoopId);
                    }
                    helper.Add("trackno", scanStr);
                    helper.Add("status", statusCode, true, false);
                    helper.Add("scantime", DateTime.Now);
                    // A future date is stored only for FDD and LOA codes, the same cases in which
                    // dtpDate is enabled.
                    if (statusCode.Substring(0, 3) == "FDD" || statusCode.Substring(0, 3) == "LOA")
                    {
                        helper.Add("futuredate", this.dtpDate.Value);
                    }
                    stmt.ExecuteNonQuery(helper.BuildInsert("INSERT INTO scan"));
                    stmt.Close();
                    // After the first stored scan the type can no longer change, so every later
                    // scan on this form uses the same status.
                    this.cboScanType.Enabled = false;
                }
            }
        }

        private void cboScanType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cboScanType.SelectedIndex >= 0)
            {
                // Takes three characters starting six from the end of the item text, where Load
                // placed the padded code. For "… - LOA   " this yields "LOA", which enables the
                // loop and detail fields and their labels. The date is enabled for FDD or LOA.
                this.txtLoop.Enabled = this.cboScanType.Text.Substring(this.cboScanType.Text.Length - 6, 3) == "LOA";
                this.dtpDate.Enabled = ((this.cboScanType.Text.Substring(this.cboScanType.Text.Length - 6, 3) == "FDD") || (this.txtLoop.Enabled == true));
                this.txtDetail.Enabled = this.txtLoop.Enabled;
                this.lblDetail.Enabled = this.txtLoop.Enabled;
                this.lblLoop.Enabled = this.txtLoop.Enabled;
            }
        }

        private void frmBulkScan_Closing(object sender, CancelEventArgs e)
        {
            this.TermReader();
        }

        /// <summary>
        /// Skips StartRead while a read is still pending. Relies on MyReaderData having been
        /// created by InitReader during Load.
        /// </summary>
        private void frmBulkScan_Activated(object sender, EventArgs e)
        {
            if (!this.MyReaderData.IsPending)
                this.StartRead();
        }

        private void frmBulkScan_Deactivate(object sender, EventArgs e)
        {
            this.StopRead();
        }

        /// <summary>
        /// Keypad entry for numbers that cannot be scanned. The text is read before the pad is
        /// disposed, and only an OK result is passed to ProcessScan, which applies the same checks
        /// as a scan.
        /// </summary>
        private void btnKey_Click(object sender, EventArgs e)
        {
            frmKeyPad pad = new frmKeyPad();
            pad.SetCaption("Enter tracking no.");
            DialogResult result = pad.ShowDialog();
            string trackNo = pad.txtEntry.Text;
            pad.Dispose();
            pad = null;
            Global.FormBringToFront(this);
            if (result == DialogResult.OK)
            {
                this.ProcessScan(trackNo);
            }
        }

        /// <summary>
        /// Handles txtLoop; both it and txtDetail accept only what Global.AlphaNumOnly allows.
        /// </summary>
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            Global.AlphaNumOnly(e);
        }

        private void txtDetail_KeyPress(object sender, KeyPressEventArgs e)
        {
            Global.AlphaNumOnly(e);
        }

        /// <summary>
        /// Disposes only the designer components; the reader is released in frmBulkScan_Closing.
        /// </summary>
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
            this.lblBuildingScan = new System.Windows.Forms.Label();
            this.btnDone = new System.Windows.Forms.Button();
            this.lblScanType = new System.Windows.Forms.Label();
            this.cboScanType = new System.Windows.Forms.ComboBox();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.lstTracking = new System.Windows.Forms.ListBox();
            this.lblTrackingNumbers = new System.Windows.Forms.Label();
            this.btnKey = new System.Windows.Forms.Button();
            this.lblLoop = new System.Windows.Forms.Label();
            this.txtLoop = new System.Windows.Forms.TextBox();
            this.txtDetail = new System.Windows.Forms.TextBox();
            this.lblDetail = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblBuildingScan
            // 
            this.lblBuildingScan.Location = new System.Drawing.Point(10, 4);
            this.lblBuildingScan.Name = "lblBuildingScan";
            this.lblBuildingScan.Size = new System.Drawing.Size(144, 20);
            this.lblBuildingScan.Text = "BUILDING SCAN";
            // 
            // btnDone
            // 
            this.btnDone.Location = new System.Drawing.Point(184, 4);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(48, 24);
            this.btnDone.TabIndex = 1;
            this.btnDone.Text = "DONE";
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // lblScanType
            // 
            this.lblScanType.Location = new System.Drawing.Point(10, 28);
            this.lblScanType.Name = "lblScanType";
            this.lblScanType.Size = new System.Drawing.Size(144, 20);
            this.lblScanType.Text = "SCAN TYPE";
            // 
            // cboScanType
            // 
            this.cboScanType.Location = new System.Drawing.Point(14, 52);
            this.cboScanType.Name = "cboScanType";
            this.cboScanType.Size = new System.Drawing.Size(200, 22);
            this.cboScanType.TabIndex = 3;
            this.cboScanType.SelectedIndexChanged += new System.EventHandler(this.cboScanType_SelectedIndexChanged);
            // 
            // dtpDate
            // 
            this.dtpDate.Enabled = false;
            this.dtpDate.Location = new System.Drawing.Point(14, 80);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(200, 22);
            this.dtpDate.TabIndex = 4;
            // 
            // lstTracking
            // 
            this.lstTracking.Location = new System.Drawing.Point(54, 178);
            this.lstTracking.Name = "lstTracking";
            this.lstTracking.Size = new System.Drawing.Size(160, 86);
            this.lstTracking.TabIndex = 5;
            this.lstTracking.TabStop = false;
            // 
            // lblTrackingNumbers
            // 
            this.lblTrackingNumbers.Location = new System.Drawing.Point(58, 159);
            this.lblTrackingNumbers.Name = "lblTrackingNumbers";
            this.lblTrackingNumbers.Size = new System.Drawing.Size(144, 19);
            this.lblTrackingNumbers.Text = "TRACKING NUMBERS";
            // 
            // btnKey
            // 
            this.btnKey.Location = new System.Drawing.Point(10, 244);
            this.btnKey.Name = "btnKey";
            this.btnKey.Size = new System.Drawing.Size(36, 20);
            this.btnKey.TabIndex = 12;
            this.btnKey.Text = "KEY";
            this.btnKey.Click += new System.EventHandler(this.btnKey_Click);
            // 
            // lblLoop
            // 
            this.lblLoop.Enabled = false;
            this.lblLoop.Location = new System.Drawing.Point(10, 109);
            this.lblLoop.Name = "lblLoop";
            this.lblLoop.Size = new System.Drawing.Size(51, 20);
            this.lblLoop.Text = "LOOP";
            // 
            // txtLoop
            // 
            this.txtLoop.Enabled = false;
            this.txtLoop.Location = new System.Drawing.Point(67, 108);
            this.txtLoop.MaxLength = 3;
            this.txtLoop.Name = "txtLoop";
            this.txtLoop.Size = new System.Drawing.Size(41, 21);
            this.txtLoop.TabIndex = 6;
            this.txtLoop.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
            // 
            // txtDetail
            // 
            this.txtDetail.Enabled = false;
            this.txtDetail.Location = new System.Drawing.Point(67, 135);
            this.txtDetail.MaxLength = 25;
            this.txtDetail.Name = "txtDetail";
            this.txtDetail.Size = new System.Drawing.Size(147, 21);
            this.txtDetail.TabIndex = 8;
            this.txtDetail.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDetail_KeyPress);
            // 
            // lblDetail
            // 
            this.lblDetail.Enabled = false;
            this.lblDetail.Location = new System.Drawing.Point(9, 136);
            this.lblDetail.Name = "lblDetail";
            this.lblDetail.Size = new System.Drawing.Size(51, 20);
            this.lblDetail.Text = "DETAIL";
            // 
            // frmBulkScan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lblDetail);
            this.Controls.Add(this.txtDetail);
            this.Controls.Add(this.txtLoop);
            this.Controls.Add(this.lblLoop);
            this.Controls.Add(this.btnKey);
            this.Controls.Add(this.lblTrackingNumbers);
            this.Controls.Add(this.lstTracking);
            this.Controls.Add(this.dtpDate);
            this.Controls.Add(this.cboScanType);
            this.Controls.Add(this.lblScanType);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.lblBuildingScan);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "frmBulkScan";
            this.Text = "Building Scan";
            this.Deactivate += new System.EventHandler(this.frmBulkScan_Deactivate);
            this.Load += new System.EventHandler(this.frmBulkScan_Load);
            this.Activated += new System.EventHandler(this.frmBulkScan_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmBulkScan_Closing);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
