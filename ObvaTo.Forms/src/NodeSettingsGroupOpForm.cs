/*
 * Collects the settings for a group operation on nodes: node type, consumer and a hidden flag.
 * Each setting has a check box that enables its editor. On load, the editors are prefilled from
 * the first NodeSettingsFormManagerOptionalValues in Params.Objects, and every check box starts
 * cleared. On OK, each setting becomes Some only if its check box is ticked and otherwise None;
 * the three values go into Params.Result and the form closes.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Managers;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class NodeSettingsGroupOpForm : VspForm
    {
        private VspControlConsumers consumersControl;

        public NodeSettingsGroupOpForm()
        {
            InitializeComponent();

            IconOptions.Image = Properties.Resources.GrOp_Menu_Node;

            nodeTypeCombo.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(VspCommonHelper.GetDescription(NodeTypeEnum.ManualBalance), NodeTypeEnum.ManualBalance));
            nodeTypeCombo.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(VspCommonHelper.GetDescription(NodeTypeEnum.InputOutput), NodeTypeEnum.InputOutput));
        }

        protected override void OnLoadData()
        {
            Session = VspClient.Default.CreateUnitOfWork(true);

            #region Инициализация параметров стандартных контролов

            #region Создание контролов-помошников

            // Single mode lets the popup pick one consumer, which FromEditValue later casts to
            // DbConsumer.
            consumersControl = new VspControlConsumers { GettingMode = VspDataControlGettingModeEnum.Single, Name = "consumersControl" };

            consumersEdit.Properties.PopupControl = CreateDataControlPopupContainer(consumersControl);
            // The popup is as wide as the editor and 240 pixels high.
            consumersEdit.Properties.PopupFormSize = new System.Drawing.Size(consumersEdit.Width, 240);
            consumersEdit.Properties.CloseOnLostFocus = true;
            consumersEdit.Properties.CloseOnOuterMouseClick = true;
            consumersEdit.Properties.SetButtonVisible(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, true);

            #endregion

            #endregion

            #region Инициализация контролов

            // All editors start disabled, so prefilled values are shown but not applied until the
            // user ticks their box.
            nodeTypeCheckEdit.Checked = false;
            hiddenCheckEdit.Checked = false;
            consumerCheckEdit.Checked = false;

            foreach (object paramObj in Params.Objects)
            {
                if (paramObj == null) continue;

                // Only the first matching options object is read, because every path inside this
                // branch ends in break.
                if (paramObj is NodeSettingsFormManagerOptionalValues p)
                {
                    if (p.NodeType.TryGetValue(out var nodeType))
                        nodeTypeCombo.EditValue = nodeType;

                    if (p.Hidden.TryGetValue(out var hidden))
                        checkHidden.SelectedIndex = hidden ? 0 : 1;

                    // A missing consumer leaves the editor empty; this break has the same effect
                    // as the one below.
                    if (!p.Consumer.TryGetValue(out var consumer)) break;
                    consumersEdit.EditValue = consumersEdit.Properties.ToEditValue(consumer);


                    break;
                }
            }

            #endregion

            #region Обновление состояний контролов

            // Must run after the check boxes are set, because their CheckedChanged events only
            // fire on a change.
            UpdateControlsState();

            #endregion

            IsDataLoaded = true;
        }

        private void UpdateControlsState()
        {
            nodeTypeCombo.Enabled = nodeTypeCheckEdit.Checked;
            consumersEdit.Enabled = consumerCheckEdit.Checked;
            checkHidden.Enabled = hiddenCheckEdit.Checked;
        }

        private void StateCheckEdit_Changed(object sender, EventArgs e)
        {
            UpdateControlsState();
        }

        private void butOk_Click(object sender, EventArgs e)
        {
			#region Получение параметров операции

	        VspOptional<NodeTypeEnum> nodeType = nodeTypeCheckEdit.Checked && nodeTypeCombo.EditValue != null
		        ? VspOptional.Some((NodeTypeEnum) nodeTypeCombo.EditValue)
		        : VspOptional.None<NodeTypeEnum>();

	        // A SelectedIndex of -1, meaning no radio item is chosen, gives None even when the box
	        // is ticked.
	        VspOptional<bool> hidden = hiddenCheckEdit.Checked && checkHidden.SelectedIndex >= 0
		        ? VspOptional.Some(checkHidden.SelectedIndex == 0)
		        : VspOptional.None<bool>();

	        // The consumer is read back through the form's own Session, which OnLoadData opened.
	        VspOptional<DbConsumer> consumer = consumerCheckEdit.Checked ? VspOptional.Some((DbConsumer) consumersEdit.Properties.FromEditValue(Session, consumersEdit.EditValue)) : VspOptional.None<DbConsumer>();

			#endregion

			#region Формирование результата

			Params.Result = new NodeSettingsFormManagerOptionalValues
			{
				NodeType = nodeType,
				Hidden = hidden,
				Consumer = consumer
			};

			#endregion

			Close();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
