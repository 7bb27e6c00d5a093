/*
 * Prints two landscape reports through page callbacks: a sign list of clients who have a visit on
 * a given date, and a list of clients active on the filter date. Each PrintPage call prints the
 * title and measures the height left below it. It fits as many double-height client rows as that
 * height allows, then advances the currentClient cursor and asks for another page while clients
 * remain. The sign list gets its data from its constructor, and the full list loads its data in
 * PreloadData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Data.SqlTypes;
using System.Linq;
using EVNENIA.Report.Tool2;
using TELBELIA.DomainModel.Common;
using Sql;
using Common;

namespace Reports
{
   /// <summary>
   /// Shows the same columns as SignList as one flat sequence without groups. Row numbers run on
   /// across pages, and the page size comes from the printable height.
   /// </summary>
   public class SignList1 : EVNENIA.PrintReportWithFilter
   {
      DateTime dt_;

      /// <summary>
      /// clients_ and visits_ are parallel: index i holds a client and that client's first visit on
      /// the date.
      /// </summary>
      List<EVNENIAClientInfo> clients_ = new List<EVNENIAClientInfo>();
      List<Visit> visits_ = new List<Visit>();

      String styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
      String style = "fontFamily:Arial;fontSize:10";
      String styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
      Pen pen = new Pen(Brushes.Black, 0.01f);

      /// <summary>
      /// Index of the first client for the next page. It carries over between PrintPage calls.
      /// </summary>
      int currentClient = 0;

      public SignList1() : base("Sign List1")
      {
         Landscape = true;
      }

      public SignList1(List<Visit> visits, List<EVNENIAClientInfo> clients, DateTime dt) : this()
      {
         dt_ = dt.Date;
         foreach (EVNENIAClientInfo client in clients)
         {
            Visit visit = visits.FirstOrDefault(v => v.ClientId == client.ClientId && v.Date == dt.Date);
            if (visit == null)
               continue;
            clients_.Add(client);
            visits_.Add(visit);
         }
      }

      /// <summary>
      /// Returns false without loading anything; the rows come only from the filtering constructor.
      /// </summary>
      public override bool PreloadData(IDbConnection conn) { return false; }

      public override void PrintPage(PrintPageEventArgs e)
      {
         float y = PageBounds.Top;
         Table table = new Table();
         table.Location = new PointF(PageBounds.Left, y + 0.1f);
         table.Width = this.PageBounds.Width;
         table.margin = 0;
         RectangleF bounds = new RectangleF();

         table.AddObjectRow(0, table.Rows.Count, new object[] { "Sign List on " + DTime.ToMMddyyyy(dt_, "/"), styleBold }, e.Graphics);
         // Printing the title first fills bounds, so the client rows are placed below its bottom
         // edge.
         table.Print(e.Graphics, ref bounds);

         y = bounds.Bottom;

         var remainHeight = PageBounds.Height - y;
         // A run that starts again at page 1 restarts from the first client instead of continuing
         // from the last run's cursor.
         if (this.CurrentPage == 1)
         {
            currentClient = 0;
         }

         float rowHeight = 0.2f;

         // One rowHeight is kept for the header, and each client row takes two. For example, with
         // 7.5 units left, (7.5 - 0.2) / 0.2 / 2 = 18.25, truncated to 18. The count is then
         // capped at the clients not yet printed, so an empty list gives 0 rows.
         int rowsPerPage = (int)((remainHeight - rowHeight) / rowHeight / 2);
         if (rowsPerPage > clients_.Count - currentClient)
            rowsPerPage = clients_.Count - currentClient;
         Table table1 = table.AddTable(0, 11, rowsPerPage);
         table1.Width = table.Width;
         table1.Add(0, 0, "", styleBold);
         table1.Add(1, 0, "Client's Name", styleBold);
         table1.Add(2, 0, "Signature", styleBold);
         table1.Add(3, 0, "Driver", styleBold);
         table1.Add(4, 0, "", styleBold);
         table1.Add(5, 0, "Phone", styleBold);
         table1.Add(6, 0, "Address", styleBold);
         table1.Add(7, 0, "Room", styleBold);
         table1.Add(8, 0, "City", styleBold);
         table1.Add(9, 0, "State", styleBold);
         table1.Add(10, 0, "Zip", styleBold);
         table1.Rows[0].Height = rowHeight;

         // Column 2, Signature, is not fitted to its cells as the other columns are.
         for (int c = 0; c < table1.Columns.Count; c++)
         {
            table1.GetCell(c, 0).outerBorderWidth = 0.01f;
            if (c != 2)
               table1.Columns[c].AdjustWidthByCell(0, e.Graphics);
         }

         for (int n = 0; n < rowsPerPage; n++)
         {
            EVNENIAClientInfo client = clients_[currentClient + n];
            Visit visit = visits_[currentClient + n];
            CancelReason reason = visit.Status == Visit.Statuses.Cancelled ? CancelReason.Find(visit.Shift) : null;

            table1.Add(0, n + 1, (currentClient + n + 1).ToString(), style + ";align:center");
            String name = client.FullName;
            // Only names longer than 16 characters are split at ", " onto two lines.
            if (name.Length > 16)
               name = name.Replace(", ", "\n");
            table1.Add(1, n + 1, name, styleTitle + ";align:center");
            table1.Add(2, n + 1, reason == null ? "" : reason.Name, style + ";align:center");
            table1.Add(3, n + 1, "", style + ";align:center");   //Driver
            table1.Add(4, n + 1, visit.Shift, style + ";align:center");
            // Same trim and line break of the two phone numbers as in SignList.
            String phone = (client.ContactInfo.Phone1 + ", " + client.ContactInfo.Phone2).Trim(',', ' ', '-', '(', ')');
            phone = phone.Replace(", ", "\n");
            table1.Add(5, n + 1, phone, style + ";align:center");
            String address = client.ContactInfo.Address ?? "";
            // No comma at or after the midpoint leaves the address on one line.
            int sep = address.IndexOf(',', address.Length / 2);
            if (sep > 0)
               address = address.Substring(0, sep + 1).Trim() + "\n" + address.Substring(sep + 1);
            table1.Add(6, n + 1, address, style + ";align:center");
            table1.Add(7, n + 1, client.ContactInfo.Room, style + ";align:center");
            table1.Add(8, n + 1, client.ContactInfo.City, style + ";align:center");
            table1.Add(9, n + 1, client.ContactInfo.State, style + ";align:center");
            table1.Add(10, n + 1, client.ContactInfo.Zip, style + ";align:center");
            // Double height matches the two rowHeights per client that rowsPerPage assumed.
            table1.Rows[n + 1].Height = rowHeight * 2;

            for (int c = 0; c < table1.Columns.Count; c++)
            {
               table1.GetCell(c, n + 1).outerBorderWidth = 0.01f;
               if (c != 2)
                  table1.Columns[c].AdjustWidthByCell(n + 1, e.Graphics);
            }
         }

         table.Print(e.Graphics, ref bounds);

         // The cursor moves and another page is requested only when clients remain past this page.
         // Otherwise printing ends here.
         if ((clients_.Count - currentClient) > rowsPerPage)
         {
            currentClient += rowsPerPage;
            e.HasMorePages = true;
         }
      }
   }

   /// <summary>
   /// Lists active clients for the filter date with contact columns. Paging works as in SignList1,
   /// but there are no visits and no Signature or Driver columns.
   /// </summary>
   public class FullClientList : EVNENIA.PrintReportWithFilter
   {
      DateTime dt_;

      Client.List_t clients_ = new Client.List_t();

      String styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
      String style = "fontFamily:Arial;fontSize:10";
      String styleSmall = "fontFamily:Arial;fontSize:8;align:center";
      String styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
      String styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
      String styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
      Pen pen = new Pen(Brushes.Black, 0.01f);

      int currentClient = 0;
      float rowHeight = 0.2f;
      float sepWidth = 0.3f;

      public FullClientList() : base("Full Client List")
      {
         Landscape = true;
      }

      /// <summary>
      /// Takes the date from the filter, fills clients_ for it, and returns whatever
      /// LoadActiveClients reports.
      /// </summary>
      public override bool PreloadData(IDbConnection conn)
      {
         dt_ = DateFilter.GetDate;
         return Client.LoadActiveClients(dt_, clients_);
      }

      public override void PrintPage(PrintPageEventArgs e)
      {
         float y = PageBounds.Top;
         Table table = new Table();
         table.Location = new PointF(PageBounds.Left, y + 0.1f);
         table.Width = this.PageBounds.Width;
         table.margin = 0;
         RectangleF bounds = new RectangleF();

         table.AddObjectRow(0, table.Rows.Count, new object[] { "Client's List on " + DTime.ToMMddyyyy(dt_, "/"), styleBold }, e.Graphics);
         table.Print(e.Graphics, ref bounds);

         y = bounds.Bottom;

         var remainHeight = PageBounds.Height - y;
         if (this.CurrentPage == 1)
         {
            currentClient = 0;
         }

         float rowHeight = 0.2f;

         // Same fit as SignList1: the header takes one rowHeight, and each client takes two.
         int rowsPerPage = (int)((remainHeight - rowHeight) / rowHeight / 2);
         if (rowsPerPage > clients_.Count - currentClient)
            rowsPerPage = clients_.Count - currentClient;
         Table table1 = table.AddTable(0, 8, rowsPerPage);
         table1.Width = table.Width;
         table1.Add(0, 0, "", styleBold);
         table1.Add(1, 0, "Client's Name", styleBold);
         table1.Add(2, 0, "Phone", styleBold);
         table1.Add(3, 0, "Address", styleBold);
         table1.Add(4, 0, "Room", styleBold);
         table1.Add(5, 0, "City", styleBold);
         table1.Add(6, 0, "State", styleBold);
         table1.Add(7, 0, "Zip", styleBold);
         table1.Rows[0].Height = rowHeight;

         for (int c = 0; c < table1.Columns.Count; c++)
         {
            table1.GetCell(c, 0).outerBorderWidth = 0.01f;
            // Column 3, Address, is left out of width fitting.
            if (c != 3)
               table1.Columns[c].AdjustWidthByCell(0, e.Graphics);
         }

         for (int n = 0; n < rowsPerPage; n++)
         {
            Client client = clients_[currentClient + n];
            table1.Add(0, n + 1, (currentClient + n + 1).ToString(), style + ";align:center");
            String name = client.FullName;
            if (name.Length > 16)
               name = name.Replace(", ", "\n");
            table1.Add(1, n + 1, name, styleTitle + ";align:center");
            // Contact fields are read by name from the client record rather than from a contact
            // object.
            String phone = (client.getString("Phone1") + ", " + client.getString("Phone2")).Trim(',', ' ', '-', '(', ')');
            phone = phone.Replace(", ", "\n");
            table1.Add(2, n + 1, phone, style + ";align:center");
            String address = client.getString("r_address");
            int sep = address.IndexOf(',', address.Length / 2);
            if (sep > 0)
               address = address.Substring(0, sep + 1).Trim() + "\n" + address.Substring(sep + 1);
            table1.Add(3, n + 1, address, style + ";align:center");
            table1.Add(4, n + 1, client.getString("r_room"), style + ";align:center");
            table1.Add(5, n + 1, client.getString("r_city"), style + ";align:center");
            table1.Add(6, n + 1, client.getString("r_state"), style + ";align:center");
            table1.Add(7, n + 1, client.getString("r_zip"), style + ";align:center");
            table1.Rows[n + 1].Height = rowHeight * 2;

            for (int c = 0; c < table1.Columns.Count; c++)
            {
               table1.GetCell(c, n + 1).outerBorderWidth = 0.01f;
               if (c != 3)
                  table1.Columns[c].AdjustWidthByCell(n + 1, e.Graphics);
            }
         }

         table.Print(e.Graphics, ref bounds);

         if ((clients_.Count - currentClient) > rowsPerPage)
         {
            currentClient += rowsPerPage;
            e.HasMorePages = true;
         }
      }
   }
}
