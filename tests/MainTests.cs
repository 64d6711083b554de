using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Zensania.Tests
{
	// Jobs 1 and 10 from the program's own start: frmMain takes the lock file, makes the service
	// proxy and shows the splash; OK opens the menu (in French when so set); EXIT ends the program.
	public class MainTests
	{
		const string Lock = @"\program files\tundrapd\lock.txt";

		static bool LockFree()
		{
			try { using (new FileStream(Lock, FileMode.Create, FileAccess.Write, FileShare.None)) return true; }
			catch (IOException) { return false; }
		}

		[Fact]
		public void Job1And10_StartTakesLockShowsSplashThenFrenchMenuAndExitEndsProgram()
		{
			Exception failure = null;
			// Its own thread, so the quit that EXIT posts ends no other test's message loop.
			Thread t = new Thread(() =>
			{
				try
				{
					Directory.CreateDirectory(@"\program files\tundrapd");
					MyAppSettings.Default.LanguageCode = Global.LanguageCodes.FRENCH_CANADA;
					frmMain main = new frmMain();
					string splashDone = null;
					TestSupport.Answer(f =>
					{
						if (!(f is frmSplash)) return false;
						Application.DoEvents();
						DateTime end = DateTime.Now.AddSeconds(30);
						while (!TestSupport.Get<Button>(f, "btnOk").Enabled && DateTime.Now < end)
							Application.DoEvents();
						splashDone = TestSupport.Get<Label>(f, "lblMethod").Text;
						return TestSupport.ClickButton(f, TestSupport.Get<Button>(f, "btnOk").Text);
					});
					bool held = false;
					System.Windows.Forms.Timer menu = new System.Windows.Forms.Timer();
					menu.Tick += delegate
					{
						if (splashDone == null) return;
						menu.Stop();
						held = !LockFree();
						TestSupport.ClickButton(main, "SORTIE");
					};
					menu.Start();
					// EXIT ends the program's message loop; the lock file goes with the process.
					Application.Run(main);
					Assert.Equal("Complete", splashDone);
					Assert.NotNull(Global.webService);
					Assert.Equal("SUR LA ROUTE", TestSupport.Get<Button>(main, "btnOnRoad").Text);
					Assert.True(held);
					Assert.True(main.IsDisposed);
					TestSupport.Get<FileStream>(main, "onceFs").Close();
				}
				catch (Exception ex) { failure = ex; }
				finally { MyAppSettings.Default.Reset(); }
			});
			t.Start();
			t.Join();
			if (failure != null)
				throw new Exception("start-up failed", failure);
		}
	}
}
