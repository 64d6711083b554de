/*
 * A configuration dialog that loads saved application settings into its controls when it opens and
 * lets the user edit them. On OK it validates the currency and loop ID, then writes every value
 * back, saves, and updates registry parameters. Most fields start disabled. The unlock button asks
 * for a password and enables them when the entry matches the stored unlock password. Each text box
 * is registered with the pop-up keyboard helper, and four boxes share one key-press filter.
 */
using System;
using System.Windows.Forms;
using OpenNETCF;
using OpenNETCF.Net;

namespace Zensania
{
	public partial class frmDriver : System.Windows.Forms.Form
	{
		private OpenNETCF.Net.ConnectionManager connMgr;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabSettings;
		private System.Windows.Forms.TabPage tabComms;
		private System.Windows.Forms.CheckBox chkProvRequired;
		private System.Windows.Forms.ComboBox cboPostal;
		private System.Windows.Forms.Label lblRegion;
		private System.Windows.Forms.TextBox txtLoopId;
		private System.Windows.Forms.Label lblLoopId;
		private System.Windows.Forms.TextBox txtContract;
		private System.Windows.Forms.Label lblContract;
		private System.Windows.Forms.TextBox txtEODURL;
		private System.Windows.Forms.Label lblEODURL;
		private System.Windows.Forms.ComboBox cboConnection;
		private System.Windows.Forms.Label lblConnection;
		private System.Windows.Forms.Label lblCurrency;
		private System.Windows.Forms.TextBox txtCurrency;
		private System.Windows.Forms.ComboBox cboLanguage;
		private System.Windows.Forms.Label lblLanguage;
		private System.Windows.Forms.TextBox txtCountry;
		private System.Windows.Forms.Label lblCountry;
		private System.Windows.Forms.TextBox txtRetention;
		private System.Windows.Forms.Label lblRetention;
		private System.Windows.Forms.Label lblVersion;
		// for keyboard pop-up
		private Keypop keybd;
    private System.Windows.Forms.Button btnUnlock;
    private System.Windows.Forms.CheckBox chkGPRS;
    private System.Windows.Forms.Label lblGPRS;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// InitializeComponent must run first so the translation and keyboard registration have
		/// controls to act on. Each Add pairs a text box with a caption from Global.GetLang.
		/// </summary>
		public frmDriver() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			// Translate text
			Global.TransDialog(new Global.LangTrans[] {
				new Global.LangTrans(this.btnCancel, "Annuler"),
			});
			// Create a Keyboard class instance
			keybd = new Keypop();
			// Associate text boxes with keyboard class and set default case values.
			keybd.Add(this.txtLoopId, Global.GetLang("LOOP ID", "BOUCLE"));
			keybd.Add(this.txtEODURL, Global.GetLang("EOD URL", "EOD URL"));
			keybd.Add(this.txtContract, Global.GetLang("CONTRACT ID", "CONTRACT ID"));
			keybd.Add(this.txtRetention, Global.GetLang("RETENTION DAYS", "RETENTION/JOURS"));
			keybd.Add(this.txtCurrency, Global.GetLang("CURRENCY", "CURRENCY"));
			keybd.Add(this.txtCountry, Global.GetLang("COUNTRY", "COUNTRY"));			
		}

		private void SetupConnectionManager() {
			
			connMgr = new OpenNETCF.Net.ConnectionManager();

			OpenNETCF.Net.DestinationInfoCollection destinations = connMgr.EnumDestinations();

			cboConnection.Items.Clear();

			for(int i = 0; i < destinations.Count; i++) {
				cboConnection.Items.Add(destinations[i].Description);
			}
		}

		private void frmDriver_Load(object sender, System.EventArgs e) {
			
			System.Reflection.Assembly mexe = System.Reflection.Assembly.GetExecutingAssembly();
			System.Reflection.AssemblyName an = mexe.GetName();
			
			lblVersion.Text = "SOFTWARE VERSION v" + an.Version.ToString();

			// Item order matters here. Load sets SelectedIndex from the PostalRegion enum cast to
			// int, and OK casts the index back, so reordering these items changes which region is
			// saved.
			cboPostal.Items.Clear();
			cboPostal.Items.Add("CANADA");
			cboPostal.Items.Add("NUM4");
			cboPostal.Items.Add("NUM5");
			cboPostal.Items.Add("OPTIONAL 0-6");

			// Language
			cboLanguage.Items.Clear();
			// Same rule as the postal list: the item positions must line up with the LanguageCodes
			// enum values.
			cboLanguage.Items.Add("ENGLISH");
			cboLanguage.Items.Add("FRENCH");

			// Settings tab
			txtCountry.Text = MyAppSettings.Default.CountryCode;
			txtCurrency.Text = MyAppSettings.Default.Currency;
			txtLoopId.Text = MyAppSettings.Default.LoopId;
			txtContract.Text = MyAppSettings.Default.Contract;
			txtEODURL.Text = MyAppSettings.Default.URL;
			// Retention is stored as an int and shown as text; OK parses it back.
			txtRetention.Text = MyAppSettings.Default.Retention.ToString();
			// GPRS if device supports it and using this link type.
			chkGPRS.Checked = MyAppSettings.Default.GPRSEnabled;
			
			cboPostal.SelectedIndex = (int) MyAppSettings.Default.PostalRegion;
			chkProvRequired.Checked = MyAppSettings.Default.ProvRequired;
			cboLanguage.SelectedIndex = (int) MyAppSettings.Default.LanguageCode;
		}

    private void btnOK_Click(object sender, System.EventArgs e) {

      // bCur stays false for a blank field, so an empty currency is rejected just like an unknown
      // code. The match at 452 is exact and case-sensitive against Global.CurrencyTypes.
      bool bCur = false;
      // Validate currency type...

      if(txtCurrency.Text.Trim().Length > 0) {
      
        for(int i = 0; i < Global.CurrencyTypes.Length; i++) {
          if(Global.CurrencyTypes[i] == txtCurrency.Text) {
            bCur = true;
            break;
          }
        }
      }

      // Currency is checked first, then loop ID. Any failure shows a message and returns before
      // anything is saved, which leaves the dialog open. The loop ID must be exactly 3 characters
      // after trimming.
      if(!bCur) {
        MessageBox.Show("Invalid Currency");
        return;
      } else if(txtLoopId.Text.Trim().Length != 3)  {
        MessageBox.Show(Global.GetLang("Invalid Loop ID", "Boucle invalide"));
        return;
      }

      MyAppSettings.Default.CountryCode = txtCountry.Text;
      MyAppSettings.Default.Contract = txtContract.Text;
      // Only the loop ID is trimmed; the other text values are saved exactly as typed.
      MyAppSettings.Default.LoopId = txtLoopId.Text.Trim();
      MyAppSettings.Default.URL = txtEODURL.Text;
      MyAppSettings.Default.Currency = txtCurrency.Text;
      MyAppSettings.Default.ProvRequired = chkProvRequired.Checked;
      int nRetainDays = MyAppSettings.Default.Retention;
      
      try {
        // Empty, non-numeric or out-of-range text throws, and the catch leaves nRetainDays at the
        // saved retention, so that is kept.
        nRetainDays = Convert.ToInt32(txtRetention.Text);
      } catch {
      }

      MyAppSettings.Default.Retention = nRetainDays;
      MyAppSettings.Default.GPRSEnabled = chkGPRS.Checked;
      // Casts the selected indexes back to the enums, relying on the item order set in Load.
      MyAppSettings.Default.PostalRegion = (Global.PostalRegions) cboPostal.SelectedIndex;
      MyAppSettings.Default.LanguageCode = (Global.LanguageCodes) cboLanguage.SelectedIndex;
      MyAppSettings.Default.Save();
      // Runs after Save and passes the MC7090 device type.
      Global.UpdateRegistryParameters(Global.DeviceTypes.MC7090);

      // Setting DialogResult closes the modal dialog with OK; Cancel gets its result from the
      // button's own DialogResult.
      DialogResult = DialogResult.OK;
    }

		/// <summary>
		/// Shared by txtContract, txtLoopId, txtCountry and txtCurrency; Global.AlphaNumOnly
		/// receives the key event.
		/// </summary>
		private void txtContract_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			Global.AlphaNumOnly(e);
		}
    private void btnUnlock_Click(object sender, System.EventArgs e) {
      // Prompt for special password and unlock fields for editing.
      bool bUnlock = false;
      using (frmPassword frm = new frmPassword()) {
        if(frm.ShowDialog() == DialogResult.OK) {
          // The entry is upper-cased before the comparison, so any casing of the password matches
          // when the stored value is upper case. Cancelling the prompt leaves bUnlock false.
          bUnlock = (frm.txtPassword.Text.ToUpper() == MyAppSettings.Default.UnlockPassword);          
        }
      }
      if(bUnlock) {
        txtEODURL.Enabled = true;
        txtRetention.Enabled = true;
        txtContract.Enabled = true;
        txtCountry.Enabled = true;
        txtCurrency.Enabled = true;
        cboPostal.Enabled = true;
        chkProvRequired.Enabled = true;
        chkGPRS.Enabled = true;
        cboLanguage.Enabled = true;
        // Disabling the button makes unlocking one-way for this dialog instance. A wrong password
        // leaves every field locked.
        btnUnlock.Enabled = false;
      }
      // Runs on both outcomes, bringing this form back to the front after the password dialog
      // closes.
      Global.FormBringToFront(this);
    }
	}
}
