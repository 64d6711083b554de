/*
 * Shows and edits the stops of one manifest day, held in maniDate, which must be set before the
 * form loads. Each refresh first recounts that day's pickups and deliveries into the manifests
 * table. It then reloads the stop rows, ordered by dailyseq, into the list and keeps each row's
 * dailyseq and ndx in its Tag. Activating a row opens a pickup or delivery dialog chosen by
 * stoptype, and the add buttons open those dialogs for a new stop. The arrow buttons swap dailyseq
 * between adjacent rows, and every path ends by refreshing the list and choosing which row to
 * reselect.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace Zensania
{
	public class frmRoute : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblRoute;
		private System.Windows.Forms.Label lblDate;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button btnDelivery;
		private System.Windows.Forms.Button btnPickup;

		/// <summary>
		/// Every stop query matches schdate against midnight of this date.
		/// </summary>
		public System.DateTime maniDate;
        private ImageButton        imgUpButton;
        private ImageButton        imgDnButton;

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
            this.lblRoute = new System.Windows.Forms.Label();
            this.lblDate = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.btnDelivery = new System.Windows.Forms.Button();
            this.btnPickup = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblRoute
            // 
            this.lblRoute.Location = new System.Drawing.Point(4, 4);
            this.lblRoute.Name = "lblRoute";
            this.lblRoute.Size = new System.Drawing.Size(100, 20);
            this.lblRoute.Text = "ROUTE LIST";
            // 
            // lblDate
            // 
            this.lblDate.Location = new System.Drawing.Point(108, 4);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(128, 20);
            this.lblDate.Text = "DATE";
            // 
            // listView1
            // 
            this.listView1.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Columns.Add(this.columnHeader2);
            this.listView1.Columns.Add(this.columnHeader3);
            this.listView1.Location = new System.Drawing.Point(4, 28);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(232, 184);
            this.listView1.TabIndex = 2;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ItemActivate += new System.EventHandler(this.listView1_ItemActivate);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "STOP";
            this.columnHeader1.Width = 90;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "ADDRESS";
            this.columnHeader2.Width = 90;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "PKG";
            this.columnHeader3.Width = 37;
            // 
            // btnDelivery
            // 
            this.btnDelivery.Location = new System.Drawing.Point(8, 256);
            this.btnDelivery.Name = "btnDelivery";
            this.btnDelivery.Size = new System.Drawing.Size(72, 20);
            this.btnDelivery.TabIndex = 7;
            this.btnDelivery.Text = "ADD DEL";
            this.btnDelivery.Click += new System.EventHandler(this.btnDelivery_Click);
            // 
            // btnPickup
            // 
            this.btnPickup.Location = new System.Drawing.Point(160, 256);
            this.btnPickup.Name = "btnPickup";
            this.btnPickup.Size = new System.Drawing.Size(72, 20);
            this.btnPickup.TabIndex = 8;
            this.btnPickup.Text = "ADD PU";
            this.btnPickup.Click += new System.EventHandler(this.btnPickup_Click);
            // 
            // frmRoute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.btnPickup);
            this.Controls.Add(this.btnDelivery);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.lblRoute);
            this.MinimizeBox = false;
            this.Name = "frmRoute";
            this.Text = "Route List";
            this.Load += new System.EventHandler(this.frmRoute_Load);
            this.ResumeLayout(false);

		}
		#endregion
		
		public frmRoute()
		{
			InitializeComponent();

            // Up button
            this.imgUpButton = new ImageButton();
            this.imgUpButton.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Zensania.Images.uparrow.bmp"));
            // The arrow buttons are added in code rather than in InitializeComponent, and their
            // coordinates go through SIPControl.XFactor and YFactor.
            this.imgUpButton.Location = new Point(NorleRio.SIPControl.XFactor(23), NorleRio.SIPControl.YFactor(218));
            this.imgUpButton.Size = new Size(NorleRio.SIPControl.XFactor(32), NorleRio.SIPControl.YFactor(32));
            this.imgUpButton.Click += new EventHandler(this.btnShiftUp_Click);
            this.Controls.Add(this.imgUpButton);

            // Down button
            this.imgDnButton = new ImageButton();
            this.imgDnButton.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Zensania.Images.DnArrow.bmp"));
            this.imgDnButton.Location = new Point(NorleRio.SIPControl.XFactor(180), NorleRio.SIPControl.YFactor(218));
            this.imgDnButton.Size = new Size(NorleRio.SIPControl.XFactor(32), NorleRio.SIPControl.YFactor(32));
            this.imgDnButton.Click += new EventHandler(this.btnShiftDown_Click);
            this.Controls.Add(this.imgDnButton);


			// Each entry pairs a control with replacement text for TransDialog; the form itself is
			// included so its caption is covered too.
			Global.LangTrans[] translist = {new Global.LangTrans(this.lblRoute,"LIST DE ROUTE"),     
											new Global.LangTrans(this,"LIST DE ROUTE")};

			Global.TransDialog(translist);
            
            listView1.FullRowSelect = true;
        }

		/// <summary>
		/// Stops whose stoptype equals "P" count as pickups and every other stoptype counts as a
		/// delivery. For stops P, D, P on the day, this writes pickups 2 and delivery 1 to the
		/// manifests row with the same date.
		/// </summary>
		private void UpdateDeliveryCnt()
		{
			SqlStmt st = new SqlStmt();
			string sqlCmd = "SELECT * FROM stop WHERE schdate = {ts '" + maniDate.ToString("yyyy-MM-dd") + " 00:00:00'} ORDER BY dailyseq";
			st.Execute(sqlCmd);
			int dcnt = 0;
			int pcnt = 0;
			string stype = "P";
			while( st.Read() )
			{
				if( st.fetch("stoptype") == stype )
					pcnt++;
				else
					dcnt++;
			}
			NorleRio.SqlHelper sb = new NorleRio.SqlHelper();
			sb.Add("delivery",dcnt);
			sb.Add("pickups",pcnt);
			st.ExecuteNonQuery( sb.BuildUpdate("UPDATE manifests", "WHERE manidate = {ts '" + maniDate.ToString("yyyy-MM-dd") + " 00:00:00'}" ));
			st.Close();
		}

		private void RefreshList(int seqno)
		{
			// Totals are rewritten on every refresh, so each insert, edit or reorder that reaches
			// here also updates the manifest counts.
			UpdateDeliveryCnt();
			listView1.Items.Clear();
			SqlStmt st = new SqlStmt();
			string sqlCmd = "SELECT * FROM stop WHERE schdate = {ts '" + maniDate.ToString("yyyy-MM-dd") + " 00:00:00'} ORDER BY dailyseq";
			st.Execute(sqlCmd);
			while( st.Read() )
			{
				ListViewItem item = new ListViewItem();
				// Row text starts with one marker character, "*" for status C and a space
				// otherwise, followed by the three-digit dailyseq. listView1_ItemActivate reads
				// the sequence back from characters 1 to 3 of this text.
				if( st.fetch("status") == "C" )
					item.Text = "*";
				else
					item.Text = " ";
				int dSeq = st.fetchInt("dailyseq");
                item.Tag = new stuff(dSeq, st.fetchInt("ndx"));
				item.Text += dSeq.ToString("000") + " " + st.fetch("custname");
				item.SubItems.Add(st.fetch("ADDRESS"));
				item.SubItems.Add(st.fetchInt("PKGS").ToString());
				listView1.Items.Add(item);
			}
			st.Close();
			// A negative seqno selects and scrolls to the last row, a positive one selects the row
			// whose dailySeq matches, and zero leaves nothing selected.
			if( seqno < 0 )
			{
				if( listView1.Items.Count > 0 )
				{
					listView1.Items[listView1.Items.Count-1].Selected = true;
					listView1.EnsureVisible(listView1.Items.Count-1);
				}
			}
			else if( seqno > 0 )
			{
				int n = 0;
				foreach( ListViewItem item in listView1.Items )
				{
					stuff s = (stuff)item.Tag;
					if( s.dailySeq == seqno )
					{
						item.Selected = true;
						listView1.EnsureVisible(n);
						break;	
					}
                    // n tracks the row's position so EnsureVisible scrolls to the matched row.
                    n++;
				}
			}
		}

		private void frmRoute_Load(object sender, System.EventArgs e)
		{
			//
			//	Set the manidate
			//
			lblDate.Text = Global.DateToString(maniDate);
			RefreshList(0);
		}

		private void listView1_ItemActivate(object sender, System.EventArgs e)
		{
			if( listView1.SelectedIndices.Count > 0 )
			{
				int index = listView1.SelectedIndices[0];
				string t = listView1.Items[index].Text;
				// For text "*007 SMITH" the substring is "007", giving dailyseq 7.
				int dSeq = Convert.ToInt32(t.Substring(1,3));
				//
				// find out what type it is
				//
				SqlStmt st = new SqlStmt();
				string sqlCmd = "SELECT * FROM stop WHERE schdate = {ts '" + maniDate.ToString("yyyy-MM-dd") + " 00:00:00'} and dailyseq = " + dSeq;
				st.Execute(sqlCmd);
				st.Read();
				// The stop is looked up again by date and dailyseq only to read stoptype; "P"
				// opens the pickup dialog and anything else opens the delivery dialog.
				if( st.fetch("stoptype") == "P" )
				{
					frmPickup dlg = new frmPickup();
					dlg.maniDate = maniDate;
					dlg.dailySeqno = dSeq;
					dlg.insertFlag = false;
					dlg.ShowDialog();
					dlg.Dispose();
					dlg = null;
				}
				else
				{
					frmDeliveryStop dlg = new frmDeliveryStop();
					dlg.maniDate = maniDate;
					dlg.dailySeqno = dSeq;
					dlg.insertFlag = false;
					dlg.ShowDialog();
					dlg.Dispose();
					dlg = null;
				}
				st.Close();
				// Reselects the edited stop after the reload.
				RefreshList(dSeq);
				Global.FormBringToFront(this);
			}
		}

		private void btnDelivery_Click(object sender, System.EventArgs e)
		{
			frmDeliveryStop dlg = new frmDeliveryStop();
			dlg.maniDate = maniDate;
			// A dailySeqno of -1 is passed when adding a stop rather than editing one;
			// RefreshList(-1) then selects the last row.
			dlg.dailySeqno = -1;
			dlg.insertFlag = false;
			dlg.ShowDialog();
			dlg.Dispose();
			dlg = null;
			RefreshList(-1);
			Global.FormBringToFront(this);
		}

        private void btnShiftUp_Click(object sender, System.EventArgs e)
        {
            if (listView1.SelectedIndices.Count > 0)
            {
                int index = listView1.SelectedIndices[0];
                if (index > 0)
                {
                    stuff one = (stuff)listView1.Items[index].Tag;
                    stuff two = (stuff)listView1.Items[index - 1].Tag;
                    SqlStmt stmt = new SqlStmt();
                    // The two stops exchange dailyseq values, matched by ndx. If the selected row
                    // at seq 5 sits below a row at seq 3, the selected stop gets 3 and the other
                    // gets 5, and RefreshList(3) reselects the moved stop one row higher.
                    stmt.ExecuteNonQuery("UPDATE stop SET dailyseq = " + one.dailySeq.ToString() + " WHERE ndx = " + two.ndx.ToString());
                    stmt.ExecuteNonQuery("UPDATE stop SET dailyseq = " + two.dailySeq.ToString() + " WHERE ndx = " + one.ndx.ToString());                                        
                    stmt.Close();
                    RefreshList(two.dailySeq);
                }
            }
        }

        private void btnShiftDown_Click(object sender, System.EventArgs e)
        {
            if (listView1.SelectedIndices.Count > 0)
            {
                int index = listView1.SelectedIndices[0];
                if (index < listView1.Items.Count - 1)
                {
                    stuff one = (stuff)listView1.Items[index].Tag;
                    stuff two = (stuff)listView1.Items[index + 1].Tag;
                    SqlStmt stmt = new SqlStmt();
                    // Same swap as the up button, but with the row below; two.dailySeq is the
                    // moved stop's new sequence, so that stop stays selected.
                    stmt.ExecuteNonQuery("UPDATE stop SET dailyseq = " + one.dailySeq.ToString() + " WHERE ndx = " + two.ndx.ToString());
                    stmt.ExecuteNonQuery("UPDATE stop SET dailyseq = " + two.dailySeq.ToString() + " WHERE ndx = " + one.ndx.ToString());
                    stmt.Close();
                    RefreshList(two.dailySeq);
                }
            }
        }

		private void btnPickup_Click(object sender, System.EventArgs e)
		{
			frmPickup dlg = new frmPickup();
			dlg.maniDate = maniDate;
			dlg.dailySeqno = -1;
			dlg.insertFlag = false;
			dlg.ShowDialog();
			dlg.Dispose();
			dlg = null;
			RefreshList(-1);
			Global.FormBringToFront(this);
		}
	}
}
