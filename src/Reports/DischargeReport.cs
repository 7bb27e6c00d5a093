/*
 * Lists clients discharged within the interval filter's date range, in landscape, across as many
 * pages as needed. PreloadData runs one query joining clients to operation records of type 2 in
 * that range, sorted by last and first name. It brings the operation date and comment as dcdate
 * and reason alongside all client columns. PrintPage prints a title block and works out how many
 * rows fit below it. It then draws that slice of clients_ as a bordered grid, with currentClient
 * marking where the next page resumes.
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
    /// Печать отчёта о выписке клиентов за период
    /// </summary>
    public class DischargeReport : PrintReportWithFilter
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
        public DischargeReport() : base("Discharge Report")
        {
            Landscape = true;
        }
        public override bool PreloadData(IDbConnection conn)
        {
            clients_.Clear();
            from_ = IntervalFilter.From;
            to_ = IntervalFilter.To;
            // The date bounds are formatted into the SQL through SqlMacros.SqlValue, and "between"
            // includes both ends. One row is returned per matching operation, so a client with two
            // type-2 operations in the range appears twice.
            string q = string.Format("select o.comment as reason, o.date as dcdate,c.* "
                + "from clients c "
                + "inner join "+TELBELIA.Persistence.Facade.LocalCloud.BCS.DBTable("operations")+" o on o.client = c.id "
                + "where o.oper = 2 and o.date between {0} and {1}"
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
            // Title row puts a fixed organisation caption beside the company name in capitals,
            // with column 1 fitted to the name.
            Table tr=table.AddObjectRow(0, table.Rows.Count,
                new object[]{"Riverbend Health, Inc.",styleTitle,Company.Current.Name.ToUpper() ,styleTitle },e.Graphics);
            tr.Columns[1].AdjustWidthByCell(0, e.Graphics);
            table.Add(0, "Cease  Desist  Report", styleTitle);
            table.Add(0, " ", "");
            table.Add(0, " ", "");
            table.Print(e.Graphics, ref rect);
            y += rect.Height + rect.Location.Y;
            // Height left for the grid is 90% of the page height minus the printed title block.
            float trHi = PageBounds.Height * .9F - rect.Height;
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }
            float rowHgt = 0.24F; 
            // One row height is reserved for the column headings. For example, 6.0 available gives
            // (6.0-0.24)/0.24 = 24 data rows. The count is then capped at the clients still
            // unprinted.
            int recPP = (int)((trHi - rowHgt) / rowHgt);
            if (recPP > clients_.Count - currentClient) recPP = clients_.Count - currentClient;
            // Column 0 holds the row number, and the five fields sit in the middle of three-column
            // groups at columns 2, 5, 8, 11 and 14.
            tr = table.AddTable(0, 16, recPP);
            tr.Width = table.Width;
            tr.Add(0, 0, "", styleBold);
            tr.Add(2, 0, "Last Name", styleBold);
            tr.Add(5, 0, "First Name", styleBold);
            tr.Add(8, 0, "Medicaid", styleBold );
            tr.Add(11, 0, "D/C Date", styleBold);
            tr.Add(14, 0, "Reason", styleBold);
            tr.Rows[0].Height = rowHgt;
            for (int k = 0; k < tr.Columns.Count; k++)
            {
                // Only column 0, column 1 and the field columns (k % 3 == 2) are fitted to the
                // heading text.
                if ((k % 3 == 2) || (k == 1) || (k==0))
                    tr.Columns[k].AdjustWidthByCell(0, e.Graphics);
            }
            for (int k = 0; k < recPP; k++)
            {
                DBObject c = clients_[currentClient + k];
                // Row numbers continue across pages because they count from currentClient.
                tr.Add(0, k + 1, (currentClient + k + 1).ToString(),styleData+";align:center");
                tr.Add(2, k + 1, c.getString("lastname"), styleData + ";align:center");
                tr.Add(5, k + 1, c.getString("firstname"), styleData + ";align:center");
                tr.Add(8, k + 1, c.getString("medicaid"), styleData + ";align:center");
                // Discharge date is printed as MM/dd/yyyy with "/" separators.
                tr.Add(11, k + 1, DTime.ToMMddyyyy(c.getDate("dcdate"), "/"), styleData + ";align:center");
                tr.Add(14, k + 1, c.getString("reason"), styleData);
                tr.Rows[k + 1].Height = rowHgt;
                for(int n=0;n<tr.Columns.Count;n++)
                {
                    // Cells with no text are given a blank so that a cell object exists for its
                    // borders.
                    if (tr.GetCell(n, k + 1) == null)
                        tr.Add(n,k+1," ","");
                    tr.GetCell(n, k + 1).topBorderWidth =
                    tr.GetCell(n, k + 1).bottomBorderWidth = 0.01F;
                    // Left borders on column 0 and on columns 1, 4, 7, 10 and 13 box each
                    // three-column group as one field; column 15 closes the right edge.
                    if((n % 3 == 1) || (n==0))
                        tr.GetCell(n, k + 1).leftBorderWidth = 0.01F;
                    if (n == tr.Columns.Count - 1)
                        tr.GetCell(n, k + 1).rightBorderWidth = 0.01F;
                    if ((n % 3 == 2) || (n == 1) || (n == 0))
                        tr.Columns[n].AdjustWidthByCell(k+1, e.Graphics);
                }
            }
            table.Print(e.Graphics, ref rect);
            // Advance only if clients remain beyond this page's slice; otherwise printing ends.
            if (clients_.Count - currentClient > recPP)
            {
                currentClient += recPP;
                e.HasMorePages = true;
            }
        }
    }
}
