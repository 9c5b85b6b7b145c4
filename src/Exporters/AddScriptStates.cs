/*
 * Enumerates script-scanning states: none, inside a single-line or multi-line comment, or inside
 * single- or double-quoted text, each a separate value.
 */
using Drarevex.Common;
using Drarevex.Common.Animation;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Common.Controls;
using Drarevex.Common.Utilities;
using System.Drawing.Imaging;

namespace DalraNia.Exporters {
    internal enum AddScriptStates {
        None
        , InComment
        , InMultiComment
        , InSingleQuote
        , InDoubleQuote
    }
}
