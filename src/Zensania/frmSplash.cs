/*
 * Sets up the device on startup: it creates the inbox and outbox folders and the database, runs
 * and deletes every .sql file in the inbox, creates the working tables, purges old customers and
 * imports every .txt file in the inbox. The Load handler only starts the timer, and all the work
 * runs once in the first Tick. Each text line goes from ProcessTXT through HandleTextInput to
 * SaveStringList. SaveStringList uses one of three sets of parallel field, type and length arrays.
 * Progress shows in the labels and list box, and the Ok button is enabled only when every step has
 * finished.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.IO;

namespace Zensania
{
	public class frmSplash : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Per-file counters of rows written and rows skipped or removed as duplicates; ProcessTXT
		/// resets both, SaveStringList and the customer pass after the import change them.
		/// </summary>
		private int recs;
		private int dups;

		private System.Windows.Forms.Label lblFileName;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.Label lblProgress;
		private System.Windows.Forms.ProgressBar barProgress;
		private System.Windows.Forms.Label lblList;
		private System.Windows.Forms.ListBox lstStatus;
		private System.Windows.Forms.Label lblMethod;
		private System.Windows.Forms.Button btnOk;
		/// <summary>
		/// Set once any customer line is saved from the current file, which makes ProcessTXT run
		/// its pass that removes duplicate names.
		/// </summary>
		private bool	DidCust;
		// table fields
		private const int   CUSTFIELD_CNT = 6;
		/// <summary>
		/// The field arrays of each table run parallel to the matching type and length arrays:
		/// index i of each describes the field read from words[i + 2].
		/// </summary>
		private string[]	custFields = { "name", 
										 "address",
										 "city",
										 "prov",
										 "postal",
										 "createdate" 
									   };
		/// <summary>
		/// Type codes read by SaveStringList: "S" is a string cut to the field length, "D" is
		/// parsed with Global.ParseTimeDate, and "B" is stored as Convert.ToInt32 of the text.
		/// </summary>
		private string[]	custTypes = {	"S", "S", "S", "S", "S", "D" };
		/// <summary>
		/// Length limits apply only to "S" fields; -1 marks fields whose length is never read.
		/// </summary>
		private int[]		custLengths = { 25, 35, 20, 9, 15, -1 };

		private const int   SRVFIELD_CNT = 6;
		private string[]	srvFields = { "code", 
										 "sigreq",
										 "asigreq",
										 "cod",
										 "wcod",
										 "rs" 
									   };
		private string[]	srvTypes = {	"S", "B", "B", "B", "B", "B" };
		private int[]		srvLengths = { 2, -1, -1, -1, -1, -1 };


		// table fields
		private const int   STATUSFIELD_CNT = 6;
		private string[]	statusFields = { "disporder", 
										   "dropdown",
										   "guidisplay",
										   "developcode",
										   "description",
										   "createdate" 
									   };
		private string[]	statusTypes = {	"B", "B", "S", "S", "S", "D" };
		private int[]		statusLengths = { -1, -1, 6, 6, 25, -1 };

		// ---------------------------------------------------
		public frmSplash()
		{
			InitializeComponent();
		}
		// ---------------------------------------------------
		private void UpdateLabels( string method, string typ, string filename )
		{
			lblMethod.Text  = method;
			lblMethod.Update();
			lblFile.Text    = typ;
			lblFile.Update();
			lblFileName.Text = filename;
			lblFileName.Update();
		 }
		// ---------------------------------------------------
		private void ItemUpdate( string item )
		{
			lstStatus.Items.Add( item );
			lstStatus.Update();
		}
		// ---------------------------------------------------
		private void frmSplash_Load(object sender, System.EventArgs e)
		{
			// Deferring the work to the timer lets Load return first, so the form can appear
			// before the long setup runs on the UI thread.
			timer.Enabled = true;
		}
		// ---------------------------------------------------
		private void timer_Tick(object sender, System.EventArgs e)
		{
			// Disabled first so that the setup in this handler runs only once.
			timer.Enabled = false;
			Directory.CreateDirectory( "\\program files\\tundrapd\\inbox\\" );
			Directory.CreateDirectory( "\\program files\\tundrapd\\outbox\\" );
			string start;
			string dbname = "zensania.sdf";
			UpdateLabels( "Creating", "Database:", dbname );
			#region Setup Database
			// The database file lives under \My Documents, while the import folders are under
			// \program files.
			DbFunc.CreateDatabase( "\\My Documents\\" + dbname, "<database-password>" );
			ItemUpdate( "Done Zensania.sdf" );
			#endregion
			#region Process SQL Files
			// read from the directory and apply all files from it
			DirectoryInfo s_dir = 
				new DirectoryInfo( @"\program files\tundrapd\inbox\" );

			FileInfo[] s_files = s_dir.GetFiles("*.sql");
			// Every .sql file is deleted after it is processed, even if it fails; a failure only
			// shows a message box.
			foreach(FileInfo fi in s_files)
			{
				string filename = @"\program files\tundrapd\inbox\" + fi.Name;
				if( ! DbFunc.ProcessSQL( filename ) )
				{
					MessageBox.Show( Global.GetLang( "Failed SQL Processing!",
													 "Failed SQL Processing!" ) );
				}
				File.Delete( filename );
			}
			#endregion
			string tableName;
			#region Scan Create Statement
			tableName = "scan";
			UpdateLabels( "Creating", "Table:", tableName );
			// Each table gets its own UpdateLabels, CreateTable and ItemUpdate step; the manifests
			// step has no "Done" entry in the list.
			DbFunc.CreateTable( tableName,
				"CREATE TABLE " + tableName + " (" +
				"sent BIT, " +
				"contractid nchar(7), " +
				"loopid nchar(3), " +
				"status nvarchar(6), " +
				"scantime Datetime, " +
				"details nchar(30), " +
				"futuredate Datetime, " +
				"trackno nchar(18)" +
				")" );
			ItemUpdate( "Done " + tableName );
			#endregion

			#region SrvCodes Create Statement
			tableName = "srvcodes";
			UpdateLabels( "Creating", "Table:", tableName );
			DbFunc.CreateTable( tableName,
				"CREATE TABLE " + tableName + " (" +
				"code nchar(2), " +
				"sigreq BIT, " +
				"asigreq BIT, " +
				"cod BIT, " +
				"wcod BIT, " +
				"rs BIT" +
				")" );
			ItemUpdate( "Done " + tableName );
			#endregion

			#region Customer Create Statement
			tableName = "customer";
			UpdateLabels( "Creating", "Table:", tableName );
			DbFunc.CreateTable( tableName,
				"CREATE TABLE " + tableName + "(" +
				"ndx int identity(1, 1) PRIMARY KEY, " +
				"name nchar(25), " +
				"address nchar(35), " +
				"city nchar(20), " +
				"prov nchar(9), " +
				"postal nchar(15), " +
				"createdate Datetime, " +
				"status nchar(1)" +
				")" );
			ItemUpdate( "Done " + tableName );
			#endregion

			#region Manifests Create Statement
			tableName = "manifests";
			UpdateLabels( "Creating", "Table:", tableName );
			DbFunc.CreateTable( tableName,
				"CREATE TABLE " + tableName + " (" +
				"void BIT, " +
				"complete BIT, " +
				"manidate DateTime, " +
				"pickups int, " +
				"delivery int" +
				")" );
			#endregion

			#region Stops Create Statement
			tableName = "stop";
			UpdateLabels( "Creating", "Table:", tableName );
			start = 
			"CREATE TABLE " + tableName + " (" +
			"ndx int identity(1, 1) PRIMARY KEY, " +
			"stopcreated DateTime, " +
			"keyseqno int, " +
			"stopid int, " +
			"stopupdated DateTime, " +
			"contractid nchar(7), " +
			"loopid nchar(3), " +
			"status nchar(1), " +
			"stoptype nchar(1), " +
			"schdate DateTime, " +
			"dailyseq int, " +
			"completed DateTime, " +
			"custname nchar(25), " +
			"address nchar(30), " +
			"city nchar(30), " +
			"prov nchar(2), " +
			"postal nchar(9), " +
			"sigconfirm nchar(15), " +
			"pkgs int, " +
			"stopkey int, " +
			"points image, " +
			"puexcode nchar(3), " +
			"sent BIT, " +
			"residential BIT " +
			")";
			DbFunc.CreateTable( tableName, start );
			ItemUpdate( "Done " + tableName );
			#endregion
			#region Packages Create Statement
			tableName = "packages";
			UpdateLabels( "Creating", "Table:", tableName );
			start = 
			"CREATE TABLE " + tableName + " (" +
			"stopkey int, " +
			"status nchar(3), " +
			"trackno nchar(18), " +
			"account nchar(6), " +
			"amtdue Float," +
			" pkgcreatetime DateTime, " +
			"pkgupdatetime DateTime, " +
			"cheque Bit, " +
			"declaredval Float," +
			" remarks nchar(25), " +
			"amtcol Float, " +
			"sent Bit" +
			")";
			DbFunc.CreateTable( tableName, start );
			ItemUpdate( "Done " + tableName );
			#endregion
			#region Statuscodes Create Statement
			tableName = "statuscodes";
			UpdateLabels( "Creating", "Table:", tableName );
			DbFunc.CreateTable( tableName,
				"CREATE TABLE " + tableName + " (" +
				"dropdown int, " +
				"disporder int, " +
				"guidisplay nvarchar(6), " +
				"developcode nvarchar(6), " +
				"description nchar(25), " +
				"createdate DateTime " +
				")" );
			ItemUpdate( "Done " + tableName );
			#endregion
			UpdateLabels( "Cleanup", "", "Customers" );
			SqlStmt stmt1 = new SqlStmt();
			// The cutoff is 180 days before now, written as an ODBC date literal {d 'yyyy-MM-dd'},
			// so customers created before that day are deleted.
			DateTime dt = System.DateTime.Now;
			dt = dt.AddDays( -180.0 );
			string updStmt = "DELETE FROM " + "customer" + " WHERE " +
							 "createdate" + " < {d '" +
							 dt.ToString( "yyyy-MM-dd" ) + "'}";
			int cnt = stmt1.ExecuteNonQuery( updStmt );
			stmt1.Close();
			// The count is formatted with a custom numeric format, so 12 gives "Deleted 12 old
			// customers". The backslash in the second text escapes the apostrophe so the format
			// does not treat it as the start of a quoted literal.
			ItemUpdate( cnt.ToString( Global.GetLang( "Deleted ###0 old customers",
													  "Effacer ###0 d\\'anciens clients" ) ) );
			UpdateLabels( "Cleanup", "", "Manifests" );
			// The string returned here is shown as the final status once the text import is done.
			string str = Global.CleanUp();
			DirectoryInfo m_dir = 
				new DirectoryInfo( @"\program files\tundrapd\inbox\" );

			FileInfo[] d_files = m_dir.GetFiles("*.txt");
			// The text files are imported after the tables exist and the old customers are purged,
			// and each file is deleted after it is processed, whether or not it succeeds.
			foreach(FileInfo fi in d_files)
			{
				string filename = @"\program files\tundrapd\inbox\" + fi.Name;
				UpdateLabels( "Importing", "Text File:", fi.Name );
				if( ! ProcessTXT( filename ) )
				{
					ItemUpdate( Global.GetLang( "Error in TXT Import!", 
												"Error in TXT Import!" ) );
				}
				File.Delete( filename );
			}
			UpdateLabels( "Complete", "", str );
			btnOk.Enabled = true;
		}
		// --------------------------------------
		private void SaveStringList( string tableName, int keyField, 
								 int dateIndex, 
								 string [] fields, 
								 string [] types,
								 int []    fieldLengths,
								 int   cnt, 
								 string [] words )
		{
			// Writes one parsed line into tableName. When keyField is 0 or more it first looks up
			// a row with the same key. If that row exists, it updates it only when the incoming
			// date is later than the stored date, and counts it as a duplicate otherwise. If no
			// row exists, or keyField is negative, it inserts a new row.
			SqlStmt stmt1 = new SqlStmt();
			NorleRio.SqlHelper sqlStmt = new NorleRio.SqlHelper();
			DateTime origCreateDate = System.DateTime.Now;
			bool addFlag = true;
			// words[0] and words[1] hold the record code and sequence number, so field values
			// start at index 2.
			int i, j = 2;
			if( keyField >= 0 )
			{
				string keyVal = Global.MaxLength( words[keyField+2], 
												  fieldLengths[keyField] );
				string selStmt = "SELECT * FROM " + tableName + " WHERE " +
					fields[keyField] + " = '" + keyVal.Replace( "'", "''" ) + "'";
				stmt1.Execute( selStmt );
				if( stmt1.Read() )
				{
					addFlag = false;
					DateTime dd = stmt1.fetchDateTime( fields[dateIndex] );
					origCreateDate = Global.ParseTimeDate( words[dateIndex+2] );
					
					// An incoming date later than the stored one replaces every field of the row;
					// an equal or earlier date leaves the row as it is and counts a duplicate.
					if( DateTime.Compare( origCreateDate, dd ) > 0 )
					{
						recs++;

						j = 2;
						for( i = 0; i < cnt; i++ )
						{
							if( types[i] == "D" )
							{
								DateTime dateValue = 
									Global.ParseTimeDate( words[j] );
								sqlStmt.Add( fields[i], dateValue );
							}
							else if( types[i] == "B" )
								sqlStmt.Add( fields[i], Convert.ToInt32(words[j]));
							else
								sqlStmt.Add( fields[i], Global.MaxLength(words[j], fieldLengths[i]), 
											 true, false );
						
							j++;
						}
						stmt1.ExecuteNonQuery( sqlStmt.BuildUpdate( "UPDATE " + tableName,
							" WHERE " + fields[keyField] + " = '" + 
							keyVal.Replace( "'", "''" ) + "'" ) );
		
					}
					else
						dups++;
				}
				stmt1.Close();
			}
			// HandleTextInput passes keyField -1 on every call, so its lines always reach this
			// insert branch.
			if( addFlag )
			{
				recs++;

				j = 2;
				for( i = 0; i < cnt; i++ )
				{
					if( types[i] == "D" )
					{
						DateTime dateValue = 
							Global.ParseTimeDate( words[j] );
						sqlStmt.Add( fields[i], dateValue );
					}
					else if( types[i] == "B" )
					{
						try 
						{
							sqlStmt.Add( fields[i], Convert.ToInt32(words[j]));
						}
						catch
						{
							// On insert, a "B" value that cannot be converted is stored as false
							// instead of stopping the import.
							sqlStmt.Add( fields[i], false );
						}
					}
					else
						sqlStmt.Add( fields[i], Global.MaxLength(words[j], fieldLengths[i]), 
									 true, false );
					j++;
				}
				stmt1.ExecuteNonQuery( sqlStmt.BuildInsert( "INSERT INTO " + tableName ) );
			}
		}
		// ------------------------------------------
		private void HandleTextInput( string [] words, ref bool delFlagS, ref bool delFlagI )
		{
			int cnt, i = 0;
			// Sends one comma-split line to a table by its first two words. The first word is the
			// code, compared without regard to case, and the second is the sequence number. Lines
			// with two words or fewer are ignored.
			if( (cnt = words.Length) > 2 )
			{
				i = 0;
				string code = words[i++].ToUpper();
				string seqno = words[i++];

				// Each handled line must have exactly 8 words, the code and sequence number plus
				// the 6 fields, for example C,1 followed by name, address, city, province, postal
				// code and creation date.
				if( code == "C" && seqno == "1" && cnt == 8 )
				{
					SaveStringList( "customer", -1, 5, custFields, custTypes, custLengths, CUSTFIELD_CNT, words );
					DidCust = true;
				}
				if( code == "S" && seqno == "3" && cnt == 8 )
				{
					// The first S,3 line of a file empties statuscodes, and the first I,1 line
					// empties srvcodes. The flags are passed by ref and reset to true by
					// ProcessTXT for each file, so a file replaces those tables instead of adding
					// to them.
					if( delFlagS )
					{
						SqlStmt delstmt = new SqlStmt();
						delstmt.ExecuteNonQuery( "DELETE FROM statuscodes" );
						delFlagS = false;
					}
					SaveStringList( "statuscodes", -1, 5, statusFields, statusTypes, statusLengths, STATUSFIELD_CNT, words );
				}

				if( code == "I" && seqno == "1" && cnt == 8 )
				{
					if( delFlagI )
					{
						SqlStmt delstmt = new SqlStmt();
						delstmt.ExecuteNonQuery( "DELETE FROM srvcodes" );
						delFlagI = false;
					}
					SaveStringList( "srvcodes", -1, -1, srvFields, srvTypes, srvLengths, SRVFIELD_CNT, words );
				}
			}
		}
		// ---------------------------------------------------
		private bool ProcessTXT( string fileName )
		{
			bool OK = false;
			// The counters are reset per file, so they cover only the current import.
			recs = 0; dups = 0;
			if( File.Exists( fileName ) )
			{
				SqlStmt stmt1 = new SqlStmt();

				DidCust =  false;
				OK = true;
				int recCnt = 0;
				NorleRio.Delim d = new NorleRio.Delim();
				if( d.Open( fileName, "," ) )
				{
					long size = d.FileSize;
					string [] words;
					recCnt = 0;
					bool delFlagS, delFlagI;
					delFlagS = delFlagI = true;
					lblProgress.Visible = true;
					barProgress.Visible = true;
					barProgress.Minimum = 0;
					// The bar counts bytes. Its maximum is the file size and its value is the
					// reader's position, with both cast to int.
					barProgress.Maximum = (int) size;
					barProgress.Value = 0;
					while( d.ReadWords( out words ) )
					{
						HandleTextInput( words, ref delFlagS, ref delFlagI );
						// The bar is refreshed only on records 0, 7, 14 and so on, which limits
						// repainting.
						if( recCnt++ % 7 == 0 )
							barProgress.Value = (int) d.FilePosition;
					}
					barProgress.Visible = false;
					lblProgress.Visible = false;
				}
				// Removes repeated customer names. Rows are read ordered by name, then createdate.
				// A row whose name matches the row before it causes the earlier row to be deleted,
				// because ndx still holds the earlier row's key at that point. For example, rows
				// A(5), A(9), A(12) delete 5 and then 9, so the row with the latest createdate is
				// kept.
				if( DidCust )
				{
					string lastName = "-=-=-=-";
					int ndx = 0;
					string name;
					string selStmt = "SELECT * FROM customer" +
						" ORDER BY name,createdate";
					stmt1.Execute( selStmt );
					ArrayList	deleteList = new ArrayList();
					while( stmt1.Read() )
					{
						name = stmt1.fetch( "name" );
						if( name == lastName )
						{
							deleteList.Add( "DELETE FROM customer WHERE ndx = " + 
									ndx.ToString() );
							recs--;
							dups++;
						}
						else
							lastName = name;
						ndx = stmt1.fetchInt( "ndx" ); 
					}
					stmt1.Close();
					// The deletes run only after the reader is closed, because they share stmt1
					// with the query.
					foreach( string s in deleteList )
					{
						stmt1.ExecuteNonQuery( s );
					}
				}
			}
			
			// Returns true whenever the file exists, even if the delimited reader fails to open
			// it.
			return( OK );
		
		}
		// ---------------------------------------------
		private void btnOk_Click(object sender, System.EventArgs e)
		{
		
		}
		// -------------------------------------------------
		private void btnOk_Click_1(object sender, System.EventArgs e)
		{
			this.Close();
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
			this.timer = new System.Windows.Forms.Timer();
			this.lblFileName = new System.Windows.Forms.Label();
			this.lblFile = new System.Windows.Forms.Label();
			this.lblProgress = new System.Windows.Forms.Label();
			this.barProgress = new System.Windows.Forms.ProgressBar();
			this.lblList = new System.Windows.Forms.Label();
			this.lstStatus = new System.Windows.Forms.ListBox();
			this.lblMethod = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// timer
			// 
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// lblFileName
			// 
			this.lblFileName.Location = new System.Drawing.Point(74, 47);
			this.lblFileName.Name = "lblFileName";
			this.lblFileName.Size = new System.Drawing.Size(145, 20);
			// 
			// lblFile
			// 
			this.lblFile.Location = new System.Drawing.Point(13, 47);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new System.Drawing.Size(55, 20);
			this.lblFile.Text = "File:";
			// 
			// lblProgress
			// 
			this.lblProgress.Location = new System.Drawing.Point(13, 67);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(100, 18);
			this.lblProgress.Text = "Progress";
			this.lblProgress.Visible = false;
			// 
			// barProgress
			// 
			this.barProgress.Location = new System.Drawing.Point(12, 88);
			this.barProgress.Name = "barProgress";
			this.barProgress.Size = new System.Drawing.Size(207, 22);
			this.barProgress.Visible = false;
			// 
			// lblList
			// 
			this.lblList.Location = new System.Drawing.Point(8, 130);
			this.lblList.Name = "lblList";
			this.lblList.Size = new System.Drawing.Size(100, 13);
			this.lblList.Text = "Output";
			// 
			// lstStatus
			// 
			this.lstStatus.Location = new System.Drawing.Point(8, 146);
			this.lstStatus.Name = "lstStatus";
			this.lstStatus.Size = new System.Drawing.Size(216, 114);
			this.lstStatus.TabIndex = 15;
			// 
			// lblMethod
			// 
			this.lblMethod.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblMethod.Location = new System.Drawing.Point(8, 16);
			this.lblMethod.Name = "lblMethod";
			this.lblMethod.Size = new System.Drawing.Size(211, 22);
			this.lblMethod.Text = "Creating";
			// 
			// btnOk
			// 
			this.btnOk.Enabled = false;
			this.btnOk.Location = new System.Drawing.Point(192, 268);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(30, 20);
			this.btnOk.TabIndex = 17;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click_1);
			// 
			// frmSplash
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblFileName);
			this.Controls.Add(this.lblFile);
			this.Controls.Add(this.lblProgress);
			this.Controls.Add(this.barProgress);
			this.Controls.Add(this.lblList);
			this.Controls.Add(this.lstStatus);
			this.Controls.Add(this.lblMethod);
			this.ControlBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSplash";
			this.Text = "Initializing...";
			this.Load += new System.EventHandler(this.frmSplash_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
