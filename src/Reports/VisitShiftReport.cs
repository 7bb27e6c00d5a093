/*
 * Builds a landscape monthly table that counts visited visits per shift and client level, with one
 * column per day and a total column. The constructor filters the visits and tags each one with its
 * client's level on the visit date, storing the pairs in list_. Create later lays out a single
 * page from that list and the stored year and month.
 */
using Common.Report.Tool3;
using TELBELIA.DomainModel.Common;
using RegDocument.Subjects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Reports
{
	public class VisitShiftReport : Common.Report.Tool3.Document
	{
		public override string Name
		{
			get
			{
				{
					return "Visit Shift statistic";
				}
			}
		}

		int month_ = 0;
		int year_ = 0;

		/// <summary>
		/// Each entry pairs one counted visit with its client's level on that visit's date.
		/// </summary>
		List<KeyValuePair<Visit, uint>> list_ = new List<KeyValuePair<Visit, uint>>();
		/// <summary>
		/// The constructor keeps only visits whose Shift matches one of these strings.
		/// </summary>
		private string[] shifts = new string[] { "1", "2", "3", "4" };
		Common.Report.Tool3.Style style = new Style("fontFamily:Arial;fontSize:10");
		private Pen pen = new Pen(Brushes.Black, 0.01f);

		public VisitShiftReport(int year, int month, List<EVNENIAClientInfo> clients, List<Visit> visits)
		{
			month_ = month;
			year_ = year;
			list_ = new List<KeyValuePair<Visit, uint>>();

			foreach (var client in clients)
			{
				// A visit is kept only if it belongs to this client, was visited, falls on a date
				// when the client was active and has a listed shift.
				var visitsByClient = visits.Where(x => x.ClientId == client.ClientId && x.Status == Visit.Statuses.Visited && client.IsActive(x.Date) && shifts.Contains(x.Shift)).ToList();
				if (!visitsByClient.Any()) continue;

				foreach (var v in visitsByClient)
				{
					var evneniaLevel = (uint)client.EVNENIALevelOn(v.Date);
					list_.Add(new KeyValuePair<Visit, uint>(v, evneniaLevel));
				}
			}
			this.Landscape = true;
		}

		public override void Create()
		{
			var s = new DateTime(year_, month_, 1); //first day
			// For example, a 30-day month yields day columns 1 to 30 and places Total in column
			// 31.
			var e = s.AddMonths(1).AddDays(-1); //last day

			var page = AddPage();
			// Row 0 is the header, and column 0 holds the row labels.
			page.Table.Add(0, 0, new object[] { " " });
			var col = 1;
			for (var dt = s; dt <= e; dt = dt.AddDays(1))
			{
				page.Table.Add(col++, 0, new object[] { dt.Day.ToString() + "\n" + DTime.WeekDayNames3[(int)dt.DayOfWeek] , style.Center.Bold.Resize(-2) });
			}
			page.Table.Add(col, 0, new object[] { "Total", style.Center.Bold.Resize(-1) });
			page.Table.SetBorder(0, RectangleStyle.Border.Bottom, 0.01f);

			// This local list shadows the field, so only shifts and levels that occur in list_ get
			// rows, in order of first appearance; an empty list leaves only the header.
			var shifts = list_.Select(x => x.Key.Shift).Distinct().ToList();
			var levels = list_.Select(x => x.Value).Distinct().ToList();

			var row = page.Table.Rows.Count;
			foreach (var shift in shifts)
			{
				foreach (var level in levels)
				{
					// Every shift gets a row for every level seen anywhere in the month, so a pair
					// with no visits shows a row of blank cells.
					page.Table.Add(0, row, new object[] { string.Format("{0}, level: {1}", shift, level) });
					col = 1;
					for (var dt = s; dt <= e; dt = dt.AddDays(1))
					{
						var count = list_.Count(x => x.Key.Date == dt && x.Key.Shift == shift && x.Value == level);
						// A zero count is written as a blank cell.
						page.Table.Add(col++, row, new object[] { count == 0 ? " " : count.ToString(), style.Center });
					}
					var total = list_.Count(x => x.Key.Shift == shift && x.Value == level);
					page.Table.Add(col, row, new object[] { total == 0 ? " " : total.ToString(), style.Center });

					page.Table.SetBorder(row, RectangleStyle.Border.Bottom, 0.01f);
					row++;
				}
				// Each shift ends with its own total row.
				page.Table.Add(0, row, new object[] { "Total" });
				col = 1;
				for (var dt = s; dt <= e; dt = dt.AddDays(1))
				{
					// This total counts all levels of this shift on that day.
					var count = list_.Count(x => x.Key.Date == dt && x.Key.Shift == shift);
					page.Table.Add(col++, row, new object[] { count == 0 ? " " : count.ToString(), style.Center });
				}
				var t = list_.Count(x => x.Key.Shift == shift);
				page.Table.Add(col, row, new object[] { t == 0 ? " " : t.ToString(), style.Center });

				page.Table.SetBorder(row, RectangleStyle.Border.Bottom, 0.01f);
				page.Table.SetColumnWidth(Table.Column.SizePolicy.ByContent);
				page.Table.SetColumnWidth(Table.Column.SizePolicy.Fixed, 0);
				row++;
			}
		}
	}
}
