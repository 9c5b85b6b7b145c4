/*
 * Defines the three kinds of timeline line: loop, transition and play.
 */
using Drarevex.Core.Controls;
using Drarevex.Core;
using Drarevex.Core.Primitives;
using Drarevex.Core.Utilities;
using Drarevex.Common.Animation;
using Drarevex.Core.Images;

namespace DalraNia.Controls {
    internal enum TimelineLineTypes {
        Loop
        , Transition
        , Play
    }
}
