using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.Services.Clients;
using DevExpress.XtraBars;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Окно с описанием прибора.
	/// </summary>
	public partial class VspFormEquip : VspDataForm
	{
		/// <summary>
		/// Установка текущей страницы.
		/// </summary>
		/// 
		/// <param name="page">Страница.</param>
		private void SelectPage(DevExpress.XtraTab.XtraTabPage page)
		{
			// Only the selected page is ever visible. The old page is hidden before the new one is
			// shown. Passing null hides every page.
			if (pages.SelectedTabPage != page)
			{
				if (pages.SelectedTabPage != null)
				{
					pages.SelectedTabPage.PageVisible = false;
					pages.SelectedTabPage = null;
				}
				if (page != null)
				{
					page.PageVisible = true;
					pages.SelectedTabPage = page;
				}
			}
		}

		/// <summary>
		/// Установка текущей страницы по выбранному элементу дерева.
		/// </summary>
		///   
		/// <param name="node">Элемент дерева.</param>
		private void SelectNodePage(TreeListNode node)
		{
			VspFormEquipPage page;
			if ((node != null) && navTreeLinks.TryGetValue(node, out page))
			{
				SelectPage(page.Page);
			}
			else
			{
				SelectPage(null);
			}
		}

		/// <summary>
		/// Обработка выбора элемента дерева.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник собитий.</param>
		/// <param name="e">Информация о событии.</param>
		private void navTree_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
		{
			if (e.Node.Tag is WrapEquipAssign)
			{
				ShowEquipEditor(equipAssignControl, (WrapEquipAssign)e.Node.Tag);
			}
			else if (e.Node.Tag is WrapEquipSetting)
			{
				ShowEquipEditor(equipSettingControl, (WrapEquipSetting)e.Node.Tag);
			}
			else if ((e.Node.Tag is String) && (((String)e.Node.Tag).StartsWith(DynamicTabPrefix)))
			{
				ShowEquipEditor(e.Node);
			}
			else if (e.Node == nodeSeasons)
			{
				ShowEquipSeasons();
			}
			else if (e.Node == nodeFiles)
			{
				ShowEquipFiles();
			}
			else if (e.Node == nodeReports)
			{
				ShowEquipReports();
			}
			else if (e.Node == nodeCustomProperties)
			{
				ShowEquipCustomProperties();
			}
			else if (e.Node == nodeAnalysis)
			{
				ShowEquipAnalysis();
			}
			else if (e.Node == nodeSetDataColdWater)
			{
				ShowEquipSetDataColdWater();
			}
			else
			{
				SelectNodePage(e.Node);
			}
		}

		/// <summary>
		/// Обработка события перед выбором следующего элемента дерева.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник собитий.</param>
		/// <param name="e">Информация о событии.</param>
		private void navTree_BeforeFocusNode(object sender, DevExpress.XtraTreeList.BeforeFocusNodeEventArgs e)
		{
			// Leaving a node may show a save prompt. A Cancel answer keeps the focus on the old
			// node, so the editor's unsaved state is not lost.
			e.CanFocus = AllowNodeTransfer(e.OldNode);
		}

		/// <summary>
		/// Обработка события перед сворачиванием элемента дерева.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник событий.</param>
		/// <param name="e">Информация о событии.</param>
		private void navTree_BeforeCollapse(object sender, DevExpress.XtraTreeList.BeforeCollapseEventArgs e)
		{
			// The check runs only when the focused node lies inside the branch being collapsed. A
			// collapse elsewhere never moves the focus, so it needs no save prompt.
			if (navTree.FocusedNode.HasAsParent(e.Node))
			{
				e.CanCollapse = AllowNodeTransfer(e.Node);
			}
		}

		/// <summary>
		/// Проверка возможности перехода с узла динамической страницы.
		/// </summary>
		/// 
		/// <param name="node">Динамический узел.</param>
		/// 
		/// <returns>Результат проверки.</returns>
		private bool AllowNodeTransfer(TreeListNode node)
		{
			// Dynamic pages save silently whenever they are left, and always allow the move. They
			// never reach the prompt for the assign and setting editors.
			if ((node.Tag is String) && (((String)node.Tag).StartsWith(DynamicTabPrefix)))
			{
				VspFormEquipPage page;
				if (navTreeLinks.TryGetValue(node, out page))
				{
					IFormEquipDynamicPageEditor editor = (page.Editor as IFormEquipDynamicPageEditor);
					if (editor != null)
					{
						editor.SaveData(this);
						return true;
					}
				}
			}

			bool allow = true;

			IFormEquipEditor formEquipEditor = null;
			string message = "";
			if ((pages.SelectedTabPage == pageEquipAssign) && equipAssignControl.IsChanged)
			{
				formEquipEditor = equipAssignControl;
				message = "Период был изменен. Сохранить изменения?";
			}
			else if ((pages.SelectedTabPage == pageEquipSetting) && equipSettingControl.IsChanged)
			{
				formEquipEditor = equipSettingControl;
				message = "Настройки прибора были изменены. Сохранить изменения?";
			}

			if (formEquipEditor != null)
			{
				switch (XtraMessageBox.Show(this, message, VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
				{
					case DialogResult.Yes: allow = AcceptEquipEditor(formEquipEditor); break;
					
					case DialogResult.No:
					{
						formEquipEditor.Cancel();

						// A new, unsaved item is not yet in the editor's collection. Discarding it
						// must also remove its tree node, or a "Новый" entry would stay behind
						// with no data.
						if (!formEquipEditor.Collection.Contains(formEquipEditor.Value))
						{
							navTree.ObjectNodes.Remove(formEquipEditor.Value);
						}
						break;
					}

					// Cancel returns false, and both callers then block the focus change or the
					// collapse.
					case DialogResult.Cancel: allow = false; break;
				}
			}

			return allow;
		}

		/// <summary>
		/// Подтверждение содержимого в редакторе.
		/// </summary>
		///
		/// <param name="editor">Экземпляр редактора.</param>
		/// 
		/// <returns>Возвращает true в случае успешного сохранения.</returns>
		private bool AcceptEquipEditor(IFormEquipEditor editor)
		{
			// If validation fails, nothing is saved and false is returned, so the tree focus stays
			// on the edited item.
			if (editor.ValidateData())
			{
				editor.Save();

				// A new item joins the collection only on its first save. Later saves find it
				// already present, which keeps the collection free of duplicates.
				if (!editor.Collection.Contains(editor.Value))
				{
					editor.Collection.Add(editor.Value);
				}

				// The node caption is renamed after saving, so the placeholder "Новый"/"Новые" is
				// replaced by the item's real name.
				navTree.ObjectNodes[editor.Value].SetValue(navTree.ColumnName, GetWrapNodeName(editor.Value));

				return true;
			}

			return false;
		}

		/// <summary>
		/// Активировать страницу "Сезоны".
		/// </summary>
		/// 
		/// <returns>Возвращает true в случае успешной активации страницы.</returns>
		private bool ShowEquipSeasons()
		{
			try
			{
				equipSeasonsControl.LoadData();
			
				SelectPage(pageSeasons);

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Активировать страницу "Отчеты" (ОМП).
		/// </summary>
		/// 
		/// <returns>Возвращает true в случае успешной активации страницы.</returns>
		private bool ShowEquipReports()
		{
			try
			{
				equipReportsControl.LoadData();

				SelectPage(pageReports);

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Активировать страницу "Файлы".
		/// </summary>
		/// 
		/// <returns>Возвращает true в случае успешной активации страницы.</returns>
		private bool ShowEquipFiles()
		{
			try
			{
				equipFilesControl.LoadData();

				SelectPage(pageFiles);

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Активировать страницу анализа.
		/// </summary>
		/// 
		/// <returns>Возвращает true в случае успешной активации страницы.</returns>
		private bool ShowEquipAnalysis()
		{
			try
			{
				this.equipAnalysisCustomizingControl.LoadData();

				this.SelectPage(this.pageAnalysis);

				return true;
			}
			catch
			{
				return false;
			}
		}

		private bool ShowEquipSetDataColdWater()
		{
			try
			{
				equipSetDataColdWaterControl.LoadData();
				this.SelectPage(this.pageSetDataColdWater);
				return true;
			}
			catch 
			{
				return false;
			}
		}

		/// <summary>
		/// Активировать страницу "Настольные свойства".
		/// </summary>
		/// 
		/// <returns>Возвращает true в случае успешной активации страницы.</returns>
		private bool ShowEquipCustomProperties()
		{
			try
			{
				SelectPage(pageEquipCustomProperties);

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Вывод редактора описания прибора.
		/// </summary>
		/// 
		/// <param name="editor">Редактор.</param>
		/// <param name="wrapObject">Объекта с описанием.</param>
		/// 
		/// <returns>Возвращает true в случае успешного перехода.</returns>
		private bool ShowEquipEditor(IFormEquipEditor editor, WrapObject wrapObject)
		{
			try
			{
				// Details are loaded lazily, once per wrapper. A new wrapper has a null Object, so
				// it has nothing to load.
				if ((wrapObject.Object != null) && (!wrapObject.IsDataLoaded))
				{
					VspFormManager.MainForm.Cursor = Cursors.WaitCursor;
					wrapObject.LoadData(Session);
				}

				editor.Value = wrapObject;
				editor.LoadData();

				// A wrapper that is not yet in the collection is new. Raising Changed marks it as
				// unsaved, so leaving it will show the save prompt.
				if (!editor.Collection.Contains(wrapObject))
				{
					editor.RaiseChanged();
				}

				if (editor == equipAssignControl)
				{
					SelectPage(pageEquipAssign);
				}
				else
				{
					SelectPage(pageEquipSetting);
				}

				// The cursor is reset on both the success path and the failure path, so a failed
				// load never leaves the main form stuck on the wait cursor.
				VspFormManager.MainForm.Cursor = Cursors.Default;

				return true;
			}
			catch
			{
				VspFormManager.MainForm.Cursor = Cursors.Default;

				return false;
			}
		}

		/// <summary>
		/// Вывод динамической страницы прибора.
		/// </summary>
		/// 
		/// <param name="node">Узел.</param>
		/// 
		/// <returns>Возвращает true в случае успешного перехода.</returns>
		private bool ShowEquipEditor(TreeListNode node)
		{
			try
			{
				VspFormEquipPage page;
				if (!navTreeLinks.TryGetValue(node, out page))
				{
					return false;
				}

				IFormEquipDynamicPageEditor editor = (page.Editor as IFormEquipDynamicPageEditor);
				if (editor == null)
				{
					return false;
				}

				VspFormManager.MainForm.Cursor = Cursors.WaitCursor;

				editor.LoadData(this);

				SelectPage(page.Page);

				VspFormManager.MainForm.Cursor = Cursors.Default;

				return true;
			}
			catch
			{
				VspFormManager.MainForm.Cursor = Cursors.Default;

				return false;
			}
		}

		/// <summary>
		/// Обработка события на выбор элемента дерева.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник событий.</param>
		/// <param name="e">Информация о событии.</param>
		private void navTree_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				DevExpress.XtraTreeList.TreeListHitInfo hitInfo = navTree.CalcHitInfo(e.Location);

				if (hitInfo.Node != null)
				{
					// The focus may be refused by BeforeFocusNode if the user cancels the save
					// prompt. The menu is shown only if the focus really moved.
					navTree.FocusedNode = hitInfo.Node;

					if (navTree.FocusedNode == hitInfo.Node)
					{
						navTreePopup.ShowPopup(navTree.PointToScreen(e.Location));
					}
				}
			}
		}

		/// <summary>
		/// Обработка события перед открытием меню.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник событий.</param>
		/// <param name="e">Информация о событии.</param>
		private void navTreePopup_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool visibleEquipAssignAdd = false;
			bool visibleEquipAssignRemove = false;

			if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipmentEdit))
			{
				if (((navTree.FocusedNode == nodeEquipAssigns) && (pages.SelectedTabPage != pageEquipAssign)) ||
					((navTree.FocusedNode == nodeEquipSettings) && (pages.SelectedTabPage != pageEquipSetting)))
				{
					visibleEquipAssignAdd = true;
				}

				if (navTree.FocusedNode != null)
				{
					if ((navTree.FocusedNode.Tag is WrapEquipAssign) ||
						(navTree.FocusedNode.Tag is WrapEquipSetting))
					{
						visibleEquipAssignRemove = true;
					}
				}
			}

			menuEquipAssignAdd.SetVisibility(visibleEquipAssignAdd);
			menuEquipAssignRemove.SetVisibility(visibleEquipAssignRemove);

			// With neither item visible, the menu does not open at all, so an empty popup is never
			// shown.
			e.Cancel = !(visibleEquipAssignAdd | visibleEquipAssignRemove);
		}

		/// <summary>
		/// Обработка события на добавление периода.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник событий.</param>
		/// <param name="e">Информация о событии.</param>
		private void menuEquipAssignAdd_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);

			// While an assign or setting editor is open, no new item is added, so that editor's
			// unsaved changes cannot be replaced.
			if ((pages.SelectedTabPage == pageEquipAssign) || (pages.SelectedTabPage == pageEquipSetting))
			{
				return;
			}

			DbEquipType equipType = (DbEquipType)comboEquipTypes.Properties.FromEditValue(Session, comboEquipTypes.EditValue);
			// Items can be added only for a device type that the type helper knows.
			if ((equipType != null ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equipType.Code) : null) == null)
			{
				return;
			}

			TreeListNode node = null;

			if (navTree.FocusedNode == nodeEquipAssigns)
			{
				WrapEquipAssign equipAssign = new WrapEquipAssign(null);
				equipAssign.EquipId = Equip.Id;
				equipAssign.TimeStart = DateTime.Now.Date;

				if (equipAssigns.Count > 0)
				{
					// New periods start today, but always at least one day after the last existing
					// period. Example: if the last period starts tomorrow, the new one starts the
					// day after tomorrow. This assumes the collection is ordered by TimeStart.
					if (equipAssign.TimeStart <= equipAssigns[equipAssigns.Count - 1].TimeStart)
					{
						equipAssign.TimeStart = equipAssigns[equipAssigns.Count - 1].TimeStart.AddDays(1);
					}
				}

				node = navTree.ObjectNodes.Add(equipAssign, nodeEquipAssigns, imEquipAssign, new object[] { "Новый" });
			}
			else if (navTree.FocusedNode == nodeEquipSettings)
			{
				WrapEquipSetting equipSetting = new WrapEquipSetting(null);
				equipSetting.EquipId = Equip.Id;
				equipSetting.TimeStart = DateTime.Now.Date;

				if (equipSettings.Count > 0)
				{
					if (equipSetting.TimeStart <= equipSettings[equipSettings.Count - 1].TimeStart)
					{
						equipSetting.TimeStart = equipSettings[equipSettings.Count - 1].TimeStart.AddDays(1);
					}
				}

				node = navTree.ObjectNodes.Add(equipSetting, nodeEquipSettings, imEquipSetting, new object[] { "Новые" });
			}

			if (node != null)
			{
				navTree.FocusedNode = node;
			}
		}

		/// <summary>
		/// Обработка события на удаление периода.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник событий.</param>
		/// <param name="e">Информация о событии.</param>
		private void menuEquipAssignRemove_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			OnMenuEquipAssignRemove();
		}

		/// <summary>
		/// Обработка события на удаление периода.
		/// </summary>
		private void OnMenuEquipAssignRemove()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);

			WrapObject wrapObject = (navTree.GetFocusedObject() as WrapObject);
			if (wrapObject == null) return;

			IFormEquipEditor editor = null;
			DevExpress.XtraTab.XtraTabPage page = null;
			TreeListNode node = null;
			string caption = "";
			string message = "";

			if (wrapObject is WrapEquipAssign)
			{
				editor = equipAssignControl;
				page = pageEquipAssign;
				node = nodeEquipAssigns;
				caption = "Сначала необходимо закрыть редактируемый период.";
				message = "Вы действительно хотите удалить выбранный период?";
			}
			else if (wrapObject is WrapEquipSetting)
			{
				editor = equipSettingControl;
				page = pageEquipSetting;
				node = nodeEquipSettings;
				caption = "Сначала необходимо закрыть редактируемые настройки прибора.";
				message = "Вы действительно хотите удалить выбранные настройки прибора?";
			}
			else
			{
				return;
			}

			// An item cannot be deleted while a different item of the same kind has unsaved edits
			// open.
			if ((pages.SelectedTabPage == page) && (editor.Value != wrapObject) && editor.IsChanged)
			{
				XtraMessageBox.Show(this, caption, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			if (XtraMessageBox.Show(this, message, VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// The editor is cancelled before the delete, so no pending changes are written
				// back for a deleted object.
				editor.Cancel();
				wrapObject.Delete();

				// The focus moves to the parent node before the node is removed, so the tree never
				// focuses a node that is being deleted.
				if (pages.SelectedTabPage == page)
				{
					navTree.FocusedNode = node;
				}

				editor.Collection.Remove(wrapObject);
				navTree.ObjectNodes.Remove(wrapObject);
			}
		}

		/// <summary>
		/// Обработка события на закрытие окна.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник событий.</param>
		/// <param name="e">Информация о событии.</param>
		private void VspFormEquip_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			// A null result is turned into 0 when the form closes, so callers always get a value.
			if (Params.Result == null)
			{
				Params.Result = 0;
			}
		}

		/// <summary>
		/// Обработка события на изменение значения наименования прибора.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник событий.</param>
		/// <param name="e">Информация о событии.</param>
		private void textEquipName_EditValueChanged(object sender, EventArgs e)
		{
			if (IsDataLoaded)
			{
				UpdateFormText();
			}
		}

		/// <summary>
		/// Получить разницу между временем ПК и ТВ.
		/// </summary>
		/// 
		/// <returns>Разница между временем ПК и ТВ.</returns>
		private TimeSpan? GetEquipTimeSpan()
		{
			// Получить последнее известное время прибора.
			//

			DbEquipProperty prop = Session.Query<DbEquipProperty>().
				FirstOrDefault(it => (it.EquipId == Equip) && (it.Name == "LastEquipTimeUtcOffset"));

			// With no stored offset the result is null, and the timer never updates the
			// device-time label.
			if (prop != null)
			{
				// Получить разницу между временем ПК и ТВ.
				//

				TimeSpan equipTimeSpan = TimeSpan.ParseExact(prop.Value, "c", System.Globalization.CultureInfo.InvariantCulture);

				// Worked example: a stored offset of 03:00:00 with a server UTC of 10:00 gives the
				// device time 13:00; at a PC local time of 12:58 the result is +00:02:00. The
				// timer adds this to DateTime.Now, so the label follows the PC clock and stays in
				// step with the server-based estimate.
				return (Session.GetSystemTimeUtc() + equipTimeSpan) - DateTime.Now;
			}

			return null;
		}

		/// <summary>
		/// Обработка события на обновление текущего времени ПК.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник событий.</param>
		/// <param name="e">Информация о событии.</param>
		private void timerUpdateEquipTime_Tick(object sender, EventArgs e)
		{
			if (equipTimeSpan.HasValue)
			{
				labEquipTime.Text = string.Format("Расчетные дата и время прибора: {0}", (DateTime.Now + equipTimeSpan.Value).ToString("dd.MM.yyyy HH:mm"));
			}
		}

		/// <summary>
		/// Реализация метода проверки такой же ли открыта форма.
		/// </summary>
		/// 
		/// <param name="otherFormParams">Параметры формы для сравнения.</param>
		/// 
		/// <returns>Возвращает false, в случае отсутствия Params;
		/// в случае необходимости открытия новой формы;
		/// в случае совпадения идентификаторов прибора.</returns>
		protected override bool OnIsSuch(VspFormParams otherFormParams)
		{
			if (otherFormParams == null) throw new ArgumentNullException("OtherFormParams");

			// Dialog forms and forms for a new device never count as already open, so a separate
			// window is always created for them.
			if ((Params == null) || (otherFormParams.ShowType == VspFormShowTypeEnum.Dialog) || (otherFormParams.ReasonType == VspFormReasonTypeEnum.New))
				return false;

			DbEquip equip = Params.Objects.OfType<DbEquip>().FirstOrDefault();
			DbEquip otherEquip = otherFormParams.Objects.OfType<DbEquip>().FirstOrDefault();

			// The result is true only when both forms hold a device and the ids match.
			if ((equip != null) && (otherEquip != null))
				return (equip.Id == otherEquip.Id);

			return false;
		}

		/// <summary>
		/// Обработка события на нажатие клавиши.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник событий.</param>
		/// <param name="e">Информация о событии.</param>
		private void navTree_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				WrapObject wrapObject = (navTree.GetFocusedObject() as WrapObject);

				if (wrapObject != null)
				{
					if ((wrapObject is WrapEquipAssign) || (wrapObject is WrapEquipSetting))
					{
						OnMenuEquipAssignRemove();
						e.Handled = true;
					}
				}
			}
		}

		private void groupConnectionControl_ConnectionTypeChanged_1(object sender, VspDataTypeConnectionChangedEventArgs e)
		{
			UpdateConnectionTypeChanged(e.ConnectionType);
		}

		private void UpdateConnectionTypeChanged(ConnectionTypeEnum? connectionType)
		{
			// Stop bits and parity apply only to serial-port connections. Retry is turned off for
			// no-read types. With no connection type, all three are disabled.
			comboComPortStopBits.Enabled = comboComPortParity.Enabled = 
				(connectionType.HasValue && ConnectionTypeHelper.IsSerialPortType(connectionType.Value));

			comboRetry.Enabled = (connectionType.HasValue && !ConnectionTypeHelper.IsNoReadType(connectionType.Value));
		}

		/// <summary>
		/// Обработка события на нажатие кнопки у DateTimePicker.
		/// </summary>
		/// 
		/// <param name="sender">Объект-источник событий.</param>
		/// <param name="e">Информация о событии.</param>
		private void dateTimeLastChecking_ButtonPressed(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
			{
				DevExpress.XtraEditors.DateEdit dateEdit = (sender as DevExpress.XtraEditors.DateEdit);

				// The date is cleared only when the editor is not read-only, so the Delete button
				// cannot bypass read-only mode.
				if ((dateEdit != null) && !dateEdit.ReadOnly)
				{
					dateEdit.EditValue = null;
				}
			}
		}

        /// <summary>
        /// Обработка события на нажатие кнопки "Установить".
        /// </summary>
        /// 
        /// <param name="sender">Объект-источник событий.</param>
        /// <param name="e">Информация о событии.</param>
        private void butSetNextChecking_Click(object sender, EventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);

			DbEquipType equipType = GetSelectedEquipType();
			object value = dateTimeLastChecking.EditValue;


			if (value is DateTime)
			{
				DateTime lastDate = (DateTime)value;

				// When the type or its interval is missing, or the interval is not positive, the
				// next date is left unchanged. Example: a last check on 15.03.2020 with a 4-year
				// interval gives 15.03.2024.
				if ((equipType?.CheckingInterval ?? 0) > 0)
				{
					try
					{
						// AddYears throws if the result falls outside the DateTime range. The user
						// then sees an error message, and the form keeps running.
						dateTimeNextChecking.EditValue = lastDate.AddYears(equipType.CheckingInterval);
					}
					catch
					{
						XtraMessageBox.Show(this, "Не удалось заполнить дату следующей поверки", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		private void dateTimeLastChecking_EditValueChanged(object sender, EventArgs e)
		{
            OnUserRightsChanged();
		}

		private void groupConnectionControl_SizeChanged(object sender, EventArgs e)
		{
			VspFormManager.Log.Write(ObvaTo.VspLogMessageType.Debug, $"groupConnectionControl_SizeChanged size={groupConnectionControl.Size}; Location={groupConnectionControl.Location}");
		}

		private void groupConnectionControl_LocationChanged(object sender, EventArgs e)
		{
			VspFormManager.Log.Write(ObvaTo.VspLogMessageType.Debug, $"groupConnectionControl_LocationChanged size={groupConnectionControl.Size}; Location={groupConnectionControl.Location}");
		}

		private void comboEquipProtocol_EditValueChanged(object sender, EventArgs e)
		{
			DbEquipType equipType = (DbEquipType)comboEquipTypes.Properties.FromEditValue(Session, comboEquipTypes.EditValue);
			var drvCode = (equipType != null ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equipType.Code) : null)?.Code;
			switch (drvCode)
			{
				case EquipTypeCodeEnum.ESIKI:
				case EquipTypeCodeEnum.GALLEZA_X14:
				case EquipTypeCodeEnum.GALLEZA_X15:
					// For these device types, the bus address can be edited only when the second
					// protocol (index 1) is chosen.
					spinEquipBusAddress.Enabled = comboEquipProtocol.SelectedIndex == 1;
					break;
				default:
					break;
			}
		}
   
        protected override void Dispose(bool disposing)
		{ if (disposing && (components != null)) { components.Dispose(); }
			base.Dispose(disposing); }
	}
}
