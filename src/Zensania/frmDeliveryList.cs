/*
 * Shows and edits the packages of one stop, identified by stopkey, for either pickup or delivery
 * depending on pickupFlag. Barcode reads and keypad entries both go through ProcessScan, which
 * validates the code, rejects duplicates, works out the account, asks for a COD amount when
 * needed, stores the package and reloads the list. The scanner follows the form's lifecycle: Load
 * creates it and starts a read, Activated resubmits, Deactivate cancels and Closing releases it.
 * Activating a row opens an edit dialog that can void the package or change its amounts. Done and
 * Stop both run SaveStop, which deletes an empty stop, and close the form with a DialogResult that
 * reports both the button pressed and the deletion.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web.Services.Protocols;
using System.Drawing;
using NorleRio;

#endregion

namespace Zensania
{
    public class frmDeliveryList : System.Windows.Forms.Form
    {

        private Symbol.Barcode.Reader MyReader;
        private Symbol.Barcode.ReaderData MyReaderData;
        private System.EventHandler MyEventHandler;

        /// <summary>
        /// Prefills the account dialog with the account last used for a scan that is not 18
        /// characters long.
        /// </summary>
        private string lastAccount = "";

        /// <summary>
        /// Must be set by the caller before the form loads, because Load lists packages by this key
        /// and every query filters on it.
        /// </summary>
        public int stopkey;
        /// <summary>
        /// Recomputed by RefreshList as the number of non-void rows, which replaces any increment
        /// made in ProcessScan.
        /// </summary>
        private int pkgcnt;
        public bool pickupFlag;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblPkg;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.Button btnKey;
        private System.Windows.Forms.Button btnDone;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        public System.Windows.Forms.Label lblCust;
        private System.Windows.Forms.Button btnStop;
        public System.Windows.Forms.Label lblDelivery;
        public frmDeliveryList()
        {
            InitializeComponent();

            Global.TransDialog(new Global.LangTrans[]{
                new Global.LangTrans(this.lblDelivery, "COLIS FOR LIVR"),
                new Global.LangTrans(this, "COLIS FOR LIVR")}
            );

            this.listView.FullRowSelect = true;
        }


        /// <summary>
        /// Returns false when a reader already exists, so Load starts a read only when it created
        /// the reader. The handler is built here but attached only by StartRead.
        /// </summary>
        bool InitReader()
        {
            if (this.MyReader != null)
                return false;

            this.MyReader = new Symbol.Barcode.Reader();
            this.MyReaderData = new Symbol.Barcode.ReaderData(Symbol.Barcode.ReaderDataTypes.Text, Symbol.Barcode.ReaderDataLengths.MaximumLabel);
            this.MyEventHandler = new System.EventHandler(this.MyReader_ReadNotify);
            this.MyReader.Actions.Enable();
            // Replaces the success beep with a played sound file.
            this.MyReader.Parameters.Feedback.Success.BeepTime = 0;
            this.MyReader.Parameters.Feedback.Success.WaveFile = @"\windows\alarm3.wav";
            return true;
        }

        void TermReader()
        {
            // release scanner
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

        void StartRead()
        {
            if (this.MyReader != null && this.MyReaderData != null)
            {
                // Submit a read, with the handler hooked once however often this runs.
                this.MyReader.ReadNotify -= this.MyEventHandler;
                this.MyReader.ReadNotify += this.MyEventHandler;
                // The read is asynchronous, and its result arrives later through ReadNotify.
                this.MyReader.Actions.Read(this.MyReaderData);
            }
        }
        void StopRead()
        {
            if (this.MyReader != null)
            {
                // Cancel a read.
                this.MyReader.ReadNotify -= this.MyEventHandler;
                // Flush cancels the pending read after the handler is detached, so a cancelled
                // read cannot reach ProcessScan.
                this.MyReader.Actions.Flush();
            }
        }

        /// <summary>
        /// Only a successful read submits the next one. After a failed read, no new read is pending
        /// until the form is activated again.
        /// </summary>
        private void MyReader_ReadNotify(object sender, System.EventArgs e)
        {
            // Retrieve a complete ReaderData instance.
            Symbol.Barcode.ReaderData TempReadData = this.MyReader.GetNextReaderData();

            // Check if the read was successful.
            if (TempReadData.Result == Symbol.Results.SUCCESS)
            {
                this.ProcessScan(TempReadData.Text);

                // Submit a duplicate read.
                this.StartRead();
            }
        }

        private void frmDeliveryList_Load(object sender, System.EventArgs e)
        {
            // form initial load
            if (InitReader())
                this.StartRead();

            // Runs even when the reader already existed, so the list always reflects the database
            // on load.
            this.RefreshList();
        }

        /// <summary>
        /// Every new package follows this path: checksum check, then a duplicate check against this
        /// stop's packages, then account and COD handling, then the insert and a list reload.
        /// </summary>
        private void ProcessScan(string scanStr)
        {
            if (!Global.UPSCheckSum(scanStr))
            {
                MessageBox.Show(Global.GetLang("Please Re-Scan BarCode", "Veuillez scanner encore"),
                    Global.GetLang("Invalid Barcode", "No de suivi invalide"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            else
            {
                SqlStmt s = new SqlStmt();

                if (Global.GetPackageCount(s, this.stopkey, true, scanStr) > 0)
                {
                    MessageBox.Show(Global.GetLang("Duplicate tracking number", "No de suivi en double"),
                        Global.GetLang("Scan Error", "Erreur de Scan"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    string account;

                    double amountCOD = 0.0;
                    // In an 18-character code, characters 2 to 7 are the account and characters 8
                    // and 9 are the service. For example, 1Z9999990112345678 gives account 999999
                    // and service 01.
                    if (scanStr.Length == 18)
                    {
                        account = scanStr.Substring(2, 6);

                        // A COD amount is asked for only on deliveries. Pickups keep 0.
                        if (!pickupFlag)
                        {
                            string service = scanStr.Substring(8, 2);
                            if (Global.IsCODCode(service))
                            {
                                // get cod amount
                                frmCODAmt f = new frmCODAmt();
                                f.lblFor.Text = Global.GetLang("for ", "pour") + scanStr;
                                f.ShowDialog();
                                amountCOD = f.amtdue;
                                f.Dispose();
                                f = null;
                            }
                        }

                    }
                    else
                    {
                        // Codes of other lengths that start with U get a fixed account name. All
                        // others prompt the user, and in both cases the result becomes
                        // lastAccount.
                        if (scanStr[0] == 'U')
                            account = "NONUPS";
                        else
                        {
                            frmAccount f = new frmAccount();
                            f.lblFor.Text = Global.GetLang("for ", "pour") + scanStr;
                            f.txtAccount.Text = lastAccount;
                            f.ShowDialog();

                            account = f.txtAccount.Text;

                            f.Dispose();
                            f = null;
                        }

                        lastAccount = account;
                    }

                    // add package to database
                    Global.AddNewPackage(this.stopkey, pickupFlag, scanStr, account, amountCOD, 0, 0);
                    pkgcnt++;
                    UpdatePkgCnt();
                    this.RefreshList();
                }

                s.Close();
            }

            // Brings the form back to the front after any message box or dialog opened above.
            Global.FormBringToFront(this);
        }

        void UpdatePkgCnt()
        {
            this.lblPkg.Text = "PKG=" + pkgcnt.ToString();
        }


        /// <summary>
        /// Rebuilds the list from the database, leaving out voided rows and counting the rest into
        /// pkgcnt.
        /// </summary>
        void RefreshList()
        {
            SqlStmt s = new SqlStmt();
            s.Execute("SELECT * FROM packages WHERE stopkey = " + this.stopkey.ToString() + " and status <> 'VOI'");

            this.listView.Items.Clear();
            pkgcnt = 0;
            while (s.Read())
            {
                ListViewItem item = new ListViewItem();

                // Tag keeps the full tracking number for the edit lookup, since the displayed text
                // may be shortened.
                item.Tag = s.fetch("trackno"); 

                item.Text = s.fetch("trackno");

                // remove extraneous info from tracking code
                if (item.Text.Substring(0, 2) == "1Z")
                {
                    item.Text = "Z" + item.Text.Substring(8, 10);
                }
                item.SubItems.Add(s.fetch("account"));
                item.SubItems.Add(Global.GetStopStatus(s));
                this.listView.Items.Add(item);

                pkgcnt++;

            }

            UpdatePkgCnt();
            s.Close();
        }

        private void frmDeliveryList_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TermReader();
        }

        private void frmDeliveryList_Activated(object sender, System.EventArgs e)
        {
            // Skips submitting a read when one is already pending, so one reader data buffer never
            // gets two reads.
            if (!MyReaderData.IsPending)
                StartRead();
        }

        private void frmDeliveryList_Deactivate(object sender, System.EventArgs e)
        {
            StopRead();
        }



        /// <summary>
        /// Keyed entries pass through the same ProcessScan checks as scans. The text is read before
        /// the keypad is disposed.
        /// </summary>
        private void btnKey_Click(object sender, System.EventArgs e)
        {
            frmKeyPad f = new frmKeyPad();

            f.SetCaption("Enter tracking no.");

            DialogResult d = f.ShowDialog();
            string entry = f.txtEntry.Text;

            f.Dispose();
            f = null;

            if (d == DialogResult.OK)
            {

                this.ProcessScan(entry);
            }
        }


        /// <summary>
        /// Dialog results mean: No leaves the row untouched, Cancel voids it and adds -1 through
        /// AddToPkgs, and any other result saves the edited amounts. Every result except No also
        /// calls AddToPkgs with 0 and the same timestamp.
        /// </summary>
        private void listView_ItemActivate(object sender, System.EventArgs e)
        {
            if (this.listView.SelectedIndices.Count == 0)
                return;

            ListViewItem i = this.listView.Items[this.listView.SelectedIndices[0]];

            frmDelPkgEdit f = new frmDelPkgEdit();


            f.lblTrackNo.Text = (string) i.Tag;

            f.pickupFlag = this.pickupFlag;

            SqlStmt s = new SqlStmt();
            // Single quotes in the tracking number are doubled to keep the SQL literal intact.
            // Only the first non-void match is read.
            s.Execute("SELECT * FROM packages WHERE stopkey = " + this.stopkey.ToString() + " and trackno = '" + f.lblTrackNo.Text.Replace("'", "''") + "' and status <> 'VOI'");
            s.Read();

            if (pickupFlag)
            {
                f.Text = Global.GetLang("@PICKUP PACKAGE EDIT", "EDITER @PICKUP");
                f.amtdue = s.fetchDouble("declaredval");
                f.collect = s.fetchDouble("amtcol");
            }
            else
            {
                f.Text = Global.GetLang("DELIVERY PACKAGE EDIT", "EDITER COLIS");
                f.amtdue = s.fetchDouble("amtdue");
            }


            // The timestamp is taken before the dialog opens, so a void records when editing
            // started rather than when it was confirmed.
            DateTime dt = DateTime.Now;
            SqlHelper sqlh = new SqlHelper();


            DialogResult d = f.ShowDialog();

            if (d != DialogResult.No)
            {
                if (d == DialogResult.Cancel)
                {
                    // VOID IT
                    sqlh.Add("status", "VOI");
                    sqlh.Add("pkgupdatetime", dt);

                    Global.AddToPkgs(this.stopkey, -1, dt);
                }
                else if (pickupFlag)
                {
                    sqlh.Add("declaredval", f.amtdue);
                    sqlh.Add("amtcol", f.collect);
                }
                else
                {
                    sqlh.Add("amtdue", f.amtdue);
                }

                // The same non-void filter as the SELECT, so the update and the void act on the
                // row that was edited.
                s.ExecuteNonQuery(sqlh.BuildUpdate("UPDATE packages",
                    "WHERE stopkey = " + this.stopkey.ToString()
                    + " and trackno = '" + ((string) i.Tag).Replace("'", "''") + "' and status <> 'VOI'"));

                Global.AddToPkgs(this.stopkey, 0, dt);
            }
            s.Close();

            f.Dispose();
            f = null;

            this.RefreshList();

            Global.FormBringToFront(this);
        }

        /// <summary>
        /// Returns true only when the stop has no packages and was deleted along with its voided
        /// package rows. A stop with packages is left as it is.
        /// </summary>
        private bool SaveStop()
        {
            bool fDeleted = false;
            SqlStmt s = new SqlStmt();


                
                if (Global.GetPackageCount(s, this.stopkey, true) == 0)
                {
                    // no packages so do not save stop

                    // remove void packages
                    s.ExecuteNonQuery("DELETE FROM packages WHERE stopkey = " + this.stopkey.ToString() + " and status = 'VOI'");

                    // delete stop
                    s.ExecuteNonQuery("DELETE FROM stop WHERE stopkey = " + this.stopkey.ToString());

                    fDeleted = true;
                }

                s.Close();

            return fDeleted;
        }

        private void btnDone_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult closes the modal form. Yes means the stop was deleted, and OK
            // means it was kept.
            if (SaveStop())
                this.DialogResult = DialogResult.Yes;
            else
                this.DialogResult = DialogResult.OK;
        }

        private void btnStop_Click(object sender, System.EventArgs e)
        {
            // Stop reports Retry when the stop was deleted and No when it was kept, which tells
            // the caller apart from the Done results.
            if (SaveStop())
                this.DialogResult = DialogResult.Retry;
            else   
                this.DialogResult = DialogResult.No;
        }

        #region Windows Form Designer generated code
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
            this.lblDelivery = new System.Windows.Forms.Label();
            this.lblCust = new System.Windows.Forms.Label();
            this.lblPkg = new System.Windows.Forms.Label();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.btnKey = new System.Windows.Forms.Button();
            this.btnDone = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDelivery
            // 
            this.lblDelivery.Location = new System.Drawing.Point(12, 8);
            this.lblDelivery.Name = "lblDelivery";
            this.lblDelivery.Size = new System.Drawing.Size(188, 20);
            this.lblDelivery.Text = "DELIVERY PACKAGE";
            // 
            // lblCust
            // 
            this.lblCust.Location = new System.Drawing.Point(8, 32);
            this.lblCust.Name = "lblCust";
            this.lblCust.Size = new System.Drawing.Size(156, 20);
            this.lblCust.Text = "customer";
            // 
            // lblPkg
            // 
            this.lblPkg.Location = new System.Drawing.Point(168, 32);
            this.lblPkg.Name = "lblPkg";
            this.lblPkg.Size = new System.Drawing.Size(68, 20);
            this.lblPkg.Text = "PKG=0";
            // 
            // listView
            // 
            this.listView.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.listView.Columns.Add(this.columnHeader1);
            this.listView.Columns.Add(this.columnHeader2);
            this.listView.Columns.Add(this.columnHeader3);
            this.listView.FullRowSelect = true;
            this.listView.Location = new System.Drawing.Point(8, 60);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(224, 180);
            this.listView.TabIndex = 3;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemActivate += new System.EventHandler(this.listView_ItemActivate);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "TRACKING NO.";
            this.columnHeader1.Width = 127;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "SHIPPER";
            this.columnHeader2.Width = 60;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "";
            this.columnHeader3.Width = 20;
            // 
            // btnKey
            // 
            this.btnKey.Location = new System.Drawing.Point(8, 256);
            this.btnKey.Name = "btnKey";
            this.btnKey.Size = new System.Drawing.Size(68, 20);
            this.btnKey.TabIndex = 4;
            this.btnKey.Text = "KEY";
            this.btnKey.Click += new System.EventHandler(this.btnKey_Click);
            // 
            // btnDone
            // 
            this.btnDone.Location = new System.Drawing.Point(163, 256);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(68, 20);
            this.btnDone.TabIndex = 6;
            this.btnDone.Text = "DONE";
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(86, 256);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(68, 20);
            this.btnStop.TabIndex = 5;
            this.btnStop.Text = "@STOP";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // frmDeliveryList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.btnKey);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.lblPkg);
            this.Controls.Add(this.lblCust);
            this.Controls.Add(this.lblDelivery);
            this.Name = "frmDeliveryList";
            this.Text = "Delivery List";
            this.Deactivate += new System.EventHandler(this.frmDeliveryList_Deactivate);
            this.Load += new System.EventHandler(this.frmDeliveryList_Load);
            this.Activated += new System.EventHandler(this.frmDeliveryList_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmDeliveryList_Closing);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
