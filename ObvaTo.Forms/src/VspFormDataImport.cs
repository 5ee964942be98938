/*
 * Runs a three-page import wizard that brings data from an external source into the application
 * database. The pages are choosing a connection, picking objects from the loaded source tree, and
 * reviewing and saving work items. Next and Finish never move the wizard themselves. NextStep
 * checks the page, sets the type of the one shared ExternalWork and starts it on the background
 * VspThread. worker_Complete then reads the result and moves to the next page. The steps must run
 * in order, because Import and Save reuse the source connection and the selection stored in that
 * work object by the earlier steps.
 */
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.External.AlritroExcel;
using ObvaTo.External.ObvaTo3;
using ObvaTo.External.ObvaTo4;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public class VspFormDataImport : VspForm, ISubscriberToObject, ISubscriber
	{
		/// <summary>
		/// Shared by the UI thread and worker_Work. It holds the connection settings, the source
		/// and destination connections, the loaded external data, the selection and the work items,
		/// and it carries state from one wizard step to the next.
		/// </summary>
		private ExternalWork work;

		/// <summary>
		/// Created only while the user tries to close the form during a running task. Both
		/// FormClosing and worker_Complete release it through CloseCancelForm, whichever runs
		/// first.
		/// </summary>
		private VspFormCancel formCancel;

		/// <summary>
		/// Set when the user confirms closing during a task, or after a save with no errors. It
		/// lets FormClosing proceed and makes worker_Complete skip its result handling.
		/// </summary>
		private bool needClose;

		/// <summary>
		/// Set while worker_Complete changes the connection combo from code, so
		/// comboConnections_SelectedIndexChanged does not reload settings during that change.
		/// </summary>
		private bool denyConnectionSettingsChanged;

		private System.ComponentModel.IContainer components;

		private DevExpress.XtraWizard.WizardControl wizard;

		private DevExpress.XtraWizard.WelcomeWizardPage pageConnectionSettings;

		private DevExpress.XtraWizard.CompletionWizardPage pageComplete;

		private VspThread worker;

		private DevExpress.XtraWaitForm.ProgressPanel progressPanelSelect;

		private DevExpress.XtraWaitForm.ProgressPanel progressPanelComplete;

		private DevExpress.XtraEditors.LabelControl labelControl2;

		private DevExpress.XtraEditors.ComboBoxEdit comboConnections;

		private VspExternalConnectionControl externalConnectionControl;

		private DevExpress.XtraWizard.WizardPage pageData;

		private VspDataControlExternalDataTree dataTree;

		private DevExpress.XtraEditors.LabelControl labelControl1;

		private VspTreeList treeObjects;

		private DevExpress.XtraTreeList.Columns.TreeListColumn colObject;

		private DevExpress.XtraTreeList.Columns.TreeListColumn colName;

		private DevExpress.XtraTreeList.Columns.TreeListColumn colData;

		private DevExpress.XtraTreeList.Columns.TreeListColumn colState;

		private DevExpress.XtraEditors.LabelControl labelControl3;

		private DevExpress.XtraEditors.ImageComboBoxEdit comboSystemNode;

		private DevExpress.XtraEditors.LabelControl labelSystemNode;

		private DevExpress.XtraWaitForm.ProgressPanel progressPanelData;

		/// <summary>
		/// Starts with all poll data types selected. OnLoadData may replace this with the saved
		/// options.
		/// </summary>
		public VspFormDataImport()
		{
			this.InitializeComponent();
			this.work = new ExternalWork();
			this.work.Client = VspClient.Default;
			this.work.Options.Data = PollDataTypeEnum.All;
		}

		/// <summary>
		/// Releases the source and destination connections held by the shared work before the
		/// designer components, and clears the fields so they are not disposed twice.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.work.ConnectionSource != null)
				{
					this.work.ConnectionSource.Dispose();
					this.work.ConnectionSource = null;
				}

				if (this.work.ConnectionDestination != null)
				{
					this.work.ConnectionDestination.Dispose();
					this.work.ConnectionDestination = null;
				}

				if (this.components != null)
				{
					this.components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		protected override void OnLoadData()
		{
			// Throws when the user lacks the right, so nothing below runs.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(new UserRightEnum[]
			{
				UserRightEnum.ImputDbOrAsdvFiles
			});

			Session = VspClient.Default.CreateUnitOfWork(true);

			this.externalConnectionControl.AllowAlritroExcel = CommonProperties.FromDb(Session).AllowAlritroExcel;

			// Options are read only if at least one "Options." key exists. Values use the formats
			// written by OnSaveConfiguration. A malformed value makes int.Parse or bool.Parse
			// throw. A missing key keeps the current default.
			if (FormConfiguration.Settings.Keys.Any((string c) => c.StartsWith("Options.")))
			{
				string sValue;
				if (FormConfiguration.Settings.TryGetValue("Options.Data", out sValue))
				{
					this.work.Options.Data = (PollDataTypeEnum)int.Parse(sValue);
				}

				if (FormConfiguration.Settings.TryGetValue("Options.TimeDepth", out sValue))
				{
					this.work.Options.TimeDepth = PollDataTimeBase.Parse(sValue);
				}

				if (FormConfiguration.Settings.TryGetValue("Options.ReplaceMeasureSchemeById", out sValue))
				{
					this.work.Options.ReplaceMeasureSchemeById = bool.Parse(sValue);
				}
			}

			// The saved connections have to be loaded before the combo is filled and a connection
			// is chosen.
			VspExternalGlobal.Configuration.Load();

			if (VspExternalGlobal.Configuration.Connections.Count > 0)
			{
				foreach (KeyValuePair<string, ExternalConnectionSettings> c in VspExternalGlobal.Configuration.Connections)
				{
					this.comboConnections.Properties.Items.Add(c.Value.Name);
				}
			}

			ExternalConnectionSettings externalConnectionSettings = null;
			// Prefers the last used connection, then the first in the list, and otherwise starts a
			// new ObvaTo4 connection under a placeholder name.
			if (!StringHelper.IsNullOrWhiteSpace(VspExternalGlobal.Configuration.LastConnectionName) && VspExternalGlobal.Configuration.Connections.TryGetValue(VspExternalGlobal.Configuration.LastConnectionName, out externalConnectionSettings))
			{
				this.comboConnections.SelectedItem = externalConnectionSettings.Name;
				this.SetConnectionSettings(externalConnectionSettings);
			}
			else if (this.comboConnections.Properties.Items.Count > 0 && VspExternalGlobal.Configuration.Connections.TryGetValue((string)this.comboConnections.Properties.Items[0], out externalConnectionSettings))
			{
				this.comboConnections.SelectedItem = externalConnectionSettings.Name;
				this.SetConnectionSettings(externalConnectionSettings);
			}
			else
			{
				this.comboConnections.EditValue = "Новое подключение";

				externalConnectionSettings = new ExternalConnectionSettingsObvaTo4();
				this.SetConnectionSettings(externalConnectionSettings);
			}

			// The system node preselected for new equipment comes from the current user's record.
			int defaultSystemNodeId = SystemNodeHelper.GetDefaultSystemNodeId(Session.GetObjectByKey<DbUser>(VspClient.Default.UserId));

			VspFormCommonHelper.UpdateComboBoxSystemNode(this.comboSystemNode, Session, SetupComponent.Server, defaultSystemNodeId);

			this.treeObjects.OnAfterLoadData();

			// Applies the current rights and system node visibility now, then subscribes so later
			// rights changes repeat the same check.
			this.OnUserRightsChanged();
			this.SubscribeToUserRightsChanged();

			// DbSystemNode save and remove events arrive in DataEventToObject, which keeps
			// comboSystemNode in step with the database.
			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object, VspDataHelper.XpoClasses.DbSystemNode);
			// Set last, so the combo selections made above do not trigger
			// comboConnections_SelectedIndexChanged.
			this.IsDataLoaded = true;
		}

		/// <summary>
		/// Closes the form as soon as the import right is revoked. It is also called after a source
		/// is opened, because the connection type decides whether the system node picker is shown.
		/// </summary>
		protected override void OnUserRightsChanged()
		{
			if (VspClient.Default.UserRights.Deny(UserRightEnum.ImputDbOrAsdvFiles))
			{
				this.Close();
			}

			this.labelSystemNode.Visible = (this.comboSystemNode.Visible = this.GetSystemNodeVisible());
		}

		/// <summary>
		/// The picker is shown only for ObvaTo4, ObvaTo3, AsdvFile and GallezaDispatcher sources,
		/// and only when the user may add equipment. With no settings, the enum's default value is
		/// tested.
		/// </summary>
		private bool GetSystemNodeVisible()
		{
			ExternalConnectionTypeEnum exType = (this.work.ConnectionSettings == null) ? default(ExternalConnectionTypeEnum) : this.work.ConnectionSettings.Type;

			return (exType == ExternalConnectionTypeEnum.ObvaTo4 || exType == ExternalConnectionTypeEnum.ObvaTo3 || exType == ExternalConnectionTypeEnum.AsdvFile || exType == ExternalConnectionTypeEnum.GallezaDispatcher) && VspClient.Default.UserRights.Allow(UserRightEnum.AddEquip);
		}

		/// <summary>
		/// Does nothing when no cancel dialog exists, so it is safe to call twice. Activate returns
		/// focus to the import form after the modal dialog goes away.
		/// </summary>
		private void CloseCancelForm()
		{
			if (this.formCancel != null)
			{
				this.formCancel.Close();
				this.formCancel.Dispose();
				this.formCancel = null;

				this.Activate();
			}
		}

		private void VspFormDataImport_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only user-initiated closes are checked. A close for another reason proceeds even
			// while a task runs.
			if (e.CloseReason == CloseReason.None || e.CloseReason == CloseReason.UserClosing)
			{
				if (this.worker.IsWork)
				{
					DialogResult? dialogResult = null;

					try
					{
						this.formCancel = new VspFormCancel();
						dialogResult = new DialogResult?(this.formCancel.ShowDialog(this));
					}
					finally
					{
						this.CloseCancelForm();
					}

					if (dialogResult != null && dialogResult.Value == DialogResult.Yes)
					{
						this.needClose = true;
					}

					// Answering Yes lets the close go ahead. Any other answer keeps the form open
					// while the task keeps running. If needClose was already set, for example
					// after a successful save, the close is not cancelled.
					e.Cancel = !this.needClose;
				}
			}
		}

		private void VspFormDataImport_FormClosed(object sender, FormClosedEventArgs e)
		{
			// A task still running when the form has closed is aborted.
			if (this.worker.IsWork)
			{
				this.worker.Abort(true);
			}
		}

		private void comboConnections_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores selections made during OnLoadData and the selections worker_Complete makes
			// under the guard flag.
			if (!this.IsDataLoaded || this.denyConnectionSettingsChanged)
			{
				return;
			}

			string connectionName = this.comboConnections.SelectedItem as string;
			if (!StringHelper.IsNullOrWhiteSpace(connectionName) && VspExternalGlobal.Configuration.Connections.TryGetValue(connectionName, out ExternalConnectionSettings externalConnectionSettings))
			{
				// Settings are replaced only when the control shows a different connection name,
				// so selecting the same name again keeps the user's unsaved edits.
				if (this.externalConnectionControl.ConnectionSettings == null || this.externalConnectionControl.ConnectionSettings.Name != connectionName)
				{
					this.SetConnectionSettings(externalConnectionSettings);
				}
			}
		}

		/// <summary>
		/// The editor control and the work always point to the same settings object.
		/// </summary>
		private void SetConnectionSettings(ExternalConnectionSettings connectionSettings)
		{
			this.externalConnectionControl.ConnectionSettings = (this.work.ConnectionSettings = connectionSettings);
		}

		/// <summary>
		/// The wizard caption shows the text of the nearest visible earlier page, or nothing when
		/// going back is not allowed. For example, on pageComplete with pageData visible, the
		/// caption is pageData's text.
		/// </summary>
		private void wizard_SelectedPageChanged(object sender, DevExpress.XtraWizard.WizardPageChangedEventArgs e)
		{
			string text = string.Empty;
			if (e.Page.AllowBack)
			{
				int pageIndex = this.wizard.Pages.IndexOf(e.Page);
				if (pageIndex != -1)
				{
					for (int i = pageIndex - 1; i >= 0; i--)
					{
						if (this.wizard.Pages[i].Visible)
						{
							text = this.wizard.Pages[i].Text;
							break;
						}
					}
				}
			}

			this.wizard.Text = text;
		}

		private void SetEnable(IEnumerable<Control> controls, bool enable)
		{
			foreach (Control control in controls)
			{
				control.Enabled = enable;
			}
		}

		/// <summary>
		/// Maps each of the three pages to its own progress panel. Any other page gives null, which
		/// worker_ProgressChanged checks for.
		/// </summary>
		private DevExpress.XtraWaitForm.ProgressPanel GetCurrentProgressPanel(DevExpress.XtraWizard.BaseWizardPage page)
		{
			if (page == this.pageConnectionSettings)
			{
				return this.progressPanelSelect;
			}

			if (page == this.pageData)
			{
				return this.progressPanelData;
			}
			if (page == this.pageComplete)
			{
				return this.progressPanelComplete;
			}

			return null;
		}

		private void SetProgressPanelDescription(DevExpress.XtraWizard.BaseWizardPage page, string description)
		{
			this.GetCurrentProgressPanel(page).Description = description;
		}

		/// <summary>
		/// Centers the panel over the whole wizard. The center is computed in form client
		/// coordinates, converted to screen coordinates, then to page coordinates. With a 784×561
		/// wizard and a 350×50 panel, the form point is (217, 255). While the panel shows,
		/// navigation and every other control on the page are disabled. Hiding it sets AllowNext,
		/// AllowFinish and AllowBack back to true.
		/// </summary>
		private void SetProgressPanelVisible(DevExpress.XtraWizard.BaseWizardPage page, bool visible)
		{
			DevExpress.XtraWaitForm.ProgressPanel currentProgressPanel = this.GetCurrentProgressPanel(page);
			if (visible)
			{
				Point point = new Point((this.wizard.Width - currentProgressPanel.Width) / 2, (this.wizard.Height - currentProgressPanel.Height) / 2);
				Point location = base.PointToScreen(point);
				point = page.PointToClient(location);
				currentProgressPanel.Location = point;

				page.AllowNext = (page.AllowFinish = (page.AllowBack = false));
				this.SetEnable(page.Controls.Cast<Control>().Where((Control c) => c != currentProgressPanel), false);
				currentProgressPanel.Visible = true;
			}
			else
			{
				currentProgressPanel.Visible = false;

				page.AllowNext = (page.AllowFinish = (page.AllowBack = true));
				this.SetEnable(page.Controls.Cast<Control>().Where((Control c) => c != currentProgressPanel), true);
			}
		}

		private void wizard_NextClick(object sender, DevExpress.XtraWizard.WizardCommandButtonClickEventArgs e)
		{
			// Marking the click handled stops the wizard from changing pages itself. The page
			// changes only in worker_Complete after the task succeeds.
			e.Handled = true;
			this.NextStep(e.Page);
		}

		private void wizard_FinishClick(object sender, CancelEventArgs e)
		{
			// Cancelling stops the wizard from finishing. The click only starts the Save task on
			// the completion page.
			e.Cancel = true;
			this.NextStep(this.pageComplete);
		}

		/// <summary>
		/// Each branch checks its page's input, sets work.Type, shows the page's progress panel and
		/// starts the worker. Returns false when a check fails and nothing is started, and true
		/// once the task has been started.
		/// </summary>
		private bool NextStep(DevExpress.XtraWizard.BaseWizardPage page)
		{
			bool result;
			if (page == this.pageConnectionSettings)
			{
				ExternalConnectionSettings externalConnectionSettings = this.externalConnectionControl.SaveData();
				// A null result from the connection editor stops the step before anything is run.
				if (externalConnectionSettings == null)
				{
					result = false;
					return result;
				}

				string connectionName = this.comboConnections.SelectedItem as string;
				if (StringHelper.IsNullOrWhiteSpace(connectionName))
				{
					XtraMessageBox.Show(this, "Необходимо указать наименование для текущего подключения.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					this.comboConnections.Focus();
					result = false;
					return result;
				}

				// The name in the combo, which may have been typed as a new entry, becomes the
				// settings name. worker_Complete later uses it as the key when it stores the
				// connection.
				externalConnectionSettings.Name = connectionName;
				this.work.ConnectionSettings = externalConnectionSettings;

				this.work.Type = ExternalWorkTypeEnum.OpenConnectionToSource;
				this.SetProgressPanelDescription(page, "Запуск задачи...");
				this.SetProgressPanelVisible(page, true);
				this.worker.Run(this.work);
			}
			else if (page == this.pageData)
			{
				if (this.GetSystemNodeVisible() && this.comboSystemNode.EditValue == null)
				{
					XtraMessageBox.Show(this, "Не выбран экземпляр сервера для новых приборов.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					result = false;
					return result;
				}

				// When no node is selected, which the check above allows only while the picker is
				// hidden, the id is 0.
				this.work.SystemNodeId = new int?(((DbSystemNode)this.comboSystemNode.EditValue)?.Id ?? 0);

				// The previous selection is cleared before the tree's current selection is
				// collected, so a step repeated after Back starts fresh.
				this.work.ExternalData.ClearSelection();
				this.work.SelectedObjects = this.dataTree.GetSelectedData();

				if (this.work.SelectedObjects.Count == 0)
				{
					XtraMessageBox.Show(this, "Требуется выбрать хотя бы один элемент для импорта.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					result = false;
					return result;
				}

				// Any error greater than Ok counts. The user must press OK to import the selection
				// anyway.
				if (this.work.SelectedObjects.Any((ExternalDataObject c) => c.Error > ErrorEnum.Ok) && XtraMessageBox.Show(this, "Были выбраны элементы с ошибками. Все равно продолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
				{
					result = false;
					return result;
				}

				this.SaveConfiguraton();

				this.work.Type = ExternalWorkTypeEnum.Import;
				this.SetProgressPanelDescription(page, "Запуск задачи...");
				this.SetProgressPanelVisible(page, true);
				this.worker.Run(this.work);
			}
			else
			{
				// This branch is the completion page. Only items whose tree nodes are still
				// enabled are saved, so items that FillCompletePage marked with errors are left
				// out.
				List<ExternalWorkItem> currentWorkItems = this.GetCurrentWorkItems(true);
				if (currentWorkItems.Count == 0)
				{
					XtraMessageBox.Show(this, "Отсутствуют данные для импорта.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

					result = false;
					return result;
				}

				// The list is replaced rather than appended to, so running the save again does not
				// repeat items.
				this.work.CurrentWorkItems.Clear();
				this.work.CurrentWorkItems.AddRange(currentWorkItems);

				this.work.Type = ExternalWorkTypeEnum.Save;
				this.SetProgressPanelDescription(page, "Запуск задачи...");
				this.SetProgressPanelVisible(page, true);
				this.worker.Run(this.work);
			}

			result = true;
			return result;
		}

		/// <summary>
		/// For each work item, finds the tree node whose hidden object column holds that item, and
		/// keeps the item when the node exists and is enabled.
		/// </summary>
		private List<ExternalWorkItem> GetCurrentWorkItems(bool onlyChecked)
		{
			List<ExternalWorkItem> list = new List<ExternalWorkItem>();
			foreach (ExternalWorkItem item in this.work.AllWorkItems)
			{
				TreeListNode node = this.treeObjects.FindNode((TreeListNode c) => item == c.GetValue(this.colObject));

				if (node != null && this.treeObjects.GetEnableNode(node))
				{
					list.Add(item);
				}
			}

			return list;
		}

		/// <summary>
		/// Runs on the worker thread. It reports to the UI only through SetProgress, passing a
		/// string or an ExternalWorkItem that worker_ProgressChanged handles. The thread and the
		/// event args become the progress and cancel providers, so the connection code can report
		/// progress and stop the task.
		/// </summary>
		private void worker_Work(object sender, VspThreadWorkEventArgs e)
		{
			ExternalWork externalWork = (ExternalWork)e.Argument;
			VspThread vspThread = (VspThread)sender;
			externalWork.SetProgressProvider = vspThread;
			externalWork.CancelProvider = e;
			try
			{
				if (externalWork.Type == ExternalWorkTypeEnum.OpenConnectionToSource)
				{
					vspThread.SetProgress("Загрузка данных...");

					// Going back and opening a source again disposes the previous connection
					// first.
					if (externalWork.ConnectionSource != null)
					{
						externalWork.ConnectionSource.Dispose();
						externalWork.ConnectionSource = null;
					}

					externalWork.ConnectionSource = ExternalConnectionHelper.CreateConnection(externalWork.ConnectionSettings);

					try
					{
						externalWork.ConnectionSource.Open(true);
					}
					catch (Exception ex)
					{
						// Cancel exceptions are rethrown unchanged so the thread reports a
						// cancellation. Other failures are wrapped in a UserException with a
						// readable message.
						if (VspCommonHelper.IsCancelException(ex))
						{
							throw;
						}
						throw new UserException("Не удалось выполнить подключение к источнику данных.", ex);
					}


					try
					{
						externalWork.ExternalData = externalWork.ConnectionSource.LoadDefines(externalWork);
					}
					catch (Exception ex)
					{
						if (VspCommonHelper.IsCancelException(ex))
						{
							throw;
						}
						throw new UserException("Не удалось загрузить описания объектов.", ex);
					}

					// A loader that returns null instead of throwing is treated as the same
					// failure.
					if (externalWork.ExternalData == null)
					{
						throw new UserException("Не удалось загрузить описания объектов.");
					}

					using (Session session = externalWork.Client.CreateUnitOfWork(false))
					{
						CommonProperties properties = CommonProperties.FromDb(session);

						// In a non-debug build, an uninitialized equipment whose type is not in
						// Work state is marked unsupported. The only exception is a Debug-state
						// type when the database allows debug equipment. For example, a Debug type
						// with AllowDebugEquips false becomes NOT_VALID_EQUIP_TYPE_NOT_SUPPORTED.
						foreach (ExternalEquip exEquip in externalWork.ExternalData.Equips.Values)
						{
							if (exEquip.Error == ErrorEnum.Uninitialized && exEquip.EquipType != null && exEquip.EquipType.Info != null)
							{
								if (!VspGlobal.IsDebug)
								{
									if (exEquip.EquipType.Info.State != UsageStateEnum.Work)
									{
										if (!(exEquip.EquipType.Info.State == UsageStateEnum.Debug && properties.AllowDebugEquips))
										{
											exEquip.Error = ErrorEnum.NOT_VALID_EQUIP_TYPE_NOT_SUPPORTED;
										}
									}
								}
							}
						}
					}

					e.Result = ErrorEnum.Ok;
				}
				else if (externalWork.Type == ExternalWorkTypeEnum.Import)
				{
					vspThread.SetProgress("Загрузка данных...");

					// Uses the ConnectionSource that OpenConnectionToSource created, so that step
					// must have run first.
					externalWork.ConnectionSource.LoadTables(externalWork);


					e.Result = ErrorEnum.Ok;
				}
				else if (externalWork.Type == ExternalWorkTypeEnum.Save)
				{
					vspThread.SetProgress("Импорт данных...");

					// The destination is always a new ObvaTo4 connection to the application's own
					// database through VspClient.Default. Any earlier destination is disposed
					// first.
					if (externalWork.ConnectionDestination != null)
					{
						externalWork.ConnectionDestination.Dispose();
						externalWork.ConnectionDestination = null;
					}

					ExternalConnectionSettingsObvaTo4 connectionSettings = new ExternalConnectionSettingsObvaTo4
					{
						SourceType = ObvaTo4SourceTypeEnum.Database,
						Client = VspClient.Default
					};

					externalWork.ConnectionDestination = new ExternalConnectionObvaTo4(connectionSettings);
					externalWork.ConnectionDestination.Open(true);

					// Descriptions are saved before any table data, and only when the defines item
					// is still among the enabled current items.
					ExternalWorkItem externalWorkItem = externalWork.CurrentWorkItems.FirstOrDefault((ExternalWorkItem c) => c.Type == ExternalWorkItemTypeEnum.EquipDefines);

					if (externalWorkItem != null)
					{
						vspThread.SetProgress("Импорт описаний...");
						externalWork.ConnectionDestination.SaveDefines(externalWork);

						externalWorkItem.Error = ErrorEnum.Ok;
						vspThread.SetProgress(externalWorkItem);
						e.Thread.Sleep(100);
					}

					// processedCount and lastPercent carry over into the Excel loop below.
					// rowsSinceCollect counts the rows saved since the last forced collection,
					// across all tables and items.
					int lastPercent = -1;
					int processedCount = 0;
					int rowsSinceCollect = 0;
					vspThread.SetProgress("Импорт данных...");
					ExternalWorkItem[] workItems = externalWork.CurrentWorkItems.Where((ExternalWorkItem c) => c.Type == ExternalWorkItemTypeEnum.EquipTable).ToArray<ExternalWorkItem>();
					foreach (ExternalWorkItem equipItem in workItems)
					{
						try
						{
							ErrorEnum itemError = ErrorEnum.Ok;
							foreach (ExternalEquipTable exEquipTable in equipItem.Objects.OfType<ExternalEquipTable>())
							{
								// A table with no existing rows is skipped, and its item stays Ok.
								if (exEquipTable.TableStatistic.ExistRowCount > 0)
								{
									DateTime? separateTime = null;
									int rowsAtPart = exEquipTable.GetRowsAtPart();
									int gcRowsCount = exEquipTable.GetGCRowsCount();

									// The part count is taken from a temporary table with the same
									// nonzero Id when one exists. Loading and saving still use the
									// original table.
									ExternalEquipTable exEquipTableWork = exEquipTable;
									if (exEquipTableWork.Id != 0)
									{
										ExternalEquipTable tempTable = exEquipTableWork.Data?.TempEquipTables?.FirstOrDefault((ExternalEquipTable c) => c.Id == exEquipTableWork.Id);
										if (tempTable != null)
										{
											exEquipTableWork = tempTable;
										}
									}

									// Ceiling division, which relies on a positive rows-per-part
									// value. For example, 2500 rows at 1000 per part gives 2
									// remainder 500, so 3 parts.
									int partCount = exEquipTableWork.TableStatistic.ExistRowCount % rowsAtPart == 0 ? (exEquipTableWork.TableStatistic.ExistRowCount / rowsAtPart) : (exEquipTableWork.TableStatistic.ExistRowCount / rowsAtPart + 1);
									for (int i = 0; i < partCount; i++)
									{
										if (itemError != ErrorEnum.Ok) break;

										// The part index is null when there is one part, so the
										// whole table is loaded in one call.
										DataTable dataTable = externalWork.ConnectionSource.LoadDataTable(externalWork, exEquipTable, (partCount <= 1) ? default(int?) : new int?(i));

										if (exEquipTable.Error > ErrorEnum.Ok)
										{
											if (itemError == ErrorEnum.Ok)
											{
												itemError = exEquipTable.Error;
											}
											break;
										}
										if (dataTable != null)
										{
											if (dataTable.Rows.Count > 0)
											{
												DataColumn dataColumn;
												// separateTime keeps the earliest time seen across
												// all parts of the table. Archive data uses the
												// smallest TimeStamp, converted with the table's
												// span. Current values use the smallest PollTimeUtc.
												// The value is passed by ref with a flag that marks
												// the last part.
												if (PollDataCommonHelper.HasAnyArchive(exEquipTable.PollDataType))
												{
													if ((dataColumn = dataTable.Columns[DbBaseArchive.StoreFields.TimeStamp]) != null)
													{
														int minTimeStamp = dataTable.Rows.Cast<DataRow>().Select((DataRow c) => c.Field<int>(dataColumn)).Min();
														DateTime time = new ArchiveTimeStamp(exEquipTable.TableInfoBag.UsedSpan, minTimeStamp, default(DateTime?)).Time;
														if (!separateTime.HasValue || time < separateTime.Value)
														{
															separateTime = new DateTime?(time);
														}
													}
												}
												else if (PollDataCommonHelper.HasAnyCurrent(exEquipTable.PollDataType) && (dataColumn = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.PollTimeUtc]) != null)
												{
													DateTime minPollTime = dataTable.Rows.Cast<DataRow>().Select((DataRow c) => c.Field<DateTime>(dataColumn)).Min<DateTime>();
													if (!separateTime.HasValue || minPollTime < separateTime.Value)
													{
														separateTime = new DateTime?(minPollTime);
													}
												}

												externalWork.ConnectionDestination.SaveDataTable(externalWork, exEquipTable, dataTable, (partCount <= 1) ? default(int?) : new int?(i), i == partCount - 1, ref separateTime);
												if (exEquipTable.Error != ErrorEnum.Ok)
												{
													itemError = exEquipTable.Error;
												}
												rowsSinceCollect += dataTable.Rows.Count;
												dataTable.Dispose();
												dataTable = null;
											}

											// A forced collection runs once enough rows pile up.
											// For example, with a threshold of 50000 and parts of
											// 20000 rows, it runs after the third part, at 60000
											// rows.
											if (rowsSinceCollect >= gcRowsCount)
											{
												rowsSinceCollect = 0;
												GC.Collect();
												GC.WaitForPendingFinalizers();
											}
										}
										else
										{
											// A null table from the source is reported as
											// INCORRECT_DATABASE, and the remaining parts are
											// skipped.
											itemError = ErrorEnum.INCORRECT_DATABASE;
											break;
										}
									}
								}
							}
							// Each item's final state goes to the tree through
							// worker_ProgressChanged.
							equipItem.Error = itemError;
							vspThread.SetProgress(equipItem);

							GC.Collect();

							e.Thread.Sleep(100);
						}
						catch (Exception ex)
						{
							// A cancellation ends the whole task. Any other failure marks only
							// this item APP_DATA_DB, and the loop goes on to the next item.
							if (VspCommonHelper.IsCancelException(ex))
							{
								throw;
							}
							equipItem.Error = ErrorEnum.APP_DATA_DB;
							vspThread.SetProgress(equipItem);
						}

						// Integer percentage of processed items, reported only when it changes.
						// With 4 items it reports 25, 50, 75 and 100.
						int percent = ++processedCount * 100 / workItems.Length;
						if (lastPercent != percent)
						{
							lastPercent = percent;
							vspThread.SetProgress(string.Format("Импорт данных... {0}%", lastPercent));
						}

						e.Thread.Sleep(100);
					}

					workItems = externalWork.CurrentWorkItems.Where((ExternalWorkItem c) => c.Type == ExternalWorkItemTypeEnum.AlritroExcelTable).ToArray<ExternalWorkItem>();
					foreach (ExternalWorkItem excelItem in workItems)
					{
						try
						{
							ErrorEnum excelError = ErrorEnum.Ok;
							// A file already in error records that error and is not loaded.
							// Otherwise one table is loaded and saved for each measure scheme held
							// in InternalObject. The file's Tag is set to the scheme and its error
							// is reset before each load. The first error stops the remaining
							// schemes.
							foreach (ExternalDataObject externalDataObject in excelItem.Objects)
							{
								if (externalDataObject is ExternalFileAlritroExcel)
								{
									ExternalFileAlritroExcel externalFileAlritroExcel = (ExternalFileAlritroExcel)externalDataObject;
									if (externalDataObject.Error > ErrorEnum.Ok)
									{
										if (excelError == ErrorEnum.Ok)
										{
											excelError = externalDataObject.Error;
										}
									}
									else if (externalFileAlritroExcel.TableStatistic != null && externalFileAlritroExcel.TableStatistic.ExistRowCount > 0)
									{
										DbMeasureScheme[] schemes = externalFileAlritroExcel.InternalObject as DbMeasureScheme[];
										if (schemes != null)
										{
											for (int j = 0; j < schemes.Length; j++)
											{
												DbMeasureScheme dbMeasureScheme = schemes[j];
												externalDataObject.Error = ErrorEnum.Uninitialized;
												externalDataObject.ErrorText = null;
												externalDataObject.Tag = dbMeasureScheme;
												DataTable excelTable = externalWork.ConnectionSource.LoadDataTable(externalWork, externalDataObject, default(int?));
												if (externalDataObject.Error > ErrorEnum.Ok)
												{
													if (excelError != ErrorEnum.Ok)
													{
														break;
													}

													excelError = externalDataObject.Error;
													break;
												}
												if (excelTable != null)
												{
													if (excelTable.Rows.Count > 0)
													{
														int minExcelTimeStamp = excelTable.Rows.Cast<DataRow>().Select((DataRow c) => c.Field<int>(DbBaseArchive.StoreFields.TimeStamp)).Min();

														DateTime? excelSeparateTime = null;
														// Excel time stamps are always read with the
														// 10-minute archive span.
														DateTime excelTime = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Min10], minExcelTimeStamp, default(DateTime?)).Time;
														if (!excelSeparateTime.HasValue || excelTime < excelSeparateTime.Value)
														{
															excelSeparateTime = new DateTime?(excelTime);
														}

														// Excel tables are saved in a single call, with no
														// part index and the last-part flag false.
														externalWork.ConnectionDestination.SaveDataTable(externalWork, externalDataObject, excelTable, default(int?), false, ref excelSeparateTime);
														if (externalDataObject.Error != ErrorEnum.Ok)
														{
															excelError = externalDataObject.Error;
															break;
														}
														excelTable.Dispose();
														excelTable = null;
													}
												}
												else
												{
													excelError = ErrorEnum.INCORRECT_DATABASE;
													break;
												}
											}
										}
									}
								}
							}
							excelItem.Error = excelError;
							vspThread.SetProgress(excelItem);

							GC.Collect();

							e.Thread.Sleep(100);
						}
						catch (Exception ex)
						{
							if (VspCommonHelper.IsCancelException(ex))
							{
								throw;
							}
							excelItem.Error = ErrorEnum.APP_DATA_DB;
							vspThread.SetProgress(excelItem);
						}

						int percent = ++processedCount * 100 / workItems.Length;
						if (lastPercent != percent)
						{
							lastPercent = percent;
							vspThread.SetProgress(string.Format("Импорт данных... {0}%", lastPercent));
						}

						e.Thread.Sleep(100);
					}

					vspThread.SetProgress("Завершение...");

					e.Result = ErrorEnum.Ok;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Runs on the UI thread. A string updates the description on the current page's panel. A
		/// work item unchecks its node and shows either the success text or the error code with its
		/// description.
		/// </summary>
		private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
		{
			if (e.UserState is string)
			{
				DevExpress.XtraWaitForm.ProgressPanel currentProgressPanel = this.GetCurrentProgressPanel(this.wizard.SelectedPage);

				if (currentProgressPanel != null)
				{
					currentProgressPanel.Description = (string)e.UserState;
					return;
				}
			}
			else if (e.UserState is ExternalWorkItem)
			{
				ExternalWorkItem externalWorkItem = (ExternalWorkItem)e.UserState;
				// The indexer expects that FillCompletePage added a node for this item.
				TreeListNode treeListNode = this.treeObjects.ObjectNodes[externalWorkItem];
				if (treeListNode.Checked)
				{
					treeListNode.Checked = false;
				}
				if (externalWorkItem.Error == ErrorEnum.Ok)
				{
					treeListNode.SetValue(this.colState, "Данные успешно сохранены");
				}
				else
				{
					treeListNode.SetValue(this.colState, string.Format("Ошибка {0}: {1}", (int)externalWorkItem.Error, externalWorkItem.Error.GetDescription<ErrorEnum>()));
				}
			}
		}

		private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
		{
			// The panel is hidden before any page flags are set below, so AllowFinish values
			// assigned later are the ones that stay.
			this.SetProgressPanelVisible(this.wizard.SelectedPage, false);

			// Закрыть окно отмены в любом случае.
			this.CloseCancelForm();

			// After a cancel, or when the form is already closing, no result is shown and the
			// wizard stays where it is.
			if (!e.IsCanceled && !this.needClose)
			{
				if (e.Error != null)
				{
					VspFormError.TryShow(this, e.Error, VspFormErrorModeEnum.HideCloseAppButton, null, SystemIcons.Information);
					return;
				}

				if (e.Result != null)
				{
					// Результат работы всегда ErrorEnum или ObvaTo.Drivers.AsdvReaderDataResult
					ErrorEnum errorEnum = e.Result is ErrorEnum ? (ErrorEnum)e.Result : ((ObvaTo.Drivers.AsdvReaderDataResult)e.Result).Error;

					if (errorEnum != ErrorEnum.Ok)
					{
						// A stop by the user or a cancelled task is shown as information. Any
						// other code is shown as an error.
						if (errorEnum == ErrorEnum.StopProcessByUser || errorEnum == ErrorEnum.THREAD_ERROR_CANCEL_TASK)
						{
							XtraMessageBox.Show(this, errorEnum.GetDescription<ErrorEnum>(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							return;
						}
						XtraMessageBox.Show(this, string.Format("Ошибка {0}: {1}", (int)errorEnum, errorEnum.GetDescription<ErrorEnum>()), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return;
					}
					// After the source opens, the settings are stored under their name, remembered
					// as the last connection and saved. The name is added to the combo under the
					// guard, the selection tree is loaded, and the wizard moves to the data page.
					if (this.work.Type == ExternalWorkTypeEnum.OpenConnectionToSource)
					{
						if (this.work.ExternalData == null)
						{
							XtraMessageBox.Show(this, "Произошла внутренняя ошибка.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
							return;
						}

						if (this.work.ConnectionSettings.Type == ExternalConnectionTypeEnum.ObvaTo3)
						{
							ExternalConnectionSettingsObvaTo3 externalConnectionSettingsObvaTo3 = this.work.ConnectionSettings as ExternalConnectionSettingsObvaTo3;
							ExternalConnectionObvaTo3 externalConnectionObvaTo = this.work.ConnectionSource as ExternalConnectionObvaTo3;

							// An Access-based ObvaTo3 source with no archive tables holds only
							// descriptions, so the operator is asked before going on.
							if (externalConnectionSettingsObvaTo3 != null && externalConnectionSettingsObvaTo3.DataSourceSpData != null && externalConnectionSettingsObvaTo3.DataSourceSpData.Provider == "MSAccess" && externalConnectionObvaTo != null && !externalConnectionObvaTo.SpDataTablesExists)
							{
								if (XtraMessageBox.Show(this, "База данных архивов пуста. Все равно продолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
								{
									return;
								}
							}
						}

						// A connection with the same name is overwritten.
						VspExternalGlobal.Configuration.Connections[this.work.ConnectionSettings.Name] = this.work.ConnectionSettings;
						VspExternalGlobal.Configuration.LastConnectionName = this.work.ConnectionSettings.Name;
						VspExternalGlobal.Configuration.Save();

						try
						{
							this.denyConnectionSettingsChanged = true;
							if (!this.comboConnections.Properties.Items.Contains(this.work.ConnectionSettings.Name))
							{
								this.comboConnections.Properties.Items.Add(this.work.ConnectionSettings.Name);
								this.comboConnections.SelectedItem = this.work.ConnectionSettings.Name;
							}
						}
						finally
						{
							this.denyConnectionSettingsChanged = false;
						}

						this.dataTree.LoadData(new object[]
						{
							this.work
						});

						// Rechecked because the new source type decides whether the system node
						// picker is shown.
						this.OnUserRightsChanged();

						this.wizard.SelectedPage = this.pageData;
					}
					else if (this.work.Type == ExternalWorkTypeEnum.Import)
					{
						bool filled = this.FillCompletePage();
						// Finish is allowed only when at least one work item is enabled, meaning
						// it has no error.
						this.pageComplete.AllowFinish = (this.GetCurrentWorkItems(false).Count > 0);

						if (!filled)
						{
							XtraMessageBox.Show(this, "Произошла внутренняя ошибка.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
							return;
						}

						this.wizard.SelectedPage = this.pageComplete;
					}
					else if (this.work.Type == ExternalWorkTypeEnum.Save)
					{
						bool hasErrors = this.work.CurrentWorkItems.Any((ExternalWorkItem c) => c.Error != ErrorEnum.Ok);
						// Finish is turned off after a save, so the same items are not saved
						// twice. On full success, needClose is set before Close so FormClosing
						// does not ask the user.
						this.pageComplete.AllowFinish = false;

						if (!hasErrors)
						{
							XtraMessageBox.Show(this, "Все данные были успешно сохранены.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						else
						{
							XtraMessageBox.Show(this, "В процессе сохранения данных были обнаружены ошибки.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
						if (!hasErrors)
						{
							this.needClose = true;
							this.Close();
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies the serial number and type code into the definition, then returns a database
		/// equipment only when exactly one match is found. No driver, an empty serial, or zero or
		/// several matches all give null.
		/// </summary>
		private DbEquip FindEquip(ObvaTo.Drivers.AsdvEquip equip)
		{
			DbEquip result = null;
			if (equip.Driver != null)
			{
				equip.EquipDef.SerialNumber = equip.SerialNumber;
				equip.EquipDef.EquipTypeCode = equip.Driver.EquipTypeInfo.Code;

				if (!StringHelper.IsNullOrWhiteSpace(equip.SerialNumber))
				{
					var equips = EquipTypeHelper.FindEquips(Session, equip.SerialNumber, EquipTypeHelper.FindEquipTypeMaker(equip.Driver.EquipTypeInfo.Code));//В последнем параметре передаем MakerEnum, а не код типа прибора.
					result = equips.Count == 1 ? equips.First() : null;
				}
				else
				{
					result = null;
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Rebuilds every work item and the review tree. A descriptions item is added for every
		/// source except Alritro Excel. When data is requested, one item is added per selected
		/// equipment with selected tables, ordered by full name. One item is added per selected
		/// Excel file. Items that lack rights are marked DENY_RIGHTS. Returns false on any
		/// exception.
		/// </summary>
		private bool FillCompletePage()
		{
			try
			{
				this.work.AllWorkItems.Clear();
				ExternalWorkItem externalWorkItem;
				if (!(this.work.ConnectionSource is ExternalConnectionAlritroExcel))
				{
					externalWorkItem = new ExternalWorkItem(ExternalWorkItemTypeEnum.EquipDefines);
					externalWorkItem.Name = "Описания элементов";

					if (VspClient.Default.UserRights.Deny(UserRightEnum.AddEquip))
					{
						externalWorkItem.Error = ErrorEnum.DENY_RIGHTS;
					}

					this.work.AllWorkItems.Add(externalWorkItem);
				}

				if (this.work.Options.Data != PollDataTypeEnum.None)
				{
					foreach (ExternalEquip externalEquip in from c in this.work.SelectedObjects.OfType<ExternalEquip>()
															orderby c.FullName
															select c)
					{
						List<ExternalDataObject> selectedTables = new List<ExternalDataObject>();
						foreach (ExternalEquipTable externalEquipTable in externalEquip.Tables)
						{
							if (externalEquipTable.IsSelected)
							{
								selectedTables.Add(externalEquipTable);
							}
						}
						if (selectedTables.Count > 0)
						{
							externalWorkItem = new ExternalWorkItem(ExternalWorkItemTypeEnum.EquipTable);
							externalWorkItem.Object = externalEquip;
							externalWorkItem.Name = externalEquip.FullName;
							externalWorkItem.Objects.AddRange(selectedTables);

							var dbEquip = externalEquip.InternalObject as DbEquip;
							// Existing equipment is checked against the allowed-equipment list.
							// Equipment that does not exist yet needs the right to add equipment.
							if (dbEquip != null)
							{
								if (!StatusInfo.Default.IsAllowedEquip(dbEquip.Id))
								{
									externalWorkItem.Error = ErrorEnum.DENY_RIGHTS;
								}
							}
							else if (VspClient.Default.UserRights.Deny(UserRightEnum.AddEquip))
							{
								externalWorkItem.Error = ErrorEnum.DENY_RIGHTS;
							}

							this.work.AllWorkItems.Add(externalWorkItem);
						}
					}
				}
				foreach (ExternalFileAlritroExcel externalFileAlritroExcel in from c in this.work.SelectedObjects.OfType<ExternalFileAlritroExcel>()
																			  select c)
				{
					if (externalFileAlritroExcel.IsSelected)
					{
						externalWorkItem = new ExternalWorkItem(ExternalWorkItemTypeEnum.AlritroExcelTable);
						externalWorkItem.Name = externalFileAlritroExcel.Name;
						externalWorkItem.Objects.Add(externalFileAlritroExcel);
						this.work.AllWorkItems.Add(externalWorkItem);
					}
				}
				this.treeObjects.ClearNodes();
				this.treeObjects.DisabledNodes.Clear();
				this.treeObjects.BeginUpdate();
				foreach (ExternalWorkItem workItem in this.work.AllWorkItems)
				{
					object[] values = new object[4];
					ErrorEnum error = workItem.Error;
					values[0] = workItem;
					values[1] = workItem.Name;
					string dataText = "";
					if (error == ErrorEnum.Ok)
					{
						if (workItem.Type == ExternalWorkItemTypeEnum.EquipTable)
						{
							List<ExternalEquipTable> tables = workItem.Objects.OfType<ExternalEquipTable>().ToList<ExternalEquipTable>();
							// Statistics with zero rows still count, so the row shows a total,
							// which may be 0. For example, tables with 100 and 250 rows show 350.
							// "No data" appears only when no table has usable statistics.
							if (tables.Any((ExternalEquipTable c) => c.TableStatistic != null && c.TableStatistic.ExistRowCount >= 0))
							{
								dataText = string.Format("Количество записей: {0}", tables.Where((ExternalEquipTable c) => c.TableStatistic != null).Sum((ExternalEquipTable c) => c.TableStatistic.ExistRowCount));
							}
							else
							{
								dataText = "Нет данных";
							}
						}
						else if (workItem.Type == ExternalWorkItemTypeEnum.AlritroExcelTable)
						{
							ExternalFileAlritroExcel excelFile = workItem.Objects.FirstOrDefault() as ExternalFileAlritroExcel;
							// Unlike equipment tables, an Excel file needs more than zero rows to
							// show a count.
							if (excelFile != null && excelFile.TableStatistic != null && excelFile.TableStatistic.ExistRowCount > 0)
							{
								dataText = string.Format("Количество записей: {0}", excelFile.TableStatistic.ExistRowCount);
							}
							else
							{
								dataText = "Нет данных";
							}
						}
					}
					values[2] = dataText;

					// Items without errors are reset to Uninitialized, so the save later sets
					// their final state. Items with errors keep their error and get disabled
					// nodes, which keeps them out of GetCurrentWorkItems.
					if (error == ErrorEnum.Ok)
					{
						values[3] = "";
						workItem.Error = ErrorEnum.Uninitialized;
					}
					else
					{
						values[3] = string.Format("Ошибка {0}: {1}", (int)error, error.GetDescription<ErrorEnum>());
						workItem.Error = error;
					}

					// ObjectNodes maps each work item to its node. worker_ProgressChanged uses
					// this map to update rows during the save.
					TreeListNode treeListNode = this.treeObjects.ObjectNodes.Add(workItem, null, values);
					if (error != ErrorEnum.Ok)
					{
						this.treeObjects.SetEnableNode(treeListNode, false);
					}
				}
				this.treeObjects.EndUpdate();
				return true;
			}
			catch
			{
				// EndUpdate is called on the failure path too, so the tree is not left locked.
				this.treeObjects.EndUpdate();
				return false;
			}
		}

		public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
		{
			// Data events can arrive on another thread, so the call is queued onto the UI thread
			// and handled there.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DataEventToObjectEventHandler(this.DataEventToObject), new object[]
				{
					sender,
					args
				});
				return;
			}

			if (args.ClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
			{
				// Finds the combo item for the changed node by comparing ids. The result is null
				// when the node is not listed.
				DevExpress.XtraEditors.Controls.ImageComboBoxItem item = this.comboSystemNode.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().FirstOrDefault((DevExpress.XtraEditors.Controls.ImageComboBoxItem it) => ((DbSystemNode)it.Value).Id == args.Id);
				switch (args.EventType)
				{
					case DataEventTypeEnum.Save:
						{
							// The node is read again from the store. A new node is added to the
							// combo, and an existing item only gets the new name.
							DbSystemNode node = Session.GetObjectByKey<DbSystemNode>(args.Id, true);
							if (node != null)
							{
								if (item == null)
								{
									this.comboSystemNode.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(node.Name, node));
								}
								else
								{
									item.Description = node.Name;
								}
							}
							return;
						}
					case DataEventTypeEnum.Remove:
						// A removed node that is currently selected is deselected before its item
						// is removed.
						if (this.comboSystemNode.SelectedItem == item)
						{
							this.comboSystemNode.SelectedItem = null;
						}
						this.comboSystemNode.Properties.Items.Remove(item); 
						return;
				}
				return;
			}
		}

		/// <summary>
		/// Lets the data event subscription see whether the form has been disposed.
		/// </summary>
		bool ISubscriber.IsDisposed
		{
			get
			{
				return base.IsDisposed;
			}
		}

		protected override void OnSaveConfiguration()
		{
			if (this.work != null)
			{
				// Removes every old "Options." key first, so options that are no longer set do not
				// remain. Data is always written as an integer. TimeDepth is written only when
				// set, and ReplaceMeasureSchemeById only when true. OnLoadData treats a missing
				// key as the default.
				FormConfiguration.Settings.RemoveAll((KeyValuePair<string, string> c) => c.Key.StartsWith("Options."));

				if (this.work.Options != null)
				{
					base.FormConfiguration.SetSettingValue<string>("Options.Data", ((int)this.work.Options.Data).ToString());

					if (this.work.Options.TimeDepth != null)
					{
						base.FormConfiguration.SetSettingValue<string>("Options.TimeDepth", this.work.Options.TimeDepth.ToString());
					}

					if (this.work.Options.ReplaceMeasureSchemeById)
					{
						base.FormConfiguration.SetSettingValue<string>("Options.ReplaceMeasureSchemeById", this.work.Options.ReplaceMeasureSchemeById.ToString());
					}
				}
			}
		}

		/// <summary>
		/// The order of the Pages array, not the Controls order, sets the wizard sequence:
		/// connection, data, completion. The worker runs below normal priority and reports through
		/// the Work, ProgressChanged and Complete handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormDataImport));
			this.wizard = new DevExpress.XtraWizard.WizardControl();
			this.pageConnectionSettings = new DevExpress.XtraWizard.WelcomeWizardPage();
			this.progressPanelSelect = new DevExpress.XtraWaitForm.ProgressPanel();
			this.externalConnectionControl = new VspExternalConnectionControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.comboConnections = new DevExpress.XtraEditors.ComboBoxEdit();
			this.pageComplete = new DevExpress.XtraWizard.CompletionWizardPage();
			this.progressPanelComplete = new DevExpress.XtraWaitForm.ProgressPanel();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.treeObjects = new VspTreeList();
			this.colObject = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colData = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colState = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.pageData = new DevExpress.XtraWizard.WizardPage();
			this.progressPanelData = new DevExpress.XtraWaitForm.ProgressPanel();
			this.comboSystemNode = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.labelSystemNode = new DevExpress.XtraEditors.LabelControl();
			this.dataTree = new VspDataControlExternalDataTree();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.worker = new ObvaTo.VspThread(this.components);
			((System.ComponentModel.ISupportInitialize)(this.wizard)).BeginInit();
			this.wizard.SuspendLayout();
			this.pageConnectionSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboConnections.Properties)).BeginInit();
			this.pageComplete.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeObjects)).BeginInit();
			this.pageData.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboSystemNode.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// wizard
			// 
			this.wizard.Appearance.AeroWizardTitle.BackColor = System.Drawing.Color.Transparent;
			this.wizard.Appearance.AeroWizardTitle.Options.UseBackColor = true;
			this.wizard.Appearance.ExteriorPage.BackColor = System.Drawing.Color.Transparent;
			this.wizard.Appearance.ExteriorPage.Options.UseBackColor = true;
			this.wizard.Appearance.ExteriorPageTitle.BackColor = System.Drawing.Color.Transparent;
			this.wizard.Appearance.ExteriorPageTitle.Options.UseBackColor = true;
			this.wizard.Appearance.Page.BackColor = System.Drawing.Color.Transparent;
			this.wizard.Appearance.Page.Options.UseBackColor = true;
			this.wizard.Appearance.PageTitle.BackColor = System.Drawing.Color.Transparent;
			this.wizard.Appearance.PageTitle.Options.UseBackColor = true;
			this.wizard.Controls.Add(this.pageConnectionSettings);
			this.wizard.Controls.Add(this.pageComplete);
			this.wizard.Controls.Add(this.pageData);
			this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizard.FinishText = "Сохранить";
			this.wizard.Name = "wizard";
			this.wizard.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.pageConnectionSettings,
            this.pageData,
            this.pageComplete});
			this.wizard.Size = new System.Drawing.Size(784, 561);
			this.wizard.Text = "";
			this.wizard.WizardStyle = DevExpress.XtraWizard.WizardStyle.WizardAero;
			this.wizard.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wizard_SelectedPageChanged);
			this.wizard.FinishClick += new System.ComponentModel.CancelEventHandler(this.wizard_FinishClick);
			this.wizard.NextClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.wizard_NextClick);
			// 
			// pageConnectionSettings
			// 
			this.pageConnectionSettings.Controls.Add(this.progressPanelSelect);
			this.pageConnectionSettings.Controls.Add(this.externalConnectionControl);
			this.pageConnectionSettings.Controls.Add(this.labelControl2);
			this.pageConnectionSettings.Controls.Add(this.comboConnections);
			this.pageConnectionSettings.Name = "pageConnectionSettings";
			this.pageConnectionSettings.Size = new System.Drawing.Size(743, 393);
			this.pageConnectionSettings.Text = "Выбор источника данных";
			// 
			// progressPanelSelect
			// 
			this.progressPanelSelect.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.progressPanelSelect.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.progressPanelSelect.Appearance.Options.UseBackColor = true;
			this.progressPanelSelect.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.progressPanelSelect.AppearanceCaption.Options.UseFont = true;
			this.progressPanelSelect.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.progressPanelSelect.AppearanceDescription.Options.UseFont = true;
			this.progressPanelSelect.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.progressPanelSelect.Caption = "";
			this.progressPanelSelect.CaptionToDescriptionDistance = 4;
			this.progressPanelSelect.ImageHorzOffset = 10;
			this.progressPanelSelect.Location = new System.Drawing.Point(49, 310);
			this.progressPanelSelect.Name = "progressPanelSelect";
			this.progressPanelSelect.ShowCaption = false;
			this.progressPanelSelect.Size = new System.Drawing.Size(350, 50);
			this.progressPanelSelect.TabIndex = 14;
			this.progressPanelSelect.Visible = false;
			// 
			// externalConnectionControl
			// 
			this.externalConnectionControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.externalConnectionControl.AutoScroll = true;
			this.externalConnectionControl.Location = new System.Drawing.Point(10, 40);
			this.externalConnectionControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.externalConnectionControl.LookAndFeel.UseWindowsXPTheme = true;
			this.externalConnectionControl.Name = "externalConnectionControl";
			this.externalConnectionControl.Size = new System.Drawing.Size(717, 335);
			this.externalConnectionControl.TabIndex = 17;
			// 
			// labelControl2
			// 
			this.labelControl2.Location = new System.Drawing.Point(20, 17);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(77, 13);
			this.labelControl2.TabIndex = 1;
			this.labelControl2.Text = "Наименование:";
			// 
			// comboConnections
			// 
			this.comboConnections.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboConnections.Location = new System.Drawing.Point(103, 14);
			this.comboConnections.Name = "comboConnections";
			this.comboConnections.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboConnections.Properties.Sorted = true;
			this.comboConnections.Size = new System.Drawing.Size(614, 20);
			this.comboConnections.TabIndex = 16;
			this.comboConnections.SelectedIndexChanged += new System.EventHandler(this.comboConnections_SelectedIndexChanged);
			// 
			// pageComplete
			// 
			this.pageComplete.Controls.Add(this.progressPanelComplete);
			this.pageComplete.Controls.Add(this.labelControl3);
			this.pageComplete.Controls.Add(this.treeObjects);
			this.pageComplete.Name = "pageComplete";
			this.pageComplete.Size = new System.Drawing.Size(743, 393);
			this.pageComplete.Text = "Обработка данных";
			// 
			// progressPanelComplete
			// 
			this.progressPanelComplete.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.progressPanelComplete.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.progressPanelComplete.Appearance.Options.UseBackColor = true;
			this.progressPanelComplete.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.progressPanelComplete.AppearanceCaption.Options.UseFont = true;
			this.progressPanelComplete.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.progressPanelComplete.AppearanceDescription.Options.UseFont = true;
			this.progressPanelComplete.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.progressPanelComplete.Caption = "";
			this.progressPanelComplete.CaptionToDescriptionDistance = 4;
			this.progressPanelComplete.ImageHorzOffset = 10;
			this.progressPanelComplete.Location = new System.Drawing.Point(49, 317);
			this.progressPanelComplete.Name = "progressPanelComplete";
			this.progressPanelComplete.ShowCaption = false;
			this.progressPanelComplete.Size = new System.Drawing.Size(350, 50);
			this.progressPanelComplete.TabIndex = 2;
			this.progressPanelComplete.Visible = false;
			// 
			// labelControl3
			// 
			this.labelControl3.Location = new System.Drawing.Point(16, 20);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(128, 13);
			this.labelControl3.TabIndex = 0;
			this.labelControl3.Text = "Данные для сохранения:";
			// 
			// treeObjects
			// 
			this.treeObjects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.treeObjects.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colObject,
            this.colName,
            this.colData,
            this.colState});
			this.treeObjects.Cursor = System.Windows.Forms.Cursors.Default;
			this.treeObjects.Location = new System.Drawing.Point(16, 39);
			this.treeObjects.Name = "treeObjects";
			this.treeObjects.OptionsBehavior.Editable = false;
			this.treeObjects.OptionsMenu.EnableFooterMenu = false;
			this.treeObjects.OptionsMenu.ShowAutoFilterRowItem = false;
			this.treeObjects.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.treeObjects.OptionsSelection.MultiSelect = true;
			this.treeObjects.OptionsSelection.SelectNodesOnRightClick = true;
			this.treeObjects.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
			this.treeObjects.OptionsView.ShowHorzLines = false;
			this.treeObjects.OptionsView.ShowIndentAsRowStyle = true;
			this.treeObjects.OptionsView.ShowIndicator = false;
			this.treeObjects.OptionsView.ShowVertLines = false;
			this.treeObjects.Size = new System.Drawing.Size(715, 344);
			this.treeObjects.TabIndex = 1;
			// 
			// colObject
			// 
			this.colObject.FieldName = "Object";
			this.colObject.Name = "colObject";
			this.colObject.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colObject.OptionsColumn.ShowInCustomizationForm = false;
			this.colObject.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
			this.colObject.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Bound;
			// 
			// colName
			// 
			this.colName.Caption = "Наименование";
			this.colName.FieldName = "Name";
			this.colName.MinWidth = 34;
			this.colName.Name = "colName";
			this.colName.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colName.OptionsColumn.ShowInCustomizationForm = false;
			this.colName.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
			this.colName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
			this.colName.Visible = true;
			this.colName.VisibleIndex = 0;
			this.colName.Width = 114;
			// 
			// colData
			// 
			this.colData.Caption = "Данные";
			this.colData.FieldName = "Data";
			this.colData.Name = "colData";
			this.colData.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colData.OptionsColumn.ShowInCustomizationForm = false;
			this.colData.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
			this.colData.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
			this.colData.Visible = true;
			this.colData.VisibleIndex = 1;
			// 
			// colState
			// 
			this.colState.Caption = "Состояние";
			this.colState.FieldName = "State";
			this.colState.Name = "colState";
			this.colState.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colState.OptionsColumn.ShowInCustomizationForm = false;
			this.colState.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
			this.colState.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
			this.colState.Visible = true;
			this.colState.VisibleIndex = 2;
			this.colState.Width = 114;
			// 
			// pageData
			// 
			this.pageData.Controls.Add(this.progressPanelData);
			this.pageData.Controls.Add(this.comboSystemNode);
			this.pageData.Controls.Add(this.labelSystemNode);
			this.pageData.Controls.Add(this.dataTree);
			this.pageData.Controls.Add(this.labelControl1);
			this.pageData.Name = "pageData";
			this.pageData.Size = new System.Drawing.Size(743, 393);
			this.pageData.Text = "Выбор данных для импорта";
			// 
			// progressPanelData
			// 
			this.progressPanelData.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.progressPanelData.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.progressPanelData.Appearance.Options.UseBackColor = true;
			this.progressPanelData.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.progressPanelData.AppearanceCaption.Options.UseFont = true;
			this.progressPanelData.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.progressPanelData.AppearanceDescription.Options.UseFont = true;
			this.progressPanelData.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.progressPanelData.Caption = "";
			this.progressPanelData.CaptionToDescriptionDistance = 4;
			this.progressPanelData.ImageHorzOffset = 10;
			this.progressPanelData.Location = new System.Drawing.Point(46, 283);
			this.progressPanelData.Name = "progressPanelData";
			this.progressPanelData.ShowCaption = false;
			this.progressPanelData.Size = new System.Drawing.Size(350, 50);
			this.progressPanelData.TabIndex = 19;
			this.progressPanelData.Visible = false;
			// 
			// comboSystemNode
			// 
			this.comboSystemNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.comboSystemNode.Location = new System.Drawing.Point(232, 361);
			this.comboSystemNode.Name = "comboSystemNode";
			this.comboSystemNode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboSystemNode.Size = new System.Drawing.Size(310, 20);
			this.comboSystemNode.TabIndex = 18;
			// 
			// labelSystemNode
			// 
			this.labelSystemNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelSystemNode.Location = new System.Drawing.Point(16, 364);
			this.labelSystemNode.Name = "labelSystemNode";
			this.labelSystemNode.Size = new System.Drawing.Size(210, 13);
			this.labelSystemNode.TabIndex = 17;
			this.labelSystemNode.Text = "Экземпляр сервера для новых приборов:";
			// 
			// dataTree
			// 
			this.dataTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dataTree.Location = new System.Drawing.Point(16, 39);
			this.dataTree.LookAndFeel.UseWindowsXPTheme = true;
			this.dataTree.Margin = new System.Windows.Forms.Padding(0);
			this.dataTree.Name = "dataTree";
			this.dataTree.SecondImagesTree = null;
			this.dataTree.Size = new System.Drawing.Size(711, 316);
			this.dataTree.TabIndex = 5;
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(16, 20);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(163, 13);
			this.labelControl1.TabIndex = 4;
			this.labelControl1.Text = "Выберите данные для импорта:";
			// 
			// worker
			// 
			this.worker.Priority = System.Threading.ThreadPriority.BelowNormal;
			this.worker.ThreadName = "ImportWorker";
			this.worker.Work += new ObvaTo.VspThread.VspThreadWorkHandler(this.worker_Work);
			this.worker.Complete += new ObvaTo.VspThread.VspThreadCompleteHandler(this.worker_Complete);
			this.worker.ProgressChanged += new ObvaTo.VspThread.VspThreadProgressChangedHandler(this.worker_ProgressChanged);
			// 
			// VspFormDataImport
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(784, 561);
			this.Controls.Add(this.wizard);
			this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormDataImport.IconOptions.Icon")));
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.MinimumSize = new System.Drawing.Size(600, 500);
			this.Name = "VspFormDataImport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Импорт данных";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormDataImport_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormDataImport_FormClosed);
			((System.ComponentModel.ISupportInitialize)(this.wizard)).EndInit();
			this.wizard.ResumeLayout(false);
			this.pageConnectionSettings.ResumeLayout(false);
			this.pageConnectionSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboConnections.Properties)).EndInit();
			this.pageComplete.ResumeLayout(false);
			this.pageComplete.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeObjects)).EndInit();
			this.pageData.ResumeLayout(false);
			this.pageData.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboSystemNode.Properties)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
