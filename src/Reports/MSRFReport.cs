/*
 * Prints a two-page landscape Member Service Record Form by drawing directly in PrintPage with
 * EVNENIA.Report.Tool2 tables and string styles. The constructor stores the client, the MSRF and
 * the visits, and registers a cloud file request and an RN signature. On page 1, PrintPage draws
 * the title, the provider and member rows, an attendance grid filled from visits and client
 * states, and the signature line, then sets HasMorePages. On page 2 it draws the progress-notes
 * grid from msrf_.Notes. Each table is printed into rt, and the next table is placed at rt.Bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using TELBELIA.DomainModel;
using CMN;
using Common;
using CareVisit;
using TELBELIA.PrintService;

using TELBELIA.Persistence.Facade.Cloud;
using TELBELIA.Persistence.Facade.Cloud.Common;

namespace Reports
{
	public class MSRFReport : EVNENIA.PrintReportWithFilter
    {
		PrintSignatureInfo RNSignature;
		Client client_ = null;
		MSRF msrf_ = null;
		List<Visit> visitList_ = null;

		/// <summary>
		/// Style strings; cells append extra keys such as ";align:center" or ";cellBackColor:pink".
		/// </summary>
		string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
		string style = "fontFamily:Arial;fontSize:10";
		string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
		string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
		string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
		Pen pen = new Pen(Brushes.Black,0.01f);

        //===================================
        //===================================
        public MSRFReport(Client c , MSRF msrf, List<Visit> visits)
            : base("")
        {

			client_ = c;
			msrf_ = msrf;
			visitList_ = visits;

			Landscape = true;
			// Duplex is always vertical here, whatever the facility.
			Duplex = System.Drawing.Printing.Duplex.Vertical;

            DateTime date = new DateTime((int)msrf_.Year, (int)msrf_.Month, 1);
            // ===Начало  CLOUD =================================================================================
            CreateFileRequest carePrintCloud = new CreateFileRequest
            {
                Username = User.Current.Name,
                UserEMail = User.Current.Email,
                FormCode = "ADHMSRF",
                Title = String.Format("MSRF {0} {1}", date.ToString("MM-dd-yyyy"), c.FullName),
                EffectiveDate = date,
                Medicaid = c.Medicaid,
                DepartmentKey = Company.Current.Facility.ToUpper(),
                PageCount = 2
            };
            Behavior.PdfInfoList.Add(carePrintCloud);
            // ===Окончание  CLOUD	=================================================================================

            Behavior.SetType(PrintBehaviorType.Signer);
			RNSignature = new PrintSignatureInfo { Title = "RN signature", Page = 1, Name = User.Current.Name, PrintTimeStamp = true };
			Behavior.Signatures.Add(RNSignature);
		
		}

        //===================================
        //===================================
        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
		{

			Graphics g = e.Graphics;
			// Page 1 sets HasMorePages so printing goes on to page 2; page 2 draws the notes grid.
			if (CurrentPage == 1)
			{

				EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
				table.Location = new PointF(PageBounds.Left,PageBounds.Top);
				table.Width = PageBounds.Width;
				table.margin=0;
				RectangleF rt = new RectangleF();
				// The title row's height is fitted to its three-line text before printing.
				table.AddObjectRow(0,table.Rows.Count, new object[] { "GEORGIA  DEPARTMENT  OF  HUMAN  RESOURCES\nADULT  DAY  HEALTH  SERVICES\nMEMBER  SERVICE  RECORD  FORM" ,styleTitle }, g).Rows[0].AdjustHeightByCell(0,g);

				table.Print(g,ref rt);

				table = new EVNENIA.Report.Tool2.Table();
				table.AddColumn();
				table.AddColumn();
				// The header table starts where the printed title ended.
				table.Location = new PointF(PageBounds.Left,rt.Bottom);
				table.Width = PageBounds.Width;
				table.margin=0;
				table.Columns[0].Width=0.5F;

				table.AddObjectRow(1,table.Rows.Count, new object[] {
					"Provider:",style, Company.Current.Name,styleData, "", "",
					"Month:",style, DTime.Months[(int)msrf_.Month-1] ,styleData, "", "",
					"Year:",style, msrf_.Year.ToString(),styleData, "", "" }
					,g,true
					);

				table.AddObjectRow(1,table.Rows.Count, new object[] {
					"Member Name:",style, client_.FullName,styleData , "","",
					"Medicaid:",style, client_.Medicaid,styleData, "", "" }
					,g,true
					);

				// The attendance grid has 33 columns (labels, days 1..31, Total) and 23 rows, one
				// per entry in titles.
				EVNENIA.Report.Tool2.Table mainTable = table.AddTable(1,table.Rows.Count,33,23);
				mainTable.Width=table.Width;
				mainTable.outerBorderWidth=0.01f;
				mainTable.innerBorderWidth=0.01f;
				
				// "--" entries are spacer rows; the rows listed in groupRows hold group headings
				// and are bold.
				string[] titles = { "Attendance", "Full Day", "Part Day", "Absent Code", "--",
					"Therapy","PT","ST","OT","--",
					"Personal Care","Eating","Toileting","Dressing/Grooming","--",
					"Meals","OnSite","Snack","Take Home","--",
					"Other Services","Nursing","Social Services"}; 

				List<int>groupRows = new List<int>(new int[] {0,5,10,15,20});

				for (int i = 0; i < mainTable.Rows.Count; i++)
				{
					mainTable.Add(0,i, titles[i],(groupRows.Contains(i) ? styleBold: style)+";align:center");
					mainTable.Rows[i].Height=0.18F;
				}
				mainTable.Columns[0].Width=1.92F;
				mainTable.Add(32, 0, "Total", styleBold + ";align:center");
				mainTable.Columns[32].Width=0.42F;
				
				DateTime date = new DateTime((int)msrf_.Year, (int)msrf_.Month, 1).Date;

				// Only rows 1 (full), 2 (part), 3 (absent code), 16 (OnSite) and 17 (Snack) are
				// counted.
				Dictionary<int,int> totals = new Dictionary<int, int>();
				totals[1] = 0;
				totals[2] = 0;
				totals[16] = 0;
				totals[17] = 0;
				totals[3] = 0;


				for (int i = 1; i <= 31; i++)
				{

					string bstyle = styleBold;
					string dstyle = styleData;
					DayOfWeek dw = date.DayOfWeek;
					if(dw==DayOfWeek.Saturday || dw==DayOfWeek.Sunday) 
					{
						bstyle+=";cellBackColor:pink";
						dstyle+=";cellBackColor:pink";
					}

					mainTable.Add(i, 0, i.ToString(),bstyle);
					mainTable.Columns[i].Width=0.21F;

					// Once date leaves the month, continue also skips the AddDays below. In a
					// non-leap February, columns 29-31 therefore get only their day numbers.
					if(date.Month!=msrf_.Month)continue;

					// Only the first visit found for the client on that date counts.
					Visit v = visitList_.FirstOrDefault(x => x.Date == date.Date && x.ClientId==client_.Id);

					if (v!=null && v.Status == Visit.Statuses.Visited && v.Shift != "V")
					{
						ClientState cs = client_.GetState(date);

						if (cs != null && cs.IsActive && !cs.IsHold)
						{
							// Each attended day also marks OnSite and Snack, and then either Full
							// Day or Part Day.
							mainTable.Add(i, 16, "X", dstyle + ";align:center");
							mainTable.Add(i, 17, "X", dstyle + ";align:center");
							totals[16]++;
							totals[17]++;

							mainTable.Add(i, cs.IsPartDay ? 2 : 1, "X", dstyle + ";align:center");
							if (cs.IsPartDay)
							{
								totals[2]++;
							}
							else
							{
								totals[1]++;
							}

						}
					}
					else if (v != null && v.Status == Visit.Statuses.Cancelled)
					{
						ClientState cs = client_.GetState(date);
						// A cancel code is shown when the client is active, or for shifts "B" and
						// "D" whatever the state; a shift with no matching reason leaves the cell
						// empty.
						if ((cs != null && cs.IsActive)
							|| v.Shift=="B"
							|| v.Shift=="D"
							)
						{
							CancelReason reason = CancelReason.Find(v.Shift);
							if (reason != null) 
							{
								mainTable.Add(i, 3, reason.MCode.ToString(), dstyle+ ";align:center");
								totals[3]++;
							}
						}

					}
					// The day's remaining empty cells are filled with a blank, so every in-month
					// column is complete.
					for(int j=1;j<mainTable.Rows.Count;j++)
					{
						if(mainTable.GetCell(i,j)==null) mainTable.Add(i,j," ",dstyle);
					}


					date=date.AddDays(1);

				}
				// A total is printed only when it is above zero.
				if(totals[1]>0) mainTable.Add(32, 1, totals[1].ToString(), styleData + ";align:center");
				if(totals[2]>0) mainTable.Add(32, 2, totals[2].ToString(), styleData + ";align:center");
				if(totals[16]>0) mainTable.Add(32, 16, totals[16].ToString(), styleData + ";align:center");
				if(totals[17]>0) mainTable.Add(32, 17, totals[17].ToString(), styleData + ";align:center");
				if(totals[3]>0) mainTable.Add(32, 3, totals[3].ToString(), styleData + ";align:center");


				// A 0.2-high spacer row sits between the grid and the signature line.
				table.AddObjectRow(1,table.Rows.Count, new object[] { "","" } ,g,true).Rows[0].Height=0.2F;
				table.AddObjectRow(1,table.Rows.Count, new object[] {
					"","",
					"RN Signature:",RNSignature.SignPlace("________________________",0.4f,-0.1F),style,"       Date:",RNSignature.TimePlace("_______________ ",0.05f), style,"","" }
					,g,true
					);

				table.AddObjectRow(1,table.Rows.Count
					, new object[0],g , true);

				table.AddObjectRow(1,table.Rows.Count, new object[] {
					"","","Adult Day Health Services",style,"", "", "A-1","","","" }
					,g,true
					);


				table.Print(g,ref rt);


				e.HasMorePages = true;

			}
			else if(CurrentPage==2)
			{
				EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
				table.Location = new PointF(PageBounds.Left,PageBounds.Top);
				table.Width = PageBounds.Width;
				table.margin=0;
				RectangleF rt = new RectangleF();
				// The title row's height is 1.38 minus the top bound, so the notes table starts at
				// 1.38 from the page top whatever the margin.
				table.AddObjectRow(0,table.Rows.Count, new object[] { "ADULT DAY HEALTH\nPROGRESS NOTES" ,styleTitle }, g).Rows[0].Height=1.38F-PageBounds.Top;
				table.Print(g,ref rt);

				table = new EVNENIA.Report.Tool2.Table();
				table.AddColumn();
				table.AddColumn();
				table.Location = new PointF(PageBounds.Left,rt.Bottom);
				table.Width = PageBounds.Width;
				table.margin=0;
				table.Columns[0].Width=0.5F;

				// The notes grid has 3 columns (date, comment, initials) and 10 rows: row 0 holds
				// the headers, row 9 the supervisory heading and the other rows the notes.
				EVNENIA.Report.Tool2.Table noteTable = table.AddTable(1,table.Rows.Count,3,10);

				float h1 = 0.58F;
				float h2 = 0.21F;
				float w1 = 0.79F;
				float w2 = 7.73F;
				float w3 = 0.39F;

				noteTable.Width = w1+w2+w3;

				foreach (EVNENIA.Report.Tool2.Table.Row rw in noteTable.Rows)
				{
					// Header row 0 and heading row 9 keep their own heights; the note rows get h1.
					if (rw.Index == 0 || rw.Index == 9) continue;
					rw.Height = h1;
				}

				noteTable.Columns[0].Width=w1;
				noteTable.Columns[1].Width=w2;
				noteTable.Columns[2].Width=w3;

				noteTable.Add(0,0,"Date", styleBold);
				noteTable.Add(2,0,"Initial", styleBold);

				for (int i = 1; i <= 10; i++)
				{
					if (i == 9)
					{
						noteTable.Add(1,i, "SUPERVISORY VISIT NOTATIONS",styleTitle);
						noteTable.Rows[i].AdjustHeightByCell(1,g);
					}
					else
					{
						// Rows 1-8 read keys n1..n8 and row 10 reads n9; a missing key gives an
						// empty Note.
						string noteKey = i < 10 ? "n" + i.ToString() : "n9";
						MSRF.Note n = msrf_.Notes.ContainsKey(noteKey) ? msrf_.Notes[noteKey] : new MSRF.Note();


						// A note without a date (or no note) prints an empty date.
						EVNENIA.Report.Tool2.Table _table = noteTable.AddObjectRow(0,i, new object[] { n.Date == DateTime.MinValue ? "" : DTime.ToMMddyyyy(n.Date, "/"),styleData }, g);

						_table.outerBorderWidth=0.01f;
						// The date fills its one-line cell, so it keeps no margin.
						_table.margin=0;
						_table.Rows[0].Height=h2;

						// Only the note's comment text is printed here.
						_table = noteTable.AddObjectRow(1,i, new object[] { n.Comment,styleData }, g);

						_table.outerBorderWidth=0.01f;
						_table.Rows[0].Height=h1;


						User u = n.User;
						// A note with no user prints empty initials.
						_table = noteTable.AddObjectRow(2,i, new object[] { u==null ? "" : u.Initials,styleData }, g);
						_table.outerBorderWidth=0.01f;
						_table.Rows[0].Height=h2;

					}
				}

				// The noteTable variable is reused for the footer row.
				noteTable = table.AddObjectRow(1,table.Rows.Count, new object[] {
					"","","Adult Day Health Services",style+";align:center","","" }
					,g,true
					);
				// Widening column 0 pushes the footer text toward the middle.
				noteTable.Columns[0].Width=3.5f;

				table.Print(g,ref rt);
			}
		}
	}
}
