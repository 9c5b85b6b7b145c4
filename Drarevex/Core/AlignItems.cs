/*
 * Aligns, sizes and spaces the selected frames of a holder's current scene, as the Align menu
 * asks, and records the change for undo. Edges and spacing go by each frame's box on the stage,
 * turned as the frame is (the upright box around it); edges line up with the outermost one, sizes
 * take the largest, and spacing keeps the outermost frames where they are.
 */
using System;
using System.Linq;
using Drarevex.Common.Animation;

namespace Drarevex.Core {
	public static class AlignItems {
		public static void AlignLefts(ISceneHolder Holder) {
			Arrange(Holder, "X", Frames => {
				double Left = Frames.Min(F => F.X - HalfWidth(F));
				foreach (ITimelineFrame F in Frames)
					F.X = Left + HalfWidth(F);
			});
		}
		public static void AlignRights(ISceneHolder Holder) {
			Arrange(Holder, "X", Frames => {
				double Right = Frames.Max(F => F.X + HalfWidth(F));
				foreach (ITimelineFrame F in Frames)
					F.X = Right - HalfWidth(F);
			});
		}
		public static void AlignTops(ISceneHolder Holder) {
			Arrange(Holder, "Y", Frames => {
				double Top = Frames.Min(F => F.Y - HalfHeight(F));
				foreach (ITimelineFrame F in Frames)
					F.Y = Top + HalfHeight(F);
			});
		}
		public static void AlignBottoms(ISceneHolder Holder) {
			Arrange(Holder, "Y", Frames => {
				double Bottom = Frames.Max(F => F.Y + HalfHeight(F));
				foreach (ITimelineFrame F in Frames)
					F.Y = Bottom - HalfHeight(F);
			});
		}
		/// <summary>
		/// Puts the centres of the frames on one line down the stage, in the middle of their span across.
		/// </summary>
		public static void AlignHCenters(ISceneHolder Holder) {
			Arrange(Holder, "X", Frames => {
				double Center = (Frames.Min(F => F.X - HalfWidth(F)) + Frames.Max(F => F.X + HalfWidth(F))) / 2;
				foreach (ITimelineFrame F in Frames)
					F.X = Center;
			});
		}
		public static void AlignVCenters(ISceneHolder Holder) {
			Arrange(Holder, "Y", Frames => {
				double Center = (Frames.Min(F => F.Y - HalfHeight(F)) + Frames.Max(F => F.Y + HalfHeight(F))) / 2;
				foreach (ITimelineFrame F in Frames)
					F.Y = Center;
			});
		}
		/// <summary>
		/// Gives every frame the width of the widest, keeping its centre and a flip.
		/// </summary>
		public static void AlignWidths(ISceneHolder Holder) {
			Arrange(Holder, "ZoomX", Frames => {
				double Zoom = Frames.Max(F => Math.Abs(F.ZoomX));
				foreach (ITimelineFrame F in Frames)
					F.ZoomX = F.ZoomX < 0 ? -Zoom : Zoom;
			});
		}
		public static void AlignHeights(ISceneHolder Holder) {
			Arrange(Holder, "ZoomY", Frames => {
				double Zoom = Frames.Max(F => Math.Abs(F.ZoomY));
				foreach (ITimelineFrame F in Frames)
					F.ZoomY = F.ZoomY < 0 ? -Zoom : Zoom;
			});
		}
		public static void AlignSizes(ISceneHolder Holder) {
			Arrange(Holder, "CenterBounds", Frames => {
				double ZoomX = Frames.Max(F => Math.Abs(F.ZoomX));
				double ZoomY = Frames.Max(F => Math.Abs(F.ZoomY));
				foreach (ITimelineFrame F in Frames) {
					F.ZoomX = F.ZoomX < 0 ? -ZoomX : ZoomX;
					F.ZoomY = F.ZoomY < 0 ? -ZoomY : ZoomY;
				}
			});
		}
		/// <summary>
		/// Spaces the frames so the gaps between them are equal across.
		/// </summary>
		public static void AlignSpaceH(ISceneHolder Holder) {
			Arrange(Holder, "X", Frames => {
				double Left = Frames.Min(F => F.X - HalfWidth(F));
				double Gap = (Frames.Max(F => F.X + HalfWidth(F)) - Left - Frames.Sum(F => 2 * HalfWidth(F))) / (Frames.Length - 1);
				foreach (ITimelineFrame F in Frames.OrderBy(F => F.X).ToArray()) {
					F.X = Left + HalfWidth(F);
					Left += 2 * HalfWidth(F) + Gap;
				}
			});
		}
		public static void AlignSpaceV(ISceneHolder Holder) {
			Arrange(Holder, "Y", Frames => {
				double Top = Frames.Min(F => F.Y - HalfHeight(F));
				double Gap = (Frames.Max(F => F.Y + HalfHeight(F)) - Top - Frames.Sum(F => 2 * HalfHeight(F))) / (Frames.Length - 1);
				foreach (ITimelineFrame F in Frames.OrderBy(F => F.Y).ToArray()) {
					F.Y = Top + HalfHeight(F);
					Top += 2 * HalfHeight(F) + Gap;
				}
			});
		}
		/// <summary>
		/// Spaces the frames so the distances between their centres are equal across.
		/// </summary>
		public static void AlignSpaceCentersH(ISceneHolder Holder) {
			Arrange(Holder, "X", Frames => {
				ITimelineFrame[] Sorted = Frames.OrderBy(F => F.X).ToArray();
				double First = Sorted[0].X;
				double Step = (Sorted[Sorted.Length - 1].X - First) / (Sorted.Length - 1);
				for (int i = 0; i < Sorted.Length; i++)
					Sorted[i].X = First + i * Step;
			});
		}
		public static void AlignSpaceCentersV(ISceneHolder Holder) {
			Arrange(Holder, "Y", Frames => {
				ITimelineFrame[] Sorted = Frames.OrderBy(F => F.Y).ToArray();
				double First = Sorted[0].Y;
				double Step = (Sorted[Sorted.Length - 1].Y - First) / (Sorted.Length - 1);
				for (int i = 0; i < Sorted.Length; i++)
					Sorted[i].Y = First + i * Step;
			});
		}
		/// <summary>
		/// Centres the frames across the movie: they move together, so the middle of their span
		/// comes to the middle of the stage.
		/// </summary>
		public static void AlignCenterH(ISceneHolder Holder) {
			Arrange(Holder, "X", Frames => {
				double Move = Holder.Width / 2.0 - (Frames.Min(F => F.X - HalfWidth(F)) + Frames.Max(F => F.X + HalfWidth(F))) / 2;
				foreach (ITimelineFrame F in Frames)
					F.X += Move;
			});
		}
		public static void AlignCenterV(ISceneHolder Holder) {
			Arrange(Holder, "Y", Frames => {
				double Move = Holder.Height / 2.0 - (Frames.Min(F => F.Y - HalfHeight(F)) + Frames.Max(F => F.Y + HalfHeight(F))) / 2;
				foreach (ITimelineFrame F in Frames)
					F.Y += Move;
			});
		}

		/// <summary>
		/// Runs Change, which sets Property, on the selected key frames that are not locked, when
		/// there are two or more, as one undo step, and tells the views and the save state.
		/// </summary>
		static void Arrange(ISceneHolder Holder, string Property, Action<ITimelineFrame[]> Change) {
			LocalState State = LocalChange.Get(Holder);
			ITimelineFrame[] Frames = State.GetSelectedFrames(true).Where(F => !F.IsScript).ToArray();
			if (Frames.Length < 2)
				return;
			State.Undo.ChangeProperty(Frames, Property);
			Change(Frames);
			foreach (ITimelineFrame F in Frames)
				GlobalChange.ChangeValue(F, Property);
			LocalChange.Saved = false;
		}

		/// <summary>
		/// Half the width of the upright box around the frame's turned box.
		/// </summary>
		static double HalfWidth(ITimelineFrame F) {
			double Angle = F.Angle * Math.PI / 180;
			return (Math.Abs(F.ZoomX * 100 * Math.Cos(Angle)) + Math.Abs(F.ZoomY * 100 * Math.Sin(Angle))) / 2;
		}

		static double HalfHeight(ITimelineFrame F) {
			double Angle = F.Angle * Math.PI / 180;
			return (Math.Abs(F.ZoomX * 100 * Math.Sin(Angle)) + Math.Abs(F.ZoomY * 100 * Math.Cos(Angle))) / 2;
		}
	}
}
