/*
 * Shows the non-voided packages of one stop and lets the user add, edit, void and re-status them
 * in the packages table, then mark the stop complete. Tracking numbers come from a Symbol barcode
 * reader or from a keypad, and both feed ProcessScan, which checks, inserts and refreshes the
 * list. The reader is created on Load, resubmitted on Activated, unhooked on Deactivate and
 * released on Closing, so scans reach this form only while it is in front. The public stopkey,
 * pickupFlag and ResiLocation fields drive every query and branch and must be set before the form
 * loads. After each change RefreshList rebuilds the ListView from the database.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace Zensania
{
	public class frmStopUpdate : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created together by InitReader and disposed and nulled by TermReader; MyReaderData is
		/// the buffer each submitted read fills.
		/// </summary>
		private Symbol.Barcode.Reader MyReader;
		private Symbol.Barcode.ReaderData MyReaderData;
		/// <summary>
		/// One delegate instance is kept so that StartRead and StopRead remove the same handler
		/// they added.
		/// </summary>
		private System.EventHandler MyEventHandler;

		/// <summary>
		/// Every query and update here is filtered by this key, and Load calls RefreshList with it,
		/// so the opener must set it before showing the form.
		/// </summary>
		public int stopkey;
		/// <summary>
		/// Chooses PU or DES as the package status, statType 2 or 1 for frmStatusCodes, the edit
		/// dialog opened on a row, and the completion rule in btnDone_Click.
		/// </summary>
		public bool pickupFlag;
		/// <summary>
		/// Written to the stop row only when a non-pickup stop is completed.
		/// </summary>
		public bool ResiLocation;

		#region Windows Form Designer generated code
		
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Button btnStatus;
		private System.Windows.Forms.Button btnAll;
		private System.Windows.Forms.Label lblStop;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.Button btnKey;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public frmStopUpdate()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Pairs each button with a key string for Global.TransDialog; the other controls keep
			// their designer text.
			Global.LangTrans[] tl = 
				new Global.LangTrans[] 
				{
					new Global.LangTrans(btnAll, "TOUT"),
					new Global.LangTrans(btnDone, "COMP")
				};

			Global.TransDialog(tl);

			// Lets a tap anywhere on a row select it, so btnStatus_Click and listView_ItemActivate
			// find a selected index.
			listView.FullRowSelect = true;
		}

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

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.btnStatus = new System.Windows.Forms.Button();
			this.btnAll = new System.Windows.Forms.Button();
			this.lblStop = new System.Windows.Forms.Label();
			this.listView = new System.Windows.Forms.ListView();
			this.btnKey = new System.Windows.Forms.Button();
			this.btnDone = new System.Windows.Forms.Button();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// btnStatus
			// 
			this.btnStatus.Location = new System.Drawing.Point(8, 12);
			this.btnStatus.Name = "btnStatus";
			this.btnStatus.Size = new System.Drawing.Size(72, 20);
			this.btnStatus.TabIndex = 0;
			this.btnStatus.Text = "STATUS";
			this.btnStatus.Click += new System.EventHandler(this.btnStatus_Click);
			// 
			// btnAll
			// 
			this.btnAll.Location = new System.Drawing.Point(160, 12);
			this.btnAll.Name = "btnAll";
			this.btnAll.Size = new System.Drawing.Size(72, 20);
			this.btnAll.TabIndex = 1;
			this.btnAll.Text = "ALL";
			this.btnAll.Click += new System.EventHandler(this.btnAll_Click);
			// 
			// lblStop
			// 
			this.lblStop.Location = new System.Drawing.Point(8, 40);
			this.lblStop.Name = "lblStop";
			this.lblStop.Size = new System.Drawing.Size(180, 20);
			this.lblStop.Text = "@STOP UPDATE";
			// 
			// listView
			// 
			this.listView.Activation = System.Windows.Forms.ItemActivation.TwoClick;
			this.listView.Columns.Add(this.columnHeader1);
			this.listView.Columns.Add(this.columnHeader2);
			this.listView.Columns.Add(this.columnHeader3);
			this.listView.Columns.Add(this.columnHeader4);
			this.listView.Location = new System.Drawing.Point(4, 64);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(232, 148);
			this.listView.TabIndex = 3;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemActivate += new System.EventHandler(this.listView_ItemActivate);
			// 
			// btnKey
			// 
			this.btnKey.Location = new System.Drawing.Point(8, 224);
			this.btnKey.Name = "btnKey";
			this.btnKey.Size = new System.Drawing.Size(72, 20);
			this.btnKey.TabIndex = 4;
			this.btnKey.Text = "KEY";
			this.btnKey.Click += new System.EventHandler(this.btnKey_Click);
			// 
			// btnDone
			// 
			this.btnDone.Location = new System.Drawing.Point(160, 224);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(72, 20);
			this.btnDone.TabIndex = 5;
			this.btnDone.Text = "DONE";
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "TRACKING NO.";
			this.columnHeader1.Width = 95;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "SHIPPER";
			this.columnHeader2.Width = 60;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "";
			this.columnHeader3.Width = 35;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "";
			this.columnHeader4.Width = 25;
			// 
			// frmStopUpdate
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.btnKey);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.lblStop);
			this.Controls.Add(this.btnAll);
			this.Controls.Add(this.btnStatus);
			this.Menu = this.mainMenu1;
			this.Name = "frmStopUpdate";
			this.Text = "@STOP UPDATE";
			this.Deactivate += new System.EventHandler(this.frmStopUpdate_Deactivate);
			this.Activated += new System.EventHandler(this.frmStopUpdate_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmStopUpdate_Closing);
			this.Load += new System.EventHandler(this.frmStopUpdate_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Returns false when a reader already exists, so Load does not submit a second read. On
		/// first use it creates a text buffer sized for the largest label, enables the reader and
		/// sets success feedback to a zero beep time with a wave file.
		/// </summary>
		private bool InitReader()
		{
			if (MyReader != null)
			{
				//Already open
				return false;
			}
			
			// Create Reader Class.
			MyReader = new Symbol.Barcode.Reader();
            MyReaderData = new Symbol.Barcode.ReaderData(Symbol.Barcode.ReaderDataTypes.Text,Symbol.Barcode.ReaderDataLengths.MaximumLabel);

			// Create a Reader Event Handler.
			MyEventHandler = new System.EventHandler(MyReader_ReadNotify);

			// Enable the reader.
			MyReader.Actions.Enable();                                       

			MyReader.Parameters.Feedback.Success.BeepTime = 0;

			MyReader.Parameters.Feedback.Success.WaveFile = "\\windows\\alarm3.wav";
			
			return true;
		}

		/// <summary>
		/// Disables before disposing, and nulling both fields turns StartRead and StopRead into
		/// no-ops and lets InitReader build a new reader later.
		/// </summary>
		private void TermReader()
		{
			if (MyReader != null)
			{
				MyReader.Actions.Disable();                     
				MyReader.Dispose();                                  
				MyReader = null;
			}

			if (MyReaderData != null)
			{
				MyReaderData.Dispose();                              
				MyReaderData = null;
			}
		}

		/// <summary>
		/// Hooks ReadNotify once, unhooking it first, each time a read is submitted. StopRead
		/// unhooks it, and the read handler calls this again after each good scan.
		/// </summary>
		private void StartRead()
		{
			// Does nothing unless InitReader has run and TermReader has not.
			if ((MyReader != null) &&
				(MyReaderData != null))
			{
				MyReader.ReadNotify -= MyEventHandler;
				MyReader.ReadNotify += MyEventHandler;
				// Submit a read.
				MyReader.Actions.Read(MyReaderData);             
			}
		}

		/// <summary>
		/// Runs on Deactivate: with the handler removed no scan is processed while another form is
		/// in front, and Flush cancels the outstanding read so Activated can submit a new one.
		/// </summary>
		private void StopRead()
		{
			if (MyReader != null)
			{
				MyReader.ReadNotify -= MyEventHandler;
				// Cancel any pending read.
				MyReader.Actions.Flush(); 
			}
		}

		private void MyReader_ReadNotify(object sender, EventArgs e)
		{
			// Results other than SUCCESS are ignored and no new read is submitted here;
			// frmStopUpdate_Activated resubmits once nothing is pending.
			Symbol.Barcode.ReaderData myData = MyReader.GetNextReaderData();

			if (myData.Result == Symbol.Results.SUCCESS)
			{
				ProcessScan(myData.Text);

				// Submit another read.
				StartRead();
			}
		}

		/// <summary>
		/// Shared by scanner and keypad input. A value failing the checksum or already counted for
		/// this stop is rejected with a message and nothing is written.
		/// </summary>
		private void ProcessScan(string scanStr)
		{
			if (!Global.UPSCheckSum(scanStr))
			{
				MessageBox.Show(Global.GetLang("Please Re-Scan BarCode", "Veuillez scanner encore"), Global.GetLang("Invalid Barcode", "No de suivi invalide"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}

			string account;

			SqlStmt da = new SqlStmt();

			if (Global.GetPackageCount(da, stopkey, true, scanStr) > 0)
			{
				MessageBox.Show(Global.GetLang("Duplicate tracking number", "No de suivi en double"), Global.GetLang("Scan Error", "Erreur de Scan"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}

            double amtdue = 0;

			// For an 18-character number the account is the six characters from index 2 and the
			// code the two from index 8; for example "1ZABC12345XXXXXXXX" gives account "ABC123"
			// and code "45".
			if (scanStr.Length == 18)
			{
				account = scanStr.Substring(2,6);
                string codcode = scanStr.Substring(8, 2);

                // The amount dialog opens only for deliveries; otherwise amtdue stays 0.
                if (Global.IsCODCode(codcode) && !pickupFlag)
                {
                    frmCODAmt CODAmt = new frmCODAmt();
                    CODAmt.lblFor.Text = Global.GetLang("for ", "pour") + scanStr;
                    CODAmt.ShowDialog();
                    amtdue = CODAmt.amtdue;
                    CODAmt.Dispose();
                    CODAmt = null;
                }
			}
			else if (scanStr[0] == 'U')
			{
				// Temporary barcoded no tracking number
				// Not a UPS package
				account = "NONUPS";
			}
			else
			{
				// Any other format asks for the account, and whatever text is entered, even empty,
				// is stored.
				frmAccount fAct = new frmAccount();
				fAct.lblFor.Text = Global.GetLang("for ", "pour") + scanStr;
				fAct.ShowDialog();
				account = fAct.txtAccount.Text;
				fAct.Dispose();
				fAct = null;
			}

            // Both timestamps share one scantime; declaredval, amtcol and remarks start empty or
            // zero and cheque starts true, and listView_ItemActivate edits them later.
            NorleRio.SqlHelper cmd = new NorleRio.SqlHelper();
            DateTime scantime = DateTime.Now;
            cmd.Add("pkgcreatetime", scantime);
            cmd.Add("pkgupdatetime", scantime);
            cmd.Add("stopkey", stopkey);
            
            if (pickupFlag)
            {
                cmd.Add("status", "PU");
            }
            else
            {
                cmd.Add("status", "DES");
            }

            cmd.Add("trackno", scanStr);
            cmd.Add("account", account);
            cmd.Add("declaredval", 0);
            cmd.Add("amtdue", amtdue);
            cmd.Add("amtcol", 0);
            cmd.Add("remarks", "");
            cmd.Add("cheque", true);
            da.ExecuteNonQuery(cmd.BuildInsert("INSERT INTO packages"));
			// The count argument follows the row change: 1 for an insert here, -1 when a package
			// is voided, 0 for edits.
			Global.AddToPkgs(stopkey, 1, scantime);

			da.Close();

			RefreshList();
			Global.FormBringToFront(this);
		}

		/// <summary>
		/// Rebuilds the list from every non-voided row of the stop. Tag keeps the full tracking
		/// number for later lookups, while Text may be shortened.
		/// </summary>
		private void RefreshList()
		{
			SqlStmt da = new SqlStmt();
			da.Execute("SELECT * FROM packages WHERE stopkey = " + stopkey.ToString() + " and status <> 'VOI'");

			listView.Items.Clear();

			while (da.Read())
			{
				ListViewItem li = new ListViewItem();

				li.Tag = da.fetch("trackno");
				li.Text = da.fetch("trackno");
				// A number starting "1Z" is shown as "Z" plus ten characters from index 8, so
				// "1ZABC12345XXXXXXXX" appears as "Z45XXXXXXXX".
				if (li.Text.Substring(0,2) == "1Z")
				{
					li.Text = "Z" + li.Text.Substring(8,10);
                }
                li.SubItems.Add(da.fetch("account"));
				li.SubItems.Add(da.fetch("status"));
				// The fourth column comes from Global.GetStopStatus on the current row.
				li.SubItems.Add(Global.GetStopStatus(da));

				listView.Items.Add(li);
			}

			da.Close();
		}

		/// <summary>
		/// Reading starts only when InitReader created a new reader; the list is loaded either way.
		/// </summary>
		private void frmStopUpdate_Load(object sender, System.EventArgs e)
		{
			if (InitReader())
			{
				StartRead();
			}

			RefreshList();
		}

		/// <summary>
		/// Statuses are reset only for a DialogResult of OK; btnDone_Click sets Yes, Abort or No,
		/// so closing through it skips the reset. The reader is released on every close.
		/// </summary>
		private void frmStopUpdate_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK)
			{
				ResetStatus();
			}

			TermReader();
		}

		/// <summary>
		/// Checking IsPending avoids submitting a second read when the earlier one is still
		/// outstanding.
		/// </summary>
		private void frmStopUpdate_Activated(object sender, System.EventArgs e)
		{
			 if (!MyReaderData.IsPending)
				{
					StartRead();
				}
		}

		private void frmStopUpdate_Deactivate(object sender, System.EventArgs e)
		{
			StopRead();
		}

		/// <summary>
		/// Keypad entry goes through the same ProcessScan path as a scan, but only when the keypad
		/// returns OK; the text is read before the dialog is disposed.
		/// </summary>
		private void btnKey_Click(object sender, System.EventArgs e)
		{
			frmKeyPad fKey = new frmKeyPad();
			fKey.SetCaption("Enter tracking no.");
			DialogResult dlgRes = fKey.ShowDialog();
			string keyStr = fKey.txtEntry.Text;
			fKey.Dispose();
			fKey = null;

			if (dlgRes == DialogResult.OK)
			{
				ProcessScan(keyStr);
			}

			Global.FormBringToFront(this);
		}

		/// <summary>
		/// Needs a selected row. The dialog opens with the row's stored status, and on OK only that
		/// package's status and update time are written.
		/// </summary>
		private void btnStatus_Click(object sender, System.EventArgs e)
		{
			if (listView.SelectedIndices.Count > 0)
			{
				frmStatusCodes sCodes = new frmStatusCodes();

				if (pickupFlag)
				{
					sCodes.statType = 2;
				}
				else
				{
					sCodes.statType = 1;
				}

				string trackNo = (string)listView.Items[listView.SelectedIndices[0]].Tag;

				SqlStmt da = new SqlStmt();
				// Doubling single quotes keeps the tracking number inside the SQL string literal;
				// O'B becomes O''B.
				da.Execute("SELECT * FROM packages WHERE stopkey = " + stopkey.ToString() + " and status <> 'VOI' and trackno = '" + trackNo.Replace("'", "''") + "'");
				da.Read();
				sCodes.statusCode = da.fetch("status");

				DialogResult dlgRes = sCodes.ShowDialog();
				string statusStr = sCodes.statusCode;
				sCodes.Dispose();
				sCodes = null;

				if (dlgRes == DialogResult.OK)
				{
					DateTime modtime = DateTime.Now;

                    NorleRio.SqlHelper cmd = new NorleRio.SqlHelper();
                    cmd.Add("pkgupdatetime", modtime);
                    cmd.Add("status", statusStr);
					da.ExecuteNonQuery(cmd.BuildUpdate("UPDATE packages", "WHERE stopkey = " + stopkey.ToString() + " and trackno = '" + trackNo.Replace("'", "''") + "' and status <> 'VOI'"));
					Global.AddToPkgs(stopkey, 0, modtime);

					RefreshList();
				}

				da.Close();

				Global.FormBringToFront(this);
			}
		}

		private void listView_ItemActivate(object sender, System.EventArgs e)
		{
			if (listView.SelectedIndices.Count > 0)
			{
				// Pickup edit: the dialog opens with declaredval in amtdue and with amtcol.
				if (pickupFlag)
				{
					frmDelPkgEdit fee = new frmDelPkgEdit();
					ListViewItem li = listView.Items[listView.SelectedIndices[0]];
					fee.lblTrackNo.Text = (string)li.Tag;
					fee.lblDelivery.Text = Global.GetLang("PICKUP PACKAGE", "PICKUP PACKAGE");
					fee.pickupFlag = pickupFlag;

					SqlStmt pg = new SqlStmt();
					pg.Execute("SELECT * FROM packages WHERE stopkey = " + stopkey.ToString() + " and trackno = '" + fee.lblTrackNo.Text.Replace("'", "''") + "' and status <> 'VOI'");
					pg.Read();
					fee.Text = Global.GetLang("@PICKUP PACKAGE EDIT", "EDITER @PICKUP");
					fee.amtdue = pg.fetchDouble("declaredval");
					fee.collect = pg.fetchDouble("amtcol");

					DateTime modtime = DateTime.Now;

                    NorleRio.SqlHelper cmd = new NorleRio.SqlHelper();
                    DialogResult dlgRes = fee.ShowDialog();
					double dval = fee.amtdue, dcol = fee.collect;
					fee.Dispose();
					fee = null;

					// No leaves the row unchanged; Cancel voids it and reports -1; any other
					// result writes the edited amounts.
					if (dlgRes != DialogResult.No)
					{
						if (dlgRes == DialogResult.Cancel)
						{
                            cmd.Add("status", "VOI");
                            cmd.Add("pkgupdatetime", modtime);
							Global.AddToPkgs(stopkey, -1, modtime);
						}
						else
						{
							if (pickupFlag)
							{
                                cmd.Add("declaredval", dval);
                                cmd.Add("amtcol", dcol);
							}
							else
							{
                                cmd.Add("amtdue", dval);
							}
						}

						// The WHERE clause excludes VOI, and it still matches while voiding
						// because the row only becomes VOI through this update.
						pg.ExecuteNonQuery(cmd.BuildUpdate("UPDATE packages", "WHERE stopkey = " + stopkey.ToString() + " and trackno = '" + ((string)li.Tag).Replace("'", "''") + "' and status <> 'VOI'"));
							
						Global.AddToPkgs(stopkey, 0, modtime);
					}
					pg.Close();
				}
				else
				{
					// Delivery edit: the dialog shows the amount due and prefills the collected
					// amount, remarks and payment type from the row.
					frmStopEdit st = new frmStopEdit();
					string trackno = (string)listView.Items[listView.SelectedIndices[0]].Tag;

					st.lblTrackNo.Text = trackno;

					SqlStmt da = new SqlStmt();
					da.Execute("SELECT * FROM packages WHERE stopkey = " + stopkey.ToString() + " and status <> 'VOI' and trackno = '" + trackno.Replace("'", "''") + "'");
					da.Read();

					st.lblDue.Text = da.fetchDouble("amtdue").ToString("####0.00");

					// Shows the stored amount collected once something was collected or cash was
					// chosen; otherwise it offers the amount due, so amtdue 25.5, amtcol 0 and
					// cheque true show "25.50".
					if (da.fetchDouble("amtcol") > 0 || !da.fetchBool("cheque"))
                    {
                        st.txtCollected.Text = da.fetchDouble("amtcol").ToString("####0.00");
                    }
                    else
                    {
                        st.txtCollected.Text = da.fetchDouble("amtdue").ToString("####0.00");
                    }

                    st.txtRemarks.Text = da.fetch("remarks");

                    // The stored payment type is shown only once the row has been edited before; a
                    // fresh row, with amtcol 0, empty remarks and cheque true, opens with neither
                    // cheque nor cash set.
                    if (da.fetchDouble("amtcol") > 0 || st.txtRemarks.Text.Length > 0 || !da.fetchBool("cheque"))
                    {
                        st.cheque = da.fetchBool("cheque");
                        st.cash = !da.fetchBool("cheque");
                    }
                    else
                    {
                        st.cheque = false;
                        st.cash = false;
                    }

                    NorleRio.SqlHelper cmd = new NorleRio.SqlHelper();
					DialogResult dlgRes = st.ShowDialog();
					bool cheque = st.cheque;
					string remarks = st.txtRemarks.Text;
					double dcol;
					try
					{
						dcol = Convert.ToDouble(st.txtCollected.Text);
					}
					catch 
					{
						dcol = 0;
					}
					st.Dispose();
					st = null;
				
					// Only Yes saves; da still holds the row read before the dialog opened.
					if (dlgRes == DialogResult.Yes)
					{
						DateTime modtime = DateTime.Now;

                        cmd.Add("pkgupdatetime", modtime);
                        cmd.Add("cheque", cheque);
                        cmd.Add("remarks", remarks);
                        // A stored amount due of 0 is replaced by the amount collected, so
                        // collecting 12 on such a row sets both to 12.
                        if (da.fetchDouble("amtdue") == 0)
                        {
                            cmd.Add("amtdue", dcol);
                        }
                        cmd.Add("amtcol", dcol);

						da.ExecuteNonQuery(cmd.BuildUpdate("UPDATE packages", "WHERE stopkey = " + stopkey.ToString() + " and status <> 'VOI' and trackno = '" + trackno.Replace("'", "''") + "'"));
	
						Global.AddToPkgs(stopkey, 0, modtime);
					}
					da.Close();
				}
			}

			// Runs even when no row was selected.
			RefreshList();
			Global.FormBringToFront(this);
		}

		/// <summary>
		/// Sets every non-voided package of the stop back to PU or DES with the current time.
		/// </summary>
		private void ResetStatus()
		{
			SqlStmt da = new SqlStmt();

            NorleRio.SqlHelper cmd = new NorleRio.SqlHelper();
            cmd.Add("pkgupdatetime", DateTime.Now);
            
			if (pickupFlag)
			{
                cmd.Add("status", "PU");
			}
			else
			{
                cmd.Add("status", "DES");
			}

            da.ExecuteNonQuery(cmd.BuildUpdate("UPDATE packages", "WHERE stopkey = " + stopkey.ToString() + " and status <> 'VOI'"));
			
			da.Close();
		}

		/// <summary>
		/// Applies one chosen status to every non-voided package of the stop, and only on OK.
		/// </summary>
		private void btnAll_Click(object sender, System.EventArgs e)
		{
			frmStatusCodes sCodes = new frmStatusCodes();

			if (pickupFlag)
			{
				sCodes.statType = 2;
			}
			else
			{
				sCodes.statType = 1;
			}

			DialogResult dlgRes = sCodes.ShowDialog();
			string statusStr = sCodes.statusCode;
			sCodes.Dispose();
			sCodes = null;

			if (dlgRes == DialogResult.OK)
			{
                DateTime updtime = DateTime.Now;
				Global.AddToPkgs(stopkey, 0, updtime);

				SqlStmt da = new SqlStmt();

                NorleRio.SqlHelper cmd = new NorleRio.SqlHelper();
                cmd.Add("pkgupdatetime", DateTime.Now);
                cmd.Add("status", statusStr);

                da.ExecuteNonQuery(cmd.BuildUpdate("UPDATE packages", "WHERE stopkey = " + stopkey.ToString() + " and status <> 'VOI'"));

				da.Close();

				RefreshList();
			}

			Global.FormBringToFront(this);
		}

		/// <summary>
		/// Delivery stops may complete only when no package is still DES, and pickup stops only
		/// when Global.GetPackageCount(da, stopkey, false) is above zero. Yes marks the stop C with
		/// completion times and sent false; No resets delivery statuses and returns Abort; when the
		/// rule fails the result is No. Setting DialogResult closes the modal form.
		/// </summary>
		private void btnDone_Click(object sender, System.EventArgs e)
		{
			SqlStmt da = new SqlStmt();
			da.Execute("SELECT * FROM packages WHERE stopkey = " + stopkey.ToString() + " and status = 'DES'");

			if (((!pickupFlag) && (!da.Read())) ||
				((pickupFlag) && (Global.GetPackageCount(da, stopkey, false) > 0)))
			{
				if (MessageBox.Show(Global.GetLang("Complete this stop?", "Terminer cet arret?"), Global.GetLang("STOP STATUS", "STATUT D'ARRET"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
                    DateTime modtime = DateTime.Now;

				    NorleRio.SqlHelper cmd = new NorleRio.SqlHelper();
                    cmd.Add("completed", modtime);
                    cmd.Add("stopupdated", modtime);
                    cmd.Add("status", "C");
				    cmd.Add("sent", false);
				    if (!pickupFlag)
				    {
                        cmd.Add("residential", ResiLocation);
				    }

                    da.ExecuteNonQuery(cmd.BuildUpdate("UPDATE stop", "WHERE stopkey = " + stopkey.ToString()));
                    
                    this.DialogResult = DialogResult.Yes;
				}
				else
				{
					if (!pickupFlag)
					{
						// Only delivery stops are reset on No; pickup statuses stay as set.
						ResetStatus();
					}

					this.DialogResult = DialogResult.Abort;
				}
			}
			else
			{
				this.DialogResult = DialogResult.No;
			}
			
			da.Close();
		}
	}
}
