/*
 * Shows one sprite as a row in the timeline and turns the user's clicks, keys, menu picks and
 * drags into edits of the sprite, its layer and its key frames. Each edit first records an undo
 * entry on LocalChange.Get(MyMovie).Undo and then changes the model, and larger edits set the host
 * form's Rendering to false around the change so the form redraws once. Opening the sprite menu
 * sets the shared SelectedLayer to this sprite's layer, and the move and delete handlers later
 * read that layer, so the menu must be shown before those items run. Frame copy and paste go
 * through the clipboard format "Drarevex.Frames", and the paste itself is left to whoever handles
 * OnPasteFrames. Rows drag sprites to one another as a NamedObject that wraps the Sprite.
 */
using System;
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Core.Menus;
using Drarevex.Common;
using Drarevex.Common.CustomValues;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using DalraNia.Forms;
using Drarevex.Core.Languages;

namespace DalraNia.Controls
{
	/// <summary>
	/// Timeline row for one Sprite that also answers the editor's shortcut ids through IKeyControl.
	/// </summary>
	internal class TimelineSprite : HCControl, IKeyControl
	{
		/// <summary>
		/// Square button at the right edge of the row; a click opens the sprite menu and a drag
		/// starts a drag of the sprite.
		/// </summary>
		private FlatButton MyMenuButton = new FlatButton();
		/// <summary>
		/// Item positions are fixed by the order of AddItem calls in the constructor, and
		/// ShowSpriteMenu addresses the items by those positions.
		/// </summary>
		private PopupMenu MySpriteMenu = new PopupMenu();
		/// <summary>
		/// Position of the sprite within its layer, set by the owner; it stays -1 until then, and
		/// the move and delete commands rely on it being current.
		/// </summary>
		private int MyIndex = -1;
		private string MyIcon;
		private HCPoint GrabPoint = new HCPoint();
		private bool MyPressed;
		private bool MyOver;
		private bool MyShowDrop;
		/// <summary>
		/// True only when the "move to folder" submenu received at least one target layer and was
		/// added to the menu, which pushes Lock, Hidden and Delete one slot further down.
		/// </summary>
		private bool MyHasLayers;
		private Sprite MySprite;
		private ISceneHolder MyMovie;
		private HCMenuItem MyFolderMenuItem;

		/// <summary>
		/// Raised after IncreaseTime or DecreaseTime has changed the selected frame's time.
		/// </summary>
		public event VEmpty OnFramesChanged;

		/// <summary>
		/// Raised only when the clipboard holds "Drarevex.Frames" data; the handler does the actual
		/// paste.
		/// </summary>
		public event VEmpty OnPasteFrames;

		public event VSprite OnEditSprite;

		public TimelineSprite(ISceneHolder NewMovie, Sprite NewSprite)
		{
			MyMovie = NewMovie;
			MySprite = NewSprite;

			Selectable = true;
			IsSolid = true;

			MyMenuButton.Symbol = Symbols.Dots;
			MyMenuButton.Click += new VObject(MyMenuButton_Click);
			MyMenuButton.Drag += new VObject(MyMenuButton_Drag);
			Controls.Add(MyMenuButton);

			// Listens to global property changes so the tooltip and the drawing follow edits made
			// elsewhere; Dispose removes this handler.
			GlobalChange.OnValueChanged += new VObjectString(GlobalChange_OnValueChanged);

			// Item order gives these slots: 0 front, 1 forward, 2 backward, 3 back, 4 edit, 5
			// duplicate, 6 copy frames, 7 paste frames, 8 increase, 9 decrease, 10 insert, 11
			// remove time, 12 swap, then an optional folder item, then lock, hidden and delete.
			MySpriteMenu.AddItem(new HCMenuItem("~MoveToFront", "MoveToFront", "Top", OnSpriteMenuPress));
			MySpriteMenu.AddItem(new HCMenuItem("~MoveForward", "MoveForward", "Up", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.Add)));
			MySpriteMenu.AddItem(new HCMenuItem("~MoveBackward", "MoveBackward", "Down", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.Subtract)));
			MySpriteMenu.AddItem(new HCMenuItem("~MoveToBack", "MoveToBack", "Bottom", OnSpriteMenuPress));
			MySpriteMenu.AddItem(new HCMenuItem("~Edit", "Edit", "Edit", OnSpriteMenuPress));
			MySpriteMenu.AddItem(new HCMenuItem("~Duplicate", "Duplicate", "Copy", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.D)));
			MySpriteMenu.AddItem(new HCMenuItem("~CopyFrames", "CopyFrames", "Copy", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.C)));
			MySpriteMenu.AddItem(new HCMenuItem("~PasteFrames", "PasteFrames", "Paste", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.V)));
			MySpriteMenu.AddItem(new HCMenuItem("~IncreaseTime", "IncreaseTime", "AddTime", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.Right)));
			MySpriteMenu.AddItem(new HCMenuItem("~DecreaseTime", "DecreaseTime", "RemoveTime", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.Left)));
			MySpriteMenu.AddItem(new HCMenuItem("~InsertTime", "InsertTime", "AddTime", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.Alt, Keys.Right)));
			MySpriteMenu.AddItem(new HCMenuItem("~RemoveTime", "RemoveTime", "RemoveTime", OnSpriteMenuPress, new ShortcutKey(Keys.Control, Keys.Alt, Keys.Left)));
			MySpriteMenu.AddItem(new HCMenuItem("~Swap", "Swap", "Swap", OnSpriteMenuPress));
			// The folder submenu is built only once, here, so it lists the layers that exist and
			// are unlocked at construction time.
			if (MyMovie.CurrentScene.LayerCount > 1)
			{
				MyFolderMenuItem = new HCMenuItem("~MoveToFolder", "MoveToFolder", "AddFolder", OnSpriteMenuPress);
				for (int C = 0; C < MyMovie.CurrentScene.LayerCount; C++)
				{
					// A sprite can be moved only to a layer other than its own that is not locked;
					// each item's id is the layer index as a string, which OnFolderMenuPress
					// parses back.
					if (MyMovie.CurrentScene[C] != NewSprite.Parent && !MyMovie.CurrentScene[C].Lock)
					{
						MyHasLayers = true;
						MyFolderMenuItem.AddItem(new HCMenuItem(MyMovie.CurrentScene[C].Name, C.ToString(), "Folder", OnFolderMenuPress));
					}
				}
				if (MyHasLayers)
				{
					MySpriteMenu.AddItem(MyFolderMenuItem);
				}
			}

			MySpriteMenu.AddItem(new HCMenuItem("~Lock", "Lock", "Lock", OnSpriteMenuPress));
			MySpriteMenu.AddItem(new HCMenuItem("~Hidden", "Hidden", "Eye", OnSpriteMenuPress));
			MySpriteMenu.AddItem(new HCMenuItem("~Delete", "Delete", "Delete", OnSpriteMenuPress, new ShortcutKey(Keys.Delete), new ShortcutKey(Keys.Back)));

			AllowDrop = true;
			// The tooltip needs a sprite; GlobalChange_OnValueChanged creates it later if it is
			// missing here.
			if (MySprite != null)
			{
				Tip = new HCTooltip(new LangText(MySprite.ScriptId), new LangText(MySprite.ItemName));
			}
		}

		#region IKeyControl
		/// <summary>
		/// My utilized Key Control Types.
		/// </summary>
		public KeyControlTypes AllowedKeyTypes
		{
			get
			{
				// Declares the shortcut groups this control takes part in, so RunShortcut receives
				// ids from those groups.
				return KeyControlTypes.Edit | KeyControlTypes.Frame | KeyControlTypes.Layer | KeyControlTypes.Navigation | KeyControlTypes.Play;
			}
		}

		/// <summary>
		/// Run a shortcut based on its id
		/// </summary>
		public bool RunShortcut(string NewId)
		{
			HCForm MyHost = Controls.HostForm;
			switch (NewId)
			{
				case "Copy":
					// This is a frame content copy
					try
					{
						// Writes the currently selected frames as XML under a private clipboard
						// format; a failure is reported in a message box and not passed on.
						HCClipboard.SetData("Drarevex.Frames", LocalChange.Get(MyMovie).GetSelectedXml());
					}
					catch (Exception e)
					{
						MessageForm.Show(this, e.Message, Lang.Get("Error"), "Error", MessageBoxButtons.OK);
					}
					return true;
				case "Paste":
					// This is a frame content paste
					if (HCClipboard.ContainsData("Drarevex.Frames") && OnPasteFrames != null)
					{
						OnPasteFrames();
					}
					return true;

				case "Delete":
					// Rendering is suspended so that removing the sprite and clearing the
					// selection redraw once.
					MyHost.Rendering = false;

					Layer SpriteLayer = Sprite.Parent;
					// Undo is recorded before removal, while Index still gives the sprite's place
					// in the layer.
					LocalChange.Get(MyMovie).Undo.RemoveItem(SpriteLayer, Index, Sprite);
					SpriteLayer.RemoveSprite(Sprite);
					// A selected frame belonging to the deleted sprite must not stay selected.
					if (LocalChange.Get(MyMovie).SelectedFrame != null && LocalChange.Get(MyMovie).SelectedFrame.Parent == Sprite)
					{
                        LocalChange.Get(MyMovie).SelectedFrame = null;
					}

					MyHost.Rendering = true;
					return true;

				case "Duplicate":
					MyHost.Rendering = false;

					// The copy is inserted at the top of the same layer (index 0), and MoveToTime
					// brings the scene up to date at the current time.
					Sprite NewSprite = Sprite.Duplicate(Sprite.Parent, false);
					LocalChange.Get(MyMovie).Undo.AddItem(Sprite.Parent, 0, NewSprite);
					Sprite.Parent.AddSprite(0, NewSprite);
					MyMovie.MoveToTime(LocalChange.Get(MyMovie).Time);
					// When a frame of the original was selected, selection moves to the copy's
					// frame with the same time; if no time matches, the original frame stays
					// selected.
					if (LocalChange.Get(MyMovie).SelectedFrame != null && LocalChange.Get(MyMovie).SelectedFrame.Parent == Sprite)
					{
						for (int i = 0; i < NewSprite.Count; i++)
						{
							if (NewSprite[i].Time == LocalChange.Get(MyMovie).SelectedFrame.Time)
							{
								LocalChange.Get(MyMovie).SelectedFrame = NewSprite[i];
								break;
							}
						}
					}

					MyHost.Rendering = true;
					return true;
			}
			return false;
		}
		#endregion

		#region ProcessCmdKey
		/// <summary>
		/// Check for shortcut keys
		/// </summary>
		/// <param name="keyData"><see cref="HCMessage"/> that is being processed</param>
		/// <returns>True to indicate that the <see cref="KeyCodes"/> has been processed, false otherwise</returns>
		public override bool ProcessCmdKey(ShortcutKey keyData)
		{
			// Ctrl+Alt+Right and Ctrl+Alt+Left are checked before the modifiers are stripped,
			// because after stripping they would look the same as plain Right and Left.
			if (keyData == ShortcutKey.ControlAltRight)
			{
				InsertTime();
				return true;
			}
			if (keyData == ShortcutKey.ControlAltLeft)
			{
				RemoveTime();
				return true;
			}
			// A copy is stripped so that keyData itself is not changed; the Control state is then
			// read from the live keyboard, with the left Windows key counting as Control.
			ShortcutKey Clean = (ShortcutKey)keyData.Duplicate();
			Clean.RemoveModifiers();
			Keys FirstKey = Clean.GetFirstKey();

			bool Control = KeyboardInfo.IsPressed(Keys.ControlKey) || KeyboardInfo.IsPressed(Keys.LWin);

			switch (FirstKey)
			{
				case Keys.C:
					if (Control)
					{
						// This is a frame content copy
						try
						{
							HCClipboard.SetData("Drarevex.Frames", LocalChange.Get(MyMovie).GetSelectedXml());
						}
						catch (Exception e)
						{
							MessageForm.Show(this, e.Message, Lang.Get("Error"), "Error", MessageBoxButtons.OK);
						}
						return true;
					}
					// C or V without Control falls through and returns false, so the key goes on
					// to other handlers.
					break;

				case Keys.V:
					if (Control)
					{
						// This is a frame content paste
						if (HCClipboard.ContainsData("Drarevex.Frames") && OnPasteFrames != null)
						{
							OnPasteFrames();
						}
						return true;
					}
					break;
			}
			return false;
		}
		#endregion

		#region ShowDrop
		/// <summary>
		/// Get/Set if to draw the drag and drop indicator
		/// </summary>
		public bool ShowDrop
		{
			get
			{
				return MyShowDrop;
			}
			set
			{
				// Invalidates only when the value actually changes, so repeated drag-enter events
				// cause no extra redraws.
				if (MyShowDrop != value)
				{
					MyShowDrop = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region OnDragLeave
		/// <summary>
		/// Drag cursor left my window
		/// </summary>
		public override void OnDragLeave()
		{
			ShowDrop = false;
		}
		#endregion

		#region OnDragEnter
		/// <summary>
		/// Drag cursor entered my window
		/// </summary>
		/// <param name="drgevent">Drag arguments</param>
		public override void OnDragEnter(HCDragEvent drgevent)
		{
			// Only the first data format is read; a drag is accepted only when it holds a
			// NamedObject wrapping a Sprite other than this one.
			string[] Formats = drgevent.GetFormats();
			object Value = drgevent.GetData(Formats[0]);

			object DragObject = null;
			if (Value is NamedObject)
			{
				DragObject = ((NamedObject)Value).Object;
			}

			if (DragObject is Sprite && DragObject != Sprite)
			{
				drgevent.Effect = DragDropEffects.Move;
				ShowDrop = true;
			}
		}
		#endregion

		#region OnDragDrop
		/// <summary>
		/// Process the drag drop
		/// </summary>
		public override void OnDragDrop(HCDragEvent drgevent)
		{
			HCForm MyHost = (HCForm)Controls.HostForm;
			if (MyHost != null)
			{
				MyHost.Rendering = false;
			}
			ShowDrop = false;
			string[] Formats = drgevent.GetFormats();
			// Uses the same unwrapping as OnDragEnter, so only sprites dragged from other rows are
			// moved.
			object Value = drgevent.GetData(Formats[0]);

			object DragObject = null;
			if (Value is NamedObject)
			{
				DragObject = ((NamedObject)Value).Object;
			}

			if (DragObject is Sprite && DragObject != Sprite)
			{
                Sprite DraggedSprite = (Sprite)DragObject;
                Layer OldParent = DraggedSprite.Parent;
                int OldIndex = -1;
                // Finds where the dragged sprite currently sits in its old layer, for the undo
                // entry.
                for (int i = 0; i < OldParent.Count; i++)
                {
                    if (OldParent[i] == DraggedSprite)
                    {
                        OldIndex = i;
                        break;
                    }
                }
                // The drop lands just below this row. Within the same layer, removing the sprite
                // first shifts later items up by one; for example, a sprite at 1 dropped on the
                // row at 3 gives 4 - 1 = 3.
                int NewIndex = (Index + 1);
                if (DraggedSprite.ParentItem == Sprite.Parent && NewIndex > OldIndex)
                {
                    NewIndex--;
                }
                // Undo is recorded before the move; ParentItem is reassigned before the sprite is
                // added to the target layer.
                LocalChange.Get(MyMovie).Undo.MoveFolderItem(OldParent, Sprite.Parent, OldIndex, NewIndex, DraggedSprite);
                OldParent.RemoveSprite(DraggedSprite);
                DraggedSprite.ParentItem = Sprite.Parent;
                Sprite.Parent.AddSprite(NewIndex, DraggedSprite);
			}

			if (MyHost != null)
			{
				MyHost.Rendering = true;
			}
			base.OnDragDrop(drgevent);
		}
		#endregion

		#region OnFolderMenuPress
		/// <summary>
		/// Moves the sprite to the top (index 0) of the layer whose index is stored in the clicked
		/// item's Id.
		/// </summary>
		private void OnFolderMenuPress(object Sender, string NewId)
		{
			HCMenuItem ClickedItem = (HCMenuItem)Sender;
			int LayerIndex = Tools.ToInt(ClickedItem.Id);
			Sprite MovedSprite = Sprite;
			Layer OldParent = MovedSprite.Parent;
			Layer NewParent = MyMovie.CurrentScene[LayerIndex];
			LocalChange.Get(MyMovie).Undo.MoveFolderItem(OldParent, NewParent, Index, 0, MovedSprite);
			OldParent.RemoveSprite(MovedSprite);
			MovedSprite.ParentItem = NewParent;
			NewParent.AddSprite(0, MovedSprite);
		}
		#endregion

		#region Index
		/// <summary>
		/// Get/Set the index of the sprite that we are editing
		/// </summary>
		public int Index
		{
			get
			{
				return MyIndex;
			}
			set
			{
				MyIndex = value;
			}
		}
		#endregion

		#region GlobalChange_OnValueChanged
		/// <summary>
		/// Rendering is turned off for the whole handler and back on at its end, so at most one
		/// redraw happens per notification.
		/// </summary>
		private void GlobalChange_OnValueChanged(object Value1, string Value2)
		{
			Rendering = false;

			// A rename of this sprite's ScriptId or ItemName updates the tooltip, creating it if
			// the constructor had no sprite to build it from.
			if (Value1 == MySprite && (Value2 == "ScriptId" || Value2 == "ItemName"))
			{
				if (MySprite != null && Tip == null)
				{
					Tip = new HCTooltip(new LangText(MySprite.ScriptId), new LangText(MySprite.ItemName));
				}
				else if (MySprite != null && Tip != null)
				{
					Tip.Title = new LangText(MySprite.ScriptId);
					Tip.Text = new LangText(MySprite.ItemName);
				}
				Invalidate();
			}
			else if (Value1 == MySprite || Value2 == "Value")
			{
				Invalidate();
			}
			else if (Value1 is ILibraryItem)
			{
				Invalidate();
			}
			else if (Value1 is Library && Value2 == "Remove")
			{
				// After a library removal, the row redraws only when the sprite's item is gone, so
				// OnRender can draw the missing-item outline.
				if (!MyMovie.Library.Contains(MySprite.ItemName))
				{
					Invalidate();
				}
			}

			Rendering = true;
		}
		#endregion

		#region Sprite
		/// <summary>
		/// Get/Set the <see cref="Sprite"/> that we are working with
		/// </summary>
		public Sprite Sprite
		{
			get
			{
				return MySprite;
			}
			set
			{
				MySprite = value;
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up after ourselves
		/// </summary>
		public override void Dispose()
		{
			// Only the handlers added under these names are removed here before the base cleanup.
			GlobalChange.OnValueChanged -= new VObjectString(GlobalChange_OnValueChanged);
			MyMenuButton.Click -= new VObject(MyMenuButton_Click);

			base.Dispose();
		}
		#endregion

		#region MyMenuButton_Click
		private void MyMenuButton_Click(object Value)
		{
			// For an editable sprite whose frames are not yet selected, picks a frame at the
			// current time before the menu opens, so the frame items in the menu apply to it.
			if (!Sprite.Lock && !Sprite.Hidden)
			{
				if (LocalChange.Get(MyMovie).SelectedFrame == null || LocalChange.Get(MyMovie).SelectedFrame.Parent != Sprite)
				{
					if (Sprite.Count > 0)
					{
						Frame CurrentFrame = null;

						// Find out which frame is most appropriate to make current
						for (int i = 0; i < Sprite.Count; i++)
						{
							if (Sprite[i].Time <= LocalChange.Get(MyMovie).Time)
							{
								CurrentFrame = Sprite[i];
							}
						}

						LocalChange.Get(MyMovie).SelectedFrame = CurrentFrame;
						Invalidate();
					}
				}
			}

			ShowSpriteMenu(MyMenuButton.Left + MyMenuButton.Width / 2, MyMenuButton.Top + MyMenuButton.Height / 2);
		}
		#endregion

		#region ShowSpriteMenu
		/// <summary>
		/// X and Y are control coordinates for the popup. The menu is not shown while the row is
		/// invisible.
		/// </summary>
		private void ShowSpriteMenu(int X, int Y)
		{
			if (!Visible)
			{
				return;
			}

			if (Sprite == null)
			{
				LocalChange.Get(MyMovie).SelectedLayer = null;
			}
			else
			{
				// This shared SelectedLayer is what SpriteMover and Delete act on once an item is
				// picked.
				LocalChange.Get(MyMovie).SelectedLayer = Sprite.Parent;
			}

			// Check if we're locked, some of the options below don't apply then
			bool Lock = (Sprite == null || Sprite.Lock);
			bool Hidden = (Sprite == null || Sprite.Hidden);

			// Fill in the values based on what we are
			MySpriteMenu[0].Visible = !(Index == 0);
			MySpriteMenu[1].Visible = Index > 1;

			if (LocalChange.Get(MyMovie).SelectedLayer == null)
			{
				MySpriteMenu[2].Visible = false; // Move down
				MySpriteMenu[3].Visible = false; // Move to Back
				MySpriteMenu[5].Visible = !Lock; // Duplicate
				MySpriteMenu[6].Visible = false; // Copy frames
			}
			else
			{
				// With 5 sprites, move backward shows for indexes 0 to 2 and move to back for
				// indexes 0 to 3.
				MySpriteMenu[2].Visible = Index < LocalChange.Get(MyMovie).SelectedLayer.Count - 2;
				MySpriteMenu[3].Visible = !(Index == LocalChange.Get(MyMovie).SelectedLayer.Count - 1);
				MySpriteMenu[5].Visible = !Lock;
				MySpriteMenu[6].Visible = !Lock && LocalChange.Get(MyMovie).SelectedFrame != null;
			}

			// Insert and remove time show only for an unlocked sprite that uses the timeline.
			bool UsesTimeline = Sprite != null && Sprite.UseTimeline;
			MySpriteMenu[10].Visible = Lock ? false : UsesTimeline;
			MySpriteMenu[11].Visible = Lock ? false : UsesTimeline;

			// The clipboard check is wrapped because reading the clipboard can throw; on failure,
			// paste is hidden.
			try
			{
				// Checks the clipboard to see if it is pastable
				MySpriteMenu[7].Visible = (!Lock && HCClipboard.ContainsData("Drarevex.Frames"));
			}
			catch
			{
				MySpriteMenu[7].Visible = false;
			}

			if (LocalChange.Get(MyMovie).SelectedFrame == null || LocalChange.Get(MyMovie).SelectedFrame.Parent != Sprite)
			{
				MySpriteMenu[8].Visible = false;
				MySpriteMenu[9].Visible = false;
			}
			else
			{
				ITimelineFrame Previous = null;
				ITimelineFrame Next = null;
				ITimelineFrame Current = LocalChange.Get(MyMovie).SelectedFrame;
				// Finds the nearest earlier and the nearest later frame around the selected frame;
				// the later search stops at the first later frame met in collection order.
				for (int k = 0; k < Current.Parent.Count; k++)
				{
					if (Current != Current.Parent[k] && Current.Parent[k].Time < Current.Time)
					{
						Previous = Current.Parent[k];
					}
					else if (Current != Current.Parent[k] && Current.Parent[k].Time > Current.Time)
					{
						Next = Current.Parent[k];
						break;
					}
				}

				// Increase shows only when the next frame is more than 1/12 ahead. For example,
				// Current.Time 2 with the next frame at 2.05 gives a gap below 0.083, so the item is
				// hidden. Decrease needs a time above 1/1000 and a gap before it of more than
				// 1/12.
				MySpriteMenu[8].Visible = !Lock && UsesTimeline && Current.Time < CommonSettings.TimeLineMaxFrame / 12 && (Next == null || Next.Time > Current.Time + (1d / 12)); // Increase time
				MySpriteMenu[9].Visible = !Lock && UsesTimeline && Current.Time > (1d / 1000) && (Previous == null || Previous.Time < Current.Time - (1d / 12)); // Decrease time
			}

			MySpriteMenu[12].Visible = !Lock; // Swap

			// Change which menu we are looking at based on whether there are layers
			if (MyHasLayers)
			{
				MySpriteMenu[14].Checked = Lock;

				MySpriteMenu[15].Visible = !Lock; // Hidden
				MySpriteMenu[15].Checked = Hidden; // Hidden

				MySpriteMenu[16].Visible = !Lock; // Delete
			}
			else
			{
				MySpriteMenu[13].Checked = Lock;

				MySpriteMenu[14].Visible = !Lock; // Hidden
				MySpriteMenu[14].Checked = Hidden; // Hidden

				MySpriteMenu[15].Visible = !Lock; // Delete
			}

			Controls.HostForm.ShowPopup(MySpriteMenu, this, new HCPoint(X, Y));
		}
		#endregion

		#region SpriteMover
		/// <summary>
		/// Handles the direction mover
		/// </summary>
		/// <param name="Direction">String to pick off of</param>
		public void SpriteMover(string Direction)
		{
			HCForm MyHost = Controls.HostForm;
			MyHost.Rendering = false;
			Layer SpriteLayer = LocalChange.Get(MyMovie).SelectedLayer;

            switch (Direction)
            {
                case "MoveForward":
                    if (Index > 0)
                    {
                        LocalChange.Get(MyMovie).Undo.MoveItem(SpriteLayer, Index, Index - 1, Sprite);
                        SpriteLayer.RemoveSprite(Sprite);
                        SpriteLayer.AddSprite(Index - 1, Sprite);
                    }
                    break;
                case "MoveBackward":
                    if (Index < SpriteLayer.Count - 1)
                    {
                        LocalChange.Get(MyMovie).Undo.MoveItem(SpriteLayer, Index, Index + 1, Sprite);
                        SpriteLayer.RemoveSprite(Sprite);
                        SpriteLayer.AddSprite(Index + 1, Sprite);
                    }
                    break;
                case "MoveToFront":
                    if (Index > 0)
                    {
                        LocalChange.Get(MyMovie).Undo.MoveItem(SpriteLayer, Index, 0, Sprite);
                        SpriteLayer.RemoveSprite(Sprite);
                        SpriteLayer.AddSprite(0, Sprite);
                    }
                    break;
                case "MoveToBack":
                    // The undo target is Count - 1 before removal; after removal, adding at Count
                    // puts the sprite at that same last position.
                    LocalChange.Get(MyMovie).Undo.MoveItem(SpriteLayer, Index, SpriteLayer.Count - 1, Sprite);
                    SpriteLayer.RemoveSprite(Sprite);
                    SpriteLayer.AddSprite(SpriteLayer.Count, Sprite);
                    break;
            }

			MyHost.Rendering = true;
		}
		#endregion

		#region TimeMover
		/// <summary>
		/// Shifts every frame at or after the current time one unit later, but only when the last
		/// collected frame is still below TimeLineMaxFrame; undo is recorded for all of them first.
		/// </summary>
		private void InsertTime()
		{
			if (Sprite == null || !Sprite.UseTimeline)
			{
				return;
			}

			Frame[] After = GetFramesAfterTime();
			if (After.Length > 0 && After[After.Length - 1].Time < CommonSettings.TimeLineMaxFrame)
			{
				LocalChange.Get(MyMovie).Undo.ChangeProperty(After, "Time");
				for (int i = 0; i < After.Length; i++)
				{
					if (After[i].UseTimeline)
					{
						After[i].Time++;
					}
				}
			}
		}

		/// <summary>
		/// Shifts the collected frames one unit earlier, but only when the first of them lies
		/// strictly after the current time; for example, with time 5, frames at 7 and 9 become 6
		/// and 8, while a frame sitting at 5 blocks the shift.
		/// </summary>
		private void RemoveTime()
		{
			if (Sprite == null || !Sprite.UseTimeline)
			{
				return;
			}

			Frame[] After = GetFramesAfterTime();
			if (After.Length > 0 && After[0].Time > LocalChange.Get(MyMovie).Time)
			{
				LocalChange.Get(MyMovie).Undo.ChangeProperty(After, "Time");
				for (int i = 0; i < After.Length; i++)
				{
					if (After[i].UseTimeline)
					{
						After[i].Time--;
					}
				}
			}
		}

		/// <summary>
		/// Get the frames after the current time
		/// </summary>
		private Frame[] GetFramesAfterTime()
		{
			// Returns an empty array for a missing, empty or locked sprite, so time insertion and
			// removal do nothing on a locked sprite.
			if (Sprite == null || Sprite.Count == 0 || Sprite.Lock)
			{
				return new Frame[0];
			}
			else
			{
				List<Frame> Collected = new List<Frame>();
				for (int i = 0; i < Sprite.Count; i++)
				{
					// The test is inclusive, so a frame exactly at the current time is shifted
					// too.
					if (Sprite[i].Time >= LocalChange.Get(MyMovie).Time)
					{
						Collected.Add(Sprite[i]);
					}
				}

				Frame[] Frames = new Frame[Collected.Count];
				for (int i = 0; i < Collected.Count; i++)
				{
					Frames[i] = Collected[i];
				}
				return Frames;
			}
		}
		#endregion

		#region OnSpriteMenuPress
		private void OnSpriteMenuPress(object Sender, string NewId)
		{
			// SpriteLayer is the layer that ShowSpriteMenu stored; Delete removes the sprite from it.
			Layer SpriteLayer = LocalChange.Get(MyMovie).SelectedLayer;
			HCForm MyHost = Controls.HostForm;

			switch (NewId)
			{
				case "InsertTime":
					InsertTime();
					break;

				case "RemoveTime":
					RemoveTime();
					break;

				case "Edit":
					if (OnEditSprite != null)
					{
						OnEditSprite(Sprite);
					}
					break;

				case "CopyFrames":
					// This is a frame content copy
					try
					{
						HCClipboard.SetData("Drarevex.Frames", LocalChange.Get(MyMovie).GetSelectedXml());
					}
					catch (Exception e)
					{
						MessageForm.Show(this, e.Message, Lang.Get("Error"), "Error", MessageBoxButtons.OK);
					}
					break;

				case "PasteFrames":
					// This is a frame content paste
					if (HCClipboard.ContainsData("Drarevex.Frames") && OnPasteFrames != null)
					{
						OnPasteFrames();
					}
					break;

				case "MoveForward":
				case "MoveBackward":
				case "MoveToFront":
				case "MoveToBack":
					SpriteMover(NewId);
					break;

				case "IncreaseTime":
					// Moves only the selected frame by one unit, with undo recorded first;
					// OnFramesChanged then lets listeners refresh.
					if (Sprite != null && Sprite.UseTimeline && LocalChange.Get(MyMovie).SelectedFrame != null)
					{
						MyHost.Rendering = false;

						LocalChange.Get(MyMovie).Undo.ChangeProperty(LocalChange.Get(MyMovie).SelectedFrame, "Time");
						LocalChange.Get(MyMovie).SelectedFrame.Time++;

						if (OnFramesChanged != null)
						{
							OnFramesChanged();
						}

						MyHost.Rendering = true;
					}
					break;

				case "DecreaseTime":
					if (Sprite != null && Sprite.UseTimeline && LocalChange.Get(MyMovie).SelectedFrame != null)
					{
						MyHost.Rendering = false;

						LocalChange.Get(MyMovie).Undo.ChangeProperty(LocalChange.Get(MyMovie).SelectedFrame, "Time");
						LocalChange.Get(MyMovie).SelectedFrame.Time--;

						if (OnFramesChanged != null)
						{
							OnFramesChanged();
						}

						MyHost.Rendering = true;
					}
					break;

				case "Duplicate":
					MyHost.Rendering = false;

					// Unlike the Duplicate shortcut, this path leaves the frame selection on the
					// original sprite.
					Sprite NewSprite = Sprite.Duplicate(Sprite.Parent, false);
					LocalChange.Get(MyMovie).Undo.AddItem(Sprite.Parent, 0, NewSprite);
					Sprite.Parent.AddSprite(0, NewSprite);
					MyMovie.MoveToTime(LocalChange.Get(MyMovie).Time);

					MyHost.Rendering = true;
					break;

				case "Swap":
					// The dialog is given the library, whether the current item is a sound, and
					// whether the scene's change mode is Limited; the item is replaced, with undo,
					// only on OK with a different name.
					SwapForm SwapDialog = SwapForm.Create(MyMovie.Library, MyMovie.Library.IsSound(Sprite.ItemName), MyMovie.ChangeName == ISceneNames.Limited);
					if (SwapDialog.ShowDialog(Controls.HostForm) == DialogResult.OK && Sprite.ItemName != SwapDialog.Value)
					{
						LocalChange.Get(MyMovie).Undo.ChangeProperty(Sprite, "ItemName");
						Sprite.ItemName = SwapDialog.Value;
					}
					break;

				case "Delete":
					MyHost.Rendering = false;

					LocalChange.Get(MyMovie).Undo.RemoveItem(SpriteLayer, Index, Sprite);
					SpriteLayer.RemoveSprite(Sprite);
					if (LocalChange.Get(MyMovie).SelectedFrame != null && LocalChange.Get(MyMovie).SelectedFrame.Parent == Sprite)
					{
                        LocalChange.Get(MyMovie).SelectedFrame = null;
					}

					MyHost.Rendering = true;
					break;

				case "Lock":
					MyHost.Rendering = false;

					// Locking or hiding clears a selected frame of this sprite, because locked or
					// hidden sprites are not edited through their frames.
					Sprite.Lock = !Sprite.Lock;
					if (LocalChange.Get(MyMovie).SelectedFrame != null && LocalChange.Get(MyMovie).SelectedFrame.Parent == Sprite)
					{
                        LocalChange.Get(MyMovie).SelectedFrame = null;
					}

					MyHost.Rendering = true;
					break;

				case "Hidden":
					MyHost.Rendering = false;

					Sprite.Hidden = !Sprite.Hidden;
					if (LocalChange.Get(MyMovie).SelectedFrame != null && LocalChange.Get(MyMovie).SelectedFrame.Parent == Sprite)
					{
                        LocalChange.Get(MyMovie).SelectedFrame = null;
					}

					MyHost.Rendering = true;
					break;
			}
		}
		#endregion

		#region OnObjectGotFocus
		/// <summary>
		/// Get if we have the selected item
		/// </summary>
		protected override void OnGotFocus()
		{
			Invalidate();
		}
		#endregion

		#region OnObjectLostFocus
		/// <summary>
		/// Lost the selected item
		/// </summary>
		protected override void OnLostFocus()
		{
			Invalidate();
		}
		#endregion

		#region OnMouseEnter
		/// <summary>
		/// Handles processing when the mouse enters the control
		/// </summary>
		public override void OnMouseEnter()
		{
			MyOver = true;
			Invalidate();
		}
		#endregion

		#region OnMouseLeave
		/// <summary>
		/// Handles processing when the mouse leaves the control
		/// </summary>
		public override void OnMouseLeave()
		{
			MyOver = false;
			Invalidate();
		}
		#endregion

		#region OnMouseDown
		/// <summary>
		/// Handles processing when the mouse presses down on the control
		/// </summary>
		/// <param name="e">Arguments</param>
		public override void OnMouseDown(HCMouseEvent e)
		{
			// Select a key-frame
			if (!Sprite.Lock && !Sprite.Hidden)
			{
				if (LocalChange.Get(MyMovie).SelectedFrame == null || LocalChange.Get(MyMovie).SelectedFrame.Parent != Sprite)
				{
					if (Sprite.Count > 0)
					{
						Frame CurrentFrame = null;
						
						// Find out which frame is most appropriate to make current
						for (int i = 0; i < Sprite.Count; i++)
						{
							if (Sprite[i].Time <= LocalChange.Get(MyMovie).Time)
							{
								CurrentFrame = Sprite[i];
							}
						}

                        LocalChange.Get(MyMovie).SelectedFrame = CurrentFrame;
					}
				}
			}

			Focus();
			Invalidate();
			// A left or other non-right press marks the row as pressed for drawing and dragging and
			// records where the drag starts; a right press opens the menu at the cursor.
			if (e == null || e.Button != System.Windows.Forms.MouseButtons.Right)
			{
				Pressed = true;
				if (e != null)
				{
					GrabPoint = new HCPoint(e.X, e.Y);
				}
			}
			else
			{
				ShowSpriteMenu(e.X, e.Y);
			}
		}
		#endregion

		#region OnMouseMove
		/// <summary>
		/// Handles processing when the mouse moves in the control
		/// </summary>
		/// <param name="e">Arguments</param>
		public override void OnMouseMove(HCMouseEvent e)
		{
			if (Pressed)
			{
				// A drag begins only after the cursor has moved more than 2 pixels from GrabPoint
				// on both axes.
				if (e.X < GrabPoint.X - 2 || e.X > GrabPoint.X + 2)
				{
					if (e.Y < GrabPoint.Y - 2 || e.Y > GrabPoint.Y + 2)
					{
						MyMenuButton_Drag(null);
					}
				}
			}
		}
		#endregion

		#region MyMenuButton_Drag
		void MyMenuButton_Drag(object Value)
		{
			// Clears the pressed look before the drag starts.
			if (Pressed)
			{
				Pressed = false;
				Invalidate();
			}
			Tools.WriteLine("Start Drag");
			if (Sprite != null && Parent != null)
			{
				// The sprite travels wrapped in a NamedObject, which OnDragEnter and OnDragDrop on
				// the other rows unwrap.
				DoDragDrop(new NamedObject(Sprite.ItemName, Sprite), DragDropEffects.Move | DragDropEffects.Copy, Parent);
			}
		}
		#endregion

		#region OnMouseUp
		/// <summary>
		/// Handles processing when the mouse is released on the control
		/// </summary>
		/// <param name="e">Arguments</param>
		public override void OnMouseUp(HCMouseEvent e)
		{
			Pressed = false;

			HCForm MyHost = null;
			if (Controls.HostForm != null)
			{
				MyHost = (HCForm)Controls.HostForm;
			}

			if (MyHost != null)
			{
				MyHost.Rendering = false;
			}
			Invalidate();
			// A null event comes from OnKeyUp when Return is released, and opens the menu at the
			// button's centre.
			if (e == null)
			{
				ShowSpriteMenu(MyMenuButton.Left + MyMenuButton.Width / 2, MyMenuButton.Top + MyMenuButton.Height / 2);
			}
			else if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				ShowSpriteMenu(e.X, e.Y);
			}

			if (MyHost != null)
			{
				MyHost.Rendering = true;
			}
		}
		#endregion

		#region OnKeyDown
		/// <summary>
		/// Handles processing when a key down message is received by the control
		/// </summary>
		/// <param name="e">Arguments</param>
		public override void OnKeyDown(HCKeyEvent e)
		{
			// Return draws the row as pressed; releasing it goes through OnMouseUp(null), which
			// opens the menu.
			if (e.Key.IsReturn)
			{
				Pressed = true;
				Invalidate();
			}
			base.OnKeyDown(e);
		}
		#endregion

		#region OnKeyUp
		/// <summary>
		/// Handles processing when a key up message is received by the control
		/// </summary>
		/// <param name="e">Arguments</param>
		public override void OnKeyUp(HCKeyEvent e)
		{
			if (e.Key.IsReturn)
			{
				OnMouseUp(null);
			}
			else if (e.Key.IsApps)
			{
				ShowSpriteMenu(MyMenuButton.Left + MyMenuButton.Width / 2, MyMenuButton.Top + MyMenuButton.Height / 2);
			}
			base.OnKeyUp(e);
		}
		#endregion

		#region Pressed
		/// <summary>
		/// Gets/Sets the value indicating that we are currently pressed
		/// </summary>
		bool Pressed
		{
			get
			{
				return MyPressed;
			}
			set
			{
				MyPressed = value;
			}
		}
		#endregion

		#region Icon
		/// <summary>
		/// Holds the string name of the icon for this sprite
		/// </summary>
		public string Icon
		{
			get
			{
				return MyIcon;
			}
			set
			{
				MyIcon = value;
			}
		}
		#endregion

		#region OnResize
		/// <summary>
		/// Handles processing when the control is resized.
		/// </summary>
		protected override void OnResize()
		{
			// Keeps the menu button square at the right edge; with Width 200 and Height 24 it is
			// placed at x 178, y 2, and is 19 by 19.
			MyMenuButton.Bounds = new HCRectangle(Width - Height + 2, 2, Height - 5, Height - 5);
		}
		#endregion

		#region OnRender
		/// <summary>
		/// Handles processing when the control is rendered
		/// </summary>
		/// <param name="e">Arguments</param>
		public override void OnRender(HCEvent e)
		{
			// OffsetX is the running x offset where the preview starts; each status or item icon drawn
			// advances it by Height - 4.
			int OffsetX = 0;

			// Draw the rectangle
			if (Pressed)
			{
				Art.DrawRecButton(e.Graphics, new HCRectangle(0, 0, Width - 1, Height - 1), PushButtonState.Pressed);
			}
			else if (Focused)
			{
				Art.DrawRecButton(e.Graphics, new HCRectangle(0, 0, Width - 1, Height - 1), PushButtonState.Default);
			}
			else if (MyOver)
			{
				Art.DrawRecButton(e.Graphics, new HCRectangle(0, 0, Width - 1, Height - 1), PushButtonState.Hot);
			}
			else
			{
				e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, new HCRectangle(0, 0, Width - 1, Height - 1));
			}

			e.Graphics.DrawLine(ArtColors.BorderPen, 0, Height - 1, Width, Height - 1);
			e.Graphics.DrawLine(ArtColors.BorderPen, Width - 1, 0, Width - 1, Height);

			HCImage ItemIcon = null;

			// EditableItem is null when the library has no item under the sprite's name, and the
			// missing-item branch below draws for that case.
			IEditableObject EditableItem = (IEditableObject)MyMovie.Library[MySprite.ItemName];

			// Lock takes precedence over hidden, and either one replaces the item icon.
			if (Sprite.Lock)
			{
				Art.DrawImageInCentre(e.Graphics, ImageManager.Get("Lock"), new HCRectangle(OffsetX, 2, Height - 6, Height - 6), 2);
				OffsetX += Height - 4;
			}
			else if (Sprite.Hidden)
			{
				Art.DrawImageInCentre(e.Graphics, ImageManager.Get("Eye"), new HCRectangle(OffsetX, 2, Height - 6, Height - 6), 2);
				OffsetX += Height - 4;
			}
			else if (EditableItem != null && Art.ShowNestIcons)
			{
				// The icon is requested in its second form only when the row is idle and the
				// interface is Orng.
				ItemIcon = ImageManager.Get(EditableItem.GetEditorImage(), (!MyOver && !Focused && !Pressed && ArtColors.Interface == Interfaces.Orng));
				Art.DrawImageInCentre(e.Graphics, ItemIcon, new HCRectangle(OffsetX, 2, Height - 6, Height - 6));
				OffsetX += Height - 4;
			}

			if (EditableItem == null)
			{
				// Draw missing image rectangle
				HCPen OutlinePen = ArtColors.CurrentGUI.GetPen(100);
				OutlinePen.DashStyle = BorderTypes.Dot;
				e.Graphics.DrawRectangle(OutlinePen, new HCRectangle(2, 2, Height - 6, Height - 6));
				OutlinePen.Dispose();

				Art.DrawTextInCenterLeft(e.Graphics, MySprite.ItemName, Art.TextHeight, ArtColors.GetTextBrush((MyOver || Focused), Pressed, Sprite.Lock), new HCRectangle(Height, 0, Width - Height, Height));
			}
			else
			{
				ILibraryItem Item = (ILibraryItem)EditableItem;

				// Render Item
				if (Sprite == null || string.IsNullOrEmpty(Sprite.ScriptId))
				{
					if (Item.ContainsImages)
					{
						EditableItem.RenderPreview(e.Graphics, new HCRectangle(OffsetX, 1, Width - OffsetX - Height, Height - 3), Sprite.ItemName, null, ArtColors.GetTextBrush((MyOver || Focused), Pressed, Sprite.Lock), MyMovie.Library);
					}
					else
					{
						EditableItem.RenderPreview(e.Graphics, new HCRectangle(OffsetX, 1, Width - OffsetX - Height, Height - 3), Sprite.ItemName, null, ArtColors.GetTextBrush((MyOver || Focused), Pressed, Sprite.Lock), null);
					}
				}
				else
				{
					if (Item.ContainsImages)
					{
						EditableItem.RenderPreview(e.Graphics, new HCRectangle(OffsetX, 1, Width - OffsetX - Height, Height - 3), Sprite.ItemName, Sprite.ScriptId, ArtColors.GetTextBrush((MyOver || Focused), Pressed, Sprite.Lock), MyMovie.Library);
					}
					else
					{
						EditableItem.RenderPreview(e.Graphics, new HCRectangle(OffsetX, 1, Width - OffsetX - Height, Height - 3), Sprite.ItemName, Sprite.ScriptId, ArtColors.GetTextBrush((MyOver || Focused), Pressed, Sprite.Lock), null);
					}
				}
			}

			// Draw the drop indicator
			if (ShowDrop)
			{
				// The drop line is drawn last so that it stays on top of the preview.
				e.Graphics.DrawLine(Art.DropPen, 1, Height - 2, Width - 1, Height - 2);
			}

			base.OnRender(e);
		}
		#endregion
	}
}
