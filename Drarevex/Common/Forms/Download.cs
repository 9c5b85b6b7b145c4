/*
 * A dialog that downloads one file from an address, showing its progress. It closes with OK once
 * the file is saved, and Filename then holds where it was saved; a failed download or the Cancel
 * button closes it with Cancel. The file goes to the temporary folder under the name the address
 * ends with; the address is read through Tools.MapAddress.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Drarevex.Core;
using Drarevex.Core.Languages;

namespace Drarevex.Common.Forms {
	public class Download : HCForm {
		String MyAddress;
		WebClient MyClient = new WebClient();
		Label MyName = new Label();
		ProgressBar MyProgress = new ProgressBar();

		/// <summary>
		/// Builds the dialog for the file at Address; the download starts when it is shown.
		/// </summary>
		public static Download Create(String Address) {
			return new Download(Address);
		}

		Download(String Address) {
			MyAddress = Address;
			Filename = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(Address).LocalPath));
			Text = Lang.Get("Download");
			MyName.Text = Path.GetFileName(Filename);
			MyName.BackColor = System.Drawing.Color.Transparent;
			Controls.Add(MyName);
			Controls.Add(MyProgress);
			AddDialogButton(DialogButtonTypes.Cancel);
			CenterParent();
			SetInnerSize(new HCSize(400, 60));
			HCRectangle Inner = InnerBounds;
			MyName.Bounds = new System.Drawing.Rectangle(Inner.Left, Inner.Top, Inner.Width, 24);
			MyProgress.Bounds = new System.Drawing.Rectangle(Inner.Left, Inner.Top + 30, Inner.Width, 24);
			MyClient.DownloadProgressChanged += MyClient_DownloadProgressChanged;
			MyClient.DownloadFileCompleted += MyClient_DownloadFileCompleted;
		}

		/// <summary>
		/// The local path of the downloaded file.
		/// </summary>
		public String Filename { get; set; }

		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			MyClient.DownloadFileAsync(new Uri(Tools.MapAddress(MyAddress)), Filename);
		}

		void MyClient_DownloadProgressChanged(object Sender, DownloadProgressChangedEventArgs e) {
			MyProgress.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// Closes the dialog: OK when the file arrived whole, Cancel when the download failed or
		/// was cancelled.
		/// </summary>
		void MyClient_DownloadFileCompleted(object Sender, AsyncCompletedEventArgs e) {
			if (e.Error != null) {
				Tools.TrackError("Download " + MyAddress + " " + e.Error.Message);
			}
			DialogResult = e.Cancelled || e.Error != null ? Core.DialogResult.Cancel : Core.DialogResult.OK;
			MyClient.Dispose();
		}

		public override void OnDialogButton(string Id) {
			MyClient.CancelAsync();
		}
	}
}
