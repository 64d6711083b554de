using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zensania.Tests
{
	// Shared helpers: a fresh database built by the splash's own setup, reflection calls into the
	// forms' private handlers, and answers for dialogs that block.
	public static class TestSupport
	{
		public const string Inbox = @"\program files\tundrapd\inbox\";

		public static void FreshStart()
		{
			if (Global.connDb != null)
				Global.connDb.Close();
			if (File.Exists(@"\My Documents\zensania.sdf"))
				File.Delete(@"\My Documents\zensania.sdf");
			if (Directory.Exists(Inbox))
				foreach (string file in Directory.GetFiles(Inbox))
					File.Delete(file);
			RunSplash();
		}

		public static void RunSplash()
		{
			using (frmSplash splash = new frmSplash())
				Call(splash, "timer_Tick", null, EventArgs.Empty);
		}

		public static object Call(object target, string method, params object[] args)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException ex) { throw ex.InnerException; }
		}

		public static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
		}

		// How many times the form's scanner handler is hooked to its reader's ReadNotify.
		public static int ReadHandlers(object form)
		{
			Delegate d = Get<Delegate>(Get<object>(form, "MyReader"), "ReadNotify");
			return d == null ? 0 : d.GetInvocationList().Length;
		}

		// Offers each newly shown modal form (MessageBox included) to handler until it returns true.
		public static Timer Answer(Func<Form, bool> handler)
		{
			HashSet<Form> offered = new HashSet<Form>();
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
				{
					if (!f.Visible || !f.Modal || !offered.Add(f))
						continue;
					if (handler(f))
					{
						timer.Stop();
						timer.Dispose();
						return;
					}
				}
			};
			timer.Start();
			return timer;
		}

		static IEnumerable<Form> Cast(this FormCollection forms)
		{
			foreach (Form f in forms)
				yield return f;
		}

		public static bool ClickButton(Control parent, string text)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is Button && c.Text.Replace("&", "") == text)
				{
					((Button)c).PerformClick();
					return true;
				}
				if (ClickButton(c, text))
					return true;
			}
			return false;
		}
	}
}
