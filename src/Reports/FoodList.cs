/*
 * Builds a printable list of the clients who have a visit on one day, split into two buckets and
 * paged 45 rows at a time. The date constructor loads that day's visits, groups them by client and
 * fills two parallel dictionaries keyed by bucket. Create reads those dictionaries to lay out the
 * pages, so it only produces pages after the date constructor has run; the parameterless
 * constructor leaves both dictionaries empty. Each page shows the date heading, a numbered name
 * column, the visit's shift or cancel code, and four blank columns headed 1 to 4.
 */
using CMN;
using TELBELIA.DomainModel;
using Sql;
using System;
using System.Collections.Generic;

using Report = EVNENIA.Report.Report;


namespace Reports
{
    public class FoodList : Common.Report.Tool3.Document
    {
        public override string Name { get { return "Food list"; } }
        /// <summary>
        /// Date part only of the requested day; VisitsFilter compares each visit's Date with it for
        /// equality, so it must be set before that call.
        /// </summary>
        DateTime dt_;
        public FoodList()
        {
        }
        public FoodList(DateTime dt) : this()
        {
            dt_ = dt.Date;
            Visit.List_t vsts = new Visit.List_t();
            // Loads the visits for the single day dt, passing it as both start and end, into vsts.
            bool trr = Visit.LoadList(dt, dt, DBUtils.OpenConnection, null, vsts);
            Visit.ClientDict visits = new Visit.ClientDict();
            // Regroups the flat list by client id so VisitsFilter can look up each client's visits
            // directly.
            Visit.ConvertToClientDict(vsts, visits);
            // Walks every client; clients with no entry in the visit dictionary are skipped
            // inside.
            VisitsFilter(Client.AllClients(), visits);
        }
        /// <summary>
        /// Parallel to visits_: within a bucket, the client at index r belongs with the visit at
        /// index r, and Create relies on that pairing.
        /// </summary>
        Dictionary<uint, Client.List_t> clients_ = new Dictionary<uint, Client.List_t>();
        Dictionary<uint, Visit.List_t> visits_ = new Dictionary<uint, Visit.List_t>();
        /// <summary>
        /// Rebuilds both dictionaries from scratch. A client with several visits on dt_ is added
        /// once per visit, so the same name can appear on several rows.
        /// </summary>
        private void VisitsFilter(Client.List_t clients, Visit.ClientDict visits)
        {
            clients_.Clear();
            visits_.Clear();
            foreach (Client c in clients)
            {
                if (visits.ContainsKey(c.Id))
                {
                    foreach (Visit v in visits[c.Id].Values)
                    {
                        if (v == null) continue;
                        // Visits on other dates in the client's entry are ignored.
                        if(v.Date == dt_)
                        {
                            // Bucket key: clients with GroupId 5 go to bucket 1 and all others to
                            // bucket 0; each bucket gets its own run of pages.
                            uint filter = 0;
                            if (c.GroupId == 5)
                            {
                                filter = 1;
                            }
                            // Lists are created on first use, so a bucket exists only if it has at
                            // least one visit; client and visit are appended together to keep the
                            // indexes aligned.
                            if (!clients_.ContainsKey(filter)) clients_[filter] = new Client.List_t();
                            clients_[filter].Add(c);
                            if (!visits_.ContainsKey(filter)) visits_[filter] = new Visit.List_t();
                            visits_[filter].Add(v);
                        }
                    }
                }
            }
        }

        public override void Create()
        {
            Common.Report.Tool3.Style style = new Common.Report.Tool3.Style("fontFamily:Arial;fontSize:10");
            Common.Report.Tool3.Style styleBold = new Common.Report.Tool3.Style("fontFamily:Arial;fontSize:9;fontStyle:bold");
            Common.Report.Tool3.Style styleTitle = new Common.Report.Tool3.Style("fontFamily:Arial;fontSize:12;fontStyle:bold;align:center");

            foreach (UInt32 fc in clients_.Keys)
            {
                // Rows per page. With 100 clients in a bucket, pages start at 0, 45 and 90, giving
                // rows 1-45, 46-90 and 91-100.
                int chunk = 45;
                int pages = clients_[fc].Count / chunk; if (clients_[fc].Count % chunk > 0) pages++;
                for(int pn=0;pn<clients_[fc].Count;pn+=chunk)
                {
                    Common.Report.Tool3.Page p = base.AddPage();
                    
                    Common.Report.Tool3.Table t = p.Table.AppendTable();
                    t.Append(new object[] { "Menu Orders on " + DTime.ToMMddyyyy(dt_, "/"), styleBold});

                    Common.Report.Tool3.Table t2 = p.Table.AppendTable();
                    t2.Append(new object[] { "", styleBold, "Name", styleBold.Center, " ", styleBold, "1", styleBold.Resize(3).Center, "2", styleBold.Resize(3).Center, "3", styleBold.Resize(3).Center, "4", styleBold.Resize(3).Center });
                    t2.SetColumnWidth(Common.Report.Tool3.Table.Column.SizePolicy.fillerow, 0, 1, 2);
                    // Stops at the end of the chunk or the end of the bucket, whichever comes
                    // first; the row numbers r+1 keep counting across pages.
                    for(int r = pn;r<pn+chunk && r<clients_[fc].Count;r++)
                    {
                        Client c = clients_[fc][r];
                        Visit v = visits_[fc][r];
                        // For a cancelled visit, the shift value is looked up as a cancel reason;
                        // if one is found its code replaces the shift in the third column,
                        // otherwise the shift itself is shown.
                        CancelReason cr = v.Status == Visit.Statuses.Cancelled ? CancelReason.Find(v.Shift) : null;
                        string name = c.FullName;
                        t2.Append(new object[] { (r+1).ToString(),
                            style.Center, name, styleTitle.Center,
                            (cr == null ? v.Shift : cr.Code), style.Center, 
                            " ", style.Center, 
                            " ", style.Center, " ", style.Center,
                            " ", style.Center
                            });
                    }
                    // Runs after all rows are appended, so every cell of the page's table, header
                    // row included, gets the thin outer border.
                    for (int c = 0; c < t2.Columns.Count; c++)
                        for (int i = 0; i < t2.Rows.Count; i++)
                        {
                            t2.GetItem(c, i).CellStyle.outerBorderWidth_ = 0.01f;
                        }

                }
            }

        }

    }
}
