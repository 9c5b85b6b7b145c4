/*
 * Hosts one control inside a clipped area with scroll bars, and scrolls it when the control is
 * larger than the area.
 */
using System;
using Drarevex.Core;

namespace Drarevex.Common.Controls {
	public class ScrollControl : HCControl {
		public ScrollControlBars Bars { get; set; }

		/// <summary>
		/// The hosted control; setting it replaces the previous one.
		/// </summary>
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

		/// <summary>
		/// Scrolls just enough to show Box, given in the hosted control's coordinates.
		/// </summary>
		public void ShowBox(HCRectangle Box) {
			throw new NotImplementedException();
		}
	}
}
