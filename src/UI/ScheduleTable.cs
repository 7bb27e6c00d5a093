/*
 * Base panel for schedule editors: it holds the read-only flag fixed at construction and declares
 * the build, fill and clear steps that subclasses implement; Table returns the panel itself.
 */
using System.Windows.Forms;
using CMN;

namespace UI
{
    public abstract class ScheduleTable : TableLayoutPanel
    {
        /// <summary>
        /// Set only by the constructor; subclasses read it directly.
        /// </summary>
        protected bool ro_ = false;

        protected ScheduleTable(bool ro)
        {
            ro_ = ro;
        }

        public TableLayoutPanel Table
        {
            get
            {
                return this;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return ro_;
            }
        }

        public abstract bool MakeTable();
        public abstract bool FillTable(DayCareWeekSchedule schedule);
        public abstract void ClearTable();
    }
}
