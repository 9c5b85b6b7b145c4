/*
 * Small shared helpers: text encoding for HTML, XML and attributes, colour and number formatting,
 * geometry for angles and lines, the focused control, environment checks (platform, version,
 * scroll bar sizes), usage tracking and the checks the licence code calls at activation and save.
 * Usage tracking (Track, TSTrack, TrackError, TrackAddConversion) is a plain stand-in: it sends
 * and stores nothing; the events only go to the debugger's output, and nothing leaves the program.
 * Addresses given to DownloadText and OpenWebBrowser go through the setting "Address " + host,
 * whose default is the address's own scheme and host, so a run can point them at a stand-in.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Drarevex.Core {
	public static class Tools {
		/// <summary>
		/// Raised when the focused control changes.
		/// </summary>
		public static event VEmpty OnFocusChanged;

		static HCControl MyActiveControl;
		/// <summary>
		/// The control that has the keyboard focus, or null. Setting another control raises
		/// OnFocusChanged.
		/// </summary>
		public static HCControl ActiveControl {
			get { return MyActiveControl; }
			set {
				if (MyActiveControl != value) {
					MyActiveControl = value;
					if (OnFocusChanged != null) {
						OnFocusChanged();
					}
				}
			}
		}

		static Assembly Program {
			get { return Assembly.GetEntryAssembly() ?? typeof(Tools).Assembly; }
		}

		/// <summary>
		/// The version of the program's assembly.
		/// </summary>
		public static Version Version {
			get { return Program.GetName().Version; }
		}
		/// <summary>
		/// Short code of the running platform, put before every tracked event name: W (Windows),
		/// M (Mac) or L (Linux and other systems).
		/// </summary>
		public static string PlatformCode {
			get {
				if (IsRunningOnMac) {
					return "M";
				}
				if (Environment.OSVersion.Platform == PlatformID.Unix) {
					return "L";
				}
				return "W";
			}
		}
		/// <summary>
		/// True when the program's informational version names a beta, as 2.1.0-beta does.
		/// </summary>
		public static bool IsBeta {
			get {
				AssemblyInformationalVersionAttribute Info = (AssemblyInformationalVersionAttribute)Attribute.GetCustomAttribute(Program, typeof(AssemblyInformationalVersionAttribute));
				return Info != null && Info.InformationalVersion.IndexOf("beta", StringComparison.OrdinalIgnoreCase) >= 0;
			}
		}
		/// <summary>
		/// True on a developer's machine: while a debugger is attached.
		/// </summary>
		public static bool IsDebugPC {
			get { return Debugger.IsAttached; }
		}
		public static bool IsRunningOnMac {
			get {
				return Environment.OSVersion.Platform == PlatformID.MacOSX
					|| (Environment.OSVersion.Platform == PlatformID.Unix && Directory.Exists("/System/Library/CoreServices"));
			}
		}
		/// <summary>
		/// True from major version 5 of the program on.
		/// </summary>
		public static bool IsVersion5 {
			get { return Version.Major >= 5; }
		}
		/// <summary>
		/// True when the system has a video player the program can host (Windows Media Player).
		/// </summary>
		public static bool HasVideoPlayer {
			get {
				return Environment.OSVersion.Platform == PlatformID.Win32NT
					&& File.Exists(Path.Combine(Environment.SystemDirectory, "wmp.dll"));
			}
		}
		/// <summary>
		/// True when exported numbers are written with decimals rather than rounded: the setting
		/// UseFloat, off by default.
		/// </summary>
		public static bool UseFloat {
			get { return SoftwareSettings.GetBoolean("UseFloat", false); }
		}
		/// <summary>
		/// True while the program runs under its own namespace; the main form hides itself otherwise.
		/// </summary>
		public static bool Namespace {
			get { return typeof(Tools).Namespace == "Drarevex.Core"; }
		}
		public static int HScrollHeight {
			get { return System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight; }
		}
		public static int VScrollWidth {
			get { return System.Windows.Forms.SystemInformation.VerticalScrollBarWidth; }
		}

		/// <summary>
		/// The text for an HTML or XML attribute value: &amp;, &lt;, &gt;, quotes and line breaks
		/// as entities.
		/// </summary>
		public static string AttEncode(string Text) {
			return HtmlEncode(Text).Replace("'", "&#39;").Replace("\r", "&#13;").Replace("\n", "&#10;");
		}
		/// <summary>
		/// The text for HTML content: &amp;, &lt;, &gt; and double quotes as entities; no text
		/// (a movie's unset author ...) gives an empty one.
		/// </summary>
		public static string HtmlEncode(string Text) {
			return (Text ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
		}
		public static string XmlEncode(string Text) {
			return HtmlEncode(Text).Replace("'", "&apos;");
		}
		public static string StringToLower(string Text) {
			return Text.ToLowerInvariant();
		}
		/// <summary>
		/// The colour as CSS text, with its alpha when it is not opaque.
		/// </summary>
		public static string FromColor(HCColor Color) {
			if (Color.A == 255) {
				return FromSolidColor(Color);
			}
			return "rgba(" + Color.R + "," + Color.G + "," + Color.B + "," + Math.Round(Color.A / 255.0, 3).ToString(CultureInfo.InvariantCulture) + ")";
		}
		/// <summary>
		/// The colour as #RRGGBB, ignoring alpha.
		/// </summary>
		public static string FromSolidColor(HCColor Color) {
			return "#" + Color.R.ToString("X2") + Color.G.ToString("X2") + Color.B.ToString("X2");
		}
		/// <summary>
		/// The nearest whole number, halves away from zero.
		/// </summary>
		public static int RoundDouble(double Value) {
			return (int)Math.Round(Value, MidpointRounding.AwayFromZero);
		}
		/// <summary>
		/// The value as text, without decimals when it is whole.
		/// </summary>
		public static string ToDoubleOrInt(double Value) {
			return Value.ToString(CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// The value as text with two decimals.
		/// </summary>
		public static string ToMoney(double Value) {
			return Value.ToString("0.00", CultureInfo.InvariantCulture);
		}
		public static int ToInt(string Text) {
			return int.Parse(Text, CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// A sorted copy of the values, ignoring case.
		/// </summary>
		public static string[] Sort(string[] Values) {
			string[] Sorted = (string[])Values.Clone();
			Array.Sort(Sorted, StringComparer.OrdinalIgnoreCase);
			return Sorted;
		}
		/// <summary>
		/// The angle in degrees of the line from (X1, Y1) to (X2, Y2), clockwise from the x axis
		/// (y grows downwards), from -180 to 180.
		/// </summary>
		public static double GetAngle(double X1, double Y1, double X2, double Y2) {
			return Math.Atan2(Y2 - Y1, X2 - X1) * 180 / Math.PI;
		}
		/// <summary>
		/// The resize cursor that best matches the angle in degrees.
		/// </summary>
		public static System.Windows.Forms.Cursor GetAngleCursor(double Angle) {
			double A = ((Angle % 180) + 180) % 180;
			if (A < 22.5 || A >= 157.5) {
				return System.Windows.Forms.Cursors.SizeWE;
			} else if (A < 67.5) {
				return System.Windows.Forms.Cursors.SizeNWSE;
			} else if (A < 112.5) {
				return System.Windows.Forms.Cursors.SizeNS;
			}
			return System.Windows.Forms.Cursors.SizeNESW;
		}
		/// <summary>
		/// The signed distance of the point (X, Y) from the line A to B: positive on the right of
		/// the direction A to B (y down), negative on the left. When A and B are one point, the
		/// distance to it.
		/// </summary>
		public static double GetDistToLine(double X, double Y, HCPointD A, HCPointD B) {
			double DX = B.X - A.X;
			double DY = B.Y - A.Y;
			double Length = Math.Sqrt(DX * DX + DY * DY);
			if (Length == 0) {
				return Math.Sqrt((X - A.X) * (X - A.X) + (Y - A.Y) * (Y - A.Y));
			}
			return (DX * (Y - A.Y) - DY * (X - A.X)) / Length;
		}
		/// <summary>
		/// The address with its scheme and host replaced by the setting "Address " + host, when
		/// that is set.
		/// </summary>
		internal static string MapAddress(string Url) {
			Uri Address = new Uri(Url);
			string Root = Address.GetLeftPart(UriPartial.Authority);
			return SoftwareSettings.GetString("Address " + Address.Host, Root) + Url.Substring(Root.Length);
		}
		/// <summary>
		/// The text at the web address, read as UTF-8.
		/// </summary>
		public static string DownloadText(string Url) {
			using (WebClient Client = new WebClient()) {
				Client.Encoding = Encoding.UTF8;
				return Client.DownloadString(MapAddress(Url));
			}
		}
		/// <summary>
		/// Opens the address with the system's opener, xdg-open. Where that can't be started or
		/// finds nothing to open the address with, the address is shown in a message instead.
		/// </summary>
		public static void OpenWebBrowser(Uri Address) {
			string Url = MapAddress(Address.AbsoluteUri);
			SynchronizationContext Context = SynchronizationContext.Current;
			Process Opener = new Process();
			Opener.StartInfo = new ProcessStartInfo("xdg-open", Url) { UseShellExecute = false };
			Opener.EnableRaisingEvents = true;
			Opener.Exited += (Sender, E) => {
				if (Opener.ExitCode != 0)
					Context.Post(State => ShowAddress(Url), null);
			};
			try {
				Opener.Start();
			} catch (System.ComponentModel.Win32Exception) {
				ShowAddress(Url);
			}
		}
		static void ShowAddress(string Url) {
			MessageForm.Show(Url, Languages.Lang.Get("Link"));
		}
		/// <summary>
		/// Writes a line to the console, for following the program at work.
		/// </summary>
		public static void WriteLine(string Text) {
			Console.WriteLine(Text);
		}
		/// <summary>
		/// Stand-in for usage tracking: the event goes to the debugger's output only.
		/// </summary>
		public static void Track(string Name) {
			Debug.WriteLine("Track " + Name);
		}
		/// <summary>
		/// Tracks on a worker thread, for use while the program closes.
		/// </summary>
		public static void TSTrack(string Name) {
			ThreadPool.QueueUserWorkItem(State => Track(Name));
		}
		/// <summary>
		/// Stand-in for error tracking: the text goes to the debugger's output only.
		/// </summary>
		public static void TrackError(string Text) {
			Debug.WriteLine("TrackError " + Text);
		}
		/// <summary>
		/// The state for conversion tracking: Name followed by the licence state (F11).
		/// </summary>
		public static string GetConversionState(string Name) {
			return Name + F11();
		}
		/// <summary>
		/// Stand-in for conversion tracking: the state goes to the debugger's output only.
		/// </summary>
		public static void TrackAddConversion(string State) {
			Debug.WriteLine("TrackAddConversion " + State);
		}
		/// <summary>
		/// Encodes a stored password (Base64 of its UTF-8 bytes, so the settings file does not
		/// show it as it is).
		/// </summary>
		public static string F101(string Text) {
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(Text));
		}
		/// <summary>
		/// Decodes a password stored by F101; no stored password gives an empty one.
		/// </summary>
		public static string F102(string Text) {
			if (Text == null) {
				return "";
			}
			return Encoding.UTF8.GetString(Convert.FromBase64String(Text));
		}
		/// <summary>
		/// The licence state as a word for reports: Free, Trial or Bought.
		/// </summary>
		public static string F11() {
			if (!Keyboard.F5) {
				return "Free";
			}
			return Keyboard.F6 ? "Bought" : "Trial";
		}
		/// <summary>
		/// The check made when Form is activated: a licence without a twelve-character key is
		/// cleared, and the form's title shows the state again.
		/// </summary>
		public static void F24(HCForm Form) {
			if (Keyboard.F5 && (Keyboard.F7 == null || Keyboard.F7.Length != 12)) {
				Keyboard.F24();
				Form.UpdateTitle();
			}
		}
		/// <summary>
		/// True when a licence is on whose time has run out.
		/// </summary>
		public static bool FindNextDate() {
			return Keyboard.F5 && Keyboard.F15() < 0;
		}
		/// <summary>
		/// Puts the licence state back to none, after FindNextDate found it run out.
		/// </summary>
		public static void FindPrevious() {
			Keyboard.F24();
		}
	}
}
