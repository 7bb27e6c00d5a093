using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using EVNENIA.Report.Tool2;
using TELBELIA.DomainModel.Common;

namespace EVNENIA.Report.Tool1
{
    /// <summary>Base of the reports laid out as a column of rows of elements.</summary>
    public class EVNENIAReportTool1 : EVNENIAReportEngine
    {
        public EVNENIAReportTool1(string name)
            : base(name)
        {
        }

        /// <summary>One-line size of the text in the page's units.</summary>
        public static SizeF GetSize(PrintPageEventArgs e, string text, string style)
        {
            return Text.OneLineSize(e.Graphics, text, style);
        }

        /// <summary>Adds the company letterhead, centred, with a blank line under it.</summary>
        public void AddStandartHeader(ColumnElement el, CompanyInfo info)
        {
            el.Add(info.Name, "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center");
            el.Add(info.Address + ", " + info.City + ", " + info.State + " " + info.Zip, "fontFamily:Arial;fontSize:10;align:center");
            el.Add("Phone: " + info.Phone + "    Fax: " + info.Fax, "fontFamily:Arial;fontSize:10;align:center");
            el.Add(" ");
        }
    }

    /// <summary>
    /// An element of a Tool1 page. Rows put their elements side by side, columns one under the
    /// other; texts and check boxes are the leaves.
    /// </summary>
    public abstract class BaseElement
    {
        protected List<BaseElement> items_ = new List<BaseElement>();

        public BaseElement Add(BaseElement el)
        {
            items_.Add(el);
            return el;
        }

        public BaseElement Add(string text)
        {
            return Add(text, "");
        }

        public BaseElement Add(string text, string style)
        {
            return Add(new TextElement(text, style, 0));
        }

        /// <summary>Adds text in a box of the given width.</summary>
        public BaseElement Add(string text, string style, float width)
        {
            return Add(new TextElement(text, style, width));
        }

        public BaseElement Add(bool checkBox)
        {
            return Add(new CheckElement(checkBox));
        }

        /// <summary>Size the element takes when given at most width.</summary>
        public abstract SizeF Measure(Graphics g, float width);

        /// <summary>Draws the element at the top left of bounds and returns in used the area taken.</summary>
        public abstract void Print(Graphics g, RectangleF bounds, ref RectangleF used);

        class TextElement : BaseElement
        {
            Text text_;
            float width_;

            public TextElement(string text, string style, float width)
            {
                text_ = new Text(text, style);
                width_ = width;
            }

            public override SizeF Measure(Graphics g, float width)
            {
                float w = width_ > 0 ? width_ : Math.Min(width, text_.Measure(g, 0).Width);
                return new SizeF(w, text_.Measure(g, w).Height);
            }

            public override void Print(Graphics g, RectangleF bounds, ref RectangleF used)
            {
                SizeF size = Measure(g, bounds.Width);
                used = new RectangleF(bounds.Location, size);
                text_.Draw(g, used);
            }
        }

        class CheckElement : BaseElement
        {
            Text text_ = new Text("", "");
            bool check_;

            public CheckElement(bool check)
            {
                check_ = check;
            }

            public override SizeF Measure(Graphics g, float width)
            {
                return new SizeF(text_.BoxSide(g) * 1.5f, text_.Style.Font.GetHeight(g));
            }

            public override void Print(Graphics g, RectangleF bounds, ref RectangleF used)
            {
                used = new RectangleF(bounds.Location, Measure(g, bounds.Width));
                using (Pen pen = new Pen(Color.Black, 0.01f))
                    text_.DrawBox(g, pen, check_, bounds.X, bounds.Y);
            }
        }
    }

    /// <summary>Elements side by side; an empty row is one blank line.</summary>
    public class RowElement : BaseElement
    {
        public override SizeF Measure(Graphics g, float width)
        {
            float w = 0, h = items_.Count == 0 ? new Text("", "").Measure(g, 0).Height : 0;
            foreach (BaseElement el in items_)
            {
                SizeF s = el.Measure(g, width - w);
                w += s.Width;
                h = Math.Max(h, s.Height);
            }
            return new SizeF(w, h);
        }

        public override void Print(Graphics g, RectangleF bounds, ref RectangleF used)
        {
            float x = bounds.X, h = Measure(g, bounds.Width).Height;
            foreach (BaseElement el in items_)
            {
                RectangleF r = new RectangleF();
                el.Print(g, RectangleF.FromLTRB(x, bounds.Y, bounds.Right, bounds.Bottom), ref r);
                x = r.Right;
            }
            used = new RectangleF(bounds.X, bounds.Y, x - bounds.X, h);
        }
    }

    /// <summary>Elements one under the other; those that would pass maxSize.Height are not printed.</summary>
    public class ColumnElement : BaseElement
    {
        public SizeF maxSize;

        public override SizeF Measure(Graphics g, float width)
        {
            float w = 0, h = 0;
            foreach (BaseElement el in items_)
            {
                SizeF s = el.Measure(g, width);
                w = Math.Max(w, s.Width);
                h += s.Height;
            }
            return new SizeF(w, h);
        }

        public override void Print(Graphics g, RectangleF bounds, ref RectangleF used)
        {
            float y = bounds.Y, w = 0;
            foreach (BaseElement el in items_)
            {
                if (maxSize.Height > 0 && y - bounds.Y + el.Measure(g, bounds.Width).Height > maxSize.Height)
                    break;
                RectangleF r = new RectangleF();
                el.Print(g, RectangleF.FromLTRB(bounds.X, y, bounds.Right, bounds.Bottom), ref r);
                y = r.Bottom;
                w = Math.Max(w, r.Width);
            }
            used = new RectangleF(bounds.X, bounds.Y, w, y - bounds.Y);
        }
    }
}
