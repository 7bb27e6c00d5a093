using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace EVNENIA.Report.Tool2
{
    /// <summary>
    /// A grid of cells drawn at Location, Width wide (a nested table with no Width fills its cell).
    /// Writing past the last row or column grows the grid. A column whose width was never set or
    /// adjusted shares the width the others leave; a row whose height was never set (or set to 0)
    /// takes the height of its tallest cell. A cell holds text (wrapped at the column width), a
    /// check box (a bool), or a nested table; margin is the space inside every cell.
    /// </summary>
    public class Table
    {
        public PointF Location;
        public float Width;
        public float margin = 0.02f;
        public float outerBorderWidth;
        public float innerBorderWidth;
        public float bottomBorderWidth;

        public List<Row> Rows { get; } = new List<Row>();
        public List<Column> Columns { get; } = new List<Column>();

        Dictionary<Point, Cell> cells_ = new Dictionary<Point, Cell>();

        public class Row
        {
            Table table_;
            float height_;

            internal bool Fixed;

            internal Row(Table table)
            {
                table_ = table;
            }

            public int Index
            {
                get { return table_.Rows.IndexOf(this); }
            }

            public float Height
            {
                get { return height_; }
                set
                {
                    height_ = value;
                    Fixed = value > 0;
                }
            }

            /// <summary>Grows the row to the height of the cell in column col.</summary>
            public void AdjustHeightByCell(int col, Graphics g)
            {
                Height = Math.Max(Fixed ? height_ : 0, table_.CellHeight(col, Index, g));
            }

            internal void SetAuto(float height)
            {
                height_ = height;
            }
        }

        public class Column
        {
            Table table_;
            float width_;

            internal bool Fixed;

            internal Column(Table table)
            {
                table_ = table;
            }

            public float Width
            {
                get { return Fixed ? width_ : table_.SharedWidth(); }
                set
                {
                    width_ = value;
                    Fixed = true;
                }
            }

            /// <summary>Widens the column to the one-line width of its cell in row row.</summary>
            public void AdjustWidthByCell(int row, Graphics g)
            {
                Width = Math.Max(Fixed ? width_ : 0, table_.CellWidth(table_.Columns.IndexOf(this), row, g));
            }
        }

        public class Cell
        {
            public object Element;
            public float topBorderWidth;
            public float bottomBorderWidth;
            public float leftBorderWidth;
            public float rightBorderWidth;
            public float outerBorderWidth;
            public int ColSpan = 1;
            public int RowSpan = 1;

            internal string StyleText;
            internal Text Styled;

            internal Cell(object element, string style)
            {
                Element = element;
                StyleText = style;
                Styled = element as Text ?? new Text("", style);
            }
        }

        /// <summary>
        /// Puts a value in a cell: a bool is a check box, a Table is nested, anything else prints
        /// as text (null as an empty cell).
        /// </summary>
        public void Add(int col, int row, object value, string style)
        {
            Grow(col, row);
            object element = value is bool || value is Table ? value : new Text(value == null ? "" : value.ToString(), style);
            cells_[new Point(col, row)] = new Cell(element, style);
        }

        /// <summary>Adds a row with the text in column col.</summary>
        public void Add(int col, string text, string style)
        {
            Add(col, Rows.Count, text, style);
        }

        public Table AddTable(int col, int row, int cols, int rows)
        {
            Table t = new Table();
            t.Grow(cols - 1, rows - 1);
            Add(col, row, t, "");
            return t;
        }

        /// <summary>Adds a row with a cols x rows table in column col.</summary>
        public Table AddTable(int col, int cols, int rows)
        {
            return AddTable(col, Rows.Count, cols, rows);
        }

        /// <summary>
        /// Puts in cell (col, row) a one-row table with a cell per value and returns it. The items
        /// are values each followed by its style; a value followed by another non-string value
        /// takes the default style. With fit, each cell but the fillers (style "-") is as wide as
        /// its content, so the row reads as one line.
        /// </summary>
        public Table AddObjectRow(int col, int row, object[] items, Graphics g, bool fit = false)
        {
            Table t = AddTable(col, row, 0, 1);
            for (int i = 0; i < items.Length; i++)
            {
                bool styled = i + 1 < items.Length && (items[i + 1] is string || items[i + 1] == null);
                t.Add(t.Columns.Count, 0, items[i], styled ? (string)items[++i] : "");
            }
            if (fit)
                t.AdjustAllColumns(0, g);
            return t;
        }

        /// <summary>Adds an empty row h high.</summary>
        public void AddRowSpace(float h)
        {
            Grow(-1, Rows.Count);
            Rows[Rows.Count - 1].Height = h;
        }

        public void AddColumn()
        {
            Grow(Columns.Count, -1);
        }

        /// <summary>The cell, or null if nothing was put there.</summary>
        public Cell GetCell(int col, int row)
        {
            Cell c;
            return cells_.TryGetValue(new Point(col, row), out c) ? c : null;
        }

        /// <summary>Fits each column to its cell in row row, leaving empty cells and fillers (style "-").</summary>
        public void AdjustAllColumns(int row, Graphics g)
        {
            for (int c = 0; c < Columns.Count; c++)
            {
                Cell cell = GetCell(c, row);
                if (cell != null && cell.StyleText != "-")
                    Columns[c].AdjustWidthByCell(row, g);
            }
        }

        /// <summary>Fixes the shared columns at their present share of Width.</summary>
        public void AdjustColumns()
        {
            if (Width <= 0)
                return;
            float w = SharedWidth();
            foreach (Column c in Columns.Where(c => !c.Fixed).ToList())
                c.Width = w;
        }

        /// <summary>Fixes every row at the height of its tallest cell.</summary>
        public void AdjustRows(Graphics g)
        {
            foreach (Row r in Rows)
            {
                r.Height = 0;
                for (int c = 0; c < Columns.Count; c++)
                    if (GetCell(c, r.Index) != null)
                        r.AdjustHeightByCell(c, g);
            }
        }

        public void Print(Graphics g)
        {
            RectangleF occupied = new RectangleF();
            Print(g, ref occupied);
        }

        /// <summary>Draws the table and returns in occupied the page area it took.</summary>
        public void Print(Graphics g, ref RectangleF occupied)
        {
            float height = Layout(g, Width);
            Draw(g);
            occupied = new RectangleF(Location.X, Location.Y, Width, height);
        }

        void Grow(int col, int row)
        {
            while (Columns.Count <= col)
                Columns.Add(new Column(this));
            while (Rows.Count <= row)
                Rows.Add(new Row(this));
        }

        float SharedWidth()
        {
            int shared = Columns.Count(c => !c.Fixed);
            float rest = Width - Columns.Where(c => c.Fixed).Sum(c => c.Width);
            return shared == 0 || rest <= 0 ? 0 : rest / shared;
        }

        float SpanWidth(int col, int span)
        {
            float w = 0;
            for (int c = col; c < Math.Min(col + span, Columns.Count); c++)
                w += Columns[c].Width;
            return w;
        }

        /// <summary>Content width of a cell on one line, margins included.</summary>
        float CellWidth(int col, int row, Graphics g)
        {
            Cell cell = GetCell(col, row);
            float w = 0;
            if (cell == null)
                return 0;
            if (cell.Element is bool)
                w = cell.Styled.BoxSide(g);
            else if (cell.Element is Table)
                w = ((Table)cell.Element).NaturalWidth(g);
            else
                w = ((Text)cell.Element).Measure(g, 0).Width;
            return w + 2 * margin;
        }

        float NaturalWidth(Graphics g)
        {
            if (Width > 0)
                return Width;
            float w = 0;
            for (int c = 0; c < Columns.Count; c++)
                w += Columns[c].Fixed ? Columns[c].Width : Enumerable.Range(0, Rows.Count).Select(r => CellWidth(c, r, g)).DefaultIfEmpty(0).Max();
            return w;
        }

        /// <summary>Height a cell needs at the present column widths, margins included.</summary>
        float CellHeight(int col, int row, Graphics g)
        {
            Cell cell = GetCell(col, row);
            if (cell == null)
                return 0;
            float width = SpanWidth(col, cell.ColSpan) - 2 * margin;
            float h;
            if (cell.Element is bool)
                h = cell.Styled.Style.Font.GetHeight(g);
            else if (cell.Element is Table)
                h = ((Table)cell.Element).Layout(g, width);
            else
                h = ((Text)cell.Element).Measure(g, width).Height;
            return h + 2 * margin;
        }

        /// <summary>Sets the width if none was given and the heights of the auto rows; returns the height.</summary>
        float Layout(Graphics g, float width)
        {
            if (Width <= 0)
                Width = width;
            for (int row = 0; row < Rows.Count; row++)
            {
                Row r = Rows[row];
                if (r.Fixed)
                    continue;
                float h = 0;
                bool empty = true;
                for (int c = 0; c < Columns.Count; c++)
                {
                    Cell cell = GetCell(c, row);
                    if (cell != null)
                    {
                        empty = false;
                        if (cell.RowSpan == 1)
                            h = Math.Max(h, CellHeight(c, row, g));
                    }
                }
                r.SetAuto(empty ? new Text("", "").Measure(g, 0).Height + 2 * margin : h);
            }
            return Rows.Sum(r => r.Height);
        }

        void Draw(Graphics g)
        {
            float[] x = new float[Columns.Count + 1];
            float[] y = new float[Rows.Count + 1];
            x[0] = Location.X;
            y[0] = Location.Y;
            for (int c = 0; c < Columns.Count; c++)
                x[c + 1] = x[c] + Columns[c].Width;
            for (int r = 0; r < Rows.Count; r++)
                y[r + 1] = y[r] + Rows[r].Height;

            HashSet<Point> covered = new HashSet<Point>();
            foreach (KeyValuePair<Point, Cell> p in cells_)
                for (int c = p.Key.X; c < p.Key.X + p.Value.ColSpan; c++)
                    for (int r = p.Key.Y; r < p.Key.Y + p.Value.RowSpan; r++)
                        if (c != p.Key.X || r != p.Key.Y)
                            covered.Add(new Point(c, r));

            for (int r = 0; r < Rows.Count; r++)
            {
                for (int c = 0; c < Columns.Count; c++)
                {
                    if (covered.Contains(new Point(c, r)))
                        continue;
                    Cell cell = GetCell(c, r);
                    int c2 = cell == null ? c + 1 : Math.Min(c + cell.ColSpan, Columns.Count);
                    int r2 = cell == null ? r + 1 : Math.Min(r + cell.RowSpan, Rows.Count);
                    RectangleF rect = RectangleF.FromLTRB(x[c], y[r], x[c2], y[r2]);
                    if (cell != null)
                        DrawCell(g, cell, rect);
                    DrawRect(g, innerBorderWidth, rect);
                }
            }
            RectangleF all = RectangleF.FromLTRB(x[0], y[0], x[0] + Width, y[Rows.Count]);
            DrawRect(g, outerBorderWidth, all);
            DrawLine(g, bottomBorderWidth, all.Left, all.Bottom, all.Right, all.Bottom);
        }

        void DrawCell(Graphics g, Cell cell, RectangleF rect)
        {
            if (cell.Styled.Style.BackColor != Color.Empty)
                using (Brush b = new SolidBrush(cell.Styled.Style.BackColor))
                    g.FillRectangle(b, rect);
            RectangleF inner = RectangleF.Inflate(rect, -margin, -margin);
            if (cell.Element is Table)
            {
                Table t = (Table)cell.Element;
                t.Location = inner.Location;
                t.Layout(g, inner.Width);
                t.Draw(g);
            }
            else if (cell.Element is bool)
            {
                float side = cell.Styled.BoxSide(g);
                StringAlignment a = cell.Styled.Style.Align;
                float bx = a == StringAlignment.Center ? inner.X + (inner.Width - side) / 2 : a == StringAlignment.Far ? inner.Right - side : inner.X;
                float by = cell.Styled.Style.VAlign == StringAlignment.Center ? inner.Y + (inner.Height - cell.Styled.Style.Font.GetHeight(g)) / 2 : inner.Y;
                using (Pen pen = new Pen(Color.Black, 0.01f))
                    cell.Styled.DrawBox(g, pen, (bool)cell.Element, bx, by);
            }
            else
                ((Text)cell.Element).Draw(g, inner);
            DrawRect(g, cell.outerBorderWidth, rect);
            DrawLine(g, cell.topBorderWidth, rect.Left, rect.Top, rect.Right, rect.Top);
            DrawLine(g, cell.bottomBorderWidth, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
            DrawLine(g, cell.leftBorderWidth, rect.Left, rect.Top, rect.Left, rect.Bottom);
            DrawLine(g, cell.rightBorderWidth, rect.Right, rect.Top, rect.Right, rect.Bottom);
        }

        static void DrawRect(Graphics g, float width, RectangleF rect)
        {
            if (width > 0)
                using (Pen pen = new Pen(Color.Black, width))
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        static void DrawLine(Graphics g, float width, float x1, float y1, float x2, float y2)
        {
            if (width > 0)
                using (Pen pen = new Pen(Color.Black, width))
                    g.DrawLine(pen, x1, y1, x2, y2);
        }
    }
}
