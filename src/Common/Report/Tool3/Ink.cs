using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Common.Report.Tool3
{
    /// <summary>
    /// Text measured and drawn in inches on a Graphics whose page unit is inches. Mono's
    /// libgdiplus ignores the page unit (and the resolution) for text, so the text is handled in
    /// device pixels with a font sized for the device.
    /// </summary>
    internal static class Ink
    {
        static T InPixels<T>(Graphics g, Font font, Func<Font, float, float, T> work)
        {
            GraphicsState state = g.Save();
            g.PageUnit = GraphicsUnit.Pixel;
            try
            {
                using (Font px = new Font(font.FontFamily, font.SizeInPoints * g.DpiY / 72f, font.Style, GraphicsUnit.Pixel))
                    return work(px, g.DpiX, g.DpiY);
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>Size of the text wrapped at width; width 0 means no wrapping.</summary>
        internal static SizeF Measure(Graphics g, string text, Font font, float width, StringFormat format)
        {
            return InPixels(g, font, (px, dx, dy) =>
            {
                SizeF s = width > 0 ? g.MeasureString(text, px, new SizeF(width * dx, 100000f), format)
                    : g.MeasureString(text, px, PointF.Empty, format);
                return new SizeF(s.Width / dx, s.Height / dy);
            });
        }

        internal static void Draw(Graphics g, string text, Font font, RectangleF r, StringFormat format)
        {
            InPixels(g, font, (px, dx, dy) =>
            {
                g.DrawString(text, px, Brushes.Black, new RectangleF(r.X * dx, r.Y * dy, r.Width * dx, r.Height * dy), format);
                return 0;
            });
        }
    }
}
