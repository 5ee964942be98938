/*
 * Three dialogs on VspFormDialog: one edits a connection scheme with tabs for its fields, channels
 * and reports, and two edit a single channel key. Each follows the same cycle: the constructor
 * builds the fields, OnLoadData picks its inputs out of Params.Objects by type and fills the
 * controls, and OnOk validates, writes the values back and sets Params.Result. The scheme form
 * saves either to a file, asking for a path when the store has no source, or to the database in
 * its own unit of work. In the database case the scheme and its report list share that session and
 * are committed together. Both channel forms reject a key that already exists in the collection
 * they were given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Схема подключения (потребления): наименование, описание, тип системы, каналы и отчеты схемы.
	/// Объекты: FileStore (файл или запись DbScheme; пустой источник - новая схема), SchemeInfo и,
	/// для базы данных, WrapScheme (отчеты схемы). Сохраняет схему в ее хранилище.
	/// </summary>
	public class VspFormScheme : VspFormDialog
	{
		private FileStore fileStore;
		private SchemeInfo scheme;
		private WrapScheme wrap;
		private readonly TextEdit textName;
		private readonly MemoEdit memoDescription;
		private readonly ImageComboBoxEdit comboSystemType;
		private readonly CheckEdit checkIsOpen, checkLimitReports;
		private readonly VspDataControlSchemeChannels channelsControl;
		private readonly VspSchemeReportsControl reportsControl;
		private readonly XtraTabPage pageReports;

		public VspFormScheme()
		{
			Text = "Схема подключения";
			textName = AddField("Наименование:", new TextEdit());
			memoDescription = AddField("Описание:", new MemoEdit { Height = 60 });
			comboSystemType = AddField("Тип системы:", new ImageComboBoxEdit());
			comboSystemType.Properties.Items.AddEnum<SchemeSystemTypeEnum>(it => it.GetDescription());
			checkIsOpen = AddField(null, new CheckEdit { Text = "Открытая схема" });
			checkLimitReports = AddField(null, new CheckEdit { Text = "Ограничить список отчетов" });

			var tabs = new XtraTabControl { Dock = DockStyle.Fill, Name = "tabs" };
			var pageMain = new XtraTabPage { Text = "Основные" };
			var pageChannels = new XtraTabPage { Text = "Каналы" };
			pageReports = new XtraTabPage { Text = "Отчеты" };
			tabs.TabPages.AddRange(new[] { pageMain, pageChannels, pageReports });
			// The base form's field panel is moved into the first tab, so the same fields appear
			// under "Основные" instead of directly on the form.
			Controls.Remove(FieldsPanel);
			pageMain.Controls.Add(FieldsPanel);
			channelsControl = new VspDataControlSchemeChannels { Dock = DockStyle.Fill, Name = "channelsControl" };
			pageChannels.Controls.Add(channelsControl);
			reportsControl = new VspSchemeReportsControl { Dock = DockStyle.Fill, Name = "reportsControl" };
			pageReports.Controls.Add(reportsControl);
			Controls.Add(tabs);
			// Docked controls are laid out in reverse z-order, so bringing the Fill tab control to
			// the front makes it take only the space the other docked controls leave.
			tabs.BringToFront();
			// The IsDataLoaded check keeps OnLoadData's own EditValue assignment from resetting
			// the channels. Only a later change of type replaces them with that type's defaults.
			comboSystemType.EditValueChanged += (s, e) =>
			{
				if (IsDataLoaded && comboSystemType.EditValue is SchemeSystemTypeEnum systemType)
					channelsControl.SetDefault(systemType);
			};
			FormBorderStyle = FormBorderStyle.Sizable;
			ClientSize = new Size(640, 480);
		}

		protected override void OnLoadData()
		{
			Session = VspClient.Default.CreateUnitOfWork(true);
			// With no FileStore passed in, a database store without a source is used, and OnOk
			// then creates a new DbScheme record.
			fileStore = Params.Objects.OfType<FileStore>().FirstOrDefault() ?? FileStore.FromDatabase(null);
			scheme = Params.Objects.OfType<SchemeInfo>().FirstOrDefault() ?? new SchemeInfo();
			wrap = Params.Objects.OfType<WrapScheme>().FirstOrDefault();
			// The scheme's reports are edited in this form's session.
			if (wrap?.Object != null)
				wrap = new WrapScheme(Session.GetObjectByKey<DbScheme>(wrap.Object.Id, true));

			textName.Text = scheme.Name;
			memoDescription.Text = scheme.Description;
			comboSystemType.EditValue = scheme.SystemType;
			checkIsOpen.Checked = scheme.IsOpen;
			checkLimitReports.Checked = scheme.LimitReports;
			// The system type of a stored scheme is not changed (its points keep their channels).
			comboSystemType.Enabled = Params.ReasonType == VspFormReasonTypeEnum.New;

			channelsControl.Scheme = scheme;
			channelsControl.LoadData();

			// Reports are linked to a scheme only in the database.
			pageReports.PageVisible = fileStore.Type == FileStoreTypeEnum.Database && wrap != null;
			if (wrap != null)
			{
				reportsControl.Session = Session;
				// The reports control runs in the form's session, so its changes are committed by
				// the single CommitChanges in OnOk.
				reportsControl.SessionDontDispose = true;
				reportsControl.Reports = wrap.Reports;
				reportsControl.LoadData();
			}
			ButOk.Text = "Сохранить";
			// A system scheme can be opened but not saved, except in debug mode.
			ButOk.Enabled = !scheme.IsSystem || VspGlobal.IsDebug;
			IsDataLoaded = true;
		}

		protected override bool OnOk()
		{
			// Name is checked before type, and whatever Warn returns becomes OnOk's result.
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
				return Warn(textName, "Наименование не может быть пустым.");
			if (!(comboSystemType.EditValue is SchemeSystemTypeEnum systemType))
				return Warn(comboSystemType, "Необходимо выбрать тип системы.");

			scheme.Name = textName.Text;
			scheme.Description = memoDescription.Text;
			scheme.SystemType = systemType;
			scheme.IsOpen = checkIsOpen.Checked;
			scheme.LimitReports = checkLimitReports.Checked;
			// A Guid is assigned only on the first save; an existing one is kept.
			if (scheme.Guid == Guid.Empty)
				scheme.Guid = Guid.NewGuid();
			// Channel edits are written into the scheme before it is serialized, so they are
			// included in the save below.
			channelsControl.Save();

			if (fileStore.Type == FileStoreTypeEnum.File)
			{
				// A file store without a source means a new file scheme: the user picks a path,
				// defaulting to the scheme name. If the dialog is cancelled, nothing is written
				// and OnOk returns false.
				if (fileStore.Source == null)
				{
					using (var dialog = new SaveFileDialog { Filter = "Схема подключения (*.xml)|*.xml|Все файлы (*.*)|*.*", FileName = scheme.Name })
					{
						if (dialog.ShowDialog(this) != DialogResult.OK)
							return false;
						fileStore = FileStore.FromFile(dialog.FileName);
					}
				}
				scheme.Save(fileStore);
				// File saves return the SchemeInfo itself; database saves below return the record
				// Id.
				Params.Result = scheme;
				return true;
			}

			// An existing record is reloaded by Id into this form's session, so the save and the
			// commit work on an object owned by Session.
			var dbScheme = fileStore.Source is DbScheme source ? Session.GetObjectByKey<DbScheme>(source.Id, true) : new DbScheme(Session);
			scheme.Save(FileStore.FromDatabase(dbScheme));
			if (wrap != null)
			{
				// The wrap receives the limit flag and the record being saved, which may be newly
				// created, before its reports are written in the same session.
				wrap.LimitReports = scheme.LimitReports;
				wrap.SetObject(dbScheme);
				wrap.SaveData(Session, false);
			}
			Session.CommitChanges();
			// The store now points at the saved record, so a later OnOk on this form reloads that
			// record instead of creating another.
			fileStore = FileStore.FromDatabase(dbScheme);
			Params.Result = dbScheme.Id;
			return true;
		}
	}

	/// <summary>
	/// Канал схемы: тип, номер и признак контрольного канала. Объекты: текущий список каналов
	/// (для проверки повтора), тип системы и схема (новый канал) или сам канал (изменение).
	/// Результат - SchemeChannelInfo.
	/// </summary>
	public class VspFormSchemeChannel : VspFormDialog
	{
		private List<SchemeChannelInfo> channels;
		private SchemeChannelInfo channel;
		private SchemeInfo scheme;
		private readonly ImageComboBoxEdit comboType;
		private readonly SpinEdit spinNumber;
		private readonly CheckEdit checkIsExclude;

		public VspFormSchemeChannel()
		{
			Text = "Канал схемы";
			comboType = AddField("Тип канала:", new ImageComboBoxEdit());
			spinNumber = AddField("Номер:", new SpinEdit());
			spinNumber.Properties.IsFloatValue = false;
			// The number is an integer from 1 to 99.
			spinNumber.Properties.MinValue = 1;
			spinNumber.Properties.MaxValue = 99;
			checkIsExclude = AddField(null, new CheckEdit { Text = "Контрольный" });
		}

		protected override void OnLoadData()
		{
			// Without a list there is nothing to compare against, so the duplicate check always
			// passes.
			channels = Params.Objects.OfType<List<SchemeChannelInfo>>().FirstOrDefault() ?? new List<SchemeChannelInfo>();
			// If no system type is passed, the enum's zero value is used to fill the list of
			// channel types.
			var systemType = Params.Objects.OfType<SchemeSystemTypeEnum>().FirstOrDefault();
			// In New mode any channel among the objects is ignored, so OnOk always creates one.
			channel = Params.ReasonType == VspFormReasonTypeEnum.New ? null : Params.Objects.OfType<SchemeChannelInfo>().FirstOrDefault();
			// For an edited channel with no scheme passed, its parent scheme is used.
			scheme = Params.Objects.OfType<SchemeInfo>().FirstOrDefault() ?? channel?.Parent;
			foreach (var type in SchemeHelper.GetSchemeChannelTypes(systemType))
				comboType.Properties.Items.Add(new ImageComboBoxItem(type.GetDescription(), type));
			if (channel != null)
			{
				comboType.EditValue = channel.Key.ChannelType;
				spinNumber.Value = channel.Key.Number;
				checkIsExclude.Checked = channel.Key.IsExclude;
			}
			else
			{
				if (comboType.Properties.Items.Count > 0)
					comboType.SelectedIndex = 0;
				spinNumber.Value = 1;
			}
		}

		protected override bool OnOk()
		{
			if (!(comboType.EditValue is SchemeChannelTypeEnum channelType))
				return Warn(comboType, "Необходимо выбрать тип канала.");
			// The key combines type, number and the control flag. For example, type A with number
			// 2 and the flag cleared clashes with another channel holding that same key, unless
			// the match is the channel being edited.
			var key = new SchemeChannelKey(channelType, (int)spinNumber.Value, checkIsExclude.Checked);
			if (channels.Any(it => it != channel && it.Key.Equals(key)))
				return Warn(spinNumber, "Такой канал в схеме уже есть.");
			if (channel == null)
				channel = new SchemeChannelInfo(scheme, key);
			else
			{
				// The existing channel's key is changed in place, so the caller's object is
				// modified and returned as Result.
				channel.Key.ChannelType = key.ChannelType;
				channel.Key.Number = key.Number;
				channel.Key.IsExclude = key.IsExclude;
			}
			Params.Result = channel;
			return true;
		}
	}

	/// <summary>
	/// Канал отчета: тип, номер и признак контрольного канала. Объекты: каналы отчета (для проверки
	/// повтора), тип системы и, при изменении, сам канал. Результат - SchemeChannelKey.
	/// </summary>
	public class VspFormReportChannel : VspFormDialog
	{
		private HashSet<SchemeChannelKey> channels;
		private SchemeChannelKey channel;
		private readonly ImageComboBoxEdit comboType;
		private readonly SpinEdit spinNumber;
		private readonly CheckEdit checkIsExclude;

		public VspFormReportChannel()
		{
			Text = "Канал";
			comboType = AddField("Тип канала:", new ImageComboBoxEdit());
			spinNumber = AddField("Номер:", new SpinEdit());
			spinNumber.Properties.IsFloatValue = false;
			spinNumber.Properties.MinValue = 1;
			spinNumber.Properties.MaxValue = 99;
			checkIsExclude = AddField(null, new CheckEdit { Text = "Контрольный" });
		}

		protected override void OnLoadData()
		{
			// The keys already in the report serve only for the duplicate check.
			channels = Params.Objects.OfType<HashSet<SchemeChannelKey>>().FirstOrDefault() ?? new HashSet<SchemeChannelKey>();
			var systemType = Params.Objects.OfType<SchemeSystemTypeEnum>().FirstOrDefault();
			channel = Params.ReasonType == VspFormReasonTypeEnum.New ? null : Params.Objects.OfType<SchemeChannelKey>().FirstOrDefault();
			foreach (var type in SchemeHelper.GetSchemeChannelTypes(systemType))
				comboType.Properties.Items.Add(new ImageComboBoxItem(type.GetDescription(), type));
			// For a new channel the type is null here, and the first available type is selected
			// next.
			comboType.EditValue = channel?.ChannelType;
			if (channel == null && comboType.Properties.Items.Count > 0)
				comboType.SelectedIndex = 0;
			// A new channel starts with number 1 and the control flag cleared.
			spinNumber.Value = channel?.Number ?? 1;
			checkIsExclude.Checked = channel?.IsExclude ?? false;
		}

		protected override bool OnOk()
		{
			if (!(comboType.EditValue is SchemeChannelTypeEnum channelType))
				return Warn(comboType, "Необходимо выбрать тип канала.");
			var key = new SchemeChannelKey(channelType, (int)spinNumber.Value, checkIsExclude.Checked);
			// The original key is excluded by reference, so saving it unchanged does not count as
			// a duplicate. A new key is returned, and the original key and the set are not
			// modified here.
			if (channels.Any(it => !ReferenceEquals(it, channel) && it.Equals(key)))
				return Warn(spinNumber, "Такой канал уже есть.");
			Params.Result = key;
			return true;
		}
	}
}
