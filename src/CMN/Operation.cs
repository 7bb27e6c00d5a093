/*
 * Holds one dated enrolment event of a client, with typed readers over its columns, and loads the
 * events of some or all clients. Load reads the rows in date order and indexes them by id. It then
 * lets the schedule, diagnosis and care-plan loaders attach their data to the matching operations
 * through that index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CMN
{
    /// <summary>
    /// One dated event of a client's enrolment (table operations).
    /// </summary>
    public class Operation : DBItem<Operation>
    {
        public enum Type
        {
            /// <summary>
            /// These numbers are what the oper column stores. 17 and 18 have no member, so for such
            /// a row OperName prints the bare number.
            /// </summary>
            Enrolled = 1, Discharged = 2, Death = 3, OnHold = 4, OffHold = 5, Refused = 6, AcuteCare = 7,
            ChangeLevel = 8, FollowUp = 9, CCSPFollowUp = 10, ChangeEVNENIALevel = 11, SetPartDay = 12,
            SetFullDay = 13, ChangeSchedule = 14, ChangeDiagnosis = 15, ChangeCCP = 16, ICD10 = 19
        }

        public Operation() { }

        /// <summary>
        /// Sets only the type and client; the date and other columns are left to the caller.
        /// </summary>
        public Operation(Type oper, uint client)
        {
            set("oper", (uint)oper);
            set("client", client);
        }

        public Type Oper { get { return (Type)getUInt("oper"); } }
        public string OperName { get { return Oper.ToString(); } }
        public uint ClientId { get { return getUInt("client"); } }
        public DateTime Date
        {
            // Only the day is kept; the time of day is dropped.
            get { return getDate("date").Date; }
            set { set("date", new DTime(value)); }
        }
        public DTime RealDate { get { return getDate("realdate"); } }
        public uint ProgramId { get { return getUInt("program"); } }
        public uint Level { get { return getUInt("level"); } }
        public uint EVNENIALevel { get { return getUInt("evnenialevel"); } }
        public string Data { get { return getString("data"); } }

        public DayCareWeekSchedule Schedule { get; set; }
        public Sql.BaseObject<ClientICD>.List_t Codes { get; } = new Sql.BaseObject<ClientICD>.List_t();
        public CCP CCP { get; set; }

        /// <summary>
        /// Loads the operations of the given clients (every client when null) in date order, with
        /// their schedules, diagnoses and care plans attached.
        /// </summary>
        public static bool Load(IDbConnection conn, IDbTransaction tran, List<uint> clientIds, List_t result, ref string err)
        {
            string q = "select * from " + DBTable;
            // Adds one numbered parameter per id; for example, ids 5 and 9 give "client in
            // (@c0,@c1)". A null list reads every client.
            if (clientIds != null)
                q += " where client in (" + string.Join(",", clientIds.Select((c, i) => "@c" + i)) + ")";
            // sort and then id order operations on the same day, so they come back in a fixed
            // order.
            IDbCommand cmd = SqlMacros.QueryCommand(q + " order by date, sort, id", conn, tran);
            for (int i = 0; clientIds != null && i < clientIds.Count; i++)
                Global.AddParameter(cmd, "@c" + i, clientIds[i]);

            Dict_t dict = new Dict_t();
            bool ok = LoadList(cmd, result);
            if (ok)
            {
                foreach (Operation o in result) dict[o.Id] = o;
                // The three loaders run only after the rows loaded, and each runs only if the one
                // before it succeeded.
                ok = DayCareWeekSchedule.Load(conn, dict, clientIds) && ClientICD.Load(conn, dict, clientIds)
                    && CCP.Load(conn, dict, clientIds);
            }
            // err is set only on failure, and result keeps whatever rows were read.
            if (!ok) err = "Cannot load the operations of the clients";
            return ok;
        }
    }
}
