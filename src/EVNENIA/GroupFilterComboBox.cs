/*
 * Wraps a WinForms ComboBox so it offers group, excluded-group and audit filters and reports which
 * one is selected. Load must run before Type or Id is read. It fills the box with GroupFilterItem
 * entries and selects the first one, and the properties then read that selected entry back.
 * GetAuditClientIds turns an audit filter's Id into the ids of the clients in that audit.
 */
using TELBELIA.Common;
using TELBELIA.Persistence.Common;
using TELBELIA.Persistence.Facade.Cloud.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EVNENIA
{
    public class GroupFilterComboBox
    {
        /// <summary>
        /// This is the box supplied by the caller, and Load replaces all of its items each time it
        /// runs.
        /// </summary>
        ComboBox comboBox_;

        public GroupFilterComboBox(ComboBox comboBox)
        {
            comboBox_ = comboBox;
        }
        public GroupFilterItemType? Type
        {
            get
            {
                // Id 0 marks the leading All entry, so it yields null instead of a filter type;
                // for example, selecting All gives Type null and Id 0.
                return Id == 0 ? null : (GroupFilterItemType?)Item.Type;
            }
        }
        public int Id
        {
            get
            {
                return Item.Id;
            }
        }
        private GroupFilterItem Item {
                get
                {
                    // The as cast yields null when nothing is selected or the selection is not a
                    // GroupFilterItem.
                    return comboBox_.SelectedItem as GroupFilterItem;
                }
        }

        public  List<int> GetAuditClientIds(int auditId)
        {
            return AuditClientFacade.Instance.GetByAuditId(auditId).Select(x => x.ClientId).ToList();
        }
       
        public void Load()
        {
           
            comboBox_.Items.Clear();

            // All goes in at index 0, and the SelectedIndex assignment at the end depends on it
            // being first.
            comboBox_.Items.Add(new GroupFilterItem() { Id = 0, Name = "All", Type = GroupFilterItemType.Group });

            foreach (var item in Group.Items)
            {
                comboBox_.Items.Add(new GroupFilterItem() { Id = (int)item.Id, Name = item.Name, Type = GroupFilterItemType.Group });
            }

            foreach (var item in Group.Items)
            {
                // Each group is added a second time as an exclusion filter with the same Id, so
                // only Type tells the two entries apart.
                comboBox_.Items.Add(new GroupFilterItem() { Id = (int)item.Id, Name = "all except " + item.Name, Type = GroupFilterItemType.ExcepGroup });
            }


            // A current department is required, because .Value throws InvalidOperationException
            // when the nullable is empty.
            var audits = AuditFacade.Instance.GetByDepartment(RemoteUserFacade.CurrentDepartmentId.Value);
            foreach (var item in audits)
            {
                comboBox_.Items.Add(new GroupFilterItem() { Id = item.Id, Name = item.Name, Type = GroupFilterItemType.Audit });
            }

            // These member names must match GroupFilterItem's property names.
            comboBox_.ValueMember = "Id";
            comboBox_.DisplayMember = "Name";
            comboBox_.SelectedIndex = 0;
        }
    }

    public class GroupFilterItem
    {
        public  int Id { get; set; }
        public  string Name  { get; set; }
        public  GroupFilterItemType Type { get; set; }
    }

    public enum GroupFilterItemType
    {
        Group = 1,
        ExcepGroup = 2,
		Audit = 3
	}
}
