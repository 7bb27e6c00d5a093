/*
 * Prints a three-page rights-and-responsibilities form for each selected client. PreloadData
 * stores the filter's client list, and PrintPage is then called once per page. The page number
 * modulo 3 picks which third of the form to draw, while currentClient, kept across calls, says
 * whose form it is. The first two pages carry the numbered rights. The second and third pages each
 * end with a signature block naming the client and two nurses, and only the third page moves on to
 * the next client. Each page is built as a nested Table and drawn in a single Print call.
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
  public class BillOfRight: EVNENIA.PrintReportWithFilter
  {
    /// <summary>
    /// Clients to print, in filter order. PreloadData replaces this list before printing starts,
    /// and currentClient indexes into it.
    /// </summary>
    List<Client> clients_ = new List<Client>();
    /// <summary>
    /// Style strings are semicolon-separated key:value pairs. Variants are formed by appending more
    /// pairs, e.g. styleBold + ";align:center".
    /// </summary>
    string styleData = "fontSize:10";
    string styleBold = "fontSize:9;fontStyle:bold";

    Pen pen = new Pen(Brushes.Black, 0.01f);    
    /// <summary>
    /// Index into clients_ of the client whose form is being printed. It persists between PrintPage
    /// calls, is reset on page 1 and advances only after the third page of a form.
    /// </summary>
    int currentClient = 0;

    /// <summary>
    /// Rights text for the first page of each form. A numbered entry puts its "N." prefix in a
    /// narrow left column. A dash entry has no '.' at index 1 or 2, so it lands whole in the right
    /// column beside a blank left cell, which indents it under item 7.
    /// </summary>
    string[] pp1 = new string[] 
    {
            "1.\tThe right of access to accurate and easy-to-understand information.",
            "2.\tThe right to be treated as an adult with respect, consideration and dignity including privacy in treatment and in care of personal needs. The right to be encouraged and supported in maintaining one’s independence to the extent that conditions and circumstances permit, and to be involved in a program of services designed to promote personal independence.",
            "3.\tThe right to voice grievances (and be made aware of the grievance process) and complaints regarding treatment or care that furnished or not furnished, without fear of retaliation, discrimination, coercion, or reprisal.",
            "4. The right to file a complaint with the Healthcare Facility Regulation Division whenever there is belief that services are not being delivered in accordance with the rules:  To file a complaint about a licensed health care facility or service provider, please call 1-800-878-6442 address 2 Peachtree Street, NW Atlanta, GA 30303.",
            "5.\tThe right to a choice of approved service provider(s).",
            "6.\tThe right to accept or refuse services.",
            "7.\tThe right to self-determination within the day care setting, including the opportunity to:",
            "-\tParticipate in preparing the care plan and any changes in the plan.",
            "-\tDecide whether or not to participate in any given activity.",
            "-\tBe involved to the extent possible in program planning and operation",
            "-\tRefuse treatment and be informed of the consequences of refusal.",
            "-\tEnd participation in the Adult Day Care Center at any time.",
            "8.\tThe right to be fully informed at the time of admission of care plan, services, and activities available and related charges.",
            "9.\tThe right to be advised in advance of the provider(s), who will furnish care and the frequency and duration of visits ordered.",
            "10.\tThe right to have property and residence treated with respect.",
            "11.\tThe right to participate in a program of services and activities designed to encourage independence, learning, growth, awareness of constructive ways to develop one’s interests and talents, and promotes positive attitudes on one’s usefulness and capabilities.",
            "12.\tThe right to be cared about in atmosphere of sincere interest and concern in which needed support and services are provided.",
            "13.\tThe right to a safe, secure, and clean environment.",
            "14.\tThe right to communicate with others and be understood by them to the extent of the client’s capability.",
            "15.\tThe right to confidential treatment of all information, including information in the client’s record.",
            "16.\tThe right to requirement for written consent for release of information to persons not authorized under law to receive it.",
            "17.\tThe right to receive services in accordance with the current care plan.",
            "18.\tThe right to be informed of the name, business telephone number, and business address of the person supervising the services and how to contact that person.",
            "19.\tThe right to be fully and promptly informed of any cost share liability and the consequences if any cost share is not paid."
    };

    /// <summary>
    /// Rights continued on the second page, ending with a spacer entry and the client's
    /// acknowledgement. The company name is read from Company.Current when this report object is
    /// constructed, not when a page prints.
    /// </summary>
    string[] pp1_2 = new string[]
    {
            "20.\tThe right to receive a written notice of the address and telephone number of the state licensing authority, i.e. the department, which further explains that the department is charged with the responsibility of licensing the provider and investigating client complaints, which appear to violate licensing requirements.",
            "21.\tThe right to obtain a copy of “"+Company.Current.Name+"” most recent completed report of licensure inspection from “"+Company.Current.Name+"” upon written request. “MelsaTix Community Center” is not required to release the report of licensure inspection until “MelsaTix Community Center” has had an opportunity to file a written plan of correction for the violations, if any, identified. “"+Company.Current.Name+"” may charge the client reasonable photocopying charges.", 
            "22.\tThe right to review client’s record on request.",
            "23.\tThe right to receive adequate and appropriate care and services without discrimination and in compliance with applicable state laws and regulations. “The U.S. Department of Agriculture (USDA) prohibits discrimination in all its programs and activities on the basis of race, color, national origin, age, disability, and where applicable, sex, marital status, familial status, parental status, religion, sexual orientation, genetic information, political beliefs, reprisal, or because all or a part of an individual's income is derived from any public assistance program. (Not all prohibited bases apply to all programs.) Persons with disabilities who require alternative means for communication of program information (Braille, large print, audiotape, etc.) should contact USDA's TARGET Center at (202) 720-2600 (voice and TDD). To file a complaint of discrimination write to USDA, Director, Office of Civil Rights, 1400 Independence Avenue, S.W., Washington, DC 20250-9410 or call 1-800-795-3272 (voice) or (202) 720-6382 (TDD). USDA is an equal opportunity provider and employer”",
            "24.\tThe right to be free from mental, verbal, sexual and physical abuse, neglect, exploitation, isolation, excessive medication, corporal or unusual punishment, including interference with daily functions of living.",
            "25.\tThe right to be free from actual or threatened chemical or physical restraints.",
            "26.\tThe right to be informed of the complaint procedures and the right to submit complaints without fear of discrimination or retaliation and to have them investigated by the provider within the reasonable period of time. The complaint procedure provided shall include the name, business address and telephone number of the person designated by the provider to handle complaints and questions. ",
            "27.\tThe right to be fully informed, as evidence by the client’s written acknowledgment of these rights, of all rules and regulations regarding client conduct and responsibilities.",
            "\n",
            "The above Client’s Rights have been verbally explained and a written copy has been given to me. I fully understand the Rights and Responsibilities outlined above and fully agree to abide by them."
    };

    /// <summary>
    /// Responsibilities for the third page, laid out with the same prefix split as the rights
    /// lists.
    /// </summary>
    string[] pp2 = new string[]
    {
            "1. No profanity.",
            "2. No illegal drug use.",
            "3.\tThe responsibility to notify service provider(s) of any changes in care needs.",
            "4.\tThe responsibility to treat provider staff in a courteous and respectful manner, as well as cooperate with and respect the right of the caregivers providing care. ",
            "-\tNo verbal or physical threats towards staff",
            "-\tNo physical abuse in any form.",
            "-\tDo not engage staff in activities that violate Code of Ethics. ",
            "-\tDo not endanger the staff health and /or safety in any form.",
            "5.\tThe responsibility to be as accurate as possible when providing information on health history and personal care needs.",
            "6.\tThe responsibility to participate actively in decisions regarding individual health care and service/care plan.",
            "7.\tThe responsibility to comply with agreed-upon care plans.",
            "8.\tThe responsibility to notify the client’s physician, service provider(s), and/or caregiver of any change in client’s condition.",
            "9.\tThe responsibility to maintain a safe home environment or to inform provider(s) of the presence of any safety hazard in the home.",
            "10.\tThe responsibility to be available to provider staff at times services are scheduled to be rendered.",
            "11.\tThe responsibility to pay any cost share liability, if applicable."
    };



    public BillOfRight() : base("Client's bill of rights")
    {
    }

    /// <summary>
    /// Captures the selected clients before printing; PrintPage draws every form from this list.
    /// </summary>
    public override bool PreloadData(IDbConnection conn)
    {
      clients_ = ClientsFilter.SelectedItems;
      return true;
    }


    public override void PrintPage(PrintPageEventArgs e)
    {
      // Y coordinate passed by ref to PrintPlainHeader, which moves it below the header. On the
      // middle page no header is drawn, so it stays at the top bound.
      float top = PageBounds.Top;
      // Page 1
      if (CurrentPage == 1)
      {
        // Page 1 always belongs to the first client. Without this reset, a second print run with
        // the same report object would start from the index left by the previous run.
        currentClient = 0;
      }
      // With no clients selected nothing is drawn and HasMorePages stays false, so the job ends
      // after one blank page.
      if (currentClient < clients_.Count)
      {
        Client c = clients_[currentClient];
        // Position within the three-page form: page 1 gives 1 (rights 1-19), page 2 gives 2
        // (rights 20-27 and signatures), page 3 gives 0 (responsibilities and signatures), and
        // page 4 gives 1 again for the next client. This works only because every form takes
        // exactly three pages.
        int PP = (this.CurrentPage % 3);
        // The company header appears on the first and third pages of each form but not on the
        // middle one.
        if (PP != 2)
        {
          PrintPlainHeader(e, ref top, Company.Current.Info, null);
        }
        Table table = new Table();
        // The table starts just below the header, or at the top bound on the middle page, and
        // spans the full printable width.
        table.Location = new PointF(PageBounds.Left, top + 0.10f);
        table.Width = PageBounds.Width;
        table.margin = 0;
        RectangleF rect = new RectangleF();

        if (PP == 1)
        {
          table.Add(0, table.Rows.Count, " ","");
          table.AddObjectRow(0, table.Rows.Count, new object[]{
            "STATEMENT OF CLIENT’S RIGHTS AND RESPONSIBILITIES", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center"}, e.Graphics);
          table.Add(0, table.Rows.Count, " ", styleData);
          table.Add(0, table.Rows.Count, "All clients admitted to MelsaTix Community Center of Atlanta, Inc. have the following rights:", styleBold + ";align:center");
          table.Add(0, " ", "");
        
          Table table1 = table.AddTable(0, 2, pp1.Length);
          table1.Width = table.Width;

          for (int i = 0; i < pp1.Length; i++)
          {
            // Splits numbered entries. A '.' at index 1 or 2 matches "1." through "99.", so
            // "12.\tThe right..." gives indx 2, the left cell "12. " and the right cell "\tThe
            // right...". An entry with IndexOf -1 or a later '.' goes whole to the right column.
            int indx = pp1[i].IndexOf('.');
            if (indx == 1 || indx == 2)
            {
              table1.Add(0, i, pp1[i].Substring(0, indx + 1) + " ", styleData);
              table1.Add(1, i, pp1[i].Substring(indx + 1), styleData);
            }
            else
            {
              table1.Add(0, i, " ", styleData);
              table1.Add(1, i, pp1[i], styleData);
            }
            // Column 0 is fitted to each row's prefix cell as the loop runs, before column 1 takes
            // the rest of the width.
            table1.Columns[0].AdjustWidthByCell(i, e.Graphics);
          }
          // Column 1 gets whatever width column 0 leaves, so together the two columns fill the
          // table width.
          table1.Columns[1].Width = table1.Width - table1.Columns[0].Width;
          // Row heights are fitted only after column 1's width is final, because the wrapped
          // height of each text cell depends on that width. The right-hand text cell sets each
          // row's height.
          for (int i = 0; i < pp1.Length; i++)
          {
            table1.Rows[i].AdjustHeightByCell(1, e.Graphics);
          }

          table.Print(e.Graphics, ref rect);
          // Always requests another page, because the middle page of the same client's form
          // follows.
          e.HasMorePages = true;
        }
        else if (PP == 2)
        {
          // The middle page has no header, so this blank row is the only gap above the list.
          table.Add(0, table.Rows.Count, " ", "");

          Table table1 = table.AddTable(0, 2, pp1_2.Length);
          table1.Width = table.Width;

          for (int i = 0; i < pp1_2.Length; i++)
          {
            // Same prefix split as on the first page. The "\n" spacer and the closing
            // acknowledgement have no '.' at index 1 or 2, so they fill the right column.
            int indx = pp1_2[i].IndexOf('.');
            if (indx == 1 || indx == 2)
            {
              table1.Add(0, i, pp1_2[i].Substring(0, indx + 1) + " ", styleData);
              table1.Add(1, i, pp1_2[i].Substring(indx + 1), styleData);
            }
            else
            {
              table1.Add(0, i, " ", styleData);
              table1.Add(1, i, pp1_2[i], styleData);
            }
            table1.Columns[0].AdjustWidthByCell(i, e.Graphics);
          }
          table1.Columns[1].Width = table1.Width - table1.Columns[0].Width;
          for (int i = 0; i < pp1_2.Length; i++)
          {
            table1.Rows[i].AdjustHeightByCell(1, e.Graphics);
          }


          // Gap between the acknowledgement text and the signature block.
          table.AddRowSpace(0.2f);

          // Signature block. Add takes the column first and the row second. Each filled or blank
          // cell with a bottom border forms a signature line, and its caption sits in the row
          // below. Rows 0-1 are the client (name, signature, representative's signature), rows 2-3
          // the nurse from the client's "Nurse" field and rows 4-5 the one from "Nurse1" (name,
          // signature, date).
          table1 = table.AddTable(0, table.Rows.Count, 5, 4);
          table1.Width = table.Width;
          // Columns 1 and 3 are narrow gaps, one fifteenth of the width each, between the
          // signature columns 0, 2 and 4.
          table1.Columns[1].Width = table.Width / 15;
          table1.Columns[3].Width = table.Width / 15;

          table1.Add(0, 0, c.FullName, styleData + ";fontStyle:bold");
          table1.GetCell(0, 0).bottomBorderWidth = 0.01f;
          table1.Add(0, 1, "Client’s name:", styleBold);

          table1.Add(2, 0, " ", styleData);
          table1.GetCell(2, 0).bottomBorderWidth = 0.01f;
          table1.Add(2, 1, "Client’s signature:", styleBold);

          table1.Add(4, 0, " ", styleData);
          table1.GetCell(4, 0).bottomBorderWidth = 0.01f;
          table1.Add(4, 1, "Authorized Representative’s signature:", styleBold);
          // Column 4 is fitted to its row-1 cell, the representative's signature caption, which is
          // the longest caption in that column.
          table1.Columns[4].AdjustWidthByCell(1, e.Graphics);
          
          // The nurse id stored on the client is resolved to a name, which is printed pre-filled
          // above the name line.
          string name = Nurse.FindName(c.getUInt("Nurse"));
          table1.Add(0, 2, name, styleData + ";fontStyle:bold");
          table1.GetCell(0, 2).bottomBorderWidth = 0.01f;
          table1.Add(0, 3, "Nurse’s name:", styleBold);

          table1.Add(2, 2, " ", styleData);
          table1.GetCell(2, 2).bottomBorderWidth = 0.01f;
          table1.Add(2, 3, "Nurse’s signature:", styleBold);

          table1.Add(4, 2, " ", styleData);
          table1.GetCell(4, 2).bottomBorderWidth = 0.01f;
          table1.Add(4, 3, "Date:", styleBold);

          // The second nurse comes from the client's "Nurse1" field and fills rows 4-5 in the same
          // way.
          name = Nurse.FindName(c.getUInt("Nurse1"));
          table1.Add(0, 4, name, styleData + ";fontStyle:bold");
          table1.GetCell(0, 4).bottomBorderWidth = 0.01f;
          table1.Add(0, 5, "Nurse’s name:", styleBold);

          table1.Add(2, 4, " ", styleData);
          table1.GetCell(2, 4).bottomBorderWidth = 0.01f;
          table1.Add(2, 5, "Nurse’s signature:", styleBold);

          table1.Add(4, 4, " ", styleData);
          table1.GetCell(4, 4).bottomBorderWidth = 0.01f;
          table1.Add(4, 5, "Date:", styleBold);
          
          table.Print(e.Graphics, ref rect);

          // The responsibilities page of the same client still follows.
          e.HasMorePages = true;
        }
        else if (PP == 0)
        {
          table.Add(0, table.Rows.Count, " ", "");
          table.Add(0, table.Rows.Count, "All clients admitted to MelsaTix Community Center of Atlanta, Inc. have the following responsibilities:", styleBold + ";align:center");
          table.Add(0, table.Rows.Count, " ", "");

          // Responsibilities use the same two-column split. The dash entries under item 4 are
          // indented by their blank left cell.
          Table table1 = table.AddTable(0, 2, pp2.Length);
          table1.Width = table.Width;

          for (int i = 0; i < pp2.Length; i++)
          {
            int indx = pp2[i].IndexOf('.');
            if (indx == 1 || indx == 2)
            {
              table1.Add(0, i, pp2[i].Substring(0, indx + 1) + " ", styleData);
              table1.Add(1, i, pp2[i].Substring(indx + 1), styleData);
            }
            else
            {
              table1.Add(0, i, " ", styleData);
              table1.Add(1, i, pp2[i], styleData);
            }
            table1.Columns[0].AdjustWidthByCell(i, e.Graphics);
          }
          table1.Columns[1].Width = table1.Width - table1.Columns[0].Width;
          for (int i = 0; i < pp2.Length; i++)
          {
            table1.Rows[i].AdjustHeightByCell(1, e.Graphics);
          }
          
          // Closing notice and acknowledgement for the responsibilities, each a full-width row
          // separated by blank rows.
          table.Add(0, table.Rows.Count, " ", "");
          table.Add(0, table.Rows.Count, "Any violation of the above agreement may result in immediate cancellation of services", styleBold + ";align:center");
          table.Add(0, table.Rows.Count, " ", "");
          table.Add(0, table.Rows.Count, "The above Client’s Responsibilities have been verbally explained and a written copy has been given to me. I fully understand the Rights and Responsibilities outlined above and fully agree to abide by them.", styleData);
          table.Add(0, table.Rows.Count, " ", "");
          
          // Same signature block as on the middle page, so the client and the nurses sign for both
          // the rights and the responsibilities.
          table1 = table.AddTable(0, table.Rows.Count, 5, 4);
          table1.Width = table.Width;
          table1.Columns[1].Width = table.Width / 15;
          table1.Columns[3].Width = table.Width / 15;

          table1.Add(0, 0, c.FullName, styleData + ";fontStyle:bold");
          table1.GetCell(0, 0).bottomBorderWidth = 0.01f;
          table1.Add(0, 1, "Client’s name:", styleBold);

          table1.Add(2, 0, " ", styleData);
          table1.GetCell(2, 0).bottomBorderWidth = 0.01f;
          table1.Add(2, 1, "Client’s signature:", styleBold);

          table1.Add(4, 0, " ", styleData);
          table1.GetCell(4, 0).bottomBorderWidth = 0.01f;
          table1.Add(4, 1, "Authorized Representative’s signature:", styleBold);
          table1.Columns[4].AdjustWidthByCell(1, e.Graphics);

          string name = Nurse.FindName(c.getUInt("Nurse"));
          table1.Add(0, 2, name, styleData + ";fontStyle:bold");
          table1.GetCell(0, 2).bottomBorderWidth = 0.01f;
          table1.Add(0, 3, "Nurse’s name:", styleBold);

          table1.Add(2, 2, " ", styleData);
          table1.GetCell(2, 2).bottomBorderWidth = 0.01f;
          table1.Add(2, 3, "Nurse’s signature:", styleBold);

          table1.Add(4, 2, " ", styleData);
          table1.GetCell(4, 2).bottomBorderWidth = 0.01f;
          table1.Add(4, 3, "Date:", styleBold);


          name = Nurse.FindName(c.getUInt("Nurse1"));
          table1.Add(0, 4, name, styleData + ";fontStyle:bold");
          table1.GetCell(0, 4).bottomBorderWidth = 0.01f;
          table1.Add(0, 5, "Nurse’s name:", styleBold);

          table1.Add(2, 4, " ", styleData);
          table1.GetCell(2, 4).bottomBorderWidth = 0.01f;
          table1.Add(2, 5, "Nurse’s signature:", styleBold);

          table1.Add(4, 4, " ", styleData);
          table1.GetCell(4, 4).bottomBorderWidth = 0.01f;
          table1.Add(4, 5, "Date:", styleBold);

          table.Print(e.Graphics, ref rect);

          // Moves to the next client only when one remains. With 2 clients, page 3 sees 2 - 0 = 2
          // and continues to page 4. Page 6 sees 2 - 1 = 1 and leaves HasMorePages false, which
          // ends the job.
          if (clients_.Count - currentClient > 1)
          {
            currentClient++;
            e.HasMorePages = true;
          }
        }
      }
    }
  }
}
