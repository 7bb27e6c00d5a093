/*
 * Holds a Tool2 style string together with its parsed form, which gives Item its font, alignments
 * and background. Each modifier makes a new Style from the old string plus one more
 * semicolon-separated segment and parses it again. A Style therefore never changes once made, and
 * one instance can be shared by many items.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace Common.Report.Tool3
{
    /// <summary>
    /// A style string of Tool2 ("fontFamily:Arial;fontSize:10;fontStyle:bold;align:center"),
    /// parsed by Tool2's Style. The modifiers return a copy with more segments added.
    /// </summary>
    public class Style
    {
        internal static readonly Style Default = new Style("");

        readonly string spec_;
        internal readonly EVNENIA.Report.Tool2.Style Parsed;

        public Style(string spec)
        {
            spec_ = spec ?? "";
            Parsed = new EVNENIA.Report.Tool2.Style(spec_);
        }

        /// <summary>
        /// Appends a segment, e.g. Style("fontSize:10").Center holds "fontSize:10;align:center".
        /// </summary>
        Style With(string segment)
        {
            return new Style(spec_ + ";" + segment);
        }

        public Style Center { get { return With("align:center"); } }
        public Style Right { get { return With("align:right"); } }
        public Style Left { get { return With("align:left"); } }
        public Style VCenter { get { return With("valign:center"); } }
        public Style Bold { get { return WithFontStyle(FontStyle.Bold); } }
        public Style Italic { get { return WithFontStyle(FontStyle.Italic); } }

        Style WithFontStyle(FontStyle add)
        {
            // The new flag is ORed with the current font's style, and the segment writes both
            // flags: Bold on an italic style gives "fontStyle:bold,italic".
            FontStyle s = Font.Style | add;
            return With("fontStyle:" + ((s & FontStyle.Bold) != 0 ? "bold," : "") + ((s & FontStyle.Italic) != 0 ? "italic" : ""));
        }

        /// <summary>Changes the font size by delta points (at least 1 point is kept).</summary>
        public Style Resize(float delta)
        {
            return Size(Math.Max(1, Font.SizeInPoints + delta));
        }

        public Style Size(float pt)
        {
            // The invariant culture keeps the decimal point, so 9.5 becomes "fontSize:9.5" under
            // any regional setting.
            return With("fontSize:" + pt.ToString(CultureInfo.InvariantCulture));
        }

        public Style BackColor(Color c)
        {
            // Uses Color.Name, which is the known name for a named color and otherwise the hex
            // ARGB value.
            return With("cellBackColor:" + c.Name);
        }

        /// <summary>Adds more segments, e.g. st.Right + "valign:center".</summary>
        public static Style operator +(Style st, string spec)
        {
            return st.With(spec);
        }

        internal Font Font
        {
            get { return Parsed.Font; }
        }

        internal StringAlignment Align
        {
            get { return Parsed.Align; }
        }

        internal StringAlignment VAlign
        {
            get { return Parsed.VAlign; }
        }

        internal Color Back
        {
            get { return Parsed.BackColor; }
        }
    }
}
