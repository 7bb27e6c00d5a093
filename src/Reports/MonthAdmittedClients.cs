/*
 * Lists clients whose admission falls in the filter month and who are active during it, as a
 * numbered table paged across sheets. PreloadData takes the month from MonthFilter and filters
 * every client into clients_. PrintPage prints a title row, then as many client rows as fit,
 * continuing from currentClient. It restarts from the first client on page 1 and sets HasMorePages
 * while clients remain.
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
	/// Summary description for MonthAdmittedClients.
	/// </summary>
	public class MonthAdmittedClients : PrintReportWithFilter
	{
		DateTime dt_;
		List<Client> clients_ = new List<Client>();

		// Несколько полезных повторяющихся стилей
		private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
		private string style = "fontFamily:Arial;fontSize:10";
		private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
		private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
		private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
		private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

		private Pen pen = new Pen(Brushes.Black, 0.01f); // очень тонкая ручка (линия, 0.01 дюйма)
		private int currentClient = 0;
		float rowHeight = 0.2f;
		float sepWidth = 0.3f;

		public MonthAdmittedClients() : base("Renew Personal Information List") { }

		void FilterByMonth(Sql.BaseObject<Client>.List_t clients)
		{
			clients_.Clear();
			foreach (Client c in clients)
			{
				// Admission date comes from the client's state as of today, not as of the report
				// month.
				DTime dt = c.GetAdmissionDate(c.GetState(DateTime.Now.Date));
				// Only the month number is compared, so a March admission in any year passes a
				// March filter; IsActive then narrows it to the chosen month.
				if (dt != null && dt.Date.Month == dt_.Month)
				{
					// Active range runs from the first day to the last day of the month.
					if(c.IsActive(dt_,dt_.AddMonths(1).AddDays(-1)))
					{
						clients_.Add(c);
					}
				}
			}
		}

		public override bool PreloadData(IDbConnection conn)
		{
			dt_ = MonthFilter.GetDate;
			FilterByMonth(Client.AllClients());
			// Always reports success; the filtered list may be empty.
			return true;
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
			t.AddObjectRow(0, t.Rows.Count,new object[]{"Renew Personal Information List",styleBold,
				DTime.Months[dt_.Month - 1], styleBold, dt_.Year.ToString(), styleBold}, e.Graphics);
			t.Print(e.Graphics, ref bounds);
			y += bounds.Height + bounds.Location.Y;
			float maxY = PageBounds.Height * 0.90f - bounds.Height;

			if (CurrentPage == 1)
			{
				currentClient = 0;
			}

			// Выходная таблица
			float headerRow = 0.2f;
			// For example, maxY 7.0 gives (7.0 − 0.2) / 0.2 = 34 rows, capped at the clients left.
			int num_in_page = (int)((maxY - headerRow) / (rowHeight));
			if (num_in_page > clients_.Count - currentClient) num_in_page = clients_.Count - currentClient;

			Table tinfo = t.AddTable(0, 5, num_in_page);
			tinfo.Width = t.Width;
			tinfo.Add(0, 0, "", styleBold);
			tinfo.Add(1, 0, "Last Name", styleBold);
			tinfo.Add(2, 0, "First Name", styleBold);
			tinfo.Add(3, 0, "Admission date", styleBold);
			tinfo.Add(4, 0, "Comments", styleBold);
			tinfo.Rows[0].Height = headerRow;
			for(int i = 0; i < tinfo.Columns.Count; i++)
			{
				tinfo.GetCell(i, 0).outerBorderWidth = 0.01f;
				// Comments (column 4) is left out of width fitting, and its cells stay empty.
				if(i<4)tinfo.Columns[i].AdjustWidthByCell(0,e.Graphics);
			}
			
			for (int i = 0; i < num_in_page; i++)
			{
				Client doc = clients_[currentClient + i];
				// Numbering uses currentClient, so it continues across pages.
				tinfo.Add(0, i + 1, (currentClient + i + 1).ToString(), style+";align:center");
				tinfo.Add(1, i + 1, doc.LastName, style+";align:center");
				tinfo.Add(2, i + 1, doc.FirstMidName, style+";align:center");
				// Admission date is recomputed exactly as in FilterByMonth, so the shown date
				// matches the one filtered on.
				tinfo.Add(3, i + 1, DTime.ToMMddyyyy(doc.GetAdmissionDate(doc.GetState(DateTime.Now.Date)), "/"),style+";align:center");
				tinfo.Add(4, i + 1, "", style+";align:center");
				tinfo.Rows[i+1].Height = rowHeight;
				for (int j = 0; j < tinfo.Columns.Count; j++)
				{
					tinfo.GetCell(j, i + 1).outerBorderWidth = 0.01f;
					if (j < 4) tinfo.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
				}
			}

			t.Print(e.Graphics,ref bounds);
			// Advance past this page's rows only when more clients remain.
			if (clients_.Count - currentClient > num_in_page)
			{
				currentClient += num_in_page;
				e.HasMorePages = true;
			}
		}
	}
}
