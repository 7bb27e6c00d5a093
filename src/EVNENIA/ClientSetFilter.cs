/*
 * Builds a filter that starts with every Medicaid provider program and every group selected, plus
 * an id-0 entry for "None" and "Out of group", and renders the selection as text. The constructor
 * fills each id list and its name map together, and Text then looks each selected id up in the
 * matching map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVNENIA
{
    public class ClientSetFilter
    {

        public int? ClientId { get; set; }
        public List<uint> ProgramIds = new List<uint>();
        public List<uint> GroupIds = new List<uint>();
        public Dictionary<uint, string> groupNames = new Dictionary<uint, string>();
        public Dictionary<uint, string> programNames = new Dictionary<uint, string>();

        public ClientSetFilter()
        {
            programNames[0] = "None";
            ProgramIds.Add(0);

            foreach (var p in Billing.MedicaidProvider.All.Values)
            {
                programNames[p.DBId] = p.FullName;
                ProgramIds.Add(p.DBId);
            }

            groupNames[0] = "Out of group";
            GroupIds.Add(0);

            foreach (var g in Group.Items)
            {
                groupNames[g.Id] = g.Name;
                GroupIds.Add(g.Id);
            }
        }

        public string Text
        {
            get
            {
                // Every id in GroupIds and ProgramIds must have a key in its name map, or the
                // lookup throws; ids added after construction need a name entry too.
                var groups = (GroupIds != null && GroupIds.Any()) ? string.Join(",", from x in GroupIds select groupNames[x]) : "";
                var programs = (ProgramIds != null && ProgramIds.Any()) ? string.Join(",", from x in ProgramIds select programNames[x]) : "";
                // Trim removes the newline left at an edge when one line is empty, so with no
                // groups the result is only the program names.
                return (groups + "\n" + programs).Trim('\n');
            }
        }
    }
}
