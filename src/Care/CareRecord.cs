/*
 * Represents one dated care entry for a client, kept as a row of the care_items table through the
 * inherited get/set value store. The full constructor fills every column: the recording user comes
 * from the argument or else the current user, and the record time is the moment of construction.
 * LoadListByClient reads back one group's rows for one client within an inclusive date range, and
 * the properties read single columns back out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Sql;

#nullable enable

namespace Care
{
    public class CareRecord : IdObject<CareRecord>
    {
        /// <summary>
        /// Two-level lookup: an outer uint key, then a date, leading to one record.
        /// </summary>
        public class TypedDateDict_t : Dictionary<uint, Dictionary<DateTime, CareRecord>> { };

        /// <summary>
        /// These numbers are stored as uint in the ugroup column, so changing them would detach
        /// rows already saved.
        /// </summary>
        public enum Group
        {
            Medical = 1,
            APR = 2
        };

        public override bool AddUserRec()
        {
            return true;
        }
        /// <summary>
        /// The date is stored wrapped in DTime; when us is null the current user's id is recorded
        /// instead.
        /// </summary>
        public CareRecord(
            uint type,
            System.DateTime date,
            uint client,
            string status,
            Group group,
            CMN.User? us)
        {
            set("status", status);
            set("client", client);
            set("date", new DTime(date));
            set("type", type);
            set("userrec", us == null ? CMN.User.Current.Id : us.Id);
            set("daterec", DTime.Now);
            set("ugroup", (uint)group);
        }

        public CareRecord()
        {
        }

        public uint UGroup
        {
            get { return getUInt("ugroup"); }
        }

        protected override string DBTable()
        {
            return "care_items";
        }

        /// <summary>
        /// Both bounds are inclusive, so a record dated exactly on from or to is returned; the
        /// result is whatever LoadList reports.
        /// </summary>
        public static bool LoadListByClient(Group group, IDbConnection conn, IDbTransaction tran, System.DateTime from, System.DateTime to, uint client, List_t result)
        {
            string qq =
                String.Format("select * from care_items where ugroup = {3} and client = {0} and date>={1} and date <={2}",
                client, SqlMacros.SqlValue(from), SqlMacros.SqlValue(to), (uint)group);
            return LoadList(SqlMacros.QueryCommand(qq, conn, tran), result);            
        }
        public string Status
        {
            get { return getString("status"); }
            set { set("status", value); }
        }
        public uint TypeId
        {
            get { return getUInt("type"); }
        }
        public uint ClientId
        {
            get { return getUInt("client"); }
        }
        public DateTime Date
        {
            // Only the date part is returned, so any time of day is dropped.
            get { return getDate("date").Date; }
        }
        public DateTime DateRecord
        {
            get { return getDate("daterec").Value; }
        }

        public CMN.User User
        {
            get
            {
                // The user is looked up on every access rather than cached.
                uint userId = getUInt("userrec");
                return CMN.User.GetUser(userId);
            }
        }
    }
}
