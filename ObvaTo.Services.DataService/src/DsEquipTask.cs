using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;

namespace ObvaTo.Services.DataService
{
	// Основная задача обслуживания прибора
	internal class DsEquipTask : TaskNode
	{
		// Прибор
		internal DsEquip Equip { get; set; }
		// Тип задачи
		internal DsEquipTaskTypeEnum Type { get; private set; }
		// Задача запущена пользователем
		internal bool IsUserTask { get; private set; }
		// Список подписок на выполнение задачи
		internal List<IDsEquipTaskSubscription> Subscriptions { get; private set; }
		// Удалена ли задача из очереди прибора
		internal bool IsRemoved { get; set; } = false;
		// Id Запроса/Ответа Modbus
		internal int? RequestId { get; set; } = null;
		// Ожидаемое количество ответов по опросам
		internal int ResponseCountNeed { get; set; }
		// Полученное количество ответов по опросам
		internal int ResponseCountReceived { get; set; }
		// Время создания задачи
		internal DateTime TimeCreate { get; private set; } = DateTime.Now;
		// Время последнего обновления счетчиков
		internal DateTime lastUpdateCountsTime { get; set; }
		// Есть ли в списке подписок подписка клиента
		internal bool HasDsClientTaskSubscription => Subscriptions.OfType<DsClientTask>().Any();


		/// <summary>
		/// Конструктор
		/// </summary>
		internal DsEquipTask(DsEquip equip, PreTaskBase preTask) : base(null)
		{
			Subscriptions = new List<IDsEquipTaskSubscription>();

			this.Equip = equip;
			this.Type = preTask.Type;
			this.IsUserTask = preTask.IsUserTask;
		}

		/// <summary>
		/// Задача завершена
		/// </summary>
		/// <param name="error">Код ошибки</param>
		protected override void OnComplete(ErrorEnum error)
		{
			base.OnComplete(error);
		}

		// Можно ли завершать задачу (нет подписок и она уже не выполняется)
		internal virtual bool CanComplete()
		{
			// A task with live subscriptions, or one still executing, must stay in the queue even
			// if its work is done.
			return Subscriptions.Count == 0 && State != TaskStateEnum.Executing;
		}

		// Обновить время последней транзакции
		internal void UpdateLastTransaction()
		{
			// There is nothing to refresh without a session; this is a silent no-op.
			if (Equip == null || Equip.Session == null)
				return;
			Equip.Session.UpdateLastTransaction();
		}

		// Подготавливает задачу
		internal virtual void Prepare()
		{
		}

		// Разбивает задачу на несколько
		internal virtual void PrepareParts()
		{
		}

		// Обновляет счетчики
		internal virtual void UpdateCounts(bool immediately)
		{
		}

		// Обработать данные для отправки прибору (нужно писать во входной буфер)
		internal virtual VspContentRequest ProcessRequest(in CancellationToken cancellationToken)
		{
			// The base task sends nothing; derived tasks return the request to be sent.
			return null;
		}

		// Обработать ответ (нужно писать в выходной буфер)
		internal virtual void ProcessResponse(in VspContentResponse dataResponse, in CancellationToken cancellationToken)
		{
		}

		// Добавление описания уже занятого прибора или канала связи
		protected void AddGroupConnectionDef(TsRequestContentBase requestContent, DsSession dsSession)
		{
			requestContent.GroupConnections.Add(dsSession.GroupConnection);
			if (Equip.Session.SipAccount != null)
				requestContent.SipAccounts.Add(dsSession.SipAccount);
		}

		// Создает экземпляр базы данных для записи
		public static VspDatabase CreateDatabaseInstanceForTask()
		{
			// The schema must already exist, because this instance never creates tables. The
			// thread-safe data layer allows it to be used from the polling threads.
			return new VspDatabase(
				VspDataHelper.GetConnectionProvider(
					VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource)
					, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists
					, true
					)
				, DataLayerTypeEnum.ThreadSafe
				, CachedTableCollection.Default
				, false
				);
		}
	}

	// Результат анализа необходимости опроса данных из приборного архива
	internal class DsEquipTaskPollArchiveNeedInfo
	{
		// Опрашивать приборный архив: true - нужно опрашивать; false - не нужно опрашивать
		internal bool IsNeed { get; set; }
		// Глубина опроса, 
		internal PollDataTimeBase Depth { get; set; }
		// Статистика по сохраненным в базе истории данных
		internal PollDataTableStatistic TableStatistic { get; set; }
		// Итоговый интервал опроса
		internal NeedPollRangeInfo NeedPollRange { get; set; }
	}

	// Часть задачи опроса приборного архива
	internal class DsEquipTaskPollArchivePart : TaskNode
	{
		// Путь к файлу с опрошенными данными
		internal string FilePath { get; set; }
		// Интервал опрашиваемых данных
		internal ArchiveTimeStampInterval Interval { get; private set; }
		// Количество ожидаемых ответов
		internal int ResponseCountNeed { get; set; }
		// Количество полученных ответов
		internal int ResponseCountReceived { get; set; }
		// Количество ответов, полученных счетчиком ResponseOrder
		internal int ResponseCount { get; set; }
		// Счетчик полученных пакетов
		internal int ResponseOrder { get; private set; }
		// Количество файлов-половинок по запрошенному диапазону
		internal int ArchivePart { get; private set; }
		// Дополнительные параметры прибора, подлежащие опросу
		internal List<EquipSettingBag> EquipSettingBags { get; private set; }
		// Количество дополнительных параметров прибора по типу адаптера
		internal int EquipSettingAdapterCount { get; private set; }
		// Заголовок таблицы данных
		private string TableHeader { get; set; }
		private StreamWriter DataFileWriter;
		internal FileStream DataFile { get; private set; }
		// Исходная задача опроса приборного архива
		internal DsEquipTaskPollArchive EquipTask => Parent as DsEquipTaskPollArchive;
		/// <summary>
		/// Binary layout: 12-byte headers are written from offset 0 upward, and package data starts
		/// at this offset and grows toward the end of the file. Starting at 0x4B0 (1200) leaves
		/// room for 100 header slots of 12 bytes before the first data byte.
		/// </summary>
		internal int DataPosition = 0x4B0;
		internal int HeaderPosition = 0;

		/// <summary>
		/// Конструктор
		/// </summary>
		internal DsEquipTaskPollArchivePart(DsEquipTaskPollArchive equipTask, ArchiveTimeStampInterval interval) : base(equipTask)
		{
			Interval = interval;

			// Добавляем дополнительные параметры прибора
			EquipSettingBags = new List<EquipSettingBag>();
			// Only settings with a ReadOrder are polled, in ascending ReadOrder. Those flagged
			// Modem are counted, and that count decides at which response the archive data begins.
			foreach (EquipSettingParam param in equipTask.Equip.Driver.EquipTypeInfo.EquipSettings
				.Where(c => c.ReadOrder.HasValue)
				.OrderBy(c => c.ReadOrder.Value)
				.ToList())
			{
				EquipSettingBags.Add(new EquipSettingBag { ParamInfo = param, ReadOrder = param.ReadOrder.Value });
				if (param.Purpose.HasFlag(EquipSettingParamPurposeEnum.Modem))
					EquipSettingAdapterCount++;
			}
		}

		public override string ToString()
		{
			return Interval.TimeStart.ToString() + " - " + Interval.TimeEnd.ToString();
		}

		/// <summary>
		/// Задача завершена
		/// </summary>
		/// <param name="error">Код ошибки</param>
		protected override void OnComplete(ErrorEnum error)
		{
			base.OnComplete(error);

			// Only a FileRewrite error removes the file. Any other completion keeps what has been
			// written so far.
			bool isFileRewrite = error == ErrorEnum.FileRewrite;
			CloseFile(isFileRewrite);
		}

		// Завершает запись файла
		internal void CompleteFileWrite()
		{
			DataFileWriter?.Flush();
			if (DataFile != null)
			{
				// The data is forced to disk and the stream is rewound to the start, so whoever
				// uses DataFile next reads the file from its first byte.
				DataFile.Flush(flushToDisk: true);
				DataFile.Position = 0;
			}
		}

		// Закрывает файл для записи
		private void CloseFile(bool deleteFile)
		{
			// The writer wraps DataFile, so it is closed first and its buffered text reaches the
			// stream. Close errors are swallowed so the stream still gets closed and the
			// references are cleared.
			if (DataFileWriter != null)
			{
				try
				{
					DataFileWriter.Close();
				}
				catch
				{ // ignored 
				}
				DataFileWriter = null;
			}
			if (DataFile != null)
			{
				try
				{
					DataFile.Close();
				}
				catch
				{ // ignored 
				}
				if (deleteFile)
					FileHelper.TryDelete(DataFile.Name);
				DataFile = null;
			}
		}

		// Создает файл
		internal bool CreateFile(RangeDef range, AsdvJob job, ParamDef tableParamDef)
		{
			try
			{
				// A part owns at most one file. A second call completes the task with
				// OpenFileError instead of replacing the open stream.
				if (DataFile != null)
				{
					Complete(ErrorEnum.OpenFileError);
					CloseFile(false);
					return false;
				}

				// Формируем маску имени файла Архива прибора
				string FilePostfixPart = null;
				switch (EquipTask.Equip.Driver.EquipTypeInfo.Code)
				{
					case EquipTypeCodeEnum.DKS_RV_A:
					case EquipTypeCodeEnum.SKAT_RV_A_837:
					case EquipTypeCodeEnum.SKAT_RV_A_851:
					case EquipTypeCodeEnum.SKAT_RV_A_853:
					case EquipTypeCodeEnum.KEDR_DKRF:
						FilePostfixPart = (ArchivePart + 1).ToString();
						break;
				}

				DateTime now = DateTime.Now;
				StringBuilder fileName = new StringBuilder(now.ToString("yyyy-MM-dd-HH-mm-ss", CultureInfo.InvariantCulture));

				if (EquipTask.Equip.Session.AssvSysInfo != null)
					// Адрес Спутникового адаптера
					fileName.Append("+A" + EquipTask.Equip.Session.AssvSysInfo.Id);

				if (EquipTask.Equip.Session.SpdSysInfo != null)
					// Адрес Спутникового адаптера
					fileName.Append("+A50_" + EquipTask.Equip.Session.SpdSysInfo.Id);

				// Адрес GPRS-адаптера
				if (EquipTask.Equip.Session.TeleofisSysInfo != null)
					fileName.Append("+A" + "TELEOFIS_" + EquipTask.Equip.Session.TeleofisSysInfo.imei);

				// Адрес GPRS-адаптера
				if (EquipTask.Equip.Session.EscoGPRSSysInfo != null)
					fileName.Append("+A" + "EscoGPRS_" + EquipTask.Equip.Session.EscoGPRSSysInfo.AdapterId);

				// Адрес GPRS-адаптера
				if (EquipTask.Equip.Session.EldisGPRSSysInfo != null)
					fileName.Append("+A" + "EldisGPRS_" + EquipTask.Equip.Session.EldisGPRSSysInfo.IMEI);

				// Адрес GPRS-адаптера
				if (EquipTask.Equip.Session.Bars02MultiportGPRSSysInfo != null)
					fileName.Append("+A" + "Bars02MGPRS_" + EquipTask.Equip.Session.Bars02MultiportGPRSSysInfo.AdapterId);

				// Адрес GPRS-адаптера
				if (EquipTask.Equip.Session.UsrGprs730SysInfo != null)
					fileName.Append("+A" + "UsrGPRS730_" + EquipTask.Equip.Session.UsrGprs730SysInfo.AdapterId);

				if (EquipTask.Equip.Session.GPRSSysInfo != null)
					// Адрес GSM-адаптера
					fileName.Append("+A" + "GPRS_" + EquipTask.Equip.Session.GPRSSysInfo.Port);

				if (EquipTask.Equip.Session.iRZSysInfo != null)
					// Адрес GSM-адаптера
					fileName.Append("+A" + "iRZ_ATM_" + EquipTask.Equip.Session.iRZSysInfo.imei);

				if (EquipTask.Equip.Session.BitCordSprutNetSysInfo != null)
					// Адрес Спрут-Нет Sprut - электрика
					fileName.Append("+A" + "BitcordSprut_" + EquipTask.Equip.Session.BitCordSprutNetSysInfo.imei);

				// Адрес GPRS-адаптера
				if (EquipTask.Equip.Session.PulsarGPRSSysInfo != null)
					fileName.Append("+A" + "PulsarGPRS_" + EquipTask.Equip.Session.PulsarGPRSSysInfo.AdapterId);

				// Адрес GPRS-адаптера
				if (EquipTask.Equip.Session.RobustelGPRSSysInfo != null)
					fileName.Append("+A" + "RobustelGPRS_" + EquipTask.Equip.Session.RobustelGPRSSysInfo.AdapterId);

				if (EquipTask.Equip.Session.EbyteGPRSSysInfo != null)
					// Адрес GPRS-адаптера
					fileName.Append("+A" + "EbyteGPRSSysInfo_" + EquipTask.Equip.Session.EbyteGPRSSysInfo.AdapterId);

				if (EquipTask.Equip.Session.LersLiteSysInfo != null)
					// Адрес GPRS-адаптера
					fileName.Append("+A" + "LersLiteSysInfo_" + EquipTask.Equip.Session.LersLiteSysInfo.serial);

				if (EquipTask.Equip.Session.LersPlusSysInfo != null)
					// Адрес GPRS-адаптера
					fileName.Append("+A" + "LersPlusSysInfo_" + EquipTask.Equip.Session.LersPlusSysInfo.serial);

				if (EquipTask.Equip.Session.Karat902SysInfo != null)
					// Адрес Адаптера Карат
					fileName.Append("+A" + "Karat902_" + EquipTask.Equip.Session.Karat902SysInfo.AdapterId);

				if (EquipTask.Equip.Session.Eldis1203GPRSSysInfo != null)
					// Адрес GPRS-адаптера
					fileName.Append("+A" + "Eldis1203GPRS_" + EquipTask.Equip.Session.Eldis1203GPRSSysInfo.IMEI);

				// Группа связи
				fileName.Append("+G" + EquipTask.Equip.Session.GroupConnection.Id);

				// Id Прибора
				fileName.Append("+E" + EquipTask.Equip.EquipDef.Id);

				// FilePostfixPart is only set for the listed device types and serves just as a
				// flag. The appended number is recomputed from ArchivePart, so the first part gets
				// +AP1.
				if (!FilePostfixPart.IsNullOrWhiteSpace())
					// Номер части архива
					fileName.Append("+AP" + (ArchivePart + 1));

				// Тип прибора
				fileName.Append("+T" + EquipTask.Equip.Driver.EquipTypeInfo.Code);

				// Номер таблицы
				//+TGS1_A1_MTP1
				fileName.Append("+" + EquipTask.TableInfo.Postfix);

				// Это формат ASD?
				string fileExtentionPart = (EquipTask.IsAsdvFormat) ? (VspGlobal.FileExtentions.Asd) : (VspGlobal.FileExtentions.Ast);

				// Путь сохранения файла Архива прибора
				string dataFileDir = VspGlobal.GetPath(VspPathInfo.Create(VspPathStoreEnum.SystemAndUserClasses, VspPathEnum.Data));

				// Генерация случайного числа для имени файла для избежания записи в уже существующий файл
				var rnd = new Random();
				int rndKey = 0;
				// Retries with a new key in 0..254 until no file with that name exists in the
				// target directory, so an existing archive is never truncated by FileMode.Create.
				while (true)
				{
					rndKey = rnd.Next(0, 255);
					string testFileName = fileName.ToString() + "+R" + rndKey + "." + fileExtentionPart;
					if (!File.Exists(VspUtils.CombinePath(dataFileDir, testFileName)))
						break;
				}
				fileName.Append("+R" + rndKey + "." + fileExtentionPart);

				// Формируем имя файла Архива прибора
				string dataFilePath = VspUtils.CombinePath(dataFileDir, fileName.ToString());

				// Сохраняем имя файла Архива
				FilePath = dataFilePath;

				if (!Directory.Exists(dataFileDir))
				{
					Directory.CreateDirectory(dataFileDir);
				}

				// Создаем файл архива для записи
				DataFile = new FileStream(dataFilePath, FileMode.Create);

				if (EquipTask.IsAsdvFormat)
				{
					// Это формат ASD, пишем заголовки

					byte[] tableArj = new byte[DataPosition + 12 + 6];
					// header HardwareVersion
					AsdvHeader asdvHeaderHardwareVersion = new AsdvHeader();
					asdvHeaderHardwareVersion.Address = DataPosition;
					asdvHeaderHardwareVersion.DriverType = 255;
					asdvHeaderHardwareVersion.DriverVersion = 255;
					asdvHeaderHardwareVersion.RequestNumber = 255;
					asdvHeaderHardwareVersion.InfoType = 255;
					asdvHeaderHardwareVersion.Reserv = 0x400;
					Array.Copy(asdvHeaderHardwareVersion.GetBytes(), 0, tableArj, HeaderPosition, 12);
					HeaderPosition += 12;


					// header Zond.Arj.Table.Range
					AsdvHeader asdvHeaderZond = new AsdvHeader();
					asdvHeaderZond.Address = DataPosition;
					asdvHeaderZond.DriverType = 0;
					asdvHeaderZond.DriverVersion = 0;
					asdvHeaderZond.RequestNumber = 0;
					asdvHeaderZond.InfoType = 1;
					Array.Copy(asdvHeaderZond.GetBytes(), 0, tableArj, HeaderPosition, 12);
					HeaderPosition += 12;

					// запись dateTimeRange
					Array.Copy(job.GetBytes(), 0, tableArj, DataPosition, 12);
					DataPosition += 12;

					// header Driver.Version
					AsdvHeader asdvHeaderDriverVersion = new AsdvHeader();
					asdvHeaderDriverVersion.Address = DataPosition;
					asdvHeaderDriverVersion.DriverType = 0;
					asdvHeaderDriverVersion.DriverVersion = 0;
					asdvHeaderDriverVersion.RequestNumber = 0;
					asdvHeaderDriverVersion.InfoType = 0;
					asdvHeaderDriverVersion.Reserv = 4;
					Array.Copy(asdvHeaderDriverVersion.GetBytes(), 0, tableArj, HeaderPosition, 12);
					HeaderPosition += 12;

					// запись Driver.Version
					AsdvMarkData asdvMarkData = new AsdvMarkData();

					// Asdv-Spd?
					if (EquipTask.Equip.Session.AssvSysInfo != null)
					{
						asdvMarkData.DriverType = (ushort)EquipTask.Equip.Session.AssvSysInfo.DriverType;
						asdvMarkData.DriverVersion = (ushort)EquipTask.Equip.Session.AssvSysInfo.DriverVersion;
					}
					// Не Asdv-Spd
					else
					{
						asdvMarkData.DriverType = (ushort)EquipTask.Equip.Driver.EquipTypeInfo.ReprealCode;
						asdvMarkData.DriverVersion = 0;
					}

					Array.Copy(asdvMarkData.GetBytes(), 0, tableArj, DataPosition, 6);
					DataPosition += 6;

					// footer Zond.Arj.Table.Range
					AsdvHeader asdvHeaderZondArjTable = new AsdvHeader();
					asdvHeaderZondArjTable.Address = DataPosition;
					asdvHeaderZondArjTable.DriverType = 0xFF;
					asdvHeaderZondArjTable.DriverVersion = 0;
					asdvHeaderZondArjTable.RequestNumber = 0;
					asdvHeaderZondArjTable.InfoType = 0;
					// HeaderPosition is deliberately not advanced here. This 0xFF-typed header
					// closes the header list, and the next real header overwrites it, so the list
					// always ends with exactly one terminator.
					Array.Copy(asdvHeaderZondArjTable.GetBytes(), 0, tableArj, HeaderPosition, 12);

					DataFile.Write(tableArj, 0, tableArj.Length);
				}
				else
				{
					// Это формат XML, пишем заголовки
					DataFileWriter = new StreamWriter(DataFile, Encoding.UTF8);

					// Заголовок
					DataFileWriter.WriteLine("[Header]");
					DataFileWriter.WriteLine($"ProductVersion={VspCommonHelper.GetVersionText(VspGlobal.ProductVersion, 2)}");
					DataFileWriter.WriteLine($"EquipId={EquipTask.Equip.EquipDef.Id}");
					DataFileWriter.WriteLine($"EquipTypeCode={(int)EquipTask.Equip.EquipDef.EquipTypeCode}");
					DataFileWriter.WriteLine($"SerialNumber={EquipTask.Equip.EquipDef.SerialNumber}");
					DataFileWriter.WriteLine("TableParamId=" + tableParamDef.Id);
					DataFileWriter.WriteLine($"Range={range.ToXml().ToString(System.Xml.Linq.SaveOptions.DisableFormatting)}");
					DataFileWriter.WriteLine();

					// Settings read during this poll take precedence over the stored equipment
					// settings. The section is left out entirely when both are empty.
					if (EquipTask.EquipSettingProcessInfo?.Responses.Count > 0)
					{
						// Параметры прибора
						DataFileWriter.WriteLine("[EquipSettings]");

						foreach (RequestDef response in EquipTask.EquipSettingProcessInfo.Responses)
							DataFileWriter.WriteLine(response.ToXml().ToString(System.Xml.Linq.SaveOptions.DisableFormatting));

						DataFileWriter.WriteLine();
					}
					else if (EquipTask.Equip.EquipDef.Settings.Count > 0)
					{
						DataFileWriter.WriteLine("[EquipSettings]");

						foreach (var pair in EquipTask.Equip.EquipDef.Settings)
						{
							System.Xml.Linq.XElement element = new System.Xml.Linq.XElement("Setting");
							element.Add(new System.Xml.Linq.XAttribute("Name", pair.Key));
							element.Add(new System.Xml.Linq.XAttribute("Value", pair.Value));
							DataFileWriter.WriteLine(element.ToString(System.Xml.Linq.SaveOptions.DisableFormatting));
						}

						DataFileWriter.WriteLine();
					}

					// The header and settings are flushed before any table rows arrive, so they
					// are on disk even if the poll fails later.
					DataFileWriter.Flush();
				}

				return true;
			}
			catch
			{
				// Any exception while naming, creating or writing the initial content completes
				// the part with OpenFileError. Because the file is closed but not deleted, a
				// partly written file can remain at FilePath.
				Complete(ErrorEnum.OpenFileError);
				CloseFile(false);

				Program.Log.Write(VspLogMessageType.Debug, "Неудача при создании файла");

				return false;
			}
		}

		// Сохранение архива в режиме работы Galleza.Zond.Asv
		internal int SaveDataAsdv(RequestDef response, byte[] data)
		{
			// Это опрос настроек
			if (EquipTask.Stage == DsEquipTaskPollArchiveStageEnum.ReadSettings)
			{
				// During the settings stage nothing is written to the file. Data is only attached
				// to the bag with the same ParamId, and a later answer replaces an earlier one.
				foreach (EquipSettingBag bag in EquipSettingBags)
					if (bag.ParamInfo.ParamId == response.ParamId)
						bag.ResponseData = data;

				return 0;
			}

			// Это не опрос данных архива
			if (EquipTask.Stage != DsEquipTaskPollArchiveStageEnum.ReadArchive)
			{
				Program.Log.Write(VspLogMessageType.Debug, "Разбор ответа: Действие, не соответствующее состоянию");
				return 1;
			}

			// Файл не создан
			if (DataFile == null)
			{
				Program.Log.Write(VspLogMessageType.Debug, "Разбор ответа: Приборная структура не содержит файла");
				return 1;
			}

			// Данные в bufData записанные, в порядке(как в спецификации) отвечают таким частям прибора:
			//------0.Дата/Время включения прибора
			//------1.Причина перезапуска/0*2F(2byte)0/время*2F(6byte)0/время*2F(6byte)
			//------2.GPRS*GUID**IMEI(полный на 15 байт, как в версии 2.21): **IP
			//------3.GPRS*GUID**IMEI(полный на 15 байт, как в версии 2.21) : **IP

			// типовой ответ по запросу o.ParamName, value
			// 0: "$DataVremja", "2019-01-19$12:09:49",
			// 1: "$Reserv", "186961",
			// 2: "$01onManual/06.06.2019 13:44:50/19.06.2019 20:51:14",
			// 3: "3A4E6B72E8024F5A8265692433423838340538BD9B0A:203.0.113.73:46162",
			// 4: "$3A4E6B72E8024F5A8265236433423838340538BD9B0A"
			//------4.Параметры прибора:*E0005*E0009*E000C*E000D*E000E*E0010*E0011*E0012*E00C0
			//------5.Системная моментная схема:*Z0001
			//------6.Список 1 и 2 - го каналов для всех режимов измерения: *K0001(не асну - ???)
			//------7.Текущие измерения: Режим, единицы измерения, каждого МТПТ

			// Байт:
			// 0 - 3.номер 2 и т.д.полученного пакета (номер счетчика)
			// 4 - 5.код команды*98(код параметра)
			// 6 - 7.Длина данных(количество байт данных после)
			// 8.[0x00000012]наличие блока информации о последующих данных (отложенных данных) : < 1 Список нелинейностей счетчиков *7B00(цифры на ЖКИ)
			// 9.[0x00000035]Отложенные данные: 4байта, 4байта, 8байт

			if (EquipTask.Equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.SKAT_RV_A_837
				|| EquipTask.Equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.SKAT_RV_A_851
				|| EquipTask.Equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.STREAM_RV_M)
			{
				// Если это ACCORD убираем лишние байты 55 aa из полезных данных
				if (ResponseOrder == 2)
				{
					// Ищем в ответе заголовок 55AA
					if (data.Length >= 2 && data[0] == 0x55 && data[1] == 0xAA)
					{
						// Убираем заголовок 55AA
						byte[] accordData = new byte[data.Length - 2];
						Array.Copy(data, 2, accordData, 0, data.Length - 2);
						data = accordData;
					}
					else
					{
						// When the prefix is missing, the counter skips one step so the following
						// numbering continues as if this response had been expected.
						++ResponseOrder; // Как будто про это и не спрашивали
					}
				}
			}

			// Если счетчик ответов равен количеству параметров, которые включены в базовую считку,
			// значит дождались результата считки последнего параметра, предшествующего считке архива.
			if (ResponseOrder == EquipSettingAdapterCount)
			{
				// Проверяем корректность ответа и на его основе сохраняем параметр адаптера прибора
				foreach (EquipSettingBag bag in EquipSettingBags)
					if (bag.ResponseData != null
						&& bag.ParamInfo.Purpose.HasFlag(EquipSettingParamPurposeEnum.Process)
						&& (!bag.ParamInfo.Purpose.HasFlag(EquipSettingParamPurposeEnum.Modem)
							|| bag.ParamInfo.AlwaysReadFromEquip)
						)
					{
						if (SaveDataAsdvInternal(bag.ResponseData, bag.ReadOrder, bag) != 0)
						{
							Program.Log.Write(VspLogMessageType.Debug, "Ошибка Записи. Ошибка при записи дополнительных приборных настроек");
							return 2;
						}
					}
			}

			// Ищем в списке ожидаемых ответов приборных настроек адаптера
			EquipSettingBag bagM = null;
			// Responses numbered below the adapter count are adapter settings. Their data is kept
			// in the matching bag only the first time, so a repeated ReadOrder does not replace an
			// earlier answer.
			if (ResponseOrder < EquipSettingAdapterCount)
			{
				bagM = EquipSettingBags.FirstOrDefault(c => c.ReadOrder == ResponseOrder);
				// Сохраняем полученные данные модема
				if (bagM != null && bagM.ResponseData == null)
					bagM.ResponseData = data;
			}

			if (SaveDataAsdvInternal(data, ResponseOrder, bagM) != 0)
			{
				Program.Log.Write(VspLogMessageType.Debug, "Ошибка Записи. Ошибка при записи");
				return 2;
			}

			// The counter advances only after a successful save. A failed write returns early, so
			// the same order number is used on a retry.
			ResponseOrder++;

			return 0;
		}

		// Сохранение архива в режиме работы Galleza.Zond.Asv
		private int SaveDataAsdvInternal(byte[] data, int responseOrder, EquipSettingBag equipSettingBag)
		{
			// Подготавливаем пакет для записи
			byte[] packageData = new byte[data.Length + 10];
			// Package layout: 4 zero bytes, then the data length as 4 little-endian bytes, then
			// the data, then 2 checksum bytes computed over the data only. For example, 300 bytes
			// of data give a 310-byte package with bytes 4..7 = 2C 01 00 00.
			packageData[0] = 0x00;
			packageData[1] = 0x00;
			packageData[2] = 0x00;
			packageData[3] = 0x00;
			packageData[4] = (byte)data.Length;
			packageData[5] = (byte)(data.Length >> 8);
			packageData[6] = (byte)(data.Length >> 16);
			packageData[7] = (byte)(data.Length >> 24);
			Array.Copy(data, 0, packageData, 8, data.Length);

			byte[] crc = Protocols.SpData.GetSum(ref packageData, 8, data.Length);
			packageData[packageData.Length - 2] = crc[0];
			packageData[packageData.Length - 1] = crc[1];

			// Пишем пакет в файл
			try
			{
				// Packages are always appended at the end. Headers are written by seeking back
				// into the fixed area, so the stream position has to be set before every write.
				DataFile.Seek(0, SeekOrigin.End);
				DataFile.Write(packageData, 0, packageData.Length);
			}
			catch
			{
				Complete(ErrorEnum.WriteFileError);
				CloseFile(false);
				Program.Log.Write(VspLogMessageType.Debug, "Разбор ответа: Неудача записи в файл");
				return 1;
			}

			//  Создаем заголовок записываемого пакета
			AsdvHeader header = null;
			if (equipSettingBag != null)
			{
				header = new AsdvHeader();
				header.Address = DataPosition;
				header.InfoType = 0; // Признак дополнительных настроек адаптера.
				// Reading the header: the number of the parameter that was read, with only one
				// setting per package. The cast keeps only the low byte of ReadOrder.
				header.RequestNumber = (byte)equipSettingBag.ReadOrder; // Номер считанного параметра. В одном пакете только одна настройка
				header.Reserv = (ushort)data.Length; // Длина данных для этого параметра
			}
			else
			{
				//==Записываем информацию в заголовок=========
				// Последняя часть архива
				if (responseOrder == EquipSettingAdapterCount)
				{
					header = new AsdvHeader();
					header.RequestNumber = 0xFF;
					header.Address = DataPosition;
					if (EquipTask.TableInfo.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
						header.InfoType = 1;
					else
						header.InfoType = 2;
					header.Reserv = 0xFFFF;
				}

				// Количество полученных пакетов (не считая заголовков)
				ResponseCountReceived++;
			}
			//==Заканчиваем формировать заголовок ASD файла===============================================

			// Записываем заголовок
			if (header != null)
			{
				if (EquipTask.Equip.Driver.EquipTypeInfo.ReprealCode == ReprealCodeEnum.STM_32_A || EquipTask.Equip.Driver.EquipTypeInfo.ReprealCode == ReprealCodeEnum.ACCORD_RV_01)
					header.Reserv = (ushort)((ArchivePart << 8) + (header.Reserv & 0xFF));
				// Only codes 0..249 go into the one-byte DriverType as they are. Anything else is
				// written as 250 with version 0xFF, so 250 never collides with a real code.
				if (0 <= (int)EquipTask.Equip.Driver.EquipTypeInfo.ReprealCode && (int)EquipTask.Equip.Driver.EquipTypeInfo.ReprealCode < 250)
				{
					header.DriverType = (byte)EquipTask.Equip.Driver.EquipTypeInfo.ReprealCode;
					header.DriverVersion = (byte)EquipTask.Equip.DrvVer;
				} // Для приборов без версии драйвера
				else
				{
					header.DriverType = 250;
					header.DriverVersion = 0xFF;
				}

				// Пишем заголовок в файл
				try
				{
					DataFile.Seek(HeaderPosition, SeekOrigin.Begin);
					DataFile.Write(header.GetBytes(), 0, 12);
				}
				catch
				{
					return 1;
				}
				HeaderPosition += 12;
			}

			// Data grows by the whole package, including its 8-byte prefix and 2-byte checksum.
			// For example, 100 data bytes move DataPosition forward by 110.
			DataPosition += packageData.Length;
			// This terminator header points just past the last package. It is written at
			// HeaderPosition without advancing, so the next call overwrites it and the file stays
			// readable after every packet.
			header = new AsdvHeader();
			header.Address = DataPosition;
			header.DriverType = 0xFF;
			header.DriverVersion = 0;
			header.RequestNumber = 0;
			header.InfoType = 0;

			// Пишем заголовок в файл
			try
			{
				DataFile.Seek(HeaderPosition, SeekOrigin.Begin);
				DataFile.Write(header.GetBytes(), 0, 12);
			}
			catch
			{
				return 1;
			}

			return 0;
		}

		// Сохранение архива в режиме работы Zond.Asv
		internal bool SaveDataAsdt(TsResponseContent response)
		{
			// Anything other than exactly one table response is rejected without touching the
			// file.
			if (response.Responses.Count != 1)
				return false;

			try
			{
				// The first single-response message supplies the table header. The section markers
				// are written once, and every later call only appends rows.
				if (TableHeader.IsNullOrWhiteSpace())
				{
					TableHeader = response.Responses[0].Value;
					DataFileWriter.WriteLine($"[TableHeader]");
					DataFileWriter.WriteLine($"Header={TableHeader}");
					DataFileWriter.WriteLine();

					DataFileWriter.WriteLine($"[TableRows]");
				}

				RequestDef tableResponse = response.Responses[0];

				// Если ошибок нет, записываем все подряд
				if (response.Error == ErrorEnum.Ok || response.Error == ErrorEnum.LinkCanceled_SystemNotWork)
					foreach (Row row in tableResponse.Rows)
						DataFileWriter.WriteLine(row.Value);

				DataFileWriter.Flush();

				return response.Error == ErrorEnum.Ok;
			}
			catch
			{
				Program.Log.Write(VspLogMessageType.Debug, "Неудача при наполнении файла");
				return false;
			}
		}
	}

	// Время прибора
	internal class DsEquipTime
	{
		// Время прибора
		internal DateTime EquipTime { get; private set; }
		// Смещение времени прибора относительно UTC
		internal TimeSpan EquipUtcTimeOffset { get; private set; }
		// Время запроса
		internal DateTimeOffset RequestTime { get; private set; }
		// Время ответа
		internal DateTimeOffset ResponseTime { get; private set; }

		internal DsEquipTime(DateTime equipTime, TimeSpan equipUtcTimeOffset, DateTimeOffset requestTime, DateTimeOffset responseTime)
		{
			this.EquipTime = equipTime;
			this.EquipUtcTimeOffset = equipUtcTimeOffset;
			this.RequestTime = requestTime;
			this.ResponseTime = responseTime;
		}
	}
}
