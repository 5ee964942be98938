using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Choice of device events for a report item: every event of the device type's event groups,
    /// checked when it is in the loaded collection; SaveData returns the checked ones grouped.
    /// </summary>
    public class VspReportEventsControl : VspUserControl
    {
        private readonly CheckedListBoxControl listEvents = new CheckedListBoxControl();
        private EquipTypeInfo equipTypeInfo;

        public VspReportEventsControl()
        {
            listEvents.Dock = DockStyle.Fill;
            Controls.Add(listEvents);
        }

        public void LoadData(EquipTypeInfo equipTypeInfo, BitNumberGroupCollection eventGroups)
        {
            this.equipTypeInfo = equipTypeInfo;
            listEvents.Items.Clear();
            if (equipTypeInfo == null)
                return;
            foreach (var group in equipTypeInfo.EquipEventGroups.Values)
            {
                var selected = eventGroups?.Groups.FirstOrDefault(it => it.Name == group.Name)?.BitNumbers;
                foreach (var equipEvent in group.EquipEvents.Values.OrderBy(it => it.Number))
                {
                    var isChecked = selected != null && selected.GetNumbers().Contains(equipEvent.Number);
                    listEvents.Items.Add(new CheckedListBoxItem(equipEvent, $"{group.Name}: {equipEvent.Name}", isChecked ? CheckState.Checked : CheckState.Unchecked));
                }
            }
            IsDataLoaded = true;
        }

        /// <summary>The checked events, one group per event group that has any.</summary>
        public BitNumberGroupCollection SaveData()
        {
            var result = new BitNumberGroupCollection();
            var checkedEvents = listEvents.Items.Where(it => it.CheckState == CheckState.Checked).Select(it => (EquipEvent)it.Value);
            foreach (var group in checkedEvents.GroupBy(it => it.Group))
                result.Groups.Add(new BitNumberGroup(group.Key.Name, group.Key.NumberStyle, new BitNumberArray(new SortedSet<int>(group.Select(it => it.Number)))));
            return result;
        }
    }
}
