using System;
using System.Drawing;
using System.Globalization;

namespace Common.Report.Tool3
{
    /// <summary>
    /// Text style parsed from "key:value;..." strings (fontFamily|fontName, fontSize, fontStyle,
    /// align, valign|vertical-align, cellBackColor). Unknown or empty segments are ignored. The
    /// modifiers return a changed copy.
    /// </summary>
    public class Style
    {
        internal static readonly Style Default = new Style("");

        string family_ = "Arial";
        float size_ = 10;
        FontStyle fontStyle_ = FontStyle.Regular;
        internal StringAlignment Align = StringAlignment.Near;
        internal StringAlignment VAlign = StringAlignment.Near;
        internal Color Back = Color.Empty;
        Font font_;

        public Style(string spec)
        {
            Parse(spec);
        }

        void Parse(string spec)
        {
            foreach (string seg in (spec ?? "").Split(';'))
            {
                int i = seg.IndexOf(':');
                if (i < 0) continue;
                string key = seg.Substring(0, i).Trim().ToLowerInvariant();
                string value = seg.Substring(i + 1).Trim();
                switch (key)
                {
                    case "fontfamily":
                    case "fontname":
                        if (value.Length > 0) family_ = value;
                        break;
                    case "fontsize":
                        float size;
                        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out size) && size > 0) size_ = size;
                        break;
                    case "fontstyle":
                        fontStyle_ = FontStyle.Regular;
                        foreach (string s in value.ToLowerInvariant().Split(',', '|'))
                        {
                            if (s.Trim() == "bold") fontStyle_ |= FontStyle.Bold;
                            if (s.Trim() == "italic") fontStyle_ |= FontStyle.Italic;
                            if (s.Trim() == "underline") fontStyle_ |= FontStyle.Underline;
                        }
                        break;
                    case "align":
                        Align = Alignment(value);
                        break;
                    case "valign":
                    case "vertical-align":
                        VAlign = Alignment(value);
                        break;
                    case "cellbackcolor":
                    case "backcolor":
                        Back = Color.FromName(value);
                        break;
                }
            }
            font_ = null;
        }

        static StringAlignment Alignment(string value)
        {
            string v = value.ToLowerInvariant().Split('|')[0].Trim();
            if (v == "center" || v == "middle") return StringAlignment.Center;
            if (v == "right" || v == "far" || v == "bottom") return StringAlignment.Far;
            return StringAlignment.Near;
        }

        Style With(Action<Style> change)
        {
            Style s = (Style)MemberwiseClone();
            change(s);
            s.font_ = null;
            return s;
        }

        public Style Center { get { return With(s => s.Align = StringAlignment.Center); } }
        public Style Right { get { return With(s => s.Align = StringAlignment.Far); } }
        public Style Left { get { return With(s => s.Align = StringAlignment.Near); } }
        public Style VCenter { get { return With(s => s.VAlign = StringAlignment.Center); } }
        public Style Bold { get { return With(s => s.fontStyle_ |= FontStyle.Bold); } }
        public Style Italic { get { return With(s => s.fontStyle_ |= FontStyle.Italic); } }

        /// <summary>Changes the font size by delta points (at least 1 point is kept).</summary>
        public Style Resize(float delta)
        {
            return With(s => s.size_ = Math.Max(1, s.size_ + delta));
        }

        public Style Size(float pt)
        {
            return With(s => s.size_ = pt);
        }

        public Style BackColor(Color c)
        {
            return With(s => s.Back = c);
        }

        /// <summary>Adds more "key:value" segments, e.g. st.Right + "valign:center".</summary>
        public static Style operator +(Style st, string spec)
        {
            return st.With(s => s.Parse(spec));
        }

        internal Font Font
        {
            get { return font_ ?? (font_ = new Font(family_, size_, fontStyle_, GraphicsUnit.Point)); }
        }

        internal StringFormat Format
        {
            get { return new StringFormat { Alignment = Align, LineAlignment = VAlign, FormatFlags = StringFormatFlags.NoClip }; }
        }
    }
}
