/*
 * Prints a one-page cost share collection agreement for each selected client. PreloadData captures
 * the filter's clients and date. While clients remain, each PrintPage call draws the company
 * header and the form for clients_[currentClient]: name and Medicaid number, the policy text, a
 * CCSP/SOURCE mark taken from the client's state on the chosen date, the agreement text and a
 * signature block. currentClient persists between calls and advances one client per page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Printing;
using EVNENIA.Report.Tool2;
using TELBELIA.DomainModel.Billing;
using EVNENIA;

namespace Reports
{
  public class CostShareCollection: EVNENIA.PrintReportWithFilter
  {
    /// <summary>
    /// Date taken from the date filter; it selects which ClientState decides the program mark.
    /// </summary>
    DateTime dt_;
    List<Client> clients_ = new List<Client>();
    string styleData = "fontSize:11";
    string styleBold = "fontSize:10;fontStyle:bold";
    string styleT12 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
    string styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold";
    string styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold";
    string styleA12 = "fontFamily:Arial;fontSize:12;fontStyle:bold";
    Pen pen = new Pen(Brushes.Black, 0.01f);

    
    /// <summary>
    /// Index of the client printed on the current page. It is kept across PrintPage calls and reset
    /// on page 1.
    /// </summary>
    int currentClient = 0;


    public CostShareCollection() : base("COST SHARE COLLECTION POLICY")
    {
    }

    public override bool PreloadData(IDbConnection conn)
    {
      clients_ = ClientsFilter.SelectedItems;
      dt_ = DateFilter.GetDate;
      return true;
    }


    public override void PrintPage(PrintPageEventArgs e)
    {
      float top = PageBounds.Top;      
      // The header is drawn before the client check, so an empty client list still gives one page
      // showing only the header.
      PrintPlainHeader(e, ref top, Company.Current.Info, null);
      Table table = new Table();
      table.Location = new PointF(PageBounds.Left, top + 0.10f);
      table.Width = PageBounds.Width;
      table.margin = 0;
      RectangleF rect = new RectangleF();


      if (this.CurrentPage == 1)
      {
        currentClient = 0;
      }
      // Number of clients per page; the end test below compares the remaining count against it.
      int s = 1;
      if (currentClient < clients_.Count)
      {
        Client c = clients_[currentClient];

        // Eight blank rows push the title down the page.
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        
        
        table.AddObjectRow(0, table.Rows.Count, new object[]{
            "COST SHARE COLLECTION POLICY", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center"}, e.Graphics);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);

        // Each row holds a label, a value and an empty third cell. The value and empty cells get
        // bottom borders that form one underline, and column 0 is fitted to the label.
        Table tt = table.AddObjectRow(0, table.Rows.Count, new object[]{
            "CLIENT'S NAME:", styleT12, c.FullName, styleA12, " ", ""}, e.Graphics);
        tt.GetCell(1, 0).bottomBorderWidth = 0.01f;
        tt.GetCell(2, 0).bottomBorderWidth = 0.01f;
        tt.Columns[0].AdjustWidthByCell(0, e.Graphics);

        tt = table.AddObjectRow(0, table.Rows.Count, new object[]{
            "MEDICAID #:", styleT12, c.Medicaid, styleA12, " ", ""}, e.Graphics);
        tt.GetCell(1, 0).bottomBorderWidth = 0.01f;
        tt.GetCell(2, 0).bottomBorderWidth = 0.01f;
        tt.Columns[0].AdjustWidthByCell(0, e.Graphics);

        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);

        table.Add(0, table.Rows.Count, "\"Medicaid cost-share for CCSP/SOURCE Clients will be determined by DFACS and submitted to "+Company.Current.Name+" Adult Day Health Services at time of determination.", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, "An estimated cost-share will be collected monthly if CCSP/SOURCE manager determines that Client will be assigned a cost-share and the Case Manager will give provider the estimated amount.", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, Company.Current.Name+" will hold the Client responsible for paying the entire cost-share or the entire cost of services if DFACS determines that the Client is ineligible for Medicaid or the Client fails to proceed with the Medicaid application at the time of determination by DFACS. The signature here acknowledges this procedure and agreement to payment in full by one payment plan prior to every month of service. Service will be placed on hold until payment is received at the end of every month.", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, "If the Client overpays the cost-share, the next monthly payment will be reduced to reflect the overpayment or check will be issued.\"", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);

        // v1 is set when the client's program on dt_ has the CCSP provider type, v2 when it has
        // SOURCE. A missing state or program leaves both blank. Both provider types are cast to
        // int before comparing.
        ClientState state = c.GetState(dt_);
        bool v1 = state != null && state.Program != null && (int)state.Program.ProviderType == (int)MedicaidProviderType.CCSP;
        bool v2 = state != null && state.Program != null && (int)state.Program.ProviderType == (int)MedicaidProviderType.SOURCE;

        // Columns 0, 2 and 4 hold the sentence parts and are fitted to their text. The bordered
        // cells 1 and 3 act as check boxes and show "V" when marked.
        tt = table.AddObjectRow(0, table.Rows.Count, new object[]{
          "I have applied for EVNENIA services through the CCSP ", styleData, v1 ? "V" : " ", styleData+";align:center", "SOURCE",styleData,
          v2 ? "V" : " ", styleData+";align:center", " program.", styleData
        }, e.Graphics);
         tt.Columns[0].AdjustWidthByCell(0, e.Graphics);
         tt.Columns[2].AdjustWidthByCell(0, e.Graphics);
         tt.Columns[4].AdjustWidthByCell(0, e.Graphics);
         tt.GetCell(1, 0).bottomBorderWidth = 0.01f;
         tt.GetCell(3, 0).bottomBorderWidth = 0.01f;
        
         table.Add(0, table.Rows.Count, " ", styleData);
         // The monthly amount is left blank, to be filled in by hand.
         table.Add(0, table.Rows.Count, "I am aware that I am responsible for the cost of services under the program and agree\n"
                 + "to pay $   ____________   each month to MelsaTix Community Center, Inc., which is my cost share for Medicaid services.", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        table.Add(0, table.Rows.Count, "I understand that if I fail to pay this amount, or a payment plan is not instituted by me and caregiver, MelsaTix Community Center, Inc. may refuse to continue provision of services without prior notice.", styleData);
        table.Add(0, table.Rows.Count, " ", styleData);
        
         // Same layout as the bill of rights signature block. Add takes the column first and the
         // row second. Bordered cells are signature lines with captions below them: rows 0-1 for
         // the client, 2-3 for the "Nurse" field's nurse and 4-5 for "Nurse1".
         tt = table.AddTable(0, table.Rows.Count, 5, 4);
        tt.Width = table.Width;
        tt.Columns[1].Width = table.Width / 15;
        tt.Columns[3].Width = table.Width / 15;

        tt.Add(0, 0, c.FullName, styleData + ";fontStyle:bold");
        tt.GetCell(0, 0).bottomBorderWidth = 0.01f;
        tt.Add(0, 1, "Client’s name:", styleBold);

        tt.Add(2, 0, " ", styleData);
        tt.GetCell(2, 0).bottomBorderWidth = 0.01f;
        tt.Add(2, 1, "Client’s signature:", styleBold);

        tt.Add(4, 0, " ", styleData);
        tt.GetCell(4, 0).bottomBorderWidth = 0.01f;
        tt.Add(4, 1, "Authorized Representative’s signature:", styleBold);
        tt.Columns[4].AdjustWidthByCell(1, e.Graphics);

        string name = Nurse.FindName(c.getUInt("Nurse"));
        tt.Add(0, 2, name, styleData + ";fontStyle:bold");
        tt.GetCell(0, 2).bottomBorderWidth = 0.01f;
        tt.Add(0, 3, "Nurse’s name:", styleBold);

        tt.Add(2, 2, " ", styleData);
        tt.GetCell(2, 2).bottomBorderWidth = 0.01f;
        tt.Add(2, 3, "Nurse’s signature:", styleBold);

        tt.Add(4, 2, " ", styleData);
        tt.GetCell(4, 2).bottomBorderWidth = 0.01f;
        tt.Add(4, 3, "Date:", styleBold);

        name = Nurse.FindName(c.getUInt("Nurse1"));
        tt.Add(0, 4, name, styleData + ";fontStyle:bold");
        tt.GetCell(0, 4).bottomBorderWidth = 0.01f;
        tt.Add(0, 5, "Nurse’s name:", styleBold);

        tt.Add(2, 4, " ", styleData);
        tt.GetCell(2, 4).bottomBorderWidth = 0.01f;
        tt.Add(2, 5, "Nurse’s signature:", styleBold);

        tt.Add(4, 4, " ", styleData);
        tt.GetCell(4, 4).bottomBorderWidth = 0.01f;
        tt.Add(4, 5, "Date:", styleBold);

        table.Print(e.Graphics, ref rect);
      }

      // Advances while more than s clients remain. With 3 clients, page 1 sees 3 - 0 = 3 and page
      // 2 sees 3 - 1 = 2, so both continue. Page 3 sees 3 - 2 = 1 and ends the job.
      if (clients_.Count - currentClient > s)
      {
        currentClient += s;
        e.HasMorePages = true;
      }
    }
  }
}
