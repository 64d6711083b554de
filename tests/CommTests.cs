/*
 * Exercises the communication form's send button against a local dispatch server, then checks what
 * the server printed and what is left in the handheld database. Each test starts from
 * TestSupport.FreshStart with contract 1234567 and loop A12, so every server line reads
 * "1234567/A12". The server's console output goes into a StringWriter, so the log shows which
 * calls reached it. Dispose restores the console, stops the server only if the test started it,
 * and resets the settings. The unreachable-service test never starts the server, so the form's URL
 * names a port with no server on it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace Zensania.Tests
{
	// Job 3: COMMUNICATION's Connect against the dispatch stand-in, started here on a free port.
	public class CommTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance of the class for each test, so each test gets its own
		/// server, log and saved console.
		/// </summary>
		DispatchService.DispatchServer server = new DispatchService.DispatchServer();
		StringWriter log = new StringWriter();
		/// <summary>
		/// This is captured before the constructor redirects the console, so Dispose can put the
		/// real console back.
		/// </summary>
		TextWriter console = Console.Out;
		/// <summary>
		/// Set only by StartServer, so Dispose never stops a server that was not started.
		/// </summary>
		bool started;

		public CommTests()
		{
			TestSupport.FreshStart();
			if (Global.webService == null)
				Global.webService = new myService();
			MyAppSettings.Default.Contract = "1234567";
			MyAppSettings.Default.LoopId = "A12";
			MyAppSettings.Default.URL = "http://localhost:" + FreePort() + "/GrandCentral.asmx";
			// The stand-in prints one line per call; they tell what it received.
			Console.SetOut(log);
		}

		public void Dispose()
		{
			Console.SetOut(console);
			if (started)
				server.Stop();
			MyAppSettings.Default.Reset();
		}

		/// <summary>
		/// Binding to port 0 lets the OS pick an unused loopback port. The listener is stopped at
		/// once so the dispatch server can bind that port later.
		/// </summary>
		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		void StartServer()
		{
			// The port is read back from the URL, so the server listens exactly where the form
			// will connect.
			server.Start(new Uri(MyAppSettings.Default.URL).Port);
			started = true;
		}

		static void Exec(string sql, params object[] args)
		{
			new SqlStmt().ExecuteNonQuery(sql, args);
		}

		static int Count(string sql, params object[] args)
		{
			return new SqlStmt().ExecuteScalar(sql, args);
		}

		/// <summary>
		/// Without these codes nothing is sent, as NoStatusCodes_NothingIsSent expects.
		/// </summary>
		static void StatusCodes()
		{
			Exec("INSERT INTO statuscodes (dropdown, disporder, guidisplay, developcode, description) VALUES (3, 1, 'ONCAR', 'OC', 'On car')");
			Exec("INSERT INTO statuscodes (dropdown, disporder, guidisplay, developcode, description) VALUES (1, 2, 'DES', 'DS', 'Delivered')");
			Exec("INSERT INTO statuscodes (dropdown, disporder, guidisplay, developcode, description) VALUES (1, 3, 'PU', 'PK', 'Picked up')");
		}

		/// <summary>
		/// Each scan is one second older than the one before and has its own tracking number: i = 0
		/// ends in 10000 and i = 149 ends in 10149.
		/// </summary>
		static void Scans(int n)
		{
			for (int i = 0; i < n; i++)
				Exec("INSERT INTO scan (sent, contractid, loopid, status, scantime, trackno) VALUES (0, '1234567', 'A12', 'ONCAR', @p0, @p1)",
					DateTime.Now.AddSeconds(-i), "1Z00000000000" + (10000 + i));
		}

		// A stop with one package, completed when so asked; returns its stopkey.
		static int AddStop(string type, string name, bool completed)
		{
			bool isNew = true;
			int seq = -1;
			int sk = Global.UpdateStopRecord(DateTime.Today, ref isNew, ref seq, name, "1 Main St", "Ottawa", "ON", "K1A0B1", type);
			// The stop's type decides the pickup flag, and the stopkey is appended to the tracking
			// number so it differs per stop. The 12.5 is the amount the test later finds in
			// packages.amtdue.
			Global.AddNewPackage(sk, type == "P", "1Z999999" + sk, "A12345", 12.5, 100.0, 0.0);
			// Completed stops are marked in SQL here rather than through a screen.
			if (completed)
				Exec("UPDATE stop SET status = 'C', completed = @p0 WHERE stopkey = @p1", DateTime.Now, sk);
			return sk;
		}

		/// <summary>
		/// Shows the form, sets the two download check boxes, runs the send handler through
		/// reflection, and returns the status box text. The using block disposes the form before
		/// the next connect.
		/// </summary>
		string Connect(bool stops, bool customers)
		{
			using (frmComm comm = new frmComm())
			{
				comm.Show();
				TestSupport.Get<CheckBox>(comm, "chkForStops").Checked = stops;
				TestSupport.Get<CheckBox>(comm, "chkForCustomers").Checked = customers;
				TestSupport.Call(comm, "btnSend_Click", null, EventArgs.Empty);
				// Lets queued window messages run before the status text is read.
				Application.DoEvents();
				return TestSupport.Get<TextBox>(comm, "txtStatus").Text;
			}
		}

		[Fact]
		public void Job3_ConnectSendsScansAndStopsThenDownloadsStopsAndCustomers()
		{
			// The 150 scans must arrive in one block of 100 and one of 50. There is one stop for
			// each of the four completed/planned and pickup/delivery combinations.
			StartServer();
			StatusCodes();
			Scans(150);
			int finalPu = AddStop("P", "PICK DONE", true);
			AddStop("P", "PICK LATER", false);
			AddStop("D", "DEL DONE", true);
			int plannedDel = AddStop("D", "DEL LATER", false);
			Global.UpdateCustomer("OLD CUSTOMER", "9 Elm", "Ottawa", "ON", "K1A0B1");

			string status = Connect(true, true);

			Assert.Contains("Success!", status);
			Assert.Contains("TimeSync 1234567/A12", log.ToString());
			// Blocks of 100, then deleted.
			Assert.Contains("BuildingScan 1234567/A12: 100 received, 100 accepted", log.ToString());
			Assert.Contains("BuildingScan 1234567/A12: 50 received, 50 accepted", log.ToString());
			Assert.Equal(0, Count("SELECT count(*) FROM scan"));
			foreach (string call in new[] { "FinalPickup", "PlannedPickup", "FinalDelivery", "PlannedDelivery" })
				Assert.Contains(call + " 1234567/A12: stop ", log.ToString());
			// After a successful send, every stop is marked sent and holds a stopid from the
			// service, and the four ids are distinct.
			Assert.Equal(0, Count("SELECT count(*) FROM stop WHERE sent = 0 OR stopid IS NULL"));
			Assert.Equal(4, Count("SELECT count(DISTINCT stopid) FROM stop"));
			// The planned stops held by the service are those just sent: nothing is added.
			Assert.Equal(4, Count("SELECT count(*) FROM stop"));
			// The customer download replaces the local customers: the old one is gone and four
			// remain.
			Assert.Equal(0, Count("SELECT count(*) FROM customer WHERE name = 'OLD CUSTOMER'"));
			Assert.Equal(4, Count("SELECT count(*) FROM customer"));

			// A planned delivery no longer held on the handheld comes back with its package.
			int stopId = Count("SELECT stopid FROM stop WHERE stopkey = @p0", plannedDel);
			// Removes the planned delivery and its package from the handheld only, so the next
			// stop download has to recreate both.
			Exec("DELETE FROM packages WHERE stopkey = @p0", plannedDel);
			Exec("DELETE FROM stop WHERE stopkey = @p0", plannedDel);
			Connect(true, false);
			Assert.Equal(1, Count("SELECT count(*) FROM stop WHERE stopid = @p0 AND stoptype = 'D' AND custname = 'DEL LATER'", stopId));
			Assert.Equal(1, Count("SELECT count(*) FROM packages p JOIN stop s ON s.stopkey = p.stopkey WHERE s.stopid = @p0 AND p.amtdue = 12.5", stopId));
			// The count is back to four, so only the missing delivery was added.
			Assert.Equal(4, Count("SELECT count(*) FROM stop"));
		}

		[Fact]
		public void NoStatusCodes_NothingIsSent()
		{
			StartServer();
			Scans(1);
			AddStop("D", "DEL DONE", true);
			int warnings = 0;
			// Counts each window the form puts up and closes it, so the warning does not block the
			// test.
			TestSupport.Answer(f => { warnings++; f.Close(); return true; });

			Connect(false, false);

			Assert.Equal(1, warnings);
			// An empty log means no call reached the server, not even TimeSync.
			Assert.Equal("", log.ToString());
			Assert.Equal(1, Count("SELECT count(*) FROM scan"));
			Assert.Equal(1, Count("SELECT count(*) FROM stop WHERE sent = 0"));
		}

		[Fact]
		public void UnreachableService_LeavesScansAndStopsUnsent()
		{
			StatusCodes();
			Scans(1);
			AddStop("P", "PICK DONE", true);
			AddStop("D", "DEL LATER", false);

			string status = Connect(false, false);

			// With the send failing, the scan stays and both stops stay unsent and without a
			// stopid.
			Assert.Contains("Send Failed!", status);
			Assert.Equal(1, Count("SELECT count(*) FROM scan"));
			Assert.Equal(2, Count("SELECT count(*) FROM stop WHERE sent = 0 AND stopid IS NULL"));
		}
	}
}
