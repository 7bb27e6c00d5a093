/*
 * Checks the Sql.IdObject mapping against a scratch table orm_probe, created when missing. It
 * creates, reads, updates and deletes a row, loads a missing row with and without the flag that
 * accepts it, and reads columns named in another case. A separate class checks that
 * DataRecord.Manager groups rows by owner in sort order.
 */
using System;
using System.Data;
using CMN;
using Xunit;

public class OrmProbe : Sql.IdObject<OrmProbe>
{
    protected override string DBTable() { return "orm_probe"; }
}

public class ORMTests
{
    public ORMTests()
    {
        TestDb.Command("create table if not exists orm_probe (id int unsigned auto_increment primary key, " +
            "name varchar(50), qty int unsigned, day date null)").ExecuteNonQuery();
    }

    static OrmProbe Load(uint id)
    {
        var p = new OrmProbe();
        // false makes a missing row a failure, as MissingRow shows.
        Sql.Sql.LoadOne(TestDb.Command("select * from orm_probe where id = @p0", id), p, false);
        return p;
    }

    [Fact]
    public void CreateReadUpdateDelete()
    {
        IDbConnection conn = DBUtils.OpenConnection;
        string err = "";
        var p = new OrmProbe();
        p.set("name", "first");
        p.set("qty", 3);
        p.set("day", new DTime(new DateTime(2024, 2, 29)));
        // A name with no column; DBCreate still has to succeed.
        p.set("fullname", "not a column");
        Assert.True(p.DBCreate(conn, null, ref err), err);
        Assert.NotEqual(0u, p.Id);

        var q = Load(p.Id);
        Assert.Equal("first", q.getString("name"));
        // Unsigned int columns come back as uint.
        Assert.IsType<uint>(q.get("qty"));
        Assert.IsType<uint>(q.get("id"));
        Assert.Equal(new DateTime(2024, 2, 29), ((DTime)q.get("day")).Date);

        q.set("name", "second");
        Assert.True(q.DBUpdate(conn, null, ref err), err);
        Assert.Equal("second", Load(p.Id).getString("name"));

        uint id = q.Id;
        Assert.True(q.DBDelete(conn, null, ref err), err);
        // After deleting, Id is 0. DeleteRows returning 0 for the old id shows the row is gone.
        Assert.Equal(0u, q.Id);
        Assert.Equal(0, Sql.Sql.DeleteRows(TestDb.Command("delete from orm_probe where id = @p0", id), ref err));
    }

    [Fact]
    public void MissingRow()
    {
        var cmd = SqlMacros.QueryCommand("select * from orm_probe where id = 0", DBUtils.OpenConnection);
        var p = new OrmProbe();
        Assert.True(Sql.Sql.LoadOne(cmd, p, true));
        Assert.Equal(0u, p.Id);
        Assert.False(Sql.Sql.LoadOne(cmd, p, false));
    }

    [Fact]
    public void ColumnNamesIgnoreCase()
    {
        var list = new Sql.BaseObject<OrmProbe>.List_t();
        // Aliases ID, NaMe and Day still map to id, name and day. The null date reads as null.
        Assert.True(OrmProbe.LoadList(SqlMacros.QueryCommand("select 7 as ID, 'x' as NaMe, null as Day", DBUtils.OpenConnection), list));
        Assert.Equal(7u, list[0].Id);
        Assert.Equal("x", list[0].getString("name"));
        Assert.Null(list[0].getDate("day"));
    }
}

public class DataRecordManagerTests
{
    [Fact]
    public void LoadGroupsEveryRowUnderItsOwner()
    {
        // An owner in a high random range, with its rows removed in finally.
        uint owner = (uint)new Random().Next(1000000, int.MaxValue);
        TestDb.Run("insert into client_sp_records(owner, code, text, sort) values(@p0, 's1', 'a', 2), (@p0, 's2', 'b', 1)", owner);
        try
        {
            var records = new System.Collections.Generic.Dictionary<uint, DataRecord.List_t>();
            Assert.True(new DataRecord.Manager("client_sp_records").Load(DBUtils.OpenConnection, records));
            // sort orders the rows: s2 has sort 1 and so comes before s1 with sort 2.
            Assert.Equal(new[] { "s2", "s1" }, records[owner].ConvertAll(r => r.Code));
        }
        finally
        {
            TestDb.Run("delete from client_sp_records where owner = @p0", owner);
        }
    }
}
