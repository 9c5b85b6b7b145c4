/*
 * The running state of the animated items of a movie while an exporter steps through it frame by
 * frame: the frame each nested timeline of the shown scene has reached (Timeline.GetIdDetails),
 * nested timelines inside them included. A nested timeline is drawn at the same frame by the
 * scene renderer (SceneRenderer.TimelineTime of the scene's time). The holder and each nested
 * timeline are moved to the frame reached, so their sprites' CurrentFrame is the one shown then.
 */
using Drarevex.Core;

namespace Drarevex.Common.Animation {

	public class AnimatedObjectDetails {
		ISceneHolder Holder;
		/// <summary>
		/// The scene being stepped through and how far, in timeline frames.
		/// </summary>
		Scene Shown;
		double Clock;

		public AnimatedObjectDetails(ISceneHolder Holder) {
			this.Holder = Holder;
		}

		/// <summary>
		/// Moves the animated items on by Time timeline frames (the movie's speed already applied
		/// by the exporter); a change of the holder's scene starts its clock again.
		/// </summary>
		public void Update(double Time, double Speed) {
			if (Holder.CurrentScene != Shown) {
				Shown = Holder.CurrentScene;
				Clock = 0;
			}
			Clock += Time;
			SetTimelines(Holder, Shown, Clock);
		}

		/// <summary>
		/// Puts every animated item back to its first frame.
		/// </summary>
		public void Reset() {
			Shown = null;
			Clock = 0;
			SetTimelines(Holder, Holder.CurrentScene, 0);
		}

		/// <summary>
		/// Moves Owner to Time and sets the state of every nested timeline placed in Current to the
		/// frame it shows then, and so on inside it.
		/// </summary>
		static void SetTimelines(ISceneHolder Owner, Scene Current, double Time) {
			LocalChange.Get(Owner).Time = (int)Time;
			for (int i = 0; i < Current.LayerCount; i++) {
				for (int j = 0; j < Current[i].Count; j++) {
					Sprite Placed = Current[i][j];
					Timeline Item = Owner.Library[Placed.ItemName] as Timeline;
					if (Item == null)
						continue;
					double Frame = SceneRenderer.TimelineTime(Item, Time);
					Item.GetIdDetails(Placed).Frame = Frame;
					SetTimelines(Item.TimelineData, Item.TimelineData.CurrentScene, Frame);
				}
			}
		}
	}
}
