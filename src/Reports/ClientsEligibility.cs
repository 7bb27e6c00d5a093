/*
 * Holds four client reports. Three of them derive from PrintReportWithFilter: PreloadData fills a
 * client list, and PrintPage draws a title row plus as many numbered rows as fit, then uses
 * currentClient to continue on the next page. The eligibility report matches each client's
 * Medicaid value against eligibility records loaded from the billing database. The vital signs
 * report loads each client's latest measurement row and builds all its pages at once in Create.
 * Its nested Starter runs Preload and Create, then prints one prebuilt page per print call.
 */
using EVNENIA.Report.Tool2;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace Reports {
	/// <summary>
	/// Lists clients active on the filter date, with eligibility status, check date and provider
	/// looked up by Medicaid value.
	/// </summary>
	public class ClientsEligibility : EVNENIA.PrintReportWithFilter {
		private DateTime dt_;
        private Client.List_t clients_ = new Client.List_t();

		private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
		private string style = "fontFamily:Arial;fontSize:10";
		private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
		private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
		private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
		private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
		private Pen pen = new Pen(Brushes.Black, 0.01f);

		private int currentClient = 0;
		private float rowHeight = 0.2f;
		private float sepWidth = 0.3f;

        public ClientsEligibility() : base("Clients eligibility") { }
        /// <summary>
        /// Eligibility records keyed by a string that PrintPage compares with each client's
        /// Medicaid value.
        /// </summary>
        private Dictionary<string, CALSAVIA.Eligibility> eligibilities_ = new Dictionary<string, CALSAVIA.Eligibility>();
		public override bool PreloadData(System.Data.IDbConnection conn) {
            dt_ = DateFilter.GetDate;
            // LoadActiveClients clears clients_ before it fills it, so preloading again does not
            // repeat clients. Eligibility is loaded only when the client load succeeds.
            bool ok = Client.LoadActiveClients(dt_, clients_);
            eligibilities_.Clear();
            if (ok) {
                // The billing connection is opened only for this load and closed right after it.
                // The load's result becomes the method's return value.
                var bill = BillingDBUtils.OpenBillingConnection;
                ok = CALSAVIA.Eligibility.LoadList(bill, null, eligibilities_);
                BillingDBUtils.CloseBillingConnection(bill);
            }
            return ok;
        }
		
		public override void PrintPage(PrintPageEventArgs e) {
			float curY = PageBounds.Top;
		    
			EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(PageBounds.Left, curY + 0.1f);
            table.Width = PageBounds.Width;
            table.margin = 0f;

            RectangleF rect = new RectangleF();

            
            table.AddObjectRow(0, table.Rows.Count, new object[] {
                "Client's Eligibility", styleBold,
                " on ", styleBold, DTime.ToMMddyyyy(dt_, "/"), styleBold
            }, e.Graphics);
            table.Print(e.Graphics, ref rect);
            curY += rect.Height + rect.Location.Y;

            // Rows may use 90% of the page height minus the header height.
            float maxH = PageBounds.Height * 0.9f - rect.Height;            

            if (CurrentPage == 1) {
                currentClient = 0;
            }

            float rH = 0.2f;
            // Reserving one rH for the column header row, the rest is split into rows of rH. With
            // maxH of 6.2, this is 6.0 / 0.2, about 30 rows after truncation.
            int rows = (int)((maxH - rH) / rH);
            // Capping at the remaining clients keeps clients_[currentClient + i] in range on the
            // last page.
            if (rows > clients_.Count - currentClient) rows = clients_.Count - currentClient;

            EVNENIA.Report.Tool2.Table tbl = table.AddTable(0, 7, rows);
            tbl.Width = table.Width;
            tbl.Add(0, 0, "", styleBold);
            tbl.Add(1, 0, "Last Name", styleBold);
            tbl.Add(2, 0, "First Name", styleBold);
            tbl.Add(3, 0, "Medicaid", styleBold);
            tbl.Add(4, 0, "Eligible", styleBold);
            tbl.Add(5, 0, "Check Date", styleBold);
            tbl.Add(6, 0, "Provider Name", styleBold);
            tbl.Rows[0].Height = rH;
            for(int j = 0; j < tbl.Columns.Count; j++) {
                tbl.GetCell(j, 0).outerBorderWidth = 0.01f;
                tbl.Columns[j].AdjustWidthByCell(0, e.Graphics);
            }

            for (int i = 0; i < rows; i++) {
                Client c = clients_[currentClient + i];
                tbl.Add(0, i + 1, (currentClient + i + 1).ToString(), style + ";align:center");
                tbl.Add(1, i + 1, c.LastName, style + ";align:center");
                tbl.Add(2, i + 1, c.FirstMidName, style + ";align:center");
                tbl.Add(3, i + 1, c.Medicaid, style + ";align:center");
                // A client whose Medicaid value has no record gets null. This prints "unknown", a
                // blank date and a blank provider.
                CALSAVIA.Eligibility elg = eligibilities_.ContainsKey(c.Medicaid) ? eligibilities_[c.Medicaid] : null;
                // Only eligible rows use the plain centered style; "no" and "unknown" are printed
                // bold.
                tbl.Add(4, i + 1, elg == null ? " unknown " : (elg.IsEligible ? "yes" : "no"), elg != null && elg.IsEligible ? style + ";align:center" : styleBold);
                tbl.Add(5, i + 1, elg == null ? " " : DTime.ToMMddyyyy(elg.getDate("date"), "/"), style+ ";align:center");
                tbl.Add(6, i + 1, elg == null ? "" : elg.getString("provider_name"), style);
                tbl.Rows[i + 1].Height = rH;
                for(int j = 0; j < tbl.Columns.Count; j++) {
                    tbl.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    tbl.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
                }
            }

            table.Print(e.Graphics, ref rect);

            // If clients remain after this page, the index moves past the printed rows and another
            // page is requested.
            if(clients_.Count - currentClient > rows) {
                currentClient += rows;
                e.HasMorePages = true;
            }
            
		}
	}

	/// <summary>
	/// Lists every client active today with the client's "allergies" field; clients are listed
	/// whatever that field holds.
	/// </summary>
	public class AllergiesReport : EVNENIA.PrintReportWithFilter {
		
		/// <summary>
		/// Filled by PreloadData in the order AllClients returns clients.
		/// </summary>
		private List<Client> clients_ = new List<Client>();

		private string style = "fontFamily:Arial;fontSize:10";		
		private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
		private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
		private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
		private Pen pen = new Pen(Brushes.Black, 0.01f);

		/// <summary>
		/// Index of the first client on the next page; reset when page 1 is printed.
		/// </summary>
		private int currentClient = 0;
		private float rowHeight = 0.2f;
		private float sepWidth = 0.3f;

		public AllergiesReport() : base("Allergies") { }
		/// <summary>
		/// clients_ is cleared on each preload before it is filled. The filter date is ignored and
		/// today is used instead.
		/// </summary>
		public override bool PreloadData(System.Data.IDbConnection conn) {
			Client.List_t list = new Client.List_t();
			clients_.Clear();
            DateTime date = DateTime.Now.Date;
            foreach (var client in Client.AllClients()) {
                if (client.IsActive(date, date)) {
                    clients_.Add(client);
                }
            }
			return true;
		}
		
		public override void PrintPage(PrintPageEventArgs e) {
			float curY = PageBounds.Top;
		    
			EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(PageBounds.Left, curY + 0.1f);
            table.Width = PageBounds.Width;
            table.margin = 0f;

            RectangleF rect = new RectangleF();

			// The header date is the current date when printing, not the filter date.
			DateTime dt = DateTime.Now;

			table.AddObjectRow(0, table.Rows.Count, new object[] {
                "Clients with Allergies", styleBold,
				 DTime.ToMMddyyyy(dt, "/"), styleBold
            }, e.Graphics);
            table.Print(e.Graphics, ref rect);
            curY += rect.Height + rect.Location.Y;

            float maxH = PageBounds.Height * 0.9f - rect.Height;            

            if (CurrentPage == 1) {
                currentClient = 0;
            }

            float rH = 0.2f;
            // One rH is kept for the column header, and each data row takes rH.
            int rows = (int)((maxH - rH) / rH);
            if (rows > clients_.Count - currentClient) rows = clients_.Count - currentClient;

            EVNENIA.Report.Tool2.Table tbl = table.AddTable(0, 4, rows);
            tbl.Width = table.Width;
            tbl.Add(0, 0, "", styleBold);
            tbl.Add(1, 0, "Last Name", styleBold);
            tbl.Add(2, 0, "First Name", styleBold);
            tbl.Add(3, 0, "Allergies", styleBold);
            tbl.Rows[0].Height = rH;
            for(int j = 0; j < tbl.Columns.Count; j++) {
                tbl.GetCell(j, 0).outerBorderWidth = 0.01f;
                // The last column, Allergies, is left out of width adjustment; the other columns
                // are fitted to their cells.
                if(j < tbl.Columns.Count - 1) tbl.Columns[j].AdjustWidthByCell(0, e.Graphics);
            }
            for (int i = 0; i < rows; i++) {
                Client c = clients_[currentClient + i];
                tbl.Add(0, i + 1, (currentClient + i + 1).ToString(), style + ";align:center");
                tbl.Add(1, i + 1, c.LastName, style + ";align:center");
                tbl.Add(2, i + 1, c.FirstMidName, style + ";align:center");
				tbl.Add(3, i + 1, c.getString("allergies"), style + ";align:center");
                tbl.Rows[i + 1].Height = rH;
                for(int j = 0; j < tbl.Columns.Count; j++) {
                    tbl.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    if(j < tbl.Columns.Count - 1) tbl.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
                }
            }

            table.Print(e.Graphics, ref rect);

            // Another page is requested only while clients remain past this page's rows.
            if(clients_.Count - currentClient > rows) {
                currentClient += rows;
                e.HasMorePages = true;
            }
            
		}
	}

	/// <summary>
	/// Clients active today whose state for today has EVNENIALevel 2. A client with no state record is
	/// skipped.
	/// </summary>
	public class EVNENIALevel2Report : EVNENIA.PrintReportWithFilter {
		private List<Client> clients_ = new List<Client>();

		private string style = "fontFamily:Arial;fontSize:10";		
		private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
		private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
		private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
		private Pen pen = new Pen(Brushes.Black, 0.01f);

		private int currentClient = 0;
		private float rowHeight = 0.2f;
		private float sepWidth = 0.3f;

		public EVNENIALevel2Report() : base("EVNENIA Level - 2") { }
		/// <summary>
		/// clients_ is cleared first, so calling preload again does not repeat the clients.
		/// </summary>
		public override bool PreloadData(System.Data.IDbConnection conn) {
			Client.List_t list = new Client.List_t();
			clients_.Clear();
            DateTime date = DateTime.Now.Date;
            foreach (var client in Client.AllClients()) {
                if (client.IsActive(date, date)) {
                    // Clients with no state for today, or with a level other than 2, are left out.
                    var state = client.GetState(date);
                    if (state != null && state.EVNENIALevel == 2) {
                        clients_.Add(client);
                    }
                }
            }
			return true;
		}
		
		public override void PrintPage(PrintPageEventArgs e) {
			float curY = PageBounds.Top;
		    
			EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(PageBounds.Left, curY + 0.1f);
            table.Width = PageBounds.Width;
            table.margin = 0f;

            RectangleF rect = new RectangleF();
			
			DateTime dt = DateTime.Now;

            table.AddObjectRow(0, table.Rows.Count, new object[] {
                "Clients with EVNENIA:2", styleBold,
				DTime.ToMMddyyyy(dt, "/"), styleBold
            }, e.Graphics);
            table.Print(e.Graphics, ref rect);
            curY += rect.Height + rect.Location.Y;

            // Rows may use 90% of the page height minus the header height.
            float maxH = PageBounds.Height * 0.9f - rect.Height;            

            if (CurrentPage == 1) {
                currentClient = 0;
            }

            float rH = 0.2f;
            // One rH is kept for the column header row; each client row takes rH.
            int rows = (int)((maxH - rH) / rH);
            if (rows > clients_.Count - currentClient) rows = clients_.Count - currentClient;

            EVNENIA.Report.Tool2.Table tbl = table.AddTable(0, 3, rows);
            tbl.Width = table.Width;
            tbl.Add(0, 0, "", styleBold);
            tbl.Add(1, 0, "Last Name", styleBold);
            tbl.Add(2, 0, "First Name", styleBold);
            tbl.Rows[0].Height = rH;
            for(int j = 0; j < tbl.Columns.Count; j++) {
                tbl.GetCell(j, 0).outerBorderWidth = 0.01f;
                // Last name and the index column are fitted to their cells; First Name, the last
                // column, is not adjusted.
                if(j < tbl.Columns.Count - 1) tbl.Columns[j].AdjustWidthByCell(0, e.Graphics);
            }
            for (int i = 0; i < rows; i++) {
                Client c = clients_[currentClient + i];
                tbl.Add(0, i + 1, (currentClient + i + 1).ToString(), style + ";align:center");
                tbl.Add(1, i + 1, c.LastName, style + ";align:center");
                tbl.Add(2, i + 1, c.FirstMidName, style + ";align:center");
                tbl.Rows[i + 1].Height = rH;
                for(int j = 0; j < tbl.Columns.Count; j++) {
                    tbl.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    if(j < tbl.Columns.Count - 1) tbl.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
                }
            }

            table.Print(e.Graphics, ref rect);

            // The start index is advanced only when clients remain beyond this page.
            if(clients_.Count - currentClient > rows) {
                currentClient += rows;
                e.HasMorePages = true;
            }
            
		}
	}

	/// <summary>
	/// Builds all its pages up front in Create from the data loaded by Preload; Starter prints them
	/// one per print call.
	/// </summary>
	public class VitalSignsReport : Common.Report.Tool3.Document {
		
        public override string Name { get { return "Vital signs"; } }

		/// <summary>
		/// Column names read from each measurement row, in the same order as the header columns
		/// after Client and Date.
		/// </summary>
		private string[] fields = new string[] { "tt", "bp", "hr", "rr", "psox", "bw", "bg" };
		/// <summary>
		/// Each included client maps to that client's latest measurement row.
		/// </summary>
		private Dictionary<Client, CMN.DBRecord.Item> data_ = new Dictionary<Client, CMN.DBRecord.Item>();
		public bool Preload(System.Data.IDbConnection conn) {
            var items = new CMN.DBItem<CMN.DBRecord.Item>.List_t();
            // The inner query finds each client's latest date, and the join keeps the msrf rows on
            // that date. If a client has two rows on that date, both come back, and the later one
            // overwrites the earlier one in data.
            string query = "select m.client,m.date,m.tt,m.bp,m.hr,m.rr,m.psox,m.bw,m.bg from msrf m inner join (select client,max(date) as date from msrf group by client) l on l.client = m.client and l.date = m.date order by m.client";
            bool b = CMN.DBItem<CMN.DBRecord.Item>.LoadList(CMN.DB.Select(query, conn), items);
			if(b) {
                var data = new Dictionary<uint, CMN.DBRecord.Item>();
                foreach (CMN.DBRecord.Item item in items) {
                    string txt = "";
                    foreach (string field in fields)
                        txt += item.getString(field);
                    // A row whose seven fields are all blank is skipped. Only latest rows are
                    // loaded, so that client gets no entry at all, not an older row.
                    if (txt.Trim() == "") {
                        continue;
                    }
                    data[item.getUInt("client")] = item;
                }
                var list_ = new Client.List_t();
                
				DateTime date = DateTime.Now.Date;
                foreach (var c in Client.AllClients()) {
                    if (c.IsActive(date, date)) {
                        // Only clients active today that have a kept row are added to data_.
                        if (!data.ContainsKey(c.Id)) {
                            continue;
                        }
                        data_[c] = data[c.Id];
                    }
                }
			}
			// If the load fails, data_ stays empty and false is returned, so Starter skips Create.
			return b;
		}
		public override void Create() {
			// Each page holds up to 50 client rows. After the 50th, rows returns to 0, so the next
			// client starts a new page with its own header row.
			int maxRows = 50;
			Common.Report.Tool3.Page page = null;
			int rows = 0;
			foreach(Client c in data_.Keys) {
				CMN.DBRecord.Item item = data_[c];
				
				if(rows == 0) {
					page = AddPage();					
					page.Table.Append(new object[] { "Client", "Date", "TT", "BP", "HR", "RR", "PsOx", "BW", "BG" });
					// Only the Client and Date columns are autosized.
					page.Table.ColumnsAutosize(new int[] { 0, 1});
				}
				int i = 0;
				
				int row = page.Table.Rows.Count;
				// i walks the columns left to right: name, date, then one per field.
				page.Table.Add(i++, row, new object[] { c.FullName });
				page.Table.Add(i++, row, new object[] { DTime.ToMMddyyyy(item.getDate("date"), "/") });
				foreach(string field in fields) {
					page.Table.Add(i++, row, new object[] { item.getString(field) });
				}
				
				rows++;
				if(rows >= maxRows) {
					rows = 0;
				}
			}
			// Borders are applied once every page has been built.
			foreach(var p in Pages) p.Table.BorderAll();
		}

        /// <summary>
        /// Adapts VitalSignsReport to the PrintReportWithFilter print cycle.
        /// </summary>
        public class Starter : EVNENIA.PrintReportWithFilter {
            private VitalSignsReport rep = new VitalSignsReport();
            public Starter() : base("Vital Signs Report") { }
            public override bool PreloadData(System.Data.IDbConnection conn) {
                // A fresh report on each preload keeps pages from an earlier run from piling up.
                rep = new VitalSignsReport();
                bool ok = rep.Preload(conn);
                if (ok) {
                    rep.Create();
                }
                return ok;
            }

            public override void PrintPage(PrintPageEventArgs e) {
                // CurrentPage counts from 1. When it is past the built pages, nothing is drawn and
                // HasMorePages is left unset.
                if (CurrentPage - 1 < rep.Pages.Count) {
                    rep.Pages[CurrentPage - 1].Bounds = new RectangleF(PageBounds.Location, PageBounds.Size);
                    // A positive DefaultBounds X or Y overrides the page's location; otherwise the
                    // page starts at PageBounds.
                    if (rep.Pages[CurrentPage - 1].DefaultBounds.Y > 0) rep.Pages[CurrentPage - 1].Bounds.Y = rep.Pages[CurrentPage - 1].DefaultBounds.Y;
                    if (rep.Pages[CurrentPage - 1].DefaultBounds.X > 0) rep.Pages[CurrentPage - 1].Bounds.X = rep.Pages[CurrentPage - 1].DefaultBounds.X;
                    rep.Pages[CurrentPage - 1].PrintPage(e.Graphics).Print(e.Graphics);
                    // More pages are requested until the last built page has printed.
                    e.HasMorePages = CurrentPage < rep.Pages.Count;
                }
            }
		}
	}
}
