/*
 * Wraps a Client as a read-only view of its contact data, states and operations. Contact details
 * are copied once in the constructor. Activities and Operations are built on their first read and
 * cached, so later changes to the client's states or operations do not show in this instance. The
 * date queries ask the client for its state on that day at each call. Schedules are wrapped in
 * EVNENIAClientSchedule, which forwards to the DayCareWeekSchedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Billing;

namespace TELBELIA.DomainModel.Common
{
    public enum EVNENIAOperationType { Present, Leave }

    public class EVNENIAClientSchedule
    {
        DayCareWeekSchedule schedule_;

        public EVNENIAClientSchedule(DayCareWeekSchedule s) { schedule_ = s; }

        public string Text { get { return schedule_.Text(); } }
        /// <summary>
        /// The seven shift codes, Sunday first.
        /// </summary>
        public string WeekPlan { get { return string.Concat(Enumerable.Range(0, 7).Select(d => schedule_.WeekPlan(d))); } }
        public string Planned(DateTime dt) { return schedule_.Planned(dt); }
    }

    /// <summary>
    /// A dated event of a client: an enrolment (Present) or a discharge (Leave), a program or a schedule.
    /// </summary>
    public class EVNENIAClientOperation
    {
        public DateTime Date { get; set; }
        public int? ProgramId { get; set; }
        public EVNENIAClientSchedule Schedule { get; set; }
        /// <summary>
        /// Null for an operation that is neither an enrolment nor a discharge or death.
        /// </summary>
        public EVNENIAOperationType? OperationId { get; set; }
    }

    public class EVNENIAContactInfo
    {
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Address { get; set; }
        public string Room { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
    }

    public class EVNENIAProviderInfo
    {
        public int ProgramId { get; set; }
        public string Type { get; set; }

        public static IEnumerable<EVNENIAProviderInfo> All
        {
            // Makes new info objects each time it is enumerated, casting each provider's DBId to
            // int.
            get { return MedicaidProvider.All.Values.Select(p => new EVNENIAProviderInfo { ProgramId = (int)p.DBId, Type = p.ProviderType.ToString() }); }
        }
    }

    /// <summary>
    /// The view of a client the attendance sheets and visit planning work on, taken from the client's
    /// row, operations and states.
    /// </summary>
    public class EVNENIAClientInfo
    {
        Client client_;
        List<EVNENIAClientOperation> activities_, operations_;

        public EVNENIAClientInfo(Client c)
        {
            client_ = c;
            // Copied once, so later edits to the client's phone or address are not reflected.
            ContactInfo = new EVNENIAContactInfo
            {
                Phone1 = c.getString("Phone1"), Phone2 = c.getString("Phone2"), Address = c.getString("r_address"),
                Room = c.getString("r_room"), City = c.getString("r_city"), State = c.getString("r_state"), Zip = c.getString("r_zip")
            };
        }

        /// <summary>
        /// The days the client became active or stopped being so, built at the first read.
        /// </summary>
        List<EVNENIAClientOperation> LoadActivities()
        {
            var list = new List<EVNENIAClientOperation>();
            bool? active = null;
            foreach (ClientState s in client_.States)
            {
                // active starts as null, so the first state always adds an entry. States active,
                // active, inactive, active give Present, Leave, Present, each dated on the first
                // day of its run.
                if (active != s.IsActive)
                    list.Add(new EVNENIAClientOperation { Date = s.From.Date, OperationId = s.IsActive ? EVNENIAOperationType.Present : EVNENIAOperationType.Leave });
                active = s.IsActive;
            }
            return list;
        }

        List<EVNENIAClientOperation> LoadOperations()
        {
            return client_.Operations.Select(o => new EVNENIAClientOperation
            {
                Date = o.Date,
                ProgramId = o.ProgramId != 0 ? (int?)o.ProgramId : null,
                Schedule = o.Schedule == null ? null : new EVNENIAClientSchedule(o.Schedule),
                OperationId = o.Oper == CMN.Operation.Type.Enrolled ? EVNENIAOperationType.Present
                    : o.Oper == CMN.Operation.Type.Discharged || o.Oper == CMN.Operation.Type.Death ? EVNENIAOperationType.Leave : (EVNENIAOperationType?)null
            }).ToList();
        }

        public int ClientId { get { return (int)client_.Id; } }
        public string LastName { get { return client_.LastName; } }
        public string FirstName { get { return client_.FirstName; } }
        public string FirstMidName { get { return client_.FirstMidName; } }
        public string FullName { get { return client_.FullName; } }
        public string FullNameFirst { get { return FirstMidName + " " + LastName; } }
        public uint GroupId { get { return client_.GroupId; } }
        public string TransportationMemberId { get { return client_.TransportationMemberId; } }
        public int TransportationId { get { return (int)client_.getUInt("transport"); } }
        public EVNENIAContactInfo ContactInfo { get; private set; }
        /// <summary>
        /// Built on first read, then the same list is returned on every later read.
        /// </summary>
        public List<EVNENIAClientOperation> Activities { get { return activities_ ?? (activities_ = LoadActivities()); } }
        public List<EVNENIAClientOperation> Operations { get { return operations_ ?? (operations_ = LoadOperations()); } }

        /// <summary>
        /// With no state on that day the client counts as inactive.
        /// </summary>
        public bool IsActive(DateTime dt) { ClientState s = client_.GetState(dt); return s != null && s.IsActive; }
        public bool IsOnHold(DateTime dt) { ClientState s = client_.GetState(dt); return s != null && s.IsHold; }
        /// <summary>
        /// Gives 0 when there is no state on that day.
        /// </summary>
        public int EVNENIALevelOn(DateTime dt) { ClientState s = client_.GetState(dt); return s == null ? 0 : (int)s.EVNENIALevel; }

        public EVNENIAClientSchedule ScheduleOn(DateTime dt)
        {
            ClientState s = client_.GetState(dt);
            // Returns a new wrapper at each call, or null when there is no state or it has no
            // schedule.
            return s == null || s.Schedule == null ? null : new EVNENIAClientSchedule(s.Schedule);
        }

        public EVNENIAClientOperation ProgramOn(DateTime dt)
        {
            ClientState s = client_.GetState(dt);
            // Date is the start of the state that covers dt, not dt itself.
            return s == null || s.Program == null ? null : new EVNENIAClientOperation { Date = s.From.Date, ProgramId = (int)s.Program.DBId };
        }
    }
}
