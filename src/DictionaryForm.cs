using System;
using System.Data;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

/// <summary>
/// A database table to edit: Name is the table name.
/// </summary>
public class TableFormat
{
    public string Name;
}

/// <summary>
/// Grid editor of one table. Row 0 of TableLayout is left free (for a filter), the grid is row 1 and
/// a Save button row 2. Rows load when the form opens (RefreshDictionary, through LoadQuery); edits
/// are written back by Save, before a reload (the Save button reloads too, so new rows get their ids)
/// and on closing. New rows are typed into a blank table row kept last (another is added once it is
/// edited), as Mono's grid breaks on its own new row when bound; Save drops it.
/// </summary>
public class DictionaryForm : Form
{
    TableFormat format_;
    IDbConnection conn_;
    MySqlDataAdapter adapter_ = null;
    DataTable data_ = null;

    public TableLayoutPanel TableLayout { get; private set; }
    public DataGridView Grid { get; private set; }

    public DictionaryForm(TableFormat f, IDbConnection conn)
    {
        format_ = f;
        conn_ = conn;
        Text = f.Name;
        Size = new System.Drawing.Size(640, 480);
        TableLayout = new TableLayoutPanel();
        TableLayout.Dock = DockStyle.Fill;
        TableLayout.ColumnCount = 1;
        TableLayout.RowCount = 3;
        TableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 0));
        TableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
        TableLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        Grid = new DataGridView();
        Grid.Dock = DockStyle.Fill;
        Grid.AllowUserToAddRows = false;
        Grid.CellEndEdit += delegate(object s, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != Grid.Rows.Count - 1)
                return;
            InitValues(e.RowIndex);
            data_.Rows.Add();
        };
        Button save = new Button();
        save.Text = "Save";
        save.Click += delegate { RefreshDictionary(); };
        TableLayout.Controls.Add(Grid, 0, 1);
        TableLayout.Controls.Add(save, 0, 2);
        Controls.Add(TableLayout);
        FormClosing += delegate { Save(); };
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        RefreshDictionary();
    }

    public void RefreshDictionary()
    {
        Save();
        adapter_ = new MySqlDataAdapter(LoadQuery(format_), (MySqlConnection)conn_);
        new MySqlCommandBuilder(adapter_);
        data_ = new DataTable();
        adapter_.Fill(data_);
        data_.Rows.Add();
        Grid.DataSource = data_;
    }

    protected virtual string LoadQuery(TableFormat format)
    {
        return "select * from " + format.Name;
    }

    /// <summary>
    /// Called when the blank last row is first edited, to give the new row its default values.
    /// </summary>
    public virtual void InitValues(int row)
    {
    }

    void Save()
    {
        if (adapter_ == null)
            return;
        Grid.EndEdit();
        BindingContext[data_].EndCurrentEdit();
        foreach (DataRow r in data_.Select("", "", DataViewRowState.Added))
            if (Array.TrueForAll(r.ItemArray, v => v is DBNull)) r.Delete();
        adapter_.Update(data_);
    }
}
