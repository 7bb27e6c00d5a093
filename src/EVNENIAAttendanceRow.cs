/*
 * Builds one client's row of an attendance grid, with one cell per day from Start up to one day
 * before the same date in the next month. Each cell's colours come from the weekend, whether the
 * client's latest activity by that day is Present, and the visit for that day. Refresh rebuilds
 * every cell and the row-level Label, HasFollowUp, Allow and Total. The constructor calls it once,
 * and it can be called again with new visits.
 */
using TELBELIA.DomainModel.Common;
using Sql;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

public class EVNENIAAttendanceRow
{
    public class CellInfo
    {
        public string Value { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public bool IsActive { get; set; }
        public bool LeftLine { get; set; }
        public bool RightLine { get; set; }
        public Visit Visit { get; set; } 
    }

    /// <summary>
    /// Keyed by day of month rather than by full date.
    /// </summary>
    private Dictionary<int, CellInfo> cells_ = new Dictionary<int, CellInfo>();

    public EVNENIAAttendanceRow(EVNENIAClientInfo client, DateTime start, List<Visit> visits)
    {
        Client = client;
        FirstMidName = client.FirstMidName;
        LastName = client.LastName;
        Start = start;

        Refresh(visits);
    }

    public DateTime Start { get; set; }
    public EVNENIAClientInfo Client { get; set; }
    public bool HasFollowUp { get; set; }

    public CellInfo GetCell(int day)
    {
        // A day outside the built range gets a fresh blank cell instead of throwing.
        return cells_.ContainsKey(day) ? cells_[day] : new CellInfo();
    }

    public void Refresh(List<Visit> visits)
    {
        // Start = 1 March gives endMonth = 31 March; Start = 15 March gives endMonth = 14 April.
        var n_start = Start.AddMonths(1);
        var endMonth = n_start.AddDays(-1);
        // Only the first visit for each day number is kept.
        var dict_visits = visits.GroupBy(x => x.Date.Day).ToDictionary(x => x.Key, x => x.First());
        // Dates where an activity or operation falls inside the range. Each gets a left border,
        // and the day before the next such date gets a right border. Dates 5 and 12 give left
        // lines on 5 and 12 and a right line on 11.
        var dates = Client.Activities.Select(x => x.Date).Union(Client.Operations.Select(x => x.Date)).Distinct().Where(x => x >= Start && x <= endMonth).OrderBy(x => x).ToList();
        List<DateTime> ln = dates.ToList();
        var rn = dates.Skip(1).Select(d => d.AddDays(-1)).ToList();

        // The latest activity on or before Start is kept so that a Present status begun before the
        // range covers its first days. If there is none, every activity up to endMonth is kept.
        var firstActivity = Client.Activities.LastOrDefault(x => x.Date <= Start);
        var activities = Client.Activities
            .Where(x => (firstActivity == null || x.Date >= firstActivity.Date) && (x.Date <= endMonth))
            .ToList()
            ;

        for (DateTime dt = Start; dt <= endMonth; dt = dt.AddDays(1))
        {
            // Takes the last match in list order, so later entries in Client.Activities win.
            var current_a = activities.LastOrDefault(x => x.Date <= dt);
            Color bc = Color.White;
            if ((dt.DayOfWeek == DayOfWeek.Saturday) || (dt.DayOfWeek == DayOfWeek.Sunday))
                bc = Color.Pink;
            cells_[dt.Day] = new CellInfo()
            {
                BackColor = bc,
                ForeColor = Color.Black,
                IsActive = (current_a != null) && (current_a.OperationId == EVNENIAOperationType.Present),
                Value = string.Empty,
                LeftLine = ln.Contains(dt),
                RightLine = rn.Contains(dt),
                Visit = dict_visits.ContainsKey(dt.Day) ? dict_visits[dt.Day] : null
            };
            // This may replace the weekend or white colours with red or with visit-status colours.
            RecalculateInfo(cells_[dt.Day]);
        }

        // The program comes from the latest operation with a program on or before Start, or else
        // from the first one up to endMonth.
        var programRecord = Client.Operations.LastOrDefault(x => x.ProgramId.HasValue && x.Date <= Start);
        if (programRecord == null)
            programRecord = Client.Operations.FirstOrDefault(x =>
                        x.ProgramId.HasValue && x.Date <= endMonth);
        if (programRecord != null)
        {
            var pr = EVNENIAProviderInfo.All.FirstOrDefault(x => x.ProgramId == programRecord?.ProgramId);
            Label = pr.Type == TELBELIA.DomainModel.Billing.MedicaidProviderType.CCSP.ToString() ? "CCSP" : "";
        }

        var reason = Client.Operations.LastOrDefault(x => (x.Date <= Start) && (x.Schedule != null) && !string.IsNullOrEmpty(x.Schedule.Text));
        // A schedule note adds a marker: "CCSP" becomes "(!)CCSP", and an empty label becomes "!".
        if (reason != null)
            Label = string.IsNullOrEmpty(Label) ? "!" : "(!)" + Label;
        var followUp = Client.Operations.LastOrDefault(x => (x.Date <= Start) && (x.OperationId == EVNENIAOperationType.Leave));
        // Shown while fewer than 11 months have passed, counted to today, since the last Leave on
        // or before Start.
        HasFollowUp = (followUp != null) && followUp.Date.AddMonths(11) > DateTime.Today;

        Allow = Visit.CalculateAllow(visits);
        Total = Visit.CalculateTotal(visits);
    }

    private void RecalculateInfo(CellInfo cell)
    {
        cell.Value = string.Empty;
        var visit = cell.Visit;
        var act = cell.IsActive;
        // Status colours apply when the visit's shift is B or D, or when there is a visit on an
        // active day. A visit on an inactive day with any other shift shows red with white text,
        // and no visit gives an empty cell.
        if (!((visit != null) && ((visit.Shift == "B") || (visit.Shift == "D"))) && ((visit == null) || (!cell.IsActive)))
        {
            if (visit != null)
            {
                cell.Value = visit.Shift;
                cell.BackColor = Color.Red;
                cell.ForeColor = Color.White;
            }
            else
            {
                cell.Value = "";
            }
        }
        else
        {
            cell.Value = visit.Shift;

            // Other statuses keep the colours already set.
            switch (visit.Status)
            {
                case Visit.Statuses.Planned:
                    cell.BackColor = Global.Config.PlannedBGColor;
                    cell.ForeColor = Global.Config.PlannedFColor;
                    break;
                case Visit.Statuses.Visited:
                    cell.BackColor = Global.Config.VisitedBGColor;
                    cell.ForeColor = Global.Config.VisitedFColor;
                    break;
                case Visit.Statuses.Cancelled:
                    cell.BackColor = Global.Config.CanceledBGColor;
                    cell.ForeColor = Global.Config.CanceledFColor;
                    break;
            }
        }
    }


    public string LastName { get; set; }
    public string FirstMidName { get; set; }
    public string Label { get; set; }

    public int Total { get; set; }
    public int Allow { get; set; }
}
