using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Layout of a form table: rows of cells, read from a layout file or built in code. A file looks like
/// &lt;TABLE&gt;&lt;ROW&gt;&lt;CELL type="text" member="dTo" name="teTo" text="..." style="multi"
/// width="0" height="0" colspan="1" items="..." mask="..."/&gt;&lt;/ROW&gt;&lt;/TABLE&gt;; a cell of
/// type "table" holds a nested TABLE.
/// </summary>
public class TableLayoutFormat
{
    public List<RowLayoutFormat> Rows = new List<RowLayoutFormat>();

    /// <summary>
    /// Reads the TABLE element the reader stands on, up to its end; false when it has no rows.
    /// </summary>
    public bool LoadXml(XmlReader r)
    {
        Rows.Clear();
        int depth = r.Depth;
        bool empty = r.IsEmptyElement;
        RowLayoutFormat row = null;
        while (!empty && r.Read() && r.Depth > depth)
        {
            if (r.NodeType != XmlNodeType.Element)
                continue;
            string tag = r.Name.ToUpper();
            if (tag == "ROW")
            {
                row = new RowLayoutFormat();
                Rows.Add(row);
            }
            else if (tag == "CELL" && row != null)
            {
                CellLayoutFormat c = new CellLayoutFormat();
                c.Text = r.GetAttribute("text");
                c.Type = r.GetAttribute("type");
                c.Member = r.GetAttribute("member");
                c.Name = r.GetAttribute("name");
                c.Mask = r.GetAttribute("mask");
                c.Items = r.GetAttribute("items");
                c.Style = r.GetAttribute("style");
                c.Width = Convert.ToInt32(r.GetAttribute("width") ?? "0");
                c.Height = Convert.ToInt32(r.GetAttribute("height") ?? "0");
                c.ColSpan = Convert.ToInt32(r.GetAttribute("colspan") ?? "1");
                row.Cells.Add(c);
            }
            else if (tag == "TABLE" && row != null && row.Cells.Count > 0)
            {
                CellLayoutFormat c = row.Cells[row.Cells.Count - 1];
                c.Table = new TableLayoutFormat();
                c.Table.LoadXml(r);
            }
        }
        return Rows.Count > 0;
    }

    /// <summary>
    /// Widens the last cell of each shorter row so that every row spans all the columns.
    /// </summary>
    public void AdjustColumnCount()
    {
        int cols = ColumnCount;
        foreach (RowLayoutFormat r in Rows)
        {
            if (r.Cells.Count > 0)
                r.Cells[r.Cells.Count - 1].ColSpan += cols - r.Span;
        }
    }

    internal int ColumnCount
    {
        get
        {
            int cols = 1;
            foreach (RowLayoutFormat r in Rows)
                cols = Math.Max(cols, r.Span);
            return cols;
        }
    }
}

public class RowLayoutFormat
{
    public List<CellLayoutFormat> Cells = new List<CellLayoutFormat>();

    internal int Span
    {
        get
        {
            int n = 0;
            foreach (CellLayoutFormat c in Cells)
                n += Math.Max(1, c.ColSpan);
            return n;
        }
    }
}

/// <summary>
/// One cell. Type: none (label), "text" (Style "multi", "readonly"), "combo", "hinttext" (text with
/// suggestions), "listbox", "checkbox", "radio", "button", "charbutton" (cycles through Items), "date"
/// or "table". Member binds the cell to the DateFieldTable events; Name is the control's name
/// (the member when empty). For checkbox and radio cells Items is the value the cell stands for.
/// </summary>
public class CellLayoutFormat
{
    public string Text;
    public string Type;
    public string Member;
    public string Name;
    public string Mask;
    public string Items;
    public string Style;
    public int Width;
    public int Height;
    public int ColSpan = 1;
    internal TableLayoutFormat Table;
}
