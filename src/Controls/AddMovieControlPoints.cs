/*
 * Declares a callback delegate that takes one Sprite and returns nothing.
 */
using Drarevex.Common.Animation;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Common.Controls;
using Drarevex.Common;
using Drarevex.Core.Images;
using Drarevex.Core.Primitives;
namespace DalraNia.Controls {
    internal delegate void VSprite(Sprite NewSprite);
}
