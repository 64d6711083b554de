/*
 * Shows a dialog for entering or editing one pickup stop on a manifest date. The caller sets
 * maniDate, dailySeqno and insertFlag before showing it. On load, an existing stop that is not
 * being inserted is read from the stop table into the text boxes. When Global.CheckPostal returns
 * false, each action button saves the customer and has Global.UpdateStopRecord write the stop,
 * keeping the returned key in stopkey. From there the package, exception or done flow runs, and it
 * ends by setting DialogResult for the caller.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using NorleRio;

namespace Zensania
{
	/// <summary>
	/// Summary description for frmPickup.
	/// </summary>
	public class frmPickup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Button btnPackage;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.Label lblPkg;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.TextBox txtPostal;
		private System.Windows.Forms.Label lblPostal;
		private System.Windows.Forms.Label lblProv;
		private System.Windows.Forms.TextBox txtCity;
		private System.Windows.Forms.Label lblCity;
		private System.Windows.Forms.TextBox txtAddr;
		private System.Windows.Forms.Label lblAddr;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Button btnSearch;
		private System.Windows.Forms.Label lblPickup;
		private System.Windows.Forms.Button btnExcp;
		private System.Windows.Forms.TextBox txtProv;
		/// <summary>
		/// Key of the loaded or saved stop row. It is -1 when no row was found and when the stop is
		/// already completed.
		/// </summary>
		public int stopkey;
		/// <summary>
		/// Passed by ref to Global.UpdateStopRecord together with insertFlag, so both can change
		/// after any save.
		/// </summary>
		public int dailySeqno;
		public bool insertFlag;
		public DateTime maniDate;
		Keypop keybd;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public frmPickup()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			// Each pair links a control to a key, and Global.TransDialog uses the pairs to set the
			// control texts.
			Global.LangTrans[] lt =
				{new Global.LangTrans(this.btnPackage, "COLIS"),
				 new Global.LangTrans(this.btnSearch, "CHERCHE"),
				 new Global.LangTrans(this.lblName, "NOM"),
				 new Global.LangTrans(this.lblAddr, "ADR"),
				 new Global.LangTrans(this.lblCity, "VILLE"),
				 new Global.LangTrans(this.btnDone, "COMP"),
			};
			Global.TransDialog(lt);

			// These are defaults for a new stop; Load overwrites them when it finds a stop row.
			this.txtProv.Text = MyAppSettings.Default.DefProvince;
			this.txtCity.Text = MyAppSettings.Default.DefCity;
			this.lblStatus.Text = Global.GetLang("Pending", "En attente");

			// Registers each text box with keybd under a caption from Global.GetLang.
			keybd = new Keypop();
			keybd.Add(this.txtAddr, Global.GetLang("ADDRESS", "ADRESSE"));
			keybd.Add(this.txtCity, Global.GetLang("CITY","VILLE"));
			keybd.Add(this.txtName, Global.GetLang("NAME", "NOM"));
			keybd.Add(this.txtPostal, Global.GetLang("POSTAL", "POSTAL"));
			keybd.Add(this.txtProv, Global.GetLang("PROVINCE", "PROVINCE"));
		}


		private void btnPackage_Click(object sender, System.EventArgs e)
		{
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{

		}

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
		}

		private void frmPickup_Load(object sender, System.EventArgs e)
		{
			// Resets the key first, so a new stop or a missing row leaves stopkey at -1.
			stopkey = -1;
			// Loads a row only for an existing sequence number (zero or more) that is not being
			// inserted.
			if ((this.dailySeqno >= 0) && (insertFlag == false))
			{
				SqlStmt sql = new SqlStmt();
				// Matches schdate at midnight of maniDate, written as yyyy-MM-dd plus 00:00:00
				// inside a {ts '...'} escape, along with the daily sequence number.
				sql.Execute("SELECT * FROM stop WHERE schdate = {ts '" +
					this.maniDate.ToString("yyyy-MM-dd") + " 00:00:00'} "+
					"and dailyseq = " +
					this.dailySeqno.ToString());
				
				if (sql.Read())
				{
					int pkgs = sql.fetchInt("pkgs");
					lblPkg.Text = "PKG=" + pkgs;
					// A stop that already has packages cannot take a pickup exception, the same
					// rule btnExcp_Click enforces.
					if (pkgs > 0)
					{
						btnExcp.Enabled = false;
					}

					this.stopkey = sql.fetchInt("stopkey");
					this.txtName.Text = sql.fetch("custname");
					this.txtAddr.Text = sql.fetch("address");
					this.txtCity.Text = sql.fetch("city");
					this.txtProv.Text = sql.fetch("prov");
					this.txtPostal.Text = sql.fetch("postal");
					// For a stop with status "C", clears stopkey and disables all four action
					// buttons, so the form only shows the data.
					if (sql.fetch("status") == "C")
					{
						stopkey = -1;
						lblStatus.Text = Global.GetLang("Completed", "Termine");
						btnExcp.Enabled = false;
						btnSearch.Enabled = false;
						btnPackage.Enabled = false;
						btnDone.Enabled = false;
					}

				}
				sql.Close();
			}

		}

		private void btnSearch_Click_1(object sender, System.EventArgs e)
		{
			frmCustList f = new frmCustList();
				// Seeds the search with the current name and fills the list before the dialog
				// opens.
				f.txtSearch.Text = this.txtName.Text;
				f.RefreshCust();
			// Only DialogResult.Yes counts as a pick. The customer is then looked up by exact
			// name, with single quotes doubled for the SQL literal.
			if (f.ShowDialog() == DialogResult.Yes)
			{
				SqlStmt sql = new SqlStmt();
				sql.Execute("SELECT * FROM customer WHERE name = '"
					+ f.selectedName.Replace("'", "''") + "'");
				if (sql.Read())
				{
					this.txtName.Text = sql.fetch("name");
					this.txtAddr.Text = sql.fetch("address");
					this.txtCity.Text = sql.fetch("city");
					this.txtProv.Text = sql.fetch("prov");
					this.txtPostal.Text = sql.fetch("postal");
				}
				sql.Close();
			}
			f.Dispose();
			f = null;
			Global.FormBringToFront(this);
		}

		private void btnPackage_Click_1(object sender, System.EventArgs e)
		{
			// Saves the customer and the stop before opening the package dialog, so frmStopUpdate
			// gets a real stopkey.
			if (Global.CheckPostal(this.txtPostal) == false)
			{
				if (Global.UpdateCustomer(this.txtName.Text, this.txtAddr.Text, 
					this.txtCity.Text, this.txtProv.Text, this.txtPostal.Text))
				{
					this.stopkey = Global.UpdateStopRecord(maniDate, ref insertFlag, ref dailySeqno,
						this.txtName.Text, this.txtAddr.Text, 
						this.txtCity.Text, this.txtProv.Text, this.txtPostal.Text, "P");

					frmStopUpdate si = new frmStopUpdate();
					si.stopkey = this.stopkey;
					si.pickupFlag = true;
					DialogResult res = si.ShowDialog();
					si.Dispose();
					si = null;
					// Yes, Abort or No closes this form with OK. Any other result keeps it open
					// and refreshes the PKG label from the database.
					if ((res == DialogResult.Yes) || (res == DialogResult.Abort) || (res == DialogResult.No))
					{
						this.DialogResult = DialogResult.OK;
					}
					else
					{
						SqlStmt sql = new SqlStmt();
						this.lblPkg.Text = "PKG=" + Global.GetPackageCount(sql, stopkey, true);
						sql.Close();
					}
					Global.FormBringToFront(this);
				}
			}
		}

		private void btnExcp_Click(object sender, System.EventArgs e)
		{
			if (Global.CheckPostal(this.txtPostal) == false)
			{
				SqlStmt sql = new SqlStmt();
				// Goes ahead when the stop has no packages or has no row yet (stopkey -1);
				// otherwise shows a warning to void the packages first.
				if ((Global.GetPackageCount(sql, stopkey, true) == 0) || (stopkey == -1))
				{  // only clear status if no packages
					if (Global.UpdateCustomer(this.txtName.Text, this.txtAddr.Text, 
						this.txtCity.Text, this.txtProv.Text, this.txtPostal.Text))
					{
						frmStatusCodes sc = new frmStatusCodes();
						sc.statType = 4;
						DialogResult res = sc.ShowDialog();
						// Reads the chosen code before the dialog is disposed; it is used only
						// when the result is OK.
						String exc = sc.statusCode;
						sc.Dispose();
						sc = null;
						Global.FormBringToFront(this);
						if (res == DialogResult.OK)
						{
							// Writes the stop only after a code is chosen, then stores the code in
							// puexcode and resets sent to false.
							this.stopkey = Global.UpdateStopRecord(maniDate, ref insertFlag, ref dailySeqno,
								this.txtName.Text, this.txtAddr.Text, 
								this.txtCity.Text, this.txtProv.Text, this.txtPostal.Text, "P");
							NorleRio.SqlHelper sqh = new NorleRio.SqlHelper();
							sqh.Add("puexcode", exc);
							sqh.Add("sent", false);
							sql.ExecuteNonQuery(
								sqh.BuildUpdate("UPDATE stop",
								"WHERE stopkey = "+ this.stopkey.ToString()));
							// Reuses the done flow. Because puexcode is now set, excpFlag there is
							// true and the completion prompt appears even with no packages.
							btnDone_Click(sender, e);
						}
					}
				}
				else
				{
					MessageBox.Show(Global.GetLang("VOID any packages before changing pickup status", "Annuler colis avant de changer le statut"),
						"Zensania", MessageBoxButtons.OK,
						MessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button1);
				}
				sql.Close();
			}
		}

		private void VoidStop()
		{  
			// Deletes packages before their stop row, and does nothing when no stop is loaded.
			if (stopkey != -1)
			{
				SqlStmt sql = new SqlStmt();
				sql.ExecuteNonQuery("DELETE FROM packages WHERE stopkey = "+ stopkey);
				sql.ExecuteNonQuery("DELETE FROM stop WHERE stopkey = "+ stopkey);
				sql.Close();
			}
		}

		private void btnDone_Click(object sender, System.EventArgs e)
		{
			if (Global.CheckPostal(this.txtPostal) == false)
			{
				if (Global.UpdateCustomer(this.txtName.Text, 
					this.txtAddr.Text, this.txtCity.Text, 
					this.txtProv.Text, this.txtPostal.Text))
				{
					this.stopkey = Global.UpdateStopRecord(maniDate, ref insertFlag, ref dailySeqno,
						this.txtName.Text, this.txtAddr.Text, 
						this.txtCity.Text, this.txtProv.Text, this.txtPostal.Text, "P");
					SqlStmt sql = new SqlStmt();
					// Re-reads the saved stop to see whether a pickup exception code is present.
					sql.Execute("SELECT * FROM stop WHERE stopkey = "+ this.stopkey);
					sql.Read();
					bool excpFlag = (sql.IsDBNull("puexcode") == false);
					// Asks for completion only when there are packages or an exception code. A
					// stop with neither is saved as pending and not completed.
					if ((Global.GetPackageCount(sql, this.stopkey, false) > 0) || (excpFlag == true))
					{
						if (MessageBox.Show(Global.GetLang("Complete this pickup?", "Termine ce pickup?"),
							"Zensania", MessageBoxButtons.YesNo,
							MessageBoxIcon.Question,
							MessageBoxDefaultButton.Button2) == DialogResult.Yes)
						{
							NorleRio.SqlHelper sqh = new NorleRio.SqlHelper();
							// Completion sets the timestamp and status "C", and resets sent to
							// false.
							sqh.Add("completed", DateTime.Now);
							sqh.Add("status", "C");
							sqh.Add("sent",false);
							sql.ExecuteNonQuery(
								sqh.BuildUpdate("UPDATE stop",
								"WHERE stopkey = "+ this.stopkey.ToString()));
						}
					}
					sql.Close();
					// Set whether or not the user confirmed completion, so the caller sees Yes
					// after any successful save.
					this.DialogResult = DialogResult.Yes;
				}
			}
		}

		private void frmPickup_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		
		}

		private void txtPostal_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Postal keys go through Global.PostalEntry. The designer caps this box at 6
			// characters and the province box at 2.
			Global.PostalEntry(e);
		}

		private void txtProv_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Global.AlphaOnly(e);
		}

		private void txtName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Also handles txtCity and txtAddr, which the designer wires to this same handler.
			Global.AlphaNumOnly(e);
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes designer components only on an explicit Dispose, not during finalization.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.btnPackage = new System.Windows.Forms.Button();
			this.btnDone = new System.Windows.Forms.Button();
			this.lblPkg = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.txtPostal = new System.Windows.Forms.TextBox();
			this.lblPostal = new System.Windows.Forms.Label();
			this.lblProv = new System.Windows.Forms.Label();
			this.txtCity = new System.Windows.Forms.TextBox();
			this.lblCity = new System.Windows.Forms.Label();
			this.txtAddr = new System.Windows.Forms.TextBox();
			this.lblAddr = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.btnSearch = new System.Windows.Forms.Button();
			this.lblPickup = new System.Windows.Forms.Label();
			this.btnExcp = new System.Windows.Forms.Button();
			this.txtProv = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// btnPackage
			this.btnPackage.Location = new System.Drawing.Point(176, 232);
			this.btnPackage.Name = "btnPackage";
			this.btnPackage.Size = new System.Drawing.Size(56, 20);
			this.btnPackage.TabIndex = 40;
			this.btnPackage.Text = "PKG";
			this.btnPackage.Click += new System.EventHandler(this.btnPackage_Click_1);
			// btnDone
			this.btnDone.Location = new System.Drawing.Point(6, 232);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(58, 20);
			this.btnDone.TabIndex = 39;
			this.btnDone.Text = "DONE";
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// lblPkg
			this.lblPkg.Location = new System.Drawing.Point(168, 200);
			this.lblPkg.Name = "lblPkg";
			this.lblPkg.Size = new System.Drawing.Size(60, 20);
			this.lblPkg.Text = "PKG=0";
			// lblStatus
			this.lblStatus.Location = new System.Drawing.Point(168, 180);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(64, 20);
			this.lblStatus.Text = "Completed";
			// txtPostal
			this.txtPostal.Location = new System.Drawing.Point(62, 170);
			this.txtPostal.MaxLength = 6;
			this.txtPostal.Name = "txtPostal";
			this.txtPostal.Size = new System.Drawing.Size(92, 21);
			this.txtPostal.TabIndex = 38;
			this.txtPostal.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPostal_KeyPress);
			// lblPostal
			this.lblPostal.Location = new System.Drawing.Point(6, 170);
			this.lblPostal.Name = "lblPostal";
			this.lblPostal.Size = new System.Drawing.Size(52, 20);
			this.lblPostal.Text = "POSTAL";
			// lblProv
			this.lblProv.Location = new System.Drawing.Point(6, 138);
			this.lblProv.Name = "lblProv";
			this.lblProv.Size = new System.Drawing.Size(52, 20);
			this.lblProv.Text = "PROV";
			// txtCity
			this.txtCity.Location = new System.Drawing.Point(62, 106);
			this.txtCity.MaxLength = 30;
			this.txtCity.Name = "txtCity";
			this.txtCity.Size = new System.Drawing.Size(168, 21);
			this.txtCity.TabIndex = 36;
			this.txtCity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtName_KeyPress);
			// lblCity
			this.lblCity.Location = new System.Drawing.Point(6, 106);
			this.lblCity.Name = "lblCity";
			this.lblCity.Size = new System.Drawing.Size(52, 20);
			this.lblCity.Text = "CITY";
			// txtAddr
			this.txtAddr.Location = new System.Drawing.Point(62, 74);
			this.txtAddr.MaxLength = 30;
			this.txtAddr.Name = "txtAddr";
			this.txtAddr.Size = new System.Drawing.Size(168, 21);
			this.txtAddr.TabIndex = 35;
			this.txtAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtName_KeyPress);
			// lblAddr
			this.lblAddr.Location = new System.Drawing.Point(6, 74);
			this.lblAddr.Name = "lblAddr";
			this.lblAddr.Size = new System.Drawing.Size(52, 20);
			this.lblAddr.Text = "ADDR";
			// txtName
			this.txtName.Location = new System.Drawing.Point(62, 42);
			this.txtName.MaxLength = 25;
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(168, 21);
			this.txtName.TabIndex = 34;
			this.txtName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtName_KeyPress);
			// lblName
			this.lblName.Location = new System.Drawing.Point(6, 42);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(52, 20);
			this.lblName.Text = "NAME";
			// btnSearch
			this.btnSearch.Location = new System.Drawing.Point(154, 14);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(72, 20);
			this.btnSearch.TabIndex = 33;
			this.btnSearch.Text = "SEARCH";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click_1);
			// lblPickup
			this.lblPickup.Location = new System.Drawing.Point(6, 14);
			this.lblPickup.Name = "lblPickup";
			this.lblPickup.Size = new System.Drawing.Size(136, 20);
			this.lblPickup.Text = "PICKUP STOP";
			// btnExcp
			this.btnExcp.Location = new System.Drawing.Point(78, 232);
			this.btnExcp.Name = "btnExcp";
			this.btnExcp.Size = new System.Drawing.Size(86, 20);
			this.btnExcp.TabIndex = 50;
			this.btnExcp.Text = "STOP EXCP";
			this.btnExcp.Click += new System.EventHandler(this.btnExcp_Click);
			// txtProv
			this.txtProv.Location = new System.Drawing.Point(62, 137);
			this.txtProv.MaxLength = 2;
			this.txtProv.Name = "txtProv";
			this.txtProv.Size = new System.Drawing.Size(80, 21);
			this.txtProv.TabIndex = 37;
			this.txtProv.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtProv_KeyPress);
			// frmPickup
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.txtProv);
			this.Controls.Add(this.btnExcp);
			this.Controls.Add(this.btnPackage);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.lblPkg);
			this.Controls.Add(this.lblStatus);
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
			this.Controls.Add(this.lblPickup);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmPickup";
			this.Text = "Pickup";
			this.Load += new System.EventHandler(this.frmPickup_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmPickup_Closing);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
