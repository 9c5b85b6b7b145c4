/*
 * Hosts an editor (stage or drawing) between rulers and scroll bars. The rulers show the pointer
 * position, the selected box and the guides; OnUserChanged reports a scroll made by the user.
 */
using System;
using Drarevex.Core;
using Drarevex.Common.Animation;

namespace Drarevex.Common.Controls {
	public class RulerControl : HCControl {
		public event VObject OnUserChanged;

		/// <summary>
		/// When true, a hosted control smaller than the view is centred in it.
		/// </summary>
		public bool AutoCenter { get; set; }

		public HCControl Control {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public int HorizontalValue {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public int VerticalValue {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public int HorizontalMax {
			get { throw new NotImplementedException(); }
		}

		public int VerticalMax {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The hosted control's x position at the centre of the view.
		/// </summary>
		public int HorizontalCenter {
			get { throw new NotImplementedException(); }
		}

		public int VerticalCenter {
			get { throw new NotImplementedException(); }
		}

		public void MoveGuide(Guide NewGuide) {
			throw new NotImplementedException();
		}

		public void MoveGuide(GuideDrag NewGuide) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows the pointer position X, Y on the rulers.
		/// </summary>
		public void MovePointer(int X, int Y) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Places the rulers' origin at the screen point X, Y with the scale Zoom percent.
		/// </summary>
		public void MoveScroll(int X, int Y, int Zoom) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Marks the selected box on the rulers; an empty box clears the mark.
		/// </summary>
		public void MoveSelected(HCRectangleD Box) {
			throw new NotImplementedException();
		}
	}
}
