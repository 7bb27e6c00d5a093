/*
 * Keeps member eligibility records in an eligibility table and builds them from XML attributes.
 * The first call to Find loads every row into a static dictionary keyed by member ID, and later
 * lookups are served from that dictionary. ReadXml fills a record's values from one element, and
 * Save replaces that member's stored row with them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Newtonsoft.Json;
using Sql;
using System.Data;
using CMN;

namespace CALSAVIA {
  public class Eligibility : Sql.IdObject<Eligibility> {
    static Dictionary<string, Eligibility> eligibilities_ = null;
    public static Eligibility Find(string member) {
      // The dictionary is assigned before the load runs and the result of LoadList is not checked,
      // so the table is read at most once per process whatever the load returns.
      if(eligibilities_ == null) {
        eligibilities_ = new Dictionary<string, Eligibility>();
        var conn = BillingDBUtils.OpenBillingConnection;
        var result=LoadList(conn, null, eligibilities_);
        BillingDBUtils.CloseBillingConnection(conn);
      }

      // Returns null for an unknown member.
      return eligibilities_.ContainsKey(member) ? eligibilities_[member] : null;
    }
    public string MemberID { get { return getString("member"); } }
    public override bool InitMembers(IDbConnection conn, IDbTransaction tran) {
      return true;
    }

    /// <summary>
    /// The date of birth is parsed as month/day/year separated by "/". The literal %%AMP%% in the
    /// address fields is turned back into "&amp;". An eligible value of "yes" stores 1 and any
    /// other value stores 0.
    /// </summary>
    public bool ReadXml(System.Xml.XmlTextReader r) {
      set("member",r.GetAttribute("memberID"));
      var birthday=r.GetAttribute("dob");
      var dob=DTime.fromMMddyyyy(birthday,"/");
      
      set("dob", dob);
      set("lastname",r.GetAttribute("lastname"));
      set("firstname",r.GetAttribute("firstname"));
      set("middle",r.GetAttribute("middle"));
      set("address1",r.GetAttribute("address1").Replace("%%AMP%%","&"));
      set("address2",r.GetAttribute("address2").Replace("%%AMP%%","&"));
      set("city",r.GetAttribute("city"));
      set("state",r.GetAttribute("state"));
      set("zip",r.GetAttribute("zip"));
      set("eligible",r.GetAttribute("eligible")=="yes"?1:0);
      set("provider_name",r.GetAttribute("provider_name"));
      return true;
    }
    public bool IsEligible {
      // True only when the stored value is 1, which ReadXml sets only for "yes".
      get { return getUInt("eligible") == 1; }
    }
    /// <summary>
    /// Any exception while reading the row makes this return false.
    /// </summary>
    public override bool Read(IDataReader r) {
      try {
        
        return ReadAllMembers(r);
      } catch(Exception ) {
      }
      return false;
    }
    public static bool LoadList(IDbConnection conn, IDbTransaction tran, Dictionary<string, Eligibility> result) {
      var list = new Eligibility.List_t();
      IDbCommand cmd = SqlMacros.QueryCommand("select * from eligibility", conn, tran);
      var ok = LoadList(cmd, list);
      if(ok) {
        foreach(var e in list) {
          // Rows sharing a member ID overwrite each other, so the last one read stays.
          result[e.MemberID] = e;
        }
      }
      return ok;
    }
    /// <summary>
    /// One command deletes every row for this member and then inserts the current values, so each
    /// save leaves a single row per member. Any exception makes this return false.
    /// </summary>
    public bool Save(IDbConnection conn,IDbTransaction tran) {
      bool result = false;
      try {
        string sql = "DELETE from eligibility where member = @member;";
        sql+=SqlMacros.InsertQuery("eligibility",values_,"id");
        IDbCommand cmd = SqlMacros.QueryCommand(sql, conn, tran);
        var memberParam = cmd.CreateParameter();
        memberParam.ParameterName = "@member";
        // A null member ID is sent as an empty string.
        memberParam.Value = MemberID ?? "";
        cmd.Parameters.Add(memberParam);
        var err = "";
        long id = 0;
        result = Sql.InsertRow(cmd, ref id, ref err);
      } catch(Exception ) {
      }
      return result;
    }
  }
}
