using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using EVNENIA.Report.Tool2;
using TELBELIA.PrintService;

namespace TELBELIA.Report.PrintService.Common.Template
{
    /// <summary>
    /// A field of a form, read from "key=K;location=x,y;size=w,h;font=F;font-style=Italic,Bold;font-size=N".
    /// Location and size are inches from the top left of the form.
    /// </summary>
    public class TemplateItem
    {
        internal string Key = "", Value;
        internal PointF Location;
        internal SizeF Size;
        internal bool Fit;
        string style_ = "";

        public static TemplateItem FromString(string line)
        {
            TemplateItem item = new TemplateItem();
            foreach (string seg in line.Split(';'))
            {
                int i = seg.IndexOf('=');
                if (i < 0) continue;
                string value = seg.Substring(i + 1).Trim();
                float[] n = value.Split(',').Select(x => { float f; float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out f); return f; }).ToArray();
                switch (seg.Substring(0, i).Trim().ToLowerInvariant())
                {
                    case "key": item.Key = value; break;
                    case "location": item.Location = new PointF(n[0], n.Length > 1 ? n[1] : 0); break;
                    case "size": item.Size = new SizeF(n[0], n.Length > 1 ? n[1] : 0); break;
                    case "font": item.style_ += ";fontFamily:" + value; break;
                    case "font-style": item.style_ += ";fontStyle:" + value; break;
                    case "font-size": item.style_ += ";fontSize:" + value; break;
                }
            }
            return item;
        }

        internal TemplateItem Copy()
        {
            return (TemplateItem)MemberwiseClone();
        }

        /// <summary>Draws the value at Location; with Fit it wraps and shrinks to fit Size.</summary>
        internal void Draw(Graphics g)
        {
            if (string.IsNullOrEmpty(Value)) return;
            new Text(Value, style_) { AdjustFont = Fit }.Draw(g, new RectangleF(Location, Fit ? Size : new SizeF(100, 100)));
        }
    }

    /// <summary>A form image with the fields placed over it.</summary>
    public class TemplatePage
    {
        public Image Image;
        public Func<Image> GetImage;
        internal readonly List<TemplateItem> Items = new List<TemplateItem>();

        /// <summary>Adds copies of the fields, so that pages filled from one layout keep their own values.</summary>
        public void AddTemplates(List<TemplateItem> items)
        {
            foreach (TemplateItem i in items) Items.Add(i.Copy());
        }

        /// <summary>Fills the fields named key; fit shrinks the text into the field's size.</summary>
        public void SetData(string value, string key, bool fit = true)
        {
            foreach (TemplateItem i in Items.Where(x => x.Key == key))
            {
                i.Value = value;
                i.Fit = fit;
            }
        }

        internal void Draw(Graphics g, SizeF paper)
        {
            Image image = Image ?? (GetImage == null ? null : GetImage());
            if (image != null) g.DrawImage(image, 0, 0, paper.Width, paper.Height);
            foreach (TemplateItem i in Items) i.Draw(g);
        }
    }

    /// <summary>Prints TemplatePages, one per sheet, in inches from the top left of the paper.</summary>
    public abstract class TemplateDocument
    {
        public abstract string Name { get; }
        public List<TemplatePage> TemplatePages = new List<TemplatePage>();
        internal readonly PrintBehavior Behavior = new PrintBehavior();
        int next_;

        protected TemplateDocument()
        {
            Behavior.Document.BeginPrint += (s, e) => next_ = 0;
            Behavior.Document.PrintPage += (s, e) =>
            {
                e.Graphics.PageUnit = GraphicsUnit.Inch;
                if (next_ < TemplatePages.Count)
                    TemplatePages[next_].Draw(e.Graphics, new SizeF(e.PageBounds.Width / 100f, e.PageBounds.Height / 100f));
                next_++;
                e.HasMorePages = next_ < TemplatePages.Count;
            };
        }

        /// <summary>Reads one TemplateItem per non-empty line of the file.</summary>
        public List<TemplateItem> LoadTemplate(string path)
        {
            return File.ReadAllLines(path).Where(l => l.Trim().Length > 0).Select(TemplateItem.FromString).ToList();
        }

        public void Preview()
        {
            Behavior.Document.DocumentName = Name;
            Behavior.Preview();
        }

        public void Reset()
        {
            TemplatePages.Clear();
        }
    }
}
