/*
 * Anything that holds scenes and a library and can be edited on the stage: the movie itself and
 * the nested timelines. The stage editor, the timeline rows, the exporters and the search work on
 * this interface so that they serve both.
 */
using Drarevex.Common.Controls;
using Drarevex.Core;
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public interface ISceneHolder {
		/// <summary>
		/// The scene at the given index.
		/// </summary>
		Scene this[int Index] { get; }
		int SceneCount { get; }
		Scene CurrentScene { get; }
		SceneList SceneList { get; set; }
		Library Library { get; }
		/// <summary>
		/// What this holder is (the movie, a timeline ...); labels and exporters switch on it.
		/// </summary>
		ISceneNames ChangeName { get; }
		string Filename { get; set; }
		int Width { get; }
		int Height { get; }
		HCColor BackColor { get; }
		string BackgroundImage { get; }
		int Zoom { get; set; }
		double ZoomX { get; set; }
		double ZoomY { get; set; }
		bool ShowGrid { get; }
		bool SnapToGrid { get; }
		int GridSize { get; }
		HCColor GridColor { get; }
		bool ShowGuide { get; }
		bool SnapToGuide { get; }
		bool LockGuide { get; }
		/// <summary>
		/// Whether the drawing editor shows this holder's stage behind the drawing.
		/// </summary>
		bool Trace { get; set; }

		/// <summary>
		/// Raised with the item and its name when an item is deleted from the library.
		/// </summary>
		event VObjectString OnDeleteItem;

		void Clear();
		void Reset();
		void Load(HCControl Parent, string Filename);
		void LoadLibrary(HCControl Parent, string Filename);
		string ToXml();
		/// <summary>
		/// Whether the library item is placed on any scene (or, when Deep, inside any timeline).
		/// </summary>
		bool InUse(ILibraryItem Item, bool Deep);
		void MoveToTime(int Time);
		void MoveToTime(int Time, Scene NewScene);
		/// <summary>
		/// Finds the sprite and the handle of it under the point (stage coordinates) of the current
		/// scene, or null.
		/// </summary>
		GrabDetails OnMouseMove(bool ShowHandles, ITimelineFrame Selected, Library Items, int X, int Y);
		/// <summary>
		/// Draws the current scene at Time into Bounds. Controls holds the live controls of the
		/// sprites that have them; Only, when set, is the one sprite drawn.
		/// </summary>
		void Render(HCGraphics Graphics, HCRectangle Bounds, double Time, Dictionary<Sprite, IControl> Controls, bool Grabbed, bool NoBackground, bool Editing, bool Smooth, Sprite Only);
	}
}
