/*
 * One scene of a movie or nested timeline: its layers of sprites (index 0 is the top layer, drawn
 * last), its frame scripts and the stage guides set on it. Scenes play one after another.
 */
using Drarevex.Common.CustomValues;
using System;
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public class Scene {
		List<Layer> Layers = new List<Layer>();
		List<Guide> Guides = new List<Guide>();

		public Scene() {
			Scripts = new FrameScripts();
		}

		[Editable(Help = "~SceneNameHelp")]
		public string Name { get; set; }
		/// <summary>
		/// Whether the scene is chosen in the scene list; the first chosen scene is the holder's current one.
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
			get { return Layers[Index]; }
		}

		public int LayerCount {
			get { return Layers.Count; }
		}

		/// <summary>
		/// The time of the last key frame or script of the scene: its length.
		/// </summary>
		public int LastTime {
			get {
				int Last = 0;
				foreach (Layer Item in Layers)
					for (int i = 0; i < Item.Count; i++)
						for (int j = 0; j < Item[i].Count; j++)
							Last = Math.Max(Last, Item[i][j].Time);
				for (int i = 0; i < Scripts.Count; i++)
					Last = Math.Max(Last, Scripts[i].Time);
				return Last;
			}
		}

		public int GuideCount {
			get { return Guides.Count; }
		}

		/// <summary>
		/// Whether a sprite of the scene shows a form input (text, select, checkbox ...).
		/// </summary>
		public bool HasInputValues() {
			foreach (Layer Item in Layers)
				for (int i = 0; i < Item.Count; i++) {
					ILibraryItem Input = Parent.Library[Item[i].ItemName];
					if (Input is InputText || Input is InputSelect || Input is InputCheckbox || Input is InputHidden)
						return true;
				}
			return false;
		}

		/// <summary>
		/// Adds an empty layer on top, named after the layers already there.
		/// </summary>
		public Layer AddLayer() {
			Layer NewLayer = new Layer();
			NewLayer.Name = NewLayerName("Layer");
			AddLayer(0, NewLayer);
			return NewLayer;
		}

		public void AddLayer(int Index, Layer NewLayer) {
			NewLayer.Parent = this;
			Layers.Insert(Index, NewLayer);
		}

		public void RemoveLayer(Layer OldLayer) {
			Layers.Remove(OldLayer);
		}

		public void AddGuide(bool Vertical, double Value) {
			Guides.Add(new Guide { Vertical = Vertical, Value = Value });
		}

		public Guide GetGuide(int Index) {
			return Guides[Index];
		}

		public void RemoveGuide(Guide OldGuide) {
			Guides.Remove(OldGuide);
		}

		public void ClearGuides() {
			Guides.Clear();
		}

		/// <summary>
		/// Base (less a number it ends with) followed by the lowest number from 1 that no layer of
		/// the scene has as its name: "Layer 3" may give "Layer 4".
		/// </summary>
		internal string NewLayerName(string Base) {
			Base = Base.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9').TrimEnd();
			for (int Number = 1; ; Number++) {
				string Name = Base + " " + Number;
				if (!Layers.Exists(Item => Item.Name == Name))
					return Name;
			}
		}

		/// <summary>
		/// A copy of the scene with copies of its layers, scripts and guides, for the same holder.
		/// </summary>
		internal Scene Duplicate() {
			Scene Copy = new Scene { Name = Name, Parent = Parent };
			foreach (Layer Item in Layers)
				Copy.AddLayer(Copy.LayerCount, Item.Duplicate(false));
			for (int i = 0; i < Scripts.Count; i++)
				Copy.Scripts.Add(Scripts[i].Duplicate(Copy));
			foreach (Guide Item in Guides)
				Copy.AddGuide(Item.Vertical, Item.Value);
			return Copy;
		}
	}
}
