/*
 * The program's toolbar and top menus. Entries are added once, under a top menu ("~TopFile") or
 * under another entry (".Id"), optionally into a drop-down group; each has an id that Run and
 * the host form's OnToolBarSelect receive, an icon, a help text and shortcut keys. Show, Enable,
 * SetCheck and Highlight change entries by id. It also holds the recent files list and the
 * search boxes (OnSearch asks the current page to search, OnShowSearch to show its own box).
 *
 * It is shown with Windows Forms: a MenuStrip for the menus above a ToolStrip for the buttons,
 * both in the one control that CreateControl gives the main form. The form docks that control
 * at a side; at the left or right the menus and buttons stand in a column. Every entry is an
 * HCToolbarButton that keeps its menu item and toolbar item; entries may be added before or after
 * that control is made. A chosen entry is offered first to the focused control and the
 * IKeyControls above it, then to the form if it is one, and otherwise reaches the form's
 * OnToolBarSelect. Entries of the paid version open the purchase page in the free version; the
 * help menu's links are opened here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Drarevex.Common;
using Drarevex.Common.Controls;
using Drarevex.Core.Languages;
using Drarevex.Core.Menus;
using Drarevex.Core.Utilities;
using WinKeys = System.Windows.Forms.Keys;

namespace Drarevex.Core {
	public static class ToolBar {
		/// <summary>
		/// Gets the search box and the query; returns the number of matches.
		/// </summary>
		public static event IntObjectString OnSearch;
		/// <summary>
		/// Gets the search box and its index.
		/// </summary>
		public static event VObjectInt OnShowSearch;

		static HCForm MyForm;
		static Panel MyHost;
		static MenuStrip MyMenu = new MenuStrip();
		static ToolStrip MyStrip = new ToolStrip();
		static List<HCToolbarButton> MyEntries = new List<HCToolbarButton>();
		static List<ToolStripTextBox> MySearchBoxes = new List<ToolStripTextBox>();
		static List<string> MyFavs = new List<string>();
		static HCToolbarButton MyRecent;
		static Dictionary<string, Image> MyImages = new Dictionary<string, Image>();

		static ToolBar() {
			MyMenu.Dock = DockStyle.Top;
			MyStrip.Dock = DockStyle.Top;
			MyStrip.GripStyle = ToolStripGripStyle.Hidden;
			MyStrip.AutoSize = false;
			MyStrip.Layout += Strip_Layout;
			MyMenu.SizeChanged += Strip_SizeChanged;
			MyStrip.SizeChanged += Strip_SizeChanged;
			ArtColors.OnToolbarIconsChanged += ApplyStyle;
			DrarevexSettings.OnLanguageChanged += Retranslate;
		}

		/// <summary>
		/// Builds the toolbar control for Form, which docks it at a side. Selections reach
		/// Form.RunToolBarSelect, recent files Form.RunToolBarSelectRecent.
		/// </summary>
		internal static Control CreateControl(HCForm Form) {
			MyForm = Form;
			MyHost = new Panel();
			MyHost.Controls.Add(MyStrip);
			MyHost.Controls.Add(MyMenu);
			MyHost.DockChanged += Host_DockChanged;
			ApplyStyle();
			return MyHost;
		}

		/// <summary>
		/// True while the toolbar is docked at the left or right side of the form.
		/// </summary>
		static bool Upright {
			get { return MyHost != null && (MyHost.Dock == DockStyle.Left || MyHost.Dock == DockStyle.Right); }
		}

		/// <summary>
		/// Adds a standard entry under Parent.
		/// </summary>
		public static HCToolbarButton Add(CommonMenus Item, string Parent) {
			switch (Item) {
				case CommonMenus.New:
					return AddCommon(Item, "New", Parent, Key(WinKeys.Control, WinKeys.N), true);
				case CommonMenus.Open:
					return AddCommon(Item, "Open", Parent, Key(WinKeys.Control, WinKeys.O), true);
				case CommonMenus.Save:
					return AddCommon(Item, "Save", Parent, Key(WinKeys.Control, WinKeys.S), true);
				case CommonMenus.SaveAs:
					return AddCommon(Item, "SaveAs", Parent, Key(WinKeys.Control, WinKeys.Shift, WinKeys.S), false);
				case CommonMenus.Preferences:
					return AddCommon(Item, "Edit", Parent, null, false);
				case CommonMenus.Undo:
					return AddCommon(Item, "Undo", Parent, Key(WinKeys.Control, WinKeys.Z), true);
				case CommonMenus.Redo:
					HCToolbarButton Redo = AddCommon(Item, "Redo", Parent, Key(WinKeys.Control, WinKeys.Y), true);
					Redo.Gap = true;
					return Redo;
				case CommonMenus.SelectAll:
					return AddCommon(Item, "SelectAll", Parent, Key(WinKeys.Control, WinKeys.A), false);
				case CommonMenus.SelectNone:
					return AddCommon(Item, "SelectNone", Parent, Key(WinKeys.Control, WinKeys.Shift, WinKeys.A), false);
				case CommonMenus.Align:
					HCToolbarButton Align = AddCommon(Item, "Align", Parent, null, false);
					foreach (string Id in new string[] { "AlignLefts", "AlignCenterH", "AlignRights", "AlignTops", "AlignCenterV", "AlignBottoms", "AlignHCenters", "AlignVCenters", "AlignWidths", "AlignHeights", "AlignSize", "AlignSpaceH", "AlignSpaceV", "AlignSpaceCentersH", "AlignSpaceCentersV" })
						Add("~" + Id, Id, null, Id, ".Align", null, false);
					return Align;
				// The clipboard keys are left to the focused controls, which handle them
				// themselves (a text box, the timeline, the stage's image paste).
				case CommonMenus.Cut:
					return AddCommon(Item, "Cut", Parent, null, false);
				case CommonMenus.Copy:
					return AddCommon(Item, "Copy", Parent, null, false);
				case CommonMenus.Paste:
					return AddCommon(Item, "Paste", Parent, null, false);
				case CommonMenus.Duplicate:
					return AddCommon(Item, "Copy", Parent, Key(WinKeys.Control, WinKeys.D), false);
				case CommonMenus.Delete:
					HCToolbarButton Delete = AddCommon(Item, "Delete", Parent, Key(WinKeys.Delete), true);
					Delete.Gap = true;
					return Delete;
				case CommonMenus.Rename:
					return AddCommon(Item, "InputText", Parent, Key(WinKeys.F2), false);
				// Transform also brings the Move, Resize and Rotate commands that the focused
				// editor runs by id; the host enables them from its AllowedKeyTypes.
				case CommonMenus.Transform:
					HCToolbarButton Transform = AddCommon(Item, "SizeAll", Parent, Key(WinKeys.Control, WinKeys.T), false);
					Add("~Move", "Move", "~MoveHelp", "SizeAll", Parent, null, false);
					Add("~MoveLeft", "MoveLeft", null, "Left", ".Move", Key(WinKeys.Left), false);
					Add("~MoveRight", "MoveRight", null, "Right", ".Move", Key(WinKeys.Right), false);
					Add("~MoveUp", "MoveUp", null, "Up", ".Move", Key(WinKeys.Up), false);
					Add("~MoveDown", "MoveDown", null, "Down", ".Move", Key(WinKeys.Down), false);
					Add("~MoveFastLeft", "MoveFastLeft", null, "Left", ".Move", Key(WinKeys.Shift, WinKeys.Left), false);
					Add("~MoveFastRight", "MoveFastRight", null, "Right", ".Move", Key(WinKeys.Shift, WinKeys.Right), false);
					Add("~MoveFastUp", "MoveFastUp", null, "Up", ".Move", Key(WinKeys.Shift, WinKeys.Up), false);
					Add("~MoveFastDown", "MoveFastDown", null, "Down", ".Move", Key(WinKeys.Shift, WinKeys.Down), false);
					Add("~Resize", "Resize", "~ResizeHelp", "Scale", Parent, null, false);
					Add("~IncreaseWidth", "IncreaseWidth", null, null, ".Resize", null, false);
					Add("~DecreaseWidth", "DecreaseWidth", null, null, ".Resize", null, false);
					Add("~IncreaseHeight", "IncreaseHeight", null, null, ".Resize", null, false);
					Add("~DecreaseHeight", "DecreaseHeight", null, null, ".Resize", null, false);
					Add("~Rotate", "Rotate", "~RotateHelp", "Rotate", Parent, null, false);
					Add("~RotateClockwise", "RotateClockwise", null, null, ".Rotate", null, false);
					Add("~RotateAnticlockwise", "RotateAnticlockwise", null, null, ".Rotate", null, false);
					return Transform;
				// ProSettings, the settings of the paid version.
				default:
					return AddCommon(Item, "Pro", Parent, null, false, true);
			}
		}

		/// <summary>
		/// Adds an entry under Parent. InToolbar also shows it as a toolbar button; Pro marks an
		/// entry of the paid version.
		/// </summary>
		public static HCToolbarButton Add(string Text, string Id, string Help, string Icon, string Parent, ShortcutKey Key = null, bool InToolbar = true, bool Pro = false) {
			return AddEntry(Text, Id, Help, Icon, Parent, null, Key, null, InToolbar, Pro);
		}

		/// <summary>
		/// Adds an entry with a shortcut key and a second, alternative one.
		/// </summary>
		public static HCToolbarButton Add(string Text, string Id, string Help, string Icon, string Parent, ShortcutKey Key, ShortcutKey Key2, bool InToolbar, bool Pro = false) {
			return AddEntry(Text, Id, Help, Icon, Parent, null, Key, Key2, InToolbar, Pro);
		}

		/// <summary>
		/// Adds an entry under Parent in the menus and into the group Group, the drop-down button
		/// made by AddDrop(Group, ...), on the toolbar.
		/// </summary>
		public static HCToolbarButton Add(string Text, string Id, string Help, string Icon, string Parent, string Group, ShortcutKey Key, ShortcutKey Key2, bool InToolbar, bool Pro = false) {
			return AddEntry(Text, Id, Help, Icon, Parent, Group, Key, Key2, InToolbar, Pro);
		}

		/// <summary>
		/// Adds a menu entry with a check mark; choosing it turns the mark over before it runs.
		/// </summary>
		public static void AddCheckMenu(string Text, string Id, string Icon, string Parent, ShortcutKey Key, ShortcutKey Key2, bool InToolbar, bool Pro) {
			AddEntry(Text, Id, null, Icon, Parent, null, Key, Key2, InToolbar, Pro).Checkable = true;
		}

		/// <summary>
		/// Adds the drop-down button Id, which shows the entries added with Group set to Id.
		/// </summary>
		public static HCToolbarButton AddDrop(string Id, string Help) {
			HCToolbarButton Drop = new HCToolbarButton();
			Drop.Id = Id;
			Drop.Caption = "~" + Id;
			Drop.HelpText = Help;
			Drop.Button = new ToolStripDropDownButton(null, GetImage(Id));
			Drop.Button.Tag = Drop;
			StyleButton(Drop.Button);
			MyStrip.Items.Add(Drop.Button);
			Drop.SetTexts();
			MyEntries.Add(Drop);
			Drop.Apply();
			return Drop;
		}

		/// <summary>
		/// Adds the list of recently opened files under Parent, read from the settings Recent1,
		/// Recent2 ... (files that no longer exist are left out).
		/// </summary>
		public static void AddRecentList(string Parent) {
			MyRecent = AddEntry("~Recent", "Recent", null, "Document", Parent, null, null, null, false, false);
			UpdateRecent();
		}

		/// <summary>
		/// Adds the help menu entries. The web links are opened here; TryPro is shown in the free
		/// version and BuyNow while the licence is not a bought one.
		/// </summary>
		public static void AddAllHelp() {
			string Site = "http://www.vendor.example";
			Add("~Help", "Help", "~HelpHelp", "Help", "~TopHelp", Key(WinKeys.F1), true);
			Add("~Start", "Start", "~StartHelp", "LightBulb", "~TopHelp", null, false);
			Add("~Demos", "Demos", "~DemosHelp", "Download", "~TopHelp", null, false);
			Add("~Language", "LanguageEditor", "~LanguageHelp", "Earth", "~TopHelp", null, false);
			Add("~Update", "Update", "~UpdateHelp", "Update", "~TopHelp", null, false);
			SetShown(Add("~TryPro", "TryPro", "~TryProHelp", "BuyFull", "~TopHelp", null, false, true), !Keyboard.F5);
			SetShown(Add("~BuyNow", "BuyNow", "~BuyNowHelp", "Lock", "~TopHelp", null, false), Keyboard.F5 && !Keyboard.F6);
			AddLink("www.vendor.example", "Drarevex", Site);
			AddLink("info@vendor.example", "EMail", "mailto:info@vendor.example");
			AddLink("Twitter", "Twitter", Site + "?Link=Twitter");
			AddLink("Facebook", "Facebook", Site + "?Link=Facebook");
			AddLink("Google+", "Google+", Site + "?Link=" + Uri.EscapeDataString("Google+"));
			AddLink("~Forum", "Forum", Site + "?Link=Forum");
			Add("~About", "About", "~AboutHelp", "About", "~TopHelp", null, false);
		}

		/// <summary>
		/// Adds a search box; there is one for text editors (true) and one for the other pages (false).
		/// Return in the box searches the current page; entering the box asks the page to show
		/// its own search box.
		/// </summary>
		public static void AddSearch(bool TextEditor) {
			ToolStripTextBox Box = new ToolStripTextBox();
			Box.Alignment = ToolStripItemAlignment.Right;
			Box.AutoSize = false;
			Box.Width = 150;
			// Mono lays the box out at its preferred width, which is its text box's least one.
			Box.TextBox.MinimumSize = new Size(Box.Width, 0);
			Box.Tag = TextEditor;
			Box.ToolTipText = new LangText("~Search").Text;
			Box.KeyDown += SearchBox_KeyDown;
			Box.Enter += SearchBox_Enter;
			MySearchBoxes.Add(Box);
			MyStrip.Items.Add(Box);
		}

		/// <summary>
		/// Puts Control on the toolbar under the id Id.
		/// </summary>
		public static void AddControl(string Id, HCControl Control) {
			HCToolbarButton Entry = new HCToolbarButton();
			Entry.Id = Id;
			Entry.Button = new ToolStripControlHost(Control);
			MyStrip.Items.Add(Entry.Button);
			MyEntries.Add(Entry);
		}

		/// <summary>
		/// Sets the favourite entries (comma separated ids, a list named Id) shown first in the
		/// drop-down lists that hold them.
		/// </summary>
		public static void SetFavs(string Id, string Favs) {
			MyFavs.AddRange(Favs.Split(','));
		}

		public static void Show(string Id, bool Visible) {
			foreach (HCToolbarButton Entry in MyEntries) {
				if (Entry.Id == Id)
					SetShown(Entry, Visible);
			}
		}

		public static void Enable(string Id, bool Enabled) {
			foreach (HCToolbarButton Entry in MyEntries) {
				if (Entry.Id == Id) {
					Entry.Active = Enabled;
					Entry.Apply();
				}
			}
		}

		/// <summary>
		/// Sets the check mark of Id; Run says whether the entry's command is run as well.
		/// </summary>
		public static void SetCheck(string Id, bool Checked, bool Run) {
			foreach (HCToolbarButton Entry in MyEntries) {
				if (Entry.Id == Id) {
					Entry.Checked = Checked;
					Entry.Apply();
				}
			}
			if (Run)
				RunSelect(MyEntries.Find(Entry => Entry.Id == Id));
		}

		/// <summary>
		/// Draws the entry Id highlighted (for example Save while there are unsaved changes).
		/// </summary>
		public static void Highlight(string Id, bool Highlighted) {
			foreach (HCToolbarButton Entry in MyEntries) {
				if (Entry.Id == Id) {
					Entry.Highlighted = Highlighted;
					Entry.Apply();
				}
			}
		}

		public static void ShowControl(string Id, bool Visible) {
			Show(Id, Visible);
		}

		public static void ShowSearch(bool TextEditor, bool Visible) {
			foreach (ToolStripTextBox Box in MySearchBoxes) {
				if ((bool)Box.Tag == TextEditor)
					Box.Available = Visible;
			}
		}

		/// <summary>
		/// Puts Query into the search box and selects the next match.
		/// </summary>
		public static void Search(string Query) {
			ToolStripTextBox Box = CurrentSearchBox();
			Box.Text = Query;
			RunSearch(Box);
		}

		public static void NextSearch() {
			RunSearch(CurrentSearchBox());
		}

		/// <summary>
		/// Runs the entry Id as if it was clicked.
		/// </summary>
		public static void Run(string Id) {
			RunSelect(MyEntries.Find(Entry => Entry.Id == Id));
		}

		/// <summary>
		/// Runs the entry whose shortcut is keyData; returns true when there is one. Only entries
		/// that are shown and enabled (with the entries above them) run; keys typed into a search
		/// box of the toolbar are left to it.
		/// </summary>
		public static bool RunShortcut(ShortcutKey keyData) {
			foreach (ToolStripTextBox Box in MySearchBoxes) {
				if (Box.Focused)
					return false;
			}
			foreach (HCToolbarButton Entry in MyEntries) {
				if ((Entry.Key == keyData || Entry.Key2 == keyData) && Entry.IsShown && Entry.IsActive) {
					RunSelect(Entry);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the recent files list from the settings.
		/// </summary>
		public static void UpdateRecent() {
			MyRecent.MenuItem.DropDownItems.Clear();
			for (int i = 1; i <= SoftwareSettings.RecentMax; i++) {
				string Filename = SoftwareSettings.GetString("Recent" + i);
				if (File.Exists(Filename)) {
					ToolStripMenuItem Item = new ToolStripMenuItem(Path.GetFileName(Filename), GetImage("Document"));
					Item.ToolTipText = Filename;
					Item.Tag = Filename;
					Item.Click += Recent_Click;
					MyRecent.MenuItem.DropDownItems.Add(Item);
				}
			}
			MyRecent.Active = MyRecent.MenuItem.DropDownItems.Count > 0;
			MyRecent.Apply();
		}

		/// <summary>
		/// Redraws the toolbar after entries were shown, hidden or changed.
		/// </summary>
		public static void RefreshToolbar() {
			MyMenu.Invalidate();
			MyStrip.Invalidate();
		}

		/// <summary>
		/// Lays the toolbar out again, even when its size did not change.
		/// </summary>
		public static void ForceResize() {
			MyMenu.PerformLayout();
			MyStrip.PerformLayout();
			Strip_SizeChanged(null, null);
		}

		/// <summary>
		/// The icon Name as a Windows Forms image (a blank one for missing art); null for no icon.
		/// </summary>
		internal static Image GetImage(string Name) {
			if (Name == null)
				return null;
			Image Result;
			if (!MyImages.TryGetValue(Name, out Result)) {
				MemoryStream Stream = new MemoryStream();
				ImageManager.Get(Name).Save(Stream, HCImageFormats.Png);
				Stream.Position = 0;
				using (Bitmap Loaded = new Bitmap(Stream))
					Result = new Bitmap(Loaded);
				MyImages[Name] = Result;
			}
			return Result;
		}

		/// <summary>
		/// Puts a gap after the entry's toolbar button while its Gap is set.
		/// </summary>
		internal static void SetGap(HCToolbarButton Entry) {
			if (Entry.Gap && Entry.GapItem == null && Entry.Button != null && Entry.Button.Owner == MyStrip) {
				Entry.GapItem = new ToolStripSeparator();
				MyStrip.Items.Insert(MyStrip.Items.IndexOf(Entry.Button) + 1, Entry.GapItem);
			} else if (!Entry.Gap && Entry.GapItem != null) {
				MyStrip.Items.Remove(Entry.GapItem);
				Entry.GapItem = null;
			}
			Entry.Apply();
		}

		static HCToolbarButton AddCommon(CommonMenus Item, string Icon, string Parent, ShortcutKey Key, bool InToolbar, bool Pro = false) {
			string Id = Item.ToString();
			return AddEntry("~" + Id, Id, "~" + Id + "Help", Icon, Parent, null, Key, null, InToolbar, Pro);
		}

		static void AddLink(string Text, string Id, string Address) {
			Add(Text, Id, null, Id, "~TopHelp", null, false).Link = Address;
		}

		static HCToolbarButton AddEntry(string Text, string Id, string Help, string Icon, string Parent, string Group, ShortcutKey Key, ShortcutKey Key2, bool InToolbar, bool Pro) {
			HCToolbarButton Entry = new HCToolbarButton();
			Entry.Id = Id;
			Entry.Caption = Text;
			Entry.HelpText = Help;
			Entry.IconName = Icon;
			Entry.Key = Key;
			Entry.Key2 = Key2;
			Entry.Pro = Pro;
			Entry.ParentEntry = FindParent(Parent);
			Entry.ParentEntry.Children.Add(Entry);
			Entry.MenuItem = NewMenuItem(Entry);
			Entry.ParentEntry.MenuItem.DropDownItems.Add(Entry.MenuItem);
			if (Group != null)
				Entry.Drop = MyEntries.Find(Drop => Drop.Id == Group && Drop.Button is ToolStripDropDownButton);
			if (InToolbar && Group != null) {
				Entry.Button = NewMenuItem(Entry);
				AddToDrop(Entry);
			} else if (InToolbar) {
				Entry.Button = new ToolStripButton(null, GetImage(Icon), Item_Click);
				Entry.Button.Tag = Entry;
				StyleButton(Entry.Button);
				MyStrip.Items.Add(Entry.Button);
			}
			Entry.SetTexts();
			MyEntries.Add(Entry);
			Entry.Apply();
			return Entry;
		}

		/// <summary>
		/// The top menu Parent, made when first named, or the entry Id for a Parent ".Id".
		/// </summary>
		static HCToolbarButton FindParent(string Parent) {
			if (Parent.StartsWith("."))
				return MyEntries.Find(Entry => Entry.Id == Parent.Substring(1) && Entry.MenuItem != null);
			HCToolbarButton Top = MyEntries.Find(Entry => Entry.Id == Parent && Entry.ParentEntry == null && Entry.MenuItem != null);
			if (Top == null) {
				Top = new HCToolbarButton();
				Top.Id = Parent;
				Top.Caption = Parent;
				Top.MenuItem = new ToolStripMenuItem();
				MyMenu.Items.Add(Top.MenuItem);
				Top.SetTexts();
				MyEntries.Add(Top);
			}
			return Top;
		}

		static ToolStripMenuItem NewMenuItem(HCToolbarButton Entry) {
			ToolStripMenuItem Item = new ToolStripMenuItem(null, GetImage(Entry.IconName), Item_Click);
			Item.Tag = Entry;
			if (Entry.Key != null)
				Item.ShortcutKeyDisplayString = Entry.Key.ToString();
			return Item;
		}

		/// <summary>
		/// Puts the entry's item into its drop-down list: favourites first, in their order.
		/// </summary>
		static void AddToDrop(HCToolbarButton Entry) {
			ToolStripItemCollection Items = ((ToolStripDropDownButton)Entry.Drop.Button).DropDownItems;
			int Fav = MyFavs.IndexOf(Entry.Id);
			int Position = Items.Count;
			if (Fav >= 0) {
				Position = 0;
				while (Position < Items.Count && MyFavs.IndexOf(((HCToolbarButton)Items[Position].Tag).Id) >= 0 && MyFavs.IndexOf(((HCToolbarButton)Items[Position].Tag).Id) < Fav)
					Position++;
			}
			Items.Insert(Position, Entry.Button);
		}

		static ShortcutKey Key(params WinKeys[] Pressed) {
			return new ShortcutKey(Array.ConvertAll(Pressed, K => (Keys)K));
		}

		static void SetShown(HCToolbarButton Entry, bool Visible) {
			Entry.Shown = Visible;
			Entry.Apply();
		}

		/// <summary>
		/// Runs an entry: the purchase page for a paid entry in the free version, the address of
		/// a link, else the id goes to the focused control and the IKeyControls above it, then to
		/// the form as an IKeyControl, and last to the form's OnToolBarSelect.
		/// </summary>
		static void RunSelect(HCToolbarButton Entry) {
			if (Entry.IsPro && !Keyboard.F5) {
				Keyboard.F4(MyForm, false);
				return;
			}
			if (Entry.Link != null) {
				Tools.OpenWebBrowser(new Uri(Entry.Link));
				return;
			}
			if (Entry.Checkable) {
				Entry.Checked = !Entry.Checked;
				Entry.Apply();
			}
			for (HCControl Control = Tools.ActiveControl; Control != null; Control = Control.Parent) {
				if (Control is IKeyControl && ((IKeyControl)Control).RunShortcut(Entry.Id))
					return;
			}
			if (MyForm is IKeyControl && ((IKeyControl)MyForm).RunShortcut(Entry.Id))
				return;
			MyForm.RunToolBarSelect(Entry, Entry.Id);
		}

		/// <summary>
		/// A menu item or toolbar button was clicked; an entry with sub-entries only opens them.
		/// </summary>
		static void Item_Click(object Sender, EventArgs e) {
			ToolStripItem Item = (ToolStripItem)Sender;
			if (Item is ToolStripMenuItem && ((ToolStripMenuItem)Item).HasDropDownItems)
				return;
			RunSelect((HCToolbarButton)Item.Tag);
		}

		static void Recent_Click(object Sender, EventArgs e) {
			MyForm.RunToolBarSelectRecent((string)((ToolStripItem)Sender).Tag);
		}

		static ToolStripTextBox CurrentSearchBox() {
			ToolStripTextBox Shown = MySearchBoxes.Find(Box => Box.Available);
			return Shown == null ? MySearchBoxes[0] : Shown;
		}

		/// <summary>
		/// Asks the current page to search for the box's text (an empty box runs no search); a
		/// search without matches colours the box.
		/// </summary>
		static void RunSearch(ToolStripTextBox Box) {
			int Count = Box.Text.Length > 0 ? OnSearch(Box, Box.Text) : 0;
			Box.BackColor = Count == 0 && Box.Text.Length > 0 ? Color.MistyRose : SystemColors.Window;
		}

		static void SearchBox_KeyDown(object Sender, KeyEventArgs e) {
			if (e.KeyCode == WinKeys.Return) {
				e.SuppressKeyPress = true;
				RunSearch((ToolStripTextBox)Sender);
			}
		}

		static void SearchBox_Enter(object Sender, EventArgs e) {
			OnShowSearch(Sender, MySearchBoxes.IndexOf((ToolStripTextBox)Sender));
		}

		/// <summary>
		/// Sizes the buttons for the icon style of the settings: big icons with or without their
		/// text, or small icons.
		/// </summary>
		static void ApplyStyle() {
			MyStrip.ImageScalingSize = ArtColors.ToolbarIcons == ToolbarIcons.IconsSmallNoText ? new Size(16, 16) : new Size(24, 24);
			foreach (ToolStripItem Item in MyStrip.Items)
				StyleButton(Item);
			ForceResize();
		}

		static void StyleButton(ToolStripItem Item) {
			if (Item is ToolStripButton || Item is ToolStripDropDownButton) {
				Item.DisplayStyle = ArtColors.ToolbarIcons == ToolbarIcons.IconsBigText || Item.Image == null ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
				Item.TextImageRelation = TextImageRelation.ImageAboveText;
			}
		}

		static void Retranslate() {
			foreach (HCToolbarButton Entry in MyEntries)
				Entry.SetTexts();
			foreach (ToolStripTextBox Box in MySearchBoxes)
				Box.ToolTipText = new LangText("~Search").Text;
		}

		/// <summary>
		/// Lays out the menus and the buttons as two rows, one under the other, when the form
		/// docks the toolbar at its top or bottom, and as a column when at a side (the buttons
		/// then fill the height below the menus).
		/// </summary>
		static void Host_DockChanged(object Sender, EventArgs e) {
			ToolStripLayoutStyle Style = Upright ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
			MyMenu.LayoutStyle = Style;
			MyStrip.LayoutStyle = Style;
			MyStrip.Dock = Upright ? DockStyle.Fill : DockStyle.Top;
			ForceResize();
		}

		/// <summary>
		/// The thickness of Strip across its row or column: its thickest shown item (an item
		/// that is not sized by itself, as the search box, at its set size) and its padding.
		/// </summary>
		static int Thickness(ToolStrip Strip) {
			int Result = 0;
			foreach (ToolStripItem Item in Strip.Items) {
				if (Item.Available) {
					Size Preferred = Item.AutoSize ? Item.GetPreferredSize(Size.Empty) : Item.Size;
					Result = Math.Max(Result, Upright ? Preferred.Width + Item.Margin.Horizontal : Preferred.Height + Item.Margin.Vertical);
				}
			}
			return Result + (Upright ? Strip.Padding.Horizontal : Strip.Padding.Vertical);
		}

		/// <summary>
		/// Keeps the button row as high as its highest shown item; a column of buttons sizes the
		/// toolbar control instead.
		/// </summary>
		static void Strip_Layout(object Sender, LayoutEventArgs e) {
			if (Upright) {
				Strip_SizeChanged(null, null);
				return;
			}
			int Height = Thickness(MyStrip);
			if (MyStrip.Height != Height)
				MyStrip.Height = Height;
		}

		/// <summary>
		/// Keeps the toolbar control as high as the menus and the buttons, or, standing at a
		/// side, as wide as the wider of them.
		/// </summary>
		static void Strip_SizeChanged(object Sender, EventArgs e) {
			if (MyHost == null)
				return;
			if (Upright)
				MyHost.Width = Math.Max(Thickness(MyMenu), Thickness(MyStrip));
			else
				MyHost.Height = MyMenu.Height + MyStrip.Height;
		}
	}
}
