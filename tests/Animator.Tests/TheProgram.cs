/*
 * Starts the program once for all tests, as HCProgram.Start does but without the message loop:
 * settings in a fresh folder, then the main form with no file. Also reaches the private parts the
 * tests look at, the way a user would see them.
 */
using System;
using System.IO;
using System.Reflection;
using DalraNia;
using Drarevex.Core;

namespace Animator.Tests {
	static class TheProgram {
		static AnimatorForm MyForm;
		/// <summary>
		/// The id of the tab shown when the main window opened.
		/// </summary>
		public static string FirstTab;

		public static AnimatorForm Form {
			get {
				if (MyForm == null) {
					string Folder = Path.Combine(Path.GetTempPath(), "AnimatorTests" + Guid.NewGuid().ToString("N"));
					Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
					SoftwareSettings.SoftwareName = "Animator";
					SoftwareSettings.Load();
					MyForm = new AnimatorForm(null);
					FirstTab = Tabs.SelectedId;
				}
				return MyForm;
			}
		}

		public static HCTab Tabs {
			get { return Field<HCTab>(MyForm, "MyTabs"); }
		}

		public static T Field<T>(object Owner, string Name) {
			return (T)Owner.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Owner);
		}

		/// <summary>
		/// Types Text into a box and presses Return, as a user does.
		/// </summary>
		public static void Type(System.Windows.Forms.Control Box, string Text) {
			Box.Text = Text;
			typeof(System.Windows.Forms.Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(Box, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Return) });
		}
	}
}
