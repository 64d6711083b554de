/*
 * Edits one delivery stop for the manifest date. It loads an existing stop row by date and daily
 * sequence, lets the user fill in name and address by hand or from the customer list, and saves
 * through the Global helpers. Callers set maniDate, dailySeqno and insertFlag before the form
 * loads, since Load reads them once. The package and done buttons both need Global.CheckPostal to
 * return false and the customer save to succeed. Both then write the stop through
 * Global.UpdateStopRecord, which may change insertFlag and dailySeqno by reference.
 */
namespace Zensania
{
	public class frmDeliveryStop : System.Windows.Forms.Form
	{
		public int dailySeqno;
		public bool insertFlag;
		/// <summary>
		/// Key of the loaded stop row, kept from Load for the done button; -1 marks a completed
		/// stop so btnStop_Click refuses to act on it.
		/// </summary>
		int stopkey;
		public System.DateTime maniDate;
		private Keypop keybd;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblDelivery;
		private System.Windows.Forms.Button btnSearch;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblAddr;
		private System.Windows.Forms.TextBox txtAddr;
		private System.Windows.Forms.Label lblCity;
		private System.Windows.Forms.TextBox txtCity;
		private System.Windows.Forms.Label lblProv;
		private System.Windows.Forms.Label lblPostal;
		private System.Windows.Forms.TextBox txtPostal;
		private System.Windows.Forms.Label lblStat;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblPkg;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Button btnPackage;
		private System.Windows.Forms.TextBox txtProv;

		public frmDeliveryStop()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Global.TransDialog(
				new Global.LangTrans(lblDelivery, "LIVRAISON"),
				new Global.LangTrans(this, "LIVRAISON"),
				new Global.LangTrans(btnSearch, "CHERCHE"),
				new Global.LangTrans(lblName, "NOM"),
				new Global.LangTrans(lblAddr, "ADR"),
				new Global.LangTrans(lblCity, "VILLE"),
				new Global.LangTrans(btnPackage, "COLIS"),
				new Global.LangTrans(lblStat, "STATUT"),
				new Global.LangTrans(lblStatus, "Termine"));
			// Defaults from settings for a new stop; Load overwrites them when an existing stop is
			// read.
			this.txtProv.Text = MyAppSettings.Default.DefProvince;
			this.txtCity.Text = MyAppSettings.Default.DefCity;
			// Replaces the designer text "Completed"; Load sets it back only for a stop whose
			// status is "C".
			this.lblStatus.Text = Global.GetLang("Pending", "En attente");
			// Registers each text box with the pop-up keyboard under a caption in the current
			// language.
			keybd = new Keypop();
			keybd.Add(txtAddr, Global.GetLang("ADDRESS","ADDRESSE"));
			keybd.Add(txtCity, Global.GetLang("CITY","VILLE"));
			keybd.Add(txtName, Global.GetLang("NAME","NOM"));
			keybd.Add(txtPostal, Global.GetLang("POSTAL","POSTAL"));
			keybd.Add(txtProv, Global.GetLang("PROVINCE","PROVINCE"));
		}

		private void frmDeliveryStop_Load(object sender, System.EventArgs e)
		{
			// Done stays disabled unless Load finds an open stop with at least one package.
			this.btnStop.Enabled = false;

			// A non-negative sequence without the insert flag means an existing stop to show;
			// otherwise the form keeps its defaults and stopkey is not read.
			if(dailySeqno >= 0 && !insertFlag)
			{
				SqlStmt sSql = new SqlStmt();
				// The timestamp literal matches rows scheduled at midnight of maniDate with the
				// given daily sequence; only the first row read is used.
				sSql.Execute("SELECT * FROM stop WHERE schdate = {ts '" + maniDate.ToString("yyyy-MM-dd")
					+" 00:00:00'} and dailyseq = " + dailySeqno.ToString());

				if(sSql.Read())
				{
					int iPkg = sSql.fetchInt("pkgs");
					this.lblPkg.Text = "PKG=" + iPkg.ToString();
					stopkey = sSql.fetchInt("stopkey");
					this.txtName.Text = sSql.fetch("custname");
					this.txtAddr.Text = sSql.fetch("address");
					this.txtCity.Text = sSql.fetch("city");
					this.txtProv.Text = sSql.fetch("prov");
					this.txtPostal.Text = sSql.fetch("postal");
					if(sSql.fetch("status")=="C")
					{	// If the stop is completed then lockout the ability to add or update records
						stopkey = -1;
						this.lblStatus.Text = Global.GetLang("Completed", "Termine");
						btnPackage.Enabled = false;
						btnSearch.Enabled = false;
					}
					else
						if(iPkg > 0)
						{
							/* If the stop has some packages, then allow the driver
							 to mark to as complete. Otherwise, the driver may not complete the stop. */
							btnStop.Enabled = true;
						}
					}

					sSql.Close();
				}
			}

			private void btnSearch_Click(object sender, System.EventArgs e)
			{
				frmCustList custList = new frmCustList();
				// Seeds the search with the typed name and fills the list before it is shown.
				custList.txtSearch.Text = txtName.Text;
				custList.RefreshCust();
				if(custList.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
				{
					SqlStmt sSql = new SqlStmt();
					// Doubling single quotes keeps a name with an apostrophe inside the SQL string
					// literal; only the first customer with that exact name is copied into the
					// five fields.
					sSql.Execute("SELECT * FROM customer WHERE name = '"
						+ custList.selectedName.Replace("'","''") + "'");
					if(sSql.Read())
					{
						this.txtName.Text = sSql.fetch("name");
						this.txtAddr.Text = sSql.fetch("address");
						this.txtCity.Text = sSql.fetch("city");
						this.txtProv.Text = sSql.fetch("prov");
						this.txtPostal.Text = sSql.fetch("postal");
					}
					sSql.Close();
				}
				
				custList.Dispose();
				custList = null;
				// Returns focus to this form after the child dialog is gone.
				Global.FormBringToFront(this);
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
				this.lblDelivery = new System.Windows.Forms.Label();
				this.btnSearch = new System.Windows.Forms.Button();
				this.lblName = new System.Windows.Forms.Label();
				this.txtName = new System.Windows.Forms.TextBox();
				this.lblAddr = new System.Windows.Forms.Label();
				this.txtAddr = new System.Windows.Forms.TextBox();
				this.lblCity = new System.Windows.Forms.Label();
				this.txtCity = new System.Windows.Forms.TextBox();
				this.lblProv = new System.Windows.Forms.Label();
				this.lblPostal = new System.Windows.Forms.Label();
				this.txtPostal = new System.Windows.Forms.TextBox();
				this.lblStat = new System.Windows.Forms.Label();
				this.lblStatus = new System.Windows.Forms.Label();
				this.lblPkg = new System.Windows.Forms.Label();
				this.btnStop = new System.Windows.Forms.Button();
				this.btnPackage = new System.Windows.Forms.Button();
				this.txtProv = new System.Windows.Forms.TextBox();
				this.SuspendLayout();
				// 
				// lblDelivery
				// 
				this.lblDelivery.Location = new System.Drawing.Point(4, 4);
				this.lblDelivery.Name = "lblDelivery";
				this.lblDelivery.Size = new System.Drawing.Size(136, 20);
				this.lblDelivery.Text = "DELIVERY STOP";
				// 
				// btnSearch
				// 
				this.btnSearch.Location = new System.Drawing.Point(152, 4);
				this.btnSearch.Name = "btnSearch";
				this.btnSearch.Size = new System.Drawing.Size(72, 20);
				this.btnSearch.TabIndex = 1;
				this.btnSearch.Text = "SEARCH";
				this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
				// 
				// lblName
				// 
				this.lblName.Location = new System.Drawing.Point(4, 32);
				this.lblName.Name = "lblName";
				this.lblName.Size = new System.Drawing.Size(52, 20);
				this.lblName.Text = "NAME";
				// 
				// txtName
				// 
				this.txtName.Location = new System.Drawing.Point(60, 32);
				this.txtName.MaxLength = 25;
				this.txtName.Name = "txtName";
				this.txtName.Size = new System.Drawing.Size(168, 21);
				this.txtName.TabIndex = 3;
				this.txtName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtName_KeyPress);
				// 
				// lblAddr
				// 
				this.lblAddr.Location = new System.Drawing.Point(4, 64);
				this.lblAddr.Name = "lblAddr";
				this.lblAddr.Size = new System.Drawing.Size(52, 20);
				this.lblAddr.Text = "ADDR";
				// 
				// txtAddr
				// 
				this.txtAddr.Location = new System.Drawing.Point(60, 64);
				this.txtAddr.MaxLength = 30;
				this.txtAddr.Name = "txtAddr";
				this.txtAddr.Size = new System.Drawing.Size(168, 21);
				this.txtAddr.TabIndex = 6;
				this.txtAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtName_KeyPress);
				// 
				// lblCity
				// 
				this.lblCity.Location = new System.Drawing.Point(4, 96);
				this.lblCity.Name = "lblCity";
				this.lblCity.Size = new System.Drawing.Size(52, 20);
				this.lblCity.Text = "CITY";
				// 
				// txtCity
				// 
				this.txtCity.Location = new System.Drawing.Point(60, 96);
				this.txtCity.MaxLength = 30;
				this.txtCity.Name = "txtCity";
				this.txtCity.Size = new System.Drawing.Size(168, 21);
				this.txtCity.TabIndex = 9;
				this.txtCity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtName_KeyPress);
				// 
				// lblProv
				// 
				this.lblProv.Location = new System.Drawing.Point(4, 128);
				this.lblProv.Name = "lblProv";
				this.lblProv.Size = new System.Drawing.Size(52, 20);
				this.lblProv.Text = "PROV";
				// 
				// lblPostal
				// 
				this.lblPostal.Location = new System.Drawing.Point(4, 160);
				this.lblPostal.Name = "lblPostal";
				this.lblPostal.Size = new System.Drawing.Size(52, 20);
				this.lblPostal.Text = "POSTAL";
				// 
				// txtPostal
				// 
				this.txtPostal.Location = new System.Drawing.Point(60, 160);
				this.txtPostal.MaxLength = 6;
				this.txtPostal.Name = "txtPostal";
				this.txtPostal.Size = new System.Drawing.Size(92, 21);
				this.txtPostal.TabIndex = 15;
				this.txtPostal.Tag = "1";
				this.txtPostal.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPostal_KeyPress);
				// 
				// lblStat
				// 
				this.lblStat.Location = new System.Drawing.Point(4, 192);
				this.lblStat.Name = "lblStat";
				this.lblStat.Size = new System.Drawing.Size(52, 20);
				this.lblStat.Text = "STATUS";
				// 
				// lblStatus
				// 
				this.lblStatus.Location = new System.Drawing.Point(60, 192);
				this.lblStatus.Name = "lblStatus";
				this.lblStatus.Size = new System.Drawing.Size(104, 20);
				this.lblStatus.Text = "Completed";
				// 
				// lblPkg
				// 
				this.lblPkg.Location = new System.Drawing.Point(172, 192);
				this.lblPkg.Name = "lblPkg";
				this.lblPkg.Size = new System.Drawing.Size(60, 20);
				this.lblPkg.Text = "PKG=0";
				// 
				// btnStop
				// 
				this.btnStop.Location = new System.Drawing.Point(4, 224);
				this.btnStop.Name = "btnStop";
				this.btnStop.Size = new System.Drawing.Size(72, 20);
				this.btnStop.TabIndex = 22;
				this.btnStop.Text = "DONE";
				this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
				// 
				// btnPackage
				// 
				this.btnPackage.Location = new System.Drawing.Point(160, 224);
				this.btnPackage.Name = "btnPackage";
				this.btnPackage.Size = new System.Drawing.Size(72, 20);
				this.btnPackage.TabIndex = 23;
				this.btnPackage.Text = "ADD PKG";
				this.btnPackage.Click += new System.EventHandler(this.btnPackage_Click);
				// 
				// txtProv
				// 
				this.txtProv.Location = new System.Drawing.Point(60, 128);
				this.txtProv.MaxLength = 2;
				this.txtProv.Name = "txtProv";
				this.txtProv.Size = new System.Drawing.Size(80, 21);
				this.txtProv.TabIndex = 10;
				this.txtProv.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtProv_KeyPress);
				// 
				// frmDeliveryStop
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
				this.AutoScroll = true;
				this.ClientSize = new System.Drawing.Size(240, 268);
				this.Controls.Add(this.txtProv);
				this.Controls.Add(this.btnPackage);
				this.Controls.Add(this.btnStop);
				this.Controls.Add(this.lblPkg);
				this.Controls.Add(this.lblStatus);
				this.Controls.Add(this.lblStat);
				this.Controls.Add(this.txtPostal);
				this.Controls.Add(this.lblPostal);
				this.Controls.Add(this.lblProv);
				this.Controls.Add(this.txtCity);
				this.Controls.Add(this.lblCity);
				this.Controls.Add(this.txtAddr);
				this.Controls.Add(this.lblAddr);
				this.Controls.Add(this.txtName);
				this.Controls.Add(this.lblName);
				this.Controls.Add(this.btnSearch);
				this.Controls.Add(this.lblDelivery);
				this.Menu = this.mainMenu1;
				this.Name = "frmDeliveryStop";
				this.Text = "Delivery Stop";
				this.Load += new System.EventHandler(this.frmDeliveryStop_Load);
				this.ResumeLayout(false);
			}
			#endregion

			private void btnStop_Click(object sender, System.EventArgs e)
			{
				// The conditions run left to right and stop at the first failure: an existing
				// stop, not completed (stopkey >= 0), the postal check, then the customer save, so
				// the save only runs when the earlier tests pass.
				if(dailySeqno >= 0 && !insertFlag 
					&& stopkey >= 0
					&& !Global.CheckPostal(txtPostal)
					&& Global.UpdateCustomer(txtName.Text, txtAddr.Text, txtCity.Text, txtProv.Text, txtPostal.Text))
				{
					// Writes the stop as type "D" and keeps the returned key so the summary shows
					// that stop.
					stopkey = Global.UpdateStopRecord(maniDate, ref insertFlag, ref dailySeqno,
						txtName.Text, txtAddr.Text, txtCity.Text, txtProv.Text, txtPostal.Text,
						"D");
					frmStopSummary stopSummary = new frmStopSummary();
					stopSummary.stopkey = stopkey;
					stopSummary.ShowDialog();
					stopSummary.Dispose();
					stopSummary = null;

					Global.FormBringToFront(this);

					this.Close();

				}
			}

			private void btnPackage_Click(object sender, System.EventArgs e)
			{
				if(
					!Global.CheckPostal(txtPostal)
					&& Global.UpdateCustomer(txtName.Text, txtAddr.Text, txtCity.Text, txtProv.Text, txtPostal.Text))
				{
					frmDeliveryList pkglist = new frmDeliveryList();

					pkglist.pickupFlag = false;
					pkglist.Text = Global.GetLang("DELIVERY PACKAGE LIST", "LISTE DE COLIS POUR LIV.");

					// The stop is written before the list opens so the list has a key to attach
					// packages to, even for a new stop.
					pkglist.stopkey = Global.UpdateStopRecord(maniDate, ref insertFlag, ref dailySeqno, 
						txtName.Text, txtAddr.Text, txtCity.Text, txtProv.Text, txtPostal.Text,
						"D");

					pkglist.lblCust.Text = txtName.Text;
					System.Windows.Forms.DialogResult retFlag = pkglist.ShowDialog();
					// Read back after the dialog closes so the summary uses whatever key the list
					// left.
					int stopKey = pkglist.stopkey;
					pkglist.Dispose();
					pkglist = null;

					if(retFlag == System.Windows.Forms.DialogResult.Yes
						||retFlag == System.Windows.Forms.DialogResult.Retry)
					{
						//Renumbering the dailyseq on all the stops. Necessary incase the stop was deleted by the user
						SqlStmt sDaily = new SqlStmt();
						// A second statement does the updates because sDaily is still reading its
						// result set.
						SqlStmt sDailyUpd = new SqlStmt();

						// Walks the day's stops in dailyseq order and rewrites only rows out of
						// step, e.g. sequences 1, 3, 4 become 1, 2, 3 with the first row
						// untouched.
						sDaily.Execute("SELECT * FROM stop WHERE schdate = {ts '"
							+ maniDate.ToString("yyyy-MM-dd")
							+" 00:00:00'} ORDER BY dailyseq");
						int iCounter = 1;
						while(sDaily.Read())
						{
							if(iCounter != sDaily.fetchInt("dailyseq"))
								sDailyUpd.ExecuteNonQuery("UPDATE stop SET dailyseq = " 
									+ iCounter.ToString()
									+ " WHERE ndx = " + sDaily.fetchInt("ndx").ToString());
							++iCounter;
						}
						sDaily.Close();
						sDailyUpd.Close();
					}


					// A No result shows the stop summary, but only after the postal check passes
					// again.
					if(retFlag == System.Windows.Forms.DialogResult.No
						&& !Global.CheckPostal(txtPostal))
					{
						frmStopSummary stopSummary = new frmStopSummary();
						stopSummary.stopkey = stopKey;
						stopSummary.ShowDialog();
						stopSummary.Dispose();
						stopSummary = null;

					}

					Global.FormBringToFront(this);

					// Setting OK ends this form's modal loop when it was opened with ShowDialog.
					this.DialogResult = System.Windows.Forms.DialogResult.OK;
				}
			}

			/// <summary>
			/// Shared by the name, address and city boxes.
			/// </summary>
			private void txtName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
			{
				Global.AlphaNumOnly(e);
			}

			private void txtProv_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
			{
				Global.AlphaOnly(e);
			}

			private void txtPostal_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
			{
				Zensania.Global.PostalEntry(e);
			}
		}
	}
