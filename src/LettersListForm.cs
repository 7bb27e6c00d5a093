/*
 * Shows a client's MIF and CCNF records as a paged list of read-only entries, each with an Edit
 * button that opens the matching editor dialog. OpenMIF_CCNFList loads the records, wraps each one
 * in a Letter through the Add overloads and shows the form. The Load event then calls RefreshList,
 * which rebuilds every control of the table for the current page, and it runs again after paging
 * or a confirmed edit. A static dictionary holds one open form per client id; it is filled when a
 * form opens and cleared by FormClosed. Add does not refresh, so letters added after the form
 * loads stay hidden until the next RefreshList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DayCare;
using CMN;
using CMN.Letters;
using TELBELIA.DomainModel;
using TELBELIA.Persistence.Facade;
using TELBELIA;
using TELBELIA.DomainModel.DayCare;
using TELBELIA.DomainModel.Montana;
using Sql;

public partial class LettersListForm : Form {
    /// <summary>
    /// Rounds up. With 25 letters and PageSize 10, 25 / 10 = 2, plus one for the remainder 5, gives
    /// 3. No letters give 0. PageSize is the divisor here, so it has to be above zero.
    /// </summary>
    public int PageCount {
        get {
            int lastpage = letters_.Count / this.PageSize;
            if (letters_.Count % PageSize > 0) lastpage++;
            return lastpage;
        }
    }

    public int CurrentPage {
        get {
            return page_;
        }
        // Values at or past PageCount are dropped without a refresh. Prior is enabled only while
        // page_ is above zero, so the buttons never step below page 0.
        set {
            if (value < this.PageCount) {
                page_ = value;
                this.RefreshList();
            }
        }
    }

    /// <summary>
    /// Wraps the record in a new Letter through Fill, then places it by the ordering rules of
    /// Add(Letter).
    /// </summary>
    public void Add(MIF m) {
        Letter l = new Letter();
        l.Fill(m);
        Add(l);
    }

    /// <summary>
    /// With SortByDate on, letters are kept newest first. The new letter goes in front of the first
    /// letter whose date is on or before its own, so it also goes ahead of an existing letter with
    /// the same date. Example: existing days 3 and 1, adding day 2; day 3 is not on or before day
    /// 2, day 1 is, so the letter lands at index 1. Undated letters are appended and skipped in
    /// comparisons.
    /// </summary>
    public void Add(Letter let) {
        DTime date = let.Date;
        if (!SortByDate || date == null) {
            letters_.Add(let);
        } else {
            bool inserted = false;
            for (int i = 0; i < letters_.Count; i++) {
                if (letters_[i].Date != null && letters_[i].Date.Date <= date.Date) {
                    letters_.Insert(i, let);
                    inserted = true;
                    break;
                }
            }
            // Reached when the list is empty or every dated letter is newer, so the letter goes
            // last.
            if (!inserted) {
                letters_.Add(let);
            }
        }
    }

    public void Add(CCNF m) {
        Letter l = new Letter();
        l.Fill(m);
        Add(l);
    }

    public LettersListForm() {
        InitializeComponent();
        // The fixed column widths 100 + 600 + 142 add up to the 842-pixel client width.
        this.tbl.HorizontalScroll.Visible = false;
    }

    public void RefreshList() {
        Cursor cur = this.Cursor;
        this.Cursor = Cursors.WaitCursor;

        refreshing_ = true;
        // Disposing a control removes it from tbl.Controls, so the loop runs from the end to keep
        // the indexes valid.
        for (int k = tbl.Controls.Count - 1; k >= 0; k--) tbl.Controls[k].Dispose();
        tbl.Controls.Clear();
        tbl.RowStyles.Clear();

        // Two navigation rows plus six rows per letter (separator, Edit, three text rows,
        // separator); PageSize 10 gives 62.
        tbl.RowCount = 2 + 6 * this.PageSize;

        int i = 0;

        Button ButtonPrior = new Button();
        ButtonPrior.Text = "Prior";
        ButtonPrior.Enabled = page_ > 0;
        ButtonPrior.Click += new EventHandler(this.btnPrior_Click);

        Button ButtonNext = new Button();
        ButtonNext.Text = "Next";
        // With no letters PageCount is 0, so Next is disabled and the label reads "Page 1 from 0".
        ButtonNext.Enabled = page_ < this.PageCount - 1;
        ButtonNext.Click += new EventHandler(this.btnNext_Click);

        Label lblInfo = new Label();
        lblInfo.Text = string.Format("Page {0} from {1}", page_ + 1, this.PageCount);
        lblInfo.Dock = DockStyle.Fill;

        tbl.Controls.Add(ButtonPrior, 0, i);
        tbl.Controls.Add(lblInfo, 1, i);
        tbl.Controls.Add(ButtonNext, 2, i);
        // Row styles are appended in row order, so each one must be added while i points at the
        // row it describes.
        tbl.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
        i++;

        // Covers the current page only. For example, page_ 2 with PageSize 10 and 25 letters runs
        // j from 20 to 24.
        for (int j = page_ * PageSize; j < (page_ + 1) * PageSize && j < letters_.Count; j++) {
            Letter m = letters_[j];
            // Keeps the window painting while a page builds. Clicks on Prior, Next or Edit that
            // arrive meanwhile are ignored while refreshing_ is set.
            Application.DoEvents();
            Label sep = new Label();
            sep.Dock = DockStyle.Fill;
            sep.BackColor = Color.Green;
            sep.MaximumSize = new Size(0, 5);
            // Added without a position, the separator takes the next free cell and then spans all
            // three columns.
            tbl.Controls.Add(sep);
            tbl.SetColumnSpan(sep, 3);
            tbl.RowStyles.Add(new RowStyle(SizeType.Absolute, 5));
            i++;

            Button btnEdit = new Button();
            // The Tag carries the Letter so that LetterEdit_Click can find what to edit.
            btnEdit.Tag = m;
            btnEdit.Text = "Edit";
            btnEdit.Click += new EventHandler(this.LetterEdit_Click);
            tbl.Controls.Add(btnEdit, 0, i);


            i++;
            // The Edit row holds only the button and sizes to it.
            tbl.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            Label lbl1 = new Label();
            lbl1.Dock = DockStyle.Fill;
            lbl1.Text = "Change Explanation";

            Label lbl2 = new Label();
            lbl2.Dock = DockStyle.Fill;
            lbl2.Text = "Discharge Reason";

            Label lbl3 = new Label();
            lbl3.Dock = DockStyle.Fill;
            lbl3.Text = m.info.Name + " Comments";


            TextBox t1 = new TextBox();
            t1.Dock = DockStyle.Fill;
            t1.MinimumSize = new Size(600, 100);
            t1.MaximumSize = new Size(600, 100);
            t1.ReadOnly = true;
            t1.Text = m.info.t1;
            t1.Multiline = true;

            TextBox t2 = new TextBox();
            t2.Dock = DockStyle.Fill;
            t2.MinimumSize = new Size(600, 100);
            t2.MaximumSize = new Size(600, 100);
            t2.ReadOnly = true;
            t2.Text = m.info.t2;
            t2.Multiline = true;

            TextBox t3 = new TextBox();
            t3.Dock = DockStyle.Fill;
            t3.MinimumSize = new Size(600, 100);
            t3.MaximumSize = new Size(600, 100);
            t3.ReadOnly = true;
            t3.Text = m.info.t3;
            t3.Multiline = true;


            Label dt1 = new Label();
            dt1.Dock = DockStyle.Fill;
            dt1.Text = DTime.ToMMddyyyy(m.info.dd1, "/");

            Label dt2 = new Label();
            dt2.Dock = DockStyle.Fill;
            dt2.Text = DTime.ToMMddyyyy(m.info.dd2, "/");

            Label dt3 = new Label();
            dt3.Dock = DockStyle.Fill;
            dt3.Text = DTime.ToMMddyyyy(m.info.dd3, "/");

            tbl.Controls.Add(lbl1, 0, i);
            tbl.Controls.Add(t1, 1, i);
            tbl.Controls.Add(dt1, 2, i);
            tbl.RowStyles.Add(new RowStyle(SizeType.Absolute, 105));
            i++;

            tbl.Controls.Add(lbl2, 0, i);
            tbl.Controls.Add(t2, 1, i);
            tbl.Controls.Add(dt2, 2, i);
            tbl.RowStyles.Add(new RowStyle(SizeType.Absolute, 105));
            i++;

            tbl.Controls.Add(lbl3, 0, i);
            tbl.Controls.Add(t3, 1, i);
            tbl.Controls.Add(dt3, 2, i);
            tbl.RowStyles.Add(new RowStyle(SizeType.Absolute, 105));
            i++;

            sep = new Label();
            sep.Dock = DockStyle.Fill;
            sep.BackColor = Color.Green;
            sep.MaximumSize = new Size(0, 5);
            tbl.Controls.Add(sep);
            tbl.SetColumnSpan(sep, 3);
            tbl.RowStyles.Add(new RowStyle(SizeType.Absolute, 5));
            i++;
        }

        // New controls are built for the bottom navigation row, because a control can sit in only
        // one cell.
        ButtonPrior = new Button();
        ButtonPrior.Text = "Prior";
        ButtonPrior.Enabled = page_ > 0;
        ButtonPrior.Click += new EventHandler(this.btnPrior_Click);

        ButtonNext = new Button();
        ButtonNext.Text = "Next";
        ButtonNext.Enabled = page_ < this.PageCount - 1;
        ButtonNext.Click += new EventHandler(this.btnNext_Click);

        lblInfo = new Label();
        lblInfo.Text = string.Format("Page {0} from {1}", page_ + 1, this.PageCount);
        lblInfo.Dock = DockStyle.Fill;

        tbl.Controls.Add(ButtonPrior, 0, i);
        tbl.Controls.Add(lblInfo, 1, i);
        tbl.Controls.Add(ButtonNext, 2, i);
        tbl.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));

        this.Cursor = cur;
        // Cleared only after the table is complete, so the handlers act only on a finished page.
        refreshing_ = false;
    }

    void LetterEdit_Click(object sender, EventArgs e) {
        if (refreshing_) return;
        Button b = sender as Button;
        if (b != null) {
            Letter l = b.Tag as Letter;
            if (l != null) {
                // A Letter holding a CCNF opens the CCNF editor even if it also holds an MIF. Only
                // an OK result refills the Letter from the edited record and rebuilds the page.
                if (l.CCNF != null) {
                    CCNFForm f = new CCNFForm(l.CCNF);
                    if (f.ShowDialog() == DialogResult.OK) {
                        l.Fill(l.CCNF);
                        RefreshList();
                    }
                } else if (l.MIF != null) {
                    MIFForm f = new MIFForm(l.MIF);
                    if (f.ShowDialog() == DialogResult.OK) {
                        l.Fill(l.MIF);
                        RefreshList();
                    }
                }
            }
        }
    }

    private void LettersListForm_Load(object sender, EventArgs e) {
        // This is the first build of the table, so letters must be added before the form is shown.
        RefreshList();
    }

    private void btnPrior_Click(object sender, EventArgs e) {
        if (refreshing_) return;
        this.CurrentPage--;
    }

    private void btnNext_Click(object sender, EventArgs e) {
        if (refreshing_) return;
        this.CurrentPage++;
    }


    public static void OpenMIF_CCNFList(uint client) {
        LettersListForm frm = forms_.ContainsKey(client) ? forms_[client] : null;
        if (frm != null) {
            // Close raises FormClosed, whose handler removes the old entry, so the Add below finds
            // the key free.
            frm.Close();
        }

        frm = new LettersListForm();
        forms_.Add(client, frm);

        BaseObject<MIF>.List_t mifs = new BaseObject<MIF>.List_t();
        BaseObject<CCNF>.List_t ccnfs = new BaseObject<CCNF>.List_t();

        IDbConnection conn = DBUtils.OpenConnection;

        // Each load runs only if the ones before it succeeded. Any failure removes the new form
        // from the dictionary, disposes it and shows a message.
        bool loaded = MIF.LoadFullList(conn, null, client, mifs);
        loaded = loaded ? CCNF.LoadFullList(conn, null, client, ccnfs) : loaded;
        Client c = new Client(client);
        loaded = loaded && c.Load(conn, null);
        if (!loaded) {
            forms_.Remove(client);
            frm.Dispose();
            MessageBox.Show("Could not load the letters for this client.");
            return;
        }

        frm.Text = c.FullName;
        // Set before the Add calls so that MIFs and CCNFs merge into one newest-first list.
        frm.SortByDate = true;

        foreach (MIF m in mifs) frm.Add(m);
        foreach (CCNF m in ccnfs) frm.Add(m);

        frm.Show();
    }

    /// <summary>
    /// Finds the client key by value, with 0 standing for "not found".
    /// </summary>
    private void LettersListForm_FormClosed(object sender, FormClosedEventArgs e) {
        LettersListForm frm = sender as LettersListForm;
        if (frm != null) {
            uint client = 0;
            foreach (uint c in forms_.Keys) {
                if (forms_[c] == frm) {
                    client = c;
                    break;
                }
            }

            if (client != 0)
                forms_.Remove(client);
        }
    }

    static Dictionary<uint, LettersListForm> forms_ = new Dictionary<uint, LettersListForm>();

    /// <summary>
    /// Read by Add at insertion time; changing it later does not reorder letters already added.
    /// </summary>
    public bool SortByDate = false;
    public int PageSize = 10;
    /// <summary>
    /// Zero-based; shown to the user as page_ + 1.
    /// </summary>
    int page_ = 0;
    bool refreshing_ = false;
    List<Letter> letters_ = new List<Letter>();
}
