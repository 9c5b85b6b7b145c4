/*
 * The timeline of a scene holder: a label column with a row for each layer (and its sprites and
 * scripts) and, to the right, the frames of each row on a time ruler. TimeLineLeft shifts the
 * time part when the timeline scrolls; the events report edits, drops and requests to scroll.
 *
 * Refresh builds the rows from the holder's current scene: the script row first, then each layer
 * row with the rows of its sprites under it (shown while the layer is open and unlocked). The
 * rows draw and edit the labels; this control draws the time part itself (a bar for each sprite,
 * its key frames, the scripts and the current time) and turns clicks and drags there into the
 * current time, the selected frames and moved frames; a double click there adds a key frame to a
 * sprite or a script to the scene, and the rows' Paste pastes copied frames. The model does not
 * announce added, removed or moved layers and sprites: whenever the panel repaints (edits turn
 * the form's Rendering off and back on, which repaints) or a change is broadcast through
 * GlobalChange, a scene whose layers, sprites or layer locks no longer match the rows gets its
 * rows built again, once the event that made the change is over.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Keys = Drarevex.Core.Keys;

namespace DalraNia.Controls {
	internal class TimeLineLabels : HCControl, IKeyControl {
		public event VSprite OnEditSprite;
		public event VEmpty OnEditFrame;
		public event VObjectObject OnDropLibraryItem;
		/// <summary>
		/// A row should be scrolled into view.
		/// </summary>
		public event VControl OnShow;
		/// <summary>
		/// The current time should be scrolled into view.
		/// </summary>
		public event VEmpty OnScrollToTime;
		/// <summary>
		/// Asks to scroll the time part by the given number of pixels.
		/// </summary>
		public event VInt OnScroll;
		public event VEmpty OnScrollWidthChanged;
		/// <summary>
		/// The mouse is dragged with a button down; gives the position in this control.
		/// </summary>
		public event VObjectMouse MouseDrag;
		public new event VObject SizeChanged;

		/// <summary>
		/// Width of the label column; the time part starts here. TimelineScroll starts its
		/// horizontal bar at the same offset (its LabelWidth).
		/// </summary>
		private const int LabelWidth = 225;

		private ISceneHolder MyMovie;
		private int MyZoom = 8;
		private int MyTimeLineLeft;
		/// <summary>
		/// The TimeLineWidth last reported through OnScrollWidthChanged.
		/// </summary>
		private int MyTimeLineWidth = -1;

		/// <summary>
		/// The scene the rows were built for; null until Refresh finds a movie.
		/// </summary>
		private Scene MyScene;
		private TimelineScript MyScript;
		private List<TimelineLayer> MyLayers = new List<TimelineLayer>();
		/// <summary>
		/// Every row, from the top, and the rows OnResize shows.
		/// </summary>
		private List<HCControl> MyRows = new List<HCControl>();
		private List<HCControl> MyShownRows = new List<HCControl>();

		/// <summary>
		/// True while a button is down in the time part.
		/// </summary>
		private bool MyPressed;
		/// <summary>
		/// The row last pressed in the time part (null below the rows).
		/// </summary>
		private HCControl MyPressedRow;
		/// <summary>
		/// The frames moved by the drag under way, their times when it started, and the time the
		/// drag started at; MyDragMoved tells whether the undo step is recorded yet.
		/// </summary>
		private ITimelineFrame[] MyDragFrames;
		private int[] MyDragTimes;
		private int MyDragStart;
		private bool MyDragMoved;
		/// <summary>
		/// True while a Refresh is posted to run after the current event.
		/// </summary>
		private bool MyRefreshPosted;

		public TimeLineLabels() {
			IsSolid = true;
			ParentChanged += new EventHandler(TimeLineLabels_ParentChanged);
			GlobalChange.OnItemChanged += new VString(GlobalChange_OnItemChanged);
			GlobalChange.OnValueChanged += new VObjectString(GlobalChange_OnValueChanged);
			Art.OnInterfaceSizeChanged += new VEmpty(OnResize);
		}

		public ISceneHolder Movie {
			get { return MyMovie; }
			set { MyMovie = value; }
		}

		/// <summary>
		/// The width in pixels of one frame.
		/// </summary>
		public int Zoom {
			get { return MyZoom; }
			set {
				MyZoom = value;
				CheckWidth();
				Invalidate();
			}
		}

		/// <summary>
		/// The x offset of the time part (0 or negative).
		/// </summary>
		public int TimeLineLeft {
			get { return MyTimeLineLeft; }
			set {
				if (MyTimeLineLeft != value) {
					MyTimeLineLeft = value;
					Invalidate(new HCRectangle(LabelWidth, 0, Width - LabelWidth, Height));
				}
			}
		}

		/// <summary>
		/// The full width in pixels of the time part.
		/// </summary>
		public int TimeLineWidth {
			get {
				// Up to the later of the scene's end and the current time, plus one view's width
				// so that the last frame can be scrolled to the left edge.
				int Last = 0;
				if (MyScene != null) {
					Last = Math.Max(MyMovie.CurrentScene.LastTime, LocalChange.Get(MyMovie).Time);
				}
				return Last * Zoom + Width - LabelWidth;
			}
		}

		/// <summary>
		/// Sets Scroll so that Time is in view.
		/// </summary>
		public void ScrollToTime(ScrollPlus Scroll, int Time) {
			int View = Width - LabelWidth;
			int X = Time * Zoom;
			int Value = Scroll.Value;
			if (X < Value) {
				Value = X;
			} else if (X + Zoom > Value + View) {
				Value = X + Zoom - View;
			}
			Scroll.Value = Value;
		}

		/// <summary>
		/// Lengthens the selected frame by one step, scrolling Scroll to keep it in view.
		/// </summary>
		public void IncreaseTime(ScrollPlus Scroll) {
			MoveSelectedFrame(Scroll, 1);
		}

		public void DecreaseTime(ScrollPlus Scroll) {
			MoveSelectedFrame(Scroll, -1);
		}

		/// <summary>
		/// Selects the row of Layer, and starts renaming it when Rename is true.
		/// </summary>
		public void SelectLayer(Layer Layer, bool Rename) {
			EnsureRows();
			LocalChange.Get(MyMovie).SelectedLayer = Layer;
			for (int I = 0; I < MyLayers.Count; I++) {
				if (MyLayers[I].Layer == Layer) {
					MyLayers[I].Focus();
					if (OnShow != null) {
						OnShow(MyLayers[I]);
					}
					if (Rename) {
						MyLayers[I].StartRename();
					}
				}
			}
		}

		/// <summary>
		/// Runs the sprite menu command Id on the selected sprite (for example "Move Forward").
		/// </summary>
		public void MoveSprite(string Id) {
			ITimelineFrame Selected = LocalChange.Get(MyMovie).SelectedFrame;
			if (Selected != null && !Selected.IsScript) {
				EnsureRows();
				TimelineSprite Row = FindSprite(Selected.Parent);
				// The row moves the sprite within the selected layer.
				LocalChange.Get(MyMovie).SelectedLayer = Selected.Parent.Parent;
				Row.SpriteMover(Id.Replace(" ", ""));
			}
		}

		/// <summary>
		/// Removes the sprites of the selected frames from their layers, and the selected scripts
		/// from the scene, with undo.
		/// </summary>
		public void DeleteFrame() {
			ITimelineFrame[] Selected = LocalChange.Get(MyMovie).GetSelectedFrames(true);
			HCForm Host = Controls.HostForm;
			Host.Rendering = false;
			for (int I = 0; I < Selected.Length; I++) {
				if (Selected[I].IsScript) {
					FrameScripts Scripts = MyMovie.CurrentScene.Scripts;
					LocalChange.Get(MyMovie).Undo.RemoveItem(Scripts, 0, Selected[I]);
					Scripts.Remove((ScriptFrame)Selected[I]);
				} else {
					Sprite Item = Selected[I].Parent;
					Layer Parent = Item.Parent;
					int Index = IndexOf(Parent, Item);
					// Two selected frames of one sprite: the sprite is gone after the first.
					if (Index >= 0) {
						LocalChange.Get(MyMovie).Undo.RemoveItem(Parent, Index, Item);
						Parent.RemoveSprite(Item);
					}
				}
			}
			LocalChange.Get(MyMovie).SelectedFrame = null;
			Host.Rendering = true;
		}

		/// <summary>
		/// The timeline's keys, and Delete for the selected frames (reached from the script row,
		/// which has no commands of its own).
		/// </summary>
		public KeyControlTypes AllowedKeyTypes {
			get { return KeyControlTypes.TimelineAllow | KeyControlTypes.Delete; }
		}

		public bool RunShortcut(string NewId) {
			if (NewId == "Delete") {
				DeleteFrame();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Duplicates the sprite of the selected frame, as its row's Duplicate does.
		/// </summary>
		public void Duplicate() {
			ITimelineFrame Selected = LocalChange.Get(MyMovie).SelectedFrame;
			if (Selected != null && !Selected.IsScript) {
				EnsureRows();
				FindSprite(Selected.Parent).RunShortcut("Duplicate");
			}
		}

		/// <summary>
		/// Builds the rows again from the current scene of Movie; with no movie there are none.
		/// </summary>
		public new void Refresh() {
			Rendering = false;
			ClearRows();
			if (MyMovie != null) {
				MyScene = MyMovie.CurrentScene;

				MyScript = new TimelineScript(MyMovie);
				MyScript.OnFramesChanged += new VEmpty(Row_OnFramesChanged);
				MyScript.OnPasteFrames += delegate { Row_OnPasteFrames(null, null); };
				AddRow(MyScript);

				for (int I = 0; I < MyScene.LayerCount; I++) {
					Layer Item = MyScene[I];
					TimelineLayer Row = new TimelineLayer(MyMovie);
					Row.Layer = Item;
					Row.Index = I;
					Row.Text = Item.Name;
					Row.Lock = Item.Lock;
					Row.Open = Item.Open;
					Row.OnOpenChanged += new VObject(Layer_OnOpenChanged);
					Row.OnDropLibraryItem += new VObjectObject(Layer_OnDropLibraryItem);
					Row.OnPasteFrames += delegate { Row_OnPasteFrames(Item, null); };
					AddRow(Row);
					MyLayers.Add(Row);

					for (int J = 0; J < Item.Count; J++) {
						TimelineSprite SpriteRow = new TimelineSprite(MyMovie, Item[J]);
						SpriteRow.Index = J;
						SpriteRow.OnEditSprite += new VSprite(Sprite_OnEditSprite);
						SpriteRow.OnFramesChanged += new VEmpty(Row_OnFramesChanged);
						SpriteRow.OnPasteFrames += delegate { Row_OnPasteFrames(null, SpriteRow.Sprite); };
						AddRow(SpriteRow);
						Row.Add(SpriteRow);
					}
				}
			}
			OnResize();
			Rendering = true;
		}

		public override void Dispose() {
			GlobalChange.OnItemChanged -= new VString(GlobalChange_OnItemChanged);
			GlobalChange.OnValueChanged -= new VObjectString(GlobalChange_OnValueChanged);
			Art.OnInterfaceSizeChanged -= new VEmpty(OnResize);
			ClearRows();
			base.Dispose();
		}

		#region Rows

		private void AddRow(HCControl Row) {
			((Control)Row).GotFocus += new EventHandler(Row_GotFocus);
			Controls.Add(Row);
			MyRows.Add(Row);
		}

		/// <summary>
		/// Removes and disposes every row; the rows unhook themselves from GlobalChange.
		/// </summary>
		private void ClearRows() {
			for (int I = 0; I < MyRows.Count; I++) {
				Controls.Remove(MyRows[I]);
				MyRows[I].Dispose();
			}
			MyRows.Clear();
			MyShownRows.Clear();
			MyLayers.Clear();
			MyScript = null;
			MyScene = null;
		}

		/// <summary>
		/// Whether the scene, its layers (or their locks) or their sprites differ from the rows.
		/// </summary>
		private bool RowsDiffer() {
			Scene Current = MyMovie.CurrentScene;
			if (Current != MyScene || Current.LayerCount != MyLayers.Count) {
				return true;
			}
			for (int I = 0; I < MyLayers.Count; I++) {
				TimelineLayer Row = MyLayers[I];
				if (Row.Layer != Current[I] || Row.Lock != Current[I].Lock || Row.Count != Current[I].Count) {
					return true;
				}
				for (int J = 0; J < Row.Count; J++) {
					if (Row[J].Sprite != Current[I][J]) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the rows again now when they differ from the scene, for the methods that work
		/// through a row.
		/// </summary>
		private void EnsureRows() {
			if (RowsDiffer()) {
				Refresh();
			}
		}

		/// <summary>
		/// Builds the rows again once the event under way is over (a row may be handling it), when
		/// they still differ from the scene then; at once while the panel has no window yet.
		/// </summary>
		private void RequestRefresh() {
			if (!IsHandleCreated) {
				Refresh();
			} else if (!MyRefreshPosted) {
				MyRefreshPosted = true;
				BeginInvoke(new MethodInvoker(PostedRefresh));
			}
		}

		private void PostedRefresh() {
			MyRefreshPosted = false;
			if (MyScene != null && RowsDiffer()) {
				Refresh();
			}
		}

		private TimelineSprite FindSprite(Sprite Item) {
			for (int I = 0; I < MyLayers.Count; I++) {
				for (int J = 0; J < MyLayers[I].Count; J++) {
					if (MyLayers[I][J].Sprite == Item) {
						return MyLayers[I][J];
					}
				}
			}
			return null;
		}

		private static int IndexOf(Layer Parent, Sprite Item) {
			for (int I = 0; I < Parent.Count; I++) {
				if (Parent[I] == Item) {
					return I;
				}
			}
			return -1;
		}

		/// <summary>
		/// The shown row at Y, or null below the rows.
		/// </summary>
		private HCControl RowAt(int Y) {
			for (int I = 0; I < MyShownRows.Count; I++) {
				HCControl Row = MyShownRows[I];
				if (Y >= Row.Top && Y < Row.Top + Row.Height) {
					return Row;
				}
			}
			return null;
		}

		#endregion

		#region Events

		/// <summary>
		/// Any change may have added, removed or moved layers or sprites (or changed a layer's lock
		/// or name): the rows are rebuilt when they no longer match the scene, else brought up to
		/// date and repainted. A new time of the holder ("MovieTime", "TimelineTime") may lengthen
		/// the time part and is scrolled into view.
		/// </summary>
		private void GlobalChange_OnItemChanged(string Name) {
			if (MyScene != null) {
				UpdateRows();
				if (Name == MyMovie.ChangeName + "Time" && OnScrollToTime != null) {
					OnScrollToTime();
				}
			}
		}

		private void GlobalChange_OnValueChanged(object Item, string Name) {
			if (MyScene != null) {
				UpdateRows();
			}
		}

		private void UpdateRows() {
			if (RowsDiffer()) {
				RequestRefresh();
			} else {
				for (int I = 0; I < MyLayers.Count; I++) {
					MyLayers[I].Text = MyLayers[I].Layer.Name;
				}
				OnResize();
				Invalidate();
			}
		}

		private void TimeLineLabels_ParentChanged(object sender, EventArgs e) {
			Control Holder = ((Control)this).Parent;
			if (Holder != null) {
				Holder.Resize += new EventHandler(Holder_Resize);
				Width = Holder.Width;
			}
		}

		/// <summary>
		/// The panel is as wide as the container that clips it and at least as high;
		/// TimelineScroll sets its offset (Top) and TimeLineLeft.
		/// </summary>
		private void Holder_Resize(object sender, EventArgs e) {
			Width = ((Control)sender).Width;
			OnResize();
		}

		private void Row_GotFocus(object sender, EventArgs e) {
			if (OnShow != null) {
				OnShow((HCControl)sender);
			}
		}

		private void Layer_OnOpenChanged(object Value) {
			OnResize();
		}

		private void Layer_OnDropLibraryItem(object Value1, object Value2) {
			if (OnDropLibraryItem != null) {
				OnDropLibraryItem(Value1, Value2);
			}
		}

		private void Sprite_OnEditSprite(Sprite NewSprite) {
			if (OnEditSprite != null) {
				OnEditSprite(NewSprite);
			}
		}

		/// <summary>
		/// A row moved the selected frame in time: the time part and the frame's title change.
		/// </summary>
		private void Row_OnFramesChanged() {
			CheckWidth();
			Invalidate();
			if (OnEditFrame != null) {
				OnEditFrame();
			}
		}

		/// <summary>
		/// The rows leave pasting the "Drarevex.Frames" clipboard XML to this panel: at the current
		/// time, on a sprite's row into that sprite (Target), on a layer's row as new sprites of
		/// that layer, on the script row only the scripts (scripts always join the scene).
		/// </summary>
		private void Row_OnPasteFrames(Layer TargetLayer, Sprite Target) {
			HCForm Host = Controls.HostForm;
			Host.Rendering = false;
			LocalChange.Get(MyMovie).PasteXml((string)HCClipboard.GetData("Drarevex.Frames"), TargetLayer, Target);
			Host.Rendering = true;
			Row_OnFramesChanged();
		}

		#endregion

		#region Layout

		/// <summary>
		/// Stacks the shown rows in the label column, sizes the panel to them but no lower than its
		/// container (reported through SizeChanged) and reports a new time part width.
		/// </summary>
		protected override void OnResize() {
			// A late size from the window system can leave the panel narrower than its container.
			Control Holder = ((Control)this).Parent;
			if (Holder != null && Width != Holder.Width) {
				Width = Holder.Width;
			}
			int RowHeight = Art.TimelineItemHeight;
			int Y = 0;
			MyShownRows.Clear();
			if (MyScript != null) {
				MyScript.Bounds = new HCRectangle(0, Y, LabelWidth, RowHeight);
				MyShownRows.Add(MyScript);
				Y += RowHeight;
			}
			// Sprite rows start under the layer's folder icon, past its open arrow.
			int Indent = 4 + (int)(RowHeight * 0.9);
			for (int I = 0; I < MyLayers.Count; I++) {
				TimelineLayer Row = MyLayers[I];
				Row.Bounds = new HCRectangle(0, Y, LabelWidth, RowHeight);
				MyShownRows.Add(Row);
				Y += RowHeight;
				bool Shown = Row.Open && !Row.Lock;
				for (int J = 0; J < Row.Count; J++) {
					Row[J].Visible = Shown;
					if (Shown) {
						Row[J].Bounds = new HCRectangle(Indent, Y, LabelWidth - Indent, RowHeight);
						MyShownRows.Add(Row[J]);
						Y += RowHeight;
					}
				}
			}
			if (Holder != null) {
				Y = Math.Max(Y, Holder.Height);
			}
			if (Height != Y) {
				Height = Y;
				if (SizeChanged != null) {
					SizeChanged(this);
				}
			}
			CheckWidth();
		}

		/// <summary>
		/// Raises OnScrollWidthChanged when TimeLineWidth is not the one last reported.
		/// </summary>
		private void CheckWidth() {
			int NewWidth = TimeLineWidth;
			if (NewWidth != MyTimeLineWidth) {
				MyTimeLineWidth = NewWidth;
				if (OnScrollWidthChanged != null) {
					OnScrollWidthChanged();
				}
			}
		}

		#endregion

		#region Time

		/// <summary>
		/// The frame under X in this control's coordinates (negative left of the time part).
		/// </summary>
		private int TimeAt(int X) {
			return (int)Math.Floor((X - LabelWidth - TimeLineLeft) / (double)Zoom);
		}

		/// <summary>
		/// Time limited to the frames wholly in view and to the allowed range.
		/// </summary>
		private int TimeInView(int Time) {
			int First = (int)Math.Ceiling(-TimeLineLeft / (double)Zoom);
			int Last = Math.Max(First, (Width - LabelWidth - TimeLineLeft) / Zoom - 1);
			return Math.Max(0, Math.Min(CommonSettings.TimeLineMaxFrame, Math.Max(First, Math.Min(Last, Time))));
		}

		/// <summary>
		/// The frames that share a time line with Frame: its sprite's key frames, or the scene's
		/// scripts.
		/// </summary>
		private ITimelineFrame[] Siblings(ITimelineFrame Frame) {
			ITimelineFrame[] Result;
			if (Frame.IsScript) {
				FrameScripts Scripts = MyMovie.CurrentScene.Scripts;
				Result = new ITimelineFrame[Scripts.Count];
				for (int I = 0; I < Result.Length; I++) {
					Result[I] = Scripts[I];
				}
			} else {
				Result = new ITimelineFrame[Frame.Parent.Count];
				for (int I = 0; I < Result.Length; I++) {
					Result[I] = Frame.Parent[I];
				}
			}
			return Result;
		}

		/// <summary>
		/// Whether moving Frame from its time to NewTime would reach or pass a frame beside it that
		/// is not in Moving, so that the frames keep their order and times stay unique.
		/// </summary>
		private bool Blocked(ITimelineFrame Frame, int OldTime, int NewTime, ITimelineFrame[] Moving) {
			if (NewTime < 0 || NewTime > CommonSettings.TimeLineMaxFrame) {
				return true;
			}
			ITimelineFrame[] Others = Siblings(Frame);
			for (int I = 0; I < Others.Length; I++) {
				if (Array.IndexOf(Moving, Others[I]) < 0) {
					int Time = Others[I].Time;
					if ((Time >= NewTime && Time < OldTime) || (Time <= NewTime && Time > OldTime)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Whether the frame can be moved in time: a script, or a key frame of an unlocked sprite
		/// that follows the timeline.
		/// </summary>
		private static bool Movable(ITimelineFrame Frame) {
			return Frame.IsScript || (Frame.Parent.UseTimeline && !Frame.Locked && !Frame.Parent.Lock);
		}

		private void MoveSelectedFrame(ScrollPlus Scroll, int Step) {
			ITimelineFrame Selected = LocalChange.Get(MyMovie).SelectedFrame;
			if (Selected != null && Movable(Selected) && !Blocked(Selected, Selected.Time, Selected.Time + Step, new ITimelineFrame[] { Selected })) {
				LocalChange.Get(MyMovie).Undo.ChangeProperty(Selected, "Time");
				Selected.Time += Step;
				CheckWidth();
				ScrollToTime(Scroll, Selected.Time);
				Invalidate();
				if (OnEditFrame != null) {
					OnEditFrame();
				}
			}
		}

		/// <summary>
		/// The key frame of the sprite at Time, or else the last one before it (null before the
		/// first); for a sprite that does not follow the timeline, its state frame.
		/// </summary>
		private static ITimelineFrame FrameAt(Sprite Item, int Time) {
			if (!Item.UseTimeline) {
				return Item.StateFrame;
			}
			ITimelineFrame Result = null;
			for (int I = 0; I < Item.Count; I++) {
				if (Item[I].Time <= Time) {
					Result = Item[I];
				}
			}
			return Result;
		}

		private ITimelineFrame ScriptAt(int Time) {
			FrameScripts Scripts = MyMovie.CurrentScene.Scripts;
			for (int I = 0; I < Scripts.Count; I++) {
				if (Scripts[I].Time == Time) {
					return Scripts[I];
				}
			}
			return null;
		}

		#endregion

		#region Mouse

		/// <summary>
		/// A press in the time part moves the current time there and focuses the row. On a sprite
		/// row it selects the sprite's frame at that time (Ctrl adds or removes it from the
		/// selection) and on the script row the script there; a key frame or script right at that
		/// time can then be dragged along the time, with the other selected frames.
		/// </summary>
		public override void OnMouseDown(HCMouseEvent e) {
			if (MyScene == null || e.X < LabelWidth || e.Button == MouseButton.Right) {
				return;
			}
			LocalState State = LocalChange.Get(MyMovie);
			int Time = TimeInView(TimeAt(e.X));
			HCControl Row = RowAt(e.Y);
			ITimelineFrame Clicked = null;

			MyPressed = true;
			MyPressedRow = Row;
			// The row pressed takes the keys, as a press on its label does (Copy, Paste, Delete).
			if (Row != null) {
				Row.Focus();
			}
			MyDragFrames = null;
			State.Time = Time;

			if (Row is TimelineSprite) {
				Sprite Item = ((TimelineSprite)Row).Sprite;
				State.SelectedLayer = Item.Parent;
				if (!Item.Lock && !Item.Hidden) {
					Clicked = FrameAt(Item, Time);
				}
			} else if (Row is TimelineLayer) {
				State.SelectedLayer = ((TimelineLayer)Row).Layer;
			} else if (Row is TimelineScript) {
				Clicked = ScriptAt(Time);
			}

			if (Clicked != null) {
				if (KeyboardInfo.IsPressed(Keys.ControlKey)) {
					if (State.HasSelectedFrame(Clicked)) {
						State.DeselectFrame(Clicked);
					} else {
						State.SelectFrame(Clicked);
					}
				} else if (!State.HasSelectedFrame(Clicked)) {
					State.SelectedFrame = Clicked;
				}

				if (Clicked.Time == Time && Movable(Clicked) && State.HasSelectedFrame(Clicked)) {
					// Drags the selected frames that can move along with the one pressed.
					List<ITimelineFrame> Moving = new List<ITimelineFrame>();
					ITimelineFrame[] Selected = State.GetSelectedFrames(true);
					for (int I = 0; I < Selected.Length; I++) {
						if (Movable(Selected[I])) {
							Moving.Add(Selected[I]);
						}
					}
					MyDragFrames = Moving.ToArray();
					MyDragTimes = new int[MyDragFrames.Length];
					for (int I = 0; I < MyDragFrames.Length; I++) {
						MyDragTimes[I] = MyDragFrames[I].Time;
					}
					MyDragStart = Time;
					MyDragMoved = false;
				}
				if (OnEditFrame != null) {
					OnEditFrame();
				}
			}
			Invalidate();
		}

		/// <summary>
		/// While pressed, the current time (and the dragged frames) follow the pointer within the
		/// frames in view; past the right or left edge the time part asks to scroll a frame.
		/// </summary>
		public override void OnMouseMove(HCMouseEvent e) {
			if (!MyPressed) {
				return;
			}
			if (MouseDrag != null) {
				MouseDrag(this, e);
			}
			if (OnScroll != null) {
				if (e.X >= Width) {
					OnScroll(Zoom);
				} else if (e.X < LabelWidth) {
					OnScroll(-Zoom);
				}
			}
			int Time = TimeInView(TimeAt(e.X));
			if (MyDragFrames != null) {
				MoveDragFrames(Time - MyDragStart);
			}
			if (LocalChange.Get(MyMovie).Time != Time) {
				LocalChange.Get(MyMovie).Time = Time;
			}
		}

		/// <summary>
		/// A double click in the time part (its second press has set the time) adds a key frame
		/// there to an unlocked, shown sprite that follows the timeline and has none then, or on
		/// the script row a script where there is none; the new frame is selected, with undo.
		/// </summary>
		public override bool OnDoubleClick() {
			if (!MyPressed) {
				// A row's own double click.
				return false;
			}
			LocalState State = LocalChange.Get(MyMovie);
			ITimelineFrame Added = null;
			if (MyPressedRow is TimelineSprite) {
				Sprite Item = ((TimelineSprite)MyPressedRow).Sprite;
				ITimelineFrame Key = FrameAt(Item, State.Time);
				if (Item.UseTimeline && !Item.Lock && !Item.Hidden && !Item.Parent.Lock && (Key == null || Key.Time != State.Time)) {
					Added = Item.AddKeyFrame(State.Time);
					State.Undo.AddItem(Item, 0, Added);
				}
			} else if (MyPressedRow is TimelineScript && ScriptAt(State.Time) == null) {
				ScriptFrame Script = new ScriptFrame { Time = State.Time, Script = new Script { Value = "" }, ParentScene = MyScene };
				MyScene.Scripts.Add(Script);
				State.Undo.AddItem(MyScene.Scripts, 0, Script);
				Added = Script;
			}
			if (Added != null) {
				LocalChange.Saved = false;
				State.SelectedFrame = Added;
				Row_OnFramesChanged();
			}
			return true;
		}

		public override void OnMouseUp(HCMouseEvent e) {
			if (MyPressed && MyDragMoved && OnEditFrame != null) {
				OnEditFrame();
			}
			MyPressed = false;
			MyDragFrames = null;
		}

		/// <summary>
		/// Puts the dragged frames Delta frames from where they started, unless one would leave
		/// the allowed range or reach another frame of its row. The undo step is kept before the
		/// first move.
		/// </summary>
		private void MoveDragFrames(int Delta) {
			for (int I = 0; I < MyDragFrames.Length; I++) {
				if (Blocked(MyDragFrames[I], MyDragFrames[I].Time, MyDragTimes[I] + Delta, MyDragFrames)) {
					return;
				}
			}
			if (!MyDragMoved) {
				if (Delta == 0) {
					return;
				}
				LocalChange.Get(MyMovie).Undo.ChangeProperty(MyDragFrames, "Time");
				MyDragMoved = true;
			}
			for (int I = 0; I < MyDragFrames.Length; I++) {
				MyDragFrames[I].Time = MyDragTimes[I] + Delta;
			}
			LocalChange.Saved = false;
			CheckWidth();
			Invalidate();
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Paints the time part of each shown row (the label column is covered by the rows): the
		/// row backgrounds and frame lines, each sprite's bar and key frames, the layer's key frames
		/// in small, the scripts, and the current time over them.
		/// </summary>
		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			if (MyScene != null && RowsDiffer()) {
				RequestRefresh();
			}
			G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(170), new HCRectangle(0, 0, LabelWidth, Height));
			G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(235), new HCRectangle(LabelWidth, 0, Width - LabelWidth, Height));
			if (MyScene != null) {
				G.SaveState();
				G.ClipRectangle(new HCRectangle(LabelWidth, 0, Width - LabelWidth, Height), GraphicsClipTypes.Intersect);

				int First = Math.Max(0, TimeAt(LabelWidth));
				int Last = TimeAt(Width);
				LocalState State = LocalChange.Get(MyMovie);
				DrawFrameLines(G, new HCRectangle(LabelWidth, 0, Width - LabelWidth, Height), First, Last);

				for (int I = 0; I < MyShownRows.Count; I++) {
					HCControl Row = MyShownRows[I];
					HCRectangle Strip = new HCRectangle(LabelWidth, Row.Top, Width - LabelWidth, Row.Height);
					if (Row is TimelineLayer) {
						G.FillFlatRectangle(ArtColors.CurrentGUI.GetBrush(205), Strip);
					} else {
						G.FillFlatRectangle(ArtColors.WindowBrush, Strip);
					}
					DrawFrameLines(G, Strip, First, Last);
					if (Row is TimelineSprite) {
						DrawSprite(G, ((TimelineSprite)Row).Sprite, Strip, State);
					} else if (Row is TimelineLayer) {
						Layer Item = ((TimelineLayer)Row).Layer;
						for (int J = 0; J < Item.Count; J++) {
							if (Item[J].UseTimeline) {
								for (int K = 0; K < Item[J].Count; K++) {
									DrawMark(G, Item[J][K], Strip, State, Strip.Height / 4);
								}
							}
						}
					} else {
						FrameScripts Scripts = MyScene.Scripts;
						for (int J = 0; J < Scripts.Count; J++) {
							DrawMark(G, Scripts[J], Strip, State, Strip.Height / 2);
						}
					}
					G.DrawLine(ArtColors.BorderPen, LabelWidth, Row.Top + Row.Height - 1, Width, Row.Top + Row.Height - 1);
				}

				// The current time: a shaded column with a line down its middle.
				int X = CellLeft(State.Time);
				G.FillFlatRectangle(new HCBrush(new HCColor(70, ArtColors.Highlight)), new HCRectangle(X, 0, Zoom, Height));
				HCPen TimePen = new HCPen(ArtColors.Highlight, 1);
				G.DrawLine(TimePen, X + Zoom / 2, 0, X + Zoom / 2, Height);
				TimePen.Dispose();

				G.RestoreState();
			}
			base.OnRender(e);
		}

		private int CellLeft(int Time) {
			return LabelWidth + TimeLineLeft + Time * Zoom;
		}

		/// <summary>
		/// A light line between frames when they are wide enough, and a darker one under each
		/// numbered time of the panel's ruler above: every Step frames, Step being the first of 1,
		/// 2, 5, 10, 20, 50 ... that puts them 40 pixels apart or more.
		/// </summary>
		private void DrawFrameLines(HCGraphics G, HCRectangle Strip, int First, int Last) {
			int Step = 1;
			for (int Multiplier = 0; Step * Zoom < 40; Multiplier++) {
				Step = Multiplier % 3 == 1 ? Step * 5 / 2 : Step * 2;
			}
			HCPen Light = new HCPen(ArtColors.CurrentGUI.GetBrush(225).Color);
			HCPen Dark = new HCPen(ArtColors.CurrentGUI.GetBrush(185).Color);
			for (int Time = First; Time <= Last; Time++) {
				int X = CellLeft(Time);
				if (Time % Step == 0) {
					G.DrawLine(Dark, X, Strip.Top, X, Strip.Bottom);
				} else if (Zoom >= 6) {
					G.DrawLine(Light, X, Strip.Top, X, Strip.Bottom);
				}
			}
			Light.Dispose();
			Dark.Dispose();
		}

		/// <summary>
		/// A sprite that follows the timeline shows a bar from each shown key frame to the next
		/// (the last to the scene's end), a line along the bar where the frame eases to the next,
		/// and its key frames. Any other sprite is there all the time: a bar over the whole row.
		/// </summary>
		private void DrawSprite(HCGraphics G, Sprite Item, HCRectangle Strip, LocalState State) {
			int BarTop = Strip.Top + Strip.Height / 4;
			int BarHeight = Strip.Height - Strip.Height / 2;
			HCBrush Bar = ArtColors.CurrentGUI.GetBrush(Item.Lock || Item.Hidden ? 225 : 200);
			if (!Item.UseTimeline) {
				G.FillFlatRectangle(Bar, new HCRectangle(Strip.Left, BarTop, Strip.Width, BarHeight));
				return;
			}
			int End = MyScene.LastTime;
			HCPen Ease = new HCPen(ArtColors.CurrentGUI.GetBrush(110).Color);
			for (int I = 0; I < Item.Count; I++) {
				Frame Key = Item[I];
				int To = I + 1 < Item.Count ? Item[I + 1].Time : Math.Max(End, Key.Time);
				if (Key.Visible) {
					int X1 = CellLeft(Key.Time) + Zoom / 2;
					int X2 = CellLeft(To) + Zoom / 2;
					G.FillFlatRectangle(Bar, new HCRectangle(X1, BarTop, Math.Max(X2 - X1, 1), BarHeight));
					if (Key.Transition && I + 1 < Item.Count) {
						G.DrawLine(Ease, X1, Strip.Top + Strip.Height / 2, X2, Strip.Top + Strip.Height / 2);
					}
				}
			}
			Ease.Dispose();
			for (int I = 0; I < Item.Count; I++) {
				DrawMark(G, Item[I], Strip, State, Strip.Height / 2);
			}
		}

		/// <summary>
		/// A dot of the given size in the middle of the frame's cell: hollow for a frame that hides
		/// the sprite, in the highlight colour when selected.
		/// </summary>
		private void DrawMark(HCGraphics G, ITimelineFrame Frame, HCRectangle Strip, LocalState State, int Size) {
			int X = CellLeft(Frame.Time) + Zoom / 2 - Size / 2;
			int Y = Strip.Top + (Strip.Height - Size) / 2;
			if (X + Size < LabelWidth || X > Width) {
				return;
			}
			HCBrush Fill = State.HasSelectedFrame(Frame) ? ArtColors.HighlightBrush : ArtColors.CurrentGUI.GetBrush(60);
			if (Frame.IsScript || Frame.Visible) {
				G.FillEllipse(Fill, new HCRectangle(X, Y, Size, Size));
			} else {
				HCPen Outline = new HCPen(Fill.Color, 1);
				G.DrawEllipse(Outline, X, Y, Size - 1, Size - 1);
				Outline.Dispose();
			}
		}

		#endregion
	}
}
