/*
 * Defines the three kinds of timeline line: loop, transition and play.
 */
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;

namespace DalraNia.Controls {
    internal enum TimelineLineTypes {
        Loop
        , Transition
        , Play
    }
}
