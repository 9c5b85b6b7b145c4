/*
 * Builds pieces of the exported script as strings. GetElements walks every scene, layer and
 * sprite, recursing into sprites whose library item is a nested timeline, and emits assignments
 * that bind element ids to GetElement lookups. GetFunctionName and GetVariableName turn readable
 * names into short generated ones through the MyFuncNames and MyVarNames maps, so one name always
 * gets the same short name during an export. The handler builders join those names into inline
 * handler code, which can end with a StopBubble call.
 */
using System;
using System.Windows.Forms;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Core;
namespace DalraNia.Exporters
{
    internal partial class HTMLExporter
    {
        /// <summary>
        /// Element ids are ParentId plus "C", scene index, "L", layer index, "S", sprite index. A
        /// nested sprite at C0L1S2 under parent "C0L3S4" gets "C0L3S4C0L1S2".
        /// </summary>
        private static string GetElements(ISceneHolder MyMovie, string ParentId, HTMLExporterDetails HED)
        {
            HCStringBuilder ValueBuilder = new HCStringBuilder();
            for (int i = 0; i < MyMovie.SceneCount; i++)
            {
                Scene MyScene = MyMovie[i];

                // Scene variables are emitted only in Property naming mode, and the first scene is
                // also assigned to the CurrentScene variable.
                if (MyMovie.ChangeName == ISceneNames.Property)
                {
                    // The "\\\"" sequence writes a backslash and a quote, so the output can sit
                    // inside a double-quoted string literal.
                    ValueBuilder.Append("C" + i + "=" + GetFunctionName("GetElement") + "(\\\"C" + i + "\\\");");
                    if (i == 0)
                        ValueBuilder.Append(GetVariableName("CurrentScene") + "=C" + i + ";");
                }

                // Layers and sprites are visited from the highest index down to zero, and the
                // emitted statements follow that order.
                for (int l = MyScene.LayerCount - 1; l >= 0; l--)
                {
                    for (int j = MyScene[l].Count - 1; j >= 0; j--)
                    {
                        Sprite mySprite = MyScene[l][j];

                        // Sprites are skipped when they have no entries, no item name, or a name
                        // that is not in the library.
                        if ((mySprite.Count > 0) && (!String.IsNullOrEmpty(mySprite.ItemName) && MyMovie.Library.Contains(mySprite.ItemName)))
                        {
                            ILibraryItem libItem = MyMovie.Library[mySprite.ItemName];

                            // A nested timeline gets no variable of its own. Only its children are
                            // emitted, using this sprite's id as their prefix.
                            if (libItem.Type == LibraryItemTypes.Scene)
                            {
                                ValueBuilder.Append(GetElements(((Timeline)libItem).TimelineData, ParentId + "C" + i + "L" + l + "S" + j, HED));
                            }
                            else if ((libItem.Type != LibraryItemTypes.TextItem) && (libItem.Type != LibraryItemTypes.ScrollBar))
                            {
                                ValueBuilder.Append(ParentId + "C" + i + "L" + l + "S" + j + "=" + GetFunctionName("GetElement") + "(\\\"" + ParentId + "C" + i + "L" + l + "S" + j + "\\\");");
                            }
                        }
                    }
                }
            }

            return ValueBuilder.ToString();
        }

        /// <summary>
        /// Expects ItemName to be in the library. Any item other than a bitmap yields
        /// ImageExport.None.
        /// </summary>
        private static ImageExport FindExport(ISceneHolder MyMovie, string ItemName)
        {
            ILibraryItem libItem = MyMovie.Library[ItemName];
            if (libItem is BitmapItem)
            {
                return ((BitmapItem)libItem).Export;
            }
            else
            {
                return ImageExport.None;
            }
        }

        private static string GetFunctionName(string FunctionName)
        {
            // In debug mode the readable name is returned through GetSafeName and is not recorded
            // in the map.
            if (DebugNames && Tools.IsDebugPC)
            {
                return GetSafeName(FunctionName, true);
            }
            if (MyFuncNames.ContainsKey(FunctionName))
            {
                return MyFuncNames[FunctionName];
            }
            else
            {
                // Short names are numbered from the map size, so the third distinct name becomes
                // "F3". Each mapping is also written to the console.
                string NewName = "F" + (MyFuncNames.Count + 1);
                Console.WriteLine(FunctionName + " = " + NewName);
                MyFuncNames.Add(FunctionName, NewName);
                return NewName;
            }
        }

        private static string GetVariableName(string VarName)
        {
            if (DebugNames && Tools.IsDebugPC)
            {
                return GetSafeName(VarName, true);
            }
            if (MyVarNames.ContainsKey(VarName))
            {
                return MyVarNames[VarName];
            }
            else
            {
                // Variables are numbered the same way, for example "V1", "V2", and so on.
                string NewName = "V" + (MyVarNames.Count + 1);
                Console.WriteLine(VarName + " = " + NewName);
                MyVarNames.Add(VarName, NewName);
                return NewName;
            }
        }

        private static string GetButtonFunction(string FunctionName, Script NewScript, bool StopBubble = false)
        {
            return GetButtonFunction(FunctionName, NewScript, StopBubble, false);
        }

        private static string GetButtonFunction(string FunctionName, Script NewScript, bool StopBubble, bool IncludeOnMouseOut)
        {
            string OnMouseOutCode = "";
            // The inserted text closes the surrounding quoted string, concatenates MouseOut, and
            // reopens the string.
            if (IncludeOnMouseOut) OnMouseOutCode = "\"+MouseOut+\"";
            // With StopBubble, the code ends with "return" plus the StopBubble call. With an empty
            // script, only the mouse-out part, or an empty string, remains.
            if (StopBubble)
            {
                if (String.IsNullOrEmpty(NewScript.Value))
                {
                    return OnMouseOutCode + "return " + GetFunctionName("StopBubble") + "(event);";
                }
                else
                    return GetFunctionName(FunctionName) + "();" + OnMouseOutCode + "return " + GetFunctionName("StopBubble") + "(event);";
            }
            else
            {
                if (String.IsNullOrEmpty(NewScript.Value))
                {
                    return OnMouseOutCode;
                }
                else
                    return GetFunctionName(FunctionName) + "();" + OnMouseOutCode;
            }
        }

        /// <summary>
        /// Key handlers pass Key to the script function. When there is nothing to emit, the result
        /// is null rather than an empty string, so callers must handle null.
        /// </summary>
        private static string GetKeyButtonFunction(string FunctionName, Script NewScript, bool StopBubble = false)
        {
            if (StopBubble)
            {
                if (String.IsNullOrEmpty(NewScript.Value))
                {
                    return "return " + GetFunctionName("StopBubble") + "(event);";
                }
                else
                    return GetFunctionName(FunctionName) + "(Key);" + "return " + GetFunctionName("StopBubble") + "(event);";
            }
            else
            {
                if (String.IsNullOrEmpty(NewScript.Value))
                {
                    return null;
                }
                else
                    return GetFunctionName(FunctionName) + "(Key);";
            }
        }

        private static string GetMouseButtonFunction(string FunctionName, Script NewScript)
        {
            // Mouse handlers pass X, Y and MouseButton, and return null when the script is empty.
            if (String.IsNullOrEmpty(NewScript.Value))
            {
                return null;
            }
            else
                return GetFunctionName(FunctionName) + "(X,Y,MouseButton);";
        }

        private static string GetIndexImageButtonFunction(string FunctionName, Script NewScript, bool StopBubble = false)
        {
            if (StopBubble)
            {
                // Unlike the key and button builders, this one puts no "return" before the
                // StopBubble call.
                if (String.IsNullOrEmpty(NewScript.Value))
                {
                    return GetFunctionName("StopBubble") + "(event);";
                }
                else
                    return GetFunctionName(FunctionName) + "(Index,Image);" + GetFunctionName("StopBubble") + "(event);";
            }
            else
            {
                if (String.IsNullOrEmpty(NewScript.Value))
                {
                    return null;
                }
                else
                    return GetFunctionName(FunctionName) + "(Index,Image);";
            }
        }
    }
}
