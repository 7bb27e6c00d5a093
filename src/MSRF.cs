using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CMN;

/// <summary>
/// A client's monthly nurse notes (MSRF): up to nine notes n1..n9, one row of table msrf each.
/// </summary>
public class MSRF
{
    /// <summary>
    /// One note: date, comment, nurse (user) and the vitals tt, bp, rr, hr, bg, psox, bw.
    /// </summary>
    public class Note : Sql.IdObject<Note>
    {
        protected override string DBTable() { return "msrf"; }

        public string Comment { get { return getString("comment"); } }

        /// <summary>
        /// DateTime.MinValue while the note has no date.
        /// </summary>
        public DateTime Date { get { DTime d = getDate("date"); return d == null ? DateTime.MinValue : d.Date; } }

        public User User { get { return User.GetUser(getUInt("user")); } }
    }

    public static readonly string[] Codes = { "n1", "n2", "n3", "n4", "n5", "n6", "n7", "n8", "n9" };

    uint client_;

    public MSRF(uint month, uint year, uint client)
    {
        Month = month;
        Year = year;
        client_ = client;
    }

    public uint Month { get; private set; }
    public uint Year { get; private set; }

    public Dictionary<string, Note> Notes { get; } = new Dictionary<string, Note>();

    /// <summary>
    /// Days of the notes that record a weight, and of those that record pulse oximetry.
    /// </summary>
    public IEnumerable<DateTime> WeightDates { get { return Notes.Values.Where(n => n.getString("bw").Length > 0).Select(n => n.Date); } }
    public IEnumerable<DateTime> OxyhenDates { get { return Notes.Values.Where(n => n.getString("psox").Length > 0).Select(n => n.Date); } }

    /// <summary>
    /// Reads the month's notes; false only when the query fails.
    /// </summary>
    public bool Load(IDbConnection conn, IDbTransaction tran)
    {
        IDbCommand cmd = SqlMacros.QueryCommand("select * from msrf where client = @c and year = @y and month = @m", conn, tran);
        Global.AddParameter(cmd, "@c", client_);
        Global.AddParameter(cmd, "@y", Year);
        Global.AddParameter(cmd, "@m", Month);
        List<Note> list = new List<Note>();
        bool ok = Note.LoadList(cmd, list);
        Notes.Clear();
        foreach (Note n in list)
            Notes[n.getString("code")] = n;
        return ok;
    }

    /// <summary>
    /// Writes one member of the note code; a missing note is created, signed by the current user.
    /// newNote is the stored note.
    /// </summary>
    public bool UpdateNote(IDbConnection conn, IDbTransaction tran, string code, string member, object value, ref string err, ref Note newNote)
    {
        Note n;
        if (Notes.TryGetValue(code, out n))
        {
            if (!n.UpdateMember(conn, tran, member, value, ref err))
                return false;
        }
        else
        {
            n = new Note();
            n.set("client", client_);
            n.set("year", Year);
            n.set("month", Month);
            n.set("code", code);
            if (User.Current != null)
                n.set("user", User.Current.Id);
            n.set(member, value);
            if (!n.DBCreate(conn, tran, ref err))
                return false;
        }
        newNote = n;
        return true;
    }

    public bool RemoveNote(IDbConnection conn, IDbTransaction tran, string code, ref string err)
    {
        Note n;
        if (Notes.TryGetValue(code, out n) && !n.DBDelete(conn, tran, ref err))
            return false;
        Notes.Remove(code);
        return true;
    }
}
