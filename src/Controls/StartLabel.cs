/*
 * Draws a start-page heading: it fills its bounds with the window colour and renders its
 * translated title in bold, aligned right when the interface language reads right to left.
 * Assigning a different title repaints at once. A language change refreshes the title's text
 * through a handler hooked in the constructor.
 */
using Drarevex.Common.Controls;
using Drarevex.Core;
using Drarevex.Core.Utilities;
using Drarevex.Core.Languages;
using Drarevex.Core.Xml;


namespace DalraNia.Controls
{
    public class StartLabel : HCControl
    {
        bool MyBold = false;
        public bool Bold { get { return MyBold; } set { MyBold = value; } }

        LangText MyTitle = default(LangText);
        public LangText Title { 
            get { return MyTitle; } 
            set {
                // Assigning a title equal to the current one skips the repaint.
                if (MyTitle != value) {
                    MyTitle = value;
                    Invalidate();
                }
            } 
        }

        public StartLabel(LangText NewTitle) {
            MyTitle = NewTitle;
            DrarevexSettings.OnLanguageChanged += DrarevexSettings_OnLanguageChanged;

            IsSolid = true;
        }

        void DrarevexSettings_OnLanguageChanged() {
            MyTitle.Refresh();
        }

        public override void OnRender(HCEvent e) {
            e.Graphics.FillFlatRectangle(ArtColors.WindowBrush, new HCRectangle(0, 0, Width, Height));

            // Both branches render bold. A Bold label sizes its font to 80% of its own height, not
            // the standard text height; for example, a 30-pixel-high label gets a 24-pixel font.
            float H = Art.TextHeight;
            if (Bold) {
                H = Height * 0.8f;
            }

            bool RTL = DrarevexSettings.LanguageRTL;
            HAligns Aligns = HAligns.Left;
            if (RTL) {
                Aligns = HAligns.Right;
            }

            Art.RenderText(e.Graphics, (string)Title, Art.GetFontBold(H), ArtColors.TextBrush, 0, 0, Width, Aligns, true, RTL);
        }

    }
}
