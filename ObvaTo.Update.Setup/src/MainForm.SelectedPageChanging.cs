/*
 * Decides which wizard page is shown next and then prepares it. Unless ForceShowPage is set,
 * hidden pages are skipped in the direction of travel. The page that ends up in e.Page is then
 * filled from SetupInfo, initWorkType, RebootInfo and ComponentToInstall. For progress pages, it
 * sets workerState.Stage and starts the shared worker instead. A Next button caption is chosen
 * along the way and written to the wizard only at the end. Any exception while preparing a page is
 * logged, and the wizard jumps to the completion page.
 */
#nullable enable
using DevExpress.XtraWizard;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;




using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Update.Setup.Properties;


using DevExpress.XtraEditors.Controls;

namespace ObvaTo.Update.Setup
{
    public partial class MainForm : VspForm
    { 
			/// <summary>
			/// Runs before the wizard switches pages. It may replace e.Page, and all the code after
			/// the page search prepares whichever page is left in e.Page.
			/// </summary>
			private void wizard_SelectedPageChanging(object sender, WizardPageChangingEventArgs e)
			{
			    // выбор страницы, какая будет отображаться
			    int currentIndex = wizard.Pages.IndexOf(e.PrevPage!);
			    // With ForceShowPage set, the page the wizard proposed is kept even if it is
			    // hidden. Otherwise the search starts beside the previous page: with pages 0 to 5
			    // and pages 3 and 4 hidden, going forward from page 2 lands on page 5.
			    if (!ForceShowPage)
			    {
			        if (e.Direction == Direction.Forward)
			        {
			            for (int i = currentIndex + 1; i < wizard.Pages.Count; i++)
			            {
			                if (wizard.Pages[i].Visible)
			                {
			                    e.Page = wizard.Pages[i];
			                    break;
			                }
			            }
			        }
			        else
			        {
			            // Backward search mirrors the forward one. If no visible page is found in
			            // either direction, e.Page keeps the page the wizard proposed.
			            for (int i = currentIndex - 1; i >= 0; i--)
			            {
			                if (wizard.Pages[i].Visible)
			                {
			                    e.Page = wizard.Pages[i];
			                    break;
			                }
			            }
			        }
			    }
	
	          // Page setup is wrapped so that a failure ends on the completion page with the error
	          // written, rather than leaving the wizard partly prepared.
	          try
	          {
	            // Default caption for the Next button. The start, install and completion branches
	            // overwrite it, and it reaches wizard.NextText only if no exception occurs.
	            string? nextMessage = "Далее >";
			    if (ReferenceEquals(e.Page, wpInit))
			    {
			    }
			    else if (ReferenceEquals(e.Page, wpComponentInstall))
			    {
					// The box is cleared first so that revisiting the page does not append the
					// component list a second time. Each entry is shown through its ToString.
					TextBoxComponent.Clear();
					RichTextBoxHelper.AddText(TextBoxComponent, "Необходимо установить следующие внешние компоненты:", RichTextBoxHelperStyle.Bold, null, true);
					foreach (object it in ComponentToInstall)
						RichTextBoxHelper.AddText(TextBoxComponent, it.ToString(), RichTextBoxHelperStyle.Bold, null, true);
			    }
			    else if (ReferenceEquals(e.Page, wpInstallExternallComp))
			    {
					// Stage tells the worker which job to run. PageToOpen is reset to null before
					// the run, as in the other worker stages here.
					workerState.Stage = WorkerStateStage.ComponentInstall;
					workerState.PageToOpen = null;
					worker.Run();
			    }
			    else if (ReferenceEquals(e.Page, wpSetupType))
			    {
					// выбор типа выполняемой работы
					if (initWorkType.HasValue)
					{
					// When initWorkType has no value, the texts set in the designer stay
					// unchanged.
					switch (initWorkType.Value)
					{
						case SetupWorkType.Install:
							// A non-null RebootInfo only switches the link to its "continue"
							// wording; the description text is the same in both cases.
							if (RebootInfo == null)
							{
								linkInstall.Text = "Установить Меридиан СП";
								labelInstall.Text = "Установить программный комплекс Меридиан СП и необходимые для его работы компоненты.";
							}
							else
							{
								linkInstall.Text = "Продолжить установку Меридиан СП";
								labelInstall.Text = "Установить программный комплекс Меридиан СП и необходимые для его работы компоненты.";
							}
							// Install and Update hide the uninstall panel. Modify leaves it
							// visible, so changing and removing are both offered.
							panelUninstall.Visible = false;
							break;
						case SetupWorkType.Modify:
							if (RebootInfo == null)
							{
								linkInstall.Text = "Изменить Меридиан СП";
								labelInstall.Text = "Изменить набор установленных компонентов или удалить ненужные компоненты.";
							}
							else
							{
								linkInstall.Text = "Продолжить изменение Меридиан СП";
								labelInstall.Text = "Изменить набор установленных компонентов или удалить ненужные компоненты.";
							}
							break;
						case SetupWorkType.Update:
							if (RebootInfo == null)
							{
								linkInstall.Text = "Обновить Меридиан СП";
								labelInstall.Text = "Обновить установленные на этот компьютер компоненты Меридиан СП.";
							}
							else
							{
								linkInstall.Text = "Продолжить обновление Меридиан СП";
								labelInstall.Text = "Обновить установленные на этот компьютер компоненты Меридиан СП.";
							}
							panelUninstall.Visible = false;
							break;
						// Any other work type moves the uninstall panel up into the install
						// panel's place and hides the install panel, leaving uninstall as the only
						// choice.
						default:
							panelUninstall.Top = panelInstall.Top;
							panelInstall.Visible = false;
							break;
					}
					}
			    }
			    else if (ReferenceEquals(e.Page, wpLicense))
			    {
					#region Условия лицензии
					// условия лицензии
					MemoryStream mem = new MemoryStream(System.Text.Encoding.UTF8.GetBytes((string)Resources.ResourceManager.GetObject("LicText")!));
  				// The "LicText" resource string is encoded as UTF-8 and loaded as rich text. This
  				// is redone on every visit to the page.
  				licenseRich.LoadFile(mem, RichTextBoxStreamType.RichText);
					// Returning from a later page means the license was already accepted, so the
					// box is checked again.
					if (e.Direction == Direction.Backward)
						checkAcceptLicense.Checked = true;
					#endregion
			    }
			    else if (ReferenceEquals(e.Page, wpComponents))
			    {
					#region Выбор компонент
					// The combos and the component tree are built only on the first visit, while
					// the platform combo is still empty. Later visits keep whatever the user
					// changed.
					if (comboPlatformTypes.Properties.Items.Count == 0)
					{
						if (Environment.Is64BitOperatingSystem)
						{
							comboPlatformTypes.Properties.Items.Add("x86", PlatformTypeEnum.x32, -1);
							comboPlatformTypes.Properties.Items.Add("x64", PlatformTypeEnum.x64, -1);
							// When PrefferedPlatform is Any, the choice follows the bitness of the
							// running process. For example, a 32-bit setup process on a 64-bit OS
							// preselects x86.
							comboPlatformTypes.SelectedItem = SetupInfo.PrefferedPlatform == PlatformTypeEnum.Any ? comboPlatformTypes.Properties.Items.GetItem(Environment.Is64BitProcess ? PlatformTypeEnum.x64 : PlatformTypeEnum.x32) : comboPlatformTypes.Properties.Items.GetItem(SetupInfo.PrefferedPlatform);
						}
						else
						{
							// A 32-bit OS is offered only x86, and that entry is preselected.
							comboPlatformTypes.Properties.Items.Add("x86", PlatformTypeEnum.x32, -1);
							comboPlatformTypes.SelectedIndex = 0;
						}
						
						
						// There is only one edition, so the combo is filled, selected and locked.
						comboEditions.Properties.Items.Add("Стандартная");
						comboEditions.SelectedIndex = 0;
						comboEditions.Enabled = false;
						
						// Nodes created with a null parent are top-level nodes. The server, OPC,
						// extension and web nodes are children of NodeServerComponents, which
						// drives the tri-state logic below.
						NodeClientComponent = treeComponents.AppendNode(new object[] { "Клиент" }, null);
						NodeDataReaderComponent = treeComponents.AppendNode(new object[] { "Архивный считыватель" }, null);
						NodeServerComponents = treeComponents.AppendNode(new object[] { "Серверные компоненты" }, null);
						NodeServerComponent = treeComponents.AppendNode(new object[] { "Сервер сбора данных" }, NodeServerComponents);
						NodeOpcServiceComponent = treeComponents.AppendNode(new object[] { "OPC UA сервер" }, NodeServerComponents);
						NodeOpcServiceProxyComponent = treeComponents.AppendNode(new object[] { "OPC COM Classic сервер" }, NodeServerComponents);
                        NodeExtensionServiceComponent = treeComponents.AppendNode(new object[] { "Служба расширений" }, NodeServerComponents);
                        NodeWebComponent = treeComponents.AppendNode(new object[] { "Web-компоненты" }, NodeServerComponents);
						NodeAdapters = treeComponents.AppendNode(new object[] { "Программы настройки адаптеров связи" }, null);
						
						// Visibility comes from the AvailableComponents flags. The proxy node is
						// always hidden. The extension service node also needs
						// "AllowExtensionService" in InternalFlags.
						NodeClientComponent.Visible = SetupInfo.AvailableComponents.HasFlag(SetupComponent.Client);
						NodeDataReaderComponent.Visible = SetupInfo.AvailableComponents.HasFlag(SetupComponent.DataReader);
						NodeServerComponents.Visible = SetupInfo.AvailableComponents.HasAnyService();
						NodeServerComponent.Visible = SetupInfo.AvailableComponents.HasFlag(SetupComponent.Server);
						NodeOpcServiceComponent.Visible = SetupInfo.AvailableComponents.HasFlag(SetupComponent.OpcService);
						NodeOpcServiceProxyComponent.Visible = false;
						NodeExtensionServiceComponent.Visible = SetupInfo.InternalFlags.Contains("AllowExtensionService") && SetupInfo.AvailableComponents.HasFlag(SetupComponent.ExtensionService);
						NodeWebComponent.Visible = SetupInfo.AvailableComponents.HasFlag(SetupComponent.MainWeb);

						NodeAdapters.Visible = SetupInfo.AvailableComponents.HasFlag(SetupComponent.Adapters);
						
						
						// A node starts checked only if it is visible and its flag is set in
						// SetupInfo.Components, so hidden nodes never start checked.
						NodeClientComponent.Checked = NodeClientComponent.Visible &&  SetupInfo.Components.HasFlag(SetupComponent.Client);
						NodeDataReaderComponent.Checked = NodeDataReaderComponent.Visible && SetupInfo.Components.HasFlag(SetupComponent.DataReader);
						NodeServerComponent.Checked = NodeServerComponent.Visible && SetupInfo.Components.HasFlag(SetupComponent.Server);
						NodeOpcServiceComponent.Checked = NodeOpcServiceComponent.Visible && SetupInfo.Components.HasFlag(SetupComponent.OpcService);
						NodeOpcServiceProxyComponent.Checked = false;
						NodeExtensionServiceComponent.Checked = NodeExtensionServiceComponent.Visible && SetupInfo.Components.HasFlag(SetupComponent.ExtensionService);
						NodeWebComponent.Checked = NodeWebComponent.Visible && SetupInfo.Components.HasFlag(SetupComponent.MainWeb);
						NodeAdapters.Checked = NodeAdapters.Visible && SetupInfo.Components.HasFlag(SetupComponent.Adapters);
						
						
						
						// The database settings option is offered only when updating or modifying
						// an installation whose old components include a service.
						checkNeedUpdateDbSettings.Visible = ((SetupInfo.WorkType == SetupWorkType.Update || SetupInfo.WorkType == SetupWorkType.Modify) && VspCommonHelper.HasAnyService(SetupInfo.OldComponents));

						// A checked data reader forces the server component on, provided the
						// server node is visible.
						if (NodeServerComponent.Visible && NodeDataReaderComponent.Visible && NodeDataReaderComponent.Checked)
							NodeServerComponent.Checked = true;

						// The parent's state is derived from its visible children only. All() is
						// true on an empty sequence, so a parent with no visible children is shown
						// as Checked.
						if (NodeServerComponents.Nodes.Where(it=>it.Visible).All(it=>it.Checked))
							NodeServerComponents.CheckState = CheckState.Checked;
						else if (NodeServerComponents.Nodes.Where(it=>it.Visible).Any(it=>it.Checked))
							NodeServerComponents.CheckState = CheckState.Indeterminate;
						else
							NodeServerComponents.CheckState = CheckState.Unchecked;
						

						// If the client, data reader or server is checked, the adapters are forced
						// on and their node is disabled so they cannot be unchecked.
						if ((NodeClientComponent.Checked || NodeDataReaderComponent.Checked || NodeServerComponent.Checked))
						{
							NodeAdapters.Checked = true;
							treeComponents.SetEnableNode(NodeAdapters, false);
						}

						treeComponents.ExpandAll();
						treeComponents.FocusedNode = null;
					}
					#endregion
			    }
			    else if (ReferenceEquals(e.Page, wpConnection))
			    {
					#region Стр. установки подключения к SQL-серверу
					// Стр. установки подключения к SQL-серверу
					comboInstallServerDb.Properties.Items.Clear();
					// The list is cleared and refilled on every visit so that entries do not pile
					// up. The value strings are what SetupInfo.InstallServerDb is compared with
					// below.
					comboInstallServerDb.Properties.Items.Add(new ImageComboBoxItem("Firebird 3.0", "Firebird"));
					comboInstallServerDb.Properties.Items.Add(new ImageComboBoxItem("Microsoft SQL Server 2012 Express SP4 Rus", "MSSqlServer"));
					comboInstallServerDb.Properties.Items.Add(new ImageComboBoxItem("PostgreSQL 12", "Postgres"));
					if (e.Direction == Direction.Forward)
					{
						// Order of precedence: a known DataSource selects an existing server, then
						// a stored install choice selects a new server, then a detected local
						// instance selects an existing server, and otherwise a new server is
						// selected.
						if (SetupInfo.DataSource != null)
							radioServerExist.Checked = true;
						else if (SetupInfo.InstallServerDb != null)
							radioInstalNewServer.Checked = true;
						else if (connectionControl.ExistInstalledInstance())
							radioServerExist.Checked = true;
						else
							radioInstalNewServer.Checked = true;
						connectionControl.LoadData(SetupInfo.DataSource);
						// If InstallServerDb matches no item value, FirstOrDefault yields null and
						// nothing is selected. Without a stored choice, the first entry is used.
						comboInstallServerDb.SelectedItem = SetupInfo.InstallServerDb != null
							? comboInstallServerDb.Properties.Items.FirstOrDefault(it => (string?) it.Value == SetupInfo.InstallServerDb)
							: comboInstallServerDb.Properties.Items.First();
					}
					// Called directly so the dependent controls match the current radio state.
					// This also covers backward visits, where no radio button is set above.
					radioServerExist_CheckedChanged(this, EventArgs.Empty);
					#endregion
			    }
			    else if (ReferenceEquals(e.Page, wpInstallServerDb))
			    {
					workerState.Stage = WorkerStateStage.InstallServerDb;
					workerState.PageToOpen = null;
					worker.Run();
			    }
			    else if (ReferenceEquals(e.Page, wpSettings))
			    {
					// Only on forward entry is the backup switched on. The default backup file
					// name is filled in only when a SQL connection exists, using the provider's
					// factory and the database name.
					if (e.Direction == Direction.Forward)
					{
						chMakeBackup.Checked = true;
						if (SetupInfo.SqlConnected)
						{
							IVspProviderFactory factory = VspDataHelper.GetVspProviderFactory(SetupInfo.Provider);
							textEditBackupFileName.Text = factory.GetDefaultBackupFileName(SetupInfo.SqlDatabaseName);
						}
					}
			    }
			    else if (ReferenceEquals(e.Page, wpPath))
			    {
					//	ярлыки
					textPath.Text = SetupInfo.InstallPath;
					textStartPath.Text = SetupInfo.StartLinkPath;
					checkStartPathNoCreate.Checked = !SetupInfo.CreateStartPathLinks;
					checkDesktopIcons.Checked = SetupInfo.CreateDesktopLinks;
			    }
			    else if (ReferenceEquals(e.Page, wpCheckBaseConnection))
			    {
					workerState.Stage = WorkerStateStage.CheckBaseConnection;
					workerState.PageToOpen = null;
					worker.Run();
			    }
			    else if (ReferenceEquals(e.Page, wpRestoreBase))
			    {
					if (e.Direction == Direction.Forward)
					{
							labelControl4.Text = $"База данных '{SetupInfo.SqlDatabaseName}' повреждена. Для продолжения работы необходимо выполнить её восстановление из резервной копии. Все изменения, выполненные позже времени создания резервной копии, будут утеряны без возможности восстановления.";
							comboBoxRestoreBases.Properties.Items.Clear();
							// With a blank connection string, the backup list stays empty and no
							// item is selected.
							string? connectionString = VspDataHelper.GetConnectionString(SetupInfo.DataSource);
							if (!StringHelper.IsNullOrWhiteSpace(connectionString))
							{
								// The provider, data layer and session are disposed when this
								// branch ends, so the backup rows are read into wrappers before
								// that happens.
								using var provider = VspDataHelper.GetConnectionProvider(connectionString);
								using var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider);
								using Session session = new(dataLayer);
								// ToArray runs the query before wrapping. The wrappers are sorted
								// by version, then time, then file name, all descending. For
								// example, two backups of the same version are listed with the
								// later one first.
								foreach(WrapBackup it in session.Query<DbBackup>().ToArray().Select(it=>new WrapBackup(it)).OrderByDescending(it=>it.Version).ThenByDescending(it=>it.Time).ThenByDescending(it=>it.FileName).ToArray())
											comboBoxRestoreBases.Properties.Items.Add(new ImageComboBoxItem(it.ToString(), it));
								// The newest backup is preselected when any exist.
								if (comboBoxRestoreBases.Properties.Items.Count > 0)
									comboBoxRestoreBases.SelectedIndex = 0;
							}
					}
			    }
				else if (ReferenceEquals(e.Page, wpProcessRestoreBase))
				{
					// The restore runs only when arriving forward. Coming back to this page does
					// not start it again.
					if (e.Direction == Direction.Forward)
					{
						workerState.Stage = WorkerStateStage.RestoreBase;
						workerState.PageToOpen = null;
						worker.Run();
					}
				}
			    else if (ReferenceEquals(e.Page, wpStart))
			    {
					#region Условия подписки на обновления
					// The summary is rebuilt on every visit. Install and any unlisted work type
					// fall through to the final else for their title and caption.
					richStart.Clear();
					if (SetupInfo.WorkType == SetupWorkType.Uninstall)
					{
						wpStart.Text = "Начало удаления";
						nextMessage = "Удалить";
						RichTextBoxHelper.AddText(richStart, "Все готово к удалению.\r\n\r\n", RichTextBoxHelperStyle.Bold, VspFormCommonHelper.ColorSuccess);
					}
					else if (SetupInfo.WorkType == SetupWorkType.Update)
					{
						wpStart.Text = "Начало обновления";
						nextMessage = "Обновить";
						RichTextBoxHelper.AddText(richStart, "Все готово к обновлению.\r\n\r\n", RichTextBoxHelperStyle.Bold, VspFormCommonHelper.ColorSuccess);
					}
					else if (SetupInfo.WorkType == SetupWorkType.Modify)
					{
						wpStart.Text = "Начало изменения";
						nextMessage = "Изменить";
						RichTextBoxHelper.AddText(richStart, "Все готово к изменению.\r\n\r\n", RichTextBoxHelperStyle.Bold, VspFormCommonHelper.ColorSuccess);
					}
					else
					{
						wpStart.Text = "Начало установки";
						nextMessage = "Установить";
						RichTextBoxHelper.AddText(richStart, "Все готово к установке.\r\n\r\n", RichTextBoxHelperStyle.Bold, VspFormCommonHelper.ColorSuccess);
					}

					string path;
					string info;
					// Only the Install case writes SetupInfo.ProductVersion, setting it to the new
					// product version before the summary is shown.
					switch (SetupInfo.WorkType)
					{
						case SetupWorkType.Install:
							path = SetupInfo.InstallPath;
							info = $"Версия: \"{VspCommonHelper.GetVersionText(Program.VersionNewProduct, 2)}\"";
							SetupInfo.ProductVersion = Program.VersionNewProduct;
							break;
						case SetupWorkType.Modify:
							path = SetupInfo.InstallPath;
							info = $"Версия: \"{VspCommonHelper.GetVersionText(Program.VersionNewProduct, 2)}\"";
							break;
						case SetupWorkType.Update:
							path = SetupInfo.InstallPath;
							// "No update needed" is shown only when the installed version equals
							// the new one and Program.NeedWorkUpdate is false.
							if (Program.VersionNewProduct != SetupInfo.ProductVersion || Program.NeedWorkUpdate)
								info = $"Текущая версия: \"{VspCommonHelper.GetVersionText(SetupInfo.ProductVersion, 2)}\", новая версия: \"{VspCommonHelper.GetVersionText(Program.VersionNewProduct, 2)}\"";
							else
								info = $"Текущая версия: \"{VspCommonHelper.GetVersionText(SetupInfo.ProductVersion, 2)}\", обновление не требуется";
							break;
						// Covers Uninstall and any other type, showing the installed version.
						default:
							path = SetupInfo.InstallPath;
							info = $"Версия: \"{VspCommonHelper.GetVersionText(SetupInfo.ProductVersion, 2)}\"";
							break;
					}

					RichTextBoxHelper.AddText(richStart, "Программное обеспечение:\r\n   ", RichTextBoxHelperStyle.Bold);
					RichTextBoxHelper.AddText(richStart, "\tПуть установки: \"" + path + "\"\r\n", RichTextBoxHelperStyle.Bold);
					// The Start menu folder is listed only for a new install that creates Start
					// menu links.
					if (SetupInfo.WorkType==SetupWorkType.Install && SetupInfo.CreateStartPathLinks)
						RichTextBoxHelper.AddText(richStart, "\tПапка меню «Пуск»: \"" + SetupInfo.StartLinkPath + "\"\r\n", RichTextBoxHelperStyle.Bold);
					RichTextBoxHelper.AddText(richStart, "\t" + info + "\r\n\r\n", RichTextBoxHelperStyle.Bold);
					
					RichTextBoxHelper.AddText(richStart, "\r\n", RichTextBoxHelperStyle.Bold);
					// The database section is skipped for uninstall and when no SQL connection was
					// made.
					if (SetupInfo.SqlConnected && SetupInfo.WorkType != SetupWorkType.Uninstall)
					{
						RichTextBoxHelper.AddText(richStart, "База данных Меридиан СП: \r\n", RichTextBoxHelperStyle.Bold);
						RichTextBoxHelper.AddText(richStart, "\tПровайдер: \"" + VspDataHelper.GetProviderDescription(SetupInfo.Provider) + "\"\r\n", RichTextBoxHelperStyle.Bold);
						RichTextBoxHelper.AddText(richStart, "\tСервер базы данных: \"" + SetupInfo.SqlServerName + "\"\r\n", RichTextBoxHelperStyle.Bold);
						RichTextBoxHelper.AddText(richStart, "\tБаза данных: \"" + SetupInfo.SqlDatabaseName + "\"\r\n", RichTextBoxHelperStyle.Bold);
						// A null database version, or one that compares equal to
						// VspGlobal.DatabaseVersion, is shown as a single version; otherwise the
						// current and new versions are both listed.
						if (SetupInfo.DataBaseVersion==null || SetupInfo.DataBaseVersion.VspCompareTo(VspGlobal.DatabaseVersion)==0)
							RichTextBoxHelper.AddText(richStart, "\tВерсия: \"" + VspCommonHelper.GetVersionText(VspGlobal.DatabaseVersion, 2) + "\"", RichTextBoxHelperStyle.Bold);
						else
							RichTextBoxHelper.AddText(richStart, $"\tТекущая версия: \"{VspCommonHelper.GetVersionText(SetupInfo.DataBaseVersion, 2)}\", новая версия: \"{VspCommonHelper.GetVersionText(VspGlobal.DatabaseVersion, 2)}\"", RichTextBoxHelperStyle.Bold);
						RichTextBoxHelper.AddText(richStart, "\r\n", RichTextBoxHelperStyle.Bold);
						if (SetupInfo.SqlIsSourse)
							RichTextBoxHelper.AddText(richStart, "\tБаза данных является источником!\r\n", RichTextBoxHelperStyle.Bold, VspFormCommonHelper.ColorDanger);
					}
					// ErrorMessage is reset on every visit so that a warning from an earlier visit
					// does not remain. It is set again only when the subscription end date is
					// missing or earlier than VspGlobal.ReleaseDate.
					SetupInfo.CheckLicense.ErrorMessage = null;
					if (SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.CheckLicense.NeedSubscription)
					{
						RichTextBoxHelper.AddText(richStart, "\r\n", RichTextBoxHelperStyle.Bold);
						RichTextBoxHelper.AddText(richStart, "Подписка на обновления:\r\n", RichTextBoxHelperStyle.Bold);
						RichTextBoxHelper.AddText(richStart, $"\tДата релиза текущей версии: {VspGlobal.ReleaseDate:dd.MM.yyyy}\r\n", RichTextBoxHelperStyle.Bold);
						RichTextBoxHelper.AddText(richStart, "\tДата окончания подписки: ", RichTextBoxHelperStyle.Bold);
						
						// For example, a release date after the subscription end date shows the
						// end date in the danger color and sets the expiry warning.
						if(!SetupInfo.CheckLicense.TimeEndOfSubscription.HasValue)
						{
							RichTextBoxHelper.AddText(richStart, "нет данных\r\n", RichTextBoxHelperStyle.Bold, VspFormCommonHelper.ColorDanger);
							SetupInfo.CheckLicense.ErrorMessage = "ВНИМАНИЕ! Не удалось прочитать сведения о лицензии.\r\nПосле выполнения установки будет отключен сбор данных с приборов учета.\r\nВы действительно хотите продолжить установку?";
						}
						else if (VspGlobal.ReleaseDate <= SetupInfo.CheckLicense.TimeEndOfSubscription)
							RichTextBoxHelper.AddText(richStart, $"{SetupInfo.CheckLicense.TimeEndOfSubscription:dd.MM.yyyy}\r\n", RichTextBoxHelperStyle.Bold);
						else
						{
							RichTextBoxHelper.AddText(richStart, $"{SetupInfo.CheckLicense.TimeEndOfSubscription:dd.MM.yyyy}\r\n", RichTextBoxHelperStyle.Bold, VspFormCommonHelper.ColorDanger);
							SetupInfo.CheckLicense.ErrorMessage="ВНИМАНИЕ! Срок подписки истек.\r\nПосле выполнения установки будет отключен сбор данных с приборов учета.\r\nВы действительно хотите продолжить установку?";
						}
					}

                    #endregion
                }
			    else if (ReferenceEquals(e.Page, wpInstall))
			    {
					// A null caption is passed to wizard.NextText while the install page is shown.
					nextMessage = null;
					// Install runs only on forward entry. Unlike the other worker stages,
					// PageToOpen is not reset here.
					if (e.Direction == Direction.Forward)
					{
						workerState.Stage = WorkerStateStage.Install;
						worker.Run();
					}
			    }
			    else if (ReferenceEquals(e.Page, pageSystemNode))
			    {
                    // The system node control is loaded from the server configuration's data
                    // source, which is taken to be non-null at this point.
                    vspSystemNodeControl1.LoadData(VspGlobal.ServerConfiguration!.DataSource);
			    }
				else if (ReferenceEquals(e.Page, wpComplete))
				{
					// Clearing the stage marks that no worker job is in progress, and the cancel
					// form is closed if one is open.
					workerState.Stage = WorkerStateStage.None;
					if (formCancel != null)
						formCancel.Close();

                    nextMessage = "Готово";
				}
				// Applied last so that whichever branch ran has already chosen the caption.
				wizard.NextText = nextMessage;
          }
          catch (Exception ex)
          {
            // On failure, the error is written, the collected messages are shown, and the wizard
            // jumps straight to the completion page.
            WriteErrorInfo(ex);

            ShowCompleteMessages();
            
            ShowPage(wpComplete);
          }
			}
    }
}
