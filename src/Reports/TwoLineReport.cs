/*
 * Builds a landscape, one-sided printed report from tabular trip data. The constructor turns each
 * data row into a six-cell record with multi-line name, time, pickup and drop-off cells. It orders
 * these records by appointment time of day and puts a header record first. Create then splits the
 * records into pages with a fixed count per page, each page being an equal-width table headed by
 * the service date from the first row.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.Common;

namespace Reports
{
    public class TwoLineReport : Common.Report.Tool3.Document
    {
        public override string Name
        {
            get
            {
                return "Two lines report";
            }
        }

        /// <summary>
        /// The service date is parsed from the "dos" column of the first data row only and printed
        /// above each page's table.
        /// </summary>
        DTime dt = null;

        /// <summary>
        /// Holds the header row first, then the data rows sorted by appointment time; each inner
        /// list is one table row.
        /// </summary>
        List<List<string>> rec = new List<List<string>>();

        public TwoLineReport(TabFileTable data)
        {
            List<string> range = new List<string>();
            range.Add("Name\nID");
            range.Add("PICKUP TIME\nAppointment Time");
            range.Add("Confirmation");
            range.Add("Pickup");
            range.Add("Drop off");
            range.Add("Miles");

            rec.Add(range);
            // Groups records by minutes since midnight of the appointment time; records with the
            // same time keep their input order.
            Dictionary<int, List<List<string>>> rec1 = new Dictionary<int,List<List<string>>>();

            for (int row = 0; row < data.RowCount; row++)
            {
                var p = new List<string>();
                if(dt == null) dt = DTime.fromMMddyyyy(data.Get(row, "dos"), "/");
                p.Add(data.Get(row, "custname") + "\n" + data.Get(row, "member no."));
                p.Add(data.Get(row, "putime") + "\n" + data.Get(row, "appointtime"));
                p.Add(data.Get(row, "jobno"));
                p.Add(data.Get(row, "pucode") + "\n" 
                    + data.Get(row, "puaddress1") + "\n" 
                    + data.Get(row, "pucity") + " " 
                    + data.Get(row, "pustate") + " " 
                    + data.Get(row, "puzip"));
                p.Add(data.Get(row, "docode") + "\n" 
                    + data.Get(row, "doaddress1") + "\n" 
                    + data.Get(row, "docity") + " " 
                    + data.Get(row, "dostate") + " " 
                    + data.Get(row, "dozip"));

                string apt = data.Get(row, "appointtime");
                // A seven-character time such as 9:30 AM gets a leading zero so the hour and
                // minute sit at fixed positions: 09:30 AM gives hour 9, minute 30.
                if(apt.Length == 7) apt = "0"+apt;
                int hr = Convert.ToInt32(apt.Substring(0,2));
                // Converts to 24-hour time: 02:15 PM gives key 14*60+15 = 855, and 12:05 AM gives
                // hour 0 and key 5.
                if(hr != 12 && apt.Contains("PM")) hr += 12;
                if(hr == 12 && apt.Contains("AM")) hr = 0;
                hr %= 24;
                int min = Convert.ToInt32(apt.Substring(3,2));
                int key = (hr*60 + min);
                if(!rec1.ContainsKey(key)) rec1[key] = new List<List<string>>();
                rec1[key].Add(p);

                // Miles is added after the record is stored, which still reaches rec1 because it
                // holds this same list object.
                p.Add(data.Get(row, "miles"));
            }

            var keys = rec1.Keys.ToList();
            keys.Sort();
            foreach(var k in keys)
            {
                rec.AddRange(rec1[k]);
            }


            Landscape = true;
            this.Duplex = System.Drawing.Printing.Duplex.Simplex;
        }

        public override void Create()
        {
            // Replaces the field's default of 10, so each page holds up to 12 records. The header
            // record counts toward the first page only.
            onPage = 12;
            this.Pages.Clear();

            for (int i = 0; i < rec.Count; i+= onPage)
            {
                var pg = AddPage();
                var table = pg.Table.AppendTable();
                table.DefaultColumnSizePolicy = Common.Report.Tool3.Table.Column.SizePolicy.EQUAL;
                table.Append(DTime.ToMMddyyyy(dt, "/"), 6);
                for(int j =i; j < i+onPage && j < rec.Count; j++)
                {
                    int row = table.Rows.Count;
                    for(int c=0; c<rec[j].Count; c++)
                    {
                        table.Add(c, row, rec[j][c]);
                    }
                }
                table.SetColumnWidth(Common.Report.Tool3.Table.Column.SizePolicy.ABSOLUTE, 2, 3);
                for (int row = 0; row < table.Rows.Count; row++)
                {
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        if (table.GetItem(col, row) != null)
                        {
                            // Gives every filled cell a thin outer border; positions where GetItem
                            // returns null are skipped.
                            table.GetItem(col, row).CellStyle.outerBorderWidth_ = 0.01f;
                        }
                    }
                }
            }
        }

        static Common.Report.Tool3.Style style = new Common.Report.Tool3.Style("fontSize:9");

        static Common.Report.Tool3.Style styleBold = style.Bold;

        int onPage = 10;


    }
}
