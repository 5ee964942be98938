/*
 * Finds the address of the record in a device's ring archive of fixed-size records whose timestamp
 * equals the task's requested time. The caller alternates FillNextRequest, which builds the next
 * read, with the reply handling in ResponceAnswerAlgorithm, and the two share the algorithm, stage
 * and offset fields as a state machine. Phase 0 reads the next-write pointer, then the dates of
 * the newest and oldest slots, to estimate how many records back the target lies. Phase 1 then
 * steps toward newer records and phase 2 toward older ones, until a date matches or is passed.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Drivers
{
	public abstract class ArchiveDateAddressFinder
	{
		private long? targetAddress;
		protected int recordSize { get; private set; }

		#region Archive Working Variables

		private long youngRecordAddress;
		private long oldRecordAddress;
		private DateTime youngRecordDate;
		private DateTime oldRecordDate;
		private DateTime tempDate;
		protected EquipTask equipTask;
		/// <summary>
		/// Search phase: 0 locates the archive ends and estimates an offset, 1 steps toward newer
		/// records (offset down), 2 steps toward older records (offset up).
		/// </summary>
		private int algorithm = 0;
		/// <summary>
		/// Step within the phase. In phase 0 it picks the read FillNextRequest builds; in phases 1
		/// and 2, stage 0 means the reply is weighed against the estimate held in tempDate.
		/// </summary>
		private int stage = 0;
		protected int calculatedRecordsCount = 0;
		/// <summary>
		/// Records back from the newest slot, where 0 is the newest record; StaffOffsetToSpan keeps
		/// it in 0..maxRecordsCount-1.
		/// </summary>
		protected int offset = 0;
		protected int tempOffset = 0;

		#endregion

		public ArchiveDateAddressFinder(EquipTask equipTask, int recordSize)
		{
			this.equipTask = equipTask;
			this.recordSize = recordSize;
		}

		public bool IsEmptyAddress()
		{
			return !targetAddress.HasValue;
		}

		public long GetAddress()
		{
			return targetAddress.GetValueOrDefault();
		}

		/// <summary>
		/// Clears only the result and the stop flag, while algorithm, stage and offset survive. The
		/// next search therefore resumes where the last one stopped, after most matches one record
		/// older, instead of re-reading the archive ends.
		/// </summary>
		public virtual void Refresh()
		{
			continueSearch = true;
			targetAddress = null;
		}

		public virtual bool HaveRequests()
		{
			return continueSearch && IsEmptyAddress();
		}

		#region Archive Working Methods

		/// <summary>
		/// Maps a count of records back from the newest slot (or from someAddress) to an address,
		/// wrapping past the archive start. Example: start 100, recordSize 10, maxRecordsCount 50
		/// and address 120 give index 2; offset 5 gives 2 + 50 - 5 = 47, so address 570.
		/// </summary>
		protected long GetDisplacedAddressByOffset(int offset, long? someAddress = null)
		{
			long nearestRecordIndex;
			if (!someAddress.HasValue)
			{
				nearestRecordIndex = (youngRecordAddress - archiveStartAddressInMemory) / recordSize;
			}
			else
			{
				nearestRecordIndex = (someAddress.GetValueOrDefault() - archiveStartAddressInMemory) / recordSize;
			}
			if (nearestRecordIndex >= offset)
			{
				nearestRecordIndex -= offset;
			}
			else
			{
				nearestRecordIndex = nearestRecordIndex + maxRecordsCount - offset;
			}

			return archiveStartAddressInMemory + nearestRecordIndex * recordSize;
		}

		/// <summary>
		/// Counts whole periods chosen by ParamNumber: hours for 1500, days for 1501, months for
		/// 1502, and 0 for any other number. Fractions are truncated, so 10:00 to 13:30 is 3 hours,
		/// and an earlier secondDate gives a negative count.
		/// </summary>
		protected virtual int GetRecordsCountBetween(DateTime firstDate, DateTime secondDate)
		{
			if (firstDate == secondDate) return 0;
			int result = 0;
			if (equipTask.ReqParam.ParamNumber == 1500)
			{
				result = (int)(secondDate - firstDate).TotalHours;
			}
			else if (equipTask.ReqParam.ParamNumber == 1501)
			{
				result = (int)(secondDate - firstDate).TotalDays;
			}
			else if (equipTask.ReqParam.ParamNumber == 1502)
			{
				result = DriverStandartBaseValues.GetMonthsCountBetween(firstDate, secondDate);
			}
			return result;
		}

		private int GetRecordsCountBetween(long firstAddress, long secondAddress)
		{
			return (int)((secondAddress - firstAddress) / (long)(recordSize));
		}

		#endregion
		#region For search

		private bool continueSearch = true;

		protected abstract int maxRecordsCount { get; }
		protected abstract long archiveStartAddressInMemory { get; }

		/// <summary>
		/// Stages 0 to 2 of phase 0 read fixed addresses. Every later read, phase 0 stage 3
		/// included, passes no address and leaves the choice of record to the override.
		/// </summary>
		public virtual bool FillNextRequest(List<byte> request)
		{
			if (algorithm == 0)
			{
				switch (stage)
				{
					case 0:
						return FillBufferRequestNextWriteRecord(request);
					case 1:
						return FillBufferRequestReadDate(request, youngRecordAddress);
					case 2:
						return FillBufferRequestReadDate(request, oldRecordAddress);
				}
			}
			return FillBufferRequestReadDate(request);
		}

		public abstract bool FillDateTimeFromBuffer(out DateTime dateToBeFilled, byte[] buffer);
		protected abstract bool FillBufferRequestReadDate(List<byte> request, long? someAddress = null);
		protected abstract bool FillBufferRequestNextWriteRecord(List<byte> request);
		protected abstract long ParseNextWriteRecordAddress(IEnumerable<byte> buffer);
		protected abstract bool IsEmptyBuffer(IEnumerable<byte> buffer);


		private void StaffOffsetToSpan()
		{
			if (offset >= maxRecordsCount)
			{
				offset = maxRecordsCount - 1;
			}
			else if (offset < 0)
			{
				offset = 0;
			}
		}

		public abstract void ResponseAnswer(ProcessResponseData data);
		protected virtual ObvaTo.Data.ErrorEnum ResponceAnswerAlgorithm(byte[] buffer)
		{
			var requestDate = equipTask.RowKey.GetTime();
			if (algorithm == 0)
			{
				switch (stage)
				{
					case 0:
						//находим адреса крайних записе в архиве
						oldRecordAddress = ParseNextWriteRecordAddress(buffer);
						// The newest record sits one slot before the next-write slot; a pointer at
						// the archive start wraps to the last slot.
						youngRecordAddress = GetDisplacedAddressByOffset(1, oldRecordAddress);
						stage++;
						break;
					case 1:
						if (IsEmptyBuffer(buffer))
						{
							//данных нет, скорее всего таск создан неверно
							continueSearch = false;
						}
						else
						{
							//берём время самой младшей записи
							if (!FillDateTimeFromBuffer(out youngRecordDate, buffer)) return Data.ErrorEnum.DATETIME_PARSE_ERROR;
							// An older request goes on to read the oldest slot. A request newer
							// than the newest record is not in the archive, so the search stops.
							if (requestDate < youngRecordDate)
							{
								//пойдём проверять самую старшую запись в архиве
								stage++;
							}
							else if (requestDate == youngRecordDate)
							{
								//задача на самую младшую запись в архиве
								targetAddress = GetDisplacedAddressByOffset(0);
								offset = 1;
								algorithm = 2;
								stage = 1;
							}
							else
							{
								//запрошенная запись младше первой в архиве - беда
								continueSearch = false;
								offset = 0;
								algorithm = 2;
								stage = 1;
							}
						}
						break;
					case 2:
						bool moveToRequestedDate = false;
						if (IsEmptyBuffer(buffer))
						{
							// An empty slot at the next-write pointer means the ring has not
							// wrapped. If that slot is the archive start, the offset comes from
							// dates alone; otherwise stage stays 2 and the next read checks the
							// archive start.
							if (oldRecordAddress == archiveStartAddressInMemory)
							{
								moveToRequestedDate = true;
							}
							else
							{
								//данных нет, может архив не пустой - берём начало архива
								oldRecordAddress = archiveStartAddressInMemory;
								calculatedRecordsCount = GetRecordsCountBetween(oldRecordAddress, youngRecordAddress) + 1;
							}
						}
						else
						{
							if (FillDateTimeFromBuffer(out oldRecordDate, buffer))
							{
								if (youngRecordDate < oldRecordDate)
								{
									//данные в архиве перезаписываются, беда
									return Data.ErrorEnum.FORMAT_NOT_SUPPORTED;
								}
								if (oldRecordDate < requestDate)
								{
									//переполнение не случилось, уточняем отступ для поиска записи
									int townRecords = GetRecordsCountBetween(oldRecordDate, youngRecordDate) + 1 - maxRecordsCount;
									// A positive townRecords counts periods between oldest and
									// newest beyond the slot count, meaning periods with no
									// record. Example: 100 hourly slots with oldest and newest 119
									// hours apart give 120 - 100 = 20, and a request 50 hours
									// before the newest gets offset 50 - 20 = 30.
									if (townRecords <= 0)
									{
										//нет разрывов в записях, можно проверить записи в начале архива
										moveToRequestedDate = true;
									}
									else
									{
										offset = GetRecordsCountBetween(requestDate, youngRecordDate) - townRecords;
										StaffOffsetToSpan();
										stage++;
									}
								}
								else if (requestDate == oldRecordDate)
								{
									//случайно запрошен самый старый параметр в архиве
									targetAddress = oldRecordAddress;
									offset = maxRecordsCount - 1;
									algorithm = 2;
									stage = 1;
								}
								else
								{
									continueSearch = false;
									offset = maxRecordsCount - 1;
									algorithm = 2;
									stage = 1;
								}
							}
							else
							{
								return Data.ErrorEnum.FORMAT_NOT_SUPPORTED;
							}
						}
						// With no gaps the offset is just the period count back from the newest
						// record. Offset 0 goes straight to phase 2, which checks the newest
						// record itself.
						if (moveToRequestedDate)
						{
							offset = GetRecordsCountBetween(requestDate, youngRecordDate);
							StaffOffsetToSpan();
							algorithm = offset == 0 ? 2 : 1;
							stage = 1;
						}
						break;
					case 3:
						// If the gap-corrected guess was readable, it is kept in tempOffset and
						// tempDate. The plain date-difference guess is read next at stage 0, and
						// the closer of the two is used. If unreadable, the gap-corrected offset
						// is walked directly.
						if (FillDateTimeFromBuffer(out tempDate, buffer))
						{
							tempOffset = offset;
							offset = GetRecordsCountBetween(requestDate, youngRecordDate);
							StaffOffsetToSpan();
							stage = 0;
						}
						else
						{
							stage = 1;
						}
						algorithm = offset == 0 ? 2 : 1;
						break;
				}
			}
			else if (algorithm == 1)
			{
				DateTime dateRead;
				if (stage == 0)
				{
					if (FillDateTimeFromBuffer(out dateRead, buffer))
					{
						if (Math.Abs(GetRecordsCountBetween(requestDate, tempDate)) < Math.Abs(GetRecordsCountBetween(requestDate, dateRead)))
						{
							dateRead = tempDate;
							offset = tempOffset;
						}
					}
					else
					{
						dateRead = tempDate;
						offset = tempOffset;
					}
					stage = 1;
				}
				else if (stage == 1)
				{
					if (!FillDateTimeFromBuffer(out dateRead, buffer))
					{
						offset--;
						if (offset < 0)
						{
							continueSearch = false;
							offset = 0;
							algorithm = 2;
						}
					}
				}
				else
				{
					return Data.ErrorEnum.FORMAT_NOT_SUPPORTED;
				}
				if (dateRead < requestDate)
				{
					offset--;
					if (offset < 0)
					{
						continueSearch = false;
						offset = 0;
						algorithm = 2;
					}
				}
				else if (dateRead == requestDate)
				{
					targetAddress = GetDisplacedAddressByOffset(offset);
					if (offset < maxRecordsCount - 1)
					{
						offset++;
					}
					algorithm = 2;
				}
				else
				{
					// The record is newer than the request, so any match lies older: step back one
					// slot and continue in phase 2.
					if (offset < maxRecordsCount - 1)
					{
						offset++;
					}
					algorithm = 2;
				}
			}
			else if (algorithm == 2)
			{
				DateTime dateRead;
				if (stage == 0)
				{
					if (FillDateTimeFromBuffer(out dateRead, buffer))
					{
						if (Math.Abs(GetRecordsCountBetween(requestDate, tempDate)) < Math.Abs(GetRecordsCountBetween(requestDate, dateRead)))
						{
							dateRead = tempDate;
							offset = tempOffset;
						}
					}
					else
					{
						dateRead = tempDate;
						offset = tempOffset;
					}
					stage = 1;
				}
				else if (stage == 1)
				{
					if (!FillDateTimeFromBuffer(out dateRead, buffer))
					{
						offset++;
						if (offset >= maxRecordsCount)
						{
							continueSearch = false;
							offset = maxRecordsCount - 1;
						}
						return Data.ErrorEnum.Ok;
					}
				}
				else
				{
					return Data.ErrorEnum.FORMAT_NOT_SUPPORTED;
				}
				// Phase 2 walks older while records are newer than the request. Reaching an older
				// record means the requested date falls between two records and is absent.
				if (requestDate < dateRead)
				{
					offset++;
					if (offset >= maxRecordsCount)
					{
						//100% закончились данные
						continueSearch = false;
						offset = maxRecordsCount - 1;
					}
				}
				else if (requestDate == dateRead)
				{
					targetAddress = GetDisplacedAddressByOffset(offset);
					if (offset < maxRecordsCount - 1)
					{
						offset++;
					}
				}
				else
				{
					continueSearch = false;
				}
			}
			return Data.ErrorEnum.Ok;
		}

		#endregion
	}
}
