/*
 * Gathers every visit in a date range and packs the visiting clients, their part-day and full-day
 * operations and their visits into one record. That record is sent to "transport" as a package
 * named "adhvisits_" plus the db argument. The lists are built in one pass over the clients, and
 * each packed sub-record is keyed by the client's SSNReport. The ui flag decides whether the
 * outcome is reported to the user.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CMN;
using MySql.Data.MySqlClient;
using Sql = Sql.Sql;

namespace EVNENIA
{
    public class SendToTransport
    {
        public static void Send(string db, DateTime from, DateTime to, bool ui = true, int checkExistingPackages = 0)
        {
			var record = new Record();
			record["from"] = from;
			record["to"] = to;
            var visits = new System.Collections.Generic.List<object>();
            var clients = new System.Collections.Generic.List<object>();
            var partTime = new System.Collections.Generic.List<object>();

            var visitList = new Visit.ClientDateDict_t();
			// Fills visitList grouped by client id and then by day, using both range ends as
			// passed.
			var res = Visit.LoadList(from, to, CMN.Adapt.Open, null, visitList);
            // Clients that cannot be loaded, or whose SSNReport is not exactly 11 characters long,
            // are dropped together with their visits.
            var clList = visitList.Keys.Select(v => Client.Get(v)).Where(c => c != null && c.SSNReport.Length == 11).ToList();

			foreach (var cl in clList)
            {
                var clRec = new Record();
                clRec["ssn"] = cl.SSNReport;
                clRec["firstname"] = cl.FirstName;
                clRec["lastname"] = cl.LastName;
                clRec["midname"] = cl.MidName;
                clRec["phone1"] = cl.getString("phone1");
                clRec["phone2"] = cl.getString("phone2");
                clRec["r_address"] = cl.getString("r_address");
                clRec["r_city"] = cl.getString("r_city");
                clRec["r_state"] = cl.getString("r_state");
                clRec["r_zip"] = cl.getString("r_zip");
                clients.Add(clRec.PackRecord());
                // Each set-part-day or set-full-day operation becomes one parttime record. The
                // operation type is sent as its integer enum value.
                var part = cl.Operations.Where(o => o.Oper == Operation.Type.SetPartDay || o.Oper == Operation.Type.SetFullDay);
                if (part.Any())
                {
                    foreach (var op in part)
                    {
                        var pRec = new Record();
                        pRec["ssn"] = cl.SSNReport;
                        pRec["date"] = op.Date;
                        pRec["oper"] = (int)op.Oper;
                        partTime.Add(pRec.PackRecord());
                    }
                }

                // Every client in clList came from visitList's keys, so this lookup finds an
                // entry. Each entry has at most one visit per date.
                var list = visitList[cl.Id].Select(d => d.Value).ToList();
                foreach (var vis in list)
                {
                    var rec = new Record();
                    rec["ssn"] = cl.SSNReport;
                    rec["date"] = vis.Date;
                    // Status is sent as its integer value: 0 Planned, 1 Visited, 2 Cancelled.
                    rec["status"] = (int)vis.Status;
                    rec["shift"] = vis.Shift;
                    rec["cancelComment"] = vis.CancelComment;
                    visits.Add(rec.PackRecord());
                }
            }

            // SendPackage fills this with its error text, which is shown on failure when ui is
            // set.
            var err = "";
            record["clients"] = clients.ToArray().PackTypeObjectList();
            record["visits"] = visits.ToArray().PackTypeObjectList();
            record["parttime"] = partTime.ToArray().PackTypeObjectList();
            // The outcome is shown in a message box only when the ui flag is set.
            if (FTPData.SendPackage("transport", "adhvisits_" + db, record, ref err, ui, 2))
            {
                if (ui) MessageBox.Show("Sent");
            }
            else if (ui)
            {
                MessageBox.Show(err);
            }
        }
    }
}
