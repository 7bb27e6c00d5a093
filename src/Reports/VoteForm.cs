/*
 * Prints one page per selected client over a scanned form read from vote.jpg. The client's county,
 * today's date, name, birth date and full address, plus a fixed address line, are written at
 * positions measured from a shared offset. PreloadData only copies the date and the clients from
 * the filters. PrintPage forces Letter paper, calls PrintPage1 for the client at currentClient,
 * then moves on and asks for another page while clients remain.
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
    public class VoteForm : EVNENIA.PrintReportWithFilter
    {
        DateTime dt_ = new DateTime();
        List<Client> clients_ = new List<Client>();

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
        /// Index of the client on the current page; it is reset on page one.
        /// </summary>
        int currentClient = 0;
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;
        RectangleF[] days = new RectangleF[7];

        public VoteForm()
            : base("Vote Form")
        {
            
        }

        public override bool PreloadData(IDbConnection conn)
        {
            dt_ = DateFilter.GetDate;
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }


        public void DrawPage(PrintPageEventArgs e)
        {

        }

        void PrintPage1(PrintPageEventArgs e)
        {
            Application.DoEvents();
            Client client = clients_[currentClient];

            List<EVNENIA.Report.Tool2.Text> texts = new List<EVNENIA.Report.Tool2.Text>();
            for (int i = 6; i <= 12; i++)
            {
                texts.Add(new EVNENIA.Report.Tool2.Text("", "fontFamily:Arial;fontSize:" + i.ToString() + ";fontStyle:bold"));
            }
            DTime dDob = client.getDate("DBirth");

            // Address parts joined by commas; the room is added only when present, so an empty
            // Room adds no extra comma.
            string addr = client.getString("Address");
            if (client.getString("Room").Length > 0)
                addr = addr + ", " + client.getString("Room");
            addr = addr + ", " + client.getString("City");
            addr = addr + ", " + client.getString("State");
            addr = addr + ", " + client.getString("Zip");

            // Values in the same order as the x, y pairs in vXY.
            string[] datas = { client.CountyName, 
                                 DTime.ToMMddyyyy(DateTime.Now, "/"),
                                 client.FullName,
                                 DTime.ToMMddyyyy(client.getDate("DBirth"), "/"),
                                  addr,
                                 "100 Example Rd., Sampletown ,ST, 00000"
                             };
            // dy is the spacing between lines of the form; delta shifts every position right by
            // 1.4 and down by 1.55.
            float dy = 0.24f;
            List<float> vh = null;
            float[] delta = { 1.4f, 1.55f };
            // One x, y pair per datas entry, with y the bottom of the text. E.g. the name is drawn
            // with its left edge at 1 + 1.4 = 2.4 and its bottom at 2·0.24 + 1.55 = 2.03.
            float[] vXY = {1f,0,5.3f,0,     //1:CountyName 
                           1f,dy*2,5.3f,dy*2,
                           1,dy*3 ,2,dy*4
                          };
            bool use = File.Exists("vote.jpg");
            // The image is read from the working directory; a missing file leaves the page
            // without its background.
            Image image  = use ? new Bitmap("vote.jpg") : new Bitmap(1, 1);
            // The background is placed at the paper's left edge and the page top, sized in inches
            // from its pixel size and dpi.
            RectangleF destRect = new RectangleF(0, PageBounds.Top, image.Width / image.HorizontalResolution, image.Height / image.VerticalResolution);
            RectangleF sourceRect = new RectangleF(0, 0, image.Width, image.Height);
            if (use) e.Graphics.DrawImage(image, destRect, sourceRect, GraphicsUnit.Pixel);
            e.Graphics.Flush();
            image.Dispose();
            // A 0.3 by 0.16 ellipse is drawn at x = 1.4 + 1.065 = 2.465 and y = 1.55 + 7·0.24 +
            // 0.025 = 3.255.
            e.Graphics.DrawEllipse(new Pen(Brushes.Black, 0.03f), new RectangleF(delta[0] + 1.065f, delta[1] + dy * 7 + 0.025f, 0.3f, 0.16f));

            for (int i = 0; i < datas.Length; i++)
            {
                // Only the 12-point text, the last in the list, is used; no size is chosen per
                // field here.
                int ind = texts.Count - 1;
                texts[ind].Value = datas[i];
                SizeF size = texts[ind].Measure(e.Graphics, 0);
                texts[ind].Draw(e.Graphics, new RectangleF(vXY[i * 2] + delta[0], vXY[i * 2 + 1] - size.Height + delta[1], size.Width, size.Height));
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
            image = new Bitmap(TELBELIA.BigImage.Income2);
            RectangleF destRect = new RectangleF(0, PageBounds.Top, image.Width / image.HorizontalResolution, image.Height / image.VerticalResolution);
            RectangleF sourceRect = new RectangleF(0, 0, image.Width, image.Height);
            e.Graphics.DrawImage(image, destRect, sourceRect, GraphicsUnit.Pixel);
            e.Graphics.Flush();
            image.Dispose();
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            // Same Letter paper and 8 by 10.5 inch area as the income form, so the form positions
            // are in inches.
            e.PageSettings.PaperSize = new PaperSize("Letter", 850, 1100);
            PageBounds = new RectangleF(0.25f, 0.25f, 8.0f, 10.5f);

            float y = PageBounds.Top;

            EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(PageBounds.Left, y + 0.1f);
            table.Width = PageBounds.Width;
            table.margin = 0;
            RectangleF rect = new RectangleF();
            // Page one resets the cursor so a new run starts with the first client.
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

            // With no clients selected nothing is drawn and no further page is asked for.
            if (currentClient < clients_.Count)
            {
                PrintPage1(e);
            }
            // The cursor moves on and another page is asked for only while a client beyond the
            // current one exists, so the last client ends the job.
            if(clients_.Count - currentClient > 1)
            {
                currentClient++;
                e.HasMorePages = true;
            }
        }
    }
}
