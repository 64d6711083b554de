/*
 * Acts as the application's start menu. Load first opens a lock file with no sharing and exits if
 * that fails. It then creates the shared web service in Global, shows the splash screen,
 * translates captions and updates registry parameters. Each button opens another form modally, and
 * the on-road and building-scan buttons first require Global.CheckContract to pass. The hidden
 * utilities button deletes old customers, and Closed releases the lock file.
 */
namespace Zensania
{
	// Form Main ////////////////////////////////
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Data.SqlServerCe;
	using System.IO;

	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public class frmMain:System.Windows.Forms.Form
	{      
		private System.ComponentModel.IContainer components;
		
		private System.Windows.Forms.Label lblMenu;
		private System.Windows.Forms.Button btnOnRoad;
		private System.Windows.Forms.Button btnCustomer;
		private System.Windows.Forms.Button btnBuildingScan;
		private System.Windows.Forms.Button btnConfiguration;
		private System.Windows.Forms.Button btnUtilities;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.Button btnCommunication;

		/// <summary>
		/// Held open for the form's lifetime with FileShare.None, so a second running copy cannot
		/// open the same file and exits during its own Load.
		/// </summary>
		FileStream onceFs; 
		public frmMain()
		{
			InitializeComponent();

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
			this.lblMenu = new System.Windows.Forms.Label();
			this.btnOnRoad = new System.Windows.Forms.Button();
			this.btnCommunication = new System.Windows.Forms.Button();
			this.btnCustomer = new System.Windows.Forms.Button();
			this.btnBuildingScan = new System.Windows.Forms.Button();
			this.btnConfiguration = new System.Windows.Forms.Button();
			this.btnUtilities = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMenu
			// 
			this.lblMenu.Location = new System.Drawing.Point(4, 8);
			this.lblMenu.Name = "lblMenu";
			this.lblMenu.Size = new System.Drawing.Size(144, 20);
			this.lblMenu.Text = "MAIN MENU";
			// 
			// btnOnRoad
			// 
			this.btnOnRoad.Location = new System.Drawing.Point(32, 50);
			this.btnOnRoad.Name = "btnOnRoad";
			this.btnOnRoad.Size = new System.Drawing.Size(172, 24);
			this.btnOnRoad.TabIndex = 1;
			this.btnOnRoad.Text = "ON ROAD";
			this.btnOnRoad.Click += new System.EventHandler(this.btnOnRoad_Click);
			// 
			// btnCommunication
			// 
			this.btnCommunication.Location = new System.Drawing.Point(32, 87);
			this.btnCommunication.Name = "btnCommunication";
			this.btnCommunication.Size = new System.Drawing.Size(172, 24);
			this.btnCommunication.TabIndex = 3;
			this.btnCommunication.Text = "COMMUNICATION";
			this.btnCommunication.Click += new System.EventHandler(this.btnCommunication_Click);
			// 
			// btnCustomer
			// 
			this.btnCustomer.Location = new System.Drawing.Point(32, 124);
			this.btnCustomer.Name = "btnCustomer";
			this.btnCustomer.Size = new System.Drawing.Size(172, 24);
			this.btnCustomer.TabIndex = 4;
			this.btnCustomer.Text = "CUSTOMER";
			this.btnCustomer.Click += new System.EventHandler(this.btnCustomer_Click);
			// 
			// btnBuildingScan
			// 
			this.btnBuildingScan.Location = new System.Drawing.Point(32, 161);
			this.btnBuildingScan.Name = "btnBuildingScan";
			this.btnBuildingScan.Size = new System.Drawing.Size(172, 24);
			this.btnBuildingScan.TabIndex = 5;
			this.btnBuildingScan.Text = "BUILDING SCAN";
			this.btnBuildingScan.Click += new System.EventHandler(this.btnBuildingScan_Click);
			// 
			// btnConfiguration
			// 
			this.btnConfiguration.Location = new System.Drawing.Point(32, 198);
			this.btnConfiguration.Name = "btnConfiguration";
			this.btnConfiguration.Size = new System.Drawing.Size(172, 24);
			this.btnConfiguration.TabIndex = 6;
			this.btnConfiguration.Text = "CONFIGURATION";
			this.btnConfiguration.Click += new System.EventHandler(this.btnConfiguration_Click);
			// 
			// btnUtilities
			// 
			this.btnUtilities.Location = new System.Drawing.Point(65, 267);
			this.btnUtilities.Name = "btnUtilities";
			this.btnUtilities.Size = new System.Drawing.Size(172, 24);
			this.btnUtilities.TabIndex = 7;
			this.btnUtilities.Text = "UTILITIES";
			this.btnUtilities.Visible = false;
			this.btnUtilities.Click += new System.EventHandler(this.btnUtilities_Click);
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(180, 4);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(56, 24);
			this.btnExit.TabIndex = 8;
			this.btnExit.Text = "EXIT";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// frmMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnUtilities);
			this.Controls.Add(this.btnConfiguration);
			this.Controls.Add(this.btnBuildingScan);
			this.Controls.Add(this.btnCustomer);
			this.Controls.Add(this.btnCommunication);
			this.Controls.Add(this.btnOnRoad);
			this.Controls.Add(this.lblMenu);
			this.MinimizeBox = false;
			this.Name = "frmMain";
			this.Text = "Parcel Zensania";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.Closed += new System.EventHandler(this.frmMain_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		private void frmMain_Load(object sender, EventArgs e)
		{
			try 
			{
				// FileMode.Create creates or truncates the file, and only the exclusive handle
				// matters here, since nothing is written.
				onceFs = new FileStream(@"\program files\tundrapd\lock.txt", FileMode.Create, FileAccess.Write, FileShare.None);
			}
			catch 
			{
				// Exits before the web service, splash screen or translations are set up.
				Application.Exit();
				return;
			}
			
			// Assigned before the splash dialog and before any menu form can be opened.
			Global.webService = new Zensania.myService();

			frmSplash frm = new frmSplash();
			frm.ShowDialog(); 
	
			Global.LangTrans [] Details = { 
													 new Global.LangTrans( btnOnRoad, "SUR LA ROUTE"),  
													 new Global.LangTrans( btnCustomer, "CLIENT"),  
													 new Global.LangTrans( btnBuildingScan, "SCAN GLOBAL"), 
													 new Global.LangTrans( lblMenu, "MENU PRINCIPAL"), 
													 new Global.LangTrans( btnExit, "SORTIE")
												   };	
			Global.TransDialog(Details);
			
			Global.UpdateRegistryParameters(Global.DeviceTypes.MC7090); 
		}

		private void menuQuit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void menuComm_Click(object sender, System.EventArgs e)
		{
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void btnConfiguration_Click(object sender, System.EventArgs e)
		{
			frmDriver frmf = new frmDriver();
			frmf.ShowDialog();
		}

		private void btnCommunication_Click(object sender, System.EventArgs e)
		{
			frmComm frmf = new frmComm();
			frmf.ShowDialog();
		}

		private void btnBuildingScan_Click(object sender, System.EventArgs e)
		{
			if (Global.CheckContract() == false)
			{
				MessageBox.Show("Invalid contract/loop id. Check settings.");
				return;
			}

			frmBulkScan frmf = new frmBulkScan();
			frmf.ShowDialog();
		}

		private void btnCustomer_Click(object sender, System.EventArgs e)
		{
			frmCustList frmf = new frmCustList();
			frmf.ShowDialog();
		}

		private void btnUtilities_Click(object sender, System.EventArgs e)
		{
			// Button2, the No answer, is the default, so an accidental Enter does not delete
			// anything.
			if (MessageBox.Show(Global.GetLang("Delete all customers more than 180 days old?", "Supprimer clients non desservies depuis 180 jours?"), Global.GetLang("Customer Maintenance", "Mise a jour des clients"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				SqlStmt sql = new SqlStmt();
				DateTime dt = DateTime.Now;
				// The cutoff is the current local time minus 180 days, written as yyyy-MM-dd
				// inside an ODBC date escape, so only its date part is compared with createdate.
				dt = dt.AddDays(-180);
				// ct receives the number of rows the DELETE removed.
				int ct = sql.ExecuteNonQuery("DELETE FROM customer WHERE createdate < {d '"+dt.ToString("yyyy-MM-dd")+"'}");
				sql.Close();
				// The count is formatted through a custom numeric format, whose digit placeholders
				// receive the number.
				MessageBox.Show(ct.ToString(Global.GetLang("Deleted ###0 old customers", "Effacer ###0 d\\'anciens clients")));
			}
		}

		private void btnOnRoad_Click(object sender, System.EventArgs e)
		{
			if (Global.CheckContract() == false)
			{
				MessageBox.Show("Invalid contract/loop id. Check settings.");
				return;
			}
			frmManifest frmf = new frmManifest();
			frmf.ShowDialog();
		}

		private void frmMain_Closed(object sender, System.EventArgs e)
		{
			// onceFs stays null when the lock file could not be opened, so there is nothing to
			// close in that case.
			if (onceFs != null)
				onceFs.Close();
		}
	}
}
