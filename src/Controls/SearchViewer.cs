/*
 * Lays out search results as stacked child controls under a title and draws that title with its
 * icon. AddItem and Clear keep MyItems, the child controls and the click forwarding in step.
 * Refresh places each item at the full width less the margins and sets the viewer's height to fit
 * them all, which the enclosing scroll control uses. When only one item is present, the layout
 * leaves extra room and OnRender draws the not-found message there.
 */
using System.Collections.Generic;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Core.Languages;
using Drarevex.Common.Animation;
using Drarevex.Common.CustomValues;
using Drarevex.Common.Help;
using Drarevex.Common;

namespace DalraNia.Controls
{
    internal class SearchViewer : HCControl, IScrollControl
    {
        public event VObject Click;
        private List<SearchResult> MyItems = new List<SearchResult>();
        /// <summary>
        /// Zoom stays at 100 in this code, so every Scale below is 1.
        /// </summary>
        private int Zoom = 100;
        public SearchViewer() {
            
        }
        public void AddItem(SearchResult NewItem)
        {
            MyItems.Add(NewItem);
            Controls.Add(NewItem);
            NewItem.Click += new VObject(NewItem_Click);
        }
        void NewItem_Click(object Value)
        {
            if (Click != null)
                Click(Value);
        }
        /// <summary>
        /// Each item is unsubscribed before it is removed so old results no longer raise Click, and
        /// MyItems is emptied last.
        /// </summary>
        public void Clear()
        {
            for (int x = 0; x < MyItems.Count; x++)
            {
                MyItems[x].Click -= new VObject(NewItem_Click);
                Controls.Remove(MyItems[x]);
            }
            MyItems.Clear();
        }
        /// <summary>
        /// Lays out against the parent's size only when the parent is wider than the two side
        /// margins.
        /// </summary>
        public override void Refresh()
        {
            float Scale = (float)Zoom / 100;
            int BigMargin = (int)(30 * Scale);
            if (Parent != null)
            {
                if (Parent.Width > BigMargin + BigMargin)
                    Refresh(Parent.Width, Parent.Height);
            }
        }
        /// <summary>
        /// Widths under 400 are raised to 400, so the viewer can be wider than its parent. At zoom
        /// 100 the margin is 30, the first item's top is 30 + 32 + 10 = 72 (104 with one item), and
        /// item width is 400 - 60 = 340.
        /// </summary>
        public void Refresh(int NewParentWidth, int NewParentHeight)
        {
            if (NewParentWidth > 0)
            {
                if (NewParentWidth < 400)
                    NewParentWidth = 400;
                float Scale = (float)Zoom / 100;
                int BigMargin = (int)(30 * Scale);
                int Top = BigMargin + (int)(32 * Scale) + 10;
                if (MyItems.Count == 1)
                    Top += (int)(32 * Scale);
                int NewHeight;
                // One graphics object measures all the items and is disposed after the loop.
                HCGraphics g = CreateGraphics();
                for (int x = 0; x < MyItems.Count; x++)
                {
                    NewHeight = MyItems[x].MeasureHeight(g, NewParentWidth - BigMargin - BigMargin);
                    MyItems[x].Bounds = new HCRectangle(BigMargin, Top,
                        NewParentWidth - BigMargin - BigMargin, NewHeight);
                    Top += NewHeight;
                }
                g.Dispose();
                Top += BigMargin;
                // The final height is the bottom of the last item plus one margin.
                Size = new HCSize(NewParentWidth, Top);
            }
        }
        public override void OnRender(HCEvent e)
        {
            float Scale = (float)Zoom / 100;
            int BigMargin = (int)(30 * Scale);
            e.Graphics.Clear(ArtColors.Input);

            HCFont MyFont = Art.GetFontBold(32 * Scale);
            int XMeasure = 0;
            int YMeasure = BigMargin;
            HCGraphics MyGraphics = e.Graphics;
            bool CenterAlign = false;
            string ImageName = "SearchMovie";
            string Text = Lang.Get("Search");
            // The title is measured from x 0, so XMeasure holds its width, which is used to centre
            // icon and text together.
            HelpArt.MeasureText(MyGraphics, Text,
                    MyFont, 0, Width, ref XMeasure, ref YMeasure);
            List<string> Links = new List<string>();

            int CenterX = XMeasure;
            if (DrarevexSettings.LanguageRTL)
            {
                // Right-to-left: CenterX is the right edge of the 32 px icon, and the text is
                // placed starting 34 scaled px to its left.
                CenterX = Left + (int)((Width + CenterX + 34 * Scale) / 2);
                Art.DrawImageInCentre(MyGraphics, ImageManager.Get(ImageName),
                        new HCRectangle(CenterX - (int)(32 * Scale), YMeasure, (int)(32 * Scale), (int)(32 * Scale)));
                XMeasure = CenterX - (int)(34 * Scale);
                YMeasure = BigMargin;
                HelpArt.DrawText(MyGraphics, Text,
                        MyFont, ArtColors.InputTextBrush, Left, Left + Width, ref XMeasure, ref YMeasure,
                        CenterAlign, Links);
            }
            else
            {
                // Left-to-right: the icon, a 2 px gap and the text are centred as one block. With
                // Width 400 and a 100 px title, CenterX is Left + 133 and the text starts at Left
                // + 167.
                CenterX = Left + (int)((Width - CenterX - 34 * Scale) / 2);
                Art.DrawImageInCentre(MyGraphics, ImageManager.Get(ImageName),
                        new HCRectangle(CenterX, YMeasure, (int)(32 * Scale), (int)(32 * Scale)));
                XMeasure = CenterX + (int)(34 * Scale);
                YMeasure = BigMargin;
                HelpArt.DrawText(MyGraphics, Text,
                        MyFont, ArtColors.InputTextBrush, Left, Left + Width, ref XMeasure, ref YMeasure,
                        CenterAlign, Links);
            }
            // A single item means only the help entry exists, so nothing matched.
            if (MyItems.Count == 1)
            {
                YMeasure += (int)(Scale * 32) + 10;
                if (DrarevexSettings.LanguageRTL)
                    XMeasure = Width - BigMargin;
                else
                    XMeasure = BigMargin;
                HelpArt.DrawText(MyGraphics, Lang.Get("SearchNotFound"),
                        Art.GetFont(Art.TextHeight), ArtColors.InputTextBrush, Left, Left + Width, ref XMeasure, ref YMeasure,
                        CenterAlign, Links);
            }

            // Base rendering comes after the background and header are drawn.
            base.OnRender(e);
        }
    }
}
