/*
 * Lists clients enrolled within the interval filter's date range, in landscape and paged.
 * PreloadData joins clients to operation records of type 1 in that range, sorted by name, keeping
 * the operation date under the alias dcdate. PrintPage prints a title and fits as many rows as the
 * remaining page height allows. It prints that slice of clients_ as a bordered grid and resumes
 * from currentClient on the next page.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using Binder;
using EVNENIA;
using EVNENIA.Report.Tool2;
namespace Reports
{
    /// <summary>
    /// Печать отчёта о зачислении клиентов за период
    /// </summary>
    public class EnrollReport : PrintReportWithFilter
    {
        DateTime from_, to_;
        Sql.BaseObject<DBObject>.List_t clients_ = new Sql.BaseObject<DBObject>.List_t();
        string styleTitle = "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center",
               styleBold = "fontFamily:Arial;fontSize:12;fontStyle:bold",
               styleData = "fontFamily:Arial;fontSize:12";
        Pen pen = new Pen(Brushes.Black, 0.01F);
        /// <summary>
        /// Index in clients_ of the first row on the current page; persists between PrintPage
        /// calls.
        /// </summary>
        int currentClient = 0;
        float rowHeight = 0.2F;
        float sepWidth = 0.3F;
        public EnrollReport() : base("Enroll Report")
        {
            Landscape = true;
        }
        public override bool PreloadData(IDbConnection conn)
        {
            clients_.Clear();
            from_ = IntervalFilter.From;
            to_ = IntervalFilter.To;
            // Same query shape as the discharge list but filtered on operation type 1; dcdate here
            // holds the enrollment operation's date. A client with several matching operations
            // gets one row per operation.
            string q = string.Format("select o.comment as reason, o.date as dcdate,c.* "
                + "from clients c "
                + "inner join "+TELBELIA.Persistence.Facade.LocalCloud.BCS.DBTable("operations")+" o on o.client = c.id "
                + "where o.oper = 1 and o.date between {0} and {1}"
                + " order by c.lastname,c.firstname"
                , SqlMacros.SqlValue(IntervalFilter.From), SqlMacros.SqlValue(IntervalFilter.To));
            // The method's result is LoadList's result.
            return Sql.BaseObject<DBObject>.LoadList(SqlMacros.QueryCommand(q, conn), clients_);
        }
        public override void PrintPage(PrintPageEventArgs e)
        {
            float y = PageBounds.Top;
            // Внутренняя таблица
            Table table = new Table();
            table.Location = new PointF(PageBounds.Left, y+0.1F);
            table.Width = PageBounds.Width;
            table.margin = 0;
            RectangleF rect = new RectangleF();
            // Title row holds the report name and the company name in capitals; column 1 is fitted
            // to the name.
            Table tr=table.AddObjectRow(0, table.Rows.Count,
                new object[]{"Enrollment Report ",styleTitle,Company.Current.Name.ToUpper() ,styleTitle },e.Graphics);
            tr.Columns[1].AdjustWidthByCell(0, e.Graphics);
            table.Add(0, " ", "");
            table.Print(e.Graphics, ref rect);
            y += rect.Height + rect.Location.Y;
            // Grid height budget is 90% of the page height less the title block.
            float trHi = PageBounds.Height * .9F - rect.Height;
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }
            float rowHgt = 0.24F; 
            // One row is kept for the headings. With 5.0 available, (5.0-0.24)/0.24 truncates to
            // 19 data rows, which are then capped at the clients left.
            int recPP = (int)((trHi - rowHgt) / rowHgt);
            if (recPP > clients_.Count - currentClient) recPP = clients_.Count - currentClient;
            // Column 0 holds the row number, and four fields are centred in three-column groups at
            // columns 2, 5, 8 and 11. Columns 12 to 15 carry only borders.
            tr = table.AddTable(0, 16, recPP);
            tr.Width = table.Width;
            tr.Add(0, 0,"", styleBold);
            tr.Add(2, 0, "Last Name", styleBold);
            tr.Add(5, 0, "First Name", styleBold);
            tr.Add(8, 0, "Medicaid", styleBold );
            tr.Add(11, 0, "Enroll Date", styleBold);
            tr.Rows[0].Height = rowHgt;
            for (int k = 0; k < tr.Columns.Count; k++)
            {
                // Only columns 0, 1 and each k % 3 == 2 column are fitted to the heading text.
                if ((k % 3 == 2) || (k == 1) || (k==0))
                    tr.Columns[k].AdjustWidthByCell(0, e.Graphics);
            }
            for (int k = 0; k < recPP; k++)
            {
                DBObject c = clients_[currentClient + k];
                // Numbering counts from currentClient so it continues across pages.
                tr.Add(0, k + 1, (currentClient + k + 1).ToString(),styleData+";align:center");
                tr.Add(2, k + 1, c.getString("lastname"), styleData + ";align:center");
                tr.Add(5, k + 1, c.getString("firstname"), styleData + ";align:center");
                tr.Add(8, k + 1, c.getString("medicaid"), styleData + ";align:center");
                // Enrollment date is printed as MM/dd/yyyy from the dcdate alias.
                tr.Add(11, k + 1, DTime.ToMMddyyyy(c.getDate("dcdate"), "/"), styleData + ";align:center");
                tr.Rows[k + 1].Height = rowHgt;
                for(int n=0;n<tr.Columns.Count;n++)
                {
                    // Blank text creates the missing cell so borders can be set on it.
                    if (tr.GetCell(n, k + 1) == null)
                        tr.Add(n,k+1," ","");
                    tr.GetCell(n, k + 1).topBorderWidth =
                    tr.GetCell(n, k + 1).bottomBorderWidth = 0.01F;
                    // Left borders at columns 0, 1, 4, 7, 10 and 13 plus a right border on column
                    // 15 frame each group as one box.
                    if((n % 3 == 1) || (n==0))
                        tr.GetCell(n, k + 1).leftBorderWidth = 0.01F;
                    if (n == tr.Columns.Count - 1)
                        tr.GetCell(n, k + 1).rightBorderWidth = 0.01F;
                    if ((n % 3 == 2) || (n == 1) || (n == 0))
                        tr.Columns[n].AdjustWidthByCell(k+1, e.Graphics);
                }
            }
            table.Print(e.Graphics, ref rect); 
            // More pages follow only while clients remain past this slice.
            if (clients_.Count - currentClient > recPP)
            {
                currentClient += recPP;
                e.HasMorePages = true;
            }
        }
    }
}
