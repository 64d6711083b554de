/*
 * Runs the device's data exchange with a web service from a small form. Pressing the send button
 * brings up a network connection unless the device looks cradled. It then syncs the clock, uploads
 * stored scans in blocks, uploads unsent pickup and delivery stops with their packages, and can
 * download planned stops and the customer list. Each upload reads local tables through SqlStmt and
 * builds a request object; on a reply it writes the stop's sent flag and server stop id back, or
 * for scans clears the scan table. Scan codes are translated through two parallel lists filled in
 * the Load handler, so Load must run before any upload.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;
using OpenNETCF.Net;


namespace Zensania
{
	/// <summary>
	/// Summary description for FrmComm.
	/// </summary>
	public class frmComm : System.Windows.Forms.Form
	{
		#region Constants

		/// <summary>
		/// Number of scan rows packed into one BuildingScan request; SendScans sizes both its
		/// blocks and its progress bar from it.
		/// </summary>
		const int SCAN_BLOCK_SIZE = 100;

		/// <summary>
		/// Flag values passed to keybd_event in DisplayMsg to send a key release and a key press of
		/// the Down key.
		/// </summary>
		const int KEYEVENTF_KEYUP = 0x0002;
		const int KEYEVENTF_KEYDOWN = 0x0000;
		const byte VK_Down = 0x28;

		private const int MAX_RBUF = 1456;
		private const int MAX_SBUF = 1456;
		private const int BUF_BLOCKS = 3;

		#endregion

		#region System Components

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.Label lblURL;
		private System.Windows.Forms.TextBox txtURL;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.CheckBox chkForCustomers;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.CheckBox chkDialup;
		private System.Windows.Forms.CheckBox chkForStops;
		private System.Windows.Forms.TextBox txtStatus;
		#endregion

		#region Class Variables

		private bool			newExecutable; 
		/// <summary>
		/// guiList and devList are parallel lists filled together in frmComm_Load, so entry i of
		/// one matches entry i of the other; GetScanCode relies on that pairing.
		/// </summary>
		private ArrayList		guiList = new ArrayList();
		private ArrayList		devList = new ArrayList();
		/// <summary>
		/// Created in frmComm_Load; EstablishConnection and ShutDown use it, so neither may run
		/// before the form has loaded.
		/// </summary>
		private ConnectionManager   connMgr;

		#endregion

		#region Form Setup Methods

		//////////////////////////////////////////////////////////////////////////////
		/*
		** Dispose Method
		**
		** Description: Default Dispose model to manage UI components.
		*/
		//////////////////////////////////////////////////////////////////////////////		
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnSend = new System.Windows.Forms.Button();
			this.lblURL = new System.Windows.Forms.Label();
			this.txtURL = new System.Windows.Forms.TextBox();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.chkForCustomers = new System.Windows.Forms.CheckBox();
			this.btnDone = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.timer = new System.Windows.Forms.Timer();
			this.chkDialup = new System.Windows.Forms.CheckBox();
			this.chkForStops = new System.Windows.Forms.CheckBox();
			this.txtStatus = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnSend
			// 
			this.btnSend.Location = new System.Drawing.Point(8, 8);
			this.btnSend.Name = "btnSend";
			this.btnSend.Size = new System.Drawing.Size(90, 20);
			this.btnSend.TabIndex = 0;
			this.btnSend.Text = "Connect";
			this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
			// 
			// lblURL
			// 
			this.lblURL.Location = new System.Drawing.Point(8, 36);
			this.lblURL.Name = "lblURL";
			this.lblURL.Size = new System.Drawing.Size(32, 16);
			this.lblURL.Text = "URL";
			// 
			// txtURL
			// 
			this.txtURL.Location = new System.Drawing.Point(48, 32);
			this.txtURL.Name = "txtURL";
			this.txtURL.Size = new System.Drawing.Size(184, 21);
			this.txtURL.TabIndex = 1;
			this.txtURL.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtURL_KeyPress);
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 103);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(224, 24);
			// 
			// chkForCustomers
			// 
			this.chkForCustomers.Location = new System.Drawing.Point(8, 77);
			this.chkForCustomers.Name = "chkForCustomers";
			this.chkForCustomers.Size = new System.Drawing.Size(224, 20);
			this.chkForCustomers.TabIndex = 3;
			this.chkForCustomers.Text = "Load Customer Table";
			// 
			// btnDone
			// 
			this.btnDone.Location = new System.Drawing.Point(176, 245);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(56, 20);
			this.btnDone.TabIndex = 12;
			this.btnDone.Text = "Done";
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// timer
			// 
			this.timer.Interval = 15000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// chkDialup
			// 
			this.chkDialup.Location = new System.Drawing.Point(113, 7);
			this.chkDialup.Name = "chkDialup";
			this.chkDialup.Size = new System.Drawing.Size(100, 20);
			this.chkDialup.TabIndex = 16;
			this.chkDialup.Text = "Dial Up?";
			this.chkDialup.Visible = false;
			// 
			// chkForStops
			// 
			this.chkForStops.Location = new System.Drawing.Point(8, 59);
			this.chkForStops.Name = "chkForStops";
			this.chkForStops.Size = new System.Drawing.Size(224, 20);
			this.chkForStops.TabIndex = 4;
			this.chkForStops.Text = "Get Pending Stops";
			this.chkForStops.Visible = false;
			// 
			// txtStatus
			// 
			this.txtStatus.Location = new System.Drawing.Point(8, 134);
			this.txtStatus.Multiline = true;
			this.txtStatus.Name = "txtStatus";
			this.txtStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtStatus.Size = new System.Drawing.Size(224, 104);
			this.txtStatus.TabIndex = 23;
			// 
			// frmComm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.txtStatus);
			this.Controls.Add(this.chkForStops);
			this.Controls.Add(this.chkDialup);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.chkForCustomers);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.txtURL);
			this.Controls.Add(this.lblURL);
			this.Controls.Add(this.btnSend);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmComm";
			this.Text = "Communications";
			this.Load += new System.EventHandler(this.frmComm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		//////////////////////////////////////////////////////////////////////////////
		/*
		** Constructor
		**
		** Description: This initializes the forms UI components and then
		**				translates the button captions.
		*/
		//////////////////////////////////////////////////////////////////////////////
		public frmComm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Pairs each button with a text key and hands the list to Global.TransDialog, which
			// sets the captions after the designer values are in place.
			Global.LangTrans[] langList = {	new Global.LangTrans(	btnSend, "Transmit donnees" ),
							new Global.LangTrans(	btnDone, "COMP" )};
			Global.TransDialog (langList);
		}

		#endregion

		#region Private Support Methods

		//////////////////////////////////////////////////////////////////////////////
		/*
		** IsDeviceCradled Method
		**
		** Description: This routine checks the device's ip address to
		**				determine whether it is cradled (169.x.x.x).
		*/
		//////////////////////////////////////////////////////////////////////////////
		private bool IsDeviceCradled()
		{
			// Stays false on any failure, including a lookup that throws or an empty address list,
			// so an error counts as "not cradled".
			bool result = false;

			try 
			{
				string hostName = System.Net.Dns.GetHostName();
			
				System.Net.IPHostEntry host = System.Net.Dns.GetHostEntry(hostName);
				string ip = host.AddressList[0].ToString();

				string[] ipaddy = ip.Split('.');

				if (ipaddy[0]=="169")
				{
					result=true;
				}
			}
			catch
			{
			}

			return result;
		}

		//////////////////////////////////////////////////////////////////////////////
		/*
		** EstablishConnection Method
		**
		** Description: This is to establish our connection to GPRS services.  We
		**				use the .Net Compact Framework OpenNetCF 2.0 Connection
		**				Manager to handle our connection.
		*/
		//////////////////////////////////////////////////////////////////////////////
		private bool EstablishConnection()
		{
			// Returns false only when a matching destination's Connect throws. If the device is
			// cradled, already connected, or no destination description equals the configured
			// connection name, nothing is attempted and the result is true.
			bool result = false;

            bool connectionOk = true;

			// The cradle check runs first, so a cradled device never enumerates or dials a
			// destination.
			if (!IsDeviceCradled() && connMgr.Status != ConnectionStatus.Connected)
			{
				foreach (DestinationInfo dest in connMgr.EnumDestinations())
				{
					if (dest.Description == MyAppSettings.Default.Connection)
					{
						try
						{
							// Synchronous mode makes Connect return only after the attempt ends,
							// so the uploads that follow in btnSend_Click run on a finished
							// connection. The loop stops at the first matching description.
							connMgr.Connect(dest.Guid, false, ConnectionMode.Synchronous);
							break;
						}
						catch
						{
							connectionOk = false;
							break;
						}
					}
				}
			}

			if (connectionOk)
			{
				result = true;
			}

			return result;
		}

		private bool SendBuildingScan ( Zensania.WebReference.BuildingScanRequest buildingScan )
		{
			bool result = true;

			// Identity fields are filled here for every block and overwrite what the caller set;
			// the version is the program's, as on every other request.
			buildingScan.country = MyAppSettings.Default.CountryCode;
			buildingScan.language = Global.Languages[(int)MyAppSettings.Default.LanguageCode];
			buildingScan.version = Global.GetVersionInfo();
			buildingScan.deviceName = Global.GetRegDeviceID();
			buildingScan.key = Global.DMTAppKey;

			// Result turns false when the call throws or when the server answers with success
			// false; each case shows its message in the status box. A null reply without an
			// exception leaves the result true.
			Zensania.WebReference.BuildingScanResponse buildingScanResponse = null;

			try
			{
				Global.webService.RaiseGPRSConnection();
				buildingScanResponse = Global.webService.BuildingScan(buildingScan);
			}
			catch ( Exception e )
			{
				DisplayMsg(e.Message);
				result = false;
			}

			if ( buildingScanResponse != null )
			{
				if ( ! buildingScanResponse.success )
				{
					DisplayMsg(buildingScanResponse.msgText);
					result = false;
				}
			}

			return result;
		}

		//////////////////////////////////////////////////////////////////////////////
		/*
		** SendScans Method
		**
		** Description: This routine requeries the scan table for scans and
		**				then packages them in a buildingscan data request to the
		**				webservice.  If the return success is affirm, we delete
		**				the scan else we hold them until the problem can be
		**				determined.
		*/
		//////////////////////////////////////////////////////////////////////////////
		private bool SendScans()
		{
			// Uploads every row of the scan table, oldest scan first, in blocks of
			// SCAN_BLOCK_SIZE. The whole table is deleted only when every block has been accepted.
			bool result = true;

			SqlStmt stmt = new SqlStmt();

			int totalcnt = stmt.ExecuteScalar("SELECT count(*) FROM scan");

			progressBar.Minimum = 0;
			// One step per block plus one. For example, 250 scans give a maximum of 3 and blocks
			// of 100, 100 and 50; 200 scans also give 3, but the bar stops at 2.
			progressBar.Maximum = totalcnt / SCAN_BLOCK_SIZE + 1;
			progressBar.Value = 0;

			DisplayMsg("Sending Building Scans");

			stmt.Execute("SELECT * FROM scan ORDER BY scantime");
			bool stopSending = false;
			// A single request object is reused for every block; only its scans array and identity
			// fields are replaced before each send.
			Zensania.WebReference.BuildingScanRequest buildingScan = new Zensania.WebReference.BuildingScanRequest();

			while ( totalcnt > 0 )
			{
				int blockSize = SCAN_BLOCK_SIZE;
				// The last block is cut to the rows left. For example, with 50 left the array
				// holds 50 entries instead of 100.
				if ( totalcnt < SCAN_BLOCK_SIZE )
				{
					blockSize = totalcnt;
				}

				Zensania.WebReference.XmlBuildingScan[] buildingScanArray = new Zensania.WebReference.XmlBuildingScan[blockSize];
				int cnt = 0;
			
				// Stops early if the reader runs out before the block is full, so cnt can be less
				// than blockSize and the array keeps null slots at its end.
				while ( cnt < blockSize && stmt.Read() )
				{
					if ( cnt == 0 )
					{
						// Loop, contract and version are set once per block, on its first row.
						buildingScan.loop = MyAppSettings.Default.LoopId;
						buildingScan.location = MyAppSettings.Default.Contract;
						buildingScan.version = Global.GetVersionInfo();
					}

					Zensania.WebReference.XmlBuildingScan buildingEntry = new Zensania.WebReference.XmlBuildingScan();
					buildingEntry.dlLoop = stmt.fetch( "loopid" );
					buildingEntry.trackingNumber = stmt.fetch( "trackno" );

					// Tracking numbers starting with 'U' are tagged "ANY"; for others trackNumType
					// is left unset.
					if ( buildingEntry.trackingNumber[0]== 'U')
					{
						buildingEntry.trackNumType = "ANY";
					}
					
					buildingEntry.scanTime = stmt.fetchDateTime( "scantime" );
					// The car detail goes out only when the column is neither null nor empty.
					if ( ! stmt.IsDBNull("details") && stmt.fetch("details") != "" )
					{
						buildingEntry.dlCar = stmt.fetch( "details" );
					}
					
					// Periodic data exceptions - only sent when required, but are nillable in W.S. xsd
					if ( stmt.IsDBNull( "futuredate" ))
					{
						buildingEntry.futureDateSpecified = false;
					}
					else
					{
						buildingEntry.futureDateSpecified = true;
						buildingEntry.futureDate = stmt.fetchDateTime( "futuredate" );
					}

					
					// The stored status text is mapped to its develop code through GetScanCode; an
					// unknown status gives "".
					buildingEntry.scanCode = this.GetScanCode( stmt.fetchFull( "status" ));
					buildingScanArray[cnt++] = buildingEntry;
				}

				buildingScan.scans = buildingScanArray;

				if ( stopSending )
				{
					result = false;
					break;
				}

				// An empty block, when the reader had no rows, is not sent but is still counted
				// off below, so the loop ends.
				if ( cnt > 0 )
				{
					if ( ! this.SendBuildingScan( buildingScan ))
					{
						result = false;
						break;
					}
				}

				// The planned block size is subtracted, not cnt, so the loop ends after the
				// expected number of blocks even when fewer rows were read.
				totalcnt -= blockSize;
			
				progressBar.Value = progressBar.Value + 1;
			}

			stmt.Close();

			// A failure on any block keeps every scan, including those from blocks already
			// accepted, so all of them are sent again on the next run.
			if ( result )
			{
				stmt.ExecuteNonQuery("DELETE FROM scan");
			}

			return result;
		}

		/// <summary>
		/// Sends one completed pickup stop, read from the current row of stmt, with its packages
		/// read through pstmt. The result is written back with wstmt, so the caller's reader on
		/// stmt keeps its position. Returns false only when the web call throws.
		/// </summary>
		private bool SendFinalPickup(int sk, SqlStmt stmt, SqlStmt pstmt, SqlStmt wstmt )
		{
			bool result = true;

			Zensania.WebReference.FinalPickupRequest finalPickup = new Zensania.WebReference.FinalPickupRequest();
			finalPickup.location = stmt.fetch("contractid");
			finalPickup.loop = stmt.fetch("loopid");
			finalPickup.version = Global.GetVersionInfo();
			
			finalPickup.country = MyAppSettings.Default.CountryCode;
			finalPickup.language = Global.Languages[(int) MyAppSettings.Default.LanguageCode]; 
			finalPickup.deviceName = Global.GetRegDeviceID();
			finalPickup.key = Global.DMTAppKey;

			Zensania.WebReference.XmlFinalPickupStop pickStop = new Zensania.WebReference.XmlFinalPickupStop();

			// A null stopid marks the stop as unknown to the server, so stopId is sent as not
			// specified.
			if ( stmt.IsDBNull( "stopid" ))
			{
				pickStop.stopIdSpecified = false;
			}
			else
			{
				pickStop.stopId = stmt.fetchInt("stopid");
				pickStop.stopIdSpecified = true;
			}

			pickStop.planDate = stmt.fetchDateTime( "schdate" );
			pickStop.stopTime = stmt.fetchDateTime( "completed" );
			pickStop.planSequence = stmt.fetchInt("dailyseq");

			// Null residential gives UNKNOWN density, true gives RESIDENTIAL and false gives
			// COMMERCIAL; the other three stop senders use the same mapping.
			if ( stmt.IsDBNull("residential") )
			{
				pickStop.density = Zensania.WebReference.XmlDensity.UNKNOWN;
			}
			else if ( stmt.fetchBool("residential") )
			{
				pickStop.density = Zensania.WebReference.XmlDensity.RESIDENTIAL;
			}
			else
			{
				pickStop.density = Zensania.WebReference.XmlDensity.COMMERCIAL;
			}

			pickStop.address = new Zensania.WebReference.XmlAddress();
			pickStop.address.customerName = stmt.fetch("custname");
			pickStop.address.streetName = stmt.fetch("address");
			pickStop.address.municipality = stmt.fetch("city");
			// Postal code is upper-cased, and postal and province are set only when non-empty;
			// otherwise those fields stay unset.
			if ( stmt.fetch("postal") != "" )
			{
				pickStop.address.postalCode = stmt.fetch("postal").ToUpper();
			}
			if ( stmt.fetch("prov") != "" )
			{
				pickStop.address.state = stmt.fetch("prov");
			}
			pickStop.address.country = MyAppSettings.Default.CountryCode;

			// A stop with no packages carries its own scan code from puexcode instead; the array
			// below is then zero-length.
			int packageCount = Global.GetPackageCount( stmt, sk, false);
			if ( packageCount == 0 )
			{
				// If there are no packages, then include scan code
				if ( ! stmt.IsDBNull("puexcode") )
				{
					pickStop.scanCode = this.GetScanCode(stmt.fetch("puexcode"));
				}
			}

			// Setup package information
			Zensania.WebReference.XmlFinalPackage[] finalPackageArray = new Zensania.WebReference.XmlFinalPackage[packageCount];

			int packageIndex = 0;

			pstmt.Execute("SELECT * FROM packages WHERE stopkey=" + sk);

			while ( pstmt.Read() )
			{
				Zensania.WebReference.XmlFinalPackage finalPackage = new Zensania.WebReference.XmlFinalPackage();
				finalPackage.scanCode = this.GetScanCode( pstmt.fetch("status") );
				finalPackage.shipperAccount = pstmt.fetch( "account" );
				finalPackage.trackingNumber = pstmt.fetch( "trackno" );
				if ( finalPackage.trackingNumber[0] == 'U')
				{
					finalPackage.trackNumType = "ANY";
				}

				finalPackage.payment = new Zensania.WebReference.XmlPayment();
				// Payment type is always CASH here, and a value is attached only when amtcol is
				// not null; declared value likewise appears only when present.
				finalPackage.payment.type = Zensania.WebReference.XmlPaymentType.CASH;
				if ( ! pstmt.IsDBNull( "amtcol" ) )
				{
					finalPackage.payment.value = new Zensania.WebReference.XmlMonetaryValue();
					finalPackage.payment.value.currency = MyAppSettings.Default.Currency; 
					finalPackage.payment.value.amount = (decimal) pstmt.fetchDouble( "amtcol" );
				}
				
				if ( ! pstmt.IsDBNull( "declaredval" ) )
				{
					finalPackage.declaredValue = new Zensania.WebReference.XmlMonetaryValue();
					finalPackage.declaredValue.currency = MyAppSettings.Default.Currency; 
					finalPackage.declaredValue.amount = (decimal) pstmt.fetchDouble( "declaredval" );
				}
				
				finalPackageArray[packageIndex++] = finalPackage;
			}
			pickStop.packages = finalPackageArray;

			Zensania.WebReference.FinalPickupResponse finalPickupResponse = null;

			try
			{
				finalPickup.stop = pickStop;
				Global.webService.RaiseGPRSConnection();
				finalPickupResponse = Global.webService.FinalPickup(finalPickup);
			}
			catch ( Exception e )
			{
				DisplayMsg(e.Message);
				result = false;
			}

			// Any reply marks the stop sent and stores the server's stopId, even when success is
			// false. Such a stop is not selected again, and only the message is shown.
			if ( finalPickupResponse != null )
			{
				NorleRio.SqlHelper helper = new NorleRio.SqlHelper();
				helper.Add("sent", true);
				helper.Add("stopid", finalPickupResponse.stopId);
				wstmt.ExecuteNonQuery( helper.BuildUpdate( "UPDATE stop", "WHERE stopkey = " + sk));

				if ( ! finalPickupResponse.success )
				{
					DisplayMsg(finalPickupResponse.msgText);
				}
			}

			return result;
		}

		/// <summary>
		/// Sends one stop that is not yet completed as a planned pickup, with address and density
		/// but no packages. The stop row is marked sent on any reply, and false is returned only
		/// when the call throws.
		/// </summary>
		private bool SendPlannedPickup(int sk, SqlStmt stmt, SqlStmt wstmt )
		{
			bool result = true;

			Zensania.WebReference.PlannedPickupRequest plannedPickup = new Zensania.WebReference.PlannedPickupRequest();
			plannedPickup.location = stmt.fetch("contractid");
			plannedPickup.loop = stmt.fetch("loopid");
			plannedPickup.version = Global.GetVersionInfo();
			
			plannedPickup.country = MyAppSettings.Default.CountryCode;
			plannedPickup.language = Global.Languages[(int) MyAppSettings.Default.LanguageCode]; 
			plannedPickup.deviceName = Global.GetRegDeviceID();
			plannedPickup.key = Global.DMTAppKey;

			Zensania.WebReference.XmlPlannedPickupStop pickStop = new Zensania.WebReference.XmlPlannedPickupStop();

			if ( stmt.IsDBNull( "stopid" ))
			{
				pickStop.stopIdSpecified = false;
			}
			else
			{
				pickStop.stopId = stmt.fetchInt("stopid");
				pickStop.stopIdSpecified = true;
			}
			
			pickStop.planDate = stmt.fetchDateTime( "schdate" );

			if ( stmt.IsDBNull("residential") )
			{
				pickStop.density = Zensania.WebReference.XmlDensity.UNKNOWN;
			}
			else if ( stmt.fetchBool("residential") )
			{
				pickStop.density = Zensania.WebReference.XmlDensity.RESIDENTIAL;
			}
			else
			{
				pickStop.density = Zensania.WebReference.XmlDensity.COMMERCIAL;
			}

			pickStop.planSequence = stmt.fetchInt("dailyseq");

			pickStop.address = new Zensania.WebReference.XmlAddress();
			pickStop.address.customerName = stmt.fetch("custname");
			pickStop.address.streetName = stmt.fetch("address");
			pickStop.address.municipality = stmt.fetch("city");
			if ( stmt.fetch("postal") != "" )
			{
				pickStop.address.postalCode = stmt.fetch("postal").ToUpper();
			}
			if ( stmt.fetch("prov") != "" )
			{
				pickStop.address.state = stmt.fetch("prov");
			}
			pickStop.address.country = MyAppSettings.Default.CountryCode;

			Zensania.WebReference.PlannedPickupResponse plannedPickupResponse = null;

			try
			{
				plannedPickup.stop = pickStop;
				Global.webService.RaiseGPRSConnection();
				plannedPickupResponse = Global.webService.PlannedPickup(plannedPickup);
			}
			catch ( Exception e )
			{
				DisplayMsg(e.Message);
				result = false;
			}

			if ( plannedPickupResponse != null )
			{
				NorleRio.SqlHelper helper = new NorleRio.SqlHelper();
				helper.Add("sent", true);
				helper.Add("stopid", plannedPickupResponse.stopId);
				wstmt.ExecuteNonQuery( helper.BuildUpdate( "UPDATE stop", "WHERE stopkey = " + sk));

				if ( ! plannedPickupResponse.success )
				{
					DisplayMsg(plannedPickupResponse.msgText);
				}
			}

			return result;
		}

		/// <summary>
		/// Walks every unsent pickup stop in stopkey order and sends each as a final or planned
		/// pickup. It stops at the first one whose call throws.
		/// </summary>
		private bool SendPickups()
		{
			bool result = true;

			SqlStmt stmt = new SqlStmt();
			// Three statements are needed because the stop reader stays open while packages are
			// read and stop rows are updated.
			SqlStmt pstmt = new SqlStmt();
			SqlStmt wstmt = new SqlStmt();

			DisplayMsg("Sending Pickups");

			int totalcnt = stmt.ExecuteScalar("SELECT count(*) FROM stop WHERE sent = 0 and stoptype = 'P'");

			progressBar.Minimum = 0;
			progressBar.Maximum = totalcnt;
			progressBar.Value = 0;

			stmt.Execute("SELECT * FROM stop WHERE sent = 0 and stoptype = 'P' ORDER BY stopkey");
			while ( stmt.Read() )
			{
				int sk = stmt.fetchInt("stopkey");

				// Status "C" means the stop is sent with completion time and packages; any other
				// status is sent as a planned stop.
				if ( stmt.fetch("status") == "C" )
				{
					result = SendFinalPickup( sk, stmt, pstmt, wstmt );
				}
				else
				{
					result = SendPlannedPickup( sk, stmt, wstmt );
				}

				// The bar moves once per stop, failed or not, against the maximum set from the
				// same count.
				progressBar.Value = progressBar.Value + 1;
				if ( ! result )
				{
					break;
				}
			}

			stmt.Close();
			pstmt.Close();
			wstmt.Close();

			return result;
		}

		/// <summary>
		/// Sends one completed delivery stop, with its signature and packages, using the same
		/// three-statement layout as SendFinalPickup.
		/// </summary>
		private bool SendFinalDelivery(int sk, SqlStmt stmt, SqlStmt pstmt, SqlStmt wstmt )
		{
			bool result = true;

			Zensania.WebReference.FinalDeliveryRequest finalDelivery = new Zensania.WebReference.FinalDeliveryRequest();
			finalDelivery.location = stmt.fetch("contractid");
			finalDelivery.loop = stmt.fetch("loopid");
			finalDelivery.version = Global.GetVersionInfo();
			
			finalDelivery.country = MyAppSettings.Default.CountryCode;
			finalDelivery.language = Global.Languages[(int) MyAppSettings.Default.LanguageCode]; 
			finalDelivery.deviceName = Global.GetRegDeviceID();
			finalDelivery.key = Global.DMTAppKey;

			byte[] buf = new byte[1024];
			// Reads up to 1024 bytes of stored signature points; a positive length means a
			// signature exists.
			long len = stmt.fetchBinary("points", buf, 0, buf.Length);

			Zensania.WebReference.XmlFinalDeliveryStop finalStop = new Zensania.WebReference.XmlFinalDeliveryStop();

			if ( len > 0 )
			{
				// A signature that fails to parse or convert is dropped and the stop is still sent
				// without it.
				try
				{
					NorleRio.SignatureData sd = new NorleRio.SignatureData(buf);
					finalStop.signature = NorleRio.SignatureData.GetUPSFormat(sd.Lines);
				}
				catch
				{
				}
			}

			if ( stmt.IsDBNull( "stopid" ))
			{
				finalStop.stopIdSpecified = false;
			}
			else
			{
				finalStop.stopId = stmt.fetchInt("stopid");
				finalStop.stopIdSpecified = true;
			}
			
			finalStop.planDate = stmt.fetchDateTime( "schdate" );
			finalStop.stopTime = stmt.fetchDateTime( "completed" );
			finalStop.planSequence = stmt.fetchInt("dailyseq");

			if ( stmt.IsDBNull("residential") )
			{
				finalStop.density = Zensania.WebReference.XmlDensity.UNKNOWN;
			}
			else if ( stmt.fetchBool("residential") )
			{
				finalStop.density = Zensania.WebReference.XmlDensity.RESIDENTIAL;
			}
			else
			{
				finalStop.density = Zensania.WebReference.XmlDensity.COMMERCIAL;
			}

			finalStop.address = new Zensania.WebReference.XmlAddress();
			finalStop.address.customerName = stmt.fetch("custname");
			finalStop.address.streetName = stmt.fetch("address");
			finalStop.address.municipality = stmt.fetch("city");
			if ( stmt.fetch("postal") != "" )
			{
				finalStop.address.postalCode = stmt.fetch("postal").ToUpper();
			}
			if ( stmt.fetch("prov") != "" )
			{
				finalStop.address.state = stmt.fetch("prov");
			}
			finalStop.address.country = MyAppSettings.Default.CountryCode;

			// sigconfirm is sent only when non-empty.
			if ( stmt.fetch("sigconfirm") != "" )
			{
				finalStop.sigConfirm = stmt.fetch("sigconfirm");
			}

			int packageCount = Global.GetPackageCount( stmt, sk, false);

			// Setup package information
			Zensania.WebReference.XmlFinalPackage[] finalPackageArray = new Zensania.WebReference.XmlFinalPackage[packageCount];
			int packageIndex = 0;

			pstmt.Execute("SELECT * FROM packages WHERE stopkey=" + sk);

			while ( pstmt.Read() )
			{
				Zensania.WebReference.XmlFinalPackage finalPackage = new Zensania.WebReference.XmlFinalPackage();
				finalPackage.declaredValue = new Zensania.WebReference.XmlMonetaryValue();
				// Unlike final pickups, declared value, collected amount and amount due are always
				// attached and read without a null check.
				finalPackage.declaredValue.amount = (decimal) pstmt.fetchDouble( "declaredval" );
				finalPackage.declaredValue.currency = MyAppSettings.Default.Currency;
				finalPackage.payment = new Zensania.WebReference.XmlPayment(); 

				// The cheque flag picks CHEQUE over CASH as the payment type.
				if ( pstmt.fetchBool( "cheque" ) )
				{
					finalPackage.payment.type = Zensania.WebReference.XmlPaymentType.CHEQUE;
				}
				else
				{
					finalPackage.payment.type = Zensania.WebReference.XmlPaymentType.CASH;
				}

				finalPackage.payment.value = new Zensania.WebReference.XmlMonetaryValue();
				finalPackage.payment.value.amount = (decimal) pstmt.fetchDouble( "amtcol" );
				finalPackage.payment.value.currency = MyAppSettings.Default.Currency;
				
				if ( pstmt.fetch( "remarks" ) != "" )
				{
					finalPackage.delRemark = pstmt.fetch( "remarks" );
				}

				finalPackage.paymentDue = new Zensania.WebReference.XmlMonetaryValue();
				finalPackage.paymentDue.amount = (decimal) pstmt.fetchDouble( "amtdue" );
				finalPackage.paymentDue.currency = MyAppSettings.Default.Currency;
				finalPackage.scanCode = GetScanCode( pstmt.fetch("status") );
				finalPackage.shipperAccount = pstmt.fetch( "account" );
				finalPackage.trackingNumber = pstmt.fetch( "trackno" );
				if ( finalPackage.trackingNumber[0]== 'U')
				{
					finalPackage.trackNumType = "ANY";
				}
			
				finalPackageArray[packageIndex++] = finalPackage;
			}
			finalStop.packages = finalPackageArray;

			Zensania.WebReference.FinalDeliveryResponse finalDeliveryResponse = null;

			try 
			{
				finalDelivery.stop = finalStop;
				Global.webService.RaiseGPRSConnection();
				finalDeliveryResponse = Global.webService.FinalDelivery(finalDelivery);
			}
			catch ( Exception e )
			{
				DisplayMsg(e.Message);
				result = false;
			}

			// As with pickups, any reply marks the stop sent with the server stop id, and a false
			// success only shows its message.
			if ( finalDeliveryResponse != null )
			{
				NorleRio.SqlHelper helper = new NorleRio.SqlHelper();
				helper.Add("sent", true);
				helper.Add("stopid", finalDeliveryResponse.stopId);
				wstmt.ExecuteNonQuery( helper.BuildUpdate( "UPDATE stop", "WHERE stopkey = " + sk));

				if ( ! finalDeliveryResponse.success )
				{
					DisplayMsg(finalDeliveryResponse.msgText);
				}
			}

			return result;
		}

		/// <summary>
		/// Sends one not-yet-completed delivery stop with its planned packages, which carry
		/// declared value and amount due but no scan code or payment.
		/// </summary>
		private bool SendPlannedDelivery(int sk, SqlStmt stmt, SqlStmt pstmt, SqlStmt wstmt )
		{
			bool result = true;

			Zensania.WebReference.PlannedDeliveryRequest plannedDelivery = new Zensania.WebReference.PlannedDeliveryRequest();
			plannedDelivery.location = stmt.fetch("contractid");
			plannedDelivery.loop = stmt.fetch("loopid");
			plannedDelivery.version = Global.GetVersionInfo();
			
			plannedDelivery.country = MyAppSettings.Default.CountryCode;
			plannedDelivery.language = Global.Languages[(int) MyAppSettings.Default.LanguageCode]; 
			plannedDelivery.deviceName = Global.GetRegDeviceID();
			plannedDelivery.key = Global.DMTAppKey;

			Zensania.WebReference.XmlPlannedDeliveryStop delStop = new Zensania.WebReference.XmlPlannedDeliveryStop();

			if ( stmt.IsDBNull( "stopid" ))
			{
				delStop.stopIdSpecified = false;
			}
			else
			{
				delStop.stopId = stmt.fetchInt("stopid");
				delStop.stopIdSpecified = true;
			}
			
			delStop.planDate = stmt.fetchDateTime( "schdate" );

			delStop.planSequence = stmt.fetchInt("dailyseq");

			if ( stmt.IsDBNull("residential") )
			{
				delStop.density = Zensania.WebReference.XmlDensity.UNKNOWN;
			}
			else if ( stmt.fetchBool("residential") )
			{
				delStop.density = Zensania.WebReference.XmlDensity.RESIDENTIAL;
			}
			else
			{
				delStop.density = Zensania.WebReference.XmlDensity.COMMERCIAL;
			}

			delStop.address = new Zensania.WebReference.XmlAddress();
			delStop.address.customerName = stmt.fetch("custname");
			delStop.address.streetName = stmt.fetch("address");
			delStop.address.municipality = stmt.fetch("city");
			if ( stmt.fetch("postal") != "" )
			{
				delStop.address.postalCode = stmt.fetch("postal").ToUpper();
			}
			if ( stmt.fetch("prov") != "" )
			{
				delStop.address.state = stmt.fetch("prov");
			}
			delStop.address.country = MyAppSettings.Default.CountryCode;

			int packageCount = Global.GetPackageCount( stmt, sk, false);

			// Setup package information
			Zensania.WebReference.XmlPackage[] packageArray = new Zensania.WebReference.XmlPackage[packageCount];
			int packageIndex = 0;

			pstmt.Execute("SELECT * FROM packages WHERE stopkey=" + sk);

			while ( pstmt.Read() )
			{
				Zensania.WebReference.XmlPackage plannedPackage = new Zensania.WebReference.XmlPackage();
				plannedPackage.declaredValue = new Zensania.WebReference.XmlMonetaryValue();
				plannedPackage.declaredValue.amount = (decimal) pstmt.fetchDouble( "declaredval" );
				plannedPackage.declaredValue.currency = MyAppSettings.Default.Currency;
				plannedPackage.paymentDue = new Zensania.WebReference.XmlMonetaryValue();
				plannedPackage.paymentDue.amount = (decimal) pstmt.fetchDouble( "amtdue" );
				plannedPackage.paymentDue.currency = MyAppSettings.Default.Currency;
				plannedPackage.shipperAccount = pstmt.fetch( "account" );
				plannedPackage.trackingNumber = pstmt.fetch( "trackno" );
				if ( plannedPackage.trackingNumber[0]== 'U')
				{
					plannedPackage.trackNumType = "ANY";
				}
				
				packageArray[packageIndex++] = plannedPackage;
			}
			delStop.packages = packageArray;

			Zensania.WebReference.PlannedDeliveryResponse plannedDeliveryResponse = null;

			try 
			{
				plannedDelivery.stop = delStop;
				Global.webService.RaiseGPRSConnection();
				plannedDeliveryResponse = Global.webService.PlannedDelivery(plannedDelivery);
			}
			catch ( Exception e )
			{
				DisplayMsg(e.Message);
				result = false;
			}

			if ( plannedDeliveryResponse != null )
			{
				NorleRio.SqlHelper helper = new NorleRio.SqlHelper();
				helper.Add("sent", true);
				helper.Add("stopid", plannedDeliveryResponse.stopId);
				wstmt.ExecuteNonQuery( helper.BuildUpdate( "UPDATE stop", "WHERE stopkey = " + sk));

				if ( ! plannedDeliveryResponse.success )
				{
					DisplayMsg(plannedDeliveryResponse.msgText);
				}
			}

			return result;
		}

		/// <summary>
		/// Same flow as SendPickups, but selects every unsent stop whose type is not 'P', so any
		/// non-pickup type is treated as a delivery.
		/// </summary>
		private bool SendDeliveries()
		{
			bool result = true;

			SqlStmt stmt = new SqlStmt();
			SqlStmt pstmt = new SqlStmt();
			SqlStmt wstmt = new SqlStmt();

			DisplayMsg( "Sending Deliveries");

			int totalcnt = stmt.ExecuteScalar("SELECT count(*) FROM stop WHERE sent = 0 and stoptype <> 'P'");

			progressBar.Minimum = 0;
			progressBar.Maximum = totalcnt;
			progressBar.Value = 0;

			stmt.Execute("SELECT * FROM stop WHERE sent = 0 and stoptype <> 'P' ORDER BY stopkey");
			while ( stmt.Read() )
			{
				int sk = stmt.fetchInt("stopkey");

				if ( stmt.fetch("status") == "C" )
				{
					result = SendFinalDelivery( sk, stmt, pstmt, wstmt );
				}
				else
				{
					result = SendPlannedDelivery( sk, stmt, pstmt, wstmt );
				}

				progressBar.Value = progressBar.Value + 1;
				if ( ! result )
				{
					break;
				}
			}

			wstmt.Close();
			pstmt.Close();
			stmt.Close();

			return result;
		}

		/// <summary>
		/// Sets the device clock to td by writing it as a yyyyMMddHHmmss string and parsing that
		/// into a SYSTEMTIME. Any failure is swallowed and the clock is left as it was.
		/// </summary>
		private void TimeDateSync( DateTime td )
		{
			try
			{
				NorleRio.SysDate.SYSTEMTIME newTime;

				newTime = new NorleRio.SysDate.SYSTEMTIME();
				newTime.FromDateTime(td.ToString("yyyyMMddHHmmss"), "yyyyMMddHHmmss");
				
				NorleRio.SysDate.SetLocalTime( ref newTime );
			}
			catch
			{
			}
		}

		/// <summary>
		/// Asks the server for its local time and applies it. True is returned only for a
		/// successful reply; since btnSend_Click chains on this result, a false here skips every
		/// upload.
		/// </summary>
		private bool SyncTime()
		{
			bool result = false;

			Zensania.WebReference.TimeSyncRequest timeSync = new Zensania.WebReference.TimeSyncRequest();
			timeSync.country = MyAppSettings.Default.CountryCode;
			timeSync.language = Global.Languages[(int) MyAppSettings.Default.LanguageCode]; 
			timeSync.deviceName = Global.GetRegDeviceID();
			timeSync.location = MyAppSettings.Default.Contract;
			timeSync.loop = MyAppSettings.Default.LoopId;
			timeSync.version = Global.GetVersionInfo();
			timeSync.key = Global.DMTAppKey;

			Zensania.WebReference.TimeSyncResponse timeSyncResponse = null;

			try 
			{
				Global.webService.RaiseGPRSConnection();
				timeSyncResponse = Global.webService.TimeSync(timeSync);
			}
			catch ( WebException webexception )
			{
				DisplayMsg(webexception.Message);
				// A ProtocolError status is reported to the user as bad credentials in addition to
				// the raw message.
				if ( webexception.Status == WebExceptionStatus.ProtocolError )
				{
					System.Windows.Forms.MessageBox.Show("Invalid username/password. Please re-enter and try again.",
										"Invalid Settings",	MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1 );
				}
			}
			catch ( Exception e )
			{
				DisplayMsg(e.Message);
			}

			if ( timeSyncResponse != null )
			{
				if ( timeSyncResponse.success )
				{
					TimeDateSync( timeSyncResponse.localTime ); 
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Maps null to an empty string so customer rows never get a null column from a missing
		/// field.
		/// </summary>
		private string CheckIfNull ( string s )
		{
			if ( s == null )
			{
				return "";
			}

			return s;
		}

		/// <summary>
		/// Joins the address parts into one line of at most 35 characters. For example, number
		/// "12", suite "3", name "Main" and type "St" give "12-3 " then "12-3 Main " then "12-3
		/// Main St ". Without a suffix, that trailing space stays.
		/// </summary>
		private string BuildAddress( Zensania.WebReference.XmlAddress addr )
		{
			StringBuilder addy = new StringBuilder();

			if ( addr.streetNumber != null )
			{
				addy.Append( addr.streetNumber );
			}

			if ( addr.suiteNumber != null )
			{
				addy.Append( "-" );
				addy.Append( addr.suiteNumber );
			}

			// The separating space is added only when a number or suite was written.
			if ( addy.Length > 0 )
			{
				addy.Append( " " );
			}

			if ( addr.streetNamePrefix != null )
			{
				addy.Append( addr.streetNamePrefix );
				addy.Append( " " );
			}

			addy.Append( addr.streetName );
			addy.Append( " " );

			if ( addr.streetType != null )
			{
				addy.Append( addr.streetType );
				addy.Append( " " );
			}

			if ( addr.streetNameSuffix != null )
			{
				addy.Append( addr.streetNameSuffix );
			}

			if ( addr.floorNumber != null )
			{
				// The floor is appended as " Flr" followed directly by the number, with no space
				// between them.
				addy.Append( " Flr" );
				addy.Append( addr.floorNumber );
			}

			string tempaddr = addy.ToString();

			// Longer results are cut to their first 35 characters.
			if ( tempaddr.Length > 35 )
			{
				tempaddr = tempaddr.Substring(0, 35);
			}

			return tempaddr;
		}

		/// <summary>
		/// Replaces the local customer table with the list the server returns for this loop. The
		/// delete runs only after a successful reply that carries a list, so a failed call leaves
		/// the old customers in place.
		/// </summary>
		private void CheckForCustomers()
		{
			Zensania.WebReference.CustomersByLoopRequest byLoop = new Zensania.WebReference.CustomersByLoopRequest();
			byLoop.country = MyAppSettings.Default.CountryCode;
			byLoop.language = Global.Languages[(int) MyAppSettings.Default.LanguageCode]; 
			byLoop.deviceName = Global.GetRegDeviceID();
			byLoop.location = MyAppSettings.Default.Contract;
			byLoop.loop = MyAppSettings.Default.LoopId;
			byLoop.version = Global.GetVersionInfo();
			byLoop.key = Global.DMTAppKey;

			Zensania.WebReference.CustomersByLoopResponse customersByLoopResponse = null;

			try
			{
				Global.webService.RaiseGPRSConnection();
				customersByLoopResponse = Global.webService.CustomersByLoop(byLoop);
			}
			catch ( Exception e )
			{
				DisplayMsg(e.Message);
			}

			if ( customersByLoopResponse != null )
			{
				if ( customersByLoopResponse.success && customersByLoopResponse.customers != null )
				{
					SqlStmt stmt = new SqlStmt();
					stmt.ExecuteNonQuery("DELETE FROM customer");

					NorleRio.SqlHelper helper = new NorleRio.SqlHelper();

					foreach ( Zensania.WebReference.XmlAddress cust in customersByLoopResponse.customers )
					{
						helper.Clear();
						helper.Add("name", this.CheckIfNull( cust.customerName ) );
						helper.Add("address", BuildAddress( cust ));
						helper.Add("city", this.CheckIfNull( cust.municipality ));
						// Postal codes are upper-cased, matching how stop addresses are sent.
						helper.Add("postal", this.CheckIfNull( cust.postalCode).ToUpper());
						helper.Add("prov", this.CheckIfNull( cust.state ));
						helper.Add("createdate", System.DateTime.Now);
						stmt.ExecuteNonQuery(helper.BuildInsert("INSERT INTO customer"));
					}

					stmt.Close();
				}
				else
				{
					DisplayMsg(customersByLoopResponse.msgText);
				}
			}

		}

		/// <summary>
		/// Downloads planned deliveries and pickups for this loop and adds any whose server stop id
		/// is not already in the stop table, with their packages. Existing stops are left
		/// unchanged.
		/// </summary>
		private void CheckForStops()
		{
			Zensania.WebReference.PlannedStopsByLoopRequest byLoop = new Zensania.WebReference.PlannedStopsByLoopRequest();
			byLoop.country = MyAppSettings.Default.CountryCode;
			byLoop.language = Global.Languages[(int) MyAppSettings.Default.LanguageCode]; 
			byLoop.deviceName = Global.GetRegDeviceID();
			byLoop.location = MyAppSettings.Default.Contract;
			byLoop.loop = MyAppSettings.Default.LoopId;
			byLoop.version = Global.GetVersionInfo();
			byLoop.key = Global.DMTAppKey;

			Zensania.WebReference.PlannedStopsByLoopResponse pendingStopsByLoopResponse = null;
			
			try 
			{
				Global.webService.RaiseGPRSConnection();
				pendingStopsByLoopResponse = Global.webService.PlannedStopsByLoop(byLoop);
			}
			catch ( Exception e )
			{
				DisplayMsg(e.Message);
			}

			// Check to see if we got any stops pending for this route.
			// We will check the StopID to see if already exists, then add new stop and pkg records.

			if ( pendingStopsByLoopResponse != null )
			{
				if ( pendingStopsByLoopResponse.success && pendingStopsByLoopResponse.deliveries != null )
				{
					SqlStmt chkStop = new SqlStmt();
					NorleRio.SqlHelper helper = new NorleRio.SqlHelper();

					foreach ( Zensania.WebReference.XmlPlannedDeliveryStop pendStop in pendingStopsByLoopResponse.deliveries )
					{
						// A stop id already present means the stop was loaded earlier, so it is
						// skipped along with its packages.
						chkStop.Execute( "SELECT stopid FROM stop WHERE stopid = " + pendStop.stopId);

						if ( ! chkStop.Read() )
						{
							int seq = -1;
							bool isNewStop = true;
							// New deliveries are dated today and typed "D"; the returned stop key
							// links the packages added below.
							int stopkey = Global.UpdateStopRecord( System.DateTime.Today, ref isNewStop, ref seq,
								pendStop.address.customerName, BuildAddress(pendStop.address),
								pendStop.address.municipality, pendStop.address.state, 
								pendStop.address.postalCode, "D", pendStop.stopId);
							if ( pendStop.packages != null )
							{
								foreach ( Zensania.WebReference.XmlPackage pend in pendStop.packages )
								{
									// Delivery packages store amount due and declared value and
									// pass 0.0 in the last amount slot.
									Global.AddNewPackage( stopkey, false, pend.trackingNumber, 
										pend.shipperAccount, (double) pend.paymentDue.amount, 
										(double) pend.declaredValue.amount, 0.0 );
								}								
							}
						}
					}

					chkStop.Close();
				}
			}

			if ( pendingStopsByLoopResponse != null )
			{
				if ( pendingStopsByLoopResponse.success && pendingStopsByLoopResponse.pickups != null )
				{
					SqlStmt chkStop = new SqlStmt();
					NorleRio.SqlHelper helper = new NorleRio.SqlHelper();

					foreach ( Zensania.WebReference.XmlPlannedPickupStop pendStop in pendingStopsByLoopResponse.pickups )
					{
						chkStop.Execute( "SELECT stopid FROM stop WHERE stopid = " + pendStop.stopId);

						if ( ! chkStop.Read() )
						{
							int seq = -1;
							bool isNewStop = true;
							int stopkey = Global.UpdateStopRecord( System.DateTime.Today, ref isNewStop, ref seq, 
								pendStop.address.customerName, BuildAddress(pendStop.address),
								pendStop.address.municipality, pendStop.address.state, 
								pendStop.address.postalCode, "P", pendStop.stopId );
							if ( pendStop.packages != null )
							{
								foreach ( Zensania.WebReference.XmlPackage pend in pendStop.packages )
								{
									// Pickup packages pass true in the second argument and put the
									// amount due in the last slot, with the other two amounts
									// zero.
									Global.AddNewPackage( stopkey, true, pend.trackingNumber, 
										pend.shipperAccount, 0.0, 0.0, (double) pend.paymentDue.amount );
								}								
							}
						}
					}

					chkStop.Close();
				}

				// A failed reply's message is shown once here, after both lists have been
				// processed.
				if ( ! pendingStopsByLoopResponse.success )
				{
					DisplayMsg(pendingStopsByLoopResponse.msgText);
				}
			}
		}
		#endregion

		#region Control Methods
		/// <summary>
		/// Both buttons are disabled for the whole run, and btnSend.Enabled also serves as the flag
		/// for whether the connection step failed.
		/// </summary>
		private void btnSend_Click(object sender, System.EventArgs e)
		{
			btnSend.Enabled = false;
			btnDone.Enabled = false;

			// Without loaded status codes, scan codes could not be translated, and without a
			// contract id the upload has no owner, so nothing is uploaded.
			if ( guiList.Count == 0 || MyAppSettings.Default.Contract.Length < 2 )
			{
				if ( guiList.Count == 0 )
				{
					System.Windows.Forms.MessageBox.Show(Global.GetLang("Warning! Status codes missing.\nFile will NOT be uploaded.","Warning! Status codes missing.\nFile will NOT be uploaded."));
				}
				if (MyAppSettings.Default.Contract.Length < 2)
				{
					System.Windows.Forms.MessageBox.Show(Global.GetLang("Warning! Contract Id as not been properly setup.\nFile will NOT be uploaded.","Warning! Contract Id as not been properly setup.\nFile will NOT be uploaded."));
				}
			}
			else
			{
				txtStatus.Text = "";

				DisplayMsg("Connecting");
				try
				{
					// A failed connection re-enables the buttons, which makes the check below skip
					// all transfers. An exception thrown here is swallowed with the buttons still
					// disabled, so the transfers still run.
					if ( EstablishConnection() == false )
					{
						btnSend.Enabled = true;
						btnDone.Enabled = true;
						DisplayMsg("Failed connection");
					}
				}
				catch
				{
				}

				if (btnSend.Enabled == false)
				{
					bool success = false;

					// Steps run in this order and stop at the first false, so a failed time sync
					// or scan upload skips every later upload.
					if ( SyncTime() && SendScans() && SendPickups() && SendDeliveries() )
					{
						success = true;
					}

					// Downloads run whenever their box is checked, even after a failed upload, and
					// do not change the success message.
					if ( chkForStops.Checked )
					{
						CheckForStops();
					}

					if ( chkForCustomers.Checked )
					{
						CheckForCustomers();
					}

					if (success)
					{
						DisplayMsg("Success!");
					}
					else
					{
						DisplayMsg("Send Failed!");
					}
				}
			}

			// Re-enabled on every path, including the early warning path.
			btnSend.Enabled = true;
			btnDone.Enabled = true;
		}

		//////////////////////////////////////////////////////////////////////////////
		/*
		** Form_Load Method
		**
		** Description: This method sets up the connection manager and the
		**				web service url, and loads the status codes used
		**				to translate scan codes.
		*/
		//////////////////////////////////////////////////////////////////////////////
		private void frmComm_Load(object sender, System.EventArgs e)
		{
			// Created before anything else so later connection and disconnect calls have an
			// instance.
			connMgr = new ConnectionManager();

			SqlStmt sqlstmt = new SqlStmt();
			
			txtURL.Text = MyAppSettings.Default.URL;

			try
			{
				// Setting the service URL can throw on a malformed value; the user is warned and
				// loading continues.
				Global.webService.Url = MyAppSettings.Default.URL;
			}
			catch
			{
				MessageBox.Show("Invalid URL");
			}

			// Installs the policy for every web request made through ServicePointManager by this
			// process, not just this form's calls.
			ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();

			sqlstmt.Execute("SELECT * FROM statuscodes");
			while ( sqlstmt.Read() )
			{
				// Each row adds one entry to each list, keeping guiList and devList aligned by
				// index.
				guiList.Add( sqlstmt.fetchFull( "guidisplay" ) );
				devList.Add( sqlstmt.fetchFull( "developcode" ) );
			}
			
			sqlstmt.Close();
		}

		/// <summary>
		/// Stops the timer, shows the reason, clears the progress bar, asks the connection manager
		/// to drop the connection and re-enables both buttons.
		/// </summary>
		private void ShutDown ( string reason )
		{
			timer.Enabled = false;

			DisplayMsg(reason);
			progressBar.Value = 0;

			connMgr.RequestDisconnect();

			btnSend.Enabled = true;
			btnDone.Enabled = true;
		}

		private void DisplayMsg( string msg )
		{
			// A line break is added only between messages, so the box never starts with an empty
			// line.
			if ( txtStatus.Text.Length > 0 )
			{
				txtStatus.Text = txtStatus.Text + "\r\n";
			}

			txtStatus.Text = txtStatus.Text + msg;
			// Focus puts the caret in the status box, and the two Down key press and release pairs
			// move it toward the newest line so the box scrolls to it.
			txtStatus.Focus();
			Global.keybd_event(VK_Down, //virtual-key code
				0x00, //hardware scan code
				KEYEVENTF_KEYDOWN, // flags specifying various function options
				0x00);
			Global.keybd_event(VK_Down, //virtual-key code
				0x00, //hardware scan code
				KEYEVENTF_KEYUP, // flags specifying various function options
				0x00);

			Global.keybd_event(VK_Down, //virtual-key code
				0x00, //hardware scan code
				KEYEVENTF_KEYDOWN, // flags specifying various function options
				0x00);
			Global.keybd_event(VK_Down, //virtual-key code
				0x00, //hardware scan code
				KEYEVENTF_KEYUP, // flags specifying various function options
				0x00);
		}

		private void btnDone_Click(object sender, System.EventArgs e)
		{
			// newExecutable decides whether the restart notice is shown before the form closes.
			if ( newExecutable ) 
			{ 
				System.Windows.Forms.MessageBox.Show( 
					"A new executable has been installed.  Please exit and restart the Zensania application."); 
			} 
			
			Close();
		}

		#endregion

		private void timer_Tick(object sender, System.EventArgs e)
		{
		
		}

		//////////////////////////////////////////////////////////////////////////////
		/*
		** GetScanCode Method
		**
		** Description: This retrieves the develop code from our criteria of
		**              the guidisplay name matching a status code field.
		*/
		//////////////////////////////////////////////////////////////////////////////
		private string GetScanCode( string value )
		{
			string result = "";

			// IndexOf compares with Equals, so the status must match a guidisplay value exactly.
			// For example, a status missing from statuscodes gives index -1 and an empty code.
			int index = guiList.IndexOf(value);

			if ( index >= 0 )
			{
				result = devList[index].ToString();
			}

			return result;
		}

		private void txtURL_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Marking every key press handled drops typed characters, so the URL box shows the
			// configured value without accepting keyboard edits.
			e.Handled = true;
		}

		public class TrustAllCertificatePolicy : System.Net.ICertificatePolicy 
		{ 
			#region Methods 
			public TrustAllCertificatePolicy () 
			{ 
			} 

			public bool CheckValidationResult(ServicePoint sp, 
				System.Security.Cryptography.X509Certificates.X509Certificate cert, 
				WebRequest req, int problem) 
			{ 
				// Accepts a certificate only when the reported problem code is 0, so a certificate
				// with any reported problem is refused.
				return problem == 0; 
			} 
			#endregion 
		} 
	}
}
