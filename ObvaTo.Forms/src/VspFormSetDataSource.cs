/*
 * Edits one parameter source record of a given purpose inside its own unit of work. OnLoadData
 * clones a passed record or creates a new one, adds one item control per source common parameter
 * of the purpose, stacks them and subscribes to rights and data events. butOk_Click validates,
 * writes the name, saves or deletes the per-parameter item records, commits and returns the
 * record's Id through Params.Result. OnUserRightsChanged and DataEventToObject close the form when
 * rights are denied or the record changes elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Forms;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public partial class VspFormSetDataSource : VspForm, ISubscriberToObject
	{
		/// <summary>
		/// Keyed by source common parameter; its keys decide which stored item records survive a
		/// save.
		/// </summary>
		private readonly Dictionary<CommonParamEnum, VspControlSetDataSourceItem> controlsItem = new Dictionary<CommonParamEnum, VspControlSetDataSourceItem>();
		private SetDataPurposeEnum Purpose;
		private DbSetDataSource SetDataSource;



		public VspFormSetDataSource()
		{
			InitializeComponent();

			// The length limit comes from the mapped size of the Name member, so typed text fits
			// the stored field.
			textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbSetDataSource.FindMember("Name").MappingFieldSize;
		}



		bool ISubscriber.IsDisposed => IsDisposed;



		protected override void OnLoadData()
		{
			// Every object cloned or created below belongs to this session, so the single
			// CommitChanges in butOk_Click writes them together.
			Session = VspClient.Default.CreateUnitOfWork(true);

			// Types are matched exactly, and a later object in the list overrides the purpose
			// taken from an earlier one.
			foreach (var obj in Params.Objects.Where(obj => obj != null))
			{
				if (obj.GetType() == typeof(DbSetDataSource))
				{
					SetDataSource = VspDataHelper.CloneObject(Session, (DbSetDataSource)obj);
					Purpose	= (SetDataPurposeEnum)SetDataSource.Purpose;
				}
				else if (obj.GetType() == typeof(SetDataPurposeEnum))
				{
					Purpose = (SetDataPurposeEnum)obj;
				}
			}

			// With no record passed, Modify fails, and otherwise a new record is created for the
			// purpose, which must be defined.
			if (SetDataSource == null)
			{
				if (Params.ReasonType == VspFormReasonTypeEnum.Modify)
				{
					throw new ArgumentNullException("SetDataSource");
				}

				if (Purpose == SetDataPurposeEnum.NoDefined)
				{
					throw new ArgumentException("purpose");
				}

				SetDataSource = new DbSetDataSource(Session) { Purpose = (int)Purpose };
			}

			VspClient.Default.UserRights.ThrowExceptionIfDeny(
				UserRightHelper.GetUserRight(Purpose, false)
			);


			textName.Text = SetDataSource.Name;


			// ToDictionary throws if two stored items share a common parameter.
			var setDataSourceItemsDict = Session.Query<DbSetDataSourceItem>().Where(it => it.SetDataSourceId == SetDataSource)
				.ToDictionary(it => (CommonParamEnum)it.CommonParam);


			// Numbering starts at 2 because the name label and text box take 0 and 1. Every
			// control gets the same location, and the map places them afterwards.
			var tabIndex = 2;
			var i = 0;
			var map = new ControlLevelMap { StepOfHeight = 6 };

			foreach (var commParam in SetDataHelper.GetSetDataCommonParams(Purpose).Select(it => SetDataHelper.GetSourceCommonParam(it)))
			{
				var ctrlSetDataSourceItem	= controlsItem[commParam] = new VspControlSetDataSourceItem
				{
					Location							= new Point(12, 36),
					Size									= new Size(542, 189),
					Anchor								= AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
					TabIndex							= tabIndex++
				};

				Controls.Add(ctrlSetDataSourceItem);
				map.Set(ctrlSetDataSourceItem, true, i++);


				// A parameter with no stored item passes null to LoadData.
				setDataSourceItemsDict.TryGetValue(commParam, out var setDataSourceItem);

				ctrlSetDataSourceItem.Session = Session;
				ctrlSetDataSourceItem.LoadData(commParam, setDataSourceItem);
			}

			panelControl2.TabIndex = tabIndex++;




			var relocateRec = map.Relocate();

			// Example: a relocated bottom of 400, the 45-pixel button panel and a step of 6 give a
			// client height of 451.
			ClientSize = new Size(ClientSize.Width, relocateRec.Bottom + panelControl2.Height + map.StepOfHeight);

			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.ObjectEvents, VspDataHelper.XpoClasses.DbSetDataSource);

			// Current rights are applied once here, and later changes arrive through the
			// subscription.
			OnUserRightsChanged();
			SubscribeToUserRightsChanged();


			UpdateFormHeader();

			IsDataLoaded = true;

			return;
		}




		protected override void OnUserRightsChanged()
		{
			if (VspClient.Default.UserRights.Deny(UserRightHelper.GetUserRight(Purpose, false)))
			{
				Close();
			}

			VspClient.Default.UserRights.SetReadOnly(UserRightHelper.GetUserRight(Purpose, true), butOk, textName);
			VspClient.Default.UserRights.SetReadOnly(UserRightHelper.GetUserRight(Purpose, true), controlsItem.Values.ToArray());
		}



		private bool ValidateData()
		{
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
			{
				textName.Focus();
				XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}


			// The record being edited is excluded by reference, which works because its clone
			// lives in this same session.
			if (Session.Query<DbSetDataSource>().ToArray().Any(it => StringHelper.EqualCompareICTrimEnd(it.Name, textName.Text) && !ReferenceEquals(it, SetDataSource)))
			{
				textName.Focus();
				XtraMessageBox.Show(this, "Наименование должно быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			if (controlsItem.Any(it => it.Value.ValidateData() == false))
			{
				return false;
			}

			return true;
		}



		private void butOk_Click(object sender, EventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(
				UserRightHelper.GetUserRight(Purpose, true)
			);


			if (!ValidateData())
			{
				return;
			}


			SetDataSource.Name = textName.Text;

			var setDataSourceItemsDict = Session.Query<DbSetDataSourceItem>().Where(it => it.SetDataSourceId == SetDataSource)
				.ToDictionary(it => (CommonParamEnum)it.CommonParam);


			// Controls that need saving create or update their item, and the others delete any
			// existing item.
			foreach (var ctrlSetDataSourceItem in controlsItem.Values)
			{
				setDataSourceItemsDict.TryGetValue(ctrlSetDataSourceItem.CommonParam, out var setDataSourceItem);

				if (ctrlSetDataSourceItem.IsNeedSaveData)
				{
					if (setDataSourceItem == null)
					{
						setDataSourceItem = new DbSetDataSourceItem(Session) { SetDataSourceId = SetDataSource };
					}

					ctrlSetDataSourceItem.SaveData(setDataSourceItem);
				}
				else
				{
					setDataSourceItem?.Delete();
				}
			}


			// Stored items whose parameter has no control on the form are deleted as well.
			setDataSourceItemsDict.Where(it => controlsItem.ContainsKey(it.Key) == false).ForEach(it => it.Value.Delete());

			Session.CommitChanges();

			Params.Result = SetDataSource.Id;
			Close();

			return;
		}



		private void butCancel_Click(object sender, EventArgs e)
		{
			Close();
			return;
		}



		public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
		{
			// Events raised on other threads are re-posted to the UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
				return;
			}

			if (SetDataSource.ClassInfo != args.ClassInfo || SetDataSource.Id != args.Id)
			{
				return;
			}

			// A server-side update closes the form; any other event reloads the record and closes
			// only if its row version changed.
			if (args.EventType == DataEventTypeEnum.UpdateOnServer)
			{
				Close();
				return;
			}

			var rowVersion = VspDataHelper.GetRowVersion(SetDataSource);

			SetDataSource = Session.GetObjectByKey<DbSetDataSource>(args.Id, true);

			if (VspDataHelper.GetRowVersion(SetDataSource) != rowVersion)
			{
				Close();
			}

			return;
		}




		private void UpdateFormHeader()
		{
			var sourceName = "Источник параметров";
			Image sourceIcon = null;

			switch (Purpose)
			{
				case SetDataPurposeEnum.ColdWater:
					sourceName = "Источник параметров ХВ";
					sourceIcon = Resources.water;
					break;
			}

			// Example: purpose ColdWater and name "A" give "Источник параметров ХВ - A"; an empty
			// name leaves just the prefix.
			Text = sourceName + (!StringHelper.IsNullOrWhiteSpace(textName.Text) ? $" - {textName.Text}" : string.Empty);

			IconOptions.Image = sourceIcon;
		}



		private void textName_EditValueChanged(object sender, EventArgs e)
		{
			// Before loading finishes, OnLoadData calls UpdateFormHeader itself.
			if (!IsDataLoaded)
			{
				return;
			}

			UpdateFormHeader();
		}
	}
}
