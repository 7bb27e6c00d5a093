/*
 * Keeps a process-wide cache of setting rows from the settings table, keyed by code and filled on
 * first access to Vals. Get reads a value from the cache, and AskValue lets the user edit a value
 * in a dialog and writes it back to the database.
 */
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Linq;
 

public class SettingValue : CMN.DBItem<SettingValue>
{
    private static Dictionary<string, SettingValue> vals_ = null;
    public SettingValue() { }
    public SettingValue(string code) {
        set("code", code);
    }
    public static string Get(string code)
    {
        // An unknown code yields an empty string.
        return Vals.ContainsKey(code) ? Vals[code].Value : "";
    }
    public string Value { 
        get { return getString("value"); } 
        set { set("value", value); } }
    public string Code { get { return getString("code");  } }

    public static Dictionary<string, SettingValue> Vals { get {
        if (vals_ == null)
        {
            Load(DBUtils.OpenConnection);
        }
            return vals_;
        } }

    private static void init() {
        DBTable = "settings";
    }

    /// <summary>
    /// init must run first because it sets the table name that the query uses. The cache is
    /// replaced only when the query succeeds, and when two rows share a code the later one wins.
    /// </summary>
    public static bool Load( IDbConnection conn ) {
        init();
        List_t lst = new List_t();
        var ret = LoadList( SqlMacros.QueryCommand("select * from " + DBTable, conn), lst ) ;
        if (ret) {
            vals_ = new Dictionary<string, SettingValue>();
            foreach( var sv in lst) {
                vals_[sv.Code] = sv;
            }
        }
        return ret;
    }

    public static void AskValue( string code) {
        var dlg = new Utils.Dialog.AskText();
        dlg.Text = Vals.ContainsKey(code) ? Vals[code].Value : "";
        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            // do save
            var svv = Vals.ContainsKey(code) ? Vals[code] : new SettingValue(code);
            svv.Value = dlg.Value;
            // A new setting joins the cache only after its save succeeds.
            if (svv.DBSaveMessage(DBUtils.OpenConnection)) {
                if (!Vals.ContainsKey(code)) {
                    Vals[code] = svv;
                }
            }
        }
    }
}
