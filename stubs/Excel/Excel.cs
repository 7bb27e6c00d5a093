// Stand-in for Microsoft.Office.Interop.Excel (Excel is not available here). Only the members
// ClientsForDrivers.Export calls. A workbook keeps the cells it is given; AutoFit (the caller's
// last step) writes its active sheet to BookN.csv in the user's Documents folder and, when the
// application is visible, tells the user where that file is.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public bool Visible;
        public Workbooks Workbooks;

        public Application()
        {
            Workbooks = new Workbooks(this);
        }
    }

    public class Workbooks
    {
        static int count_ = 0;
        Application app_;

        internal Workbooks(Application app)
        {
            app_ = app;
        }

        public Workbook Add()
        {
            string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Book" + (++count_) + ".csv");
            return new Workbook { ActiveSheet = new Worksheet(app_, path) };
        }
    }

    public class Workbook
    {
        public object ActiveSheet;
    }

    public class Worksheet
    {
        internal Application app_;
        internal string path_;
        SortedDictionary<int, SortedDictionary<int, string>> cells_ = new SortedDictionary<int, SortedDictionary<int, string>>();

        internal Worksheet(Application app, string path)
        {
            app_ = app;
            path_ = path;
            Cells = new Range(this);
        }

        public Range Cells;

        /// <summary>
        /// The two corners are ignored and the range covers the whole sheet, unlike Excel, where
        /// get_Range spans only the cells from one corner to the other.
        /// </summary>
        public Range get_Range(object from, object to)
        {
            return new Range(this);
        }

        internal void Set(int row, int col, object value)
        {
            if (!cells_.ContainsKey(row)) cells_[row] = new SortedDictionary<int, string>();
            cells_[row][col] = value == null ? "" : value.ToString();
        }

        internal void Save()
        {
            var lines = new List<string>();
            for (int r = 1; r <= cells_.Keys.Last(); r++)
            {
                var row = cells_.ContainsKey(r) ? cells_[r] : new SortedDictionary<int, string>();
                int n = row.Any() ? row.Keys.Last() : 0;
                lines.Add(string.Join(",", Enumerable.Range(1, n).Select(c => Csv(row.ContainsKey(c) ? row[c] : ""))));
            }
            File.WriteAllLines(path_, lines);
        }

        static string Csv(string v)
        {
            return v.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? v : "\"" + v.Replace("\"", "\"\"") + "\"";
        }
    }

    /// <summary>
    /// Formatting has no CSV form and is dropped.
    /// </summary>
    public class Range
    {
        Worksheet sheet_;

        internal Range(Worksheet sheet)
        {
            sheet_ = sheet;
            Font = new Font();
        }

        public Font Font;
        public object NumberFormat;
        public Range EntireColumn { get { return this; } }

        public object this[int row, int col]
        {
            set { sheet_.Set(row, col, value); }
        }

        /// <summary>
        /// Here AutoFit saves the sheet as CSV and may show a message box; in Excel it only resizes
        /// the columns to fit their contents and writes no file.
        /// </summary>
        public void AutoFit()
        {
            sheet_.Save();
            if (sheet_.app_.Visible)
                System.Windows.Forms.MessageBox.Show("The sheet is saved as " + sheet_.path_, "Export");
        }
    }

    public class Font
    {
        public bool Bold;
    }
}
