/*
 * Represents one database row of a value table with text, code, owner and sort columns, whose
 * column names come from a Manager or fall back to defaults. AsObject converts the stored text
 * into a string, bool or uint according to the code's prefix. Field splits a pipe-separated layout
 * line into items and turns them into a row of cell formats. Manager builds the select and delete
 * queries for its table and loads rows either grouped by owner, as a list, or keyed by code. It
 * attaches itself only to grouped rows, so those rows read its column names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

public class DataRecord : Sql.IdObject<DataRecord>
{
    /// <summary>
    /// Copies the column values and Id into a new record; the manager is not carried over, so the
    /// copy reads the default column names.
    /// </summary>
    public DataRecord Copy()
    {
        var c = new DataRecord();
        Sql.copy(this.DbValues, c.DbValues, null);
        c.id_ = this.Id;
        return c;
    }

    /// <summary>
    /// Each column name comes from the attached manager, or from the default when none is set.
    /// </summary>
    private string f_value { get { return manager != null ? manager.value_ : "text"; } }
    private string f_sort { get { return manager != null ? manager.sort_ : "sort"; } }
    private string f_owner { get { return manager != null ? manager.owner_ : "owner"; } }
    private string f_code { get { return manager != null ? manager.code_ : "code"; } }
    public Manager manager = null;
    
    /// <summary>
    /// A new record has no manager yet, so these values go to the default text and code columns.
    /// </summary>
    public DataRecord(string value, string code)
    {
        this.set(f_value, value);
        this.set(f_code, code);
    }
    public DataRecord()
    {
    }
    public string Value { get { return getString(f_value); } set { set(f_value, value); } }
    public string Code { get { return getString(f_code); } }
    public uint Owner { get { return getUInt(f_owner); } set { set(f_owner, value); } }
    public uint Sort { get { return getUInt(f_sort); } set { set(f_sort, value); } }

    public object AsObject
    {
        get
        {
            // The code's prefix picks the type: code "b1" with Value "1" gives true, "c2" with
            // "15" gives 15u, and "s" or "fb" codes return the text.
            if (Code.StartsWith("s") || Code.StartsWith("fb")) return Value;
            else if (Code.StartsWith("b")) return Value == "1" ? true : false;
            else if (Code.StartsWith("c")) return Convert.ToUInt32(Value);
            else return Value;
        }
        set {
            // Each prefix is tested separately; a code matching none leaves Value unchanged, and a
            // "b" code stores "1" only when the value converts to 1.
            if (Code.StartsWith("s")) Value = value as string;
            if (Code.StartsWith("b")) Value = Convert.ToUInt32(value) == 1 ? "1" : "0";
            if (Code.StartsWith("c")) Value = value.ToString();
            if (Code.StartsWith("fb")) Value = value.ToString();
        }
    }

    public class Field
    {
        public RowLayoutFormat RowFormat
        {
            get
            {
                // Builds one cell per item, plus an extra button cell for each "[s...]" item:
                // "Name|[s1]|[b2]" gives a text cell "Name", a "..." button for cmnt_s1, a text
                // cell for s1 and a checkbox for b2.
                RowLayoutFormat f = new RowLayoutFormat();

                for (int i = 0; i < Items.Count; i++)
                {
                    var c = new CellLayoutFormat();
                    string s = Items[i].Trim();
                    
                    if (s.StartsWith("[") && s.EndsWith("]"))
                    {
                        // The character after the bracket chooses the control; "lst" and "fb"
                        // items start with other letters, so they are sorted out in the default
                        // branch.
                        switch (s.Substring(1, 1))
                        {
                            case "s":
                                c.Type = "button";
                                c.Width = 20;
                                c.Height = 20;
                                c.Mask = "...";
                                // Replace removes every bracket in the item, not only the outer
                                // pair, to form the member name.
                                c.Member = "cmnt_" + s.Replace("[", "").Replace("]", "");
                                f.Cells.Add(c);
                                // The button cell is added here, and the text cell built next is
                                // added after the switch like any other cell.
                                c = new CellLayoutFormat();
                                c.Type = "text";
                                c.Member = s.Replace("[", "").Replace("]", "");
                                break;
                            case "b":
                                c.Type = "checkbox";
                                c.Member = s.Replace("[", "").Replace("]", "");
                                break;
                            default:
                                if (s.StartsWith("[lst"))
                                {
                                    c.Type = "listbox";
                                    c.Style = "readonly";
                                    c.Member = s.Replace("[", "").Replace("]", "");
                                }
                                else if (s.StartsWith("[fb"))
                                {
                                    c.Height = 26;
                                    c.Width = 26;
                                    c.Type = "charbutton";
                                    c.Items = "*1234";
                                    c.Member = s.Replace("[", "").Replace("]", "");
                                }
                                else
                                {
                                    c.Type = "text";
                                    c.Style = "readonly";
                                    c.Member = s.Replace("[", "").Replace("]", "");
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Items without brackets become cells that only carry text.
                        c.Text = s;                 
                    }

                    f.Cells.Add(c);
                }

                return f;
            }
        }

        public List<string> Items { get { return items; } }

        /// <summary>
        /// Uses page -1.
        /// </summary>
        public Field(string text) : this (-1, text)
        {
            
        }

        List<string> items = new List<string>();
        int page_ = -1;

        public Field(int page, string text)
        {
            // Empty pieces are kept, so "a||b" gives three items with an empty one in the middle;
            // each item is trimmed.
            items = new List<string>(text.Split(new char[] { '|' }, StringSplitOptions.None));
            for (int i = 0; i < items.Count; i++)
            {
                items[i] = items[i].Trim();
            }
            page_ = page;
        }

        public int Page { get { return page_; } }
    }

    public class CodeDict_t : Dictionary<string, DataRecord>
    {

    };

    public class Manager 
    {
        public string value_ = "text";
        public string sort_ = "sort";
        public string owner_ = "owner";
        public string code_ = "code";
        public string table_ = "";
        
        public Manager(string table)
        {
            table_ = table;
        }

        public string LoadQuery()
        {
            string q = "select * from {0} order by owner, sort";
            q = string.Format(q, table_);
            return q;
        }

        public string LoadQuery(uint owner)
        {
            string q = "select * from {0} where {1}={2} order by sort";
            // The filter uses the owner_ column name and puts the owner number directly into the
            // query text.
            q = string.Format(q, table_, owner_, owner);
            return q;
        }

        public bool Load(IDbConnection conn, Dictionary<uint, List_t> records)
        {
            records.Clear();
            List_t all = new List_t();
            bool res = LoadList(SqlMacros.QueryCommand(LoadQuery(), conn, null), all);
            if (res)
            {
                foreach (var r in all)
                {
                    // The manager is attached before Owner is read, so Owner comes from this
                    // manager's owner column.
                    r.manager = this;
                    uint owner = r.Owner;
                    // Each group keeps load order, so each owner's list is already sorted by sort.
                    if (!records.ContainsKey(owner)) records[owner] = new List_t();
                    records[owner].Add(r);
                }
            }

            return res;
        }

        public bool Load(uint owner, IDbConnection conn, List_t records)
        {
            records.Clear();

            // Records loaded here get no manager, so their accessors use the default column names.
            return LoadList(SqlMacros.QueryCommand(LoadQuery(owner), conn, null), records);
        }
        public bool Load(uint owner, IDbConnection conn, CodeDict_t records)
        {
            records.Clear();
            List_t all = new List_t();
            bool res = LoadList(SqlMacros.QueryCommand(LoadQuery(owner), conn, null), all);

            foreach (var r in all)
            {
                // A repeated code overwrites the earlier record, so the later one in sort order
                // remains; the loop runs whatever LoadList returned.
                records[r.Code] = r;
            }

            return res;
        }

        public bool DeleteByOwner(uint owner, IDbConnection conn, IDbTransaction tran, ref string err)
        {
            // Owner 0 deletes nothing and counts as success.
            if (owner == 0) return true;

            string query = "delete from "+table_+" where "+owner_+" = "+owner;
            // Success means DeleteRows returned zero or more, so deleting no rows still succeeds.
            return Sql.DeleteRows(SqlMacros.QueryCommand(query, conn, tran), ref err) >= 0;
        }

        public void SetDBTable(DataRecord rec)
        {
            // Points the record at this manager's table.
            rec.SetDBTable(table_);
        }
    }
}
