using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace EVNENIA.Report.Tool2
{
    /// <summary>
    /// A style string such as "fontFamily:Arial;fontSize:10;fontStyle:bold,italic;align:center".
    /// Keys: fontFamily or fontName, fontSize (points), fontStyle, align (left, center, right or
    /// far), valign or vertical-align (center, middle or bottom), fontColor, cellBackColor, and
    /// clrNAME for a text colour. Empty and unknown parts are skipped; missing keys give Arial 10.
    /// </summary>
    public class Style
    {
        static Dictionary<string, Font> fonts_ = new Dictionary<string, Font>();

        public Font Font;
        public StringAlignment Align = StringAlignment.Near;
        public StringAlignment VAlign = StringAlignment.Near;
        public Color Color = Color.Black;
        public Color BackColor = Color.Empty;

        public Style(string style)
        {
            string family = "Arial";
            float size = 10;
            FontStyle fontStyle = FontStyle.Regular;
            foreach (string part in (style ?? "").Split(';'))
            {
                int i = part.IndexOf(':');
                string key = (i < 0 ? part : part.Substring(0, i)).Trim();
                string value = i < 0 ? "" : part.Substring(i + 1).Trim().ToLower();
                switch (key)
                {
                    case "fontFamily":
                    case "fontName":
                        family = part.Substring(i + 1).Trim();
                        break;
                    case "fontSize":
                        float s;
                        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out s) && s > 0)
                            size = s;
                        break;
                    case "fontStyle":
                        fontStyle = (value.Contains("bold") ? FontStyle.Bold : 0) | (value.Contains("italic") ? FontStyle.Italic : 0);
                        break;
                    case "align":
                        Align = value == "center" ? StringAlignment.Center
                            : value == "right" || value == "far" ? StringAlignment.Far : StringAlignment.Near;
                        break;
                    case "valign":
                    case "vertical-align":
                        VAlign = value == "center" || value == "middle" ? StringAlignment.Center
                            : value == "bottom" ? StringAlignment.Far : StringAlignment.Near;
                        break;
                    case "fontColor":
                        Color = Color.FromName(value);
                        break;
                    case "cellBackColor":
                        BackColor = Color.FromName(value);
                        break;
                    default:
                        if (key.StartsWith("clr"))
                            Color = Color.FromName(key.Substring(3));
                        break;
                }
            }
            Font = GetFont(family, size, fontStyle);
        }

        public static Font GetFont(string family, float size, FontStyle style)
        {
            string key = family + "|" + size + "|" + style;
            Font font;
            if (!fonts_.TryGetValue(key, out font))
                fonts_[key] = font = new Font(family, size, style, GraphicsUnit.Point);
            return font;
        }
    }

    /// <summary>
    /// A piece of text in one style. It wraps at the width it is given and keeps its explicit
    /// line breaks. With AdjustFont it takes the largest size, up to MaxAdjustFontSize (the style's
    /// size when 0), at which it fits the box it is drawn in.
    /// </summary>
    public class Text
    {
        static readonly bool mono_ = Type.GetType("Mono.Runtime") != null;
        static StringFormat format_ = new StringFormat(StringFormat.GenericDefault) { FormatFlags = StringFormatFlags.MeasureTrailingSpaces };

        public string Value;
        public Style Style;
        public bool AdjustFont = false;
        public int MaxAdjustFontSize = 0;

        public Text(string value, string style)
        {
            Value = value ?? "";
            Style = new Style(style);
        }

        public static SizeF OneLineSize(Graphics g, string text, string style)
        {
            return Measure(g, text, new Style(style).Font, 0);
        }

        /// <summary>
        /// Keeps in Value the words that fit one line of the given width (at least one word) and
        /// returns the rest.
        /// </summary>
        public string Trim(float width, Graphics g)
        {
            if (Measure(g, 0).Width <= width)
                return "";
            int cut = Value.IndexOf(' ', 1);
            if (cut < 0)
                return "";
            for (int next = cut; next > 0 && Measure(g, Value.Substring(0, next), Style.Font, 0).Width <= width; next = Value.IndexOf(' ', next + 1))
                cut = next;
            string rest = Value.Substring(cut);
            Value = Value.Substring(0, cut);
            return rest;
        }

        /// <summary>Size of the text wrapped at width; width 0 means no wrapping.</summary>
        public SizeF Measure(Graphics g, float width)
        {
            return Measure(g, Value, Style.Font, width);
        }

        public void Draw(Graphics g, RectangleF rect)
        {
            Font font = Style.Font;
            if (AdjustFont)
            {
                float size = MaxAdjustFontSize > 0 ? MaxAdjustFontSize : font.SizeInPoints;
                font = Style.GetFont(font.FontFamily.Name, size, font.Style);
                while (size > 4 && Measure(g, Value, font, rect.Width).Height > rect.Height)
                    font = Style.GetFont(font.FontFamily.Name, size -= 0.5f, font.Style);
            }
            StringFormat f = (StringFormat)format_.Clone();
            f.Alignment = Style.Align;
            f.LineAlignment = Style.VAlign;
            if (Measure(g, Value, font, 0).Width <= rect.Width * Slack)
                f.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            using (Brush brush = new SolidBrush(Style.Color))
                InTextUnits(g, k =>
                {
                    g.DrawString(Value, font, brush, new RectangleF(rect.X * k, rect.Y * k, rect.Width * k, rect.Height * k), f);
                    return 0;
                });
        }

        /// <summary>Side of a check box that goes with this text.</summary>
        public float BoxSide(Graphics g)
        {
            return Style.Font.GetHeight(g) * 0.7f;
        }

        /// <summary>Draws a check box beside the first line of this text, a cross in it when checked.</summary>
        public void DrawBox(Graphics g, Pen pen, bool check, float x, float y)
        {
            float side = BoxSide(g);
            y += (Style.Font.GetHeight(g) - side) / 2;
            g.DrawRectangle(pen, x, y, side, side);
            if (check)
            {
                float d = side * 0.2f;
                g.DrawLine(pen, x + d, y + d, x + side - d, y + side - d);
                g.DrawLine(pen, x + d, y + side - d, x + side - d, y + d);
            }
        }

        /// <summary>
        /// A text up to this much wider than its box stays on one line, so that a box made as wide
        /// as the measured text does not wrap it.
        /// </summary>
        const float Slack = 1.01f;

        static SizeF Measure(Graphics g, string text, Font font, float width)
        {
            return InTextUnits(g, k =>
            {
                SizeF s = g.MeasureString(text.Length == 0 ? " " : text, font, PointF.Empty, format_);
                if (width > 0 && s.Width > width * k * Slack)
                    s = g.MeasureString(text, font, new SizeF(width * k, 100000f), format_);
                return new SizeF(text.Length == 0 ? 0 : s.Width / k, s.Height / k);
            });
        }

        /// <summary>
        /// libgdiplus (Mono) lays text out at 96 pixels per inch whatever the page unit, so there
        /// text on an inch page is measured and drawn in a 1/96-inch world scaled to the device.
        /// f gets the number of text units per page unit.
        /// </summary>
        static T InTextUnits<T>(Graphics g, Func<float, T> f)
        {
            if (!mono_ || g.PageUnit != GraphicsUnit.Inch)
                return f(1);
            GraphicsState state = g.Save();
            try
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.ResetTransform();
                g.ScaleTransform(g.DpiX / 96f, g.DpiY / 96f);
                return f(96);
            }
            finally
            {
                g.Restore(state);
            }
        }
    }
}
