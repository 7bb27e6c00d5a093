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
/// are written back by Save, before a reload and on closing.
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
        Button save = new Button();
        save.Text = "Save";
        save.Click += delegate { Save(); };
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
        Grid.DataSource = data_;
    }

    protected virtual string LoadQuery(TableFormat format)
    {
        return "select * from " + format.Name;
    }

    /// <summary>
    /// Called on saving for each new grid row, not left blank, to give it default values (Mono's grid
    /// raises no DefaultValuesNeeded).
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
        for (int i = 0; i < data_.DefaultView.Count; i++)
            if (data_.DefaultView[i].Row.RowState == DataRowState.Added) InitValues(i);
        adapter_.Update(data_);
    }
}
