/*
 * One layer of a scene: an ordered row of sprites, drawn in order, that can be hidden, locked and
 * opened in the timeline.
 */
using System;

namespace Drarevex.Common.Animation {

	public class Layer {
		public string Name { get; set; }
		public bool Hidden { get; set; }
		public bool Lock { get; set; }
		/// <summary>
		/// Whether the layer's sprites are shown as rows in the timeline.
		/// </summary>
		public bool Open { get; set; }
		public Scene Parent { get; set; }

		public Sprite this[int Index] {
			get { throw new NotImplementedException(); }
		}

		public int Count {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Whether any sprite of the layer is shown (not hidden) at some time.
		/// </summary>
		public bool HasVisibleSprites() {
			throw new NotImplementedException();
		}

		public void AddSprite(Sprite NewSprite) {
			throw new NotImplementedException();
		}

		public void AddSprite(int Index, Sprite NewSprite) {
			throw new NotImplementedException();
		}

		public void RemoveSprite(Sprite OldSprite) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// A copy of the layer and its sprites; Rename gives the copy a new name.
		/// </summary>
		public Layer Duplicate(bool Rename) {
			throw new NotImplementedException();
		}
	}
}
