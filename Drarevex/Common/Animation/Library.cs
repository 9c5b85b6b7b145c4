/*
 * The library of a movie: its items by name (images, sounds, texts, buttons, shapes, timelines,
 * linked script, CSS and XML files ...) and the folders they are filed in. The Add methods create
 * an item under a new unique name (the kind and a number: "Text1", "Text2" ...), report the name
 * and return the item; the Add methods given a name put the item under that name, replacing an
 * item of the same name. Nested timelines share the library of their movie. The items keep the
 * order they were added in; Sort arranges the order they are listed in (this[int]) as the
 * "LibarySort" setting says.
 */
using Drarevex.Common.CustomValues;
using Drarevex.Common.VectorDrawing;
using Drarevex.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Drarevex.Common.Animation {

	public class Library {
		/// <summary>
		/// The names in the order the items were added.
		/// </summary>
		List<string> Added = new List<string>();
		/// <summary>
		/// The names in the order they are listed.
		/// </summary>
		List<string> Listed = new List<string>();
		List<LibraryFolder> Folders = new List<LibraryFolder>();

		public Library() {
			Items = new Dictionary<string, ILibraryItem>();
			Temp = new Dictionary<string, object>();
		}

		/// <summary>
		/// The movie that owns the library.
		/// </summary>
		public Movie Movie { get; set; }

		/// <summary>
		/// The items by name.
		/// </summary>
		public Dictionary<string, ILibraryItem> Items { get; set; }

		/// <summary>
		/// What playback keeps for the items while it runs (decoded media and the like), by item
		/// name; ClearTemp frees it.
		/// </summary>
		internal Dictionary<string, object> Temp { get; }

		/// <summary>
		/// Raised with the old and the new name when an item is renamed.
		/// </summary>
		public event VStringString OnRename;

		/// <summary>
		/// The item of that name, or null.
		/// </summary>
		public ILibraryItem this[string Name] {
			get {
				ILibraryItem Item;
				return Name != null && Items.TryGetValue(Name, out Item) ? Item : null;
			}
		}

		/// <summary>
		/// The name of the item at Index (in sorted order).
		/// </summary>
		public string this[int Index] {
			get { return Listed[Index]; }
		}

		public int Count {
			get { return Listed.Count; }
		}

		public int FolderCount {
			get { return Folders.Count; }
		}

		/// <summary>
		/// Whether any item is a sound.
		/// </summary>
		public bool HasAudio {
			get { return Items.Values.Any(Item => Item is SoundItem || Item is OggItem); }
		}

		public bool Contains(string Name) {
			return Name != null && Items.ContainsKey(Name);
		}

		public string GetName(ILibraryItem Item) {
			foreach (KeyValuePair<string, ILibraryItem> Pair in Items)
				if (Pair.Value == Item)
					return Pair.Key;
			return null;
		}

		/// <summary>
		/// The name of the item, for the property panel; null when the object is not an item of the library.
		/// </summary>
		public string FindId(object Item) {
			return Item is ILibraryItem ? GetName((ILibraryItem)Item) : null;
		}

		public bool IsSound(string Name) {
			ILibraryItem Item = this[Name];
			return Item is SoundItem || Item is OggItem;
		}

		/// <summary>
		/// A name no item has yet, for a new drawing.
		/// </summary>
		public string GetNewDrawingName() {
			return NewName("Drawing");
		}

		public Dictionary<string, ScriptFile> GetScriptFiles() {
			return GetItems<ScriptFile>();
		}

		public Dictionary<string, CSSFile> GetCSSFiles() {
			return GetItems<CSSFile>();
		}

		public Dictionary<string, XMLFile> GetXMLFiles() {
			return GetItems<XMLFile>();
		}

		/// <summary>
		/// Whether items of the kind (a toolbar Add command name such as "Video") need the licensed
		/// version: the form inputs, HTML, pages and cursors, which only serve web pages.
		/// </summary>
		public static bool IsPro(string ItemKind) {
			switch (ItemKind) {
				case "InputText":
				case "InputPassword":
				case "InputHidden":
				case "InputMultilineText":
				case "InputCheckbox":
				case "InputOption":
				case "InputSelect":
				case "HTML":
				case "Page":
				case "Cursor":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The CSS cursor value for the cursor setting of a movie or item: "none" hides it; a custom
		/// cursor is the library cursor's exported file (its name with ".cur", spaces left out),
		/// falling back to the usual cursor.
		/// </summary>
		public static string GetCSSCursor(MovieCursors Cursor, string CustomCursor) {
			if (Cursor == MovieCursors.Custom && !string.IsNullOrEmpty(CustomCursor))
				return "url(" + (CustomCursor + ".cur").Replace(" ", "") + "),auto";
			if (Cursor == MovieCursors.None)
				return "none";
			return "auto";
		}

		/// <summary>
		/// Adds the item under a new name and returns the name.
		/// </summary>
		public string AddItem(ILibraryItem Item) {
			string Name = NewName(((LibraryItem)Item).Kind);
			Put(Name, Item);
			return Name;
		}

		/// <summary>
		/// Removes the item; the movie then reports the deletion through its OnDeleteItem.
		/// </summary>
		public void Remove(string Name) {
			ILibraryItem Item = this[Name];
			if (Item == null)
				return;
			Items.Remove(Name);
			Added.Remove(Name);
			Listed.Remove(Name);
			Movie.DeleteItem(Item, Name);
		}

		/// <summary>
		/// Renames an item; false when the new name is taken or invalid. The sprites that show the
		/// item (in the movie and its timelines), the movie's background and the loader image follow
		/// the new name.
		/// </summary>
		public bool RenameItem(string OldName, string NewName) {
			if (string.IsNullOrEmpty(NewName) || Contains(NewName) || !Contains(OldName))
				return false;
			ILibraryItem Item = Items[OldName];
			Items.Remove(OldName);
			Items.Add(NewName, Item);
			Added[Added.IndexOf(OldName)] = NewName;
			Listed[Listed.IndexOf(OldName)] = NewName;
			if (Movie != null) {
				Dictionary<string, string> Renamed = new Dictionary<string, string> { { OldName, NewName } };
				RenameSprites(Movie, Renamed);
				foreach (ILibraryItem Other in Items.Values)
					if (Other is Timeline && ((Timeline)Other).TimelineData != null)
						RenameSprites(((Timeline)Other).TimelineData, Renamed);
				if (Movie.BackgroundImage == OldName)
					Movie.BackgroundImage = NewName;
				if (Movie.Loader != null && Movie.Loader.LoaderImage == OldName)
					Movie.Loader.LoaderImage = NewName;
			}
			if (OnRename != null)
				OnRename(OldName, NewName);
			return true;
		}

		/// <summary>
		/// Sorts the items as the "LibarySort" setting says: SortAlphabetically by name, SortType by
		/// kind and then name, SortNone in the order they were added. True when the order changed.
		/// </summary>
		public bool Sort() {
			List<string> Order = Arrange();
			bool Changed = !Order.SequenceEqual(Listed);
			Listed = Order;
			return Changed;
		}

		/// <summary>
		/// Writes the media files of the items (images, sounds ...) into the folder, under the names
		/// that ToXml gives them.
		/// </summary>
		public void SaveMedia(string Folder) {
			Directory.CreateDirectory(Folder);
			MovieXml.SaveMedia(this, Folder);
		}

		/// <summary>
		/// Frees what playback cached on the items.
		/// </summary>
		public void ClearTemp() {
			foreach (object Value in Temp.Values)
				if (Value is IDisposable)
					((IDisposable)Value).Dispose();
			Temp.Clear();
		}

		/// <summary>
		/// Adds a folder under a new name ("Folder1", "Folder2" ...).
		/// </summary>
		public LibraryFolder AddFolder() {
			string Name = null;
			for (int Number = 1; Name == null || Folders.Exists(Item => Item.Name == Name); Number++)
				Name = "Folder" + Number;
			LibraryFolder NewFolder = new LibraryFolder { Name = Name, Open = true };
			Folders.Add(NewFolder);
			return NewFolder;
		}

		/// <summary>
		/// The folder at Index, or null when there is none there.
		/// </summary>
		public LibraryFolder GetFolder(int Index) {
			return Index >= 0 && Index < Folders.Count ? Folders[Index] : null;
		}

		/// <summary>
		/// Removes the folder and the items filed in it.
		/// </summary>
		public void RemoveFolder(string Name) {
			foreach (string ItemName in Added.ToArray())
				if (Items[ItemName].Folder == Name)
					Remove(ItemName);
			Folders.RemoveAll(Item => Item.Name == Name);
		}

		/// <summary>
		/// Renames a folder and refiles its items; false when the new name is taken or invalid.
		/// </summary>
		public bool RenameFolder(string OldName, string NewName) {
			LibraryFolder Folder = Folders.Find(Item => Item.Name == OldName);
			if (Folder == null || string.IsNullOrEmpty(NewName) || Folders.Exists(Item => Item.Name == NewName))
				return false;
			Folder.Name = NewName;
			foreach (ILibraryItem Item in Items.Values)
				if (Item.Folder == OldName)
					Item.Folder = NewName;
			return true;
		}

		/// <summary>
		/// An image named after its file (or "Image" and a number when it has none).
		/// </summary>
		public BitmapItem AddImage(HCImage Image, string Filename) {
			string Base = string.IsNullOrEmpty(Filename) ? null : Path.GetFileNameWithoutExtension(Filename);
			return AddImage(Base == null || Contains(Base) ? NewName(Base ?? "Image") : Base, Image, Filename);
		}

		public BitmapItem AddImage(string Name, HCImage Image, string Filename) {
			return Put(Name, new BitmapItem(Image) { Source = Filename });
		}

		public GIFItem AddGIF(string Name, byte[] Data, string Filename) {
			return Put(Name, new GIFItem { Data = new MemoryStream(Data), Source = Filename });
		}

		public CursorItem AddCursor(string Name, byte[] Data, string Filename) {
			return Put(Name, new CursorItem { Data = new MemoryStream(Data), Source = Filename });
		}

		public SoundItem AddSound(string Name, byte[] Data, string Filename) {
			return Put(Name, new SoundItem(Data) { Source = Filename });
		}

		public OggItem AddOgg(string Name, byte[] Data, string Filename) {
			return Put(Name, new OggItem(Data) { Source = Filename });
		}

		/// <summary>
		/// A sound item that links to a sound file instead of holding one.
		/// </summary>
		public SoundItem AddSoundLink(out string Name) {
			return PutNew("Sound", new SoundItem(null) { IsLink = true }, out Name);
		}

		public ScriptFile AddScriptFile(out string Name) {
			return PutNew("Script", new ScriptFile { Script = new Script(), LinkFile = LinkFileTypes.Embedded }, out Name);
		}

		public ScriptFile AddScriptFile(string Name, string Content, LinkFileTypes Link, string Filename) {
			return Put(Name, new ScriptFile { Script = new Script { Value = Content }, LinkFile = Link, Source = Filename });
		}

		public CSSFile AddCSSFile(out string Name) {
			return PutNew("CSS", new CSSFile { CSS = new CSS(), LinkFile = LinkFileTypes.Embedded }, out Name);
		}

		public CSSFile AddCSSFile(string Name, string Content, LinkFileTypes Link, string Filename) {
			return Put(Name, new CSSFile { CSS = new CSS { Value = Content }, LinkFile = Link, Source = Filename });
		}

		public XMLFile AddXMLFile(out string Name) {
			return PutNew("XML", new XMLFile { XML = new XMLSource(), LinkFile = LinkOnlyFileTypes.External }, out Name);
		}

		public XMLFile AddXMLFile(string Name, string Content, LinkOnlyFileTypes Link, string Filename) {
			return Put(Name, new XMLFile { XML = new XMLSource { Value = Content }, LinkFile = Link, Source = Filename });
		}

		public Drawing AddDrawing(DrawingData Data, string Name) {
			return Put(Name, new Shapes { DrawingData = Data });
		}

		/// <summary>
		/// A timeline of one empty scene, playing at the movie's speed.
		/// </summary>
		public Timeline AddTimeline(Movie ParentMovie, out string Name) {
			Timeline Item = new Timeline { Speed = 1, Loop = true };
			Item.TimelineData = new TimelineData { ParentMovie = ParentMovie, ParentTimeline = Item, AutoPlay = true, Loop = true };
			return PutNew("Timeline", Item, out Name);
		}

		public Button AddButton(string Text, out string Name) {
			return PutNew("Button", new Button(Text, false), out Name);
		}

		public Button AddToggleButton(string Text, out string Name) {
			return PutNew("ToggleButton", new Button(Text, true), out Name);
		}

		public Text AddText(string Content, out string Name) {
			return PutNew("Text", new Text(Content), out Name);
		}

		public TextBox AddTextBox(string Content, out string Name) {
			return PutNew("TextBox", new TextBox(Content), out Name);
		}

		public Link AddLink(string Content, out string Name) {
			return PutNew("Link", new Link(Content), out Name);
		}

		public InputText AddInputText(string Content, out string Name) {
			return PutNew("InputText", new InputText(Content), out Name);
		}

		public InputText AddInputMultilineText(string Content, out string Name) {
			return PutNew("InputMultilineText", new InputText(Content) { Multiline = true }, out Name);
		}

		public InputText AddInputPassword(string Content, out string Name) {
			return PutNew("InputPassword", new InputText(Content) { Password = true }, out Name);
		}

		public InputHidden AddInputHidden(string Content, out string Name) {
			return PutNew("InputHidden", new InputHidden(Content), out Name);
		}

		public InputSelect AddInputSelect(out string Name) {
			return PutNew("InputSelect", new InputSelect(), out Name);
		}

		public InputCheckbox AddInputCheckbox(bool Checked, out string Name) {
			return PutNew("InputCheckbox", new InputCheckbox { Checked = Checked }, out Name);
		}

		/// <summary>
		/// A radio option: a checkbox that is one of a group.
		/// </summary>
		public InputCheckbox AddInputOption(bool Checked, out string Name) {
			return PutNew("InputOption", new InputCheckbox { Checked = Checked, Option = true }, out Name);
		}

		/// <summary>
		/// Adds the shape, named after its kind ("Star1" ...).
		/// </summary>
		public Shape AddShape(Shape NewShape, out string Name) {
			return PutNew(NewShape.GetType().Name, NewShape, out Name);
		}

		public Box AddBox(out string Name) {
			return PutNew("Box", new Box(), out Name);
		}

		public RoundBox AddRoundBox(out string Name) {
			return PutNew("RoundBox", new RoundBox(), out Name);
		}

		public Line AddLine(out string Name) {
			return PutNew("Line", new Line(), out Name);
		}

		public HotSpot AddHotSpot(out string Name) {
			return PutNew("HotSpot", new HotSpot(), out Name);
		}

		public HTMLItem AddHTML(out string Name) {
			return PutNew("HTML", new HTMLItem(), out Name);
		}

		public Page AddPage(out string Name) {
			return PutNew("Page", new Page(), out Name);
		}

		public ImageGrid AddImageGrid(out string Name) {
			return PutNew("ImageGrid", new ImageGrid(), out Name);
		}

		public ImageSequence AddImageSequence(out string Name) {
			return PutNew("ImageSequence", new ImageSequence(), out Name);
		}

		public ImageViewer AddImageViewer(out string Name) {
			return PutNew("ImageViewer", new ImageViewer(), out Name);
		}

		public Video AddVideo(out string Name) {
			return PutNew("Video", new Video(), out Name);
		}

		public YouTube AddYouTube(out string Name) {
			return PutNew("YouTube", new YouTube(), out Name);
		}

		public Vimeo AddVimeo(out string Name) {
			return PutNew("Vimeo", new Vimeo(), out Name);
		}

		/// <summary>
		/// The names in the order the items were added (the order they are saved in).
		/// </summary>
		internal IList<string> AddedNames {
			get { return Added; }
		}

		internal IList<LibraryFolder> FolderList {
			get { return Folders; }
		}

		/// <summary>
		/// Base followed by the lowest number from 1 that no item has as its name.
		/// </summary>
		internal string NewName(string Base) {
			for (int Number = 1; ; Number++)
				if (!Contains(Base + Number))
					return Base + Number;
		}

		/// <summary>
		/// Puts the item under Name: in the place of an item of that name, or last.
		/// </summary>
		internal T Put<T>(string Name, T Item) where T : ILibraryItem {
			bool IsNew = !Items.ContainsKey(Name);
			Items[Name] = Item;
			if (IsNew) {
				Added.Add(Name);
				Listed = Arrange();
			}
			return Item;
		}

		/// <summary>
		/// Empties the library: no items, no folders.
		/// </summary>
		internal void Clear() {
			ClearTemp();
			Items.Clear();
			Added.Clear();
			Listed.Clear();
			Folders.Clear();
		}

		T PutNew<T>(string Base, T Item, out string Name) where T : ILibraryItem {
			Name = NewName(Base);
			return Put(Name, Item);
		}

		Dictionary<string, T> GetItems<T>() where T : class, ILibraryItem {
			Dictionary<string, T> Result = new Dictionary<string, T>();
			foreach (string Name in Listed)
				if (Items[Name] is T)
					Result.Add(Name, (T)Items[Name]);
			return Result;
		}

		/// <summary>
		/// The names in the order the "LibarySort" setting asks for.
		/// </summary>
		List<string> Arrange() {
			switch (SoftwareSettings.GetString("LibarySort", "SortNone")) {
				case "SortAlphabetically":
					return Added.OrderBy(Name => Name, StringComparer.CurrentCultureIgnoreCase).ToList();
				case "SortType":
					return Added.OrderBy(Name => Items[Name].Type.ToString(), StringComparer.Ordinal).ThenBy(Name => Name, StringComparer.CurrentCultureIgnoreCase).ToList();
				default:
					return new List<string>(Added);
			}
		}

		/// <summary>
		/// Whether a sprite of the holder shows the item Name; when Deep, also a sprite of a
		/// timeline that the holder places (and so on down).
		/// </summary>
		internal bool IsPlaced(ISceneHolder Holder, string Name, bool Deep) {
			return IsPlaced(Holder, Name, Deep, new HashSet<ISceneHolder>());
		}

		bool IsPlaced(ISceneHolder Holder, string Name, bool Deep, HashSet<ISceneHolder> Seen) {
			if (Name == null || !Seen.Add(Holder))
				return false;
			for (int i = 0; i < Holder.SceneCount; i++)
				for (int j = 0; j < Holder[i].LayerCount; j++)
					for (int k = 0; k < Holder[i][j].Count; k++) {
						string Placed = Holder[i][j][k].ItemName;
						if (Placed == Name)
							return true;
						Timeline Inner = this[Placed] as Timeline;
						if (Deep && Inner != null && Inner.TimelineData != null && IsPlaced(Inner.TimelineData, Name, true, Seen))
							return true;
					}
			return false;
		}

		/// <summary>
		/// Adds the items and folders of Other (a library read from a file) to this one, for the
		/// movie Owner. An item whose name is taken is added under a new name, and the sprites of
		/// the timelines brought along follow that name.
		/// </summary>
		internal void Merge(Library Other, Movie Owner) {
			foreach (LibraryFolder Folder in Other.Folders)
				if (!Folders.Exists(Item => Item.Name == Folder.Name))
					Folders.Add(Folder);
			Dictionary<string, string> Renamed = new Dictionary<string, string>();
			foreach (string Name in Other.Added) {
				string NewItemName = Contains(Name) ? NewName(Name) : Name;
				if (NewItemName != Name)
					Renamed.Add(Name, NewItemName);
				ILibraryItem Item = Other.Items[Name];
				if (Item is Timeline && ((Timeline)Item).TimelineData != null)
					((Timeline)Item).TimelineData.ParentMovie = Owner;
				Put(NewItemName, Item);
			}
			if (Other.Movie != null)
				RenameSprites(Other.Movie, Renamed);
			foreach (string Name in Other.Added)
				if (Other.Items[Name] is Timeline && ((Timeline)Other.Items[Name]).TimelineData != null)
					RenameSprites(((Timeline)Other.Items[Name]).TimelineData, Renamed);
		}

		/// <summary>
		/// Gives the sprites of the holder that show an item of an old name (a key of Renamed) the new one.
		/// </summary>
		static void RenameSprites(ISceneHolder Holder, Dictionary<string, string> Renamed) {
			string NewName;
			for (int i = 0; i < Holder.SceneCount; i++)
				for (int j = 0; j < Holder[i].LayerCount; j++)
					for (int k = 0; k < Holder[i][j].Count; k++)
						if (Holder[i][j][k].ItemName != null && Renamed.TryGetValue(Holder[i][j][k].ItemName, out NewName))
							Holder[i][j][k].ItemName = NewName;
		}
	}
}
