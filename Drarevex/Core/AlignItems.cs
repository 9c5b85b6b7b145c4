/*
 * Aligns, sizes and spaces the selected frames of a holder's current scene, as the Align menu
 * asks, and records the change for undo.
 */
using System;
using Drarevex.Common.Animation;

namespace Drarevex.Core {
	public static class AlignItems {
		public static void AlignLefts(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignRights(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignTops(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignBottoms(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignHCenters(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignVCenters(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignWidths(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignHeights(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignSizes(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Spaces the frames so the gaps between them are equal across.
		/// </summary>
		public static void AlignSpaceH(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignSpaceV(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Spaces the frames so the distances between their centres are equal across.
		/// </summary>
		public static void AlignSpaceCentersH(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignSpaceCentersV(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Centres the frames across the movie.
		/// </summary>
		public static void AlignCenterH(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
		public static void AlignCenterV(ISceneHolder Holder) {
			throw new NotImplementedException();
		}
	}
}
