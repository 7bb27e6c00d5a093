using System;
using System.Drawing;
using System.Drawing.Printing;
using TELBELIA.DomainModel.Common;

namespace EVNENIA.Report.Tool2
{
    /// <summary>
    /// Base of the reports drawn with Table and Text, plus helpers that draw a string or a check
    /// box straight on the page. Their bool argument, when true, only measures.
    /// </summary>
    public class EVNENIAReportTool2 : EVNENIAReportEngine
    {
        public EVNENIAReportTool2(string name)
            : base(name)
        {
        }

        /// <summary>Draws text wrapped in rect's width; size is the space it takes.</summary>
        public void PrintString(PrintPageEventArgs e, string text, string style, RectangleF rect, ref SizeF size, bool measureOnly = false)
        {
            Text t = new Text(text, style);
            size = t.Measure(e.Graphics, rect.Width);
            if (!measureOnly)
                t.Draw(e.Graphics, rect);
        }

        /// <summary>Draws a check box at x with its label after it, inside rect; bounds is the space taken.</summary>
        public void PrintCheckBox(PrintPageEventArgs e, float x, bool check, string text, string style, RectangleF rect, ref RectangleF bounds, bool measureOnly, Pen pen)
        {
            Text t = new Text(text, style);
            float side = t.BoxSide(e.Graphics);
            RectangleF label = new RectangleF(x + side, rect.Y, rect.Right - x - side, rect.Height);
            SizeF size = t.Measure(e.Graphics, label.Width);
            bounds = new RectangleF(x, rect.Y, side + size.Width, Math.Max(size.Height, t.Style.Font.GetHeight(e.Graphics)));
            if (!measureOnly)
            {
                t.DrawBox(e.Graphics, pen, check, x, rect.Y);
                t.Draw(e.Graphics, label);
            }
        }

        /// <summary>Draws a check box and its label centred in rect.</summary>
        public void PrintCentralCheckBox(PrintPageEventArgs e, bool check, string text, string style, RectangleF rect, ref RectangleF bounds, bool measureOnly, Pen pen)
        {
            Text t = new Text(text, style);
            float width = t.BoxSide(e.Graphics) + t.Measure(e.Graphics, 0).Width;
            PrintCheckBox(e, rect.X + Math.Max(0, (rect.Width - width) / 2), check, text, style, rect, ref bounds, measureOnly, pen);
        }

        /// <summary>
        /// Draws the company letterhead across the page from y down and moves y below it.
        /// styles[0] is the name's style and styles[1] the other lines'.
        /// </summary>
        public void PrintPlainHeader(PrintPageEventArgs e, ref float y, CompanyInfo info, string[] styles = null)
        {
            PrintPlainHeader(e, e.Graphics, ref y, info, styles);
        }

        public void PrintPlainHeader(PrintPageEventArgs e, Graphics g, ref float y, CompanyInfo info, string[] styles = null)
        {
            Table t = new Table();
            t.Location = new PointF(PageBounds.Left, y);
            t.Width = PageBounds.Width;
            t.margin = 0;
            PlainHeader(t, info, styles);
            RectangleF occupied = new RectangleF();
            t.Print(g, ref occupied);
            y = occupied.Bottom;
        }

        /// <summary>Adds the company letterhead to t as rows of column 0.</summary>
        public void PlainHeader(Table t, CompanyInfo info, string[] styles = null)
        {
            string nameStyle = (styles != null && styles.Length > 0 ? styles[0] : "fontFamily:Arial;fontSize:14;fontStyle:bold") + ";align:center";
            string lineStyle = (styles != null && styles.Length > 1 ? styles[1] : "fontFamily:Arial;fontSize:10") + ";align:center";
            t.Add(0, info.Name, nameStyle);
            t.Add(0, info.Address + ", " + info.City + ", " + info.State + " " + info.Zip, lineStyle);
            t.Add(0, "Phone: " + info.Phone + "    Fax: " + info.Fax, lineStyle);
        }
    }
}
