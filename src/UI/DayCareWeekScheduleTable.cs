/*
 * Builds a week-schedule editing panel from an XML layout file and binds its fields to a
 * DayCareWeekSchedule by member name. MakeTable loads a TABLE element from the read-only or
 * editable layout file, builds the field table inside this panel, fills the Saturday and Sunday
 * combos and hooks the get and set events. FillTable stores the schedule and asks the field table
 * to fill its members. Values are read from the schedule through GetValueMember and written back
 * through SetValueMember. MakeTable has to succeed before FillTable, or no handlers are attached.
 */
using System;
using CMN;
using Logs;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using DataModel;

namespace UI
{
    public class DayCareWeekScheduleTable : ScheduleTable
    {
        /// <summary>
        /// Filled by LoadTableFormat, then passed to tbl.Make.
        /// </summary>
        private TableLayoutFormat tableFormat = new TableLayoutFormat();
        private DateFieldTable tbl = new DateFieldTable();
        private bool blockSignals = false;
        /// <summary>
        /// Bound schedule; both event handlers do nothing while it is null, which is the state
        /// until FillTable runs.
        /// </summary>
        private DayCareWeekSchedule schedule_ = null;

        /// <summary>
        /// Day abbreviations indexed 0 (Sunday) to 6; weekPlan and pss prefix them with "s" or "p"
        /// to form control names, so index 1 gives "sM" and "pM".
        /// </summary>
        static string[] days = new string[] {"Su", "M", "Tu", "W", "Th", "Fr", "Sa"};

        public DayCareWeekScheduleTable(bool ro)
            : base(ro)
        {
            // ro_ is already set by the base constructor, so the field table gets the same
            // read-only flag.
            tbl.ReadOnly = ro_;
        }

        private bool LoadTableFormat()
        {
            // The file name is relative, so it is looked up in the process's current directory.
            string fname = ro_ ? "daycareweek_readonly.xml" : "daycareweek.xml";
            if (File.Exists(fname))
            {
                string text = File.ReadAllText(fname);

                // The file's content, not its path, is passed as the XML fragment and parsed as a
                // whole document.
                XmlTextReader rdr = new XmlTextReader(text, XmlNodeType.Document, null);
                // A null resolver keeps the reader from resolving external resources named in the
                // file.
                rdr.XmlResolver = null;

                while (rdr.Read())
                {
                    // ToUpper makes the tag match case-insensitive; only start elements are
                    // considered.
                    if (rdr.Name.ToUpper() == "TABLE" && rdr.NodeType == XmlNodeType.Element)
                    {
                        // Stops at the first TABLE element that loads; one that fails to load
                        // leaves the scan going to later ones, and false results when the file is
                        // absent or none load.
                        if (tableFormat.LoadXml(rdr)) return true;
                    }
                }
            }

            return false;
        }

        public override bool MakeTable()
        {
            // The && short-circuit builds the table only after the format has loaded; on false the
            // combos stay empty and no handlers are attached.
            if (LoadTableFormat() && tbl.Make(tableFormat, this, DBUtils.OpenConnection))
            {
                ComboBox saturdayCombo = tbl.get("saturdays") as ComboBox;
                if (saturdayCombo != null)
                {
                    // One item for each SaturdayUse value, with the enum's integer as the item
                    // value and its name as the text.
                    foreach (DayCareWeekSchedule.SaturdayUse t in Enum.GetValues(typeof(DayCareWeekSchedule.SaturdayUse)))
                    {
                        saturdayCombo.Items.Add(DictItem.Special((uint)(int)t,
                            Enum.GetName(typeof(DayCareWeekSchedule.SaturdayUse), t)));
                    }
                }

                ComboBox sundayCombo = tbl.get("sundays") as ComboBox;
                if (sundayCombo != null)
                {
                    // Fixed codes for the Sunday choice; schedule_.Sunday stores one of these
                    // numbers.
                    sundayCombo.Items.Add(DictItem.Special(0u, "NONE"));
                    sundayCombo.Items.Add(DictItem.Special(8u, "1"));
                    sundayCombo.Items.Add(DictItem.Special(16u, "2"));
                    sundayCombo.Items.Add(DictItem.Special(32u, "3"));
                    sundayCombo.Items.Add(DictItem.Special(1u, "ALL"));
                }

                tbl.GetValueMember += new DateFieldTable.GetValueEvent(tbl_GetValueMember);
                tbl.SetValueMember += new DateFieldTable.SetValueEvent(tbl_SetValueMember);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Maps a member name from the field table to a schedule property. Day members are 1-based
        /// in the name: "WeekPlan_3" gives Substring(9) = "3", so day 2; "PSS_1" gives day 0.
        /// </summary>
        void tbl_SetValueMember(object sender, DateFieldTable.SetValueArgs e)
        {
            // Empty member names are ignored, as are all members while no schedule is bound.
            if (schedule_ != null && e.Member.Length > 0)
            {
                try
                {
                    if (e.Member.StartsWith("WeekPlan_"))
                    {
                        int day = Convert.ToInt32(e.Member.Substring(9)) - 1;
                        schedule_.SetWeekPlan(day, (string)e.NewValue);
                    }
                    else if (e.Member.StartsWith("PSS_"))
                    {
                        int day = Convert.ToInt32(e.Member.Substring(4)) - 1;
                        schedule_.SetPSS(day, (string)e.NewValue);
                    }
                    else if (e.Member == "WeekDaysMin")
                    {
                        schedule_.DaysMin = Convert.ToUInt32(e.NewValue);
                    }
                    else if (e.Member == "WeekDaysMax")
                    {
                        schedule_.DaysMax = Convert.ToUInt32(e.NewValue);
                    }
                    else if (e.Member == "MonthDaysMax")
                    {
                        schedule_.MonthDaysMax = Convert.ToUInt32(e.NewValue);
                    }
                    else if (e.Member == "UseSunday")
                    {
                        schedule_.UseSunday = Convert.ToBoolean(e.NewValue);
                    }
                    else if (e.Member == "OneSunday")
                    {
                        schedule_.OneSunday = Convert.ToBoolean(e.NewValue);
                    }
                    else if (e.Member == "TwoSunday")
                    {
                        schedule_.TwoSunday = Convert.ToBoolean(e.NewValue);
                    }
                    else if (e.Member == "ThreeSunday")
                    {
                        schedule_.ThreeSunday = Convert.ToBoolean(e.NewValue);
                    }
                    else if (e.Member == "LastSunday")
                    {
                        schedule_.LastSunday = Convert.ToBoolean(e.NewValue);
                    }
                    else if (e.Member == "BirthdaySunday")
                    {
                        schedule_.BirthdaySunday = Convert.ToBoolean(e.NewValue);
                    }
                    else if (e.Member == "saturdays")
                    {
                        schedule_.Saturday = Convert.ToUInt32(e.NewValue);
                    }
                    else if (e.Member == "sundays")
                    {
                        schedule_.Sunday = Convert.ToUInt32(e.NewValue);
                    }

                    // Cancel takes the read-only flag after the matching property has been
                    // written; a conversion failure jumps to the catch and leaves Cancel
                    // unchanged.
                    e.Cancel = ro_;
                }
                catch (Exception) { }
            }
        }


        /// <summary>
        /// Mirrors the setter's name mapping; unknown names leave e.Value as given. With no try
        /// block here, a non-numeric suffix after WeekPlan_ or PSS_ lets Convert.ToInt32's
        /// FormatException propagate.
        /// </summary>
        void tbl_GetValueMember(object sender, DateFieldTable.GetValueArgs e)
        {
            if (schedule_ != null)
            {
                if (e.Member.StartsWith("WeekPlan_"))
                {
                    int day = Convert.ToInt32(e.Member.Substring(9)) - 1;
                    e.Value = schedule_.WeekPlan(day);
                }
                else if (e.Member.StartsWith("PSS_"))
                {
                    int day = Convert.ToInt32(e.Member.Substring(4)) - 1;
                    e.Value = schedule_.PSS(day);
                }
                else if (e.Member == "WeekDaysMin")
                {
                    e.Value = schedule_.DaysMin;
                }
                else if (e.Member == "WeekDaysMax")
                {
                    e.Value = schedule_.DaysMax;
                }
                else if (e.Member == "MonthDaysMax")
                {
                    e.Value = schedule_.MonthDaysMax;
                }
                else if (e.Member == "UseSunday")
                {
                    e.Value = schedule_.UseSunday;
                }
                else if (e.Member == "OneSunday")
                {
                    e.Value = schedule_.OneSunday;
                }
                else if (e.Member == "TwoSunday")
                {
                    e.Value = schedule_.TwoSunday;
                }
                else if (e.Member == "ThreeSunday")
                {
                    e.Value = schedule_.ThreeSunday;
                }
                else if (e.Member == "LastSunday")
                {
                    e.Value = schedule_.LastSunday;
                }
                else if (e.Member == "BirthdaySunday")
                {
                    e.Value = schedule_.BirthdaySunday;
                }
                else if (e.Member == "saturdays")
                {
                    e.Value = schedule_.Saturday;
                }
                else if (e.Member == "sundays")
                {
                    e.Value = schedule_.Sunday;
                }
            }
        }

        /// <summary>
        /// i must be 0 to 6; the result is null when no control has that name or it is not a
        /// Button.
        /// </summary>
        private Button weekPlan(int i)
        {
            return tbl.get("s" + days[i]) as Button;
        }

        private Button pss(int i)
        {
            return tbl.get("p" + days[i]) as Button;
        }

        private TextBox weekDaysMin
        {
            get
            {
                // Looked up under "Min", not the member name "WeekDaysMin"; null if absent or not
                // a TextBox.
                return tbl.get("Min") as TextBox;
            }
        }

        private TextBox monthDaysMax
        {
            get
            {
                return tbl.get("MonthDaysMax") as TextBox;
            }
        }

        private TextBox weekDaysMax
        {
            get
            {
                return tbl.get("Max") as TextBox;
            }
        }



        /// <summary>
        /// Does nothing, so a table reused by the factory keeps its previous schedule until the
        /// next FillTable.
        /// </summary>
        public override void ClearTable()
        {
        }

        public override bool FillTable(DayCareWeekSchedule schedule)
        {
            blockSignals = true;
            // Assigned before FillMembers so the GetValueMember handler reads the new schedule
            // instead of returning nothing.
            schedule_ = schedule;
            return tbl.FillMembers();
        }

    }
}
