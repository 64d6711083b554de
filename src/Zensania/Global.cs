using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using Microsoft.Win32;

namespace Zensania
{
	/// <summary>
	/// Shared state and rules of the screens: language, settings checks, key filters, stops and
	/// packages, tracking number check digit.
	/// </summary>
	public static class Global
	{
		/// <summary>
		/// The shared connection, opened by DbFunc.CreateDatabase.
		/// </summary>
		public static SqlCeConnection connDb;
		public static Zensania.myService webService;

		/// <summary>
		/// Application key each request carries.
		/// </summary>
		public static string DMTAppKey = "<application-key>";

		#region Language
		/// <summary>
		/// In the order of frmDriver's language list.
		/// </summary>
		public enum LanguageCodes
		{
			ENGLISH,
			FRENCH_CANADA
		}

		/// <summary>
		/// Language token of the requests, indexed by LanguageCodes.
		/// </summary>
		public static string[] Languages = { "en", "fr" };

		public static string GetLang( string english, string french )
		{
			if( MyAppSettings.Default.LanguageCode == LanguageCodes.FRENCH_CANADA )
				return french;
			return english;
		}

		/// <summary>
		/// A control and its French text.
		/// </summary>
		public class LangTrans
		{
			public Control ctrl;
			public string text;

			public LangTrans( Control ctrl, string text )
			{
				this.ctrl = ctrl;
				this.text = text;
			}
		}

		/// <summary>
		/// In French, sets each control's Text to its French text; in English the designer's text
		/// stays.
		/// </summary>
		public static void TransDialog( params LangTrans[] list )
		{
			if( MyAppSettings.Default.LanguageCode != LanguageCodes.FRENCH_CANADA )
				return;
			foreach( LangTrans t in list )
			{
				t.ctrl.Text = t.text;
			}
		}
		#endregion

		#region Settings
		/// <summary>
		/// In the order of frmDriver's postal list.
		/// </summary>
		public enum PostalRegions
		{
			CANADA,
			NUM4,
			NUM5,
			OPTIONAL
		}

		public static string[] CurrencyTypes = { "CAD", "USD" };

		public enum DeviceTypes
		{
			MC7090
		}

		/// <summary>
		/// True when the contract id is set and the loop id has 3 characters.
		/// </summary>
		public static bool CheckContract()
		{
			return MyAppSettings.Default.Contract.Length > 0
				&& MyAppSettings.Default.LoopId.Length == 3;
		}

		/// <summary>
		/// Writes the identifying settings under a registry key for the device type.
		/// </summary>
		public static void UpdateRegistryParameters( DeviceTypes device )
		{
			RegistryKey key = Registry.LocalMachine.CreateSubKey( "Software\\Zensania\\" + device.ToString() );
			key.SetValue( "Contract", MyAppSettings.Default.Contract );
			key.SetValue( "LoopId", MyAppSettings.Default.LoopId );
			key.Close();
		}

		/// <summary>
		/// The device name (HKEY_LOCAL_MACHINE\Ident\Name), or this machine's name where it is
		/// missing.
		/// </summary>
		public static string GetRegDeviceID()
		{
			string name = null;
			RegistryKey key = Registry.LocalMachine.OpenSubKey( "Ident" );
			if( key != null )
			{
				name = key.GetValue( "Name" ) as string;
				key.Close();
			}
			if( name == null )
				name = Environment.MachineName;
			return name;
		}
		#endregion

		#region Key filters
		// Control keys such as Backspace always pass; a refused key sets e.Handled.
		public static void AlphaNumOnly( KeyPressEventArgs e )
		{
			char c = e.KeyChar;
			if( ! ( char.IsControl( c ) || char.IsLetterOrDigit( c ) || c == ' ' ) )
				e.Handled = true;
		}

		public static void AlphaOnly( KeyPressEventArgs e )
		{
			char c = e.KeyChar;
			if( ! ( char.IsControl( c ) || char.IsLetter( c ) || c == ' ' ) )
				e.Handled = true;
		}

		/// <summary>
		/// Digits and one decimal point: a point is refused when the box with the focus holds one.
		/// </summary>
		public static void FloatOnly( KeyPressEventArgs e )
		{
			char c = e.KeyChar;
			if( char.IsControl( c ) || char.IsDigit( c ) )
				return;
			if( c == '.' )
			{
				// The handlers pass no sender: the box is the focused one of the open forms.
				TextBox box = null;
				foreach( Form f in Application.OpenForms )
				{
					if( f.ActiveControl is TextBox && f.ActiveControl.Focused )
						box = (TextBox) f.ActiveControl;
				}
				if( box == null || box.Text.IndexOf( '.' ) < 0 )
					return;
			}
			e.Handled = true;
		}

		/// <summary>
		/// Digits only for NUM4 and NUM5; otherwise letters, made upper case, and digits.
		/// </summary>
		public static void PostalEntry( KeyPressEventArgs e )
		{
			char c = e.KeyChar;
			if( char.IsControl( c ) || char.IsDigit( c ) )
				return;
			PostalRegions region = MyAppSettings.Default.PostalRegion;
			if( region != PostalRegions.NUM4 && region != PostalRegions.NUM5 && char.IsLetter( c ) )
				e.KeyChar = char.ToUpper( c );
			else
				e.Handled = true;
		}

		/// <summary>
		/// True, with a message and the box focused, when the postal code does not fit the
		/// region; false when it fits.
		/// </summary>
		public static bool CheckPostal( TextBox box )
		{
			string p = box.Text.Trim().ToUpper();
			bool ok;
			switch( MyAppSettings.Default.PostalRegion )
			{
				case PostalRegions.CANADA:
					ok = System.Text.RegularExpressions.Regex.IsMatch( p, "^[A-Z][0-9][A-Z][0-9][A-Z][0-9]$" );
					break;
				case PostalRegions.NUM4:
					ok = System.Text.RegularExpressions.Regex.IsMatch( p, "^[0-9]{4}$" );
					break;
				case PostalRegions.NUM5:
					ok = System.Text.RegularExpressions.Regex.IsMatch( p, "^[0-9]{5}$" );
					break;
				default:
					ok = System.Text.RegularExpressions.Regex.IsMatch( p, "^[A-Z0-9]{0,6}$" );
					break;
			}
			if( ok )
				return false;
			MessageBox.Show( GetLang( "Invalid postal code", "Code postal invalide" ) );
			box.Focus();
			return true;
		}
		#endregion

		#region Customers, stops and packages
		/// <summary>
		/// Updates the customer of that name, or inserts one, with createdate now (the 180-day
		/// purge goes by it). False with a message when the name, or a required province, is
		/// empty.
		/// </summary>
		public static bool UpdateCustomer( string name, string address, string city, string prov, string postal )
		{
			if( name.Trim().Length == 0 )
			{
				MessageBox.Show( GetLang( "Name required", "Nom requis" ) );
				return false;
			}
			if( prov.Trim().Length == 0 && MyAppSettings.Default.ProvRequired )
			{
				MessageBox.Show( GetLang( "Province required", "Province requise" ) );
				return false;
			}
			SqlStmt stmt = new SqlStmt();
			DateTime now = DateTime.Now;
			if( stmt.ExecuteNonQuery( "UPDATE customer SET address = @p0, city = @p1, prov = @p2, postal = @p3, " +
				"createdate = @p4 WHERE name = @p5", address, city, prov, postal, now, name ) == 0 )
			{
				stmt.ExecuteNonQuery( "INSERT INTO customer (name, address, city, prov, postal, createdate) " +
					"VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", name, address, city, prov, postal, now );
			}
			return true;
		}

		public static int UpdateStopRecord( DateTime maniDate, ref bool insertFlag, ref int dailySeqno,
			string name, string address, string city, string prov, string postal, string stopType )
		{
			return UpdateStopRecord( maniDate, ref insertFlag, ref dailySeqno,
				name, address, city, prov, postal, stopType, -1 );
		}

		/// <summary>
		/// With dailySeqno below 0 or insertFlag, inserts a pending stop as the day's next dailyseq
		/// and sets dailySeqno to it and insertFlag to false; otherwise updates the stop of that
		/// day and dailyseq. Returns the stopkey. A stopId below 0 is left NULL.
		/// </summary>
		public static int UpdateStopRecord( DateTime maniDate, ref bool insertFlag, ref int dailySeqno,
			string name, string address, string city, string prov, string postal, string stopType, long stopId )
		{
			SqlStmt stmt = new SqlStmt();
			DateTime day = maniDate.Date;
			DateTime now = DateTime.Now;
			int stopkey;
			if( dailySeqno < 0 || insertFlag )
			{
				dailySeqno = stmt.ExecuteScalar( "SELECT MAX(dailyseq) FROM stop WHERE schdate = @p0", day ) + 1;
				stopkey = stmt.ExecuteScalar( "SELECT MAX(stopkey) FROM stop" ) + 1;
				stmt.ExecuteNonQuery( "INSERT INTO stop (stopcreated, stopupdated, stopid, contractid, loopid, " +
					"status, stoptype, schdate, dailyseq, custname, address, city, prov, postal, pkgs, stopkey, sent) " +
					"VALUES (@p0, @p1, @p2, @p3, @p4, 'P', @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, 0, @p13, 0)",
					now, now, stopId < 0 ? null : (object) stopId,
					MyAppSettings.Default.Contract, MyAppSettings.Default.LoopId, stopType, day, dailySeqno,
					name, address, city, prov, postal, stopkey );
				insertFlag = false;
			}
			else
			{
				stmt.ExecuteNonQuery( "UPDATE stop SET custname = @p0, address = @p1, city = @p2, prov = @p3, " +
					"postal = @p4, stoptype = @p5, stopupdated = @p6, sent = 0 WHERE schdate = @p7 AND dailyseq = @p8",
					name, address, city, prov, postal, stopType, now, day, dailySeqno );
				stopkey = stmt.ExecuteScalar( "SELECT stopkey FROM stop WHERE schdate = @p0 AND dailyseq = @p1",
					day, dailySeqno );
			}
			return stopkey;
		}

		/// <summary>
		/// pkgs += delta, stopupdated = time.
		/// </summary>
		public static void AddToPkgs( int stopkey, int delta, DateTime time )
		{
			SqlStmt stmt = new SqlStmt();
			stmt.ExecuteNonQuery( "UPDATE stop SET pkgs = pkgs + @p0, stopupdated = @p1 WHERE stopkey = @p2",
				delta, time, stopkey );
		}

		/// <summary>
		/// Inserts the package as the scan screens do (PU on a pickup, else DES) and counts it on
		/// the stop.
		/// </summary>
		public static void AddNewPackage( int stopkey, bool pickup, string trackno, string account,
			double amtdue, double declaredval, double amtcol )
		{
			SqlStmt stmt = new SqlStmt();
			DateTime now = DateTime.Now;
			stmt.ExecuteNonQuery( "INSERT INTO packages (pkgcreatetime, pkgupdatetime, stopkey, status, trackno, " +
				"account, declaredval, amtdue, amtcol, remarks, cheque) " +
				"VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, '', 1)",
				now, now, stopkey, pickup ? "PU" : "DES", trackno, account, declaredval, amtdue, amtcol );
			AddToPkgs( stopkey, 1, now );
		}

		/// <summary>
		/// Packages of the stop (VOI ones left out when excludeVoid), counted through stmt without
		/// moving its open reader.
		/// </summary>
		public static int GetPackageCount( SqlStmt stmt, int stopkey, bool excludeVoid )
		{
			return stmt.ExecuteScalar( "SELECT count(*) FROM packages WHERE stopkey = @p0" +
				( excludeVoid ? " AND status <> 'VOI'" : "" ), stopkey );
		}

		/// <summary>
		/// As above, only packages with that tracking number.
		/// </summary>
		public static int GetPackageCount( SqlStmt stmt, int stopkey, bool excludeVoid, string trackno )
		{
			return stmt.ExecuteScalar( "SELECT count(*) FROM packages WHERE stopkey = @p0 AND trackno = @p1" +
				( excludeVoid ? " AND status <> 'VOI'" : "" ), stopkey, trackno );
		}

		/// <summary>
		/// Mark of the package row stmt is on: "$" when it has an amount due.
		/// </summary>
		public static string GetStopStatus( SqlStmt stmt )
		{
			return stmt.fetchDouble( "amtdue" ) > 0 ? "$" : "";
		}

		private static bool IsSrvCode( string code, string flag )
		{
			SqlStmt stmt = new SqlStmt();
			return stmt.ExecuteScalar( "SELECT count(*) FROM srvcodes WHERE code = @p0 AND " + flag + " = 1", code ) > 0;
		}

		public static bool IsCODCode( string code )
		{
			return IsSrvCode( code, "cod" );
		}

		public static bool IsSRCode( string code )
		{
			return IsSrvCode( code, "sigreq" );
		}

		public static bool IsASRCode( string code )
		{
			return IsSrvCode( code, "asigreq" );
		}
		#endregion

		/// <summary>
		/// False for an empty entry. A "1Z" number must be 18 letters or digits, the last the check
		/// digit of characters 3 to 17: a letter counts (letter - 'A' + 2) mod 10, digits in odd
		/// places once and in even places twice, check = (10 - sum mod 10) mod 10. Other entries
		/// pass.
		/// </summary>
		public static bool UPSCheckSum( string trackno )
		{
			if( trackno.Length == 0 )
				return false;
			if( ! trackno.StartsWith( "1Z" ) )
				return true;
			if( trackno.Length != 18 )
				return false;
			int sum = 0;
			for( int i = 2; i < 18; i++ )
			{
				char c = char.ToUpper( trackno[i] );
				int v;
				if( c >= '0' && c <= '9' )
					v = c - '0';
				else if( c >= 'A' && c <= 'Z' && i < 17 )
					v = ( c - 'A' + 2 ) % 10;
				else
					return false;
				if( i == 17 )
					return v == ( 10 - sum % 10 ) % 10;
				sum += ( i % 2 == 0 ) ? v : 2 * v;
			}
			return false;
		}

		/// <summary>
		/// Cuts text to length; -1 means no limit.
		/// </summary>
		public static string MaxLength( string text, int length )
		{
			if( length >= 0 && text.Length > length )
				return text.Substring( 0, length );
			return text;
		}

		/// <summary>
		/// Dates of the import files, e.g. "2026-12-01 08:30:00".
		/// </summary>
		public static DateTime ParseTimeDate( string text )
		{
			return DateTime.Parse( text.Trim(), System.Globalization.CultureInfo.InvariantCulture );
		}

		public static string DateToString( DateTime date )
		{
			return date.ToString( "yyyy-MM-dd" );
		}

		/// <summary>
		/// The program's version as one number: major, minor and build, e.g. 1.2.3 gives 1002003.
		/// </summary>
		public static long GetVersionInfo()
		{
			Version v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			return v.Major * 1000000L + v.Minor * 1000L + v.Build;
		}

		/// <summary>
		/// Deletes the manifests older than Retention days, with the sent stops of those days and
		/// their packages, and returns a one-line summary.
		/// </summary>
		public static string CleanUp()
		{
			DateTime cutoff = DateTime.Today.AddDays( - MyAppSettings.Default.Retention );
			SqlStmt stmt = new SqlStmt();
			stmt.ExecuteNonQuery( "DELETE FROM packages WHERE stopkey IN " +
				"(SELECT stopkey FROM stop WHERE sent = 1 AND schdate < @p0)", cutoff );
			int stops = stmt.ExecuteNonQuery( "DELETE FROM stop WHERE sent = 1 AND schdate < @p0", cutoff );
			int manis = stmt.ExecuteNonQuery( "DELETE FROM manifests WHERE manidate < @p0", cutoff );
			return GetLang( "Removed " + manis + " manifests, " + stops + " stops",
				"Efface " + manis + " manifestes, " + stops + " arrets" );
		}

		// coredll's keybd_event flag
		private const int KEYEVENTF_KEYUP = 0x0002;

		/// <summary>
		/// Stands in for coredll's keybd_event, which this machine lacks: the key goes to the
		/// focused control through SendKeys on key-down; key-up does nothing.
		/// </summary>
		public static void keybd_event( byte bVk, byte bScan, int dwFlags, int dwExtraInfo )
		{
			if( ( dwFlags & KEYEVENTF_KEYUP ) == 0 )
				SendKeys.Send( "{" + ( (Keys) bVk ).ToString().ToUpper() + "}" );
		}

		/// <summary>
		/// Brings the form back to the front after a dialog closes.
		/// </summary>
		public static void FormBringToFront( Form form )
		{
			form.BringToFront();
			form.Activate();
		}
	}
}
