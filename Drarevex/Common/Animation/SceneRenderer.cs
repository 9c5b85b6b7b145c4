/*
 * Draws the current scene of a scene holder (the movie or a nested timeline) into a Graphics: the
 * stage background, every shown sprite at a time in its eased state (bottom layer first), and in
 * the stage editor the grid, the guides and the outlines and handles of the selected frames. It
 * also finds the sprite or handle under a point of the stage editor. The stage editor, the
 * exporters and the nested timelines all draw through it.
 * Stage units map to pixels by the Bounds given: X = Bounds.X + StageX * Bounds.Width / Width.
 * The Bounds of the last editing render of each holder are kept to map the editor's mouse points.
 */
using Drarevex.Common.Controls;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace Drarevex.Common.Animation {

	internal static class SceneRenderer {
		/// <summary>
		/// Half the side of a handle, and how far from it the mouse still grabs it, in pixels.
		/// </summary>
		const int HandleSize = 4;
		/// <summary>
		/// How far beyond the sprite's side the rotation handle lies, in pixels.
		/// </summary>
		const int RotateGap = 20;

		static ConditionalWeakTable<ISceneHolder, HCRectangle> Boards = new ConditionalWeakTable<ISceneHolder, HCRectangle>();

		/// <summary>
		/// Draws the current scene of Holder at Time into Bounds (see ISceneHolder.Render). The
		/// player gives Clocks, each shown sprite's own clock, at which its image sequence or nested
		/// timeline is drawn; else they are drawn at Time.
		/// </summary>
		internal static void Render(ISceneHolder Holder, HCGraphics Graphics, HCRectangle Bounds, double Time, Dictionary<Sprite, IControl> Controls, bool Grabbed, bool NoBackground, bool Editing, bool Smooth, Sprite Only, Dictionary<Sprite, double> Clocks) {
			Graphics Raw = Graphics.Graphics;
			if (Editing) {
				Boards.Remove(Holder);
				Boards.Add(Holder, Bounds);
			}
			GraphicsState Saved = Raw.Save();
			if (!Smooth)
				Graphics.Rough();
			else if (Raw.SmoothingMode != SmoothingMode.AntiAlias)
				Graphics.Smooth();
			if (!Editing && Holder is Movie && ((Movie)Holder).Clip)
				Raw.SetClip(new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height), CombineMode.Intersect);
			if (!NoBackground)
				DrawBackground(Holder, Graphics, Bounds);
			if (Editing)
				DrawGrid(Holder, Raw, Bounds);
			Scene Current = Holder.CurrentScene;
			for (int i = Current.LayerCount - 1; i >= 0; i--) {
				Layer Row = Current[i];
				if (Editing && Row.Hidden)
					continue;
				for (int j = Row.Count - 1; j >= 0; j--) {
					Sprite Item = Row[j];
					if ((Only != null && Item != Only) || (Editing && Item.Hidden) || (Controls != null && Controls.ContainsKey(Item)))
						continue;
					DrawSprite(Holder, Graphics, Bounds, Item, Time, Clocks != null && Clocks.ContainsKey(Item) ? Clocks[Item] : Time, Editing);
				}
			}
			if (Editing) {
				DrawGuides(Holder, Raw, Bounds);
				DrawSelection(Holder, Graphics, Bounds, Grabbed);
			}
			Raw.Restore(Saved);
		}

		/// <summary>
		/// What of the current scene of Holder lies under the stage editor's point X, Y: a handle of
		/// the frame Selected (when ShowHandles), the body of Selected's sprite, or else the topmost
		/// shown sprite that is neither hidden nor locked; null over nothing.
		/// </summary>
		internal static GrabDetails HitTest(ISceneHolder Holder, bool ShowHandles, ITimelineFrame Selected, Library Items, int X, int Y) {
			HCRectangle Bounds = GetBoard(Holder);
			Scene Current = Holder.CurrentScene;
			HCPoint Spot = new HCPoint(X, Y);
			Frame Chosen = Selected as Frame;
			if (Chosen != null && Chosen.Parent.ParentItem.Parent == Current && !Chosen.Hidden && !Chosen.Locked && Items[Chosen.Parent.ItemName] is LibraryItem) {
				LibraryItem Item = (LibraryItem)Items[Chosen.Parent.ItemName];
				if (ShowHandles) {
					foreach (KeyValuePair<GrabType, PointF> Handle in GetHandles(Holder, Bounds, Item, Chosen)) {
						if (Math.Abs(Handle.Value.X - X) <= HandleSize + 1 && Math.Abs(Handle.Value.Y - Y) <= HandleSize + 1)
							return new GrabDetails(Chosen.Parent, Spot, Handle.Key);
					}
				}
				if (IsInside(Holder, Bounds, Item, Chosen, X, Y))
					return new GrabDetails(Chosen.Parent, Spot, GrabType.Move);
			}
			int Time = LocalChange.Get(Holder).Time;
			for (int i = 0; i < Current.LayerCount; i++) {
				Layer Row = Current[i];
				if (Row.Hidden || Row.Lock)
					continue;
				for (int j = 0; j < Row.Count; j++) {
					Sprite Owner = Row[j];
					LibraryItem Item = Items[Owner.ItemName] as LibraryItem;
					if (Owner.Hidden || Owner.Lock || Item == null)
						continue;
					Frame State = Owner.StateAt(Time);
					if (State != null && IsInside(Holder, Bounds, Item, State, X, Y))
						return new GrabDetails(Owner, Spot, GrabType.Move);
				}
			}
			return null;
		}

		/// <summary>
		/// The stage point X, Y of Holder in the pixels of the stage editor that last drew it.
		/// </summary>
		internal static HCPointD ToBoard(ISceneHolder Holder, double X, double Y) {
			HCRectangle Bounds = GetBoard(Holder);
			return new HCPointD(Bounds.X + X * ScaleX(Holder, Bounds), Bounds.Y + Y * ScaleY(Holder, Bounds));
		}

		/// <summary>
		/// The upright box around the item drawn in the state State, in the pixels of the stage
		/// editor that last drew Holder.
		/// </summary>
		internal static HCRectangleD GetOuterBox(ISceneHolder Holder, ILibraryItem Item, Frame State) {
			PointF[] Corners = GetCorners(Holder, GetBoard(Holder), (LibraryItem)Item, State);
			double Left = Corners[0].X, Top = Corners[0].Y, Right = Left, Bottom = Top;
			foreach (PointF Corner in Corners) {
				Left = Math.Min(Left, Corner.X);
				Top = Math.Min(Top, Corner.Y);
				Right = Math.Max(Right, Corner.X);
				Bottom = Math.Max(Bottom, Corner.Y);
			}
			return new HCRectangleD(Left, Top, Right - Left, Bottom - Top);
		}

		/// <summary>
		/// The frame of its own timeline that a nested timeline shows when its sprite's holder is at
		/// Time (in the player, the sprite's own clock): it plays from the start at its speed when it
		/// plays by itself, and loops or stops at its end.
		/// </summary>
		internal static double TimelineTime(Timeline Item, double Time) {
			TimelineData Data = Item.TimelineData;
			if (!Data.AutoPlay)
				return 0;
			double Last = Data.CurrentScene.LastTime;
			double Frame = Time * Item.Speed;
			if (Data.Loop) {
				Frame %= Last + 1;
				if (Frame < 0)
					Frame += Last + 1;
				return Frame;
			}
			return Math.Max(0, Math.Min(Last, Frame));
		}

		/// <summary>
		/// The Bounds of the last editing render of Holder; before any, the stage at 100 % at the
		/// origin.
		/// </summary>
		static HCRectangle GetBoard(ISceneHolder Holder) {
			HCRectangle Bounds;
			if (Boards.TryGetValue(Holder, out Bounds))
				return Bounds;
			return new HCRectangle(0, 0, Holder.Width, Holder.Height);
		}

		static double ScaleX(ISceneHolder Holder, HCRectangle Bounds) {
			return Bounds.Width / (double)Holder.Width;
		}

		static double ScaleY(ISceneHolder Holder, HCRectangle Bounds) {
			return Bounds.Height / (double)Holder.Height;
		}

		/// <summary>
		/// The angle Item is drawn at in the state State: items turned in quarter turns only step down
		/// to a multiple of 90, items that do not turn stay upright.
		/// </summary>
		static double GetAngle(LibraryItem Item, Frame State) {
			switch (Item.RotateDivision) {
				case 360:
					return 0;
				case 90:
					return 90 * Math.Floor(State.Angle / 90);
			}
			return State.Angle;
		}

		/// <summary>
		/// The item's box size in pixels: its zoom (1 is 100 stage units) at the render's scale;
		/// negative for a flip, unless the item does not flip.
		/// </summary>
		static SizeF GetSize(ISceneHolder Holder, HCRectangle Bounds, LibraryItem Item, Frame State) {
			double Width = State.ZoomX * 100 * ScaleX(Holder, Bounds);
			double Height = State.ZoomY * 100 * ScaleY(Holder, Bounds);
			if (!Item.AllowFlip) {
				Width = Math.Abs(Width);
				Height = Math.Abs(Height);
			}
			return new SizeF((float)Width, (float)Height);
		}

		/// <summary>
		/// The point the item turns around (the frame's X, Y) in pixels.
		/// </summary>
		static PointF GetPivot(ISceneHolder Holder, HCRectangle Bounds, Frame State) {
			return new PointF((float)(Bounds.X + State.X * ScaleX(Holder, Bounds)), (float)(Bounds.Y + State.Y * ScaleY(Holder, Bounds)));
		}

		/// <summary>
		/// Maps the item's box, centred on 0, 0 and upright, to pixels: skewed, turned and moved to
		/// its centre, which lies CRadius from the pivot at CAngle from the item's angle.
		/// </summary>
		static Matrix GetMatrix(ISceneHolder Holder, HCRectangle Bounds, LibraryItem Item, Frame State) {
			double Angle = GetAngle(Item, State);
			double CenterX = State.X;
			double CenterY = State.Y;
			if (State.CRadius > 0) {
				double Turn = (State.CAngle + Angle) * Math.PI / 180;
				CenterX += State.CRadius * Math.Cos(Turn);
				CenterY += State.CRadius * Math.Sin(Turn);
			}
			Matrix Result = new Matrix();
			Result.Translate((float)(Bounds.X + CenterX * ScaleX(Holder, Bounds)), (float)(Bounds.Y + CenterY * ScaleY(Holder, Bounds)));
			Result.Rotate((float)Angle);
			if ((State.SkewX != 0 || State.SkewY != 0) && !(Item is Timeline)) {
				using (Matrix Skew = new Matrix(1, (float)Math.Tan(State.SkewY * Math.PI / 180), (float)Math.Tan(State.SkewX * Math.PI / 180), 1, 0, 0))
					Result.Multiply(Skew);
			}
			return Result;
		}

		static PointF[] Transform(Matrix Box, params PointF[] Points) {
			Box.TransformPoints(Points);
			return Points;
		}

		/// <summary>
		/// The corners of the item's box in pixels, clockwise from the top left.
		/// </summary>
		static PointF[] GetCorners(ISceneHolder Holder, HCRectangle Bounds, LibraryItem Item, Frame State) {
			SizeF Size = GetSize(Holder, Bounds, Item, State);
			float Width = Math.Abs(Size.Width) / 2;
			float Height = Math.Abs(Size.Height) / 2;
			using (Matrix Box = GetMatrix(Holder, Bounds, Item, State))
				return Transform(Box, new PointF(-Width, -Height), new PointF(Width, -Height), new PointF(Width, Height), new PointF(-Width, Height));
		}

		/// <summary>
		/// The handles of the item in the state State and where they lie in pixels: the ends of a
		/// line, or the eight size handles of the box, placed by the signed size so that they match
		/// the stage editor's resizing of flipped frames, and the rotation handle, out from the
		/// pivot along the item's angle (where dragging turns the item after the mouse); and the
		/// point handle below the box, which moves with the item when the stage editor drags it
		/// away from its pivot (CAngle, CRadius).
		/// </summary>
		static List<KeyValuePair<GrabType, PointF>> GetHandles(ISceneHolder Holder, HCRectangle Bounds, LibraryItem Item, Frame State) {
			List<KeyValuePair<GrabType, PointF>> Handles = new List<KeyValuePair<GrabType, PointF>>();
			SizeF Size = GetSize(Holder, Bounds, Item, State);
			float Width = Size.Width / 2;
			float Height = Size.Height / 2;
			using (Matrix Box = GetMatrix(Holder, Bounds, Item, State)) {
				if (Item is Line) {
					Handles.Add(new KeyValuePair<GrabType, PointF>(GrabType.Radius, Transform(Box, new PointF(-Width, 0))[0]));
					Handles.Add(new KeyValuePair<GrabType, PointF>(GrabType.Size9, Transform(Box, new PointF(Width, 0))[0]));
				} else {
					GrabType[] Types = { GrabType.Size1, GrabType.Size2, GrabType.Size3, GrabType.Size4, GrabType.Size5, GrabType.Size6, GrabType.Size7, GrabType.Size8 };
					PointF[] Points = Transform(Box, new PointF(-Width, -Height), new PointF(0, -Height), new PointF(Width, -Height), new PointF(Width, 0), new PointF(Width, Height), new PointF(0, Height), new PointF(-Width, Height), new PointF(-Width, 0));
					for (int i = 0; i < Types.Length; i++)
						Handles.Add(new KeyValuePair<GrabType, PointF>(Types[i], Points[i]));
					if (Item.RotateDivision != 360) {
						PointF Pivot = GetPivot(Holder, Bounds, State);
						double Distance = State.CRadius * ScaleX(Holder, Bounds) + Math.Abs(Width) + RotateGap;
						double Angle = State.Angle * Math.PI / 180;
						Handles.Add(new KeyValuePair<GrabType, PointF>(GrabType.RotateCheck, new PointF((float)(Pivot.X + Distance * Math.Cos(Angle)), (float)(Pivot.Y + Distance * Math.Sin(Angle)))));
					}
				}
				Handles.Add(new KeyValuePair<GrabType, PointF>(GrabType.Point, Transform(Box, new PointF(0, Math.Abs(Height) + RotateGap))[0]));
			}
			return Handles;
		}

		/// <summary>
		/// Whether the pixel X, Y lies on the item's box (at least a few pixels thick).
		/// </summary>
		static bool IsInside(ISceneHolder Holder, HCRectangle Bounds, LibraryItem Item, Frame State, int X, int Y) {
			SizeF Size = GetSize(Holder, Bounds, Item, State);
			PointF[] Spot = { new PointF(X, Y) };
			using (Matrix Box = GetMatrix(Holder, Bounds, Item, State)) {
				if (!Box.IsInvertible)
					return false;
				Box.Invert();
				Box.TransformPoints(Spot);
			}
			return Math.Abs(Spot[0].X) <= Math.Max(Math.Abs(Size.Width) / 2, 3) && Math.Abs(Spot[0].Y) <= Math.Max(Math.Abs(Size.Height) / 2, 3);
		}

		/// <summary>
		/// Fills the stage with the back colour and draws the background image on it, placed as
		/// the movie's BackgroundImageScale says.
		/// </summary>
		static void DrawBackground(ISceneHolder Holder, HCGraphics Graphics, HCRectangle Bounds) {
			Graphics Raw = Graphics.Graphics;
			using (SolidBrush Back = new SolidBrush(Holder.BackColor.ToColor()))
				Raw.FillRectangle(Back, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
			ILibraryItem Item = Holder.Library[Holder.BackgroundImage];
			HCImage Image = Item == null ? null : Item.Value as HCImage;
			if (Image == null)
				return;
			Movie Owner = Holder as Movie ?? ((TimelineData)Holder).ParentMovie;
			BackImageScale Scale = Owner.BackgroundImageScale;
			string Name = Scale.ToString();
			double Width = Image.Width * ScaleX(Holder, Bounds);
			double Height = Image.Height * ScaleY(Holder, Bounds);
			GraphicsState Saved = Raw.Save();
			Raw.SetClip(new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height), CombineMode.Intersect);
			if (Scale == BackImageScale.Repeat || Scale == BackImageScale.RepeatX || Scale == BackImageScale.RepeatY || Scale == BackImageScale.Tile) {
				using (TextureBrush Tiles = new TextureBrush(Image.Bitmap)) {
					Tiles.TranslateTransform(Bounds.X, Bounds.Y);
					Tiles.ScaleTransform((float)ScaleX(Holder, Bounds), (float)ScaleY(Holder, Bounds));
					double TileWidth = Scale == BackImageScale.RepeatY ? Width : Bounds.Width;
					double TileHeight = Scale == BackImageScale.RepeatX ? Height : Bounds.Height;
					Raw.FillRectangle(Tiles, Bounds.X, Bounds.Y, (float)TileWidth, (float)TileHeight);
				}
			} else {
				if (Scale == BackImageScale.Fit || Scale == BackImageScale.FitFully || Scale == BackImageScale.StretchFit) {
					Width = Bounds.Width;
					Height = Bounds.Height;
				} else if (Name.StartsWith("Max") || Name.StartsWith("Min") || Scale == BackImageScale.ScaleFit) {
					double Zoom = Name.StartsWith("Max") ? Math.Max(Bounds.Width / Width, Bounds.Height / Height) : Math.Min(Bounds.Width / Width, Bounds.Height / Height);
					Width *= Zoom;
					Height *= Zoom;
				}
				double X = Bounds.X;
				double Y = Bounds.Y;
				if (Name.Contains("Cent") || Scale == BackImageScale.ScaleFit) {
					X += (Bounds.Width - Width) / 2;
					Y += (Bounds.Height - Height) / 2;
				}
				if (Name.Contains("Right"))
					X = Bounds.Right - Width;
				if (Name.Contains("Bottom"))
					Y = Bounds.Bottom - Height;
				Graphics.DrawImage(Image, X, Y, Width, Height);
			}
			Raw.Restore(Saved);
		}

		/// <summary>
		/// Draws the sprite's item in its state at Time, unless it is not shown then; the item itself
		/// plays at ItemTime. An item that is not fully opaque is drawn on a layer of its own that is
		/// then blended in. Sounds are drawn in the editor only.
		/// </summary>
		static void DrawSprite(ISceneHolder Holder, HCGraphics Graphics, HCRectangle Bounds, Sprite Owner, double Time, double ItemTime, bool Editing) {
			LibraryItem Item = Holder.Library[Owner.ItemName] as LibraryItem;
			Frame State = Owner.StateAt(Time);
			if (Item == null || State == null || State.Opacity <= 0 || (!Editing && Holder.Library.IsSound(Owner.ItemName)))
				return;
			SizeF Size = GetSize(Holder, Bounds, Item, State);
			if (Math.Abs(Size.Width) < 0.01 || Math.Abs(Size.Height) < 0.01)
				return;
			int Width = Math.Max(1, (int)Math.Round(Math.Abs(Size.Width)));
			int Height = Math.Max(1, (int)Math.Round(Math.Abs(Size.Height)));
			Graphics Raw = Graphics.Graphics;
			GraphicsState Saved = Raw.Save();
			// The box's matrix is put before the current transform and set whole: multiplying the
			// transform in place loses the drawing under a clip with libgdiplus (Mono).
			using (Matrix Box = GetMatrix(Holder, Bounds, Item, State)) {
				Box.Scale(Size.Width / Width, Size.Height / Height);
				using (Matrix Current = Raw.Transform) {
					Current.Multiply(Box);
					Raw.Transform = Current;
				}
			}
			if (State.Opacity >= 100) {
				Raw.TranslateTransform(-Width / 2f, -Height / 2f);
				DrawItem(Holder, Graphics, Bounds, Item, new HCRectangle(0, 0, Width, Height), ItemTime);
			} else {
				int Margin = Math.Max(16, Math.Max(Width, Height) / 4);
				using (Bitmap Layer = new Bitmap(Width + 2 * Margin, Height + 2 * Margin, PixelFormat.Format32bppPArgb)) {
					HCGraphics LayerGraphics = new HCGraphics(System.Drawing.Graphics.FromImage(Layer));
					LayerGraphics.Graphics.SmoothingMode = Raw.SmoothingMode;
					LayerGraphics.Graphics.InterpolationMode = Raw.InterpolationMode;
					LayerGraphics.Graphics.PixelOffsetMode = Raw.PixelOffsetMode;
					LayerGraphics.Graphics.TextRenderingHint = Raw.TextRenderingHint;
					LayerGraphics.Graphics.TranslateTransform(Margin, Margin);
					DrawItem(Holder, LayerGraphics, Bounds, Item, new HCRectangle(0, 0, Width, Height), ItemTime);
					LayerGraphics.Dispose();
					using (ImageAttributes Fade = new ImageAttributes()) {
						Fade.SetColorMatrix(new ColorMatrix { Matrix33 = (float)(State.Opacity / 100) });
						Raw.TranslateTransform(-Width / 2f - Margin, -Height / 2f - Margin);
						Raw.DrawImage(Layer, new Rectangle(0, 0, Layer.Width, Layer.Height), 0, 0, Layer.Width, Layer.Height, GraphicsUnit.Pixel, Fade);
					}
				}
			}
			Raw.Restore(Saved);
		}

		/// <summary>
		/// Paints the item upright over Box at Time of Holder, at the render's scale of Bounds: a
		/// nested timeline draws its scene at the frame it has reached (no background of its own),
		/// any other item paints itself (LibraryItem.Draw with the library and the scale).
		/// </summary>
		static void DrawItem(ISceneHolder Holder, HCGraphics Graphics, HCRectangle Bounds, LibraryItem Item, HCRectangle Box, double Time) {
			if (Item is Timeline)
				((Timeline)Item).TimelineData.Render(Graphics, Box, TimelineTime((Timeline)Item, Time), null, false, true, false, true, null);
			else
				Item.Draw(Graphics, Box, Holder.Library, Time, ScaleX(Holder, Bounds));
		}

		/// <summary>
		/// The grid lines every GridSize stage units, when shown and at least 4 pixels apart, under
		/// the sprites.
		/// </summary>
		static void DrawGrid(ISceneHolder Holder, Graphics Raw, HCRectangle Bounds) {
			double StepX = Holder.GridSize * ScaleX(Holder, Bounds);
			double StepY = Holder.GridSize * ScaleY(Holder, Bounds);
			if (!Holder.ShowGrid || StepX < 4 || StepY < 4)
				return;
			SmoothingMode Smoothing = Raw.SmoothingMode;
			Raw.SmoothingMode = SmoothingMode.None;
			using (Pen GridPen = new Pen(Holder.GridColor.ToColor())) {
				for (double X = Bounds.X; X <= Bounds.Right + 0.5; X += StepX)
					Raw.DrawLine(GridPen, (float)X, Bounds.Y, (float)X, Bounds.Bottom);
				for (double Y = Bounds.Y; Y <= Bounds.Bottom + 0.5; Y += StepY)
					Raw.DrawLine(GridPen, Bounds.X, (float)Y, Bounds.Right, (float)Y);
			}
			Raw.SmoothingMode = Smoothing;
		}

		/// <summary>
		/// The guides of the current scene, when shown, across the area being drawn (at most a
		/// stage editor's margin around the stage).
		/// </summary>
		static void DrawGuides(ISceneHolder Holder, Graphics Raw, HCRectangle Bounds) {
			Scene Current = Holder.CurrentScene;
			if (!Holder.ShowGuide || Current.GuideCount == 0)
				return;
			RectangleF Area = RectangleF.Intersect(Raw.ClipBounds, new RectangleF(Bounds.X - 2000, Bounds.Y - 2000, Bounds.Width + 4000, Bounds.Height + 4000));
			for (int i = 0; i < Current.GuideCount; i++) {
				Guide Mark = Current.GetGuide(i);
				if (Mark.Vertical) {
					float X = (float)(Bounds.X + Mark.Value * ScaleX(Holder, Bounds));
					Raw.DrawLine(IconColors.DarkGreenPen.Pen, X, Area.Top, X, Area.Bottom);
				} else {
					float Y = (float)(Bounds.Y + Mark.Value * ScaleY(Holder, Bounds));
					Raw.DrawLine(IconColors.DarkGreenPen.Pen, Area.Left, Y, Area.Right, Y);
				}
			}
		}

		/// <summary>
		/// Outlines every selected frame of the current scene as its own key frame places it; the
		/// main selected frame also gets its handles, unless it is being dragged (Grabbed) or is
		/// locked. A frame placed away from its pivot shows the pivot joined to its centre.
		/// </summary>
		static void DrawSelection(ISceneHolder Holder, HCGraphics Graphics, HCRectangle Bounds, bool Grabbed) {
			Graphics Raw = Graphics.Graphics;
			LocalState Editing = LocalChange.Get(Holder);
			foreach (ITimelineFrame Selected in Editing.GetSelectedFrames(false)) {
				Frame Chosen = Selected as Frame;
				if (Chosen == null || Chosen.Parent == null || Chosen.Parent.ParentItem.Parent != Holder.CurrentScene || Chosen.Hidden)
					continue;
				LibraryItem Item = Holder.Library[Chosen.Parent.ItemName] as LibraryItem;
				if (Item == null)
					continue;
				PointF[] Corners = GetCorners(Holder, Bounds, Item, Chosen);
				Raw.DrawPolygon(ArtColors.GrabBackPen.Pen, Corners);
				Raw.DrawPolygon(ArtColors.GrabPen.Pen, Corners);
				if (Selected != Editing.SelectedFrame || Grabbed || Chosen.Locked)
					continue;
				List<KeyValuePair<GrabType, PointF>> Handles = GetHandles(Holder, Bounds, Item, Chosen);
				if (Chosen.CRadius > 0) {
					PointF Pivot = GetPivot(Holder, Bounds, Chosen);
					using (Matrix Box = GetMatrix(Holder, Bounds, Item, Chosen))
						Raw.DrawLine(ArtColors.GrabPen.Pen, Pivot, Transform(Box, new PointF(0, 0))[0]);
					Raw.DrawEllipse(ArtColors.GrabBackPen.Pen, Pivot.X - 2, Pivot.Y - 2, 4, 4);
					Raw.DrawEllipse(ArtColors.GrabPen.Pen, Pivot.X - 2, Pivot.Y - 2, 4, 4);
				}
				foreach (KeyValuePair<GrabType, PointF> Handle in Handles) {
					RectangleF Box = new RectangleF(Handle.Value.X - HandleSize, Handle.Value.Y - HandleSize, HandleSize * 2, HandleSize * 2);
					if (Handle.Key == GrabType.RotateCheck || Handle.Key == GrabType.Point) {
						Raw.FillEllipse(Brushes.White, Box);
						Raw.DrawEllipse(ArtColors.GrabPen.Pen, Box);
					} else {
						Raw.FillRectangle(Brushes.White, Box);
						Raw.DrawRectangle(ArtColors.GrabPen.Pen, Box.X, Box.Y, Box.Width, Box.Height);
					}
				}
			}
		}
	}
}
