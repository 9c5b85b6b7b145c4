/*
 * Small shared helpers: text encoding for HTML, XML and attributes, colour and number formatting,
 * geometry for angles and lines, the focused control, environment checks (platform, version,
 * scroll bar sizes), usage tracking and the checks the licence code calls at activation and save.
 */
using System;

namespace Drarevex.Core {
	public static class Tools {
		/// <summary>
		/// Raised when the focused control changes.
		/// </summary>
		public static event VEmpty OnFocusChanged;

		/// <summary>
		/// The control that has the keyboard focus, or null.
		/// </summary>
		public static HCControl ActiveControl { get; set; }

		public static Version Version {
			get { throw new NotImplementedException(); }
		}
		/// <summary>
		/// Short code of the running platform, put before every tracked event name.
		/// </summary>
		public static string PlatformCode {
			get { throw new NotImplementedException(); }
		}
		public static bool IsBeta {
			get { throw new NotImplementedException(); }
		}
		public static bool IsDebugPC {
			get { throw new NotImplementedException(); }
		}
		public static bool IsRunningOnMac {
			get { throw new NotImplementedException(); }
		}
		public static bool IsVersion5 {
			get { throw new NotImplementedException(); }
		}
		public static bool HasVideoPlayer {
			get { throw new NotImplementedException(); }
		}
		/// <summary>
		/// True when exported numbers are written with decimals rather than rounded.
		/// </summary>
		public static bool UseFloat {
			get { throw new NotImplementedException(); }
		}
		/// <summary>
		/// True while the program runs under its own namespace; the main form hides itself otherwise.
		/// </summary>
		public static bool Namespace {
			get { throw new NotImplementedException(); }
		}
		public static int HScrollHeight {
			get { throw new NotImplementedException(); }
		}
		public static int VScrollWidth {
			get { throw new NotImplementedException(); }
		}

		public static string AttEncode(string Text) {
			throw new NotImplementedException();
		}
		public static string HtmlEncode(string Text) {
			throw new NotImplementedException();
		}
		public static string XmlEncode(string Text) {
			throw new NotImplementedException();
		}
		public static string StringToLower(string Text) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The colour as CSS text, with its alpha when it is not opaque.
		/// </summary>
		public static string FromColor(HCColor Color) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The colour as #RRGGBB, ignoring alpha.
		/// </summary>
		public static string FromSolidColor(HCColor Color) {
			throw new NotImplementedException();
		}
		public static int RoundDouble(double Value) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The value as text, without decimals when it is whole.
		/// </summary>
		public static string ToDoubleOrInt(double Value) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The value as text with two decimals.
		/// </summary>
		public static string ToMoney(double Value) {
			throw new NotImplementedException();
		}
		public static int ToInt(string Text) {
			throw new NotImplementedException();
		}
		public static string[] Sort(string[] Values) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The angle in degrees of the line from (X1, Y1) to (X2, Y2).
		/// </summary>
		public static double GetAngle(double X1, double Y1, double X2, double Y2) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The resize cursor that best matches the angle in degrees.
		/// </summary>
		public static System.Windows.Forms.Cursor GetAngleCursor(double Angle) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// The signed distance of the point (X, Y) from the line A to B.
		/// </summary>
		public static double GetDistToLine(double X, double Y, HCPointD A, HCPointD B) {
			throw new NotImplementedException();
		}
		public static string DownloadText(string Url) {
			throw new NotImplementedException();
		}
		public static void OpenWebBrowser(Uri Address) {
			throw new NotImplementedException();
		}
		public static void WriteLine(string Text) {
			throw new NotImplementedException();
		}
		public static void Track(string Name) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Tracks on a worker thread, for use while the program closes.
		/// </summary>
		public static void TSTrack(string Name) {
			throw new NotImplementedException();
		}
		public static void TrackError(string Text) {
			throw new NotImplementedException();
		}
		public static string GetConversionState(string Name) {
			throw new NotImplementedException();
		}
		public static void TrackAddConversion(string State) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Encodes a stored password.
		/// </summary>
		public static string F101(string Text) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Decodes a password stored by F101.
		/// </summary>
		public static string F102(string Text) {
			throw new NotImplementedException();
		}
		public static string F11() {
			throw new NotImplementedException();
		}
		public static void F24(HCForm Form) {
			throw new NotImplementedException();
		}
		public static bool FindNextDate() {
			throw new NotImplementedException();
		}
		public static void FindPrevious() {
			throw new NotImplementedException();
		}
	}
}
