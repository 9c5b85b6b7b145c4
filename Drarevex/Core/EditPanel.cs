/*
 * A panel of an editor page: a title bar with a text, buttons, drop menus and a zoom label, and
 * a content control below it. OnSelect gives the id of a pressed button. A timeline panel also
 * shows a time ruler in its title bar; OnTime reports a time picked on it.
 */
using System;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;

namespace Drarevex.Core {
	public class EditPanel : HCControl {
		public event VString OnSelect;
		public event VObjectInt OnTime;

		public new LangText Text { get; set; }
		/// <summary>
		/// A second text shown after Text, with the icon SubIcon (for example the current scene).
		/// </summary>
		public LangText SubText { get; set; }
		public string SubIcon { get; set; }
		/// <summary>
		/// The width in pixels of one frame on the time ruler.
		/// </summary>
		public int FrameZoom { get; set; }

		/// <summary>
		/// The content control, filling the panel under the title bar.
		/// </summary>
		public HCControl Control {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		/// <summary>
		/// A control shown at the top of the content area, above Control.
		/// </summary>
		public HCControl TitleControl {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public void AddButton(string Id, string Help, string Icon) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds a button that shows its Text beside the icon.
		/// </summary>
		public void AddButton(string Id, string Text, string Help, string Icon) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds a button that repeats OnSelect while it is held down.
		/// </summary>
		public void AddRepeatButton(string Id, string Help, string Icon) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds a text button that opens Menu.
		/// </summary>
		public void AddDropMenu(string Id, string Help, PopupMenu Menu) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds an icon button that opens Menu.
		/// </summary>
		public void AddMenu(string Id, string Help, string Icon, PopupMenu Menu) {
			throw new NotImplementedException();
		}

		public void AddSpacer() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds the zoom label and returns it; ShowFit adds the fit choices to its menu, ShowFrames the frame zoom choices.
		/// </summary>
		public PanelZoom AddZoom(bool ShowFit, bool ShowFrames) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows the time ruler scrolled by ScrollX pixels, with the time Time marked.
		/// </summary>
		public void ShowTimeline(int ScrollX, int Time) {
			throw new NotImplementedException();
		}
	}
}
