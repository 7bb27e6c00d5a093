/*
 * Keeps one cached schedule table and returns it, cleared, when the requested read-only flag
 * matches; otherwise it builds a new DayCareWeekScheduleTable, caches it in place of the old one
 * and calls MakeTable.
 */
using CMN;
using System.Windows.Forms;


namespace UI
{
    public class ScheduleUIFactory
    {
        /// <summary>
        /// Static, so every caller shares the same cached table.
        /// </summary>
        private static ScheduleTable table_ = null;

        /// <summary>
        /// Asks for an editable table.
        /// </summary>
        public static ScheduleTable CreateTableUI()
        {
            return CreateTableUI(false);
        }
        
        public static ScheduleTable CreateTableUI(bool read)
        {
            ScheduleTable t = null;
            if (table_ != null && table_.ReadOnly == read)
            {
                table_.ClearTable();
                return table_;
            }
            else
            {
                t = new DayCareWeekScheduleTable(read);
                if (t != null)
                {
                    table_ = t;
                    // Its result is not checked, so the new table is cached and returned even if
                    // its layout failed to load.
                    t.MakeTable();
                }

                return t;
            }
        }

    }
}
