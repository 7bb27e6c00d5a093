/*
 * Prints the food-program roster of adult participants for the month in dt_, with 25 rows per page
 * under a fixed heading, instructions and a bordered column header. On page 1, PrintPage turns
 * each client's Enrolled and Discharged operations into enrollment intervals. It keeps those that
 * reach from the fiscal-year start (the latest August on or before dt_) up to the month end, and
 * stores each as a row of eight strings in records_. Every page then prints the next 25 rows from
 * currentRecord, padding with blank rows, and requests a further page while records remain. The
 * two constructors differ only in presetting the clients and day; PreloadData replaces both with
 * the month filter's date and all clients.
 */
using Common;
using Data;
using EVNENIA.Report.Tool2;
using DBSql;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using EVNENIA.Report.Tool;
using System.Drawing;
using System.Linq;
using Sql;
using System.Data;

namespace Reports
{
    //--------------------------------------------------------------------------
    public class RosterForm : EVNENIA.PrintReportWithFilter
    {
        private string styleRef = "fontFamily:Arial;fontSize:8;fontStyle:bold";
        private string style1 = "fontFamily:Arial;fontSize:12;fontStyle:bold";
        private string style2 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
        private string style3 = "fontFamily:Arial;fontSize:12;fontStyle:italic";
        private string style4 = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        private string style5 = "fontFamily:Times New Roman;fontSize:8";
        private string style6 = "fontFamily:Times New Roman;fontSize:12;fontStyle:italic";
        private string style7 = "fontFamily:Times New Roman;fontSize:12";
        private string center = ";align:center";
        private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        private string style = "fontFamily:Arial;fontSize:10";
        private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
        private Pen pen = new Pen(Brushes.Black, 0.01f);
        private int currentRecord = 0;
        private List<Client> clients_ = new List<Client>();
        private float rowHeight = 0.2f;
        private float sepWidth = 0.3f;
        /// <summary>
        /// Each inner list is one printed row: name, birth date, "V" under Title XIX, entry date,
        /// exit date and three empty eligibility cells.
        /// </summary>
        private List<List<string>> records_ = new List<List<string>>();
        private DateTime dt_;
        //--------------------------------------------------------------------------
        public RosterForm(Client.List_t clients, DateTime day)
            : this()
        {
            dt_ = day;
            clients_ = clients;
        }

        //----------------------------------------------------------------
        public RosterForm()
            : base("Roster Form")
        {
        }
        //--------------------------------------------------------------------------
        public override bool PreloadData(IDbConnection conn)
        {

            dt_ = MonthFilter.GetDate;
            clients_.Clear();
            clients_.AddRange(Client.AllClients());
            return true;
        }

        //---------------------------------------------------------------------------
        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Records are rebuilt only on page 1, so every page of one print reads the same list;
            // later pages only move currentRecord on.
            if (CurrentPage == 1)
            {
                currentRecord = 0;

                records_.Clear();
                DateTime date = dt_.Date;
                // Steps back one month at a time until the month is August, keeping the day. A dt_
                // of March 1 gives August 1 of the year before, and an August dt_ stays as it is.
                for (; date.Month != 8; date = date.AddMonths(-1)) ;
                // This is the last day of the month when dt_ is the first of a month; March 1
                // gives March 31.
                DateTime enddate = dt_.AddMonths(1).AddDays(-1);
                foreach (Client client in clients_)
                {
                    bool nullName = true;
                    List<DTime[]> dates = new List<DTime[]>();
                    // Each Enrolled operation opens an interval with no end, and a Discharged one
                    // sets the end of the latest interval, overwriting any end it already had.
                    // Intervals therefore follow the order in which the operations are listed.
                    foreach( Operation oper in client.Operations)
                    {
                        if (oper.Oper == Operation.Type.Enrolled)
                        {
                            dates.Add(new DTime[] { new DTime(oper.Date), null });
                        }
                        else if (oper.Oper == Operation.Type.Discharged)
                        {
                            if (dates.Count>0) { // the discharge operation may occur due to identification error, when we do not have registration
                                dates[dates.Count - 1][1] = new DTime(oper.Date);
                            }
                        }
                    }
                    foreach (DTime[] interval in dates)
                    {
                        // determine enrollments durring the selected month
                        DTime b = null, end = null;
                        // An interval is kept if it covers the fiscal-year start, or otherwise
                        // overlaps the time from then to the month end.
                        if (interval[0].Date <= date && (interval[1] == null || interval[1].Date >= date))
                        {
                            // An interval that ended before the fiscal-year start, or began after
                            // the month end, leaves b null and produces no row.
                            b = interval[0];
                            end = interval[1];
                        }
                        else if (interval[0].Date <= enddate && (interval[1] == null || interval[1].Date >= date))
                        {
                            b = interval[0];
                            end = interval[1];
                        }

                        if (b != null)
                        {
                            List<string> record = new List<string>();
                            // Only the first kept interval of a client shows the name; later ones
                            // print a blank so repeat enrollments sit under it.
                            record.Add((nullName) ? client.FullName : " ");
                            // The eight entries fill the eight columns in order, and the shading
                            // test below reads entry 4 as the exit date, so adding or removing an
                            // entry shifts both.
                            record.Add(DTime.ToMMddyyyy(client.getDate("DBirth"), "/"));
                            record.Add("V");
                            record.Add(DTime.ToMMddyyyy(b, "/"));
                            record.Add(DTime.ToMMddyyyy(end, "/"));
                            record.Add(" ");
                            record.Add(" ");
                            record.Add(" ");
                            records_.Add(record);
                            nullName = false;
                        }
                    }
                }
            }

            // 25 data rows per page; linesA4 carries the same count into the row loop and the page
            // total.
            int linesPerPage = 25;
            Table table;

            // The whole form is placed at half the left margin and a third of the top margin.
            table = new Table() { Location = new PointF(PageBounds.Left / 2, PageBounds.Top / 3), Width = PageBounds.Width, margin = 0 };

            RectangleF lastRect = new RectangleF();

            int linesA4 = linesPerPage;

            string title = "Adult Care Center Roster of Food Program Participants",
                   verity = style1 + center,
                   title1 = DTime.Months[dt_.Month - 1] + " " + dt_.Year.ToString(),
                   title2 = "Child and Adult Care Food Program",
                   title3 = "A separate roster must be completed for each facility.",
                   title4 = "Facility Name: " + Company.Current.Name,
                   title5 = "Instructions:  The names of only CACFP eligible adults should be listed on the roster and claimed for reimbursement.  Refer to Bright from the Start CACFP Policy 33 for additional information on participant eligibility.  A new roster must be created yearly, typically around the beginning of the new fiscal year.  The names of participants on the initial roster for each fiscal year should be in alphabetical order by last name for all CACFP eligible participants.  After the initial roster is created, newly enrolled participants should be added to the end of the roster.  Each facility MUST maintain and update the roster at least monthly by exiting participants when they disenroll and entering new participants as they enroll.  The roster is used to establish the number of participants in each income category, and if a for profit facility, to establish if the facility qualifies to claim reimbursement for the month.   To determine the number of participants in each income category, count only those participants that are enrolled for care for the month being claimed.  If the participant exited during the claim month, he/she can still be counted.  Participants that exited prior to the claim month should not be counted in the enrollment number for that claim month. ";

            // Cells alternate text and style. The title and the month-and-year line sit between
            // blank spacer cells, and AdjustAllColumns fits each column of this row to its
            // content.
            Table tbl = table.AddObjectRow(0, table.Rows.Count,
                new object[] { " ", "-", " ", "-", " ", "-", title, style1 + center, " ", "-", title1, verity, " ", "-" }, e.Graphics);
            tbl.AdjustAllColumns(0, e.Graphics);
             
            table.AddObjectRow(0, table.Rows.Count,
                new object[] { title2 , style2 + center }, e.Graphics);
            table.AddObjectRow(0, table.Rows.Count,
                new object[] { title3, style3 + center }, e.Graphics);
            table.AddObjectRow(0, table.Rows.Count,
                new object[] { title4, style1 }, e.Graphics);

            tbl = table.AddObjectRow(0, table.Rows.Count,
                new object[] { title5, style4 }, e.Graphics);
            tbl.Columns[0].Width = table.Width;
            tbl.Rows[0].AdjustHeightByCell(0, e.Graphics);

            // The grid has eight columns, with three header rows before the 25 data rows. Columns
            // 0–4 carry headings that span rows 1–2, and the eligibility heading spans columns 5–7
            // above F, R and P.
            tbl = table.AddTable(0, table.Rows.Count, 8, 3 + linesPerPage);
            tbl.Width = table.Width;
            tbl.Add(0, 1, "Name of Adult", style1 + center);
            tbl.GetCell(0, 1).RowSpan = 2;
            tbl.Add(1, 1, "Age", style1 + center);
            tbl.GetCell(1, 1).RowSpan = 2;
            // A nested grid in column 2 puts "Title" over "XIX" with a small "1" that points to
            // the footnote at the bottom of the form. Its column 0 gets half of what 0.5 leaves
            // after the other two columns, the same 0.5 that column 2 is given below.
            Table tbl2 = tbl.AddTable(2, 1, 4, 2);
            tbl2.Add(1, 1, "Title", style1);
            tbl2.GetCell(1, 1).ColSpan = 2;
            tbl2.Add(1, 2, "XIX", style1);
            tbl2.Add(2, 2, "1", styleRef);
            tbl2.Columns[1].AdjustWidthByCell(2, e.Graphics);
            tbl2.Columns[2].AdjustWidthByCell(2, e.Graphics);
            tbl2.Columns[0].Width = (0.5f - tbl2.Columns[1].Width - tbl2.Columns[2].Width)/2;
            tbl.GetCell(2, 1).RowSpan = 2;
            tbl.Add(3, 1, "Date\nEntered", style1 + center);
            tbl.GetCell(3, 1).RowSpan = 2;
            tbl.Add(4, 1, "Date\nExited", style1 + center); 
            tbl.GetCell(4, 1).RowSpan = 2;
            tbl.Add(5, 1, "Category of\nEligibility", style1 + center);
            tbl.GetCell(5, 1).ColSpan = 3;
            tbl.Add(5, 2, "F", style1 + center);
            tbl.Add(6, 2, "R", style1 + center);
            tbl.Add(7, 2, "P", style1 + center);

            List<int> bottomBorderColumns = new List<int>(new int[] { 0, 1, 2, 3, 4, 5 });

            // Header borders: thick left rules on columns 0–5 and a right rule on the last column.
            // Row 0 gets a top rule, columns 0–5 a bottom rule under row 1, and F, R and P left
            // and bottom rules on row 2. Any cell for which GetCell returns null is skipped.
            for (int i = 0; i < tbl.Columns.Count; i++)
            {
                tbl.Add(i, 0, " ", "");
                for (int j = 0; j < 3; j++)
                {
                    Table.Cell cell = tbl.GetCell(i, j);
                    if( cell != null)
                    {
                        if (i >= 0 && i <= 5) cell.leftBorderWidth = 0.03f;
                        if (i == tbl.Columns.Count-1) cell.rightBorderWidth = 0.03f;
                        if (i == tbl.Columns.Count-3 && j == 1) cell.rightBorderWidth = 0.03f;

                        if (j == 0) cell.topBorderWidth = 0.03f;
                        if (i >= 0 && i <= 5 && j == 1) cell.bottomBorderWidth = 0.03f;
                        if (j == 2 && (i == 6 || i == 7)) cell.leftBorderWidth = 0.03f;
                        if (j == 2 && (i == 6 || i == 7 || i == 5))
                            cell.bottomBorderWidth = 0.03f;
                    }
                }
            }

            // Fixed widths for columns 1–7; the three eligibility columns together come to about
            // 1.13.
            tbl.Columns[1].Width = 0.81f;
            tbl.Columns[2].Width = 0.5f;
            tbl.Columns[3].Width = 0.88f;
            tbl.Columns[4].Width = 0.81f;
            tbl.Columns[5].Width = 0.37666667f;
            tbl.Columns[6].Width = 0.37666667f;
            tbl.Columns[7].Width = 0.37666667f;

            tbl.Rows[0].Height = 0.3f;
            tbl.Rows[1].Height = 0.38f;
            tbl.Rows[2].Height = 0.23f;

            // Each of the 25 rows takes the next record or, once the records run out, blank cells.
            // currentRecord moves on for every row, including blank ones. A row is shaded light
            // gray when its exit-date text is not empty.
            for (int j = 0; j < linesA4; j++)
            {
                for( int i=0; i<tbl.Columns.Count; i++)
                {
                    string txt = " ";
                    string css = style;
                    if (currentRecord < records_.Count) {
                        txt = records_[currentRecord][i];
                        if( records_[currentRecord][4].Length>0)
                        {
                            css +=  ";cellBackColor:lightgray";
                        }
                    }
                    tbl.Add(i, j + 3, txt, css);
                    tbl.GetCell(i, j + 3).outerBorderWidth = 0.01f;
                }
                tbl.Rows[j + 3].Height = 0.23f;
                currentRecord++;
            }

            // The page total is records over 25 rounded up; 51 records give 2 full pages plus a
            // remainder, so 3.
            int pages = records_.Count / linesA4;
            if (records_.Count % linesA4 > 0) pages++;
            Table etc = tbl.AddObjectRow(0, tbl.Rows.Count,
                new object[] { "1", style5, "For-profit centers must maintain eligibility documentation from the Dept. of Medical Assistance for", style6 }, e.Graphics);
            etc.Columns[0].AdjustWidthByCell(0, e.Graphics);
            etc.Rows[0].Height = 0.18f;

            etc = tbl.AddObjectRow(0, tbl.Rows.Count,
                new object[] { "all adults which receive Title XIX funding.", style6, $"Page ___{CurrentPage}__of__{ pages }", style6 + ";align:right" }, e.Graphics);
            etc.Rows[0].Height = 0.18f;
            tbl.AddRowSpace(0.1f);
            // The "Revised" date printed is the day before dt_.
            etc = tbl.AddObjectRow(0, tbl.Rows.Count,
                new object[] { "Adult Roster (Nutrition Form 7)", style7 + ";fontColor:gray", "Revised " + DTime.ToMMddyyyy(dt_.AddDays(-1), "/"), style7 + ";align:right;fontColor:gray" }, e.Graphics);

            table.Print(e.Graphics, ref lastRect);

            // Since currentRecord moves on by 25 each page, pages continue until it reaches the
            // record count. With 51 records, the pages end at 25, 50 and 75.
            if (currentRecord < records_.Count)
            {
                e.HasMorePages = true;
            }
        }

    }
}
