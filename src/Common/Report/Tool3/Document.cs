using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using TELBELIA.PrintService;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("EVNENIA.Tests")]

namespace Common.Report.Tool3
{
    /// <summary>
    /// A document of pages laid out before printing: Create builds Pages, then every page is
    /// printed on the sheets of Behavior.Document, a page whose table is too long for its sheet
    /// going on over the next sheets. Units are inches.
    /// </summary>
    public abstract class Document
    {
        public abstract string Name { get; }
        public List<Page> Pages = new List<Page>();
        public PrintBehavior Behavior { get; private set; }

        List<PreparedPrint.Page> sheets_;
        int next_;

        protected Document()
        {
            Behavior = new PrintBehavior();
            Behavior.Document.BeginPrint += (s, e) => sheets_ = null;
            Behavior.Document.PrintPage += (s, e) => PrintSheet(e);
        }

        public bool Landscape
        {
            get { return Behavior.Landscape; }
            set { Behavior.Landscape = value; }
        }

        public Duplex Duplex
        {
            get { return Behavior.Document.PrinterSettings.Duplex; }
            set { Behavior.Document.PrinterSettings.Duplex = value; }
        }

        /// <summary>Builds Pages; Preview runs it once before showing them.</summary>
        public virtual void Create()
        {
        }

        public Page AddPage()
        {
            Page p = new Page();
            Pages.Add(p);
            return p;
        }

        public void Preview()
        {
            new ReportTool3Engine(this).Preview();
        }

        void PrintSheet(PrintPageEventArgs e)
        {
            e.Graphics.PageUnit = GraphicsUnit.Inch;
            if (sheets_ == null)
            {
                sheets_ = new List<PreparedPrint.Page>();
                next_ = 0;
                Rectangle m = e.MarginBounds;
                foreach (Page p in Pages)
                {
                    p.Bounds = new RectangleF(m.X / 100f, m.Y / 100f, m.Width / 100f, m.Height / 100f);
                    // A positive DefaultBounds coordinate moves that edge of the printed area;
                    // the opposite edge stays.
                    if (p.DefaultBounds.Y > 0)
                    {
                        p.Bounds.Height += p.Bounds.Y - p.DefaultBounds.Y;
                        p.Bounds.Y = p.DefaultBounds.Y;
                    }
                    if (p.DefaultBounds.X > 0)
                    {
                        p.Bounds.Width += p.Bounds.X - p.DefaultBounds.X;
                        p.Bounds.X = p.DefaultBounds.X;
                    }
                    sheets_.AddRange(p.PrintPage(e.Graphics).Split());
                }
            }
            if (next_ < sheets_.Count) sheets_[next_].Print(e.Graphics);
            next_++;
            e.HasMorePages = next_ < sheets_.Count;
        }
    }

    /// <summary>A document whose pages are added by its user.</summary>
    public class CustomDocument : Document
    {
        readonly string name_;

        public CustomDocument(string name)
        {
            name_ = name;
        }

        public override string Name
        {
            get { return name_; }
        }
    }

    /// <summary>Previews a document: builds its pages, then shows them through its Behavior.</summary>
    public class ReportTool3Engine
    {
        readonly Document doc_;

        public ReportTool3Engine(Document doc)
        {
            doc_ = doc;
        }

        public Duplex Duplex
        {
            get { return doc_.Duplex; }
            set { doc_.Duplex = value; }
        }

        public void Preview()
        {
            doc_.Create();
            doc_.Behavior.Document.DocumentName = doc_.Name;
            doc_.Behavior.Preview();
        }
    }

    public class Page
    {
        /// <summary>The printed area in inches, set before PrintPage.</summary>
        public RectangleF Bounds;
        /// <summary>Positive X or Y override the printer's origin of the printed area.</summary>
        public RectangleF DefaultBounds;
        readonly Table table_ = new Table();

        public Table Table
        {
            get { return table_; }
        }

        /// <summary>Lays the page's table out in Bounds, moved by Table.Location.</summary>
        public PreparedPrint.Page PrintPage(Graphics g)
        {
            RectangleF r = new RectangleF(Bounds.X + table_.Location.X, Bounds.Y + table_.Location.Y, Bounds.Width, 0);
            r.Height = table_.Measure(g, r.Width);
            PreparedPrint.Page p = new PreparedPrint.Page(r.Y, Bounds.Bottom);
            table_.Draw(p, r);
            table_.CellStyle.Draw(p, r);
            return p;
        }
    }

    public static class PreparedPrint
    {
        const float E = 0.001f;

        /// <summary>Drawing of a laid out page: lines, and content drawn where its top falls.</summary>
        public class Page
        {
            class Op
            {
                public float X1, Y1, X2, Y2, W;
                public Action<Graphics, float> Draw;
            }

            readonly List<Op> ops_;
            readonly List<float> breaks_;
            readonly float top_, bottom_;
            float from_ = float.MinValue, to_ = float.MaxValue, dy_;

            internal Page(float top, float bottom)
            {
                top_ = top;
                bottom_ = bottom;
                ops_ = new List<Op>();
                breaks_ = new List<float>();
            }

            Page(Page p, float from, float to)
            {
                ops_ = p.ops_;
                breaks_ = p.breaks_;
                top_ = p.top_;
                bottom_ = p.bottom_;
                from_ = from;
                to_ = to;
                dy_ = p.top_ - from;
            }

            internal void Line(float x1, float y1, float x2, float y2, float w)
            {
                if (w > 0) ops_.Add(new Op { X1 = x1, Y1 = Math.Min(y1, y2), X2 = x2, Y2 = Math.Max(y1, y2), W = w });
            }

            internal void Content(RectangleF r, Action<Graphics, RectangleF> draw)
            {
                ops_.Add(new Op { Y1 = r.Top, Y2 = r.Bottom, Draw = (g, dy) => draw(g, new RectangleF(r.X, r.Y + dy, r.Width, r.Height)) });
            }

            /// <summary>A place (a row bottom) where a sheet may end.</summary>
            internal void Break(float y)
            {
                breaks_.Add(y);
            }

            public void Print(Graphics g)
            {
                foreach (Op o in ops_)
                {
                    if (o.Draw != null)
                    {
                        if (o.Y1 >= from_ - E && o.Y1 < to_ - E) o.Draw(g, dy_);
                        continue;
                    }
                    float a = Math.Max(o.Y1, from_), b = Math.Min(o.Y2, to_);
                    if (o.Y1 == o.Y2)
                    {
                        if (o.Y1 < from_ - E || o.Y1 > to_ + E) continue;
                        a = b = o.Y1;
                    }
                    else if (b <= a) continue;
                    using (Pen pen = new Pen(Color.Black, o.W))
                        g.DrawLine(pen, o.X1, a + dy_, o.X2, b + dy_);
                }
            }

            /// <summary>
            /// Cuts the page into sheets of the page's height, at the lowest row bottom that fits
            /// and cuts through no content (else at any row bottom, else anywhere).
            /// </summary>
            internal List<Page> Split()
            {
                List<Page> sheets = new List<Page>();
                if (bottom_ - top_ <= E) return new List<Page> { this };
                float end = ops_.Count == 0 ? top_ : ops_.Max(o => o.Y2);
                float start = top_;
                do
                {
                    float cut = start + bottom_ - top_;
                    if (cut < end - E)
                    {
                        List<float> fit = breaks_.Where(b => b > start + E && b <= cut + E).OrderByDescending(b => b).ToList();
                        List<float> clean = fit.Where(b => !ops_.Any(o => o.Draw != null && o.Y1 < b - E && o.Y2 > b + E)).ToList();
                        if (clean.Count > 0) cut = clean[0];
                        else if (fit.Count > 0) cut = fit[0];
                    }
                    else cut = float.MaxValue;
                    sheets.Add(new Page(this, start, cut));
                    start = cut;
                } while (start < end - E);
                return sheets;
            }
        }
    }
}
