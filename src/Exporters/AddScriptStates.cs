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
using Drarevex.Core.Storage;
using System.Drawing.Imaging;
using Drarevex.Core.Graphics;
using Drarevex.Core.Files;
using Drarevex.Core.Compression;
using Drarevex.Core.Texts;
using Drarevex.Core.Graphics.WinForms;
using Drarevex.Core.Images;
using Drarevex.Core.Primitives;

namespace DalraNia.Exporters {
    internal enum AddScriptStates {
        None
        , InComment
        , InMultiComment
        , InSingleQuote
        , InDoubleQuote
    }
}
