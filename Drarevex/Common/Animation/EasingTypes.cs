/*
 * The easing curve a key frame uses to move towards the next key frame.
 */
namespace Drarevex.Common.Animation {

	public enum EasingTypes {
		None,
		BackEaseIn,
		BackEaseInOut,
		BackEaseOut,
		BounceEaseIn,
		BounceEaseInOut,
		BounceEaseOut,
		CircularEaseIn,
		CircularEaseInOut,
		CircularEaseOut,
		CubicEaseIn,
		CubicEaseInOut,
		CubicEaseOut,
		ElasticEaseIn,
		ElasticEaseInOut,
		ElasticEaseOut,
		ExponentialEaseIn,
		ExponentialEaseInOut,
		ExponentialEaseOut,
		Normal,
		QuadraticEaseIn,
		QuadraticEaseInOut,
		QuadraticEaseOut,
		QuarticEaseIn,
		QuarticEaseInOut,
		QuarticEaseOut,
		QuinticEaseIn,
		QuinticEaseInOut,
		QuinticEaseOut,
		SineEaseIn,
		SineEaseInOut,
		SineEaseOut
	}
}
