/*
 * Lets the user pick one status code from the statuscodes table. Before the form loads, the caller
 * sets statType, which selects rows by their dropdown column, and may set statusCode to preselect
 * a row. After an OK result, statusCode holds the chosen row's code. Cancel closes through the
 * button's DialogResult and leaves statusCode as it was.
 */
namespace Zensania
{
	public class frmStatusCodes : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblSelect;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		/// <summary>
		/// Matched against the dropdown column; the value 1 also hides the DEL code.
		/// </summary>
		public int statType;
		/// <summary>
		/// In: code to highlight on load. Out: the chosen code after OK.
		/// </summary>
		public string statusCode;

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
			this.listView = new System.Windows.Forms.ListView();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblSelect = new System.Windows.Forms.Label();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.listView.Columns.Add(this.columnHeader1);
			this.listView.Columns.Add(this.columnHeader2);
			this.listView.Location = new System.Drawing.Point(4, 32);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(232, 140);
			this.listView.TabIndex = 0;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemActivate += new System.EventHandler(this.listView_ItemActivate);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(12, 184);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 20);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(156, 184);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 20);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "CANCEL";
			// 
			// lblSelect
			// 
			this.lblSelect.Location = new System.Drawing.Point(8, 8);
			this.lblSelect.Name = "lblSelect";
			this.lblSelect.Size = new System.Drawing.Size(216, 20);
			this.lblSelect.Text = "Select Status Code";
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "DESCRIPTION";
			this.columnHeader1.Width = 135;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "CODE";
			this.columnHeader2.Width = 80;
			// 
			// frmStatusCodes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.lblSelect);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.listView);
			this.MinimizeBox = false;
			this.Name = "frmStatusCodes";
			this.Text = "Status Codes";
			this.Load += new System.EventHandler(this.frmStatusCodes_Load);
			this.ResumeLayout(false);
		}
		#endregion
		public frmStatusCodes()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Global.TransDialog(
				new Global.LangTrans(this, "Selectionner code"), 
				new Global.LangTrans(btnCancel, "ANNULER"),
				new Global.LangTrans(lblSelect, "Selectionner code"));
			this.listView.FullRowSelect = true;
		}

		private void frmStatusCodes_Load(object sender, System.EventArgs e)
		{
			RefreshList();
		}
		private void RefreshList()
		{
			SqlStmt sSql = new SqlStmt();

			// Rows come back in disporder, so the list follows the table's display order.
			sSql.Execute("SELECT * FROM statuscodes WHERE dropdown = " + statType.ToString() + " ORDER BY disporder");

			listView.Items.Clear();
			while(sSql.Read())
			{
				System.Windows.Forms.ListViewItem item;

				if(statType==1 && sSql.fetchFull("guidisplay") == "DEL")
					continue;

				item = new System.Windows.Forms.ListViewItem();

				// The Tag holds the full guidisplay value, used both for preselection and as the
				// result.
				item.Tag = sSql.fetchFull("guidisplay");

				if((string)item.Tag == statusCode)
					item.Selected = true;

				item.Text = sSql.fetch("description");
				item.SubItems.Add(sSql.fetchFull("guidisplay"));			
				listView.Items.Add(item);
			}

			sSql.Close();		
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if(listView.SelectedIndices.Count > 0)
			{
				// Only the first selected index counts.
				statusCode = (string)(listView.Items[listView.SelectedIndices[0]].Tag);
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
			}
			else
				System.Windows.Forms.MessageBox.Show(
					Global.GetLang("Please select a valid status", 
					"Veuillez choisir un statut valide"));
		}

		private void listView_ItemActivate(object sender, System.EventArgs e)
		{
			// Items activate on a single click, so picking a row acts like pressing OK.
			btnOK_Click(sender, e);		
		}
	}
}
