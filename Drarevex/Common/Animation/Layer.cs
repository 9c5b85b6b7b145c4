/*
 * One layer of a scene: an ordered row of sprites (index 0 is in front), that can be hidden,
 * locked and opened in the timeline.
 */
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public class Layer {
		List<Sprite> Sprites = new List<Sprite>();

		public string Name { get; set; }
		public bool Hidden { get; set; }
		public bool Lock { get; set; }
		/// <summary>
		/// Whether the layer's sprites are shown as rows in the timeline.
		/// </summary>
		public bool Open { get; set; } = true;
		public Scene Parent { get; set; }

		public Sprite this[int Index] {
			get { return Sprites[Index]; }
		}

		public int Count {
			get { return Sprites.Count; }
		}

		/// <summary>
		/// Whether any sprite of the layer is shown (has a visible key frame) at some time.
		/// </summary>
		public bool HasVisibleSprites() {
			foreach (Sprite Item in Sprites)
				for (int i = 0; i < Item.Count; i++)
					if (Item[i].Visible)
						return true;
			return false;
		}

		/// <summary>
		/// Adds the sprite in front of the others.
		/// </summary>
		public void AddSprite(Sprite NewSprite) {
			AddSprite(0, NewSprite);
		}

		public void AddSprite(int Index, Sprite NewSprite) {
			NewSprite.ParentItem = this;
			Sprites.Insert(Index, NewSprite);
		}

		public void RemoveSprite(Sprite OldSprite) {
			Sprites.Remove(OldSprite);
		}

		/// <summary>
		/// A copy of the layer and its sprites, for the same scene (not yet added to it); Rename
		/// gives the copy a name no layer of the scene has.
		/// </summary>
		public Layer Duplicate(bool Rename) {
			Layer Copy = new Layer { Name = Name, Hidden = Hidden, Lock = Lock, Open = Open, Parent = Parent };
			if (Rename && Parent != null)
				Copy.Name = Parent.NewLayerName(Name);
			foreach (Sprite Item in Sprites)
				Copy.AddSprite(Copy.Count, Item.Duplicate(Copy, Rename));
			return Copy;
		}
	}
}
