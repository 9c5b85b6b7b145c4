/*
 * The timeline of a scene holder: a label column with a row for each layer (and its sprites and
 * scripts) and, to the right, the frames of each row on a time ruler. TimeLineLeft shifts the
 * time part when the timeline scrolls; the events report edits, drops and requests to scroll.
 */
using System;
using Drarevex.Common.Animation;
using Drarevex.Core;

namespace DalraNia.Controls {
	internal class TimeLineLabels : HCControl {
		public event VSprite OnEditSprite;
		public event VEmpty OnEditFrame;
		public event VObjectObject OnDropLibraryItem;
		/// <summary>
		/// A row should be scrolled into view.
		/// </summary>
		public event VControl OnShow;
		/// <summary>
		/// The current time should be scrolled into view.
		/// </summary>
		public event VEmpty OnScrollToTime;
		/// <summary>
		/// Asks to scroll the time part by the given number of pixels.
		/// </summary>
		public event VInt OnScroll;
		public event VEmpty OnScrollWidthChanged;
		/// <summary>
		/// The mouse is dragged with a button down; gives the position in this control.
		/// </summary>
		public event VObjectMouse MouseDrag;
		public new event VObject SizeChanged;

		public ISceneHolder Movie {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The width in pixels of one frame.
		/// </summary>
		public int Zoom {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The x offset of the time part (0 or negative).
		/// </summary>
		public int TimeLineLeft {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The full width in pixels of the time part.
		/// </summary>
		public int TimeLineWidth {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Sets Scroll so that Time is in view.
		/// </summary>
		public void ScrollToTime(ScrollPlus Scroll, int Time) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Lengthens the selected frame by one step, scrolling Scroll to keep it in view.
		/// </summary>
		public void IncreaseTime(ScrollPlus Scroll) {
			throw new NotImplementedException();
		}

		public void DecreaseTime(ScrollPlus Scroll) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Selects the row of Layer, and starts renaming it when Rename is true.
		/// </summary>
		public void SelectLayer(Layer Layer, bool Rename) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Runs the sprite menu command Id on the selected sprite (for example "Move Forward").
		/// </summary>
		public void MoveSprite(string Id) {
			throw new NotImplementedException();
		}

		public void DeleteFrame() {
			throw new NotImplementedException();
		}

		public void Duplicate() {
			throw new NotImplementedException();
		}
	}
}
