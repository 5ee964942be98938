/*
 * Base state for a task run against equipment: flags that steer processing, the value read or to
 * be written, the request type, and the archive row being handled. Derived classes supply
 * TableContractTime. The four ContractStart properties convert the current and next row timestamps
 * through it.
 */
using System;

namespace ObvaTo.Data.Transport
{
	public abstract class EquipTaskBase
	{
		public bool IsInitialization { get; set; }
		/// <summary>Только разбираем данные, без записи в бд. Нужно, например,
		/// когда валидируем открепляем устройство.</summary>
		public bool IsParseOnly { get; set; }
		/// <summary>Указывает, что для задачи сервер должен сформировать ответ насколько возможно полный.</summary>
		public bool IsResponseRequired { get; set; }
		public bool IsNotForMerge { get; set; }
		public bool IsNotCheckRowKey { get; set; }
		public int Stage { get; set; }
		public string ValueWrite;
		public string Value { get; set; }
		public MeasureUnitInfo MeasureUnit { get; set; }
		public RequestTypeEnum RequestType;
		public abstract TableContractTimeInfo TableContractTime { get; }
		public string Header;
		public int swGrType;
		public ArchiveTimeSpan Span { get; set; }
		public TableKey RowKey { get; set; }
		public ArchiveTimeStamp TimeStampRow { get; set; }
		public ArchiveTimeStamp TimeStampNextRow { get; set; }
		/// <summary>
		/// A result needs both a table and a non-empty TimeStampRow; otherwise DateTime.MinValue
		/// signals that there is none. The three properties below follow the same rule, and the
		/// timestamp variants return ArchiveTimeStamp.Empty instead.
		/// </summary>
		public DateTime ContractStartTimeOfRow
		{
			get
			{
				if (TableContractTime != null && TimeStampRow != ArchiveTimeStamp.Empty)
					return TableContractTime.ArchiveToContractStartTime(TimeStampRow);
				return DateTime.MinValue;
			}
		}
		public ArchiveTimeStamp ContractStartTimeStampOfRow
		{
			get
			{
				if (TableContractTime != null && TimeStampRow != ArchiveTimeStamp.Empty)
					return TableContractTime.ArchiveToContractStart(TimeStampRow);
				return ArchiveTimeStamp.Empty;
			}
		}
		public DateTime ContractStartTimeOfNextRow
		{
			get
			{
				if (TableContractTime != null && TimeStampNextRow != ArchiveTimeStamp.Empty)
					return TableContractTime.ArchiveToContractStartTime(TimeStampNextRow);
				return DateTime.MinValue;
			}
		}
		public ArchiveTimeStamp ContractStartTimeStampOfNextRow
		{
			get
			{
				if (TableContractTime != null && TimeStampNextRow != ArchiveTimeStamp.Empty)
					return TableContractTime.ArchiveToContractStart(TimeStampNextRow);
				return ArchiveTimeStamp.Empty;
			}
		}

		/// <summary>
		/// IsInitialization and IsResponseRequired start true; every other flag starts false.
		/// </summary>
		public EquipTaskBase()
		{
			IsInitialization = true;
			IsResponseRequired = true;
		}
	}
}
