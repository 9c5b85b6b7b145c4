/*
 * A frame that can be selected in the timeline and edited on the stage and in the property panel:
 * a key frame of a sprite or a frame script of a scene.
 */
namespace Drarevex.Common.Animation {

	public interface ITimelineFrame {
		int Time { get; set; }
		/// <summary>
		/// The sprite the frame belongs to.
		/// </summary>
		Sprite Parent { get; }
		bool IsScript { get; }
		bool Hidden { get; }
		bool Locked { get; }
		bool Visible { get; set; }
		bool Transition { get; set; }
		double X { get; set; }
		double Y { get; set; }
		double ZoomX { get; set; }
		double ZoomY { get; set; }
		double Angle { get; set; }
		/// <summary>
		/// The angle the frame is drawn at, the sprite's turns included.
		/// </summary>
		double ActualAngle { get; }
		double CAngle { get; set; }
		double CRadius { get; set; }
		double Opacity { get; set; }
		/// <summary>
		/// The frame's centre and size on the stage.
		/// </summary>
		CenterBound CenterBounds { get; set; }
	}
}
