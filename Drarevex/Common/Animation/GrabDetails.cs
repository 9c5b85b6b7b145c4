/*
 * What the mouse is over on the stage: the sprite, the stage point and which handle of the sprite.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class GrabDetails {
		public GrabDetails(Sprite Sprite, HCPoint Spot, GrabType Type) {
			this.Sprite = Sprite;
			this.Spot = Spot;
			this.Type = Type;
		}

		public Sprite Sprite { get; set; }
		public HCPoint Spot { get; set; }
		public GrabType Type { get; set; }
	}
}
