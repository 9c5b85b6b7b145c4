/*
 * One row of a Nest: an icon and a text, an object it stands for, and optional child rows
 * (a folder row can be opened and closed). Rows can be renamed in place, dragged and dropped on.
 *
 * A row is laid out from the left: its indent (one row height a level), then for a row with an
 * Icon the open/close arrow and the icon, and the text. A row with no Icon whose Object is an
 * IEditableObject shows the object's editor image and lets the object paint its preview and name
 * (RenderPreview, with State). At the right end come the mark (Addition, or the tick box of a
 * ManualChoose row) and the menu button. A dragged row carries a NamedObject of its Id and Object,
 * with the row itself in Spare.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Drarevex.Core;
using Drarevex.Core.Languages;
using Drarevex.Core.Utilities;
using Drarevex.Common.CustomValues;

namespace Drarevex.Common.Controls {
	public class NestItem : HCControl, IKeyControl {
		public new event VObjectDrag DragEnter;
		public new event VObjectDrag DragDrop;
		public new event VObject DragLeave;

		LangText MyText;
		Additions MyAddition;
		bool MyOpen;
		bool MyShowDrop;
		bool Over;
		bool Pressed;
		int DownX;
		int DownY;
		Core.DragDropEffects DropEffect;
		TextBox RenameBox;

		/// <summary>
		/// The Nest the row was added to, its parent row (null at the top level), its child rows and
		/// its depth.
		/// </summary>
		internal Nest Owner;
		internal NestItem ParentItem;
		internal List<NestItem> Children = new List<NestItem>();
		internal int Level;

		public NestItem(string Icon) {
			this.Icon = Icon;
			Selectable = true;
			// A click focuses the row, but Tab and the form's first focus pass the rows by, so
			// they do not change the selection.
			TabStop = false;
			IsSolid = true;
			Height = Art.NestItemHeight;
		}

		public NestItem(string Icon, LangText Text)
			: this(Icon) {
			this.Text = Text;
		}

		/// <summary>
		/// The name of the icon drawn in front of the text; null draws none.
		/// </summary>
		public string Icon { get; set; }

		public new LangText Text {
			get { return MyText; }
			set {
				MyText = value;
				Invalidate();
			}
		}

		public string Id { get; set; }
		/// <summary>
		/// The object the row stands for, handed back in the row events.
		/// </summary>
		public object Object { get; set; }
		/// <summary>
		/// An object the row's image is drawn with (for example the library that holds its images).
		/// </summary>
		public object State { get; set; }

		/// <summary>
		/// The mark drawn after the text, at the right end of the row, so that the marks of all
		/// rows line up; BlankSpace keeps the mark's place empty.
		/// </summary>
		public Additions Addition {
			get { return MyAddition; }
			set {
				MyAddition = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Whether the row shows a menu button and opens a menu on right click.
		/// </summary>
		public bool Menu { get; set; }

		/// <summary>
		/// Whether the child rows are shown. Changing it by code does not lay the rows out again.
		/// </summary>
		public bool Open {
			get { return MyOpen; }
			set {
				MyOpen = value;
				Invalidate();
			}
		}

		public bool AllowDrag { get; set; }

		/// <summary>
		/// Shows the mark that a drop on this row is accepted.
		/// </summary>
		public bool ShowDrop {
			get { return MyShowDrop; }
			set {
				MyShowDrop = value;
				Invalidate();
			}
		}

		/// <summary>
		/// For a row whose object paints its own preview: moves the rename box right (or left, when
		/// negative) by this many pixels from its place after a square preview, for previews of
		/// another shape.
		/// </summary>
		public int RenameAdjust { get; set; }
		/// <summary>
		/// When true a click does not choose the row; the row is chosen by its tick box, which
		/// shows the Tick addition.
		/// </summary>
		public bool ManualChoose { get; set; }
		/// <summary>
		/// With ManualChoose, lets several rows be chosen at once.
		/// </summary>
		public bool ManualAllowMultiChoose { get; set; }
		public KeyControlTypes AllowedKeyTypes { get; set; }

		/// <summary>
		/// The number of child rows.
		/// </summary>
		public int Count {
			get { return Children.Count; }
		}

		int Indent {
			get { return Level * Height; }
		}

		/// <summary>
		/// Where the menu button starts; the row's width when it has none.
		/// </summary>
		int MenuLeft {
			get { return Menu ? Width - Height : Width; }
		}

		/// <summary>
		/// Where the mark starts; MenuLeft when the row has none.
		/// </summary>
		int MarkLeft {
			get { return MyAddition != Additions.None || ManualChoose ? MenuLeft - Height : MenuLeft; }
		}

		bool HasPreview {
			get { return Icon == null && Object is IEditableObject; }
		}

		/// <summary>
		/// Where the text, or the object's preview, starts.
		/// </summary>
		int ContentLeft {
			get {
				if (Icon != null) {
					return Indent + 2 * Height;
				}
				if (HasPreview && Art.ShowNestIcons) {
					return Indent + Height;
				}
				return Indent;
			}
		}

		int RenameLeft {
			get {
				if (HasPreview) {
					return ContentLeft + Height + RenameAdjust;
				}
				return ContentLeft;
			}
		}

		public override void OnRender(HCEvent e) {
			HCGraphics G = e.Graphics;
			bool Selected = Owner != null && Owner.Selected == this;
			G.FillFlatRectangle(Selected ? ArtColors.HighlightBrush : ArtColors.WindowBrush, 0, 0, Width, Height);
			if (Over && !Selected) {
				HCBrush OverBrush = new HCBrush(new HCColor(48, ArtColors.Highlight));
				G.FillFlatRectangle(OverBrush, 0, 0, Width, Height);
				OverBrush.Dispose();
			}
			HCBrush TextBrush = ArtColors.GetTextBrush(Over, Selected, !Enabled);
			HCPen LinePen = new HCPen(TextBrush.Color, 1.5);
			G.Smooth();
			int H = Height;
			int X = Indent;
			string Shown = MyText == null ? null : MyText.Text;
			if (Icon != null) {
				if (Count > 0) {
					int C = X + H / 2;
					int M = H / 2;
					int S = H / 6;
					if (MyOpen) {
						G.DrawLine(LinePen, C - S, M - S / 2, C, M + S / 2);
						G.DrawLine(LinePen, C, M + S / 2, C + S, M - S / 2);
					} else {
						G.DrawLine(LinePen, C - S / 2, M - S, C + S / 2, M);
						G.DrawLine(LinePen, C + S / 2, M, C - S / 2, M + S);
					}
				}
				Art.DrawImageInCentre(G, ImageManager.Get(Icon), new HCRectangle(X + H, 0, H, H), 2);
				Art.DrawTextInCenterLeft(G, Shown, Art.TextHeight, TextBrush, new HCRectangle(ContentLeft + Art.Gap, 0, MarkLeft - ContentLeft - Art.Gap, H));
			} else if (HasPreview) {
				IEditableObject Editable = (IEditableObject)Object;
				if (Art.ShowNestIcons) {
					Art.DrawImageInCentre(G, ImageManager.Get(Editable.GetEditorImage()), new HCRectangle(X, 0, H, H), 2);
				}
				G.SaveState();
				G.ClipRectangle(new HCRectangle(ContentLeft, 0, MarkLeft - ContentLeft, H), GraphicsClipTypes.Intersect);
				Editable.RenderPreview(G, new HCRectangle(ContentLeft, 1, MarkLeft - ContentLeft, H - 2), Shown ?? "", null, TextBrush, State);
				G.RestoreState();
			} else {
				Art.DrawTextInCenterLeft(G, Shown, Art.TextHeight, TextBrush, new HCRectangle(ContentLeft + Art.Gap, 0, MarkLeft - ContentLeft - Art.Gap, H));
			}
			if (MarkLeft < MenuLeft) {
				int S = H / 2;
				HCRectangle Box = new HCRectangle(MarkLeft + (H - S) / 2, (H - S) / 2, S, S);
				if (ManualChoose) {
					G.DrawRectangle(ArtColors.BorderPen, Box);
				}
				if (MyAddition == Additions.Tick) {
					G.DrawLine(LinePen, Box.X + S / 5, Box.Y + S / 2, Box.X + S * 2 / 5, Box.Y + S * 3 / 4);
					G.DrawLine(LinePen, Box.X + S * 2 / 5, Box.Y + S * 3 / 4, Box.X + S * 4 / 5, Box.Y + S / 4);
				}
			}
			if (Menu && (Over || Selected)) {
				int Dot = Math.Max(2, H / 10);
				for (int A = -1; A <= 1; A++) {
					G.FillEllipse(TextBrush, new HCRectangle(MenuLeft + (H - Dot) / 2, H / 2 + A * Dot * 2 - Dot / 2, Dot, Dot));
				}
			}
			if (MyShowDrop) {
				G.DrawRectangle(Art.DropPen, new HCRectangle(1, 1, Width - 3, H - 3));
			}
			LinePen.Dispose();
		}

		/// <summary>
		/// Opens or closes the row and lays the rows out again.
		/// </summary>
		internal void Toggle() {
			Open = !MyOpen;
			Owner.Arrange();
			Owner.RaiseOpenChanged(this);
		}

		public override void OnMouseEnter() {
			Over = true;
			Invalidate();
		}

		public override void OnMouseLeave() {
			Over = false;
			Invalidate();
		}

		public override void OnMouseDown(HCMouseEvent e) {
			if (RenameBox != null) {
				return;
			}
			bool Left = e.Button == Core.MouseButtons.Left;
			if (Left && Icon != null && Count > 0 && e.X >= Indent && e.X < Indent + Height) {
				Toggle();
				return;
			}
			if (Owner.Selected != this) {
				Owner.Choose(this, true);
			}
			if (Left && Menu && e.X >= MenuLeft) {
				Owner.RaiseMenu(this);
				return;
			}
			Pressed = Left;
			DownX = e.X;
			DownY = e.Y;
		}

		public override void OnMouseMove(HCMouseEvent e) {
			if (Pressed && AllowDrag && (Math.Abs(e.X - DownX) > 4 || Math.Abs(e.Y - DownY) > 4)) {
				Pressed = false;
				NamedObject Data = new NamedObject(Id, Object);
				Data.Spare = this;
				DoDragDrop(Data, Core.DragDropEffects.Move | Core.DragDropEffects.Copy, this);
			}
		}

		public override void OnMouseUp(HCMouseEvent e) {
			if (e.Button == Core.MouseButtons.Right) {
				if (Menu && RenameBox == null) {
					Owner.RaiseRightClick(this, e.X, e.Y);
				}
				return;
			}
			if (!Pressed) {
				return;
			}
			Pressed = false;
			if (!ManualChoose) {
				Owner.RaiseClick(this);
			} else if (e.X >= MarkLeft && e.X < MenuLeft) {
				Addition = MyAddition == Additions.Tick ? Additions.None : Additions.Tick;
				if (!ManualAllowMultiChoose && MyAddition == Additions.Tick) {
					Owner.Unchoose(this);
				}
				Owner.RaiseClick(this);
			}
		}

		public override bool OnDoubleClick() {
			if (Icon != null && Count > 0) {
				Toggle();
				return true;
			}
			return false;
		}

		protected override void OnGotFocus() {
			if (Owner != null && Owner.Selected != this) {
				Owner.Choose(this, false);
			}
			Invalidate();
		}

		protected override void OnLostFocus() {
			Invalidate();
		}

		public override void OnDragEnter(HCDragEvent drgevent) {
			if (DragEnter != null) {
				DragEnter(this, drgevent);
			}
			DropEffect = drgevent.Effect;
		}

		public override void OnDragOver(HCDragEvent drgevent) {
			drgevent.Effect = DropEffect;
		}

		public override void OnDragLeave() {
			if (DragLeave != null) {
				DragLeave(this);
			}
		}

		public override void OnDragDrop(HCDragEvent drgevent) {
			if (DragDrop != null) {
				DragDrop(this, drgevent);
			}
		}

		/// <summary>
		/// While the rename box is open, keys are left to it and go no further.
		/// </summary>
		public override bool ProcessCmdKey(Core.Menus.ShortcutKey keyData) {
			if (RenameBox != null) {
				return false;
			}
			return base.ProcessCmdKey(keyData);
		}

		/// <summary>
		/// Runs a keyboard command on the row through the Nest's RunMenuId.
		/// </summary>
		public bool RunShortcut(string NewId) {
			return Owner.RunMenuId(this, NewId);
		}

		/// <summary>
		/// Opens the in-place rename box over the text; Return or leaving the box gives the typed
		/// text to the Nest's OnRenamed, whose answer becomes the row's text, and Escape closes it
		/// unchanged. A row without text, or one already being renamed, is left as it is.
		/// </summary>
		public void StartRename() {
			if (MyText == null || RenameBox != null) {
				return;
			}
			Owner.Show(this);
			RenameBox = new TextBox();
			RenameBox.BorderStyle = BorderStyle.FixedSingle;
			RenameBox.Font = new System.Drawing.Font(Art.FontName, Art.TextHeight, System.Drawing.GraphicsUnit.Pixel);
			RenameBox.Text = MyText.Text;
			RenameBox.SetBounds(RenameLeft, 0, MarkLeft - RenameLeft, Height);
			RenameBox.Top = (Height - RenameBox.Height) / 2;
			RenameBox.KeyDown += new KeyEventHandler(RenameBox_KeyDown);
			RenameBox.Leave += new EventHandler(RenameBox_Leave);
			Controls.Add(RenameBox);
			RenameBox.Focus();
			RenameBox.SelectAll();
		}

		void EndRename(bool Apply) {
			TextBox Box = RenameBox;
			RenameBox = null;
			Box.Leave -= new EventHandler(RenameBox_Leave);
			Box.KeyDown -= new KeyEventHandler(RenameBox_KeyDown);
			string Typed = Box.Text;
			bool HadFocus = Box.Focused;
			Controls.Remove(Box);
			Owner.DisposeLater(Box);
			if (HadFocus) {
				Focus();
			}
			if (Apply) {
				Text = new LangText(Owner.RaiseRenamed(this, Typed));
			}
		}

		void RenameBox_KeyDown(object Sender, KeyEventArgs e) {
			if (e.KeyCode == System.Windows.Forms.Keys.Return) {
				e.SuppressKeyPress = true;
				EndRename(true);
			} else if (e.KeyCode == System.Windows.Forms.Keys.Escape) {
				e.SuppressKeyPress = true;
				EndRename(false);
			}
		}

		void RenameBox_Leave(object Sender, EventArgs e) {
			EndRename(true);
		}
	}
}
