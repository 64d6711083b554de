/*
 * Drives the program's forms through xUnit, one screen after another, and checks what lands in the
 * database and on screen. Each test gets a new instance, so the constructor's reset and seed run
 * before every test and Dispose runs after it. A test first queues answers with Run, which hooks a
 * timer that handles each modal form as it appears. It then makes the click that opens those
 * forms, which returns only once they have closed. Finally it checks the returned log and the
 * stored rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NorleRio;
using Xunit;

namespace Zensania.Tests
{
	// Forms and controls (issue 4): jobs 4 to 9 through the screens as they open each other, then
	// the rules and refusals behind them.
	public class FormTests : IDisposable
	{
		/// <summary>
		/// The first six characters after "1Z" come back as the package account in Job7. The next
		/// two, "01", are the service code; Cod differs only there, with "44". Traced through Tn,
		/// the check digit is 4, so Plain has 18 characters.
		/// </summary>
		static readonly string Plain = Tn("999AA1012345678");
		static readonly string Cod = Tn("999AA1442345678");
		/// <summary>
		/// Only one answering timer lives at a time: Run and Dispose stop the previous one before
		/// anything else.
		/// </summary>
		Timer answer;

		public FormTests()
		{
			// Deletes the database and reruns the splash setup, so every test starts from empty
			// tables.
			TestSupport.FreshStart();
			// Default is shared by all tests, so this resets the values that Job9 and the French
			// purge test change.
			MyAppSettings s = MyAppSettings.Default;
			s.Contract = "1234567";
			s.LoopId = "L01";
			s.LanguageCode = Global.LanguageCodes.ENGLISH;
			s.PostalRegion = Global.PostalRegions.CANADA;
			s.ProvRequired = false;
			// Service code 44 is COD; 01 is in no list.
			Exec("INSERT INTO srvcodes (code, sigreq, asigreq, cod, wcod, rs) VALUES ('44', 0, 0, 1, 0, 0)");
			// The first character is the dropdown number and the rest is both guidisplay and
			// developcode, e.g. "4CLO" gives dropdown 4, disporder 3, "CLO"; Job5's scan types
			// come back as ARR at index 0 and LOA at index 1.
			string[] codes = { "3ARR", "3LOA", "3FDD", "4CLO" };
			for (int i = 0; i < codes.Length; i++)
				Exec("INSERT INTO statuscodes (dropdown, disporder, guidisplay, developcode, description) VALUES (@p0, @p1, @p2, @p2, @p3)",
					codes[i][0] - '0', i, codes[i].Substring(1), "DESC " + codes[i].Substring(1));
		}

		/// <summary>
		/// Stopping the timer first keeps it from offering forms while they are being disposed.
		/// </summary>
		public void Dispose()
		{
			StopAnswer();
			// Copied to a list because disposing a form removes it from OpenForms during the loop.
			foreach (Form f in new List<Form>(Forms()))
				f.Dispose();
		}

		void StopAnswer()
		{
			if (answer != null)
				answer.Dispose();
		}

		/// <summary>
		/// FormCollection is non-generic; this lets the forms be copied into a List&lt;Form&gt;.
		/// </summary>
		static IEnumerable<Form> Forms()
		{
			foreach (Form f in Application.OpenForms)
				yield return f;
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
		/// Asserts that a row exists, so a missing record fails here rather than at a column read;
		/// the statement is left on its first row.
		/// </summary>
		static SqlStmt Row(string sql, params object[] args)
		{
			SqlStmt s = new SqlStmt();
			s.Execute(sql, args);
			Assert.True(s.Read());
			return s;
		}

		// "1Z" + 15 characters + their check digit.
		static string Tn(string mid)
		{
			// Worked for Plain: the weighted sum is 96, so the check digit is (10 - 6) % 10 = 4; a
			// sum of 90 gives (10 - 0) % 10 = 0.
			int sum = 0;
			for (int i = 0; i < 15; i++)
			{
				// Letters map as A→2, B→3 and so on, wrapping so that I→0.
				int v = char.IsDigit(mid[i]) ? mid[i] - '0' : (mid[i] - 'A' + 2) % 10;
				// Odd zero-based positions count double, and a doubled value is added whole (9
				// adds 18).
				sum += i % 2 == 0 ? v : 2 * v;
			}
			return "1Z" + mid + (10 - sum % 10) % 10;
		}

		class Step
		{
			public string Form;
			public Action<Form> Act;
		}

		/// <summary>
		/// Form is matched against the exact type name of the shown form.
		/// </summary>
		static Step On(string form, Action<Form> act)
		{
			return new Step { Form = form, Act = act };
		}

		static Step Press(string button)
		{
			return On("MessageBoxForm", f => TestSupport.ClickButton(f, button));
		}

		// Answers the modal forms in the order given, each step run after the timer tick so the
		// dialogs it opens are answered too. Every form shown is logged as "type:caption" (a message
		// box with its message, Mono's field); one out of turn is closed, as is one whose step fails.
		List<string> Run(params Step[] steps)
		{
			List<string> log = new List<string>();
			// Index of the next expected step; it is captured by the timer callback and advances
			// only on a match, so later steps wait for their own form.
			int next = 0;
			StopAnswer();
			answer = TestSupport.Answer(f =>
			{
				string type = f.GetType().Name;
				// Logged before matching, so forms that arrive out of turn also appear in the log.
				log.Add(type + ":" + (type == "MessageBoxForm" ? TestSupport.Get<string>(f, "msgbox_text") : f.Text));
				if (next < steps.Length && steps[next].Form == type)
				{
					Action<Form> act = steps[next++].Act;
					f.BeginInvoke((MethodInvoker)delegate
					{
						// A failed step closes its form, so the test fails instead of hanging.
						try { act(f); }
						catch (Exception e) { log.Add("error:" + e.Message); f.Close(); }
					});
				}
				else
					f.Close();
				// False keeps the timer running for later dialogs; Answer's own set offers each
				// form only once.
				return false;
			});
			// The list is still empty here and fills while the triggering click is blocked, so
			// callers read it after that click returns.
			return log;
		}

		// Types on the keypad's keys: '\b' is the back key, ' ' the space key.
		static void Type(Form pad, string keys)
		{
			SIPControl sip = TestSupport.Get<SIPControl>(pad, "sipKeys");
			foreach (char c in keys)
			{
				string text = c == '\b' ? "<--" : c == ' ' ? "SPACE" : c.ToString();
				// Every key whose text matches is pressed, not only the first.
				foreach (ButtonRow row in sip.Rows)
					foreach (KeyButton b in row.Buttons)
						if (b.Text == text)
						{
							// Two pixels inside the key's top-left corner, so the point lies on
							// that key.
							MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, b.Bounds.X + 2, b.Bounds.Y + 2, 0);
							// Down, click, up, in the order of a tap.
							TestSupport.Call(sip, "OnMouseDown", m);
							TestSupport.Call(sip, "OnClick", EventArgs.Empty);
							TestSupport.Call(sip, "OnMouseUp", m);
						}
			}
		}

		static Step Keyed(string keys)
		{
			// Types the keys, then confirms with OK, which stores the entry.
			return On("frmKeyPad", f => { Type(f, keys); TestSupport.ClickButton(f, "OK"); });
		}

		// Two strokes with the stylus, a clarify name and the location type.
		static void Sign(Form summary, bool sign, string clarify, bool residential)
		{
			SignatureControl sig = TestSupport.Get<SignatureControl>(summary, "_signature");
			// With sign false no strokes are drawn, but the clarify name and location are still
			// set, which the refusal theory relies on.
			for (int s = 0; sign && s < 2; s++)
			{
				// Stroke s starts at (10+50s, 10) and moves five times by (7, 9), ending at
				// (45+50s, 55); stroke 0 traces 10,10 17,19 … 45,55, as Job7 asserts.
				TestSupport.Call(sig, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10 + s * 50, 10, 0));
				for (int i = 1; i <= 5; i++)
					TestSupport.Call(sig, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 10 + s * 50 + i * 7, 10 + i * 9, 0));
				TestSupport.Call(sig, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 45 + s * 50, 55, 0));
			}
			TestSupport.Get<TextBox>(summary, "txtClarify").Text = clarify;
			TestSupport.Get<RadioButton>(summary, "radResidential").Checked = residential;
		}

		static void Fill(Form stop, string name)
		{
			TestSupport.Get<TextBox>(stop, "txtName").Text = name;
			TestSupport.Get<TextBox>(stop, "txtAddr").Text = "1 MAIN ST";
			TestSupport.Get<TextBox>(stop, "txtPostal").Text = "K1A0B1";
		}

		static frmRoute Route()
		{
			frmRoute route = new frmRoute();
			// Stops made through the route land on today's manifest; the route is shown
			// non-modally, so the answering timer never offers it.
			route.maniDate = DateTime.Today;
			route.Show();
			return route;
		}

		static int NewStop(string name, string type)
		{
			bool insert = true;
			int seq = -1;
			// Returns the new stop's key, which later tests use as stopkey.
			return Global.UpdateStopRecord(DateTime.Today, ref insert, ref seq, name, "1 MAIN ST", "OTTAWA", "ON", "K1A0B1", type);
		}

		[Fact]
		public void Job4_CustomerButtonFindsByNameStartAndPicks()
		{
			// Two of the three names start with "SM", and the list shows them in the order SMITH,
			// SMYTHE.
			foreach (string name in new[] { "SMYTHE", "JONES", "SMITH" })
				Global.UpdateCustomer(name, "1 MAIN ST", "OTTAWA", "ON", "K1A0B1");
			List<string> found = new List<string>();
			frmCustList list = null;
			Run(On("frmCustList", f =>
			{
				list = (frmCustList)f;
				list.txtSearch.Text = "SM";
				TestSupport.ClickButton(f, "FIND");
				ListView lv = TestSupport.Get<ListView>(f, "listView");
				foreach (ListViewItem item in lv.Items)
					found.Add(item.Text);
				// Items[1] is SMYTHE, which the final assertion expects as the pick.
				lv.Items[1].Selected = true;
				TestSupport.Call(f, "listView_ItemActivate", null, EventArgs.Empty);
			}));

			// The click opens frmCustList modally, so the answers set up above run during this
			// call.
			TestSupport.Call(new frmMain(), "btnCustomer_Click", null, EventArgs.Empty);

			Assert.Equal(new[] { "SMITH", "SMYTHE" }, found);
			Assert.Equal("SMYTHE", list.selectedName);
		}

		[Fact]
		public void Job5_KeyedNumberStoredWithChosenType()
		{
			frmBulkScan scan = new frmBulkScan();
			scan.Show();
			// A good scan submits the next read; the handler stays hooked once.
			TestSupport.Call(scan, "StartRead");
			Assert.Equal(1, TestSupport.ReadHandlers(scan));
			ComboBox types = TestSupport.Get<ComboBox>(scan, "cboScanType");
			Assert.Equal(3, types.Items.Count);
			// Index 0 stores status ARR.
			types.SelectedIndex = 0;
			List<string> log = Run(Keyed(Plain));

			TestSupport.ClickButton(scan, "KEY");

			Assert.Equal(new[] { "frmKeyPad:Enter tracking no." }, log);
			SqlStmt s = Row("SELECT * FROM scan WHERE trackno = @p0", Plain);
			Assert.Equal("ARR", s.fetch("status"));
			Assert.Equal("L01", s.fetch("loopid"));
			Assert.Equal("1234567", s.fetch("contractid"));
			Assert.Equal(Plain, TestSupport.Get<ListBox>(scan, "lstTracking").Items[0]);
			// After the first stored scan, the type can no longer be changed.
			Assert.False(types.Enabled);
		}

		[Theory]
		[InlineData(-1, "", false, "Please Select Type First")]
		[InlineData(0, "", true, "Please Re-Scan BarCode")]
		[InlineData(1, "AB", false, "Please Enter Loop ID")]
		[InlineData(1, "XYZ", false, null)]
		public void Job5_ScanRefusedOrLoaTakesLoopAndDetail(int type, string loop, bool badDigit, string refusal)
		{
			frmBulkScan scan = new frmBulkScan();
			scan.Show();
			TestSupport.Get<ComboBox>(scan, "cboScanType").SelectedIndex = type;
			TestSupport.Get<TextBox>(scan, "txtLoop").Text = loop;
			TestSupport.Get<TextBox>(scan, "txtDetail").Text = "DOCK 4";
			// Raises the check digit by one, modulo 10, so Plain's 4 becomes 5 and the number
			// fails its check.
			string tn = badDigit ? Plain.Substring(0, 17) + (char)('0' + (Plain[17] - '0' + 1) % 10) : Plain;
			List<string> log = Run(Press("OK"));

			// The scan is fed straight to the handler without a reader; any refusal box blocks
			// here until answered.
			TestSupport.Call(scan, "ProcessScan", tn);
			Application.DoEvents();

			if (refusal != null)
			{
				Assert.Equal(new[] { "MessageBoxForm:" + refusal }, log);
				Assert.Equal(0, Count("SELECT count(*) FROM scan"));
				return;
			}
			// "XYZ" as the loop passes, while "AB" is refused as in the third case.
			Assert.Empty(log);
			SqlStmt s = Row("SELECT * FROM scan");
			Assert.Equal("LOA", s.fetch("status"));
			Assert.Equal("XYZ", s.fetch("loopid"));
			Assert.Equal("DOCK 4", s.fetch("details"));
			Assert.False(s.IsDBNull("futuredate"));
		}

		[Fact]
		public void Job6_ManifestOpensRouteInSequenceAndDownArrowSwaps()
		{
			// Yesterday's manifest gives the list a second day; today's row should come after it
			// in the day list.
			Exec("INSERT INTO manifests (manidate, pickups, delivery, void, complete) VALUES (@p0, 0, 0, 0, 0)", DateTime.Today.AddDays(-1));
			foreach (string name in new[] { "ALPHA", "BRAVO", "CHARLIE" })
				NewStop(name, name == "BRAVO" ? "P" : "D");
			List<string> days = new List<string>(), before = new List<string>(), after = new List<string>(), counts = new List<string>();
			Run(On("frmManifest", f =>
				{
					ListView lv = TestSupport.Get<ListView>(f, "listView1");
					foreach (ListViewItem item in lv.Items)
						days.Add(item.Text);
					lv.Items[0].Selected = true;
					TestSupport.Call(f, "listView1_ItemActivate", null, EventArgs.Empty);
					// Read after activation, when the selected day's counts are shown.
					counts.Add(lv.Items[0].SubItems[1].Text + "/" + lv.Items[0].SubItems[2].Text);
					TestSupport.ClickButton(f, "DONE");
				}),
				On("frmRoute", f =>
				{
					ListView lv = TestSupport.Get<ListView>(f, "listView1");
					foreach (ListViewItem item in lv.Items)
						before.Add(item.Text);
					lv.Items[0].Selected = true;
					// Up on the first row changes nothing.
					TestSupport.Call(TestSupport.Get<ImageButton>(f, "imgUpButton"), "OnClick", EventArgs.Empty);
					// Down swaps the first two stops, renumbers them and keeps the selection on
					// the moved stop.
					TestSupport.Call(TestSupport.Get<ImageButton>(f, "imgDnButton"), "OnClick", EventArgs.Empty);
					foreach (ListViewItem item in lv.Items)
						after.Add(item.Text + (item.Selected ? "<" : ""));
					f.Close();
				}));

			TestSupport.Call(new frmMain(), "btnOnRoad_Click", null, EventArgs.Empty);

			Assert.Equal(new[] { Global.DateToString(DateTime.Today), Global.DateToString(DateTime.Today.AddDays(-1)) }, days);
			Assert.Equal(new[] { " 001 ALPHA", " 002 BRAVO", " 003 CHARLIE" }, before);
			Assert.Equal(new[] { " 001 BRAVO", " 002 ALPHA<", " 003 CHARLIE" }, after);
			Assert.Equal(new[] { "2/1" }, counts);
			// Opening the route must not add a second manifest row for today.
			Assert.Equal(1, Count("SELECT count(*) FROM manifests WHERE manidate = @p0", DateTime.Today));
		}

		[Fact]
		public void Job7_DeliveryKeyedSignedAndCompleted()
		{
			frmRoute route = Route();
			// The third keyed number repeats the first, which brings up the duplicate box; K123 is
			// not a 1Z number, so the account form is asked for first.
			List<string> log = Run(
				On("frmDeliveryStop", f => { Fill(f, "DELTA"); TestSupport.ClickButton(f, "ADD PKG"); }),
				On("frmDeliveryList", f =>
				{
					for (int i = 0; i < 3; i++)
						TestSupport.ClickButton(f, "KEY");
					TestSupport.ClickButton(f, "@STOP");
				}),
				Keyed(Plain),
				Keyed("K123"),
				On("frmAccount", f => { ((frmAccount)f).txtAccount.Text = "ACC001"; TestSupport.ClickButton(f, "OK"); }),
				Keyed(Plain),
				Press("OK"),
				On("frmStopSummary", f => { Sign(f, true, "SMITH", true); TestSupport.ClickButton(f, "COMPLETE"); }),
				Press("Yes"));

			TestSupport.ClickButton(route, "ADD DEL");

			Assert.Contains("MessageBoxForm:Duplicate tracking number", log);
			// Plain's service code 01 is not COD, so no amount is asked for.
			Assert.DoesNotContain(log, l => l.StartsWith("frmCODAmt"));
			SqlStmt s = Row("SELECT * FROM stop WHERE custname = 'DELTA'");
			Assert.Equal("C", s.fetch("status"));
			Assert.Equal("SMITH", s.fetch("sigconfirm"));
			Assert.True(s.fetchBool("residential"));
			byte[] buf = new byte[1024];
			Assert.True(s.fetchBinary("points", buf, 0, buf.Length) > 0);
			// The strokes come back from the zero-padded buffer as frmComm reads them.
			Assert.Equal("10,10 17,19 24,28 31,37 38,46 45,55;60,10 67,19 74,28 81,37 88,46 95,55",
				SignatureData.GetUPSFormat(new SignatureData(buf).Lines));
			int key = s.fetchInt("stopkey");
			Assert.Equal(1, Count("SELECT count(*) FROM packages WHERE stopkey = @p0 AND trackno = 'K123' AND account = 'ACC001' AND status = 'DEL'", key));
			// The account of a 1Z package is the six characters after "1Z".
			Assert.Equal(1, Count("SELECT count(*) FROM packages WHERE stopkey = @p0 AND trackno = @p1 AND account = '999AA1' AND status = 'DEL'", key, Plain));
		}

		[Fact]
		public void Job7_CodAmountHeldToRangeAndOutstandingCodBlocksCompletion()
		{
			int key = NewStop("ECHO", "D");
			frmDeliveryList list = new frmDeliveryList();
			list.stopkey = key;
			list.Show();
			TestSupport.Call(list, "StartRead");
			Assert.Equal(1, TestSupport.ReadHandlers(list));
			// The log should read keypad, amount form, then the refusal of 1000000 at index 2;
			// 999999.99 is the value stored.
			List<string> log = Run(Keyed(Cod),
				On("frmCODAmt", f =>
				{
					TextBox amount = TestSupport.Get<TextBox>(f, "txtAmount");
					amount.Text = "1000000";
					TestSupport.ClickButton(f, "OK");
					amount.Text = "999999.99";
					TestSupport.ClickButton(f, "OK");
				}),
				Press("OK"));

			TestSupport.ClickButton(list, "KEY");

			Assert.Equal(999999.99, Row("SELECT * FROM packages WHERE stopkey = @p0", key).fetchDouble("amtdue"));
			Assert.Equal("MessageBoxForm:Invalid Amount", log[2]);

			frmStopSummary summary = new frmStopSummary();
			summary.stopkey = key;
			summary.Show();
			Sign(summary, true, "SMITH", true);
			// A second Run replaces the first timer and log for the completion attempt.
			log = Run(Press("OK"));
			TestSupport.ClickButton(summary, "COMPLETE");
			Application.DoEvents();

			Assert.Equal(new[] { "MessageBoxForm:Outstanding COD's" }, log);
			// The stop stays pending while a COD amount is still due.
			Assert.Equal("P", Row("SELECT * FROM stop WHERE stopkey = @p0", key).fetch("status"));
		}

		[Theory]
		[InlineData(false, "SMITH", true, "Incomplete signature")]
		[InlineData(true, "", true, "Incomplete signature")]
		[InlineData(true, "SMITH", false, "Please select 'Residential or Commercial'")]
		public void Job7_CompletionNeedsSignatureClarifyAndLocation(bool sign, string clarify, bool residential, string refusal)
		{
			int key = NewStop("FOXTROT", "D");
			// Gives the stop one package, which must stay DES after each refused completion.
			Global.AddNewPackage(key, false, Plain, "999AA1", 0, 0, 0);
			frmStopSummary summary = new frmStopSummary();
			summary.stopkey = key;
			summary.Show();
			Sign(summary, sign, clarify, residential);
			List<string> log = Run(Press("OK"));

			TestSupport.ClickButton(summary, "COMPLETE");
			Application.DoEvents();

			Assert.Equal(new[] { "MessageBoxForm:" + refusal }, log);
			Assert.Equal("P", Row("SELECT * FROM stop WHERE stopkey = @p0", key).fetch("status"));
			Assert.Equal("DES", Row("SELECT * FROM packages WHERE stopkey = @p0", key).fetch("status"));
		}

		[Fact]
		public void Job7_SignatureBitsFit1024BytesInStrokesOf255Points()
		{
			SignatureControl sig = new SignatureControl();
			// The drag below stays inside 220 by 85 pixels: x = i % 220 and y = i / 220 (0 to 2).
			sig.Size = new Size(220, 85);
			TestSupport.Call(sig, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
			// One press plus 599 moves is 600 points, yet only two strokes of 255 points come
			// back.
			for (int i = 1; i < 600; i++)
				TestSupport.Call(sig, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, i % 220, i / 220, 0));
			TestSupport.Call(sig, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
			byte[] buf = new byte[1024];
			// Copied into a zero-padded 1024-byte buffer, the same form Job7 reads back.
			sig.SignatureBits.CopyTo(buf, 0);

			Assert.Equal(1022, sig.SignatureBits.Length);
			Assert.Equal(new[] { 255, 255 }, new SignatureData(buf).Lines.Cast<Point[]>().Select(l => l.Length));
		}

		[Fact]
		public void Job8_PickupKeyedAndCompleted()
		{
			frmRoute route = Route();
			// Taken inside the dialog, while its reader is still hooked.
			int handlers = 0;
			List<string> log = Run(
				On("frmPickup", f => { Fill(f, "GOLF"); TestSupport.ClickButton(f, "PKG"); }),
				On("frmStopUpdate", f =>
				{
					TestSupport.Call(f, "StartRead");
					handlers = TestSupport.ReadHandlers(f);
					TestSupport.ClickButton(f, "KEY");
					TestSupport.ClickButton(f, "DONE");
				}),
				Keyed(Cod),
				Press("Yes"));

			// A device whose time separator is not a colon stores the package times all the same.
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fi-FI");
			try { TestSupport.ClickButton(route, "ADD PU"); }
			finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }

			Assert.Equal(1, handlers);

			// A COD code asks no amount on a pickup.
			Assert.DoesNotContain(log, l => l.StartsWith("frmCODAmt"));
			SqlStmt s = Row("SELECT * FROM stop WHERE custname = 'GOLF'");
			Assert.Equal("C", s.fetch("status"));
			Assert.Equal("P", s.fetch("stoptype"));
			SqlStmt p = Row("SELECT * FROM packages WHERE stopkey = @p0", s.fetchInt("stopkey"));
			Assert.Equal("PU", p.fetch("status"));
			// No amount is due, even though the number carries the COD code.
			Assert.Equal(0.0, p.fetchDouble("amtdue"));
			Assert.Equal(DateTime.Today, p.fetchDateTime("pkgcreatetime").Date);
		}

		[Theory]
		[InlineData(true, "C")]
		[InlineData(false, "P")]
		public void Job8_PickupWithExceptionCompletesWithoutPackagesStaysPending(bool exception, string status)
		{
			frmRoute route = Route();
			// STOP EXCP, the first listed status code and Yes close the stop with no packages,
			// leaving CLO as its exception code.
			if (exception)
				Run(On("frmPickup", f => { Fill(f, "HOTEL"); TestSupport.ClickButton(f, "STOP EXCP"); }),
					On("frmStatusCodes", f =>
					{
						TestSupport.Get<ListView>(f, "listView").Items[0].Selected = true;
						TestSupport.ClickButton(f, "OK");
					}),
					Press("Yes"));
			else
				Run(On("frmPickup", f => { Fill(f, "HOTEL"); TestSupport.ClickButton(f, "DONE"); }));

			TestSupport.ClickButton(route, "ADD PU");

			SqlStmt s = Row("SELECT * FROM stop WHERE custname = 'HOTEL'");
			Assert.Equal(status, s.fetch("status"));
			Assert.Equal(exception ? "CLO" : "", s.fetch("puexcode"));
		}

		[Theory]
		[InlineData("txtPostal", Global.PostalRegions.CANADA, "K1A 0B1.9", "OK", "K1A0B1")]
		[InlineData("txtPostal", Global.PostalRegions.NUM5, "K12 345", "OK", "12345")]
		[InlineData("txtName", Global.PostalRegions.CANADA, "AB\bC D", "OK", "AC D")]
		[InlineData("txtName", Global.PostalRegions.CANADA, "AB", "Cancel", "X")]
		public void Job9_KeypadTypesIntoRegisteredBox(string box, Global.PostalRegions region, string keys, string button, string expected)
		{
			MyAppSettings.Default.PostalRegion = region;
			frmDeliveryStop stop = new frmDeliveryStop();
			stop.Show();
			TextBox txt = TestSupport.Get<TextBox>(stop, box);
			// X stays in place when the keypad is cancelled, as the last case checks.
			txt.Text = "X";
			List<string> log = Run(On("frmKeyPad", f =>
			{
				((frmKeyPad)f).txtEntry.Text = "";
				Type(f, keys);
				TestSupport.ClickButton(f, button);
			}));

			// Opening the box's context menu brings up the keypad registered for it; the caption
			// names the box.
			txt.ContextMenu.Show(txt, new Point(2, 2));
			Application.DoEvents();

			Assert.Equal(new[] { "frmKeyPad:" + (box == "txtName" ? "NAME" : "POSTAL") }, log);
			// Canada keeps "K1A0B1" out of "K1A 0B1.9", NUM5 keeps the digits "12345", and '\b'
			// removes the B in "AB\bC D".
			Assert.Equal(expected, txt.Text);
		}

		[Fact]
		public void FrenchPurgeMessageKeepsApostrophe()
		{
			// Twelve customers created 200 days ago, for the purge to report.
			for (int i = 0; i < 12; i++)
				Exec("INSERT INTO customer (name, createdate) VALUES (@p0, @p1)", "OLD" + i, DateTime.Now.AddDays(-200));
			MyAppSettings.Default.LanguageCode = Global.LanguageCodes.FRENCH_CANADA;
			using (frmSplash splash = new frmSplash())
			{
				// One tick runs the splash setup, including the purge, and lists the status in
				// French.
				TestSupport.Call(splash, "timer_Tick", null, EventArgs.Empty);
				Assert.Contains("Effacer 12 d'anciens clients", TestSupport.Get<ListBox>(splash, "lstStatus").Items.Cast<object>().Select(o => o.ToString()));
			}
		}
	}
}
