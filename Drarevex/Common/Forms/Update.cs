/*
 * The update dialog: checks for a newer version of the program and offers to fetch it, then opens
 * what arrived (the installer) as the system opens files.
 * OnUpdateFound reports a newer version found by the background check, which CheckInBackground
 * starts as often as the setting CheckForUpdates says (Daily, Weekly, Monthly or Never).
 * The vendor's update address answers with two lines: the newest version and the address of its
 * download.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Drarevex.Core;
using Drarevex.Core.Languages;

namespace Drarevex.Common.Forms {
	public class Update : HCForm {
		/// <summary>
		/// Raised with the new version number; it may be raised from a worker thread.
		/// </summary>
		public static event VString OnUpdateFound;

		bool MyCheck;
		Label MyText = new Label();
		/// <summary>
		/// The address of the newer version's download, once the check found one.
		/// </summary>
		String MyDownload;

		/// <summary>
		/// Builds the dialog. Check tells it to look for a new version as soon as it is shown.
		/// </summary>
		public static Update Create(bool Check) {
			return new Update(Check);
		}

		Update(bool Check) {
			MyCheck = Check;
			Text = Lang.Get("Update");
			MyText.Text = Lang.Get("Version") + " " + Tools.Version;
			MyText.BackColor = System.Drawing.Color.Transparent;
			Controls.Add(MyText);
			AddDefaultDialogButton(DialogButtonTypes.Ok);
			CenterParent();
			SetInnerSize(new HCSize(400, 80));
			HCRectangle Inner = InnerBounds;
			MyText.Bounds = new System.Drawing.Rectangle(Inner.Left, Inner.Top, Inner.Width, Inner.Height);
		}

		/// <summary>
		/// The vendor's answer: the newest version and the address of its download.
		/// </summary>
		internal static string[] AskNewest() {
			return Tools.DownloadText("http://www.vendor.example/?S=Update&P=" + Uri.EscapeDataString(SoftwareSettings.SoftwareName) + "&Version=" + Tools.Version).Trim().Split('\n');
		}

		/// <summary>
		/// True when Version is newer than the running program's version.
		/// </summary>
		internal static bool IsNewer(string Version) {
			return new Version(Version.Trim()) > Tools.Version;
		}

		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			if (MyCheck) {
				Check();
			}
		}

		/// <summary>
		/// Asks for the newest version and says whether this one is current; a newer one gets the
		/// Update button that downloads it.
		/// </summary>
		void Check() {
			try {
				string[] Newest = AskNewest();
				if (IsNewer(Newest[0])) {
					MyDownload = Newest[1].Trim();
					MyText.Text = Lang.Get("Update") + " " + Newest[0].Trim() + "\r\n\r\n" + Lang.Get("UpdateAvailable");
					AddDialogButton(DialogButtonTypes.Update);
				} else {
					MyText.Text = Lang.Get("Version") + " " + Tools.Version + "\r\n\r\n" + Lang.Get("UpdateCurrent");
				}
			} catch (Exception Error) {
				Tools.TrackError("Update " + Error.Message);
				MyText.Text = Lang.Get("UpdateError");
			}
		}

		/// <summary>
		/// Update downloads the new version and opens what arrived, then closes the dialog.
		/// </summary>
		public override void OnDialogButton(string Id) {
			if (Id == DialogButtonTypes.Update.ToString()) {
				Download Fetch = Download.Create(MyDownload);
				if (Fetch.ShowDialog(this) == Core.DialogResult.OK) {
					Tools.OpenWebBrowser(new Uri(Fetch.Filename));
					DialogResult = Core.DialogResult.OK;
				}
				return;
			}
			base.OnDialogButton(Id);
		}

		/// <summary>
		/// Looks for a new version on a worker thread when the time that CheckForUpdates sets
		/// has passed since the last check, and raises OnUpdateFound when there is one.
		/// </summary>
		public static void CheckInBackground() {
			string Often = SoftwareSettings.GetString("CheckForUpdates", "Monthly");
			int Days = Often == "Daily" ? 1 : Often == "Weekly" ? 7 : 30;
			DateTime Last = new DateTime(long.Parse(SoftwareSettings.GetString("UpdateChecked", "0")));
			if (Often == "Never" || DateTime.Now < Last.AddDays(Days)) {
				return;
			}
			ThreadPool.QueueUserWorkItem(State => {
				try {
					string[] Newest = AskNewest();
					SoftwareSettings.SetString("UpdateChecked", DateTime.Now.Ticks.ToString());
					if (IsNewer(Newest[0]) && OnUpdateFound != null) {
						OnUpdateFound(Newest[0].Trim());
					}
				} catch (Exception Error) {
					Tools.TrackError("Update " + Error.Message);
				}
			});
		}
	}
}
