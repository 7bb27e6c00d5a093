/*
 * Represents one row of the client_visits table, reading and writing its columns through the
 * IdObject getters and setters. Visits in a date range can be loaded into a flat list or into a
 * dictionary grouped by client and then by day. Each Update method runs a single-row UPDATE by
 * id_. Only when that succeeds does it copy the new values into the in-memory fields, so a failure
 * leaves the object as it was. Failures are reported through the ref err string and a false
 * return, and exceptions are caught and prefixed to err.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Sql;
using CMN;

namespace EVNENIA
{
    public class Visit : IdObject<Visit>
    {
        protected override string DBTable() { return "client_visits"; }

        /// <summary>
        /// Stored as an unsigned number in the status column, using the enum's default values:
        /// Planned 0, Visited 1, Cancelled 2.
        /// </summary>
        public enum Statuses { Planned, Visited, Cancelled };
        public string CancelComment { get { return getString("cancelComment"); } }
        /// <summary>
        /// Produces the shift, then " - ", then the day formatted by DTime.ToMMddyyyy.
        /// </summary>
        public string ShiftDate { get { return string.Format("{0} - {1}", Shift, DTime.ToMMddyyyy(Date)); } }

		public class DateDict_t : Dictionary<DateTime, Visit> { }
        /// <summary>
        /// The outer key is the client id and the inner key is the day, so a client can have only
        /// one visit per day.
        /// </summary>
        public class ClientDateDict_t : Dictionary<uint, DateDict_t>
		{
            /// <summary>
            /// Flattens all days of all clients into one list, following the dictionary's
            /// enumeration order.
            /// </summary>
            public List_t ToList()
            {
                var list = new List_t();
                foreach (var clId in Keys)
                    list.AddRange(this[clId].Values);
                return list;
            }
            public void Add(List_t visits)
            {
                foreach(var v in visits) Add(v);
            }
            public void Add(Visit v)
            {
                // Visits that are null or have no client are skipped silently.
                if (v == null || v.ClientId == 0) return;
                if (!ContainsKey(v.ClientId))
                    this[v.ClientId] = new DateDict_t();
                // A second visit for the same client and day overwrites the first one.
                this[v.ClientId][v.Date] = v;
            }
		}
        /// <summary>
        /// Sets the fields in memory only. The visit has no row until it is saved elsewhere.
        /// </summary>
        public Visit(DateTime dt, uint client, string shift)
        {
            set("date", new DTime(dt));
            set("client", client);
            set("shift", shift);
        }
        public Visit() { }
		/// <summary>
		/// Both bounds are cut to the day and the range is inclusive at both ends.
		/// </summary>
		public static new bool LoadList(DateTime from, DateTime to, IDbConnection conn, IDbTransaction tran, Visit.List_t results)
		{
            var qTxt = "select * from client_visits where date >= {0} and date <= {1}";
            qTxt = string.Format(qTxt, from.Date.SqlValue(), to.Date.SqlValue());
            return LoadList(qTxt.QueryCommand(conn, tran), results);
		}
		/// <summary>
		/// Loads a flat list, then groups it into results. Visits already in results are kept
		/// unless they share a client and day with a loaded one.
		/// </summary>
		public static bool LoadList(DateTime from, DateTime to, IDbConnection conn, IDbTransaction tran, ClientDateDict_t results)
		{
            List_t list = new List_t();
            var res = LoadList(from, to, conn, tran, list);
            results.Add(list);

            return res;
        }
        #region NewRegion
        public bool DriverSign1 { get { return getBool("driversign1"); } }
        public bool DriverSign2 { get { return getBool("driversign2"); } }
        public uint CancelMIF { get { return getUInt("absentMIF"); } }
        public uint CancelCCNF { get { return getUInt("absentCCNF"); } }
        /// <summary>
        /// Derives the status for a driver change. An empty or null shift gives Planned. With no
        /// driver, the status is Planned when the shift is a scheduled shift and Cancelled
        /// otherwise, for example when the shift holds a cancel code. With a driver, a Planned
        /// visit becomes Visited. In all other cases the status stays the same, so a Cancelled
        /// visit that gets a driver remains Cancelled.
        /// </summary>
        uint ChangedStatus(uint driver)
        {
            var newStatus = (uint)Status;
            var scheduleShifts = new System.Collections.Generic.List<string>(Versions.Current.AllShifts());
            if (Shift == "" || Shift == null)
            {
                newStatus = (uint)Statuses.Planned;
            }
            else if (driver == 0)
            {
                if (scheduleShifts.Contains(Shift))
                    newStatus = (uint)Statuses.Planned;
                else
                    newStatus = (uint)Statuses.Cancelled;
            }
            else if (driver > 0 && Status == Statuses.Planned)
            {
               newStatus = (uint)Statuses.Visited; 
            }
            return newStatus;
        }
        public uint Driver
        {
            get { return getUInt("driver"); }
            set { set("driver", value); }
        }
        public uint ClientId { get { return getUInt("client"); } }
        public Statuses Status
        {
            get { return (Statuses)getUInt("status"); }
            set { set("status", (uint)value); }
        }
        /// <summary>
        /// The time of day is dropped, so this value can serve as a per-day dictionary key.
        /// </summary>
        public DateTime Date { get { return getDate("date").Date.Date; } }
        public string Shift
        {
            get { return getString("shift"); }
            set { set("shift", value); }
        }
        /// <summary>
        /// Driver 0 is written to the database as null but stored in memory as 0. The status from
        /// ChangedStatus is saved in the same UPDATE.
        /// </summary>
        public bool UpdateDriver(uint driver, IDbConnection conn, IDbTransaction tran, ref string err)
        {
            try
            {
                var status = ChangedStatus(driver);
                var cmdTxt = string.Format("update client_visits set driver = {0},status = {1} where id = {2}",
                        (driver > 0 ? driver.ToString() : "null"), status, id_);
                if (cmdTxt.QueryCommand(conn, tran).ExecuteOnRow(ref err))
                {
                    set("status", status);
                    set("driver", driver);
                    return true;
                }
            }
            catch (Exception e)
            {
                err = "Error: " + e.Message + "\n" + err;
            }
            return false;
        }
        /// <summary>
        /// False is written to the database as null but stored in memory as 0.
        /// </summary>
        public bool UpdateDriverSigns(bool sign1, bool sign2, IDbConnection conn, IDbTransaction tran, ref string err)
        {
            try
            {
                var cmdTxt = string.Format("update client_visits set driversign1 = {0},driversign2= {1} where id = {2}",
                        (sign1 ? "1" : "null"), (sign2 ? "1" : "null"), id_);
                if (cmdTxt.QueryCommand(conn, tran).ExecuteOnRow(ref err))
                {
                    set("driversign1", sign1 ? 1 : 0);
                    set("driversign2", sign2 ? 1 : 0);
                    return true;
                }
            }
            catch (Exception e)
            {
                err = "Error: " + e.Message + "\n" + err;
            }
            return false;
        }
        /// <summary>
        /// Allowed only on a Cancelled visit. Letter 0 clears the column to null.
        /// </summary>
        public bool UpdateCancelMIF(uint letter, IDbConnection conn, IDbTransaction tran, ref string err)
        {
            try
            {
                if (Status != Statuses.Cancelled)
                {
                    err = "Cann't create cancel MIF while visit not set to CANCELED";
                    return false;
                }
                var cmdTxt = string.Format("update client_visits set absentMIF = {0} where id = {1}",
                        (letter > 0 ? letter.ToString() : "null"), id_);
                if (cmdTxt.QueryCommand(conn, tran).ExecuteOnRow(ref err))
                {
                    set("absentMIF", letter);
                    return true;
                }
            }
            catch (Exception e)
            {
                err = "Error: " + e.Message + "\n" + err;
            }
            return false;
        }
        /// <summary>
        /// Follows the same rules as UpdateCancelMIF, applied to the absentCCNF column.
        /// </summary>
        public bool UpdateCancelCCNF(uint letter, IDbConnection conn, IDbTransaction tran, ref string err)
        {
            try
            {
                if (Status != Statuses.Cancelled)
                {
                    err = "Cann't create cancel CCNF while visit not set to CANCELED";
                    return false;
                }
                var cmdTxt = string.Format("update client_visits set absentCCNF = {0} where id = {1}",
                        (letter > 0 ? letter.ToString() : "null"), id_);
                if (cmdTxt.QueryCommand(conn, tran).ExecuteOnRow(ref err))
                {
                    set("absentCCNF", letter);
                    return true;
                }
            }
            catch (Exception e)
            {
                err = "Error: " + e.Message + "\n" + err;
            }
            return false;
        }
        /// <summary>
        /// The comment is quoted by SqlValue before it is formatted into the statement.
        /// </summary>
        public bool UpdateCancelComment(string comment, IDbConnection conn, IDbTransaction tran, ref string err)
        {
            try
            {
                var cmdTxt = string.Format("update client_visits set cancelComment = {0} where id = {1}",
                        comment.SqlValue(), id_);
                if (cmdTxt.QueryCommand(conn, tran).ExecuteOnRow(ref err))
                {
                    set("cancelComment", comment);
                    return true;
                }
            }
            catch (Exception e)
            {
                err = "Error: " + e.Message + "\n" + err;
            }
            return false;
        }
        /// <summary>
        /// Clears the driver, stores the reason code in the shift column and marks the visit
        /// Cancelled. A later UpdateDriver(0) keeps it Cancelled as long as that code is not one of
        /// the scheduled shifts.
        /// </summary>
        public bool UpdateCancel(CancelReason cr, IDbConnection conn, IDbTransaction tran, ref string err)
        {
            try
            {
                var cmdTxt = string.Format("update client_visits set driver = null , shift = {0},status = {1} where id = {2}",
                        cr.Code.SqlValue(), (uint)Statuses.Cancelled, id_);
                if (cmdTxt.QueryCommand(conn, tran).ExecuteOnRow(ref err))
                {
                    set("shift", cr.Code);
                    set("status", (uint)Statuses.Cancelled);
                    set("driver", 0);
                    return true;
                }
            }
            catch (Exception e)
            {
                err = "Error: " + e.Message + "\n" + err;
            }
            return false;
        }
        /// <summary>
        /// Writes the shift and status exactly as given, without consulting ChangedStatus or the
        /// driver.
        /// </summary>
        public bool UpdateStatus(string shift, Statuses status, IDbConnection conn, IDbTransaction tran, ref string err)
        {
            try
            {
                var cmdTxt = string.Format("update client_visits set shift = {0},status ={1} where id = {2}",
                        shift.SqlValue(), (uint)status, id_);
                if (cmdTxt.QueryCommand(conn, tran).ExecuteOnRow(ref err))
                {
                    set("shift", shift);
                    set("status", (uint)status);
                    return true;
                }
            }
            catch (Exception e)
            {
                err = "Error: " + e.Message + "\n" + err;
            }
            return false;
        }
		#endregion
	}
}
