/*
 * Describes a table cell and its borders. RectangleStyle turns border widths into line operations,
 * or one ellipse, on a PreparedPrint.Page. Item measures its value as wrapped text or as a check
 * box, and records how to draw it there. Table asks each item for NaturalWidth to size columns,
 * then for Measure to get row height, then calls Draw in the resulting cell.
 */
using System;
using System.Drawing;

namespace Common.Report.Tool3
{
    /// <summary>
    /// Border widths (inches) of a cell or of an item; ellipceBorder draws an ellipse instead.
    /// </summary>
    public class RectangleStyle
    {
        /// <summary>
        /// Left has no member, so leftBorderWidth_ is only set directly; Outer sets the minimum
        /// width of every side.
        /// </summary>
        public enum Border { Bottom, Top, Right, Outer }

        public float outerBorderWidth_, topBorderWidth_, bottomBorderWidth_, leftBorderWidth_, rightBorderWidth_;
        public bool ellipceBorder;

        internal void Set(Border b, float w)
        {
            if (b == Border.Bottom) bottomBorderWidth_ = w;
            else if (b == Border.Top) topBorderWidth_ = w;
            else if (b == Border.Right) rightBorderWidth_ = w;
            else outerBorderWidth_ = w;
        }

        /// <summary>
        /// Each side draws the larger of its own width and the outer width, and Line drops widths
        /// of 0. With ellipceBorder only the outer width counts.
        /// </summary>
        internal void Draw(PreparedPrint.Page p, RectangleF r)
        {
            if (ellipceBorder)
            {
                float w = outerBorderWidth_;
                if (w > 0) p.Content(r, (g, rc) => { using (Pen pen = new Pen(Color.Black, w)) g.DrawEllipse(pen, rc); });
                return;
            }
            p.Line(r.Left, r.Top, r.Right, r.Top, Math.Max(topBorderWidth_, outerBorderWidth_));
            p.Line(r.Left, r.Bottom, r.Right, r.Bottom, Math.Max(bottomBorderWidth_, outerBorderWidth_));
            p.Line(r.Left, r.Top, r.Left, r.Bottom, Math.Max(leftBorderWidth_, outerBorderWidth_));
            p.Line(r.Right, r.Top, r.Right, r.Bottom, Math.Max(rightBorderWidth_, outerBorderWidth_));
        }
    }

    /// <summary>
    /// One cell value of a table: text (any object by ToString, measured and drawn by Tool2's
    /// Text) or a check box (bool).
    /// Sizes are in inches. Items with a WidthPolicy other than Grow take the width of their
    /// column and do not widen it.
    /// </summary>
    public class Item
    {
        public enum SizePolicy { Grow, Expand, Percentage, Stretch }

        /// <summary>
        /// Inner margins in inches between the cell edge and its content, applied on both sides.
        /// </summary>
        internal const float PadX = 0.03f, PadY = 0.005f;

        public RectangleStyle CellStyle = new RectangleStyle();
        public RectangleStyle ItemBorders = new RectangleStyle();
        public int Col, Row;
        public int ColSpan = 1, RowSpan = 1;
        public float Width, Height;
        public SizePolicy WidthPolicy;
        internal object Value;
        internal Style Style = Style.Default;

        EVNENIA.Report.Tool2.Text Text
        {
            get { return new EVNENIA.Report.Tool2.Text(Convert.ToString(Value), null) { Style = Style.Parsed }; }
        }

        float Box
        {
            // Check box side in inches, the font size over 72 points: a 9 pt font gives 0.125.
            get { return Style.Font.SizeInPoints / 72f; }
        }

        internal virtual float NaturalWidth(Graphics g, float max)
        {
            if (Width > 0) return Math.Min(Width, max);
            // Returning zero keeps a non-Grow item from widening its column; an explicit Width
            // still counts.
            if (WidthPolicy != SizePolicy.Grow) return 0;
            float w = Value is bool ? Box : Text.Measure(g, 0).Width;
            return Math.Min(max, w + 2 * PadX);
        }

        internal virtual float Measure(Graphics g, float width)
        {
            // Text wraps within the width less both PadX margins, never under 0.01 inch. PadY is
            // then added top and bottom, and Height acts as a minimum, so text 0.15 high gives
            // 0.16.
            float h = Value is bool ? Box : Text.Measure(g, Math.Max(width - 2 * PadX, 0.01f)).Height;
            return Math.Max(Height, h + 2 * PadY);
        }

        internal virtual void Draw(PreparedPrint.Page p, RectangleF cell)
        {
            RectangleF r = RectangleF.Inflate(cell, -PadX, -PadY);
            Style st = Style;
            // The background fills the whole cell, while the content and ItemBorders use the
            // rectangle inset by the pads.
            if (st.Back != Color.Empty) p.Content(cell, (g, rc) => { using (Brush b = new SolidBrush(st.Back)) g.FillRectangle(b, rc); });
            if (Value is bool)
            {
                bool check = (bool)Value;
                float s = Box;
                RectangleF box = new RectangleF(Place(r.X, r.Width, s, st.Align), Place(r.Y, r.Height, s, st.VAlign), s, s);
                p.Content(box, (g, b) =>
                {
                    using (Pen pen = new Pen(Color.Black, 0.01f))
                    {
                        g.DrawRectangle(pen, b.X, b.Y, b.Width, b.Height);
                        if (check)
                        {
                            g.DrawLine(pen, b.Left, b.Top, b.Right, b.Bottom);
                            g.DrawLine(pen, b.Left, b.Bottom, b.Right, b.Top);
                        }
                    }
                });
            }
            else
            {
                EVNENIA.Report.Tool2.Text text = Text;
                p.Content(r, (g, rc) => text.Draw(g, rc));
            }
            ItemBorders.Draw(p, r);
        }

        static float Place(float start, float room, float size, StringAlignment a)
        {
            // Center splits the free room evenly: start 1, room 0.5 and size 0.14 give 1.18. Far
            // aligns to the end, and any other value to the start.
            if (a == StringAlignment.Center) return start + (room - size) / 2;
            return a == StringAlignment.Far ? start + room - size : start;
        }
    }
}
