/*
 * The library of a movie: its items by name (images, sounds, texts, buttons, shapes, timelines,
 * linked script, CSS and XML files ...) and the folders they are filed in. The Add methods create
 * an item under a new unique name, report the name and return the item. Nested timelines share
 * the library of their movie.
 */
using Drarevex.Common.VectorDrawing;
using Drarevex.Core;
using System;
using System.Collections.Generic;

namespace Drarevex.Common.Animation {

	public class Library {
		/// <summary>
		/// The movie that owns the library.
		/// </summary>
		public Movie Movie { get; set; }

		/// <summary>
		/// The items by name.
		/// </summary>
		public Dictionary<string, ILibraryItem> Items { get; set; }

		/// <summary>
		/// Raised with the old and the new name when an item is renamed.
		/// </summary>
		public event VStringString OnRename;

		/// <summary>
		/// The item of that name, or null.
		/// </summary>
		public ILibraryItem this[string Name] {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// The name of the item at Index (in sorted order).
		/// </summary>
		public string this[int Index] {
			get { throw new NotImplementedException(); }
		}

		public int Count {
			get { throw new NotImplementedException(); }
		}

		public int FolderCount {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Whether any item is a sound.
		/// </summary>
		public bool HasAudio {
			get { throw new NotImplementedException(); }
		}

		public bool Contains(string Name) {
			throw new NotImplementedException();
		}

		public string GetName(ILibraryItem Item) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The name of the item, for the property panel; null when the object is not an item of the library.
		/// </summary>
		public string FindId(object Item) {
			throw new NotImplementedException();
		}

		public bool IsSound(string Name) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// A name no item has yet, for a new drawing.
		/// </summary>
		public string GetNewDrawingName() {
			throw new NotImplementedException();
		}

		public Dictionary<string, ScriptFile> GetScriptFiles() {
			throw new NotImplementedException();
		}

		public Dictionary<string, CSSFile> GetCSSFiles() {
			throw new NotImplementedException();
		}

		public Dictionary<string, XMLFile> GetXMLFiles() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether items of the kind (a toolbar Add command name such as "Video") need the licensed version.
		/// </summary>
		public static bool IsPro(string ItemKind) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The CSS cursor value for the cursor setting of a movie or item.
		/// </summary>
		public static string GetCSSCursor(MovieCursors Cursor, string CustomCursor) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Adds the item under a new name and returns the name.
		/// </summary>
		public string AddItem(ILibraryItem Item) {
			throw new NotImplementedException();
		}

		public void Remove(string Name) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Renames an item; false when the new name is taken or invalid.
		/// </summary>
		public bool RenameItem(string OldName, string NewName) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Sorts the items by name; true when the order changed.
		/// </summary>
		public bool Sort() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Writes the media files of the items (images, sounds ...) into the folder.
		/// </summary>
		public void SaveMedia(string Folder) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Frees what playback cached on the items.
		/// </summary>
		public void ClearTemp() {
			throw new NotImplementedException();
		}

		public LibraryFolder AddFolder() {
			throw new NotImplementedException();
		}

		public LibraryFolder GetFolder(int Index) {
			throw new NotImplementedException();
		}

		public void RemoveFolder(string Name) {
			throw new NotImplementedException();
		}

		public bool RenameFolder(string OldName, string NewName) {
			throw new NotImplementedException();
		}

		public BitmapItem AddImage(HCImage Image, string Filename) {
			throw new NotImplementedException();
		}

		public BitmapItem AddImage(string Name, HCImage Image, string Filename) {
			throw new NotImplementedException();
		}

		public GIFItem AddGIF(string Name, byte[] Data, string Filename) {
			throw new NotImplementedException();
		}

		public CursorItem AddCursor(string Name, byte[] Data, string Filename) {
			throw new NotImplementedException();
		}

		public SoundItem AddSound(string Name, byte[] Data, string Filename) {
			throw new NotImplementedException();
		}

		public OggItem AddOgg(string Name, byte[] Data, string Filename) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// A sound item that links to a sound file instead of holding one.
		/// </summary>
		public SoundItem AddSoundLink(out string Name) {
			throw new NotImplementedException();
		}

		public ScriptFile AddScriptFile(out string Name) {
			throw new NotImplementedException();
		}

		public ScriptFile AddScriptFile(string Name, string Content, LinkFileTypes Link, string Filename) {
			throw new NotImplementedException();
		}

		public CSSFile AddCSSFile(out string Name) {
			throw new NotImplementedException();
		}

		public CSSFile AddCSSFile(string Name, string Content, LinkFileTypes Link, string Filename) {
			throw new NotImplementedException();
		}

		public XMLFile AddXMLFile(out string Name) {
			throw new NotImplementedException();
		}

		public XMLFile AddXMLFile(string Name, string Content, LinkOnlyFileTypes Link, string Filename) {
			throw new NotImplementedException();
		}

		public Drawing AddDrawing(DrawingData Data, string Name) {
			throw new NotImplementedException();
		}

		public Timeline AddTimeline(Movie ParentMovie, out string Name) {
			throw new NotImplementedException();
		}

		public Button AddButton(string Text, out string Name) {
			throw new NotImplementedException();
		}

		public Button AddToggleButton(string Text, out string Name) {
			throw new NotImplementedException();
		}

		public Text AddText(string Content, out string Name) {
			throw new NotImplementedException();
		}

		public TextBox AddTextBox(string Content, out string Name) {
			throw new NotImplementedException();
		}

		public Link AddLink(string Content, out string Name) {
			throw new NotImplementedException();
		}

		public InputText AddInputText(string Content, out string Name) {
			throw new NotImplementedException();
		}

		public InputText AddInputMultilineText(string Content, out string Name) {
			throw new NotImplementedException();
		}

		public InputText AddInputPassword(string Content, out string Name) {
			throw new NotImplementedException();
		}

		public InputHidden AddInputHidden(string Content, out string Name) {
			throw new NotImplementedException();
		}

		public InputSelect AddInputSelect(out string Name) {
			throw new NotImplementedException();
		}

		public InputCheckbox AddInputCheckbox(bool Checked, out string Name) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// A radio option: a checkbox that is one of a group.
		/// </summary>
		public InputCheckbox AddInputOption(bool Checked, out string Name) {
			throw new NotImplementedException();
		}

		public Shape AddShape(Shape NewShape, out string Name) {
			throw new NotImplementedException();
		}

		public Box AddBox(out string Name) {
			throw new NotImplementedException();
		}

		public RoundBox AddRoundBox(out string Name) {
			throw new NotImplementedException();
		}

		public Line AddLine(out string Name) {
			throw new NotImplementedException();
		}

		public HotSpot AddHotSpot(out string Name) {
			throw new NotImplementedException();
		}

		public HTMLItem AddHTML(out string Name) {
			throw new NotImplementedException();
		}

		public Page AddPage(out string Name) {
			throw new NotImplementedException();
		}

		public ImageGrid AddImageGrid(out string Name) {
			throw new NotImplementedException();
		}

		public ImageSequence AddImageSequence(out string Name) {
			throw new NotImplementedException();
		}

		public ImageViewer AddImageViewer(out string Name) {
			throw new NotImplementedException();
		}

		public Video AddVideo(out string Name) {
			throw new NotImplementedException();
		}

		public YouTube AddYouTube(out string Name) {
			throw new NotImplementedException();
		}

		public Vimeo AddVimeo(out string Name) {
			throw new NotImplementedException();
		}
	}
}
