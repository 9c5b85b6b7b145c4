/*
 * Declares a callback delegate that takes one Sprite and returns nothing.
 */
using Drarevex.Common.Animation;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Common.Controls;
using Drarevex.Common;
namespace DalraNia.Controls {
    internal delegate void VSprite(Sprite NewSprite);
}
