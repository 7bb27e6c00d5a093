/*
 * Builds a Monday-to-Friday list of clients whose day plan is "1" (printed as Pool) or "2"
 * (printed as Center), grouped by address, with a blank Signature column. PreloadData loads all
 * clients with their operations, keeps those active on the week's Monday, orders them, and
 * flattens the week into records_. In records_, a one-item record holds a day's title, six-item
 * records are client rows, and a record of six blanks closes each address group. PrintPage walks
 * records_ with currentClient and prints the latest day title above a table that fills the page.
 * It stops at the next title, so each day starts on a new page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;
using System.Drawing;
using TELBELIA;
using Sql;
using System.Data;

namespace Reports
{
    public class ClientsForDriversOnWeek : EVNENIA.PrintReportWithFilter
    {
        /// <summary>
        /// Monday of the report week, derived from the date filter in PreloadData.
        /// </summary>
        DateTime dt_ = new DateTime();
        List<Client> clients_ = new List<Client>();
        List<List<String>> records_ = new List<List<String>>();
        String[] dw = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
        String title = "";

        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:12";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        Pen pen = new Pen(Brushes.Black, 0.01f);
        /// <summary>
        /// Cursor into records_, covering titles as well as rows; it carries over between pages.
        /// </summary>
        int currentClient = 0;
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;

        public ClientsForDriversOnWeek()
            : base("Clients by addresses for Week")
        {
            Landscape = true;
        }

        public override bool PreloadData(IDbConnection conn)
        {
            clients_.Clear();
            dt_ = DateFilter.GetDate;
            // Moves the filter date forward to the next Monday, or keeps it if it already is one.
            // DayOfWeek counts Sunday as 0, so (8 - d) % 7 adds 1 for Sunday, 0 for Monday, 6 for
            // Tuesday and 2 for Saturday.
            dt_ = dt_.AddDays((8 - (int)dt_.DayOfWeek) % 7);
            records_.Clear();
            string count = "";
            Client.List_t list = new Client.List_t();         

            string where = "select * from clients order by address,room,city,zip";
            BaseObject<Client>.LoadList(SqlMacros.QueryCommand(where, conn, null), list);
            // Operations are loaded for the whole list before it is filtered to the clients active
            // on the week's Monday.
            Client.LoadOperations(conn, null, list.ToArray(), out count, false);
            
            Client.FilterActive(list, clients_, dt_);
            
            Dictionary<string, Client.List_t> clients = new Dictionary<string, Client.List_t>();
            foreach (Client cdesc in clients_)
            {
                // The group key joins the second and third space-separated words of the address
                // with no space, e.g. "A B C" gives "BC"; an address of one or two words is used
                // whole.
                string[] adrs = (cdesc.getString("r_address")).Split(' ');           
                string key = (adrs.Length > 2) ? adrs[1] + adrs[2] : cdesc.getString("r_address");
                if(!clients.ContainsKey(key))
                clients[key] = new Sql.BaseObject<Client>.List_t();
                clients[key].Add(cdesc);
            }
            // clients_ is rebuilt from the groups. Groups with more than five clients come first,
            // then the others; each pass goes in sorted key order, and within a group clients keep
            // their earlier order.
            clients_.Clear();
            List<string> keys;
            keys = clients.Keys.ToList();
            keys.Sort();
            foreach (string key in keys)
            {
              if(clients[key].Count > 5)
              foreach (Client cdesc in clients[key])
                  clients_.Add(cdesc);
            }
            foreach (string key in keys)
            {
                if (clients[key].Count <= 5)
                    foreach (Client cdesc in clients[key])
                        clients_.Add(cdesc);
            }


            // Plan codes that put a client on a day's list; any other plan, including null, skips
            // the client for that day.
            List<String> planned = new List<String>(new string[]{"1","2"});
            // One pass per weekday from Monday (i = 1) to Friday (i = 5); dw[i - 1] names the day
            // and dti is its date.
            for (int i = 1; i <= 5; i++)
            {
                int n = 0;
                DateTime dti = dt_.AddDays(i - 1);
                // Day title record: a single-item list, which PrintPage recognises by its count of
                // one.
                records_.Add(new List<string>(new string[]{"Clients by addresses on " + dw[i - 1] + " (from " + DTime.ToMMddyyyy(dti, "/") + ")"}));
                Dictionary<string, Dictionary<string, List<Client>>> clients_by_address = new Dictionary<string, Dictionary<string, List<Client>>>();
                foreach (Client cdesc in clients_)
                {
                    // The state is taken for the start of the week, while the plan is checked for
                    // each day; a client with no schedule has no plan.
                    ClientState state = cdesc.GetState(dt_);
                    string plan = state.Schedule == null ? null : state.Schedule.Planned(dti);
                    if (!planned.Contains(plan))
                        continue;
                    // Trim removes periods at both ends, so addresses that differ only by such a
                    // period share a group.
                    string address = (cdesc.getString("r_address")).Trim('.');
                    if (!clients_by_address.ContainsKey(address))
                        clients_by_address[address] = new Dictionary<string, List<Client>>();
                    if (!clients_by_address[address].ContainsKey(plan))
                        clients_by_address[address][plan] = new List<Client>();
                    clients_by_address[address][plan].Add(cdesc);
                }
                foreach (string address in clients_by_address.Keys)
                {
                    foreach (string plan in clients_by_address[address].Keys)
                    {
                        foreach (Client cdesc in clients_by_address[address][plan])
                        {
                            // Each client row has six cells to match the six table columns; the
                            // first, under Signature, is left blank.
                            List<String> rec = new List<string>();
                            rec.Add(" ");
                            rec.Add(cdesc.FullName);
                            string phones = cdesc.getString("Phone1") + ", " + cdesc.getString("Phone2");
                            // Trimming spaces and commas at both ends drops the separator when one
                            // phone is empty, e.g. an empty Phone2 leaves only Phone1.
                            phones = phones.Trim(new char[] { ' ', ',' });
                            rec.Add(phones);
                            rec.Add(cdesc.getString("r_address"));
                            // Exactly one of the Pool and Center cells is filled, since plan can
                            // only be "1" or "2" at this point.
                            rec.Add(plan == "1" ? "Pool" : " ");
                            rec.Add(plan == "2" ? "Center" : " ");
                            records_.Add(rec);
                        }
                    }
                    // Six blanks close each address group; the record has more than one item, so
                    // PrintPage prints it as an empty row instead of stopping.
                    List<String> rec_ = new List<string>();
                    for (int j = 0; j < 6; j++)
                        rec_.Add(" ");
                    records_.Add(rec_);
                }
            }
            
            return true;
        }

       
        public override void PrintPage(PrintPageEventArgs e)
        {
            float y = PageBounds.Top;
            
            if(CurrentPage == 1)
            {
                currentClient = 0;
            }
            // A one-item record at the cursor is a day title. It becomes the title for this page
            // and for later pages until the next title, and it is consumed.
            if (records_[currentClient].Count == 1)
            {
                title = records_[currentClient][0];
                currentClient++;
            }
            PrintPlainHeader(e, ref y, Company.Current.Info,null);
            EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(PageBounds.Left, y + 0.1f);
            table.Width = PageBounds.Width;
            table.margin = 0;
            RectangleF rect = new RectangleF();
            table.AddObjectRow(0, table.Rows.Count, new object[] { title, styleBold}, e.Graphics);
            table.Print(e.Graphics, ref rect);

            y = rect.Bottom;
            float hh = PageBounds.Height - y;
            float rh = 0.2f;
            // Rows that fit below the title, keeping one row for the header, e.g. 7.5 units left
            // gives (7.5 - 0.2) / 0.2 = 36 data rows; the count is then capped by the records
            // left.
            int rc = (int)((hh - rh) / rh);
            if (rc > records_.Count - currentClient) rc = records_.Count - currentClient;
            // Six columns; row 0 holds the header and data go in rows 1 to rc.
            EVNENIA.Report.Tool2.Table t = table.AddTable(0, 6, rc);
            t.Width = table.Width;

            t.Add(0, 0, "Signature", styleBold);
            t.Add(1, 0, "Client's Name", styleBold);
            t.Add(2, 0, "Phone", styleBold);
            t.Add(3, 0, "Address", styleBold);
            t.Add(4, 0, "Pool", styleBold);
            t.Add(5, 0, "Center", styleBold);
            t.Rows[0].Height = rh;
            // Every column except Address (index 3) widens to fit its header here, and to fit each
            // data cell below.
            for (int i = 0; i < t.Columns.Count; i++)
            {
                t.GetCell(i, 0).outerBorderWidth = 0.01f;
                if(i != 3)
                t.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }
            for (int i = 0; i < rc; i++)
            {
                List<string> rec = records_[currentClient];
                // A title record ends the page and is left for the next page, so the next day
                // starts on a fresh page.
                if (rec.Count > 1)
                {
                    for (int j = 0; j < rec.Count; j++)
                    {
                        t.Add(j, i + 1, rec[j], style);
                        t.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                        if (j != 3)
                            t.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
                    }


                    t.Rows[i + 1].Height = rh;
                    currentClient++;
                }
                else
                {
                    break;
                }
            }
            
            table.Print(e.Graphics, ref rect);
            // Another page is asked for while any record, title or row, remains.
            if (records_.Count - currentClient > 0)
            {
                e.HasMorePages = true;
            }
        }
    }
}
