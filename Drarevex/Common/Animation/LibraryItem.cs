/*
 * The common ground of the library items written here (images, sounds, texts, buttons, inputs,
 * shapes, web items and linked files): the folder they are filed in, what every library item
 * tells its users through ILibraryItem, its icon, name and preview in the library and timeline
 * rows (IEditableObject), and Draw, with which the stage renderer has it paint itself.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using System;
using System.IO;
using System.Reflection;

namespace Drarevex.Common.Animation {

	public abstract class LibraryItem : ILibraryItem, IEditableObject {
		public string Folder { get; set; }

		public virtual LibraryItemTypes Type {
			get { return LibraryItemTypes.Unknown; }
		}

		public virtual object Value {
			get { return null; }
		}

		public virtual HCSize DefaultSize {
			get { return new HCSize(100, 100); }
		}

		/// <summary>
		/// 0: turns to any angle; 90: in steps of a quarter turn; 360: never turns.
		/// </summary>
		public virtual int RotateDivision {
			get { return 0; }
		}

		/// <summary>
		/// Whether the item can be placed as a sprite of the movie.
		/// </summary>
		public virtual bool AllowInMovie {
			get { return true; }
		}

		/// <summary>
		/// Whether the item can be placed in a nested timeline.
		/// </summary>
		public virtual bool AllowInTimeline {
			get { return AllowInMovie; }
		}

		/// <summary>
		/// Whether the item has an editor of its own (image, drawing, timeline, sound, image list).
		/// </summary>
		public virtual bool AllowEdit {
			get { return false; }
		}

		public virtual bool AllowRename {
			get { return true; }
		}

		/// <summary>
		/// Whether the item can be read again from the file it came from.
		/// </summary>
		public virtual bool AllowReload {
			get { return false; }
		}

		/// <summary>
		/// Whether the item can be saved as a file of its own.
		/// </summary>
		public virtual bool AllowSave {
			get { return false; }
		}

		public virtual bool AllowConvertToImage {
			get { return false; }
		}

		/// <summary>
		/// Whether the item can be shown mirrored (a negative zoom).
		/// </summary>
		public virtual bool AllowFlip {
			get { return true; }
		}

		/// <summary>
		/// Whether the item shows images of the library by their names, so its preview needs the library.
		/// </summary>
		public virtual bool ContainsImages {
			get { return false; }
		}

		/// <summary>
		/// Whether the exported element draws a border around its box.
		/// </summary>
		public virtual bool HasOuterBorder {
			get { return false; }
		}

		/// <summary>
		/// Whether the exported element holds text that can be written upright when turned.
		/// </summary>
		public virtual bool HasVerticalText {
			get { return false; }
		}

		/// <summary>
		/// Whether the exported element is a frame showing another page.
		/// </summary>
		public virtual bool HasWebPage {
			get { return false; }
		}

		/// <summary>
		/// Whether the item only shows on the stage while the movie is edited (hot spots, hidden
		/// fields, sounds): a renderer drawing the movie as it plays leaves it out.
		/// </summary>
		internal virtual bool EditOnly {
			get { return false; }
		}

		/// <summary>
		/// The kind of item as the toolbar names it ("Text", "ToggleButton", "Box" ...).
		/// </summary>
		internal virtual string Kind {
			get { return GetType().Name; }
		}

		/// <summary>
		/// A copy of the item with copies of the values it holds (font, scripts, lists, pictures,
		/// data), so a change to the copy leaves the item as it is.
		/// </summary>
		public virtual ILibraryItem Duplicate() {
			LibraryItem Copy = (LibraryItem)MemberwiseClone();
			foreach (PropertyInfo Property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
				if (Property.CanRead && Property.CanWrite && Property.GetIndexParameters().Length == 0 && !Property.PropertyType.IsValueType && Property.PropertyType != typeof(string))
					Property.SetValue(Copy, CopyValue(Property.GetValue(this, null)), null);
			}
			return Copy;
		}

		/// <summary>
		/// A copy of a value an item holds; values that cannot change (and unknown kinds) as they are.
		/// </summary>
		static object CopyValue(object Value) {
			if (Value is WebFont)
				return ((WebFont)Value).Copy();
			if (Value is Script)
				return new Script { Value = ((Script)Value).Value };
			if (Value is CSS)
				return new CSS { Value = ((CSS)Value).Value };
			if (Value is HTMLSource)
				return new HTMLSource { Value = ((HTMLSource)Value).Value };
			if (Value is XMLSource)
				return new XMLSource { Value = ((XMLSource)Value).Value };
			if (Value is ImageList) {
				ImageList Copy = new ImageList();
				foreach (ImageListItem Item in ((ImageList)Value).Value)
					Copy.Value.Add(new ImageListItem(Item.Name));
				return Copy;
			}
			if (Value is OptionList) {
				OptionList Copy = new OptionList();
				foreach (OptionListItem Item in ((OptionList)Value).Value)
					Copy.Value.Add(new OptionListItem(Item.OptionText, Item.OptionId) { OptionSelected = Item.OptionSelected });
				return Copy;
			}
			if (Value is HCImage) {
				HCImage Source = (HCImage)Value;
				HCImage Copy = new HCImage(Source.Width, Source.Height);
				HCGraphics Graphics = HCGraphics.FromImage(Copy);
				Graphics.Rough();
				Graphics.DrawImageWithClip(Source, new HCRectangle(0, 0, Source.Width, Source.Height), new HCRectangle(0, 0, Source.Width, Source.Height));
				Graphics.Dispose();
				return Copy;
			}
			if (Value is byte[])
				return ((byte[])Value).Clone();
			if (Value is MemoryStream)
				return new MemoryStream(((MemoryStream)Value).ToArray());
			if (Value is Percent)
				return new Percent(((Percent)Value).Value);
			if (Value is Degrees)
				return new Degrees(((Degrees)Value).Value);
			if (Value is Easing)
				return new Easing(((Easing)Value).Value);
			return Value;
		}

		#region Stage

		/// <summary>
		/// Paints the item unturned and fully opaque over Bounds (the sprite's box in stage
		/// pixels) as it stands at Time (in twelfths of a second) of Holder's scene. Sizes the item
		/// gives in movie pixels (fonts, borders, padding) are scaled by the holder's zoom.
		/// </summary>
		internal virtual void Draw(HCGraphics Graphics, HCRectangle Bounds, ISceneHolder Holder, double Time) {
			Draw(Graphics, Bounds, Holder == null ? null : Holder.Library, Time, Holder == null ? 1 : Holder.Zoom / 100.0);
		}

		/// <summary>
		/// Draw with the library the item finds its images in (or null) and the number of stage
		/// pixels a movie pixel takes; the item kinds paint themselves here.
		/// </summary>
		internal virtual void Draw(HCGraphics Graphics, HCRectangle Bounds, Library Items, double Time, double Scale) {
		}

		/// <summary>
		/// The item's name in the library, or its kind when it has none there.
		/// </summary>
		internal string NameIn(Library Items) {
			string Name = Items == null ? null : Items.GetName(this);
			return Name ?? Lang.Get(Kind);
		}

		#endregion

		#region IEditableObject

		public virtual string GetEditorImage() {
			return Kind;
		}

		public virtual LangText GetEditorName() {
			return new LangText("~" + Kind);
		}

		public virtual double GetEditorImageRatio() {
			return 1;
		}

		/// <summary>
		/// Paints a small picture of the item at the left of Box (as wide as the row is high, times
		/// the ratio) and its name, with the script id in brackets, beside it.
		/// </summary>
		public virtual void RenderPreview(HCGraphics Canvas, HCRectangle Box, string Name, string ScriptId, HCBrush TextBrush, object State) {
			int PreviewWidth = (int)Math.Round((Box.Height + 2) * GetEditorImageRatio());
			if (AllowInMovie && !EditOnly) {
				HCRectangle Area = new HCRectangle(Box.X + 2, Box.Y + 2, PreviewWidth - 4, Box.Height - 4);
				Canvas.SaveState();
				Canvas.ClipRectangle(Area, GraphicsClipTypes.Intersect);
				DrawPreview(Canvas, Area, State as Library);
				Canvas.RestoreState();
			}
			string Shown = string.IsNullOrEmpty(ScriptId) ? Name : Name + " (" + ScriptId + ")";
			Art.DrawTextInCenterLeft(Canvas, Shown, Art.TextHeight, TextBrush, new HCRectangle(Box.X + PreviewWidth + Art.Gap, Box.Y, Math.Max(0, Box.Width - PreviewWidth - Art.Gap), Box.Height));
		}

		/// <summary>
		/// The item drawn as large as fits in Area, keeping the shape of its default size.
		/// </summary>
		internal virtual void DrawPreview(HCGraphics Canvas, HCRectangle Area, Library Items) {
			HCSize Size = DefaultSize;
			double Scale = Math.Min((double)Area.Width / Math.Max(1, Size.Width), (double)Area.Height / Math.Max(1, Size.Height));
			int W = Math.Max(1, (int)Math.Round(Size.Width * Scale));
			int H = Math.Max(1, (int)Math.Round(Size.Height * Scale));
			Draw(Canvas, new HCRectangle(Area.X + (Area.Width - W) / 2, Area.Y + (Area.Height - H) / 2, W, H), Items, 0, Scale);
		}

		/// <summary>
		/// The start of a text in its font and colour, as high as Area, for the previews of text items.
		/// </summary>
		internal static void DrawTextPreview(HCGraphics Canvas, HCRectangle Area, string Content, WebFont Font, HCColor Color) {
			WebFont Shown = Font.Copy();
			Shown.Align = HAligns.Left;
			Shown.VerticalAlign = VAligns.Center;
			ItemPainter.DrawText(Canvas, Content, Shown, Color, Area, Area.Height * 0.8 / Math.Max(1, Font.FontSize), false);
		}

		#endregion
	}
}
