/*
 * Tests the data layer, the settings and the Global helpers against the SQLite-backed store. Two
 * job tests drive whole screens: the splash start-up (purge, SQL file and code file import) and
 * the driver form's refusal and save. The other tests check single rules: tracking check digits,
 * postal codes per region, key filters, daily stop numbering, package counts, the SQL dialect as
 * seen through SqlStmt, a SQL file that stops at its first failure, and customer upserts. Several
 * tests reset MyAppSettings or restore the postal region after changing them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Zensania.Tests
{
	// Data layer, settings and Global (issue 3): jobs 1 and 2, then the rules behind them.
	public class DataTests
	{
		/// <summary>
		/// A fixed schedule day, so the stop dates do not depend on when the tests run.
		/// </summary>
		static readonly DateTime Day = new DateTime(2026, 12, 14);

		static int Count(string sql, params object[] args)
		{
			return new SqlStmt().ExecuteScalar(sql, args);
		}

		// Closes every message box shown while action runs; gives how many there were.
		static int Boxes(Action action)
		{
			int shown = 0;
			// The timer from Answer is disposed in finally, so it stops closing windows even if
			// the action throws.
			Timer t = TestSupport.Answer(f => { shown++; f.Close(); return false; });
			try { action(); }
			finally { t.Dispose(); }
			return shown;
		}

		[Fact]
		public void Job1_SplashCreatesTablesAppliesSqlPurgesAndImports()
		{
			TestSupport.FreshStart();
			Assert.Equal(0, Count("SELECT count(*) FROM packages"));
			// Sets how long old rows are kept before the splash runs its purge.
			MyAppSettings.Default.Retention = 5;
			SqlStmt s = new SqlStmt();
			s.ExecuteNonQuery("INSERT INTO customer (name, createdate) VALUES ('OLD', @p0)", DateTime.Now.AddDays(-200));
			s.ExecuteNonQuery("INSERT INTO manifests (manidate) VALUES (@p0)", Day.AddDays(-30));
			// Adds two stops of the same old date: stopkey 11 is sent and stopkey 10 is unsent.
			// The package below belongs to the sent one.
			foreach (int sent in new[] { 1, 0 })
				s.ExecuteNonQuery("INSERT INTO stop (stopkey, schdate, sent) VALUES (@p0, @p1, @p2)", 10 + sent, Day.AddDays(-30), sent);
			s.ExecuteNonQuery("INSERT INTO packages (stopkey, trackno) VALUES (11, 'U1')");
			string when = DateTime.Now.AddDays(-13).ToString("yyyy-MM-dd HH:mm:ss");
			File.WriteAllText(TestSupport.Inbox + "a.sql",
				"INSERT INTO customer (name, createdate) VALUES ('BOB', {ts '" + when + "'});\r\nUPDATE customer SET city = 'HULL' WHERE name = 'BOB';");
			// Supplies one customer row (C), one status code row (S) and one service code row (I).
			// The assertions below check one field or flag from each.
			File.WriteAllText(TestSupport.Inbox + "codes.txt",
				"C,1,JANE SAMPLE,12 MAIN ST,OTTAWA,ON,K1A0B1," + when + "\r\n" +
				"S,3,1,3,LOA,LOA01,LOADED," + when + "\r\n" +
				"I,1,42,1,0,1,0,0\r\n");

			TestSupport.RunSplash();

			// Every processed file is removed from the inbox.
			Assert.Empty(Directory.GetFiles(TestSupport.Inbox));
			Assert.Equal(0, Count("SELECT count(*) FROM customer WHERE name = 'OLD'"));
			Assert.Equal(1, Count("SELECT count(*) FROM customer WHERE name = 'BOB' AND city = 'HULL'"));
			s.Execute("SELECT * FROM customer WHERE name = 'JANE SAMPLE'");
			Assert.True(s.Read());
			Assert.Equal("K1A0B1", s.fetch("postal"));
			Assert.Equal(DateTime.Parse(when), s.fetchDateTime("createdate"));
			s.Execute("SELECT * FROM statuscodes WHERE dropdown = 3");
			Assert.True(s.Read());
			Assert.Equal("LOA", s.fetch("guidisplay"));
			Assert.True(Global.IsCODCode("42") && Global.IsSRCode("42") && !Global.IsASRCode("42"));
			s.Close();
			// CleanUp: the old manifest and its sent stop with packages go; the unsent stop stays.
			Assert.Equal(0, Count("SELECT count(*) FROM manifests"));
			// A maximum stopkey of 10 shows that sent stop 11 was purged while unsent stop 10 was
			// kept.
			Assert.Equal(10, Count("SELECT MAX(stopkey) FROM stop"));
			Assert.Equal(0, Count("SELECT count(*) FROM packages"));

			// A second start finds an empty inbox, so customer and service code counts stay the
			// same as after the first run.
			TestSupport.RunSplash();
			Assert.Equal(2, Count("SELECT count(*) FROM customer"));
			Assert.Equal(1, Count("SELECT count(*) FROM srvcodes"));
		}

		[Fact]
		public void Job2_DriverOkRefusesBadCurrencyAndLoopThenSaves()
		{
			// Settings and the registry are written here, so the finally block resets the settings
			// even when an assertion fails.
			try
			{
				frmDriver f = new frmDriver();
				TestSupport.Call(f, "frmDriver_Load", null, EventArgs.Empty);
				// UNLOCK takes the saved word, in any case.
				MyAppSettings.Default["UnlockPassword"] = "OPEN";
				// The typed "open" unlocks against the saved "OPEN", which shows the comparison
				// ignores case.
				Timer t = TestSupport.Answer(p => { ((frmPassword)p).txtPassword.Text = "open"; return TestSupport.ClickButton(p, "Ok"); });
				TestSupport.Call(f, "btnUnlock_Click", null, EventArgs.Empty);
				t.Dispose();
				Assert.True(TestSupport.Get<TextBox>(f, "txtContract").Enabled);
				Action<string, string> set = (box, text) => TestSupport.Get<TextBox>(f, box).Text = text;
				set("txtContract", "1234567");
				set("txtRetention", "9");
				// The first pair has a bad currency with a valid loop, and the second a valid
				// currency with a two-character loop. Each must raise exactly one message box,
				// leave the dialog open and leave the contract unaccepted.
				foreach (string[] bad in new[] { new[] { "EUR", "A12" }, new[] { "USD", "A1" } })
				{
					set("txtCurrency", bad[0]);
					set("txtLoopId", bad[1]);
					Assert.Equal(1, Boxes(() => TestSupport.Call(f, "btnOK_Click", null, EventArgs.Empty)));
					Assert.NotEqual(DialogResult.OK, f.DialogResult);
					Assert.False(Global.CheckContract());
				}
				set("txtLoopId", "A12");
				TestSupport.Call(f, "btnOK_Click", null, EventArgs.Empty);
				Assert.Equal(DialogResult.OK, f.DialogResult);

				// Reloading reads back what was saved, which shows OK stored the values rather
				// than only holding them in memory.
				MyAppSettings.Default.Reload();
				Assert.Equal("USD", MyAppSettings.Default.Currency);
				Assert.Equal("A12", MyAppSettings.Default.LoopId);
				Assert.Equal(9, MyAppSettings.Default.Retention);
				Assert.True(Global.CheckContract());
				// OK also writes the contract into this registry key.
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Zensania\\MC7090"))
					Assert.Equal("1234567", key.GetValue("Contract"));
			}
			finally
			{
				MyAppSettings.Default.Reset();
			}
		}

		/// <summary>
		/// The first two cases differ only in the last character, the check digit. A number one
		/// character short, a letter in the check position and an empty string all fail, while a
		/// number that does not start with 1Z passes.
		/// </summary>
		[Theory]
		[InlineData("1ZA1B2C30112345677", true)]
		[InlineData("1ZA1B2C30112345678", false)]
		[InlineData("1ZA1B2C3011234567", false)]
		[InlineData("1ZA1B2C3011234567A", false)]
		[InlineData("", false)]
		[InlineData("U1234567", true)]
		public void CheckDigit(string trackno, bool ok)
		{
			Assert.Equal(ok, Global.UPSCheckSum(trackno));
		}

		[Theory]
		[InlineData(Global.PostalRegions.CANADA, "K1A0B1", true)]
		[InlineData(Global.PostalRegions.CANADA, "k1a0b1", true)]
		[InlineData(Global.PostalRegions.CANADA, "K1A 0B1", false)]
		[InlineData(Global.PostalRegions.NUM4, "1234", true)]
		[InlineData(Global.PostalRegions.NUM4, "12345", false)]
		[InlineData(Global.PostalRegions.NUM5, "12345", true)]
		[InlineData(Global.PostalRegions.NUM5, "1234A", false)]
		[InlineData(Global.PostalRegions.OPTIONAL, "AB12", true)]
		[InlineData(Global.PostalRegions.OPTIONAL, "ABC1234", false)]
		public void PostalPerRegion(Global.PostalRegions region, string postal, bool fits)
		{
			// Restored before the assertions, so a failing case does not leave a different region
			// for later tests.
			MyAppSettings.Default.PostalRegion = region;
			bool refused = false;
			// Each refused postal code must show exactly one message box, and an accepted one
			// none.
			int boxes = Boxes(() => refused = Global.CheckPostal(new TextBox { Text = postal }));
			MyAppSettings.Default.PostalRegion = Global.PostalRegions.CANADA;
			Assert.Equal(!fits, refused);
			Assert.Equal(fits ? 0 : 1, boxes);
		}

		/// <summary>
		/// A null result means the key must be swallowed (Handled set). Otherwise the key passes,
		/// possibly rewritten, as 'k' becomes 'K' under PostalEntry with the region set to CANADA.
		/// </summary>
		[Theory]
		[InlineData("AlphaNumOnly", 'a', 'a')]
		[InlineData("AlphaNumOnly", ' ', ' ')]
		[InlineData("AlphaNumOnly", '-', null)]
		[InlineData("AlphaOnly", '7', null)]
		[InlineData("AlphaOnly", '\b', '\b')]
		[InlineData("FloatOnly", '.', '.')]
		[InlineData("FloatOnly", 'e', null)]
		[InlineData("PostalEntry", 'k', 'K')]
		[InlineData("PostalEntry", '-', null)]
		[InlineData("NUM5", 'k', null)]
		[InlineData("NUM5", '5', '5')]
		[InlineData("NUM4", '\b', '\b')]
		public void KeyFilters(string filter, char key, object result)
		{
			KeyPressEventArgs e = new KeyPressEventArgs(key);
			MyAppSettings.Default.PostalRegion = filter == "NUM5" ? Global.PostalRegions.NUM5
				: filter == "NUM4" ? Global.PostalRegions.NUM4 : Global.PostalRegions.CANADA;
			// NUM4 and NUM5 rows call PostalEntry with that region set, so the same method is
			// tested under each region.
			typeof(Global).GetMethod(filter.StartsWith("NUM") ? "PostalEntry" : filter).Invoke(null, new object[] { e });
			MyAppSettings.Default.PostalRegion = Global.PostalRegions.CANADA;
			Assert.Equal(result == null, e.Handled);
			if (result != null)
				Assert.Equal((char)result, e.KeyChar);
		}

		/// <summary>
		/// The same '.' key is refused while the focused box already holds a point, and accepted
		/// once the text has none.
		/// </summary>
		[Fact]
		public void FloatOnlyTakesOnePoint()
		{
			using (Form f = new Form())
			{
				TextBox box = new TextBox { Text = "1.5" };
				f.Controls.Add(box);
				f.Show();
				box.Focus();
				KeyPressEventArgs e = new KeyPressEventArgs('.');
				Global.FloatOnly(e);
				Assert.True(e.Handled);
				box.Text = "15";
				e = new KeyPressEventArgs('.');
				Global.FloatOnly(e);
				Assert.False(e.Handled);
			}
		}

		[Fact]
		public void StopInsertThenUpdateNumbering()
		{
			TestSupport.FreshStart();
			MyAppSettings.Default.Contract = "1234567";
			MyAppSettings.Default.LoopId = "A12";
			bool ins = false, ins2 = false;
			int seq = -1, seq2 = -1, seq3 = -1;
			// Day at 15:00 gets sequence 1 and Day at midnight gets 2, so the time of day is
			// ignored when numbering. The next day starts again at 1.
			int k1 = Global.UpdateStopRecord(Day.AddHours(15), ref ins, ref seq, "ANN", "1 A ST", "OTTAWA", "ON", "K1A0B1", "D");
			int k2 = Global.UpdateStopRecord(Day, ref ins2, ref seq2, "BEN", "2 B ST", "OTTAWA", "ON", "K1A0B1", "P", 77L);
			Global.UpdateStopRecord(Day.AddDays(1), ref ins2, ref seq3, "CAL", "", "", "", "", "D");
			Assert.Equal(new[] { 1, 2, 1 }, new[] { seq, seq2, seq3 });
			Assert.NotEqual(k1, k2);

			// Updating an existing stop on the same day keeps its stopkey.
			Assert.Equal(k1, Global.UpdateStopRecord(Day, ref ins, ref seq, "ANNE", "1 A ST", "HULL", "QC", "J8X1A1", "D"));
			ins = true;
			// The test expects the insert flag to come back false and the next number for that day
			// to be 3.
			Global.UpdateStopRecord(Day, ref ins, ref seq, "DAN", "", "", "", "", "D");
			Assert.False(ins);
			Assert.Equal(3, seq);

			// frmRoute's own day query, dates by escape against dates bound as parameters.
			SqlStmt s = new SqlStmt();
			// An escaped timestamp finds rows written with DateTime parameters. The rows come in
			// daily order: the updated ANNE with no stopid, BEN with stopid 77, then DAN. The
			// next-day stop is not returned.
			s.Execute("SELECT * FROM stop WHERE schdate = {ts '2026-12-14 00:00:00'} ORDER BY dailyseq");
			Assert.True(s.Read());
			Assert.Equal("ANNE|HULL|P|D|A12", string.Join("|", s.fetch("custname"), s.fetch("city"), s.fetch("status"), s.fetch("stoptype"), s.fetch("loopid")));
			Assert.True(s.IsDBNull("stopid"));
			Assert.True(s.Read());
			Assert.Equal(77, s.fetchInt("stopid"));
			Assert.True(s.Read());
			Assert.Equal("DAN", s.fetch("custname"));
			Assert.False(s.Read());
			s.Close();
			MyAppSettings.Default.Reset();
		}

		[Fact]
		public void PackageCountsWithAndWithoutVoids()
		{
			TestSupport.FreshStart();
			bool ins = false;
			int seq = -1;
			int k = Global.UpdateStopRecord(Day, ref ins, ref seq, "ANN", "", "", "", "", "D");
			Global.AddNewPackage(k, false, "1ZA1B2C30112345677", "A1B2C3", 12.5, 0, 0);
			Global.AddNewPackage(k, false, "U1", "NONUPS", 0, 0, 0);
			Global.AddNewPackage(k, false, "U2", "NONUPS", 0, 0, 0);
			SqlStmt s = new SqlStmt();
			s.ExecuteNonQuery("UPDATE packages SET status = 'VOI' WHERE trackno = 'U2'");
			Global.AddToPkgs(k, -1, DateTime.Now);

			s.Execute("SELECT * FROM packages WHERE stopkey=" + k + " ORDER BY trackno");
			Assert.True(s.Read());
			// With voids excluded the count is 2, and with voids included it is 3. Given a
			// tracking number, the count narrows to that package: the voided U2 counts 1 with
			// voids and 0 without.
			Assert.Equal(2, Global.GetPackageCount(s, k, true));
			Assert.Equal(3, Global.GetPackageCount(s, k, false));
			Assert.Equal(0, Global.GetPackageCount(s, k, true, "U2"));
			Assert.Equal(1, Global.GetPackageCount(s, k, false, "U2"));
			// the counts leave the open reader on its row
			Assert.Equal("1ZA1B2C30112345677|DES|$", s.fetch("trackno") + "|" + s.fetch("status") + "|" + Global.GetStopStatus(s));
			Assert.True(s.fetchBool("cheque"));
			Assert.True(s.Read());
			Assert.Equal("U1|", s.fetch("trackno") + "|" + Global.GetStopStatus(s));
			s.Close();
			// The stop's pkgs column reads 2 after the three packages and the AddToPkgs call with
			// -1.
			Assert.Equal(2, Count("SELECT pkgs FROM stop WHERE stopkey = @p0", k));
		}

		[Fact]
		public void SqlDialectThroughSqlStmt()
		{
			TestSupport.FreshStart();
			SqlStmt s = new SqlStmt();
			// NorleRio.SqlHelper writes dates as 'yyyyMMdd HH:mm:ss' text
			s.ExecuteNonQuery("INSERT INTO manifests (manidate, delivery) VALUES ('20260616 23:59:00', 3)");
			s.ExecuteNonQuery("INSERT INTO manifests (manidate, delivery) VALUES ({d '2026-06-17'}, 4)");
			Assert.Equal(3, s.ExecuteScalar("SELECT delivery FROM manifests WHERE manidate < {d '2026-06-17'}"));
			// {d} becomes midnight, so it equals the {ts} literal for 00:00:00.
			Assert.Equal(4, s.ExecuteScalar("SELECT delivery FROM manifests WHERE manidate = {ts '2026-06-17 00:00:00'}"));
			// The DateTime parameter is bound as the same text format. The 23:59:00 row is 30
			// seconds below the bound and the midnight row above it, so the count is 1.
			Assert.Equal(1, s.ExecuteScalar("SELECT count(*) FROM manifests WHERE manidate > @p0", new DateTime(2026, 6, 16, 23, 59, 30)));

			// identity numbering, a second reader left open, writes while both read
			foreach (string n in new[] { "AL", "BO" })
				s.ExecuteNonQuery("INSERT INTO customer (name, address) VALUES (@p0, '5 ELM')", n);
			SqlStmt t = new SqlStmt();
			s.Execute("SELECT * FROM customer ORDER BY ndx");
			t.Execute("SELECT * FROM manifests ORDER BY manidate");
			Assert.True(s.Read() && t.Read());
			// Column names match without regard to case, and the identity column numbers the two
			// customers 1 and 2.
			Assert.Equal(1, s.fetchInt("NDX"));
			Assert.Equal("5 ELM", s.fetch("ADDRESS"));
			Assert.Equal(new DateTime(2026, 6, 16, 23, 59, 0), t.fetchDateTime("manidate"));
			// A delete through a second statement while both readers are open does not stop the
			// first reader from reaching BO.
			t.ExecuteNonQuery("DELETE FROM customer WHERE name = 'AL'");
			Assert.True(s.Read());
			Assert.Equal(2, s.fetchInt("ndx"));
			Assert.Equal("BO", s.fetch("name"));
			Assert.False(s.Read());
			// After the last row, fetch gives an empty string and fetchInt gives 0 instead of
			// throwing.
			Assert.Equal("", s.fetch("name"));
			Assert.Equal(0, s.fetchInt("ndx"));
			s.Close();
			t.Close();

			// BIT, Float and image read back as bool, double and bytes
			s.ExecuteNonQuery("INSERT INTO stop (stopkey, residential, points) VALUES (1, 1, @p0)", new byte[] { 7, 8, 9 });
			s.ExecuteNonQuery("INSERT INTO packages (stopkey, amtdue) VALUES (1, 2.25)");
			s.Execute("SELECT * FROM stop, packages WHERE stop.stopkey = packages.stopkey");
			Assert.True(s.Read());
			byte[] buf = new byte[1024];
			// fetchBinary returns the number of bytes copied: all three of the stored array.
			Assert.Equal(3, s.fetchBinary("points", buf, 0, buf.Length));
			Assert.Equal(9, buf[2]);
			Assert.True(s.fetchBool("residential"));
			Assert.Equal(2.25, s.fetchDouble("amtdue"));
			Assert.True(s.IsDBNull("sigconfirm"));
			s.Close();
		}

		[Fact]
		public void ProcessSqlStopsAtFailingStatement()
		{
			TestSupport.FreshStart();
			string file = TestSupport.Inbox + "bad.sql";
			// The second statement names a missing table, so processing stops there.
			File.WriteAllText(file, "INSERT INTO srvcodes (code) VALUES ('01');\nINSERT INTO nosuch VALUES (1);\nINSERT INTO srvcodes (code) VALUES ('02')");
			Assert.False(DbFunc.ProcessSQL(file));
			File.Delete(file);
			// The first insert stays and the third never runs, so one row remains.
			Assert.Equal(1, Count("SELECT count(*) FROM srvcodes"));
		}

		[Fact]
		public void UpdateCustomerRefusesEmptyNameOrProvinceThenUpserts()
		{
			TestSupport.FreshStart();
			MyAppSettings.Default.ProvRequired = true;
			bool ok = true;
			// The non-short-circuit | makes both calls run, so both refusals show a box: a blank
			// name, and an empty province while a province is required.
			Assert.Equal(2, Boxes(() => ok = Global.UpdateCustomer(" ", "1 A ST", "OTTAWA", "ON", "") | Global.UpdateCustomer("ANN", "1 A ST", "OTTAWA", "", "")));
			Assert.False(ok);
			Assert.True(Global.UpdateCustomer("ANN", "1 A ST", "OTTAWA", "ON", "K1A0B1"));
			// A second call with the same name updates that customer instead of adding a row, as
			// the count of one HULL row with a fresh createdate shows.
			Assert.True(Global.UpdateCustomer("ANN", "9 B ST", "HULL", "QC", "J8X1A1"));
			MyAppSettings.Default.Reset();
			Assert.Equal(1, Count("SELECT count(*) FROM customer WHERE name = 'ANN' AND city = 'HULL' AND createdate > @p0", DateTime.Now.AddMinutes(-1)));
		}
	}
}
