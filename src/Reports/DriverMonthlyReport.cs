/*
 * Prints a landscape month table of client visits counted per driver and per day. PreloadData
 * reads the month from MonthFilter and queries visit counts grouped by date and driver. It folds
 * those rows into one DriverData per driver, keeping a running sum, and appends a "Total" row.
 * PrintPage then pages through that list, starting again from the first driver on page 1. Each
 * page prints a title and a grid with the driver name, days 1–31, a spacer and the total, holding
 * as many rows as fit. It advances currentDriver and sets HasMorePages while drivers remain, so
 * PreloadData must run before printing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;

using EVNENIA;
using EVNENIA.Report.Tool2;

namespace Reports
{
	/// <summary>
	/// Summary description for DriverMonthlyReport.
	/// </summary>
	public class DriverMonthlyReport : PrintReportWithFilter
	{
		class DriverData
		{
			public uint id;
			public string name;
			/// <summary>
			/// Keys 1–31 are days of the month; key 0 holds the sum over all days.
			/// </summary>
			public Dictionary<int, int> count = new Dictionary<int,int>();
		}
		DateTime dt_;
		// Несколько полезных повторяющихся стилей
		private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
		private string style = "fontFamily:Arial;fontSize:10";
		private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
		private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
		private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
		private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

		private Pen pen = new Pen(Brushes.Black, 0.01f); // очень тонкая ручка (линия, 0.01 дюйма)
		private int currentDriver = 0;
		List<DriverData> drivers = new List<DriverData>();
		float rowHeight = 0.2f;
		float sepWidth = 0.2f;

		public DriverMonthlyReport() : base("Driver's Monthly Report") { Landscape = true; }

		public override bool PreloadData(IDbConnection conn)
		{
			drivers.Clear();
			dt_ = MonthFilter.GetDate;
			// Last day of the month: if dt_ is March 1, this gives April 1 minus one day, March
			// 31.
			DateTime dtTo = dt_.AddMonths(1).AddDays(-1);
			// Grouping by cv.date and d.id yields one row per driver per date value, and day()
			// turns that date into the 1–31 key used below.
			string cmdText = "select d.id, d.name, count(*) as count ,day(cv.date) as day " +
				" from client_visits cv inner join drivers d on d.id = cv.driver where " +
				"cv.date between " + SqlMacros.SqlValue(new DTime(dt_)) + " and " + 
				SqlMacros.SqlValue(new DTime(dtTo)) + 
				" group by cv.date,d.id";
			Sql.BaseObject<DBObject>.List_t ll = new Sql.BaseObject<DBObject>.List_t();
			bool rc = Sql.BaseObject<DBObject>.LoadList(SqlMacros.QueryCommand(cmdText, conn), ll);
			if (rc)
			{
				Dictionary<uint, DriverData> d2d = new Dictionary<uint,DriverData>();
				// Id 0 marks the total row, which PrintPage renders in bold.
				DriverData total = new DriverData();
				total.id = 0;
				total.name = "Total";				
				total.count[0] = 0;
				foreach (DBObject l in ll)
				{
					uint id = l.getUInt("id");
					if (!d2d.ContainsKey(id)) d2d[id] = new DriverData();
					DriverData d = d2d[id];
					d.id = id;
					d.name = l.getString("name");
					int day = l.getInt("day");
					// The day's count is assigned from the row, while key 0 and the total
					// accumulate it.
					d.count[day] = l.getInt("count");
					if (!d.count.ContainsKey(0)) d.count[0] = 0;
					d.count[0] += d.count[day];

					if (!total.count.ContainsKey(day)) total.count[day] = 0;
					total.count[day] += d.count[day];
					total.count[0] += d.count[day];
				}
				// The total is appended after all drivers so it prints last, on the final page.
				foreach (uint id in d2d.Keys) drivers.Add(d2d[id]);
				drivers.Add(total);
			}
			// On a failed load, drivers stays empty and the failure is passed to the caller.
			return rc;
		}
		
		public override void PrintPage(PrintPageEventArgs e)
		{
			float y = PageBounds.Top;

			// Расположим заголовок по центру
			Table t = new Table();
			t.Location = new PointF(PageBounds.Left, y + 0.1f);
			t.Width = PageBounds.Width;
			t.margin = 0;
			RectangleF bounds = new RectangleF();
			t.AddObjectRow(0, t.Rows.Count, new object[] { "Driver's Monthly Report        " +
				DTime.Months[dt_.Month - 1] + "   " + dt_.Year.ToString(), 
				styleBold}, e.Graphics);
			t.Print(e.Graphics, ref bounds);
			y += bounds.Height + bounds.Location.Y;
			// Rows may use 90% of the page height minus the title's height.
			float maxY = PageBounds.Height * 0.90f - bounds.Height;

			if (CurrentPage == 1)
			{
				currentDriver = 0;
			}

			// Выходная таблица
			int num_in_page = (int)((maxY - 2 * rowHeight) / (rowHeight));
			if (num_in_page > drivers.Count - currentDriver) num_in_page = drivers.Count - currentDriver;

			// 31 дня + driver's name + total
			Table tinfo = t.AddTable(0, 34, num_in_page);
			tinfo.Width = t.Width;
			tinfo.Add(0, 0, "Driver's Name", styleBold);
			for (int i=1; i <= 31;i++)
			{
				tinfo.Add(i, 0, i.ToString(), styleBold + ";align:center");
			}
			tinfo.Add(32, 0, "", styleBold);
			tinfo.Add(33, 0, "Total", styleBold);
			tinfo.Rows[0].Height = rowHeight;
			for (int i = 0; i < num_in_page; i++)
			{
				DriverData doc = drivers[currentDriver + i];
				string style1 = (doc.id == 0 ? styleBold : style) + ";align:center";
				tinfo.Add(0, i + 1, doc.name, style1);
				for (int j = 1; j <= 31; j++)
				{					
					string str = "";
					// Days with no entry or zero visits stay blank.
					if (doc.count.ContainsKey(j) && doc.count[j] > 0)
					{
						str = doc.count[j].ToString();
					}
					tinfo.Add(j, i + 1, str, style1);
				}
				tinfo.Add(32, i + 1, "", style);
				// Key 0 exists for every row: drivers get it with their first record, and the
				// total gets it at creation.
				tinfo.Add(33, i + 1, doc.count[0].ToString(), style1);
			}
			tinfo.Columns[32].Width = sepWidth;

			for (int i = 0; i < tinfo.Rows.Count; i++)
			{
				// The name and total columns grow to fit the widest text in any row.
				tinfo.Columns[0].AdjustWidthByCell(i, e.Graphics);
				tinfo.Columns[33].AdjustWidthByCell(i, e.Graphics);
				tinfo.Rows[i].Height = rowHeight;
				for (int j = 0; j < tinfo.Columns.Count; j++)
				{
					// The spacer column gets no border, so it shows as a gap before the total.
					if (j != 32)
					{
						tinfo.GetCell(j, i).outerBorderWidth = 0.01f;
					}
				}
			}
			t.Print(e.Graphics, ref bounds);
			// Another page is requested only while undrawn drivers remain.
			if (drivers.Count - currentDriver > num_in_page)
			{
				currentDriver += num_in_page;
				e.HasMorePages = true;
			}			
		}
	}
}
