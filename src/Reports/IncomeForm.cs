/*
 * Prints a two-page form for each selected client. The odd page has the first scanned background
 * with the client's details written at fixed positions; the even page has the second scanned
 * background only. PreloadData takes the date and the client list from the filters and asks once
 * whether that date should be printed as the signature date on every form. PrintPage forces Letter
 * paper and an 8 by 10.5 page area, chooses PrintPage1 or PrintPage2 by page parity, and moves
 * currentClient on after each even page while clients remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Sql;
using System.Drawing;
using System.Drawing.Printing;
using System.Data;

namespace Reports
{
    public class IncomeForm : EVNENIA.PrintReportWithFilter
    {
        /// <summary>
        /// Filter date, printed as the signature date when chosen and used to read the client's
        /// state.
        /// </summary>
        DateTime dt_ = new DateTime();
        List<Client> clients_ = new List<Client>();
        /// <summary>
        /// Set from the Yes/No prompt; when false the signature date field is printed empty.
        /// </summary>
        Boolean usedate = false;
        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
        string styleTitle1 = "fontFamily:Arial;fontSize:11;fontStyle:bold";
        string styleText1 = "fontFamily:Times New Roman;fontSize:8;";
        Pen pen = new Pen(Brushes.Black, 0.01f);

        /// <summary>
        /// Index of the client being printed; both pages of one client's form share it.
        /// </summary>
        int currentClient = 0;
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;
        /// <summary>
        /// Rectangles for the seven day boxes, set when page one starts.
        /// </summary>
        RectangleF[] days = new RectangleF[7];

        public IncomeForm()
            : base("Income Form")
        {
        }

        public override bool PreloadData(IDbConnection conn)
        {
            dt_ = DateFilter.GetDate;
            clients_ = ClientsFilter.SelectedItems;
            // The modal prompt is shown once per run, before any page is printed.
            DialogResult dr = MessageBox.Show("Would you like to use " + dt_.ToShortDateString() + " as a signature date for all forms? ", "",MessageBoxButtons.YesNo);
            usedate = dr == DialogResult.Yes;
            return true;
        }

        public void DrawPage(PrintPageEventArgs e)
        {

        }

        void PrintPage1(PrintPageEventArgs e)
        {
            RectangleF[] housolds = new RectangleF[3]; // Housold number.
            housolds[0] = new RectangleF(2.89f, 6.02f, 0.5f, 0.2f);
            housolds[1] = new RectangleF(4.15f, 6.02f, 0.35f, 0.2f);
            housolds[2] = new RectangleF(4.65f, 6.02f, 0.55f, 0.2f);
            
            // Lets the interface handle pending messages between pages of a long job.
            Application.DoEvents();
            Client client = clients_[currentClient];

            List<EVNENIA.Report.Tool2.Text> texts = new List<EVNENIA.Report.Tool2.Text>();
            // Seven copies of the same bold Arial text at 6 to 12 points, indexes 0 to 6; a
            // smaller size is chosen below when a field is too narrow.
            for (int i = 6; i <= 12; i++)
            {
                texts.Add(new EVNENIA.Report.Tool2.Text("", "fontFamily:Arial;fontSize:" + i.ToString() + ";fontStyle:bold"));
            }

            // Values in the same order as the coordinate pairs in vXY and the limits in maxw. The
            // race codes mark an x in the matching box, and the second box gets an x for any code
            // other than H.
            string[] datas = { client.FullName,
                                 usedate? DTime.ToMMddyyyy(dt_, "/"):"",
                                 client.getString("Address"), client.getString("City"), client.getString("Zip"), client.getString("Phone1"),
                                 client.SSNReport,
                                 client.FullName, client.FullName,
                                 (client.RaceShortName == "H") ? "x" : " " , (client.RaceShortName == "H") ? " " : "x", 
                                 (client.RaceShortName == "A") ? "x" : " ", 
                                 (client.RaceShortName == "W") ? "x" : " ", 
                                 (client.RaceShortName == "B") ? "x" : " ", 
                                 (client.RaceShortName == "AI") ? "x" : " ", 
                                client.Medicaid, 
                             };
            // x, y positions in inches on the scanned form, one pair per datas entry; each y marks
            // the bottom of that text.
            float[] vXY = {4.02f,7.88f,
                           6.6f, 7.88f,
                           1.05f,8.18f,
                           3.8f,8.18f,
                           5.8f,8.18f,
                           6.8f,8.18f,
                           1.9f,8.45f,
                           0.6f,2.15f,
                           0.65f,4.41f,
                           0.63f,9f,
                           0.63f,9.175f,
                           2.16f,9f,
                           2.86f,9f,
                           3.65f,9f,
                           5.46f,9f,
                           5f,2.16f
                          };
            float[] maxh = new float[17]; 
            // Width limits per field; a zero means no limit, so that field prints at 12 points.
            float[] maxw = { 2.20f, 0, 2.5f,1.3f,
                             0.6f, 1.3f,1.3f,2,
                             2f,0,0,0,0,0,0,0,0,0 //not used
                           };

                                     
            bool use = File.Exists(TELBELIA.BigImage.Income1);
            // A missing scan leaves the page without its background.
            Image image = use ? new Bitmap(TELBELIA.BigImage.Income1) : new Bitmap(1, 1);
            // Pixel size divided by the scan's dpi gives its size in inches, so the background
            // prints at its scanned scale from the page's top-left corner.
            RectangleF destRect = new RectangleF(PageBounds.Left, PageBounds.Top, image.Width / image.HorizontalResolution, image.Height / image.VerticalResolution);
            RectangleF sourceRect = new RectangleF(0, 0, image.Width, image.Height);
            if (use) e.Graphics.DrawImage(image, destRect, sourceRect, GraphicsUnit.Pixel);
            e.Graphics.Flush();
            // The bitmap is disposed after drawing, whether it came from the file or is the 1 by 1
            // bitmap.
            image.Dispose();
            for (int i = 0; i < datas.Length; i++)
            {
                // Starts at the largest size and steps down while the text is wider than the
                // field's limit, stopping at index 0. E.g. with maxw 1.3, a name 1.5 wide at 12
                // points, 1.4 at 11 and 1.2 at 10 prints at 10 points.
                int ind = texts.Count - 1;
                // Every size gets the value so that any of them can be measured.
                texts.ForEach(t => t.Value = datas[i]);
                if (maxh[i] > 0)
                {
                    while( ind>0 && texts[ind].Measure(e.Graphics, 0).Height > maxh[i])
                    {
                        ind--;
                    }
                }
                if (maxw[i] > 0)
                {
                    while (ind > 0 && texts[ind].Measure(e.Graphics, 0).Width > maxw[i])
                    {
                        ind--;
                    }
                }
                SizeF size = texts[ind].Measure(e.Graphics, 0);
                // Each field is shifted by the same offset: its left edge sits 0.18 left of the
                // listed x and its bottom 0.51 above the listed y.
                texts[ind].Draw(e.Graphics, new RectangleF(vXY[i * 2] - 0.18f, vXY[i * 2 + 1] - size.Height - 0.51f, size.Width, size.Height));
                e.Graphics.Flush();
            }

            ClientState state = client.GetState(dt_);
            if (state != null && state.Schedule != null)
            {
                DayCareWeekSchedule schedule = state.Schedule;
                if (schedule != null)
                {
                    for (int i = 0; i < days.Length; i++)
                    {
                        if (schedule.WeekPlan(i).Trim().Length == 1)
                        {
                        }
                    }
                }
            }
        }
            
        void PrintPage2(PrintPageEventArgs e)
        {
            Application.DoEvents();
            Client client = clients_[currentClient];
            bool use = File.Exists(TELBELIA.BigImage.Income2);
            Image image;
            image = use ? new Bitmap(TELBELIA.BigImage.Income2) : new Bitmap(1, 1);
            // Unlike page one, this background starts at the paper's left edge, x = 0, not at
            // PageBounds.Left.
            RectangleF destRect = new RectangleF(0, PageBounds.Top, image.Width / image.HorizontalResolution, image.Height / image.VerticalResolution);
            RectangleF sourceRect = new RectangleF(0, 0, image.Width, image.Height);
            if (use) e.Graphics.DrawImage(image, destRect, sourceRect, GraphicsUnit.Pixel);
            e.Graphics.Flush();
            image.Dispose();
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            // Letter paper is 850 by 1100 hundredths of an inch; the area is set to 8 by 10.5
            // inches with quarter-inch margins so the fixed form positions line up.
            e.PageSettings.PaperSize = new PaperSize("Letter", 850, 1100);
            PageBounds = new RectangleF(0.25f, 0.25f, 8.0f, 10.5f);

            float y = PageBounds.Top;

            EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(PageBounds.Left, y + 0.1f);
            table.Width = PageBounds.Width;
            table.margin = 0;
            RectangleF rect = new RectangleF();
            // Page one resets the client cursor and the day rectangles, so a new print run starts
            // over.
            if (CurrentPage == 1)
            {
                currentClient = 0;
                days[0]= new RectangleF(2.88f, 5.65f, 0.4f, 0.2f);
                days[1] = new RectangleF(3.42f, 5.65f, 0.4f, 0.2f);
                days[2] = new RectangleF(3.9f, 5.65f, 0.4f, 0.2f);
                days[3] = new RectangleF(4.4f, 5.65f, 0.6f, 0.2f);
                days[4] = new RectangleF(5.1f, 5.65f, 0.45f, 0.2f);
                days[5] = new RectangleF(5.6f, 5.65f, 0.4f, 0.2f);
                days[6] = new RectangleF(6.03f, 5.65f, 0.5f, 0.2f);
            }

            if (currentClient < clients_.Count)
            {
                // An odd page carries a client's first page and always asks for the even page that
                // follows it.
                if (CurrentPage % 2 == 1)
                {
                    PrintPage1(e);
                    e.HasMorePages = true;
                }
                else
                {
                    PrintPage2(e);
                }
            }
            // After a client's even page, the cursor moves to the next client only if one remains;
            // the last client's even page ends the job.
            if(clients_.Count - currentClient > 1)
            {
                if (CurrentPage % 2 == 0)
                {
                    currentClient++;
                    e.HasMorePages = true;
                }
            }
        }
    }
}
