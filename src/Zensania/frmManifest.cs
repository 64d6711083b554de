/*
 * Lists the manifests table and opens frmRoute for a chosen manifest. On load it inserts a row for
 * today with zero counts when none exists, then closes that statement before RefreshList opens its
 * own. RefreshList rebuilds the list, newest first, showing each date with its delivery and pickup
 * counts. Activating a row passes its date to a modal frmRoute and then rebuilds the list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zensania
{
	/// <summary>
	/// Lists the manifests by date, newest first, with their delivery and pickup counts; a
	/// manifest for today is created when it is missing.
	/// </summary>
	public class frmManifest : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblManifest;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button btnDone;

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
			this.lblManifest = new System.Windows.Forms.Label();
			this.btnDone = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// lblManifest
			// 
			this.lblManifest.Location = new System.Drawing.Point(4, 4);
			this.lblManifest.Name = "lblManifest";
			this.lblManifest.Size = new System.Drawing.Size(144, 20);
			this.lblManifest.Text = "MANIFESTS";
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
			// listView1
			// 
			this.listView1.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.listView1.Columns.Add(this.columnHeader1);
			this.listView1.Columns.Add(this.columnHeader2);
			this.listView1.Columns.Add(this.columnHeader3);
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new System.Drawing.Point(4, 28);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(232, 236);
			this.listView1.TabIndex = 2;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.ItemActivate += new System.EventHandler(this.listView1_ItemActivate);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "DATE";
			this.columnHeader1.Width = 120;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "DEL";
			this.columnHeader2.Width = 50;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "PU";
			this.columnHeader3.Width = 50;
			// 
			// frmManifest
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.lblManifest);
			this.MinimizeBox = false;
			this.Name = "frmManifest";
			this.Text = "Manifests";
			this.Load += new System.EventHandler(this.frmManifest_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public frmManifest()
		{
			InitializeComponent();

			Global.LangTrans[] translist = {new Global.LangTrans(this.lblManifest,"MANIFESTES"),
											new Global.LangTrans(this,"MANIFESTES"),
											new Global.LangTrans(this.btnDone,"COMP")};
			Global.TransDialog(translist);
			// Set by index after TransDialog. Index 1 is the delivery column and index 2 the
			// pickup column, in the order the columns were added.
			listView1.Columns[2].Text = Global.GetLang("PU", "CUEIL");
			listView1.Columns[1].Text = Global.GetLang("DEL", "LIV");
		}

		private void frmManifest_Load(object sender, System.EventArgs e)
		{
			SqlStmt st = new SqlStmt();
			// Manifest dates are kept at midnight, the form frmRoute matches them in.
			DateTime today = DateTime.Today;
			// The match is exact on today's date, so opening the form again on the same day finds
			// a count of 1 and adds nothing.
			if( st.ExecuteScalar("SELECT COUNT(*) FROM manifests WHERE manidate = @p0", today) == 0 )
			{
				// A new manifest starts with zero pickups and deliveries, not void and not
				// complete.
				st.ExecuteNonQuery("INSERT INTO manifests (manidate, pickups, delivery, void, complete) VALUES (@p0, @p1, @p2, @p3, @p4)",
					today, 0, 0, false, false);
			}
			st.Close();
			RefreshList();
		}

		private void RefreshList()
		{
			// Cleared first, so each call rebuilds the rows from the table without duplicating
			// them.
			listView1.Items.Clear();
			SqlStmt st = new SqlStmt();
			st.Execute("SELECT * FROM manifests ORDER BY manidate DESC");
			while( st.Read() )
			{
				DateTime dt = st.fetchDateTime("manidate");
				// The shown text is only the formatted date, so it is not used to find the
				// manifest again.
				ListViewItem item = new ListViewItem(Global.DateToString(dt));
				// Tag keeps the date itself for frmRoute.
				item.Tag = dt;
				item.SubItems.Add(st.fetchInt("delivery").ToString());
				item.SubItems.Add(st.fetchInt("pickups").ToString());
				listView1.Items.Add(item);
			}
			st.Close();
		}

		private void listView1_ItemActivate(object sender, System.EventArgs e)
		{
			if( listView1.SelectedIndices.Count > 0 )
			{
				frmRoute dlg = new frmRoute();
				// The first selected row is used. With OneClick activation and FullRowSelect, a
				// tap anywhere on a row selects and activates it.
				dlg.maniDate = (DateTime)listView1.Items[listView1.SelectedIndices[0]].Tag;
				dlg.ShowDialog();
				// A form shown with ShowDialog is not disposed when it closes, so it is disposed
				// here.
				dlg.Dispose();
				dlg = null;
				// frmRoute keeps the manifest counts, so the list is read again.
				RefreshList();
				Global.FormBringToFront(this);
			}
		}

		private void btnDone_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
