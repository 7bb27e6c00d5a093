/*
 * Lays out a grid of items and draws it onto a PreparedPrint.Page. Add, Append and AddTable store
 * items in items_ and in at_ by start cell, growing Columns and Rows as needed. Measure fixes
 * column widths in cw_ and row heights in rh_ from the natural width and height of every item,
 * nested tables included. Draw must follow Measure: it places items from those arrays and marks
 * each row bottom as a place where a sheet may end. Being an Item, a table can fill a cell of
 * another table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Common.Report.Tool3
{
    /// <summary>
    /// A grid of items that grows on demand. Add/Append take a stream of objects: each value
    /// (string, bool, nested object...) starts a new cell in the next column; a Style, an int
    /// (ColSpan) or a Column.SizePolicy right after it modify that cell; a null right after a value
    /// means "no style", elsewhere it is an empty value.
    /// Column widths: an explicit Width wins; content policies fit the widest single-column cell;
    /// Default/Expand/Even/EQUAL columns share the width left; Stretch/Stretching/Percentage
    /// columns are widened in proportion when no column expands.
    /// </summary>
    public class Table : Item
    {
        /// <summary>
        /// Reading past the end creates the missing entries, so Columns[5] on an empty list leaves
        /// six entries; Count includes entries made this way.
        /// </summary>
        public class Lines<T> where T : new()
        {
            readonly List<T> list_ = new List<T>();

            public int Count
            {
                get { return list_.Count; }
            }

            public T this[int i]
            {
                get
                {
                    Ensure(i + 1);
                    return list_[i];
                }
            }

            internal void Ensure(int n)
            {
                while (list_.Count < n) list_.Add(new T());
            }
        }

        public class Column
        {
            public enum SizePolicy
            {
                /// <summary>
                /// Default, Expand, Even and EQUAL share the remaining width. Stretch, Stretching
                /// and Percentage take their natural width and get the surplus when nothing
                /// expands. Every other value keeps just the natural width.
                /// </summary>
                Default, Expand, Even, EQUAL,
                Stretch, Stretching, Percentage,
                fillerow, AutoFit, Flexible, Content, OnCells, Fixed, ABSOLUTE, ByContent, Fit, ToWidest, Expanded
            }

            public float Width;
            public SizePolicy? WidthPolicy;
        }

        public class Row
        {
            /// <summary>
            /// Only Expand, Percentage and Even receive a share of the table's spare Height in
            /// Measure.
            /// </summary>
            public enum SizePolicy { Content, Default, Fixed, Even, Expand, Percentage }

            public float Height;
            internal SizePolicy? HeightPolicy;
        }

        public PointF Location;
        public Column.SizePolicy DefaultColumnSizePolicy;
        public Row.SizePolicy DefaultRowSizePolicy;
        public readonly Lines<Column> Columns = new Lines<Column>();
        public readonly Lines<Row> Rows = new Lines<Row>();

        readonly List<Item> items_ = new List<Item>();
        /// <summary>
        /// Maps a start cell to its item; cells covered by a span have no entry.
        /// </summary>
        readonly Dictionary<Point, Item> at_ = new Dictionary<Point, Item>();
        float[] cw_ = new float[0], rh_ = new float[0];

        T Place<T>(T item, int col, int row) where T : Item
        {
            Item old;
            // An item already starting here is replaced and no longer drawn; items whose span
            // covers the cell stay.
            if (at_.TryGetValue(new Point(col, row), out old)) items_.Remove(old);
            item.Col = col;
            item.Row = row;
            at_[new Point(col, row)] = item;
            items_.Add(item);
            Columns.Ensure(col + 1);
            Rows.Ensure(row + 1);
            return item;
        }

        /// <summary>Puts the values of the stream into row, from column col on; the result is keyed by column.</summary>
        public Dictionary<int, Item> Add(int col, int row, params object[] items)
        {
            Dictionary<int, Item> result = new Dictionary<int, Item>();
            Rows.Ensure(row + 1);
            Item last = null;
            bool afterValue = false;
            foreach (object o in items)
            {
                // Only a boxed int counts as a span, so an int can never be a cell value, and a
                // modifier before the first value is ignored. Trace of Add(0, 0, "A", st, 2, "B",
                // null, true): A at column 0 gets st and ColSpan 2, and B lands at column 2. The
                // null after B leaves it with the default style, and true becomes a check box at
                // column 3.
                if (o is Style || o is int || o is Column.SizePolicy || (o == null && afterValue))
                {
                    afterValue = false;
                    if (last == null) continue;
                    if (o is Style) last.Style = (Style)o;
                    else if (o is int) last.ColSpan = Math.Max(1, (int)o);
                    else if (o != null) Columns[last.Col].WidthPolicy = (Column.SizePolicy)o;
                    continue;
                }
                int c = last == null ? col : last.Col + last.ColSpan;
                last = Place(new Item { Value = o }, c, row);
                result[c] = last;
                afterValue = true;
            }
            return result;
        }

        public List<Item> Append(params object[] items)
        {
            return Append(0, items);
        }

        /// <summary>Adds a new row holding the values of the stream from column col on.</summary>
        public List<Item> Append(int col, params object[] items)
        {
            // Rows.Count is read before Add ensures the row, so the values go into a new bottom
            // row; an empty stream still adds an empty row.
            return Add(col, Rows.Count, items).Values.ToList();
        }

        public Table AddTable(int col, int row)
        {
            return Place(new Table(), col, row);
        }

        /// <summary>Adds a nested table as a new row.</summary>
        public Table AppendTable()
        {
            return AddTable(0, Rows.Count);
        }

        public void AddColumns(int n = 1)
        {
            Columns.Ensure(Columns.Count + n);
        }

        /// <summary>Null for a position where no item starts (empty or covered by a span).</summary>
        public Item GetItem(int col, int row)
        {
            Item item;
            return at_.TryGetValue(new Point(col, row), out item) ? item : null;
        }

        public IEnumerable<Item> GetItems(bool recursive = true)
        {
            // Iterates a copy, so items may be added while enumerating. A nested table is yielded
            // before its own items, which are always listed recursively.
            foreach (Item item in items_.ToList())
            {
                yield return item;
                Table t = item as Table;
                if (recursive && t != null)
                    foreach (Item i in t.GetItems()) yield return i;
            }
        }

        static IEnumerable<int> Indexes(int[] list, int count)
        {
            // A null or empty list stands for every column or row that exists at the time of the
            // call.
            return list != null && list.Length > 0 ? list : Enumerable.Range(0, count);
        }

        /// <summary>Sets the policy of the listed columns, or of every column when none is listed.</summary>
        public void SetColumnWidth(Column.SizePolicy p, params int[] cols)
        {
            foreach (int c in Indexes(cols, Columns.Count)) Columns[c].WidthPolicy = p;
        }

        public void SetColumnWidth(float w, Column.SizePolicy p, params int[] cols)
        {
            foreach (int c in Indexes(cols, Columns.Count))
            {
                Columns[c].Width = w;
                Columns[c].WidthPolicy = p;
            }
        }

        public void ColumnsAutosize(int[] cols)
        {
            SetColumnWidth(Column.SizePolicy.Fit, cols);
        }

        public void SetRowHeight(float h, Row.SizePolicy p, params int[] rows)
        {
            foreach (int r in Indexes(rows, Rows.Count))
            {
                Rows[r].Height = h;
                Rows[r].HeightPolicy = p;
            }
        }

        /// <summary>
        /// Border settings are written into the items present now, so items added afterwards get
        /// none; only items starting in the row are touched.
        /// </summary>
        public void SetBorder(int row, RectangleStyle.Border b, float w)
        {
            foreach (Item item in items_)
                if (item.Row == row) item.CellStyle.Set(b, w);
        }

        public void SetBorder(RectangleStyle.Border b, float w)
        {
            foreach (Item item in items_) item.CellStyle.Set(b, w);
        }

        public void BorderAll()
        {
            foreach (Item item in items_) item.CellStyle.outerBorderWidth_ = 0.01f;
        }

        float[] Natural(Graphics g, float max)
        {
            foreach (Item i in items_)
            {
                // Columns and rows are grown to cover every span first, so cw_ and rh_, sized from
                // their counts, can be indexed by any item.
                Columns.Ensure(i.Col + i.ColSpan);
                Rows.Ensure(i.Row + i.RowSpan);
            }
            float[] nat = new float[Columns.Count];
            for (int c = 0; c < nat.Length; c++) nat[c] = Columns[c].Width;
            foreach (Item i in items_)
                if (i.ColSpan == 1 && Columns[i.Col].Width <= 0) nat[i.Col] = Math.Max(nat[i.Col], i.NaturalWidth(g, max));
            return nat;
        }

        internal override float NaturalWidth(Graphics g, float max)
        {
            if (Width > 0) return Math.Min(Width, max);
            if (WidthPolicy != SizePolicy.Grow) return 0;
            return Math.Min(max, Natural(g, max).Sum());
        }

        static bool Expands(Column.SizePolicy p)
        {
            return p == Column.SizePolicy.Default || p == Column.SizePolicy.Expand || p == Column.SizePolicy.Even || p == Column.SizePolicy.EQUAL;
        }

        static bool Stretches(Column.SizePolicy p)
        {
            return p == Column.SizePolicy.Stretch || p == Column.SizePolicy.Stretching || p == Column.SizePolicy.Percentage;
        }

        /// <summary>Lays the table out in the given width and returns its height.</summary>
        internal override float Measure(Graphics g, float width)
        {
            // The table's own Width overrides the width offered by its parent or page.
            float room = Width > 0 ? Width : width;
            float[] nat = Natural(g, room);
            int n = nat.Length;
            cw_ = new float[n];
            List<int> expand = new List<int>(), stretch = new List<int>(), free = new List<int>();
            for (int c = 0; c < n; c++)
            {
                Column.SizePolicy p = Columns[c].WidthPolicy ?? DefaultColumnSizePolicy;
                if (Columns[c].Width > 0)
                {
                    cw_[c] = Columns[c].Width;
                    continue;
                }
                free.Add(c);
                if (Expands(p)) expand.Add(c);
                else
                {
                    cw_[c] = nat[c];
                    if (Stretches(p)) stretch.Add(c);
                }
            }
            float left = room - cw_.Sum();
            // On overflow every free column, expanders included, is rescaled by its natural width
            // into the room left by fixed columns. For example, room 6, fixed 1 and naturals 3 and
            // 4 give 2.14 and 2.86.
            if (left < 0)
            {
                float sum = free.Sum(c => nat[c]), fixedWidth = cw_.Sum() - free.Sum(c => cw_[c]);
                foreach (int c in free) cw_[c] = sum > 0 ? Math.Max(0, room - fixedWidth) * nat[c] / sum : 0;
            }
            else if (expand.Count > 0)
                foreach (int c in expand) cw_[c] = left / expand.Count;
            else if (stretch.Count > 0)
            {
                // Surplus goes to stretching columns in proportion to natural width, or evenly
                // when all are zero: left 2 with naturals 1 and 3 adds 0.5 and 1.5. With neither
                // expanders nor stretchers the table stays narrower than room.
                float sum = stretch.Sum(c => nat[c]);
                foreach (int c in stretch) cw_[c] += sum > 0 ? left * nat[c] / sum : left / stretch.Count;
            }

            rh_ = new float[Rows.Count];
            // Each row gets the tallest single-row item measured at its spanned width, then
            // Row.Height as a minimum.
            foreach (Item i in items_)
                if (i.RowSpan == 1) rh_[i.Row] = Math.Max(rh_[i.Row], i.Measure(g, Span(cw_, i.Col, i.ColSpan)));
            for (int r = 0; r < rh_.Length; r++) rh_[r] = Math.Max(rh_[r], Rows[r].Height);
            foreach (Item i in items_)
            {
                if (i.RowSpan == 1) continue;
                // A multi-row item that needs more than its rows give adds the difference to its
                // last row: height 0.5 over rows totalling 0.3 adds 0.2. Items are handled in list
                // order, so later ones see earlier growth.
                float need = i.Measure(g, Span(cw_, i.Col, i.ColSpan)) - Span(rh_, i.Row, i.RowSpan);
                if (need > 0) rh_[i.Row + i.RowSpan - 1] += need;
            }
            // Spare table Height is split evenly among growing rows. With none, the returned
            // height still reaches Height and the space stays below the last row.
            float extra = Height - rh_.Sum();
            List<int> grow = Enumerable.Range(0, rh_.Length).Where(r =>
            {
                Row.SizePolicy p = Rows[r].HeightPolicy ?? DefaultRowSizePolicy;
                return p == Row.SizePolicy.Expand || p == Row.SizePolicy.Percentage || p == Row.SizePolicy.Even;
            }).ToList();
            if (extra > 0)
                foreach (int r in grow) rh_[r] += extra / grow.Count;
            return Math.Max(Height, rh_.Sum());
        }

        static float Span(float[] sizes, int start, int count)
        {
            float s = 0;
            // Counts past the end of the array are cut off, so Span(cw_, 0, col) gives the left
            // edge of column col.
            for (int i = start; i < start + count && i < sizes.Length; i++) s += sizes[i];
            return s;
        }

        /// <summary>Draws the table laid out by the last Measure at the top left of cell.</summary>
        internal override void Draw(PreparedPrint.Page p, RectangleF cell)
        {
            float y = cell.Y;
            // Every row bottom is offered as a break, and nested tables add their own, so sheets
            // can be cut between rows.
            foreach (float h in rh_) p.Break(y += h);
            foreach (Item i in items_)
            {
                RectangleF rc = new RectangleF(cell.X + Span(cw_, 0, i.Col), cell.Y + Span(rh_, 0, i.Row),
                    Span(cw_, i.Col, i.ColSpan), Span(rh_, i.Row, i.RowSpan));
                i.Draw(p, rc);
                i.CellStyle.Draw(p, rc);
            }
            ItemBorders.Draw(p, new RectangleF(cell.X, cell.Y, cw_.Sum(), Math.Max(Height, rh_.Sum())));
        }
    }
}
