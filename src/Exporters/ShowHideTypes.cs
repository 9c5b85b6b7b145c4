/*
 * Enumerates the show/hide variants: Normal, Shape and WebPage, plus Rotate90 alone or combined
 * with VText, an outer border, or both. There is no Flags attribute and the values are sequential,
 * so each combination is its own member and must be matched as a whole, not tested bit by bit.
 */
using Drarevex.Core;
using Drarevex.Common.Animation;
using Drarevex.Common.Controls;
using Drarevex.Core.Utilities;
using Drarevex.Common.Utilities;
using System.Windows.Forms;
using System.Drawing.Imaging;
using DalraNia.Controls;
using DalraNia.Exporters;
using Drarevex.Core.Languages;

namespace DalraNia.Exporters {
internal enum ShowHideTypes {
    Normal
    , Shape
    , Rotate90
    , VText
    , Rotate90HasOuterBorder
    , Rotate90HasOuterBorderVText
    , Rotate90VText
    , WebPage
}
}
