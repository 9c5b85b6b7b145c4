/*
 * On each render, calls Rough, outlines and fills a 2×2 square at (100, 100), then lets the base
 * control render.
 */
using System.Drawing;
using Drarevex.Core;

namespace DalraNia
{
    class TestControl : HCControl
    {
        public override void OnRender(HCEvent e)
        {
            e.Graphics.Rough();
            e.Graphics.DrawRectangle(HCPen.Black, new HCRectangle(100, 100, 2, 2));
            e.Graphics.FillRectangle(HCBrush.White, new HCRectangle(100, 100, 2, 2));
            base.OnRender(e);
        }
    }
}
