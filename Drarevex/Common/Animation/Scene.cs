/*
 * One scene of a movie or nested timeline: its layers of sprites (drawn bottom to top), its frame
 * scripts and the stage guides set on it. Scenes play one after another.
 */
using System;

namespace Drarevex.Common.Animation {

	public class Scene {
		public string Name { get; set; }
		/// <summary>
		/// Whether the scene is chosen in the scene list.
		/// </summary>
		public bool Chosen { get; set; }
		/// <summary>
		/// The movie or timeline that holds the scene.
		/// </summary>
		public ISceneHolder Parent { get; set; }
		/// <summary>
		/// The scripts that run when playback reaches their frame.
		/// </summary>
		public FrameScripts Scripts { get; set; }

		public Layer this[int Index] {
			get { throw new NotImplementedException(); }
		}

		public int LayerCount {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The time of the last key frame or script of the scene: its length.
		/// </summary>
		public int LastTime {
			get { throw new NotImplementedException(); }
		}

		public int GuideCount {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Whether a sprite of the scene shows a form input (text, select, checkbox ...).
		/// </summary>
		public bool HasInputValues() {
			throw new NotImplementedException();
		}

		public Layer AddLayer() {
			throw new NotImplementedException();
		}

		public void AddLayer(int Index, Layer NewLayer) {
			throw new NotImplementedException();
		}

		public void RemoveLayer(Layer OldLayer) {
			throw new NotImplementedException();
		}

		public void AddGuide(bool Vertical, double Value) {
			throw new NotImplementedException();
		}

		public Guide GetGuide(int Index) {
			throw new NotImplementedException();
		}

		public void RemoveGuide(Guide OldGuide) {
			throw new NotImplementedException();
		}

		public void ClearGuides() {
			throw new NotImplementedException();
		}
	}
}
