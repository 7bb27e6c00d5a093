/*
 * Builds a landscape sign-in sheet for one date as a paged document. The filtering constructor
 * keeps each client who has a visit on that date and pairs the client with the first such visit.
 * It sorts each pair into a group key. Create then walks each group and emits pages of at most 18
 * rows, each page with a title, a header row and one row per client. The two dictionaries must be
 * filled together, since Create reads a client and its visit by the same index.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Data.SqlTypes;
using System.Linq;
using Common.Report.Tool3;
using TELBELIA.DomainModel.Common;
using Sql;
using Common;

namespace Reports
{
   public class SignList : Document
   {
      public override String Name { get { return "Sign List"; } }

      /// <summary>
      /// Keyed by group: 1 for GroupId 5, 2 for GroupId 4, 0 for any other. Each list runs parallel
      /// to the list under the same key in visitList_.
      /// </summary>
      Dictionary<uint, List<EVNENIAClientInfo>> clientList_ = new Dictionary<uint, List<EVNENIAClientInfo>>();
      Dictionary<uint, List<Visit>> visitList_ = new Dictionary<uint, List<Visit>>();
      DateTime dt_;

      public SignList() : base()
      {
         Landscape = true;
      }

      public SignList(List<Visit> visits, List<EVNENIAClientInfo> clients, DateTime dt) : this()
      {
         // Only the date part is kept, and VisitsFilter matches visit dates against it.
         dt_ = dt.Date;
         VisitsFilter(clients, visits);
      }

      void VisitsFilter(List<EVNENIAClientInfo> clients, List<Visit> visits)
      {
         // Clearing first makes a repeated call replace the groups rather than add to them.
         clientList_.Clear();
         visitList_.Clear();
         foreach (EVNENIAClientInfo client in clients)
         {
            // Clients with no visit that day are left off the sheet. With several visits, only the
            // first in list order is used.
            Visit visit = visits.FirstOrDefault(v => v.ClientId == client.ClientId && v.Date == dt_.Date);
            if (visit == null)
               continue;
            UInt32 group = 0;
            if (client.GroupId == 5)
               group = 1;
            else if (client.GroupId == 4)
               group = 2;
            // Client and visit go under the same key in the same pass, so index n of both lists
            // stays aligned.
            if (!clientList_.ContainsKey(group))
               clientList_[group] = new List<EVNENIAClientInfo>();
            clientList_[group].Add(client);
            if (!visitList_.ContainsKey(group))
               visitList_[group] = new List<Visit>();
            visitList_[group].Add(visit);
         }
      }

      public override void Create()
      {
         Style style = new Style("fontFamily:Arial;fontSize:10");
         Style styleBold = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold");
         Style styleTitle = new Style("fontFamily:Arial;fontSize:12;fontStyle:bold;align:center");

         // Groups print in dictionary enumeration order, and each starts on a fresh page. Row
         // numbers restart at 1 per group.
         foreach (UInt32 group in clientList_.Keys)
         {
            const Int32 MaxClients = 18;
            // Each pass fills one page with up to MaxClients rows. For example, 40 clients give
            // pages starting at 0, 18 and 36, and the last page has 4 rows.
            for (int i = 0; i < clientList_[group].Count; i += MaxClients)
            {
               Page page = AddPage();
               Table title = page.Table.AppendTable();
               title.Append("Sign List on " + DTime.ToMMddyyyy(dt_, "/"), styleBold);
               Table table = page.Table.AppendTable();
               table.Append("", styleBold, "Client's Name", styleBold, "Signature", styleBold, "Driver", styleBold,
                  "", styleBold, "Phone", styleBold, "Address", styleBold, "Room", styleBold, "City", styleBold,
                  "State", styleBold, "Zip", styleBold);

               for (int n = i; n < (i + MaxClients) && (n < clientList_[group].Count); n++)
               {
                  EVNENIAClientInfo client = clientList_[group][n];
                  Visit visit = visitList_[group][n];
                  // For a cancelled visit the reason is looked up by the visit's Shift, and its
                  // name fills the Signature column. Otherwise that cell stays blank.
                  CancelReason reason = visit.Status == Visit.Statuses.Cancelled ? CancelReason.Find(visit.Shift) : null;

                  String name = client.FullName;
                  name = name.Replace(", ", "\n");

                  // Trimming those characters from both ends drops a dangling separator when one
                  // phone is empty, e.g. "555-1234, " becomes "555-1234". A remaining ", " becomes
                  // a line break.
                  String phone = (client.ContactInfo.Phone1 + ", " + client.ContactInfo.Phone2).Trim(',', ' ', '-', '(', ')');
                  phone = phone.Replace(", ", "\n");
                  String address = client.ContactInfo.Address ?? "";
                  // The address is split at the first comma at or after its midpoint. For "12 Main
                  // St, Apt 3, Springfield" (length 30) the search starts at 15, finds the comma
                  // at 17, and gives "12 Main St, Apt 3," over " Springfield".
                  int sep = address.IndexOf(',', address.Length / 2);
                  if (sep > 0)
                     address = address.Substring(0, sep + 1).Trim() + "\n" + address.Substring(sep + 1);

                  table.Append((n + 1).ToString(), style.Center, name, styleTitle.Center,
                     reason == null ? "" : reason.Name, style.Center, "", style.Center,
                     visit.Shift, style.Center, phone, style.Center,
                     address, style.Center, client.ContactInfo.Room ?? "", style.Center,
                     client.ContactInfo.City ?? "", style.Center, client.ContactInfo.State ?? "", style.Center,
                     client.ContactInfo.Zip ?? "", style.Center);
               }

               // Every column except 2, the Signature column, is sized to its cells, and every
               // cell gets a thin border.
               for (int c = 0; c < table.Columns.Count; c++)
               {
                  if (c != 2)
                  {
                     table.SetColumnWidth(Table.Column.SizePolicy.OnCells, c);
                  }
                  for (int r = 0; r < table.Rows.Count; r++)
                  {
                     table.GetItem(c, r).CellStyle.outerBorderWidth_ = 0.01f;
                  }
               }
            }
         }
      }
   }
}
