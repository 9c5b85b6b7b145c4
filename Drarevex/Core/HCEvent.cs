/*
 * What OnRender gets: the graphics to draw on and the area that needs drawing.
 */
namespace Drarevex.Core {
	public class HCEvent {
		public HCGraphics Graphics { get; set; }

		/// <summary>
		/// The part of the control to repaint, in the control's coordinates.
		/// </summary>
		public HCRectangle Clip { get; set; }
	}
}
