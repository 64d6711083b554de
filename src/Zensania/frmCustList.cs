/*
 * Provides a customer search dialog: a name prefix typed in the search box is queried against the
 * customer table through SqlStmt, and the matching names and addresses fill a two-column list.
 * Activating a row stores its name in selectedName, sets DialogResult to Yes and closes the form,
 * so callers read selectedName after the dialog returns. Captions go through Global.TransDialog,
 * and the column headers are replaced with French text when the language code is FRENCH_CANADA.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zensania {
    public class frmCustList : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.Label lblCustList;
        private System.Windows.Forms.Label lblSearch;
        private System.Windows.Forms.Button btnFind;
        public System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        public string selectedName;
        private Keypop keybd;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.lblCustList = new System.Windows.Forms.Label();
            this.lblSearch = new System.Windows.Forms.Label();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.btnFind = new System.Windows.Forms.Button();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lblCustList
            // 
            this.lblCustList.Location = new System.Drawing.Point(4, 4);
            this.lblCustList.Name = "lblCustList";
            this.lblCustList.Size = new System.Drawing.Size(124, 20);
            this.lblCustList.Text = "CUSTOMER LIST";
            // 
            // lblSearch
            // 
            this.lblSearch.Location = new System.Drawing.Point(0, 28);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Size = new System.Drawing.Size(72, 20);
            this.lblSearch.Text = "SEARCH";
            // 
            // txtSearch
            // 
            this.txtSearch.Location = new System.Drawing.Point(76, 28);
            this.txtSearch.MaxLength = 25;
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(92, 21);
            this.txtSearch.TabIndex = 2;
            // 
            // btnFind
            // 
            this.btnFind.Location = new System.Drawing.Point(172, 28);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(64, 20);
            this.btnFind.TabIndex = 3;
            this.btnFind.Text = "FIND";
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // listView
            // 
            this.listView.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.listView.Columns.Add(this.columnHeader1);
            this.listView.Columns.Add(this.columnHeader2);
            this.listView.Location = new System.Drawing.Point(4, 56);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(232, 200);
            this.listView.TabIndex = 6;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemActivate += new System.EventHandler(this.listView_ItemActivate);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "NAME";
            this.columnHeader1.Width = 86;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "ADDRESS";
            this.columnHeader2.Width = 123;
            // 
            // frmCustList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.lblSearch);
            this.Controls.Add(this.lblCustList);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "frmCustList";
            this.Text = "Customer List";
            this.Load += new System.EventHandler(this.frmCustList_Load);
            this.ResumeLayout(false);

        }
        #endregion

        public frmCustList() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            Global.LangTrans[] lang = {
				//main form
                    new Global.LangTrans(this.lblCustList,"LISTE DE CLIENTS"),
                    new Global.LangTrans(this,"LISTE DE CLIENTS"),
                    new Global.LangTrans(this.lblSearch,"CHERCHE")
                };
            Global.TransDialog(lang);

            if (MyAppSettings.Default.LanguageCode == Global.LanguageCodes.FRENCH_CANADA) {
                this.listView.Columns[0].Text = "NOM";
                this.listView.Columns[1].Text = "ADRESSE";
            }

            this.listView.FullRowSelect = true;
       
            //attach method called when enter key pressed after typing search text
            this.keybd = new Keypop();
            this.keybd.Add(this.txtSearch, Global.GetLang("SEARCH", "CHERCHE"));
        }

        // *** Refresh list of customers from sql server ***
        private void RefreshList (string sqlStr) {
            
            SqlStmt sql = new SqlStmt();

            // The list is emptied before the query runs, so if the query throws, the list is left
            // empty; the finally block closes the statement whether reading succeeds or throws.
            listView.Items.Clear();
            try {
                sql.Execute(sqlStr);
                while (sql.Read()) {
                    ListViewItem newItem = new ListViewItem();
                    // Each row's name becomes the item text and its address the first subitem,
                    // matching the NAME and ADDRESS headers; ItemActivate later reads this text
                    // into selectedName.
                    newItem.Text = sql.fetch("name");
                    newItem.SubItems.Add(sql.fetch("address"));
                    listView.Items.Add(newItem);
                }
            } finally {
                sql.Close();
            }
        }

        //************************* EVENT ROUTINES **********************************

        private void frmCustList_Load (object sender, System.EventArgs e) {

            // Reset on each load, so a dialog closed without activating a row returns an empty
            // name.
            selectedName = "";
        }


        private void listView_DoubleClick (object sender, System.EventArgs e) {
        
        }

        //specified in designer here so it can be called from main menu
        public void RefreshCust() {
            
            // Single quotes in the search text are doubled before embedding, and the trailing %
            // makes this a prefix match; typing it's gives LIKE 'it''s%'.
            RefreshList("SELECT * FROM customer WHERE name LIKE '" + txtSearch.Text.Replace("'", "''") + "%' ORDER BY name");

        }

        private void btnFind_Click(object sender, System.EventArgs e) {

            RefreshCust();
        }

        private void listView_ItemActivate(object sender, System.EventArgs e) {

            // Only the first selected index is used; with no selection nothing happens and the
            // dialog stays open.
            if (listView.SelectedIndices.Count > 0) {
                selectedName = listView.Items[listView.SelectedIndices[0]].Text;
                // DialogResult is set before Close so that a ShowDialog caller sees Yes.
                this.DialogResult = DialogResult.Yes;
                this.Close();
            }
        }
    }
}
