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
