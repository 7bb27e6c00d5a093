/*
 * Holds one client_ccp row as a keyed bag of values, loads rows from the database and attaches
 * them to operations, and writes new or changed rows back. The static constructor fills
 * memberFields once, and Copy, Read and FieldName all depend on that list. ServiceTypes is built
 * on its first access. Load and GetCCP set DFrom from the linked operation's "date" value, so
 * DFrom lives beside the stored columns rather than among them. Create inserts only client and
 * oper, while SaveByOperation inserts every stored value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CMN;
using MySql.Data.MySqlClient;
using Sql;

public class CCP : Sql.IdObject<CCP>
{
  // types data
  static Dictionary<uint, string> types = null;
  // names of CCP members in DB
  static Dictionary<string, string> memberFields = null;

  static CCP()
  {
    // memberFields has to exist before any instance is read, copied or updated, because Read, Copy
    // and FieldName all go through it.
    InitFieldNames();
  }

  // Дата касается операции (в отличие от date_)
  DTime dFrom_ = null;
  public DTime DFrom { 
    get { return dFrom_; }
    set { dFrom_ = value; }
  }

  public CCP( uint id )
  {
    id_ = id;
  }

  public CCP()
  {
  }

  // создает копию
  public CCP Copy
  {
    get
    {
      // Only names listed in memberFields are copied, and the id is left unset, so the copy counts
      // as a new, unsaved card.
      CCP ccp = new CCP();
      // копируем значения
      foreach (string key in CCP.memberFields.Keys)
        ccp.set(key, get(key));
      // With oper at 0, Create on the copy refuses to insert until a real operation is assigned.
      ccp.set("oper", 0);      // зануляем операцию над копией
      ccp.DFrom = DFrom;
      return ccp;
    }
  }

  // загружает данные из базы
  public static bool Load(IDbConnection conn, DBItem<Operation>.Dict_t result, List<uint> clientIds = null)
  {
    bool success = true;
    string q = "select * from client_ccp";
    if (clientIds != null)
      q += " where client in (" + string.Join(",", clientIds.Select(x => x.ToString())) + ")";

    BaseObject<CCP>.List_t csList = new BaseObject<CCP>.List_t();
    success = BaseObject<CCP>.LoadList(CMN.DB.Select(q, conn), csList);
    if (success)
    {
      foreach (CCP m in csList)
      {
        // Rows whose oper is not a key of result are dropped. If two rows share an oper, the later
        // one replaces the earlier on that operation.
        if (result.ContainsKey(m.OperId))
        {
          m.DFrom = result[m.OperId].getDate("date");
          result[m.OperId].CCP = m;
        }
      }
    }
    return success;
  }

  public static Dictionary<uint, string> ServiceTypes
  {
    get
    {
      if( types== null )
      {
        types = new Dictionary<uint, string>();
        types.Add( 1, "EVNENIA" );
        types.Add( 2, "ALS" );
        types.Add( 3, "PSS" );
        types.Add( 4, "RC" );
        types.Add( 5, "HDS" );
      }
      return types;
    }
  }

  public uint OperId
  {
    get { return getUInt("oper"); }
    set { set("oper", value); }
  }

  public bool Create(IDbConnection conn, IDbTransaction tran, ref string err)
  {
    // Inserts only when there is no id yet and an operation is set. Otherwise it returns false and
    // leaves err untouched.
    if (id_ <= 0 && OperId != 0)
    {
      try
      {
        string commandString = "insert into client_ccp(client,oper) values({0},{1});" +
                                "SELECT LAST_INSERT_ID();";
        long id = 0;
        IDbCommand cmd = SqlMacros.QueryCommand(string.Format(commandString, ClientId, OperId), conn, tran);
        if (Sql.InsertRow(cmd, ref id, ref err))
        {
          id_ = (uint)id;
          return true;
        }
      }
      catch (Exception e)
      {
        // The exception text goes in front of any error already in err.
        err = "Error: " + e.Message + "\n" + err;
      }
    }
    return false;
  }

  public bool UpdateMember(IDbConnection conn, IDbTransaction tran, string member, object newValue, ref string err)
  {
    // FieldName gives "" for names outside memberFields, so member must be one of the listed
    // columns.
    string qString = string.Format("update client_ccp set {0} = {1} where id = {2}", FieldName(member), SqlMacros.SqlValue(newValue), id_);
    if( Sql.ExecuteOnRow(SqlMacros.QueryCommand(qString, conn, tran), ref err) )
    {
      set(member, newValue);  
      return true;
    }
    return false;
  }

  // Insert current CCP by means of specific operation and client
  public bool SaveByOperation(uint operation, uint client, IDbConnection conn, IDbTransaction tran, ref string err)
  {
    // formatting values
    Dictionary<string, object> memValues = new Dictionary<string, object>();
    // Working on a copy lets oper and client be overridden for the insert while values_ keeps its
    // old oper and client.
    foreach (string key in values_.Keys)
      memValues[key] = values_[key];

    // add oper, client
    memValues["oper"] = operation;
    memValues["client"] = client;

    // save into db
    string q = SqlMacros.InsertQuery("client_ccp", memValues, "");
    long id = 0;
    bool success = Sql.InsertRow(SqlMacros.QueryCommand(q, conn, tran), ref id, ref err);
    if (success)
    {
      id_ = (uint)id;
    }
    return success;
  }

  static void AddMembers(string[] m)
  {
    foreach (string s in m)
      AddMember(s);
  }
  static void AddMember( string name )
  {
    memberFields.Add(name, name);
  }
  static void InitFieldNames()
  {
    memberFields = new Dictionary<string, string>();
    // datbase field names match props names in our CCP. Db_columns are implied
    string[] names = "client,oper,dTo,a1,a2,a3,r1,r2,r3,discharge,checks,type".Split( new char[]{','}, StringSplitOptions.RemoveEmptyEntries );
    AddMembers( names );
  }

  public uint ClientId
  {
    get { return getUInt("client"); } // реалиазация через values_
    set { set("client", value); }
  }

  public static string FieldName(string memberName)
  {
    return memberFields.ContainsKey(memberName) ? memberFields[memberName] : "";
  }

  public override bool Read(IDataReader r)
  {
    return ReadMembers(r, CCP.memberFields);
  }
  public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
  {
    // пока у нас все есть
    return true;
  }
  // получить такс-карту для операции. Если не найдена, то пустая такс-карта
  public static bool GetCCP(uint client, Operation o, IDbConnection conn, IDbTransaction tran, CCP result)
  {
    // загружаем карту
    string q = string.Format("select * from client_ccp where client = {0} and oper={1}", client, o.Id);
    IDbCommand qCmd = SqlMacros.QueryCommand(q, conn, tran);
    bool success = Sql.LoadOne<CCP>(qCmd, result, true);
    // An Id of 0 means no stored card matched. The empty result is then bound to this client and
    // operation, so a later Create can insert it.
    if (success && result.Id == 0)
    {
      result.ClientId = client;
      result.OperId = o.Id;
    }
    // set dateFrom 
    if (success)
    {
      // DFrom is taken from the operation's date whether the card was found or newly bound.
      result.DFrom = o.getDate("date");
    }
    return success;
  }
} // CCP
