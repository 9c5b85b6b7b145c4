/*
 * Decides whether a timeline may be placed inside another timeline's data without making the
 * nesting loop back on itself. AllowAddTimeline first rejects placing a timeline inside its own
 * owner. It then gathers every timeline reachable from the candidate through FindSubTimelines and
 * rejects if the holder's owner is among them. Finally, FindChains walks the whole movie from the
 * top level, carrying a chain of TimelineBackLink records up to the root. It rejects if an
 * existing instance of the candidate sits below one of its own subtimelines. Every step turns a
 * sprite into a timeline by looking up its item name in the movie library.
 */
using System;
using System.Collections.Generic;

using Drarevex.Common.Animation;

namespace DalraNia.Controls
{
    class TimelineLoopChecker
    {
        /// <summary>
        /// Returns true when TA may be added to Holder. For example, if Holder belongs to timeline
        /// C, and TA is A whose current scene holds a sprite of C, the gathered set is {A, C}. C
        /// equals the owner, so the answer is false.
        /// </summary>
        public static bool AllowAddTimeline(Movie MyMovie, Timeline TA, TimelineData Holder)
        {
            // Check to see if adding TA as a child of Holder would create a loop in the timeline structure.

            Timeline Owner = Holder.ParentTimeline;
            // We don't allow it to hold itself, duh, that's obvious.
            // We also allow it to be in loops as long as those loops don't lead back to the current timeline.
            // This way we still make sense of the loops that we read in.  Maybe.
            if (TA == Owner)
            {
                return false;
            }

            // We want to loop through all the subtimelines in TA.
            // If TA were to be put in Holder as a child, TA will have caused a loop if any of those subtimelines use
            // Holder, or lead back down to Holder.
            // So, we also check in TA for any subtimelines, and those subtimelines children, and all of those subtimelines
            // children. (Subtimelines of subtimelines)
            Dictionary<Timeline, bool> MySubTimelines = new Dictionary<Timeline, bool>();
            // The set includes TA itself, so the chain check also catches TA already sitting below
            // another instance of TA.
            FindSubTimelines(MyMovie, TA, MySubTimelines);

            // The dictionary serves only as a set; its keys are copied into a list for the chain
            // search.
            Dictionary<Timeline, bool>.Enumerator Enumer = MySubTimelines.GetEnumerator();
            List<Timeline> Progress = new List<Timeline>();
            while (Enumer.MoveNext())
            {
                // If any of the subtimelines _is_ Owner, don't allow.
                if (Enumer.Current.Key == Owner)
                {
                    return false;
                }
                Progress.Add((Timeline)Enumer.Current.Key);
            }

            // For each subtimeline, we loop through it's children.
            // And, we keep track of a string of timelines, so:
            return !FindChains(MyMovie, TA, MyMovie, null, Progress);
        }

        /// <summary>
        /// Depth-first search over every scene, layer and sprite of Holder. It recurses into each
        /// sprite's timeline data with BackLink extended by that timeline, and returns true as soon
        /// as an instance of TA has an enclosing timeline among MySubTimelines. For example, along
        /// top level → B → A with TA = A and B among A's subtimelines, A's link points back to B,
        /// which matches.
        /// </summary>
        private static bool FindChains(Movie MyMovie, Timeline TA, ISceneHolder Holder, TimelineBackLink BackLink, List<Timeline> MySubTimelines)
        {
            // Loop over all the children timelines in Holder.

            int SceneIndex;
            Scene MyScene;
            int LayerIndex;
            int Index;
            Sprite MySprite;
            ILibraryItem MyLibraryItem;

            Timeline MyTimeline;

            // Now we check all sprites in Holder, and their children, etc, to see if there's an instance of TA.
            for (SceneIndex = 0; SceneIndex < Holder.SceneCount; SceneIndex++)
            {
                MyScene = Holder[SceneIndex];
                for (LayerIndex = 0; LayerIndex < MyScene.LayerCount; LayerIndex++)
                {
                    for (Index = 0; Index < MyScene[LayerIndex].Count; Index++)
                    {
                        MySprite = MyScene[LayerIndex][Index];
                        // Each sprite is resolved by name through the library. Only timeline items
                        // are followed; any other item ends that branch.
                        MyLibraryItem = MyMovie.Library[MySprite.ItemName];
                        if (MyLibraryItem.Type == LibraryItemTypes.Timeline)
                        {
                            MyTimeline = (Timeline)MyLibraryItem;

                            // The link is built before the TA test, so its BackLink is exactly the
                            // chain of timelines enclosing this sprite, ending in null at the top
                            // level.
                            TimelineBackLink NewLink = new TimelineBackLink(MyTimeline, BackLink);
                            if (MyTimeline == TA)
                            {
                                // If this is the beginning, then we need to check back to see 
                                // if any of these subtimelines reference the parent, ahead of time.
                                for (TimelineBackLink CheckLink = NewLink.BackLink; CheckLink != null; CheckLink = CheckLink.BackLink)
                                {
                                    for (int i = 0; i < MySubTimelines.Count; i++)
                                    {
                                        if (MySubTimelines[i] == CheckLink.TimeLine)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                            bool InChain = false;
                            for (TimelineBackLink Seen = BackLink; Seen != null; Seen = Seen.BackLink)
                            {
                                if (Seen.TimeLine == MyTimeline)
                                {
                                    InChain = true;
                                    break;
                                }
                            }
                            // This will recursively cause FindChains to be called on itself!
                            if (!InChain && FindChains(MyMovie, TA, MyTimeline.TimelineData, NewLink, MySubTimelines))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds TA, then recursively adds every timeline used by a sprite in the current scene of
        /// each timeline reached; other scenes are never visited. All calls share MyTimelines,
        /// which collects the results.
        /// </summary>
        private static void FindSubTimelines(Movie MyMovie, Timeline TA, Dictionary<Timeline, bool> MyTimelines)
        {
            // We're looking for any timelines that are held inside a timeline.

            // Avoid having 2 of the same timelines in our list, soooo:
            if (MyTimelines.ContainsKey(TA))
            {
                return;
            }
            MyTimelines.Add(TA, true);

            // Over all layers in the current scene:

            // Loop over all sprites in the layer, check the library item of it - if it's a timeline, then, recursively call FindSubTimelines!
            Scene MyScene = TA.TimelineData.CurrentScene;
            if (MyScene != null)
            {
                Sprite MySprite;
                ILibraryItem MyLibraryItem;
                for (int LayerIndex = 0; LayerIndex < MyScene.LayerCount; LayerIndex++)
                {
                    for (int Index = 0; Index < MyScene[LayerIndex].Count; Index++)
                    {
                        MySprite = MyScene[LayerIndex][Index];
                        MyLibraryItem = MyMovie.Library[MySprite.ItemName];
                        if (MyLibraryItem.Type == LibraryItemTypes.Timeline)
                        {
                            FindSubTimelines(MyMovie, (Timeline)MyLibraryItem, MyTimelines);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// One step of a chain from a sprite's timeline back toward the top level of the movie.
    /// BackLink is null for a timeline placed directly at the top level.
    /// </summary>
    class TimelineBackLink
    {
        public Timeline TimeLine;
        public TimelineBackLink BackLink;
        public TimelineBackLink(Timeline NewTimeline, TimelineBackLink NewBackLink)
        {
            TimeLine = NewTimeline;
            BackLink = NewBackLink;
        }
    }
}
