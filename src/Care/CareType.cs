/*
 * Describes the care types read from care_types, held in a static dictionary that is loaded on
 * first use and shared by every lookup here. Types form a tree through parent, where 0 marks a
 * top-level type; Parents and ChildrenOf walk that dictionary, and RowFormat builds a form row
 * whose layout depends on where the type sits in the tree. The schedule helpers turn one-character
 * schedule codes into long or short labels.
 */
using System;

using Sql;

#nullable enable

namespace Care
{
    public class CareType : IdObject<CareType>
    {
        public static Dict_t Items
        {
            get
            {
                // Loaded once per process and never refreshed, so later changes to care_types are
                // not seen until restart.
                if (items_ == null)
                {
                    items_ = new Dict_t();
                    IdObject<CareType>.LoadDict<CareType>(SqlMacros.QueryCommand("select * from care_types order by parent,sort", DBUtils.OpenConnection, null), items_);
                }
                return items_;
            }
        }

        static Dict_t? items_ = null;

        /// <summary>
        /// The codes match the "*1234" button items in RowFormat; any other code, including an
        /// empty one, gives an empty label.
        /// </summary>
        public static string ScheduleName(string schedule)
        {
            switch (schedule)
            {
                case "*":
                    return "* -  EVERY VISIT";

                case "1":
                    return "1 - AS NEEDED";

                case "2":
                    return "2 - PER REQUEST";

                case "3":
                    return "3 - BY OTHER";

                case "4":
                    return "4 - N/A";

                default:
                    return "";

            }
        }

        /// <summary>
        /// Same codes as ScheduleName, but with compact labels.
        /// </summary>
        public static string ScheduleNameShort(string schedule)
        {
            switch (schedule)
            {
                case "*":
                    return "*-EVR";

                case "1":
                    return "1-NEED";

                case "2":
                    return "2-PR";

                case "3":
                    return "3-OTH";

                case "4":
                    return "4-N/A";

                default:
                    return "";

            }
        }

        //----------------------------------------------------------------------------------------

        public enum IDs : int
        {
            /// <summary>
            /// Fixed ids of care_types rows that get special handling; HouseKeeping and Activities
            /// are used below.
            /// </summary>
            StaffNotification = 900,
            Meals = 1000,
            Activities = 1200,
            Nutrition = 500,
            MealsOnSite = 1001,
            MealsSnack = 1002,
            HouseKeeping = 700,
            Ambulation = 300,
            Eating = 823,
            RecordWeight = 839
        };

        /// <summary>
        /// Picks one of three layouts: a numbered title plus a hint-text cell bound to
        /// s_homecompany for HouseKeeping, a 26x26 char button plus a name cell for child types, or
        /// a numbered title spanning both columns for top-level types. For example, idx 3 and name
        /// "Bathing" give the title "3.Bathing".
        /// </summary>
        public RowLayoutFormat RowFormat(
            int idx)
        {
            RowLayoutFormat row = new RowLayoutFormat();

            // HouseKeeping is tested first, so it gets this layout whether or not it has a parent.
            if (this.Id == (uint)IDs.HouseKeeping)
            {
                CellLayoutFormat cell1 = new CellLayoutFormat();
                cell1.Text = idx.ToString() + "." + this.Name;
                cell1.ColSpan = 1;
                row.Cells.Add(cell1);

                CellLayoutFormat cell = new CellLayoutFormat();
                cell.Type = "hinttext";
                cell.Member = "s_homecompany";
                row.Cells.Add(cell);
            }
            else if (this.ParentId != 0)
            {
                CellLayoutFormat cell = new CellLayoutFormat();
                cell.Height = 26;
                cell.Width = 26;
                cell.Type = "charbutton";
                cell.Items = "*1234";
                // Each button is bound to a member named after the type id; for example, type 823
                // gives "care_823".
                cell.Member = "care_" + this.Id;
                row.Cells.Add(cell);

                cell = new CellLayoutFormat();
                cell.Text = this.Name;
                // The comment is appended only when present, for example "Name (comment)".
                if (this.Comment.Length > 0)
                    cell.Text += " (" + this.Comment + ")";
                row.Cells.Add(cell);
            }
            else
            {
                CellLayoutFormat cell = new CellLayoutFormat();
                cell.Text = idx.ToString() + "." + this.Name;
                cell.ColSpan = 2;
                row.Cells.Add(cell);
            }
            return row;
        }

        /// <summary>
        /// Scans every item on each call; ChildrenOf(0) returns the top-level types without the
        /// Activities reordering done by Parents.
        /// </summary>
        public static List_t ChildrenOf(uint parent)
        {
            List_t result = new List_t();

            foreach(CareType ct in Items.Values)
                if (ct.ParentId == parent)
                    result.Add(ct);

            return result;
        }
        
        public static List_t Parents
        {
            get
            {
                List_t result = new List_t();

                foreach (CareType ct in Items.Values)
                    if (ct.ParentId == 0)
                    {
                        // Activities is moved to the front; the other top-level types keep the
                        // dictionary's enumeration order.
                        if (ct.Id == (uint)IDs.Activities)
                        {
                            result.Insert(0, ct);
                        }
                        else
                        {
                            result.Add(ct);
                        }
                    }

                return result;
            }
        }

        public string Comment
        {
            get { return getString("comment"); }
        }

        public string Name
        {
            get { return getString("name"); }
        }

        public string Code
        {
            get { return getString("code"); }
        }

        public uint ParentId
        {
            get { return getUInt("parent"); }
        }

        public string Schedule
        {
            get { return getString("schedule"); }
        }

        public string Apr
        {
            get { return getString("apr"); }
        }

        public string SV
        {
            get { return getString("sv"); }
        }

        public string MSRF
        {
            get { return getString("msrf"); }
        }
        public string CSP
        {
            get { return getString("csp"); }
        }
    }
}
