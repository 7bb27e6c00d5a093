/*
 * Prints a paged, numbered list of the clients who have the doctor chosen in the doctor filter and
 * are active on the filter date. PreloadData fills clients_ once per run. PrintPage is then called
 * once per page and uses currentClient to carry the index of the next client from one call to the
 * next. Page 1 resets that index, so a run restarts the list when printing starts again.
 */
using System;
using System.Data;
using System.Drawing;
using Common;
using Sql;
using Common.Template;
using DataModel;
using Persistence;
using Sql;

namespace Reports
{
    public class ClientsByDoctor : EVNENIA.PrintReportWithFilter
    {
        DateTime dt_;
        /// <summary>
        /// Clients of the selected doctor who are active on dt_. PreloadData fills it and PrintPage
        /// reads it by index.
        /// </summary>
        BaseObject<Client>.List_t clients_ = new BaseObject<Client>.List_t();

        uint doctor_ = 0;
        string doctorText = "";
        BaseObject<DataModel.DictItem>.List_t doctors = new BaseObject<DataModel.DictItem>.List_t();

        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black, 0.01f);
        /// <summary>
        /// Index into clients_ of the first client on the page being printed.
        /// </summary>
        int currentClient = 0;
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;

        public ClientsByDoctor()
            : base("Clients by doctor")
        {
        }

        public override bool PreloadData(IDbConnection conn)
        {
            // Cleared first, so a failed load leaves no clients from an earlier run.
            clients_.Clear();

            dt_ = DateFilter.GetDate;

            var d = DoctorFilter.Selected;
            // With no doctor selected, the query uses doctor 0 and the heading shows an empty
            // name.
            doctor_ = d == null ? 0 : d.Id;
            doctorText = d == null ? "" : d.Name;

            string outsql = "";
            string s = "select * from clients where doctor=" + doctor_.ToString();

            BaseObject<Client>.List_t cl = new BaseObject<Client>.List_t();
            bool ret = BaseObject<Client>.LoadList(SqlMacros.QueryCommand(s, conn), cl);
            // The && skips loading operations when the list fails to load. Either failure makes
            // the method return false with clients_ empty.
            ret = ret && Client.LoadOperations(conn, null, cl.ToArray(), out outsql, false);
            if (ret)
            {
                Client.FilterActive(cl, clients_, dt_);
            }
            return ret;
        }

        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            float y = PageBounds.Top;

            EVNENIA.Report.Tool2.Table t = new EVNENIA.Report.Tool2.Table();
            t.Location = new PointF(PageBounds.Left, y + 0.1f);
            t.Width = PageBounds.Width;
            t.margin = 0;
            RectangleF re = new RectangleF();

            // The heading row shows the doctor, the date and the page number, and its printed
            // bottom sets where the client table starts.
            t.AddObjectRow(0, t.Rows.Count, new object[] {
                "Clients for PCP: " + doctorText + " on " + DTime.ToMMddyyyy(dt_, "/"), styleBold,
                "page " + CurrentPage.ToString(), style}, e.Graphics);
            t.Print(e.Graphics, ref re);
            y = re.Bottom;

            float height = PageBounds.Height - y;
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }

            float rowHeight = 0.2f;
            // Each client row is two rowHeights tall, and one rowHeight is held back. For example,
            // 4.2 units left gives (4.2 - 0.2) / 0.2 / 2, about 10 clients, before the count is
            // capped at the clients not yet printed.
            int maxOnPage = (int)((height - rowHeight) / rowHeight / 2);
            if (maxOnPage > clients_.Count - currentClient) maxOnPage = clients_.Count - currentClient;

            EVNENIA.Report.Tool2.Table t1 = t.AddTable(0, 2, maxOnPage);
            t1.Width = t.Width;

            t1.Add(0, 0, "", styleBold);
            t1.Add(1, 0, "Client's Name", styleBold);
            t1.Rows[0].Height = 2 * rowHeight;
            // Every cell gets a thin border, and every column except the name column is sized from
            // its header cell.
            for (int i = 0; i < t1.Columns.Count; ++i)
            {
                t1.GetCell(i, 0).outerBorderWidth = 0.01f;
                if (i == 1) continue;
                t1.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }

            for (int i = 0; i < maxOnPage; ++i)
            {
                Client c = clients_[currentClient + i];
                t1.Add(0, i + 1, (currentClient + i + 1).ToString(), style + ";align:center");
                string name = c.FullName;
                // Long names are broken at each ", " onto separate lines inside the double-height
                // row.
                if (name.Length > 26) name = name.Replace(", ", "\n");
                t1.Add(1, i + 1, name, styleTitle + ";align:center");
                string ph = (c.getString("Phone1") + ", " + c.getString("Phone2")).Trim(new char[] { ',', ' ', '-', '(', ')' });
                t1.Rows[i + 1].Height = rowHeight * 2;
                for (int j = 0; j < t1.Columns.Count; ++j)
                {
                    t1.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    if (j == 1) continue;
                    t1.Columns[j].AdjustWidthByCell(i+1, e.Graphics);
                }
            }

            t.Print(e.Graphics, ref re);

            // If clients remain, the index moves past this page's rows and another page is
            // requested; otherwise the job ends on this page.
            if (clients_.Count - currentClient > maxOnPage)
            {
                currentClient += maxOnPage;
                e.HasMorePages = true;
            }
        }
    }
}
