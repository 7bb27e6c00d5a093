using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EVNENIA;
using TELBELIA.Report.Filter;
using Xunit;

/// <summary>
/// One client, active since two months ago with a Monday to Friday schedule and a visit today,
/// with its doctor, location and group.
/// </summary>
public class ReportsData : IDisposable
{
    public readonly string Tag = TestDb.Tag("R");
    public Client Client;
    List<Action> cleanup_ = new List<Action>();

    public long Insert(string table, string columns, params object[] values)
    {
        long id = TestDb.Run("insert into " + table + "(" + columns + ") values(" +
            string.Join(",", values.Select((v, i) => "@p" + i)) + ")", values);
        cleanup_.Add(() => TestDb.Run("delete from " + table + " where id = @p0", id));
        return id;
    }

    public ReportsData()
    {
        DateTime today = DateTime.Today, start = today.AddMonths(-2);
        long client = Insert("clients", "lastname, firstname, Phone1, r_address, r_city, DBirth, Doctor, location, GroupId",
            Tag, "Ann", "555-0199", "1 Test St", "Testville", new DateTime(1950, today.Month, 1),
            Insert("doctors", "name", Tag), Insert("locations", "name", Tag), Insert("`groups`", "name", Tag));
        Insert("operations", "client, oper, date", client, 1, start);
        Insert("schedule_daycare_week", "operation, weekDaysMin, weekPlan, pss",
            Insert("operations", "client, oper, date, sort", client, 14, start, 1), 5, " 11111 ", "       ");
        Insert("client_visits", "client, date, shift, status", client, today, "1", 1);
        Insert("transport_letters", "client, date, confirmation1, leg", client, today, "C1", "A");
        // The lookup lists and the user, as the program starts.
        string err = "";
        Assert.True(EVNENIA.Program.Start(TestDb.Connection, "admin", ref err), err);
        Client.LoadActiveClients(today, new List<Client>());
        Client = Client.Get((uint)client);
    }

    public void Dispose()
    {
        foreach (Action delete in cleanup_)
            delete();
    }
}

public class ReportsTests : IClassFixture<ReportsData>
{
    ReportsData data_;

    public ReportsTests(ReportsData data)
    {
        data_ = data;
    }

    // Pages for the one selected client where the form has a fixed length.
    static readonly Dictionary<string, int> Exact = new Dictionary<string, int>
    {
        { "Bill of rights", 3 }, { "Chart check list", 2 }, { "HIPAA notice", 2 }, { "Income form", 2 },
        { "Consent to photograph", 1 }, { "Schedule", 1 }, { "Vote form", 1 }, { "New service agreement form", 2 },
        { "Authorization for release of information", 1 }, { "SOF report", 1 }, { "Trip cancellation", 1 }
    };

    // Page 1 areas (pixels at 100 dpi) that must have ink: the client's data 1 to 3 inches down
    // the forms drawn over a scan; the consent's bold lead-ins "I", left of the cell margin that
    // the other texts above the signature lines keep.
    static readonly Dictionary<string, Rectangle> Inked = new Dictionary<string, Rectangle>
    {
        { "Income form", new Rectangle(0, 100, 850, 200) }, { "Vote form", new Rectangle(0, 100, 850, 200) },
        { "Consent to treatment", new Rectangle(50, 0, 2, 700) }
    };

    // The broker file report opens a file dialog; it is left to the user.
    public static IEnumerable<object[]> Reports
    {
        get { return ReportRunner.Entries.Where(e => !e.Title.StartsWith("Two lines")).Select(e => new object[] { e.Title }); }
    }

    static int Pages(object report)
    {
        var template = report as TELBELIA.Report.PrintService.Common.Template.TemplateDocument;
        if (template != null)
            return template.TemplatePages.Count;
        var doc = report as Common.Report.Tool3.Document;
        if (doc != null)
        {
            doc.Create();
            if (doc.Pages.Count == 0)
                return 0;
        }
        var behavior = doc != null ? doc.Behavior : ((EVNENIA.Report.EVNENIAReportEngine)report).Behavior;
        return behavior.RenderPages(100).Count;
    }

    [Theory]
    [MemberData(nameof(Reports))]
    public void ReportPrints(string title)
    {
        IDbConnection conn = DBUtils.OpenConnection;
        var job = ReportRunner.Entries.First(e => e.Title == title).Create(conn, data_.Client);
        // Dialogs a report opens on the way are answered with OK.
        using (var timer = new Timer { Interval = 200 })
        {
            timer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) f.DialogResult = DialogResult.OK; };
            timer.Start();
            Assert.True(job.Prepare(conn));
        }
        int pages = Pages(job.Report);
        if (Exact.ContainsKey(title))
            Assert.Equal(Exact[title], pages);
        else
            Assert.True(pages > 0);
        Rectangle r;
        if (Inked.TryGetValue(title, out r))
        {
            Bitmap page = ((EVNENIA.Report.EVNENIAReportEngine)job.Report).Behavior.RenderPages(100)[0];
            Assert.Contains(Enumerable.Range(r.Top, r.Height).SelectMany(y => Enumerable.Range(r.Left, r.Width).Select(x => page.GetPixel(x, y))), c => c.R < 128);
        }
    }

    // The sheet changes when the client gets a preferred hospital, and again with a second contact.
    [Fact]
    public void EmergencySheetShowsHospitalsAndSecondContact()
    {
        IDbConnection conn = DBUtils.OpenConnection;
        var job = ReportRunner.Entries.First(e => e.Title == "Client emergency information").Create(conn, data_.Client);
        Assert.True(job.Prepare(conn));
        Func<List<string>> render = () => ((EVNENIA.Report.EVNENIAReportEngine)job.Report).Behavior.RenderPages(30)
            .Select(p => { var m = new MemoryStream(); p.Save(m, ImageFormat.Png); return Convert.ToBase64String(m.ToArray()); }).ToList();
        var empty = render();
        data_.Insert("client_hospitals", "client, n, hospital", data_.Client.Id, 1, data_.Insert("hospital", "name", data_.Tag));
        Hospital.LoadList(conn, null);
        var hospital = render();
        Assert.False(empty.SequenceEqual(hospital), "no preferred hospital on the sheet");
        data_.Insert("client_contacts", "client, n, name, relation", data_.Client.Id, 2, data_.Tag, "Son");
        Assert.False(hospital.SequenceEqual(render()), "no second contact on the sheet");
    }

    static IEnumerable<Point> Pixels(Bitmap b)
    {
        return from y in Enumerable.Range(0, b.Height) from x in Enumerable.Range(0, b.Width) select new Point(x, y);
    }

    static bool Dark(Bitmap b, Point p)
    {
        return b.GetPixel(p.X, p.Y).GetBrightness() < 0.8f;
    }

    static List<Point> Changed(Bitmap a, Bitmap b)
    {
        return Pixels(a).Where(p => a.GetPixel(p.X, p.Y).ToArgb() != b.GetPixel(p.X, p.Y).ToArgb()).ToList();
    }

    [Fact]
    public void TransportRowsAreAsTallAsTheirAddresses()
    {
        var report = new global::Reports.TransportReport(new Client.List_t { data_.Client }, DateTime.Today);
        Bitmap page = report.Behavior.RenderPages(100)[0];
        var ink = Pixels(page).Where(p => Dark(page, p)).ToList();
        // The centre's address takes two lines in a quarter of the page, so the client's two rows
        // are more than three lines tall (two, when each row is cut to one line).
        Assert.True(ink.Max(p => p.Y) - ink.Min(p => p.Y) > 3 * new Font("Arial", 10).GetHeight(100));
    }

    [Fact]
    public void MonthlyReportCountsAClientEnrolledMidMonthUnderItsProgram()
    {
        DateTime month = new DateTime(2001, 3, 1);
        long op = data_.Insert("operations", "client, oper, date, program", data_.Insert("clients", "lastname", data_.Tag + "M"), 1, month, 2);
        Func<Bitmap> page = () =>
        {
            Client.LoadActiveClients(month, new List<Client>());
            var report = new global::Reports.MonthlyReport();
            var programs = new ProgramsReportFilter { AllItems = Billing.MedicaidProvider.All.Values.ToList() };
            programs.SelectedItems = programs.AllItems;
            report.SetFilters(new MonthFilter(month), programs);
            Assert.True(report.PreloadData(DBUtils.OpenConnection));
            return report.Behavior.RenderPages(50)[0];
        };
        Bitmap fromFirst = page();
        TestDb.Run("update operations set date = @p0 where id = @p1", month.AddDays(14), op);
        // Enrolled on the 15th instead of the 1st, the client is counted the same.
        Assert.Empty(Changed(fromFirst, page()));
        // A discharge with no enrolment before it gives its client no state; it counts in the total only.
        data_.Insert("operations", "client, oper, date", data_.Insert("clients", "lastname", data_.Tag + "D"), 2, month.AddDays(2));
        Assert.NotEmpty(Changed(fromFirst, page()));
    }

    [Fact]
    public void RosterListsAClientEnrolledAndDischargedWithinTheMonth()
    {
        DateTime month = new DateTime(2002, 3, 1);
        Func<Bitmap> page = () =>
        {
            Client.LoadActiveClients(month, new List<Client>());
            var report = new global::Reports.RosterForm();
            report.SetFilters(new MonthFilter(month));
            Assert.True(report.PreloadData(DBUtils.OpenConnection));
            return report.Behavior.RenderPages(50)[0];
        };
        Bitmap empty = page();
        long client = data_.Insert("clients", "lastname", data_.Tag + "E");
        data_.Insert("operations", "client, oper, date", client, 1, month.AddDays(2));
        data_.Insert("operations", "client, oper, date", client, 2, month.AddDays(9));
        Assert.NotEmpty(Changed(empty, page()));
    }

    [Fact]
    public void MSRFNoteWithoutADatePrintsNoDate()
    {
        long note = data_.Insert("msrf", "client, year, month, code, tt", data_.Client.Id, 2001, 3, "n1", "98.6");
        Func<Bitmap> notesPage = () =>
        {
            var msrf = new MSRF(3, 2001, data_.Client.Id);
            Assert.True(msrf.Load(DBUtils.OpenConnection, null));
            return new global::Reports.MSRFReport(data_.Client, msrf, new List<Visit>()).Behavior.RenderPages(150)[1];
        };
        // At the PDF's 150 dpi.
        Bitmap undated = notesPage();
        TestDb.Run("update msrf set date = '2001-03-05' where id = @p0", note);
        // The pages differ only where the date is printed; there the undated note shows nothing.
        Bitmap dated = notesPage();
        List<Point> date = Changed(undated, dated);
        Rectangle cell = Rectangle.FromLTRB(date.Min(p => p.X), date.Min(p => p.Y), date.Max(p => p.X) + 1, date.Max(p => p.Y) + 1);
        Assert.DoesNotContain(Pixels(undated).Where(cell.Contains), p => Dark(undated, p));
        // The date prints whole: the year's last digit shows in full, not wrapped below the
        // one-line row.
        TestDb.Run("update msrf set date = '2002-03-05' where id = @p0", note);
        List<Point> digit = Changed(dated, notesPage());
        Assert.True(digit.Max(p => p.Y) - digit.Min(p => p.Y) > new Font("Arial", 10).GetHeight(150) / 2);
    }

    [Fact]
    public void FiltersFollowTheirControls()
    {
        var month = new MonthFilter(new DateTime(2024, 3, 17, 10, 30, 0));
        Assert.Equal(new DateTime(2024, 3, 1), month.GetDate);
        ((DateTimePicker)month.Control).Value = new DateTime(2024, 5, 20);
        Assert.Equal(new DateTime(2024, 5, 1), month.GetDate);

        var drop = new DropDownFilter<string>("Length", "Letter") { AllItems = { "a", "b" }, Selected = "b" };
        var box = (ComboBox)drop.Control;
        box.SelectedIndex = 0;
        Assert.Null(drop.Selected);
        box.SelectedIndex = 1;
        Assert.Equal("a", drop.Selected);

        var check = new CheckListFilter<string>("Length", "Letters") { AllItems = { "a", "b", "c" } };
        var list = (CheckedListBox)check.Control;
        list.SetItemChecked(2, true);
        list.SetItemChecked(0, true);
        Assert.Equal(new[] { "a", "c" }, check.SelectedItems);
    }
}
