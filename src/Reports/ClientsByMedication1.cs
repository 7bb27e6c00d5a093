/*
 * Builds a "clients by medication" report as of the filter date. PreloadData takes each active
 * client's latest medication profile dated on or before that date and groups clients by a
 * normalized "name dose" string. It then shows those strings in a picker dialog and keeps one row
 * per client for the chosen strings. PrintPage pages through those rows, and currentClient carries
 * the position from one page to the next.
 */
using EVNENIA.Report.Tool2;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using Utils.Dialog;

namespace Reports {
	public class ClientsByMedication1 : EVNENIA.PrintReportWithFilter {
		/// <summary>
		/// Filter date read in PreloadData; it picks the profile and is printed in the header.
		/// </summary>
		private DateTime dt_;
		/// <summary>
		/// Medication keys the user chose, in dialog order; PrintPage joins them with ", " into the
		/// second header line.
		/// </summary>
		private List<string> texts_ = new List<string>();
		/// <summary>
		/// One entry per listed client: index 0 is the full name and index 1 is the medication key
		/// the client was first found under.
		/// </summary>
		private List<List<string>> clients_ = new List<List<string>>();
        /// <summary>
        /// Maps each normalized "name dose" string to the clients having it. It is cleared at the
        /// start of each preload.
        /// </summary>
        private Dictionary<string, Client.List_t> filtered = new Dictionary<string, Client.List_t>();

        private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        private string style      = "fontFamily:Arial;fontSize:10";
        private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        private string styleBold  = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        private string styleData  = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
        private Pen pen = new Pen(Brushes.Black, 0.01f);

        /// <summary>
        /// Index into clients_ of the first row on the next page; reset on page 1 and advanced
        /// after each full page.
        /// </summary>
        private int currentClient = 0;
        private float rowHeight = 0.2f;
        private float sepWidth = 0.3f;

        public ClientsByMedication1() : base("Clients by Medication") { }
		public override bool PreloadData(System.Data.IDbConnection conn) {
			clients_.Clear();
			texts_.Clear();
			filtered.Clear();
			dt_ = DateFilter.GetDate;
            Client.List_t clients = new Client.List_t();
            Client.LoadActiveClients(dt_, clients);
            foreach (Client client in clients) {
                // Sorting by date descending and then taking the first profile dated on or before
                // dt_ yields the latest profile that is not after the filter date.
                MedProfile profile = client.GetMedProfiles(false).OrderByDescending(x => x.Date).FirstOrDefault(x => x.Date <= dt_);
                if (profile == null) {
                    continue;
                }
                foreach (MedicationRecord rec in profile.SortedRecords) {
                    // Name and dose are trimmed, lowercased and joined with a space. A name with
                    // an empty dose gives "aspirin " and then "aspirin"; when both are empty the
                    // result is " ", which trims to "" and is skipped.
                    string txt = rec.Name.Trim().ToLower();
                    txt += " " + rec.Dose.Trim().ToLower();
                    txt = txt.Trim();
                    if (txt.Length == 0) {
                        continue;
                    }
                    if (!filtered.ContainsKey(txt)) {
                        filtered[txt] = new Client.List_t();
                    }
                    filtered[txt].Add(client);
                }
            }
            var keys = filtered.Keys.ToList();
            keys.Sort();
            var items = new AskItemList(keys.ToArray());
            // On cancel, PreloadData returns false and clients_ stays empty, because it was
            // cleared above.
            if (items.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                Client.List_t list = new Client.List_t();
                foreach (string txt in items.Values) {                    
                    texts_.Add(txt);
                    foreach (Client client in filtered[txt]) {
                        // A client matching several chosen keys is listed once, under the first
                        // chosen key that matched.
                        if (!list.Contains(client)) {
                            list.Add(client);
                            var data = new List<string>();
                            data.Add(client.FullName);
                            data.Add(txt);
                            clients_.Add(data);
                        }
                    }
                }
                return true;
            } else {
                return false;
            }
		}

		public override void PrintPage(PrintPageEventArgs e) {
			float curY = PageBounds.Top;
		    
			EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(PageBounds.Left, curY + 0.1f);
            table.Width = PageBounds.Width;
            table.margin = 0f;

            RectangleF rect = new RectangleF();
            
            table.AddObjectRow(0, table.Rows.Count, new object[] {
                "SEARCH CLIENTS BY MEDICATION ", styleTitle,
                " on " + DTime.ToMMddyyyy(dt_, "/"), styleBold
            }, e.Graphics);
            table.AddObjectRow(0, table.Rows.Count, new object[] { 
                string.Join(", ", texts_.ToArray()), styleBold
            }, e.Graphics);

            table.Print(e.Graphics, ref rect);
            curY = rect.Bottom;
            
            // Height left below the two header rows.
            float maxH = PageBounds.Height - curY;            

            if (CurrentPage == 1) {
                currentClient = 0;
            }

            float rH = 0.2f;
            // Each data row is 2 * rH high, and one rH is held back. With 4.2 units left, this is
            // (4.0 / 0.2) / 2, about 10 rows after truncation to int.
            int rows = (int)(((maxH - rH) / rH) / 2);
            // Capping at the clients not yet printed makes the last page shorter and keeps the
            // index in range.
            if (rows > clients_.Count - currentClient) rows = clients_.Count - currentClient;

            EVNENIA.Report.Tool2.Table tbl = table.AddTable(0, 2, rows);
            tbl.Width = table.Width;
            tbl.Add(0, 0, "", styleBold);
            tbl.Add(1, 0, "Client's Name", styleBold);
            tbl.Add(2, 0, "Medication", styleBold);
            tbl.Rows[0].Height = rH * 2;
            
            for(int j = 0; j < tbl.Columns.Count; j++) {
                tbl.GetCell(j, 0).outerBorderWidth = 0.01f;
                if(j != 3) tbl.Columns[j].AdjustWidthByCell(0, e.Graphics);
            }

            for (int i = 0; i < rows; i++) {
                var l = clients_[currentClient + i];
                tbl.Add(0, i + 1, (currentClient + i + 1).ToString(), style + ";align:center");
                string val = l[0];
                // Long names have each ", " turned into a line break so that they wrap inside the
                // double-height row.
                if (val.Length > 26) val = val.Replace(", ", "\n");
                tbl.Add(1, i + 1, val, styleTitle + ";align:center");
                tbl.Add(2, i + 1, l[1], styleTitle + ";align:center");
                tbl.Rows[i + 1].Height = rH * 2;
                for(int j = 0; j < tbl.Columns.Count; j++) {
                    tbl.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    if(j != 3) tbl.Columns[j].AdjustWidthByCell(i+1, e.Graphics);
                }
            }

            table.Print(e.Graphics, ref rect);

            // If clients remain after this page, the start index moves on and another page is
            // requested.
            if(clients_.Count - currentClient > rows) {
                currentClient += rows;
                e.HasMorePages = true;
            }
		}
	}
}
