/*
 * Lists clients active on the filter date whose ICD codes include any the user picks, showing a
 * running number, the name and the matching code names. PreloadData asks for the codes in a dialog
 * and builds clients_ once. PrintPage then pages through that list, using currentClient, reset on
 * page 1, to remember where the previous page stopped.
 */
using System;
using System.Linq;
using System.Drawing.Printing;
using System.Data;
using System.Drawing;
using System.Collections.Generic;

using EVNENIA.Report.Tool2;
using EVNENIA.Report;
using Utils;
using Sql;
using TELBELIA.DomainModel.Common;

namespace Reports
{
    public class ClientsByICD1 : EVNENIA.PrintReportWithFilter
    {
        private DateTime dt_;
        private List<string> texts_ = new List<string>();
        private  List<List<string>> clients_ = new List<List<string>>();
        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        System.Drawing.Pen pen = new System.Drawing.Pen(Brushes.Black, 0.01f);
        int currentClient = 0;
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;

        public ClientsByICD1()
            : base("Clients by ICD")
        {
        }

        /// <summary>
        /// Always returns true. If the dialog is not confirmed, no codes are chosen and clients_
        /// ends up empty.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            clients_.Clear();

            dt_ = DateFilter.GetDate;
            List<string> list = new List<string>();
            foreach (ICDCode c in ICDCode.Codes.Values.ToList())
            {
                list.Add(c.FullName);
            }
            list.Sort();

            List<string> codes = new List<string>();
            Utils.Dialog.AskItemList dlg = new Utils.Dialog.AskItemList(list.ToArray());
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                texts_ = new List<string>();
                foreach (string s in dlg.Values)
                {
                    // The code is the text before the first " - ", trimmed; e.g. "A1 - Name" gives
                    // "A1". The full text is kept in texts_ for the page heading.
                    codes.Add(s.Substring(0, s.IndexOf(" - ")).Trim());
                    texts_.Add(s);
                }
            }

            // clients1 only records clients already added, so a client with several matching codes
            // is listed once.
            BaseObject<Client>.List_t clients1 = new BaseObject<Client>.List_t();
            BaseObject<Client>.List_t clients = new BaseObject<Client>.List_t();
            Client.LoadActiveClients(dt_, clients);

            foreach (Client client in clients)
            {
                List<string> c1 = new List<string>();
                c1.Add(client.FullName);

                List<string> l1 = new List<string>();
                ClientState state = client.GetState(dt_);
                foreach (ClientICD ci in state.Codes)
                {
                    if (codes.Contains(ci.Code))
                    {
                        if (!clients1.Contains(client))
                        {
                            clients1.Add(client);
                            // The stored entry is the same c1 list, so the joined code names
                            // appended after the loop appear in it too. Clients with no matching
                            // code are never stored.
                            clients_.Add(c1);
                        }
                        l1.Add(ci.FullName);
                    }
                }

                c1.Add(string.Join("; ", l1.ToArray()));
            }

            return true;
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            float y0 = PageBounds.Top;

            Table main = new Table();
            main.Location = new PointF(PageBounds.Left, y0 + 0.1f);
            main.Width = PageBounds.Width;
            main.margin = 0;
            RectangleF bounds = new RectangleF();


            main.AddObjectRow(0, main.Rows.Count, new object[]{
                "ICD9 REPORT ", styleTitle,
                "" + " on " + DTime.ToMMddyyyy(dt_, "/"), styleBold}, e.Graphics);


            foreach (string s in texts_)
            {
                main.AddObjectRow(0, main.Rows.Count, new object[] { s, styleBold }, e.Graphics);
            }

            // The title block is printed first so that bounds.Bottom gives the height left for
            // data rows.
            main.Print(e.Graphics, ref bounds);

            y0 = bounds.Bottom;
            float h = PageBounds.Height - y0;
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }
            float hh = 0.2f;

            // Each data row is 2 * hh high, and one hh is held back. E.g. 8.0 left gives (8.0 -
            // 0.2) / 0.2 / 2 = 19.5, truncated to 19 rows, then capped at the number of clients
            // still to print.
            int maxRows = (int)((h - hh) / hh / 2f);
            if (maxRows > (clients_.Count - currentClient)) maxRows = clients_.Count - currentClient;

            EVNENIA.Report.Tool2.Table Data = main.AddTable(0, 2, maxRows);
            Data.Width = main.Width;
            Data.Add(0, 0, "", styleBold);
            Data.Add(1, 0, "Client's Name", styleBold);
            Data.Add(2, 0, "Codes", styleBold);
            Data.Rows[0].Height = 2.0f * hh;
            for (int i = 0; i < Data.Columns.Count; i++)
            {
                Data.GetCell(i, 0).outerBorderWidth = 0.01f;
                if (i != 3)
                    Data.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }

            for (int i = 0; i < maxRows; i++)
            {
                List<string> l = clients_[currentClient + i];

                // Numbering runs on across pages; e.g. the first row of a page starting at
                // currentClient 19 shows 20.
                Data.Add(0, i + 1, (currentClient + i + 1).ToString(), style + ";align:center");

                string n = l[0];
                // Names longer than 26 characters are split onto a new line at each ", ".
                if (n.Length > 26)
                {
                    n = n.Replace(", ", "\n");
                }
                Data.Add(1, i + 1, n, styleTitle + ";align:center");

                Data.Add(2, i + 1, l[1], styleBold + ";align:center");
                Data.Rows[i + 1].Height = hh * 2.0f;
                for (int j = 0; j < Data.Columns.Count; j++)
                {
                    Data.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    if (j != 3)
                        Data.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);

                }
            }

            main.Print(e.Graphics, ref bounds);

            // Another page is needed only when more clients remain than this page showed;
            // currentClient then moves past the rows just printed.
            if ((clients_.Count - currentClient) > maxRows)
            {
                currentClient += maxRows;
                e.HasMorePages = true;
            }
 
        }
    }
}
