using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace EVNENIA.Report.Tool2
{
    /// <summary>
    /// A style string such as "fontFamily:Arial;fontSize:10;fontStyle:bold,italic;align:center".
    /// Keys: fontFamily or fontName, fontSize (points), fontStyle, align (left, center, right or
    /// far), valign or vertical-align (center or middle), fontColor, cellBackColor, and clrNAME for
    /// a text colour. Empty and unknown parts are skipped; missing keys give Arial 10.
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
            using (Brush brush = new SolidBrush(Style.Color))
                g.DrawString(Value, font, brush, rect, f);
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

        static SizeF Measure(Graphics g, string text, Font font, float width)
        {
            if (text.Length == 0)
                return new SizeF(0, font.GetHeight(g));
            return width > 0 ? g.MeasureString(text, font, new SizeF(width, 100000f), format_)
                : g.MeasureString(text, font, PointF.Empty, format_);
        }
    }
}
