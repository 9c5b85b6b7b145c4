/*
 * The program's web parts: the update check, the start page's news, the demos and the clip art (behind
 * the licence check, set to paid here by reflection) answer from the stand-in web server
 * stubs/vendor.py, started on a free port for these tests, with the program's Address settings
 * pointed at it; it is stopped after them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Application = System.Windows.Forms.Application;
using Label = System.Windows.Forms.Label;
using DalraNia.Controls;
using DalraNia.Forms;
using Drarevex.Common.Forms;
using Drarevex.Core;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Animator.Tests {
	/// <summary>
	/// The stand-in server, running while the tests of WebTests run.
	/// </summary>
	public class VendorStub : IDisposable {
		static readonly string[] Hosts = { "www.vendor.example", "openclipart.org", "ajax.googleapis.com", "encrypted-tbn0.gstatic.com" };
		Process MyServer;

		public VendorStub() {
			TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
			Free.Start();
			int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
			Free.Stop();
			string Folder = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(Folder, "stubs", "vendor.py")))
				Folder = Path.GetDirectoryName(Folder.TrimEnd(Path.DirectorySeparatorChar));
			MyServer = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Folder, "stubs", "vendor.py") + "\" " + Port) { UseShellExecute = false });
			DateTime Give = DateTime.Now.AddSeconds(10);
			while (DateTime.Now < Give) {
				try {
					new TcpClient("127.0.0.1", Port).Close();
					break;
				} catch (SocketException) {
					Thread.Sleep(100);
				}
			}
			// The program starts first: loading its settings would drop the addresses.
			_ = TheProgram.Form;
			foreach (string Host in Hosts)
				SoftwareSettings.SetString("Address " + Host, "http://127.0.0.1:" + Port);
		}

		public void Dispose() {
			foreach (string Host in Hosts)
				SoftwareSettings.SetString("Address " + Host, null);
			MyServer.Kill();
		}
	}

	[Collection("Program")]
	public class WebTests : IClassFixture<VendorStub> {
		/// <summary>
		/// Runs the command Id, which opens a modal dialog of type T, and calls Step with the
		/// dialog once it is shown; then closes it.
		/// </summary>
		static void WithDialog<T>(string Id, Action<T> Step) where T : HCForm {
			Timer Clock = new Timer { Interval = 100 };
			Clock.Tick += (Sender, Args) => {
				T Window = Application.OpenForms.OfType<T>().FirstOrDefault(Item => Item.Visible);
				if (Window == null)
					return;
				Clock.Stop();
				try {
					Step(Window);
				} finally {
					Window.OnDialogButton("Ok");
				}
			};
			Clock.Start();
			ToolBar.Run(Id);
		}

		/// <summary>
		/// Sets the licence state to paid while Job runs (tests alone may), then back to free.
		/// </summary>
		static void Paid(Action Job) {
			typeof(Keyboard).GetProperty("F5").SetValue(null, true);
			try {
				Job();
			} finally {
				Keyboard.F24();
			}
		}

		static void Click(Drarevex.Core.HCControl Button) {
			Button.OnMouseUp(new HCMouseEvent { X = 1, Y = 1 });
		}

		[Fact]
		public void UpdateCheckOffersTheStandInsNewerVersion() {
			string Said = null;
			bool Offered = false;
			WithDialog<Update>("Update", Window => {
				Said = TheProgram.Field<Label>(Window, "MyText").Text;
				Offered = Window.Controls.OfType<System.Windows.Forms.Button>().Any(Item => Item.Text == "Update");
			});
			Assert.StartsWith("Update 2.0.0", Said);
			Assert.True(Offered);
		}

		[Fact]
		public void OnlyAHigherVersionIsNewer() {
			Version Running = Tools.Version;
			Assert.True(Update.IsNewer((Running.Major + 1) + ".0"));
			Assert.False(Update.IsNewer(Running.ToString()));
			Assert.False(Update.IsNewer(Running.Major + "." + Running.Minor));
		}

		[Fact]
		public void NewsFeedGivesItemsWithTheirReferencesAndThumbnails() {
			StartTab Start = new StartTab();
			typeof(StartTab).GetMethod("TLoadBlog", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Start, null);
			List<StartBlog> News = TheProgram.Field<List<Drarevex.Core.HCControl>>(Start, "MyBlog").Cast<StartBlog>().ToList();
			Assert.Equal(6, News.Count);
			Assert.Equal("Bouncing ball demo", News[0].Title);
			Assert.Equal("http://www.vendor.example/Files/Bounce.hani", News[0].Reference);
			// A help reference for a version not newer than this one is kept without the version;
			// a version reference alone keeps none.
			Assert.Equal("help:HelpTutorial4Title", News[2].Reference);
			Assert.Null(News[4].Reference);
			// Four items fit at this height; the button under them pages on to the rest.
			Start.Bounds = new HCRectangle(0, 0, 1400, 700);
			Click(TheProgram.Field<List<NextListButton>>(Start, "MyNewsButtons").Single());
			Assert.Equal(new[] { false, false, false, false, true, true }, News.Select(Item => Item.Visible));

			// The thumbnail arrives in the background; the window's notices of it are handled meanwhile.
			DateTime Give = DateTime.Now.AddSeconds(10);
			while (ImageCache.GetImage(News[1].Image, CacheTypes.Download) == null && DateTime.Now < Give) {
				Application.DoEvents();
				Thread.Sleep(50);
			}
			Assert.Equal(120, ImageCache.GetImage(News[1].Image, CacheTypes.Download).Width);
		}

		[Fact]
		public void DemosTabListsTheDemoAndOpensIt() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("Demos");
			DemosTab Demos = TheProgram.Field<DemosTab>(TheProgram.Form, "MyDemosTab");
			Assert.Single(TheProgram.Field<List<System.Xml.XmlElement>>(Demos, "MyDemos"));
			Demos.OnMouseUp(new HCMouseEvent { X = 10, Y = 10 });
			Assert.Equal("Bounce.hani", Path.GetFileName(Tab.Movie.Filename));
			Assert.Equal(1, Tab.Movie.CurrentScene[0].Count);
		}

		[Fact]
		public void ClipArtFoundAsJsonIsInsertedIntoTheLibrary() {
			AnimatorTab Tab = TheProgram.Field<AnimatorTab>(TheProgram.Form, "MyAnimatorTab");
			LocalChange.Saved = true;
			ToolBar.Run("New");
			Paid(() => {
				ToolBar.Run("ClipArt");
				ClipArtTab ClipArt = TheProgram.Field<ClipArtTab>(TheProgram.Form, "MyClipArtTab");
				ClipArt.SiteChoice = "Google";
				ToolBar.Search("star");
				List<ClipArtButton> Found = ClipArt.Controls.OfType<ClipArtButton>().ToList();
				Assert.Equal(new[] { "Yellow star", "Blue star", "Red star" }, Found.Select(Item => Item.Title));
				// The thumbnail address of the search is the site's own thumbnail service.
				Assert.Equal("https://encrypted-tbn0.gstatic.com/images?q=tbn:star", Found[0].Image);
				Click(Found[1]);
			});
			Assert.True(Tab.Movie.Library.Contains("bluestar"));
		}

		[Fact]
		public void ClipArtFoundAsRssPagesThroughTheResults() {
			Paid(() => {
				ToolBar.Run("ClipArt");
				ClipArtTab ClipArt = TheProgram.Field<ClipArtTab>(TheProgram.Form, "MyClipArtTab");
				ClipArt.SiteChoice = "OpenClipArt.org";
				ToolBar.Search("drawing");
				Assert.Equal(8, ClipArt.Controls.OfType<ClipArtButton>().Count());
				Assert.Equal("http://openclipart.org/Files/sun.png", ClipArt.Controls.OfType<ClipArtButton>().First().Url);
				Click(ClipArt.Controls.OfType<NextListButton>().Single());
				Assert.Equal(new[] { "Green tree", "Blue ball" }, ClipArt.Controls.OfType<ClipArtButton>().Select(Item => Item.Title));
				// The last page has only the way back.
				Assert.Single(ClipArt.Controls.OfType<NextListButton>());
			});
		}
	}
}
