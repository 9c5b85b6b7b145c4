/*
 * Searches a scene holder for a text query and shows the hits, ranked, in a scrolling viewer.
 * Start lowercases the query and scans several sources in turn: the holder's editable properties,
 * then each library item's name and editable properties, including the scenes inside timeline
 * items, then the holder's own scenes. Every hit becomes a SearchResult carrying a match count
 * from Contains. The results are sorted by that count, a help entry is appended last, and each
 * result becomes a child control of the viewer. A click on a result in the viewer is raised to
 * listeners as OnResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Drarevex.Common.Animation;
using Drarevex.Core;
using Drarevex.Common;
using System.Windows.Forms;
using DalraNia.Controls;
using System.Reflection;
using Drarevex.Core.Utilities;
using Drarevex.Core.Languages;
using Drarevex.Common.Controls;
using Drarevex.Common.CustomValues;

namespace DalraNia.Controls
{
    internal class SearchTab : MultiTabControl
    {
        /// <summary>
        /// Raised with the value the viewer passes on when a result is clicked; nothing is raised
        /// when no handler is attached.
        /// </summary>
        public event VObject OnResult;
        /// <summary>
        /// The scroll control wraps the viewer so results taller than the tab can be scrolled;
        /// OnResize keeps it filling the tab.
        /// </summary>
        private ScrollControl MyScrollDocument = new ScrollControl();
        private SearchViewer MyViewer = new SearchViewer();

        public SearchTab()
        {

            IsSolid = true;
            base.Controls.Add(MyScrollDocument);
            // The viewer becomes the scroll control's content, and the Size the viewer sets in its
            // Refresh decides the scrollable area.
            MyScrollDocument.Control = MyViewer;
            MyViewer.Click += new VObject(MyViewer_Click);
        }
        void MyViewer_Click(object Value)
        {
            if (OnResult != null)
                OnResult(Value);
        }
        /// <summary>
        /// Holds the query exactly as passed to Start, before lowercasing, so Query reports the
        /// text as typed.
        /// </summary>
        string MyQuery;
        public string Query { get { return MyQuery; } }
        /// <summary>
        /// Brings the host form's "Search" tab forward with this query, then hands the call to the
        /// base tab; Start is not called from here.
        /// </summary>
        public override int Search(string Query)
        {
            Console.WriteLine("Search Movie Again " + Query);
            base.Controls.HostForm.ShowTab("Search", Query);
            return base.Search(Query);
        }
        /// <summary>
        /// Runs one full search and replaces whatever the viewer showed before. The order is holder
        /// properties, library items, holder scenes, sort, help entry, then layout.
        /// </summary>
        public void Start(ISceneHolder Movie, string Query)
        {
            MyQuery = Query;
            List<SearchResult> MyResults = new List<SearchResult>();
            // Cleared before collecting, so results of the previous search don't remain as child
            // controls.
            MyViewer.Clear();
            ILibraryItem LibraryItem;
            string Name;
            SearchResult MyResult = null; ;
            SearchResult LocalResult = null;
            int Matches = 0;
            // Tracked with the query as given, before the lowercasing below.
            Tools.Track(Tools.PlatformCode + "SearchMovie," + Query
                + "," + DrarevexSettings.Language);
            // Contains lowercases only the searched text, so the query must already be lowercase
            // here for matching to ignore case.
            Query = Query.ToLower();
            // No current result is passed, so each matching string property of the holder starts
            // its own entry.
            SearchObject(Movie, Movie, MyResults, null, Query);
            // Indexing the library by position gives an item's name, and indexing by that name
            // gives the item.
            for (int x = 0; x < Movie.Library.Count; x++)
            {
                Name = Movie.Library[x];
                LibraryItem = Movie.Library[Name];
                // Reset for each item so one item's name match never collects another item's
                // properties.
                LocalResult = null;
                Matches = Contains(Name, Query);
                if (Matches > 0)
                {
                    // A matching name creates the item's entry, which is passed to SearchObject
                    // below so the item's matching string properties are added to it instead of
                    // being listed separately.
                    MyResult = new SearchResult(Query, SearchResultTypes.Item, LibraryItem);
                    MyResult.Name = Movie.Library.GetName(LibraryItem);
                    MyResult.References = Matches;
                    MyResults.Add(MyResult);
                    LocalResult = MyResult;
                }
                // Timeline items hold scenes of their own; these are searched with the library
                // name used in place of scene names in result labels.
                if (LibraryItem.Type == LibraryItemTypes.Timeline)
                    SearchMovie(((Timeline)LibraryItem).TimelineData, MyResults, Query, Name);
                SearchObject(Movie, LibraryItem, MyResults, LocalResult, Query);
            }
            // The holder's own scenes come last, with no timeline name because their results are
            // labelled by scene name.
            SearchMovie(Movie, MyResults, Query, null);
            SearchResult MyTransfer = null;
            bool Transfer = false;
            // Bubble sort, descending by References. It swaps only on strict less-than, so ties
            // keep the order in which they were found; counts 1, 3, 3 become 3, 3, 1 with the two
            // 3s in their original order.
            do
            {
                Transfer = false;
                for (int x = 0; x < MyResults.Count - 1; x++)
                {
                    if (MyResults[x].References < MyResults[x + 1].References)
                    {
                        MyTransfer = MyResults[x];
                        MyResults[x] = MyResults[x + 1];
                        MyResults[x + 1] = MyTransfer;
                        Transfer = true;
                    }
                }
            }
            while (Transfer);
            Found = MyResults.Count;

            // The help entry is added after sorting, so it is always the final item. When nothing
            // matched it is the only item, which the viewer takes as the cue to show its not-found
            // message.
            MyResult = new SearchResult(null, SearchResultTypes.Help, null);
            MyResult.Name = Lang.Get("HelpTrySearch");
            MyResults.Add(MyResult);
            LocalResult = MyResult;

            // Each result becomes a child control of the viewer with its clicks forwarded, and
            // Refresh then lays them out.
            for (int x = 0; x < MyResults.Count; x++)
            {
                MyViewer.AddItem(MyResults[x]);
            }
            MyViewer.Refresh();
        }
        /// <summary>
        /// Scans the public properties of Item that carry an Editable attribute and matches the
        /// text-bearing ones. CurrentItem is the result that later string matches attach to; it is
        /// a parameter copy, so replacing it here leaves the caller's variable unchanged.
        /// </summary>
        private void SearchObject(ISceneHolder Movie, object Item, List<SearchResult> MyResults, SearchResult CurrentItem, string Query)
        {
            Type MyType = Item.GetType();
            SearchResult MyResult = null;
            PropertyInfo[] Properties = MyType.GetProperties();
            EditableAttribute[] Attributes;
            object ItemValue;
            string ResultValue = null;
            int Matches = 0;
            for (int i = 0; i < Properties.Length; i++)
            {
                // Inherited attributes count too, and only the first Editable attribute is read.
                Attributes = (EditableAttribute[])Properties[i].GetCustomAttributes(typeof(EditableAttribute), true);
                if (Attributes.Length > 0)
                {
                    // A property whose Editable version is above the running major version is
                    // skipped, except on a debug PC.
                    if (Attributes[0].Version <= Tools.Version.Major || Tools.IsDebugPC)
                    {
                        // Switches on the full type name. The listed non-text types are never
                        // searched, and any type not listed falls to default and is only written
                        // to the console.
                        switch (Properties[i].PropertyType.ToString())
                        {
                            case "Drarevex.Common.CustomValues.Percent":
                                break;
                            case "Drarevex.Common.CustomValues.Easing":
                                break;
                            case "System.Boolean":
                                break;
                            case "System.Int32":
                                break;
                            case "Drarevex.Common.Animation.ExportSizeTypes":
                                break;
                            case "Drarevex.Common.Animation.TextEffects":
                                break;
                            case "Drarevex.Common.Animation.TextScaleTypes":
                                break;
                            case "Drarevex.Common.Animation.MovieCursors":
                                break;
                            case "Drarevex.Core.BorderTypes":
                                break;
                            case "Drarevex.Common.Animation.IconTypes":
                                break;
                            case "Drarevex.Common.Animation.ButtonShapes":
                                break;
                            case "Drarevex.Core.Utilities.Symbols":
                                break;
                            case "Drarevex.Common.Animation.ImageExportSizeTypes":
                                break;
                            case "Drarevex.Common.Animation.ImageExport":
                                break;
                            case "Drarevex.Common.CustomValues.PixelSize":
                                break;
                            case "Drarevex.Common.Animation.IconAligns":
                                break;
                            case "Drarevex.Common.Animation.ButtonFillTypes":
                                break;
                            case "System.Double":
                                break;
                            case "Drarevex.Common.Animation.BasicFillTypes":
                                break;
                            case "Drarevex.Common.Animation.ImageViewScale":
                                break;
                            case "Drarevex.Common.Animation.MovieScale":
                                break;
                            case "Drarevex.Core.Utilities.BackImageScale":
                                break;
                            case "Drarevex.Common.Animation.Gestures":
                                break;
                            case "Drarevex.Common.Animation.LinkOnlyFileTypes":
                                break;
                            // A font is matched by its name and a color by its #RRGGBB text, as
                            // strings are.
                            case "Drarevex.Common.CustomValues.WebFont":
                            case "Drarevex.Core.HCColor":
                                ItemValue = Properties[i].GetValue(Item, null);
                                if (ItemValue is HCColor)
                                    ResultValue = Tools.FromColor((HCColor)ItemValue);
                                else
                                    ResultValue = ((Drarevex.Common.CustomValues.WebFont)ItemValue).GetFontName();
                                Matches = Contains(ResultValue, Query);
                                if (Matches > 0)
                                {
                                    if (CurrentItem != null)
                                        CurrentItem.AddProperty(Properties[i].Name, ResultValue);
                                    else
                                    {
                                        MyResult = new SearchResult(Query, SearchResultTypes.Item, (object)Item, Properties[i].Name, ResultValue);
                                        MyResult.References = Matches;
                                        MyResults.Add(MyResult);
                                        CurrentItem = MyResult;
                                        if (Item is ILibraryItem)
                                            MyResult.Name = Movie.Library.GetName((ILibraryItem)Item);
                                        else if (Item is Drarevex.Common.Animation.Movie)
                                            MyResult.Name = Lang.Get("Movie");
                                    }
                                }
                                break;
                            // The four source-text types share one path. Each match gets its own
                            // result typed after the property type, and that result becomes the
                            // current one for later string matches on this item.
                            case "Drarevex.Common.CustomValues.Script":
                            case "Drarevex.Common.CustomValues.CSS":
                            case "Drarevex.Common.CustomValues.XMLSource":
                            case "Drarevex.Common.CustomValues.HTMLSource":
                                ItemValue = Properties[i].GetValue(Item, null);
                                if (ItemValue == null)
                                    break;
                                ResultValue = ItemValue.ToString();
                                Matches = Contains(ResultValue, Query);
                                if (Matches > 0)
                                {
                                    SearchResultTypes ResultType = SearchResultTypes.Script;
                                    if (Properties[i].PropertyType.ToString() == "Drarevex.Common.CustomValues.CSS")
                                        ResultType = SearchResultTypes.CSS;
                                    else if (Properties[i].PropertyType.ToString() == "Drarevex.Common.CustomValues.XMLSource")
                                        ResultType = SearchResultTypes.XML;
                                    else if (Properties[i].PropertyType.ToString() == "Drarevex.Common.CustomValues.HTMLSource")
                                        ResultType = SearchResultTypes.HTML;
                                    // The result keeps the item, the property name and the full
                                    // matched text.
                                    MyResult = new SearchResult(Query, ResultType, (object)Item, Properties[i].Name, ResultValue);
                                    MyResult.References = Matches;
                                    MyResults.Add(MyResult);
                                    CurrentItem = MyResult;
                                    // Labelled as owner name plus localized property name; an item
                                    // that is neither a library item nor a Movie keeps the name
                                    // the constructor gave it.
                                    if (Item is ILibraryItem)
                                        MyResult.Name = Movie.Library.GetName((ILibraryItem)Item) + " • " + Lang.Get(Properties[i].Name);
                                    else if (Item is Drarevex.Common.Animation.Movie)
                                        MyResult.Name = Lang.Get("Movie") + " • " + Lang.Get(Properties[i].Name);
                                }
                                break;
                            case "System.String":
                                // A string property named "Source" is never searched.
                                if (Properties[i].Name != "Source")
                                {
                                    ItemValue = Properties[i].GetValue(Item, null);
                                    if (ItemValue == null)
                                        break;
                                    ResultValue = ItemValue.ToString();
                                    if (Properties[i].PropertyType.BaseType.ToString() == "System.Enum")
                                    {
                                        if (Lang.Contains(ResultValue))
                                        {
                                            ResultValue = Lang.Get(ResultValue);
                                        }
                                    }
                                    Matches = Contains(ResultValue, Query);
                                    if (Matches > 0)
                                    {
                                        // Once this item has a result from its name, a script or
                                        // an earlier string, further matching strings are added to
                                        // that result as properties, so the item yields a single
                                        // entry.
                                        if (CurrentItem != null)
                                        {
                                            CurrentItem.AddProperty(Properties[i].Name, ResultValue);
                                        }
                                        else
                                        {
                                            // The first matching string on an item that has no
                                            // result yet creates an Item entry, and later matches
                                            // attach to it.
                                            MyResult = new SearchResult(Query, SearchResultTypes.Item, (object)Item, Properties[i].Name, ResultValue);
                                            MyResult.References = Matches;
                                            MyResults.Add(MyResult);
                                            CurrentItem = MyResult;
                                            if (Item is ILibraryItem)
                                                MyResult.Name = Movie.Library.GetName((ILibraryItem)Item);
                                            else if (Item is Drarevex.Common.Animation.Movie)
                                                MyResult.Name = Lang.Get("Movie");
                                        }
                                    }
                                }
                                break;
                            default:
                                // Only logs the type name; the property is not searched.
                                Console.WriteLine("Unknown Search " + Properties[i].PropertyType.ToString());
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks every scene of Movie down to frames, adding a result for each matching scene name,
        /// scene script, layer name, sprite ScriptId and frame label. When ChangeName is not None,
        /// scene names are not searched and labels use TimelineName instead of the scene name.
        /// </summary>
        private void SearchMovie(ISceneHolder Movie, List<SearchResult> MyResults, string Query, string TimelineName)
        {
            Scene MyScene;
            Layer MyLayer;
            Sprite MySprite;
            Frame MyFrame;
            ScriptFrame MyScriptFrame;

            SearchResult MyResult;
            int Matches = 0;
            for (int a = 0; a < Movie.SceneCount; a++)
            {
                MyScene = Movie[a];

                if (Movie.ChangeName == ISceneNames.None)
                {
                    Matches = Contains(MyScene.Name, Query);
                    if (Matches > 0)
                    {
                        MyResult = new SearchResult(Query, SearchResultTypes.Scene, (object)MyScene);
                        MyResult.Name = MyScene.Name;
                        MyResult.References = Matches;
                        MyResults.Add(MyResult);
                    }
                }

                for (int x1 = 0; x1 < MyScene.Scripts.Count; x1++)
                {
                    MyScriptFrame = MyScene.Scripts[x1];
                    // Scene scripts are matched on their text, and the label adds the frame time
                    // in brackets, for example "Scene 1 (12)".
                    Matches = Contains(MyScriptFrame.Script.Value, Query);
                    if (Matches > 0)
                    {
                        MyResult = new SearchResult(Query, SearchResultTypes.ScriptFrame, (object)MyScriptFrame);
                        MyResult.References = Matches;
                        if (Movie.ChangeName == ISceneNames.None)
                            MyResult.Name = MyScene.Name + " (" + MyScriptFrame.Time + ")";
                        else
                            MyResult.Name = TimelineName + " (" + MyScriptFrame.Time + ")";
                        MyResult.Time = MyScriptFrame.Time;
                        MyResults.Add(MyResult);
                    }
                }
                for (int x = 0; x < MyScene.LayerCount; x++)
                {
                    MyLayer = MyScene[x];
                    Matches = Contains(MyLayer.Name, Query);
                    if (Matches > 0)
                    {
                        MyResult = new SearchResult(Query, SearchResultTypes.Layer, (object)MyLayer);
                        MyResult.References = Matches;
                        if (Movie.ChangeName == ISceneNames.None)
                            MyResult.Name = MyScene.Name + " • " + MyLayer.Name;
                        else
                            MyResult.Name = TimelineName + " • " + MyLayer.Name;
                        MyResults.Add(MyResult);
                    }
                    for (int x1 = 0; x1 < MyLayer.Count; x1++)
                    {
                        MySprite = MyLayer[x1];
                        // A sprite matches on its ScriptId; the result is typed Timeline and
                        // linked to the library item the sprite uses, looked up by its ItemName.
                        Matches = Contains(MySprite.ScriptId, Query);
                        if (Matches > 0)
                        {
                            MyResult = new SearchResult(Query, SearchResultTypes.Timeline, (object)MySprite);
                            MyResult.References = Matches;
                            if (Movie.ChangeName == ISceneNames.None)
                                MyResult.Name = MyScene.Name + " • " + MyLayer.Name;
                            else
                                MyResult.Name = TimelineName + " • " + MyLayer.Name;
                            MyResult.ScriptId = MySprite.ScriptId;
                            MyResult.Item = Movie.Library[MySprite.ItemName];
                            MyResults.Add(MyResult);
                        }
                        for (int x2 = 0; x2 < MySprite.Count; x2++)
                        {
                            MyFrame = MySprite[x2];
                            // Frame labels are matched, and the result's label joins layer, frame
                            // label and time.
                            Matches = Contains(MyFrame.Label, Query);
                            if (Matches > 0)
                            {
                                MyResult = new SearchResult(Query, SearchResultTypes.Frame, (object)MyFrame);
                                MyResult.References = Matches;
                                if (Movie.ChangeName == ISceneNames.None)
                                    MyResult.Name = MyScene.Name + " • " + MyLayer.Name + " • " + MyFrame.Label + " (" + MyFrame.Time + ")";
                                else
                                    MyResult.Name = TimelineName + " • " + MyLayer.Name + " • " + MyFrame.Label + " (" + MyFrame.Time + ")";
                                MyResult.Time = MyFrame.Time;
                                MyResult.Item = Movie.Library[MySprite.ItemName];
                                MyResults.Add(MyResult);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Counts occurrences of Query in Value; case is ignored only if Query is already
        /// lowercase, and a null or empty Value or an empty Query gives 0. The next search starts one past the last
        /// hit, so overlapping hits count: "aaaa" with "aa" matches at 0, 1 and 2, giving 3.
        /// </summary>
        private int Contains(string Value, string Query)
        {
            if (string.IsNullOrEmpty(Value) || Query.Length == 0)
                return 0;
            Value = Value.ToLower();
            int Skimmer = 0;
            int Found = 0;
            int MatchCount = 0;
            do
            {
                Found = Value.IndexOf(Query, Skimmer);
                if (Found > -1)
                    MatchCount++;
                // When nothing is found, Found is -1 and Skimmer becomes 0, but the loop ends on
                // the Found test below.
                Skimmer = Found + 1;
            }
            while (Found > -1);
            return MatchCount;
        }
        /// <summary>
        /// Keeps the scroll control the same size as the tab.
        /// </summary>
        protected override void OnResize()
        {
            MyScrollDocument.Size = Size;
        }
    }
}
