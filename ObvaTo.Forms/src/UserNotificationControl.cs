/*
 * Edits one WrapUserNotification, held in Value, through a fixed set of controls: a name box,
 * priority and source combos, two related-object checkboxes and a checklist of every
 * SystemMessageTypeEnum value. The host calls LoadData to copy the subscription into the editors,
 * ValidateData to check the name, and then Save to write the editors back, or Cancel to drop the
 * pending flag. Any user edit sets IsChanged and raises Changed. The isLoading flag keeps
 * LoadData's own assignments from doing so. UserNotifications holds the sibling subscriptions so
 * that a duplicate name can be found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Editor of one notification subscription (WrapUserNotification) on the user and user group
    /// forms: name, priority, object sources and the message types it covers.
    /// </summary>
    public class UserNotificationControl : VspUserControl, IFormEquipEditor
    {
        private readonly TextEdit textName = new TextEdit();
        private readonly ImageComboBoxEdit comboPriority = new ImageComboBoxEdit();
        private readonly ImageComboBoxEdit comboSourceEquip = new ImageComboBoxEdit();
        private readonly ImageComboBoxEdit comboSourceMeasureScheme = new ImageComboBoxEdit();
        private readonly CheckEdit checkIncludeRelatedEquips = new CheckEdit();
        private readonly CheckEdit checkIncludeRelatedMeasureSchemes = new CheckEdit();
        /// <summary>
        /// Each item's Value is the SystemMessageTypeEnum itself, which LoadData and Save cast back
        /// to read and write the subscription's message types.
        /// </summary>
        private readonly CheckedListBoxControl listMessageTypes = new CheckedListBoxControl();
        /// <summary>
        /// True only while LoadData fills the editors. Both change handlers test it, so loading
        /// never marks the control as changed.
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// Lays the editors out from top to bottom, using y as the running vertical position, and
        /// fills the choice lists. The change handlers are attached last.
        /// </summary>
        public UserNotificationControl()
        {
            int y = 8;
            AddRow("Наименование:", textName, ref y);
            AddRow("Приоритет:", comboPriority, ref y);
            AddRow("Приборы:", comboSourceEquip, ref y);
            AddRow("Точки учета:", comboSourceMeasureScheme, ref y);
            checkIncludeRelatedEquips.Properties.Caption = "Включая связанные приборы";
            checkIncludeRelatedMeasureSchemes.Properties.Caption = "Включая связанные точки учета";
            // The checkboxes follow the rows in 26-pixel steps. Four rows move y from 8 to 120, so
            // the boxes land at 120 and 146 and the message list starts at 172.
            foreach (var check in new[] { checkIncludeRelatedEquips, checkIncludeRelatedMeasureSchemes })
            {
                check.Location = new System.Drawing.Point(8, y);
                check.Width = 400;
                Controls.Add(check);
                y += 26;
            }
            listMessageTypes.Location = new System.Drawing.Point(8, y);
            listMessageTypes.Size = new System.Drawing.Size(420, 200);
            // Only the message list is anchored on all four sides, so it alone grows with the
            // control. The rows above keep a fixed width.
            listMessageTypes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(listMessageTypes);

            // Each priority item carries the enum value itself, so Save can cast EditValue
            // straight back to NotificationPriorityEnum.
            foreach (NotificationPriorityEnum priority in Enum.GetValues(typeof(NotificationPriorityEnum)))
                comboPriority.Properties.Items.Add(new ImageComboBoxItem(VspCommonHelper.GetDescription(priority), priority));
            // Both source combos offer the same three ObjectSourceEnum values, which Save casts
            // back from EditValue.
            foreach (var combo in new[] { comboSourceEquip, comboSourceMeasureScheme })
            {
                combo.Properties.Items.Add(new ImageComboBoxItem("Все", ObjectSourceEnum.All));
                combo.Properties.Items.Add(new ImageComboBoxItem("Нет", ObjectSourceEnum.None));
                combo.Properties.Items.Add(new ImageComboBoxItem("Выбранные", ObjectSourceEnum.Selected));
            }
            foreach (SystemMessageTypeEnum type in Enum.GetValues(typeof(SystemMessageTypeEnum)))
                listMessageTypes.Items.Add(type, VspCommonHelper.GetDescription(type));

            // One shared handler serves every editor and does nothing while isLoading is set.
            EventHandler changed = (s, e) => { if (!isLoading) RaiseChanged(); };
            textName.EditValueChanged += changed;
            comboPriority.EditValueChanged += changed;
            comboSourceEquip.EditValueChanged += changed;
            comboSourceMeasureScheme.EditValueChanged += changed;
            checkIncludeRelatedEquips.CheckedChanged += changed;
            checkIncludeRelatedMeasureSchemes.CheckedChanged += changed;
            // The checklist reports changes through ItemCheck, so it gets its own lambda with the
            // same isLoading test.
            listMessageTypes.ItemCheck += (s, e) => { if (!isLoading) RaiseChanged(); };
        }

        /// <summary>
        /// Puts the caption at x 8, 3 pixels lower so that it lines up with the editor text, and
        /// the editor at x 120 with width 308. It then advances y by 28 for the next row.
        /// </summary>
        private void AddRow(string caption, BaseEdit editor, ref int y)
        {
            Controls.Add(new LabelControl { Text = caption, Location = new System.Drawing.Point(8, y + 3) });
            editor.Location = new System.Drawing.Point(120, y);
            editor.Width = 308;
            Controls.Add(editor);
            y += 28;
        }

        /// <summary>Subscriptions of the user or group being edited.</summary>
        public List<WrapUserNotification> UserNotifications { get; set; } = new List<WrapUserNotification>();

        /// <summary>The subscription being edited (the editor's Value).</summary>
        public WrapUserNotification UserNotification => Value as WrapUserNotification;

        /// <summary>Devices, device lists and servers the user may see (null: not limited).</summary>
        public HashSet<int> EquipIds { get; set; }
        public HashSet<int> EquipListIds { get; set; }
        public HashSet<int> SystemNodeIds { get; set; }

        /// <summary>Measure schemes etc. the user may see (null: not limited).</summary>
        public VspSelectedData FilterData { get; set; }

        /// <summary>
        /// The host sets this before LoadData. UserNotification reads it as a WrapUserNotification
        /// and yields null for any other object.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Returns the UserNotifications list object itself, typed as IList.
        /// </summary>
        public IList Collection => UserNotifications;

        /// <summary>
        /// RaiseChanged sets it after user edits. LoadData, Save and Cancel clear it.
        /// </summary>
        public bool IsChanged { get; private set; }

        public event EventHandler Changed;

        /// <summary>
        /// IsChanged is set before Changed fires, so handlers already read true.
        /// </summary>
        public void RaiseChanged()
        {
            IsChanged = true;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// With a null subscription every editor gets its default: an empty name, Normal priority,
        /// All for both sources, unchecked boxes and no message types.
        /// </summary>
        public void LoadData()
        {
            var n = UserNotification;
            isLoading = true;
            try
            {
                textName.Text = n?.Name;
                comboPriority.EditValue = n?.Priority ?? NotificationPriorityEnum.Normal;
                comboSourceEquip.EditValue = n?.SourceEquip ?? ObjectSourceEnum.All;
                comboSourceMeasureScheme.EditValue = n?.SourceMeasureScheme ?? ObjectSourceEnum.All;
                checkIncludeRelatedEquips.Checked = n?.IncludeRelatedEquips ?? false;
                checkIncludeRelatedMeasureSchemes.Checked = n?.IncludeRetatedMeasureSchemes ?? false;
                // A message type is checked only when the subscription has an entry for it that is
                // not marked IsRemoved, so removed entries load as unchecked.
                for (int i = 0; i < listMessageTypes.Items.Count; i++)
                {
                    var type = (SystemMessageTypeEnum)listMessageTypes.Items[i].Value;
                    var wrapType = n?.FindUserNotificationMessageType(type);
                    listMessageTypes.Items[i].CheckState = wrapType != null && !wrapType.IsRemoved ? CheckState.Checked : CheckState.Unchecked;
                }
                // Clearing IsChanged here means a completed load leaves the control unchanged. The
                // finally block resets isLoading even if an assignment throws, so later edits are
                // still reported.
                IsChanged = false;
                IsDataLoaded = true;
            }
            finally
            {
                isLoading = false;
            }
        }

        /// <summary>
        /// Two checks in order: the name must not be blank, and it must not equal the name of
        /// another subscription in UserNotifications that is not removed. The subscription being
        /// edited is skipped by reference.
        /// </summary>
        public bool ValidateData()
        {
            if (textName.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(this, "Не указано наименование подписки.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // For example, with subscriptions "A" and "B" and "B" being edited, typing "A" fails,
            // while keeping "B" passes because the edited item is skipped.
            if (UserNotifications.Any(it => it != UserNotification && !it.IsRemoved && it.Name == textName.Text.Trim()))
            {
                XtraMessageBox.Show(this, "Подписка с таким наименованием уже есть.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false and changes nothing when Value is not a WrapUserNotification.
        /// </summary>
        public bool Save()
        {
            var n = UserNotification;
            if (n == null)
                return false;
            // The name is stored trimmed, which is the form ValidateData compared against.
            n.Name = textName.Text.Trim();
            n.Priority = (NotificationPriorityEnum)comboPriority.EditValue;
            n.SourceEquip = (ObjectSourceEnum)comboSourceEquip.EditValue;
            n.SourceMeasureScheme = (ObjectSourceEnum)comboSourceMeasureScheme.EditValue;
            n.IncludeRelatedEquips = checkIncludeRelatedEquips.Checked;
            n.IncludeRetatedMeasureSchemes = checkIncludeRelatedMeasureSchemes.Checked;
            // The checked state is passed as the second argument of
            // FindUserNotificationMessageType. When an entry comes back, its IsRemoved is set to
            // the opposite of the check, so unchecking marks the entry removed instead of deleting
            // it.
            for (int i = 0; i < listMessageTypes.Items.Count; i++)
            {
                var type = (SystemMessageTypeEnum)listMessageTypes.Items[i].Value;
                bool isChecked = listMessageTypes.Items[i].CheckState == CheckState.Checked;
                var wrapType = n.FindUserNotificationMessageType(type, isChecked);
                if (wrapType != null)
                    wrapType.IsRemoved = !isChecked;
            }
            IsChanged = false;
            return true;
        }

        /// <summary>
        /// Only the pending flag is cleared. The editors keep their current values until the next
        /// LoadData.
        /// </summary>
        public void Cancel()
        {
            IsChanged = false;
        }
    }
}
