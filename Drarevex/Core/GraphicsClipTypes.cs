/*
 * How HCGraphics.ClipRectangle and ClipPath combine a new shape with the current clip.
 * Render intersects the shape with the area being rendered.
 */
namespace Drarevex.Core {
	public enum GraphicsClipTypes {
		Replace,
		Intersect,
		Exclude,
		Render
	}
}
