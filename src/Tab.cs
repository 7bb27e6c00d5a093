using System;
using System.Collections.Generic;
using Sql;
using DataModel;
using System.Data;
using System.IO;

public class Transport : DictItem
{
    /// <summary>
    /// Loaded from DB during login
    /// </summary>
    public static List_t Items { get { return items_; } } 

    /// <summary>
    /// Load robot list of items
    /// </summary>
    /// <returns>true on succes</returns>
    public static bool LoadList(IDbConnection conn, IDbTransaction tran)
    {
        items_ = new List_t();
        return LoadList(SqlMacros.QueryCommand("select * from transport", conn, tran), items_);
    }
    /// <summary>
    /// Transport name calculated from the client
    /// </summary>
    /// <param name="client"></param>
    /// <returns>String.Empty if the client is null or transport is not found, the transport name otherwise</returns>
    public static string TransportationName(TELBELIA.DomainModel.Common.EVNENIAClientInfo client) 
    {
        if (client == null || client.TransportationId == 0) return String.Empty;
        // Items must have been loaded by LoadList first; otherwise this always returns empty.
        DictItem i = FindItem((uint)client.TransportationId, Items);
        return i == null ? String.Empty : i.Name;
    }

    private static List_t items_ = new List_t();
}
/// <summary>
/// Tab-separated values file
/// </summary>
public class TabFileTable
{
    /// <summary>
    /// Titles 
    /// </summary>
    public List<string> Titles { get { return titles_; } } 
    public int RowCount { get { return values.Count; } }
    public string Get(int row, string column)
    {
        // Column names are matched in lower case, as Load stores them. An unknown name gives index
        // -1 and throws, unlike Get(int,int).
        return values[row][titles_.IndexOf(column.ToLower())];
    }
    /// <summary>
    /// Get value by table cordinates
    /// </summary>
    /// <param name="row"></param>
    /// <param name="column"></param>
    /// <returns>null if cordinated are out of range, value otherwise</returns>
    public string Get(int row, int column)
    {
        if (row >= 0 && row < values.Count)
        {
            if (column >= 0 && column < titles_.Count)
            {
                // A row shorter than the header returns "" for the missing cells instead of null.
                if (column >= values[row].Count) return "";
                return values[row][column];
            }                
        } 
        return null;
    }
    
    /// <summary>
    /// Load tab file form disc
    /// </summary>
    /// <param name="path">path to the file</param>
    public void Load(string path)
    {
        // Each load replaces all previous contents. The first line is the header, and every later
        // line is a row, including blank lines.
        titles_.Clear();
        values.Clear();
        string[] lines = System.IO.File.ReadAllLines(path);
        if (lines.Length != 0)
        {
            titles_.AddRange(lines[0].ToLower().Split(new string[]{"\t"}, StringSplitOptions.None));
        }
        if (lines.Length > 1)
        {
            for (int i = 1; i < lines.Length; i++)
            {
                string[] vals = lines[i].Split(new string[]{"\t"}, StringSplitOptions.None);
                values.Add(new List<string>(vals));
            }
        }
    }

    private List<string> titles_ = new List<string>();
    private List<List<string>> values = new List<List<string>>();
}
