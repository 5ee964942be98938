/*
 * Loads one user into the user-editing form. It opens a unit of work, finds the DbUser among the
 * form parameters (or creates one), and fills each tab's controls from the user and from per-user
 * property objects read through that session. Access links are read into dictionaries keyed by
 * target id and handed to the access controls. The session must exist before any query, and User
 * must be resolved before the tabs are filled. At the end the form subscribes to data events and
 * rights changes, then sets IsDataLoaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Форма изменения параметров пользователя
	/// </summary>
	public partial class VspFormUser : VspForm, ISubscriberToObject
	{
		#region Разное
		/// <summary>
		/// Вызывается при загрузке данных
		/// </summary>
		protected override void OnLoadData()
		{
			// The license loaded here decides whether the certificate node is visible and whether
			// the certificate tab is loaded further down.
			vspLicense = VspLicense.LoadFromAppService(VspClient.Default);
			nodeCertificate.Visible = VspLicenseHelper.IsAllowedCryptSign(vspLicense);
			// Every query and FromDb call below reads through this one session, and the reports
			// control is given the same session.
			Session = VspClient.Default.CreateUnitOfWork();
			userReportsControl.Session = Session;
			// Only objects whose exact runtime type is DbUser match, because GetType is compared,
			// so subclasses are skipped. If several match, the last one wins. Each is fetched
			// again by Id so the edited object belongs to this form's session.
			foreach (var o in Params.Objects.Where(obj => obj != null))
			{
				if (o.GetType() == typeof(DbUser))
				{
					User = ((Session)Session).GetObjectByKey<DbUser>(((DbUser)o).Id);
				}
			}
			CheckDeny(true);
			// Opening in Modify mode needs an existing user. Any other reason type creates a new
			// enabled user named "Безымянный" inside the session.
			if (User == null)
			{
				if (Params.ReasonType == VspFormReasonTypeEnum.Modify)
				{
					throw new ArgumentNullException(nameof(User));
				}
				else
				{
					User = new DbUser((Session) Session) { Enabled = true, Name = "Безымянный" };
				}
			}
			// Вкладка "Общее"
			checkEnabled.Checked = User.Enabled;
			textName.Text = User.Name;
			textDomain.Text = User.Domain;
			// The stored password is never shown. A non-blank password is shown as placeholder
			// text and a blank one as an empty field.
			textPassword.EditValue = StringHelper.IsNullOrWhiteSpace(User.Password) ? string.Empty : Properties.Resources.TextSamePassword;
			UserDescription.Text = User.Note;
			{
				userGroupsControl = new VspDataControlUserGroupsGrid { Dock = DockStyle.Fill };
				userGroupsControl.GettingMode = VspDataControlGettingModeEnum.Multi;
				userGroupsControl.Name = nameof(userGroupsControl);
				// AllowAdmin is set only when FullName is exactly "admin", compared
				// case-sensitively.
				userGroupsControl.AllowAdmin = User.FullName == "admin";
				userGroupsControl.AllowGetNull = true;
				userGroupsEdit.Properties.PopupControl = CreateDataControlPopupContainer(userGroupsControl);
				userGroupsEdit.Properties.PopupFormSize = new System.Drawing.Size(userGroupsEdit.Width, 240);
				userGroupsEdit.Properties.CloseOnLostFocus = true;
				userGroupsEdit.Properties.CloseOnOuterMouseClick = true;
				object[] value = null;
				// A new user is preselected into the groups with Code 3. Otherwise the user's
				// current memberships are read from DbUserGroupItem rows.
				if (Params.ReasonType == VspFormReasonTypeEnum.New)
				{
					int userCode = 3; // 3 - Гости
					value = ((Session) Session).Query<DbUserGroup>().Where(it => it.Code == userCode).Cast<object>().ToArray();
				}
				else
				{
					value = ((Session) Session).Query<DbUserGroupItem>().Where(it => it.UserId == User).Select(it => it.UserGroupId).Cast<object>().ToArray();
				}
				userGroupsEdit.EditValue = userGroupsEdit.Properties.ToEditValue(value);
			}
			textEmail.Text = User.Email;
			userPropertiesMailing = UserPropertiesMailing.FromDb((Session)Session, User);
			// The assignment inside the condition sets the checkbox and chooses the source in one
			// step. Sizes are divided twice by 1024 to turn bytes into megabytes, so 10485760
			// becomes 10.
			if (checkEmailReportsUseSystemProperties.Checked = userPropertiesMailing.UseSystemProperties)
			{
				var systemPropertiesMailing = SystemPropertiesMailing.FromDb((Session)Session);
				spinEmailReportsMaxFilesCount.Value = systemPropertiesMailing.ReportEmailMaxFilesCount;
				spinEmailReportsMaxFilesSize.Value = systemPropertiesMailing.ReportEmailMaxFilesSize / 1024 / 1024;
			}
			else
			{
				spinEmailReportsMaxFilesCount.Value = userPropertiesMailing.ReportEmailMaxFilesCount;
				spinEmailReportsMaxFilesSize.Value = userPropertiesMailing.ReportEmailMaxFilesSize / 1024 / 1024;
			}
			// The handler is called directly so the dependent controls match the state that was
			// just loaded.
			checkEmailReportsUseSystemProperties_CheckedChanged(this, EventArgs.Empty);
			textPhoneNumber.Text = User.PhoneNumber;
			userPropertiesOther = UserPropertiesOther.FromDb((Session)Session, User);
			// Вкладка "Другие параметры"
			checkUserSystemDefaultSystemNode.Checked = userPropertiesOther.DefaultSystemNode == 0;
			int defaultSystemNodeId = userPropertiesOther.DefaultSystemNode > 0 ? userPropertiesOther.DefaultSystemNode : CommonProperties.FromDb((Session)Session).DefaultSystemNode;
			VspFormCommonHelper.UpdateComboBoxSystemNode(comboDefaultSystemNode, Session, SetupComponent.Server, defaultSystemNodeId);
			// Вкладка "Доступ"
			userPropertiesAccess = UserPropertiesAccess.FromDb((Session)Session, User);
			// Each access row is wrapped and keyed by its target id. ToDictionary throws if the
			// user has two rows for the same target.
			userEquips = ((Session)Session).Query<DbUserEquip>().Where(c => c.UserId == User).Select(c => new WrapObjectEquip(c)).ToDictionary(it => it.EquipId);
			userEquipLists = ((Session)Session).Query<DbUserEquipList>().Where(c => c.UserId == User).Select(c => new WrapObjectEquipList(c)).ToDictionary(it => it.EquipListId);
			userMeasureSchemes = ((Session)Session).Query<DbUserMeasureScheme>().Where(c => c.UserId == User).Select(c => new WrapObjectMeasureScheme(c)).ToDictionary(it => it.MeasureSchemeId);
			userMeasureSchemeGroups = ((Session)Session).Query<DbUserMeasureSchemeGroup>().Where(c => c.UserId == User).Select(c => new WrapObjectMeasureSchemeGroup(c)).ToDictionary(it => it.MeasureSchemeGroupId);
			userMeasureSchemeLists = ((Session)Session).Query<DbUserMeasureSchemeList>().Where(c => c.UserId == User).Select(c => new WrapObjectMeasureSchemeList(c)).ToDictionary(it => it.MeasureSchemeListId);
			userBalanceGroups = ((Session)Session).Query<DbUserBalanceGroup>().Where(c => c.UserId == User).Select(c => new WrapObjectBalanceGroup(c)).ToDictionary(it => it.BalanceGroupId);
			userNodes = ((Session)Session).Query<DbUserNode>().Where(c => c.UserId == User).Select(c => new WrapObjectNode(c)).ToDictionary(it => it.NodeId);
			userSystemNodes = ((Session)Session).Query<DbUserSystemNode>().Where(c => c.UserId == User).Select(c => new WrapObjectSystemNode(c)).ToDictionary(it => it.SystemNodeId);
			userAddresses = ((Session)Session).Query<DbUserAddress>().Where(c => c.UserId == User).Select(c => new WrapObjectAddress(c)).ToDictionary(it => it.AddressId);
			userEquipsControl.ObjectEquips = userEquips;
			userEquipsControl.ObjectEquipLists = userEquipLists;
			userEquipsControl.ObjectSystemNodes = userSystemNodes;
			checkLimitEquips.Checked = userPropertiesAccess.LimitEquips;
			checkIncludeRelatedEquips.Checked = userPropertiesAccess.IncludeRelatedEquips;
			// Only wrappers not marked removed are shown as selected. The dictionaries still hold
			// every entry.
			userMeasureSchemesControl.SelectedData = new VspSelectedData( 
				userMeasureSchemes.Values.Where(c => !c.IsRemoved).Cast<object>()
				.Concat(userMeasureSchemeGroups.Values.Where(c => !c.IsRemoved))
				.Concat(userMeasureSchemeLists.Values.Where(c => !c.IsRemoved))
				.Concat(userBalanceGroups.Values.Where(c => !c.IsRemoved))
				.Concat(userNodes.Values.Where(c => !c.IsRemoved))
				.Concat(userAddresses.Values.Where(c => !c.IsRemoved)));
			userMeasureSchemesControl.AllowBalanceGroups = SelectBalanceGroupEnum.BalanceSubGroups;
			userMeasureSchemesControl.AllowNodeSubGroups = true;
			userMeasureSchemesControl.AllowMeasureSchemeGroups = true;
			userMeasureSchemesControl.AllowAddressSubNodes = true;
			checkLimitMeasureSchemes.Checked = userPropertiesAccess.LimitMeasureSchemes;
			checkIncludeRelatedMeasureSchemes.Checked = userPropertiesAccess.IncludeRelatedMeasureSchemes;
			// AddRange appends, so anything already in userReports stays there.
			userReports.AddRange(((Session) Session).Query<DbUserReport>().Where(c => c.UserId == User).Select(c => new WrapUserReport(c)));
			userReportsControl.UserReports = userReports;
			checkLimitReports.Checked = userPropertiesAccess.LimitReports;
			// Вкладка "Права"
			userPropertiesRights = UserPropertiesRights.FromDb((Session)Session, User);
			userRightsControl.Rights = userPropertiesRights.Rights;
			userRightsControl.LoadData();
			// Вкладка "Уведомления"
			userPropertiesNotifications = UserPropertiesNotifications.FromDb((Session)Session, User);
			checkAllowSound.Checked = userPropertiesNotifications.AllowSound;
			lowestPriority.LoadData(userPropertiesNotifications.LowestPriority);
			normalPriority.LoadData(userPropertiesNotifications.NormalPriority);
			highestPriority.LoadData(userPropertiesNotifications.HighestPriority);
			userNotificationControl.UserNotifications = userNotifications;
			// ToArray runs the query before the rows are wrapped. Each notification is then also
			// added as a child node under nodeNotifications in the navigation tree.
			userNotifications.AddRange(((Session) Session).Query<DbUserNotification>().Where(it => it.UserId == User).ToArray().Select(it => new WrapUserNotification(it)));
			foreach (WrapUserNotification notification in userNotifications)
			{
				navTree.ObjectNodes.Add(notification, nodeNotifications, 6, notification.Name);
			}
			nodeNotifications.ExpandAll();
			// Вкладка "Карты"
			userPropertiesDefaultGis = UserPropertiesDefaultGis.FromDb((Session)Session, User);
			MapList.LoadData((Session)Session, userPropertiesDefaultGis);
			// Вкладка "Просмотр телеметрии"
			systemViewPollDataInfoProperties = SystemPropertiesViewPollDataInfo.FromDb((Session) Session);
			userViewPollDataInfoProperties = UserPropertiesViewPollDataInfo.FromDb((Session) Session, User);
			vspViewPollDataInfoSettingsControl.LoadData(systemViewPollDataInfoProperties, userViewPollDataInfoProperties);
			systemViewWebProperties = SystemPropertiesViewWeb.FromDb((Session) Session);
			userViewWebProperties = UserPropertiesViewWeb.FromDb((Session) Session, User);
			vspViewWebSettingsControl.LoadData(systemViewWebProperties, userViewWebProperties);
			// Вкладка "Сертификаты"
			if (VspLicenseHelper.IsAllowedCryptSign(vspLicense))
			{
				// If no root certificate server settings are stored, a new default instance
				// supplies the system node.
				var systemPropertiesRootCertificateServer = SystemPropertiesRootCertificateServer.FromDb((Session)Session) ?? new SystemPropertiesRootCertificateServer();
				vspCertificatesSetting.LoadData(User.FullName, false, systemPropertiesRootCertificateServer.RootCertificateSystemNode);
			}
			// Enables and the caption are refreshed only after every control holds its loaded
			// value.
			UpdateEnables();
			UpdateFormText();
			// Focuses the first linked tree node, or null if navTreeLinks is empty.
			navTree.FocusedNode = navTreeLinks.Keys.FirstOrDefault();
			// Eight data classes are subscribed through this session, with this form as the
			// ISubscriberToObject target.
			VspClient.Default.SubscribeToDataEvents((Session) Session, this, SubscriberTarget.Data, VspDataHelper.XpoClasses.DbUser);
			VspClient.Default.SubscribeToDataEvents((Session) Session, this, SubscriberTarget.Data, VspDataHelper.XpoClasses.DbUserEquip);
			VspClient.Default.SubscribeToDataEvents((Session) Session, this, SubscriberTarget.Data, VspDataHelper.XpoClasses.DbUserEquipList);
			VspClient.Default.SubscribeToDataEvents((Session) Session, this, SubscriberTarget.Data, VspDataHelper.XpoClasses.DbUserMeasureScheme);
			VspClient.Default.SubscribeToDataEvents((Session) Session, this, SubscriberTarget.Data, VspDataHelper.XpoClasses.DbUserMeasureSchemeGroup);
			VspClient.Default.SubscribeToDataEvents((Session) Session, this, SubscriberTarget.Data, VspDataHelper.XpoClasses.DbUserMeasureSchemeList);
			VspClient.Default.SubscribeToDataEvents((Session) Session, this, SubscriberTarget.Data, VspDataHelper.XpoClasses.DbReport);
			VspClient.Default.SubscribeToDataEvents((Session) Session, this, SubscriberTarget.Data, VspDataHelper.XpoClasses.DbUserReport);
			// The current rights are applied first, then the form subscribes for later changes.
			OnUserRightsChanged();
			SubscribeToUserRightsChanged();
			// The label is shown when the license reports no active subscription or cannot be
			// loaded.
			labLicInfo.Visible = !(VspLicense.LoadFromAppService(VspClient.Default)?.IsActiveSubscription ?? false);
			// This is set last, so IsDataLoaded becomes true only after every step above has
			// finished. If any step throws, it stays unset.
			IsDataLoaded = true;
		}
		#endregion
	}
}
