/*
 * Turns system-message codes into display texts, status texts and summary status flags, and
 * supplies bit helpers for bytes, integers and byte arrays. A message code pairs a
 * SystemMessageTypeEnum with a numeric code. GetMessageText picks the text by type: it indexes
 * lookup tables (AssvHelper, SpdHelper), looks up equipment event groups, or reads an enum
 * description. GetCommonStatus folds a set of active message codes into CommonStatusEnum flags,
 * and GetMaxCommonStatus reduces those flags to the single most severe one. Sync builds the same
 * code-to-text catalog from those tables and enums, then adds, updates and deletes
 * DbSystemMessageCodeValue rows in the given UnitOfWork so the stored catalog matches it.
 */
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;
using static ObvaTo.Data.VspDataHelper;
using System.Collections;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public static class SystemMessageHelper
    {
        /// <summary>
        /// These are the poll-data-control codes that mean an expected kind of data was not
        /// received. GetCommonStatus raises NoData when any active PollDataControl message is in
        /// this set. The set is built once, at type initialisation, by mapping each listed enum
        /// value through SystemMessageCode.FromEnum, which makes Contains a hash lookup.
        /// </summary>
        public static readonly HashSet<SystemMessageCode> NoDataCodes = new List<PollDataControlMessageEnum>()
        {
            PollDataControlMessageEnum.NoDayArchive,
            PollDataControlMessageEnum.NoHourArchive,
            PollDataControlMessageEnum.NoMonthArchive,
            PollDataControlMessageEnum.NoYearArchive,
            PollDataControlMessageEnum.NoSetParams,
            PollDataControlMessageEnum.NoEquipEvents,
            PollDataControlMessageEnum.NoEquipCustomizing,
            PollDataControlMessageEnum.NoSetDataColdWater,
            PollDataControlMessageEnum.NoColdWater,
            PollDataControlMessageEnum.NoTimeSync,
        }.Select(it => SystemMessageCode.FromEnum(it)).ToHashSet();

        /// <summary>
        /// The code for disabled poll data control. GetCommonStatus raises NoControl when an active
        /// PollDataControl message has this code.
        /// </summary>
        public static readonly SystemMessageCode NoControlCode = SystemMessageCode.FromEnum(PollDataControlMessageEnum.PollDataControlDisable);

        /// <summary>
        /// In GetCommonStatus, an active Checking message with this code adds Warning, and one with
        /// CheckingExpiredCode adds Error.
        /// </summary>
        public static readonly SystemMessageCode CheckingDeadlineCode = SystemMessageCode.FromEnum(CheckingMessageEnum.Deadline);

        public static readonly SystemMessageCode CheckingExpiredCode = SystemMessageCode.FromEnum(CheckingMessageEnum.Expired);

        /// <summary>
        /// Maps a tri-state flag to a status: null gives Reset, false gives Remove and true gives
        /// Create. For example, GetMessageStatus(false) returns Remove.
        /// </summary>
        public static SystemMessageStatusEnum GetMessageStatus(bool? status)
        {
            if (status == null)
            {
                return SystemMessageStatusEnum.Reset;
            }
            if (status == false)
            {
                return SystemMessageStatusEnum.Remove;
            }
            return SystemMessageStatusEnum.Create;
        }

        /// <summary>
        /// Gives the XPO class metadata for object types that are backed by a persistent class.
        /// System, User's siblings not listed here and any other value fall through and return
        /// null.
        /// </summary>
        public static XPClassInfo GetClassInfo(this SystemMessageObjectTypeEnum objectType)
        {
            switch (objectType)
            {
                case SystemMessageObjectTypeEnum.SystemNode:
                    {
                        return VspDataHelper.XpoClasses.DbSystemNode;
                    }
                case SystemMessageObjectTypeEnum.GroupConnection:
                    {
                        return VspDataHelper.XpoClasses.DbGroupConnection;
                    }
                case SystemMessageObjectTypeEnum.Equip:
                    {
                        return VspDataHelper.XpoClasses.DbEquip;
                    }
                case SystemMessageObjectTypeEnum.MeasureScheme:
                    {
                        return VspDataHelper.XpoClasses.DbMeasureScheme;
                    }
                case SystemMessageObjectTypeEnum.User:
                    {
                        return VspDataHelper.XpoClasses.DbUser;
                    }
            }

            return null;
        }

        /// <summary>
        /// Finds the system node an object belongs to by walking up its ownership chain. A group
        /// connection gives its node, equipment goes through its group connection to that node, and
        /// a measure scheme gives its own node. System and User give null. An object that cannot be
        /// found in data also gives null. An unlisted object type throws NotImplementedException.
        /// </summary>
        public static int? GetSystemNodeId(this ISystemMessageObject messageObject, SystemMessageObjectData data)
        {
            switch (messageObject.ObjectType)
            {
                case SystemMessageObjectTypeEnum.System:
                    {
                        return null;
                    }
                case SystemMessageObjectTypeEnum.SystemNode:
                    {
                        return messageObject.ObjectId;
                    }
                case SystemMessageObjectTypeEnum.GroupConnection:
                    {
                        var obj = data.GetObject<DbGroupConnection>(messageObject);

                        return obj?.SystemNodeId.Id;
                    }
                case SystemMessageObjectTypeEnum.Equip:
                    {
                        var obj = data.GetObject<DbEquip>(messageObject);

                        // Equipment that has no group connection yields null here, the same case
                        // GetObjectTypeText shows with its own caption.
                        return obj?.GroupConnectionId?.SystemNodeId.Id;
                    }
                case SystemMessageObjectTypeEnum.MeasureScheme:
                    {
                        // The Try form returns null both when the scheme is missing from data and
                        // when it has no node.
                        if (data.TryGetObject<DbMeasureScheme>(messageObject, out var obj))
                        {
                            return obj.SystemNodeId?.Id;
                        }
                        return null;
                    }
                case SystemMessageObjectTypeEnum.User:
                    {
                        return null;
                    }
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns an empty string when the object cannot be found in data, so a deleted object
        /// shows no type text. Otherwise the text is the description of the object type.
        /// </summary>
        public static string GetObjectTypeText(this ISystemMessageObject messageObject, SystemMessageObjectData data)
        {
            var obj = data.GetObject(messageObject);

            if (obj == null)
            {
                return string.Empty;
            }

            // Equipment with no group connection gets a fixed caption in place of the enum
            // description.
            if (messageObject.ObjectType == SystemMessageObjectTypeEnum.Equip)
            {
                var equip = (DbEquip)obj;
                return equip.GroupConnectionId == null
                       ? "Датчик"
                       : messageObject.ObjectType.GetDescription();
            }
            else
            {
                return messageObject.ObjectType.GetDescription();
            }
        }

        /// <summary>
        /// Returns the display name for each object type, or the notExists text when the object
        /// cannot be found in data. System returns a fixed text without any lookup. An unlisted
        /// type throws.
        /// </summary>
        public static string GetObjectText(this ISystemMessageObject messageObject, SystemMessageObjectData data)
        {
            var notExists = "Объект удален";

            switch (messageObject.ObjectType)
            {
                case SystemMessageObjectTypeEnum.System:
                    {
                        return "Система";
                    }
                case SystemMessageObjectTypeEnum.SystemNode:
                    {
                        return data.GetObject<DbSystemNode>(messageObject)?.Name ?? notExists;
                    }
                case SystemMessageObjectTypeEnum.GroupConnection:
                    {
                        return data.GetObject<DbGroupConnection>(messageObject)?.Name ?? notExists;
                    }
                case SystemMessageObjectTypeEnum.Equip:
                    {
                        return data.GetObject<DbEquip>(messageObject)?.FullName ?? notExists;
                    }
                case SystemMessageObjectTypeEnum.MeasureScheme:
                    {
                        return data.GetObject<DbMeasureScheme>(messageObject)?.FullNameWithNode ?? notExists;
                    }
                case SystemMessageObjectTypeEnum.User:
                    {
                        return data.GetObject<DbUser>(messageObject)?.FullName ?? notExists;
                    }
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// This overload is for a code that is not taken from a stored message, so no error value
        /// is passed on.
        /// </summary>
        public static string GetMessageText(this ISystemMessageObject messageObject, SystemMessageObjectData data, ISystemMessageCode code)
        {
            return GetMessageText(messageObject, data, code, null);
        }

        /// <summary>
        /// A stored message serves as both the object and the code. Its stored Error number is cast
        /// to ErrorEnum.
        /// </summary>
        public static string GetMessageText(this DbSystemMessage dbSystemMessage, SystemMessageObjectData data)
        {
            return GetMessageText(dbSystemMessage, data, dbSystemMessage, (ErrorEnum?)dbSystemMessage.Error);
        }

        /// <summary>
        /// Dispatches on the code type. Table-backed types break to the generic parse-failure text
        /// at the end when the code falls outside their table. Enum-backed types cast the code to
        /// their enum and return its description.
        /// </summary>
        private static string GetMessageText(ISystemMessageObject messageObject, SystemMessageObjectData data, ISystemMessageCode code, ErrorEnum? error)
        {
            switch (code.Type)
            {
                case SystemMessageTypeEnum.None:
                    {
                        return "Ошибка. Не удалось разобрать сообщение";
                    }
                case SystemMessageTypeEnum.Assv:
                    {
                        // The code is a position in the table. For example, code 3 in a table of
                        // 10 entries returns the fourth entry, and code 10 falls through to the
                        // failure text.
                        if (code.Code < AssvHelper.SwValues1.Count)
                        {
                            return AssvHelper.SwValues1[code.Code];
                        }
                        break;
                    }
                case SystemMessageTypeEnum.Assv2:
                    {
                        if (code.Code < AssvHelper.SwValues2.Count)
                        {
                            return AssvHelper.SwValues2[code.Code];
                        }
                        break;
                    }
                case SystemMessageTypeEnum.Spd:
                    {
                        if (code.Code < SpdHelper.SwValues.Count)
                        {
                            return SpdHelper.SwValues[code.Code];
                        }
                        break;
                    }
                case SystemMessageTypeEnum.EquipEvent:
                    {
                        // All five conditions must hold for this text to be built. The event group
                        // must not be blank, the object must be equipment and must be found in
                        // data, its equipment type must be known, and that type must define the
                        // group. If any one fails, the failure text is returned.
                        if (!string.IsNullOrWhiteSpace(code.EventGroup)
                            && messageObject.ObjectType == SystemMessageObjectTypeEnum.Equip
                            && data.TryGetObject<DbEquip>(messageObject, out var equip)
                            && EquipTypeHelper.TryFindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code, out var equipTypeInfo)
                            && equipTypeInfo.EquipEventGroups.TryGetValue(code.EventGroup, out var equipEventGroup))
                        {
                            // The result has the form "group:number - name", with the number
                            // formatted in the group's NumberStyle. An event number that is not
                            // defined in the group gets a placeholder name instead.
                            return $"{code.EventGroup}:{BitNumberArray.NumToString(code.Code, equipEventGroup.NumberStyle)} - {(equipEventGroup.EquipEvents.TryGetValue(code.Code, out var equipEvent) ? equipEvent.Name : "<Нет описания>")}";
                        }
                        break;
                    }
                case SystemMessageTypeEnum.PollDataControl:
                    {
                        return ((PollDataControlMessageEnum)code.Code).GetDescription();
                    }
                case SystemMessageTypeEnum.AutoRequest:
                    {
                        // Code 0 stands for an unnumbered automatic call. Any other code is
                        // appended as a number, so code 5 yields the same text followed by "№5".
                        if (code.Code == 0)
                        {
                            return "Автоматический вызов";
                        }

                        return $"Автоматический вызов №{code.Code}";
                    }
                case SystemMessageTypeEnum.Error:
                    {
                        return ((ErrorMessageEnum)code.Code).GetDescription();
                    }
                case SystemMessageTypeEnum.PollData:
                    {
                        return ((PollDataMessageEnum)code.Code).GetDescription();
                    }
                case SystemMessageTypeEnum.SchemeEventMeaning:
                    {
                        // FromCode returns null when the code cannot be parsed into a scheme
                        // event, and that case gets the failure text.
                        var @event = SchemeEventMeaning.FromCode(code);

                        if (@event == null)
                        {
                            return "Ошибка. Не удалось разобрать сообщение";
                        }
                        return @event.ToString();
                    }
                case SystemMessageTypeEnum.Checking:
                    {
                        return ((CheckingMessageEnum)code.Code).GetDescription();
                    }
                case SystemMessageTypeEnum.EquipCustomizing:
                    {
                        return ((EquipCustomizingMessageEnum)code.Code).GetDescription();
                    }
            }
            // This line is reached by the break in the table-backed and equipment-event cases, and
            // by any type that the switch does not list.
            return "Ошибка. Не удалось разобрать сообщение";
        }

        /// <summary>
        /// The meaning of the status text depends on the message type. AutoRequest and PollData
        /// messages read their Error field, while all other types read their Status field.
        /// </summary>
        public static string GetStatusText(this DbSystemMessage item)
        {
            switch ((SystemMessageTypeEnum)item.Type)
            {
                case SystemMessageTypeEnum.AutoRequest:
                    {
                        // A missing error means the auto request has started and not yet finished.
                        // A positive error gives its number and description, and zero or a
                        // negative value means it is done.
                        if (item.Error == null)
                        {
                            return "Начат";
                        }
                        var e = (ErrorEnum)item.Error.Value;
                        if (e > 0)
                        {
                            return $"Ошибка {(int)e}: {e.GetDescription()}";
                        }
                        return "Выполнен";
                    }
                case SystemMessageTypeEnum.PollData:
                    {
                        // For PollData, a missing error cannot be interpreted. Zero means success,
                        // and any other value is shown as an error.
                        if (item.Error == null)
                        {
                            return "Ошибка. Не удалось разобрать статус";
                        }
                        if (item.Error == 0)
                        {
                            // Code 8 gets its own success literal, which differs from the literal
                            // used for other codes.
                            if (item.Code == 8)
                            {
                                return "Выполнена";
                            }
                            return "Выполнен";
                        }
                        // For example, Error 12 yields "Ошибка 12: " followed by the description
                        // of ErrorEnum value 12.
                        return $"Ошибка {item.Error}: {((ErrorEnum)item.Error.Value).GetDescription()}";
                    }
                default:
                    {
                        // Status 0 gives no text (null). Statuses 1 to 3 give their
                        // SystemMessageStatusEnum description, and any other status gives the
                        // parse-failure text.
                        switch (item.Status)
                        {
                            case 0:
                                {
                                    return null;
                                }
                            case 1:
                            case 2:
                            case 3:
                                {
                                    return ((SystemMessageStatusEnum)item.Status).GetDescription();
                                }
                        }
                        return "Ошибка. Не удалось разобрать статус";
                    }
            }
        }

        /// <summary>
        /// None returns null. Otherwise the description of each set flag is joined with ", ", so a
        /// source with two flags set yields "A, B".
        /// </summary>
        public static string GetSourceText(SystemMessageSourceTypeEnum source)
        {
            if (source == SystemMessageSourceTypeEnum.None)
            {
                return null;
            }
            return string.Join(", ", source.GetEnumUsedFlagValues().Select(it => it.GetDescription()));
        }

        /// <summary>
        /// Returns the indices of the set bits, from 0 to 7, lowest first. For example, 0b0000_0101
        /// gives [0, 2].
        /// </summary>
        public static List<short> GetEnableBits(this byte value)
        {
            var list = new List<short>();

            for (short i = 0; i < 8; i++)
            {
                if (HasBit(value, i))
                {
                    list.Add(i);
                }
            }

            return list;
        }

        /// <summary>
        /// Bit i lives in byte i/8 at position i%8, following the array form of HasBit. For
        /// example, {0x01, 0x80} gives [0, 15]. An empty array gives an empty list.
        /// </summary>
        public static List<short> GetEnableBits(this byte[] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException("value");
            }

            var list = new List<short>();

            for (short i = 0; i < array.Length * 8; i++)
            {
                if (HasBit(array, i))
                {
                    list.Add(i);
                }
            }

            return list;
        }

        /// <summary>
        /// Bits are numbered from the least significant. The range check makes an out-of-range
        /// number throw, where otherwise the shift would quietly yield a result.
        /// </summary>
        public static bool HasBit(this byte value, int number)
        {
            if (number < 0 || number >= 8)
            {
                throw new ArgumentOutOfRangeException(nameof(number));
            }

            return ((value >> number) & 1) == 1;
        }

        /// <summary>
        /// The same check as for a byte, with a width of 16 bits.
        /// </summary>
        public static bool HasBit(this ushort value, int number)
        {
            if (number < 0 || number >= 16)
            {
                throw new ArgumentOutOfRangeException(nameof(number));
            }

            return ((value >> number) & 1) == 1;
        }

        /// <summary>
        /// C# masks a uint shift count to its low 5 bits, so without this check a number of 32
        /// would act as 0.
        /// </summary>
        public static bool HasBit(this uint value, int number)
        {
            if (number < 0 || number >= 32)
            {
                throw new ArgumentOutOfRangeException(nameof(number));
            }

            return ((value >> number) & 1) == 1;
        }

        /// <summary>
        /// C# masks a ulong shift count to its low 6 bits, so the check to 64 keeps a number such
        /// as 64 from reading bit 0.
        /// </summary>
        public static bool HasBit(this ulong value, int number)
        {
            if (number < 0 || number >= 64)
            {
                throw new ArgumentOutOfRangeException(nameof(number));
            }

            return ((value >> number) & 1) == 1;
        }

        /// <summary>
        /// Returns the changed value, and the caller must use that return value. For example,
        /// SetBit(0x01, 3, true) gives 0x09, and SetBit(0x09, 0, false) gives 0x08.
        /// </summary>
        public static byte SetBit(this byte value, int number, bool enabled)
        {
            if (number < 0 || number >= 8)
            {
                throw new ArgumentOutOfRangeException(nameof(number));
            }

            if (enabled)
            {
                value = (byte)((value | (1 << number)));
            }
            else
            {
                value = (byte)((value & ~(1 << number)));
            }

            return value;
        }

        /// <summary>
        /// A bit number past the end of the array reads as false instead of throwing, so a short
        /// array behaves as if it were padded with zero bytes. For example, number 10 reads byte 1,
        /// bit 2.
        /// </summary>
        public static bool HasBit(this byte[] array, int number)
        {
            if (array == null)
            {
                throw new ArgumentNullException("value");
            }

            if (number < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(number));
            }
            if (number >= array.Length * 8)
            {
                return false;
            }
            var index = number / 8;
            var bit = number % 8;
            return (array[index] & (1 << bit)) == (1 << bit);
        }

        /// <summary>
        /// Always returns a new array and leaves the input unchanged. The new array grows when the
        /// bit number lies past the end, and any added bytes start as zero.
        /// </summary>
        public static byte[] SetBit(this byte[] array, int number, bool value)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (number < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(number));
            }

            var newLength = array.Length;

            if (number >= array.Length * 8)
            {
                // For example, a 1-byte array with number 10 gives Ceiling(11 / 8.0) = 2 bytes,
                // and bit 2 of byte 1 is then set.
                newLength = (int)Math.Ceiling((number + 1.0) / 8);
            }

            byte[] newArray = null;
            newArray = new byte[newLength];
            // The copy goes to the start of the new array, so existing bit positions keep their
            // meaning.
            array.CopyTo(newArray, 0);
            var index = number / 8;
            var bit = number % 8;

            if (value)
            {
                newArray[index] = (byte)((newArray[index] | (1 << bit)));
            }
            else
            {
                newArray[index] = (byte)((newArray[index] & ~(1 << bit)));
            }
            return newArray;
        }

        /// <summary>
        /// Returns true if any byte is non-zero. An empty array gives false.
        /// </summary>
        public static bool HasAnyBit(this byte[] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException("value");
            }
            foreach (var equipStatus in array)
            {
                if (equipStatus != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps an archive type to its "no archive" control message. Any other archive type throws
        /// a general Exception.
        /// </summary>
        public static PollDataControlMessageEnum GetPollDataControlMessage(ArchiveTypeEnum archiveType)
        {
            switch (archiveType)
            {
                case ArchiveTypeEnum.Hour:
                    {
                        return PollDataControlMessageEnum.NoHourArchive;
                    }
                case ArchiveTypeEnum.Day:
                    {
                        return PollDataControlMessageEnum.NoDayArchive;
                    }
                case ArchiveTypeEnum.Month:
                    {
                        return PollDataControlMessageEnum.NoMonthArchive;
                    }
                case ArchiveTypeEnum.Year:
                    {
                        return PollDataControlMessageEnum.NoYearArchive;
                    }
            }

            throw new Exception("Неизвестный тип архива");
        }

        /// <summary>
        /// Maps an archive type to the poll-data message for polling that archive. Any unlisted
        /// value throws.
        /// </summary>
        public static PollDataMessageEnum GetPollDataMessage(ArchiveTypeEnum archiveType)
        {
            switch (archiveType)
            {
                case ArchiveTypeEnum.Hour:
                    {
                        return PollDataMessageEnum.PollArchiveHour;
                    }
                case ArchiveTypeEnum.Day:
                    {
                        return PollDataMessageEnum.PollArchiveDay;
                    }
                case ArchiveTypeEnum.Month:
                    {
                        return PollDataMessageEnum.PollArchiveMonth;
                    }
                case ArchiveTypeEnum.Year:
                    {
                        return PollDataMessageEnum.PollArchiveYear;
                    }
            }

            throw new Exception("Неизвестный тип архива");
        }

        /// <summary>
        /// Expects a single PollDataTypeEnum value. A combination of several flags matches no case
        /// and throws.
        /// </summary>
        public static PollDataMessageEnum GetPollDataMessage(PollDataTypeEnum pollDataType)
        {
            switch (pollDataType)
            {
                case PollDataTypeEnum.ArchiveHour:
                    {
                        return PollDataMessageEnum.PollArchiveHour;
                    }
                case PollDataTypeEnum.ArchiveDay:
                    {
                        return PollDataMessageEnum.PollArchiveDay;
                    }
                case PollDataTypeEnum.ArchiveMonth:
                    {
                        return PollDataMessageEnum.PollArchiveMonth;
                    }
                case PollDataTypeEnum.SetParams:
                    {
                        return PollDataMessageEnum.PollSetParams;
                    }
                case PollDataTypeEnum.EquipCustomizing:
                    {
                        return PollDataMessageEnum.PollEquipCustomizing;
                    }
                case PollDataTypeEnum.EquipEvents:
                    {
                        return PollDataMessageEnum.PollEquipEvents;
                    }
                case PollDataTypeEnum.SetDataColdWater:
                    {
                        return PollDataMessageEnum.SetDataColdWater;
                    }
                case PollDataTypeEnum.ColdWater:
                    {
                        return PollDataMessageEnum.ColdWater;
                    }
                case PollDataTypeEnum.EquipDatabaseParams:
                    {
                        return PollDataMessageEnum.EquipDatabaseParams;
                    }
                case PollDataTypeEnum.TimeSync:
                    {
                        return PollDataMessageEnum.TimeSync;
                    }
            }

            throw new Exception("Неизвестный тип данных");
        }

        /// <summary>
        /// Starts from Ok, adds NotConfirm if it was requested, then adds flags for each message
        /// type found. For example, an Error-type message together with a Checking Deadline message
        /// gives Error | Warning, which GetMaxCommonStatus reduces to Error. An empty array gives
        /// Ok, plus NotConfirm when requested.
        /// </summary>
        public static CommonStatusEnum GetCommonStatus(SystemMessageStatusDef[] systemMessageStatuses, bool NotConfirm)
        {
            var commonStatus = CommonStatusEnum.Ok;

            if (NotConfirm)
            {
                commonStatus |= CommonStatusEnum.NotConfirm;
            }

            // Grouping by type handles each type once, however many messages of that type there
            // are.
            foreach (var systemMessageStatusesGroup in systemMessageStatuses.GroupBy(it => it.Code.Type))
            {
                switch (systemMessageStatusesGroup.Key)
                {
                    case SystemMessageTypeEnum.PollDataControl:
                        {
                            if (systemMessageStatusesGroup.Any(it => NoDataCodes.Contains(it.Code)))
                            {
                                commonStatus |= CommonStatusEnum.NoData;
                            }
                            if (systemMessageStatusesGroup.Any(it => it.Code == NoControlCode))
                            {
                                commonStatus |= CommonStatusEnum.NoControl;
                            }
                        }
                        break;
                    // Any active message of these types raises Warning, whatever its code. This is
                    // the same set of types that AllowUserReset accepts.
                    case SystemMessageTypeEnum.Assv:
                    case SystemMessageTypeEnum.EquipEvent:
                    case SystemMessageTypeEnum.Spd:
                    case SystemMessageTypeEnum.SchemeEventMeaning:
                    case SystemMessageTypeEnum.Assv2:
                    case SystemMessageTypeEnum.EquipCustomizing:
                        {
                            commonStatus |= CommonStatusEnum.Warning;
                        }
                        break;
                    case SystemMessageTypeEnum.Error:
                        {
                            commonStatus |= CommonStatusEnum.Error;
                        }
                        break;
                    // Checking codes other than Deadline and Expired add nothing. Types not listed
                    // in this switch, such as PollData or AutoRequest, also add nothing.
                    case SystemMessageTypeEnum.Checking:
                        {
                            if (systemMessageStatusesGroup.Any(it => it.Code == CheckingDeadlineCode))
                            {
                                commonStatus |= CommonStatusEnum.Warning;
                            }
                            if (systemMessageStatusesGroup.Any(it => it.Code == CheckingExpiredCode))
                            {
                                commonStatus |= CommonStatusEnum.Error;
                            }
                        }
                        break;
                }
            }

            return commonStatus;
        }

        /// <summary>
        /// Picks the most severe flag in the order Error, Warning, NoData, NoControl, and otherwise
        /// Ok. Unknown is tested by equality first, and NotConfirm plays no part. For example,
        /// NoData | NoControl gives NoData.
        /// </summary>
        public static CommonStatusEnum GetMaxCommonStatus(this CommonStatusEnum commonStatus)
        {
            if (commonStatus == CommonStatusEnum.Unknown)
            {
                return CommonStatusEnum.Unknown;
            }
            if (commonStatus.HasFlag(CommonStatusEnum.Error))
            {
                return CommonStatusEnum.Error;
            }
            if (commonStatus.HasFlag(CommonStatusEnum.Warning))
            {
                return CommonStatusEnum.Warning;
            }
            if (commonStatus.HasFlag(CommonStatusEnum.NoData))
            {
                return CommonStatusEnum.NoData;
            }
            if (commonStatus.HasFlag(CommonStatusEnum.NoControl))
            {
                return CommonStatusEnum.NoControl;
            }
            return CommonStatusEnum.Ok;
        }

        /// <summary>
        /// Unknown yields false before its flags are tested.
        /// </summary>
        public static bool GetNotConfirm(CommonStatusEnum commonStatus)
        {
            return commonStatus != CommonStatusEnum.Unknown
                   && commonStatus.HasFlag(CommonStatusEnum.NotConfirm);
        }

        /// <summary>
        /// Allows a user reset only for the message types that GetCommonStatus counts as Warning
        /// without checking their code.
        /// </summary>
        public static bool AllowUserReset(this SystemMessageTypeEnum type)
        {
            switch (type)
            {
                case SystemMessageTypeEnum.Assv:
                case SystemMessageTypeEnum.EquipEvent:
                case SystemMessageTypeEnum.Spd:
                case SystemMessageTypeEnum.SchemeEventMeaning:
                case SystemMessageTypeEnum.Assv2:
                case SystemMessageTypeEnum.EquipCustomizing:
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Builds an HTML fragment: a body element with a heading and a bordered table, a header
        /// row, then one row per item. Rows with Lowest or Highest priority get a background style,
        /// and all other priorities get none. Only the body element is serialized, and LINQ to XML
        /// escapes the cell text.
        /// </summary>
        public static string CreateEmailHtmlBody(IEnumerable<SystemMessageUserRow> dbSystemMessageUsers)
        {
            XElement body = new XElement("body");
            body.Add(new XElement("h1", "Новые уведомления"));
            XElement table = new XElement("table",
                            new XAttribute("border", 1),
                            new XAttribute("cellpadding", 5),
                            new XAttribute("cellspacing", 0));
            // The header columns must stay in the same order as the array that GetArrayFromRow
            // returns.
            table.Add(CreateHtmlRow("Получение", "Тип объекта", "Объект", "Сообщение", "Статус", "Возникновение"));

            foreach (var item in dbSystemMessageUsers)
            {
                string style = null;
                switch (item.Priority)
                {
                    case NotificationPriorityEnum.Lowest:
                        {
                            style = "Background: #f2faff";
                        }
                        break;
                    case NotificationPriorityEnum.Highest:
                        {
                            style = "Background: #ffd4d4";
                        }
                        break;
                }
                var tr = CreateHtmlRow(GetArrayFromRow(item.SystemMessage));
                if (style != null)
                {
                    tr.Add(new XAttribute("Style", style));
                }
                table.Add(tr);
            }

            body.Add(table);

            return body.ToString();
        }

        /// <summary>
        /// Each string becomes one td cell. A null item adds no content, so its cell is empty.
        /// </summary>
        public static XElement CreateHtmlRow(params string[] items)
        {
            XElement tr = new XElement("tr");
            foreach (var item in items)
            {
                tr.Add(new XElement("td", item));
            }
            return tr;
        }

        public static string[] GetArrayFromRow(SystemMessageRow row)
        {
            // Both times use a day.month.year, 24-hour pattern. A missing TimeEvent gives null,
            // which becomes an empty cell.
            return new[] { row.TimeRecive.ToString("dd.MM.yyyy HH:mm:ss"), row.ObjectTypeText,
                        row.ObjectText, row.Message, row.Status, row.TimeEvent?.ToString("dd.MM.yyyy HH:mm:ss") };
        }

        /// <summary>
        /// Reads every stored catalog row, builds the full set of wanted code texts, upserts those
        /// texts and deletes stale rows. The changes stay pending in the unit of work, because
        /// nothing here commits them.
        /// </summary>
        public static void Sync(UnitOfWork session)
        {
            var commonProperties = CommonProperties.FromDb(session);
            // ToDictionary throws on a duplicate key, so the stored rows must be unique by type,
            // equipment type code, event group and code.
            var dictDb = session.Query<DbSystemMessageCodeValue>().ToDictionary(it => Key.FromDb(it));
            var dictNew = new Dictionary<Key, string>();

            // Each code is its position in the table, which matches how GetMessageText indexes
            // these tables.
            short i = 0;
            foreach (var value in AssvHelper.SwValues1)
            {
                dictNew[new Key() { Type = SystemMessageTypeEnum.Assv, Code = i++ }] = value;
            }
            i = 0;
            foreach (var value in AssvHelper.SwValues2)
            {
                dictNew[new Key() { Type = SystemMessageTypeEnum.Assv2, Code = i++ }] = value;
            }
            i = 0;
            foreach (var value in SpdHelper.SwValues)
            {
                dictNew[new Key() { Type = SystemMessageTypeEnum.Spd, Code = i++ }] = value;
            }
            // Only equipment types with a non-zero state are included, and Debug types only when
            // AllowDebugEquips is set. Event keys carry the equipment type code and the group name
            // so that equal event numbers in different groups or types stay separate.
            foreach (var equipTypeInfo in EquipTypeHelper.EquipTypeMakers.Values.Select(c => c.EquipTypeInfo))
            {
                if (equipTypeInfo.State != 0)
                {
                    if (equipTypeInfo.State != UsageStateEnum.Debug || commonProperties.AllowDebugEquips)
                    {
                        foreach (var equipEventGroup in equipTypeInfo.EquipEventGroups.Values)
                        {
                            foreach (var equipEvent in equipEventGroup.EquipEvents.Values)
                            {
                                dictNew[new Key() { Type = SystemMessageTypeEnum.EquipEvent, EquipTypeCode = equipTypeInfo.Code, EventGroup = equipEventGroup.Name, Code = (short)equipEvent.Number }] = equipEvent.Name;
                            }
                        }
                    }
                }
            }
            // Each enum value is cast to short as its code. A later entry with an equal key
            // overwrites an earlier one in dictNew.
            foreach (PollDataControlMessageEnum value in Enum.GetValues(typeof(PollDataControlMessageEnum)))
            {
                dictNew[new Key() { Type = SystemMessageTypeEnum.PollDataControl, Code = (short)value }] = value.GetDescription();
            }
            foreach (ErrorMessageEnum value in Enum.GetValues(typeof(ErrorMessageEnum)))
            {
                dictNew[new Key() { Type = SystemMessageTypeEnum.Error, Code = (short)value }] = value.GetDescription();
            }
            foreach (PollDataMessageEnum value in Enum.GetValues(typeof(PollDataMessageEnum)))
            {
                dictNew[new Key() { Type = SystemMessageTypeEnum.PollData, Code = (short)value }] = value.GetDescription();
            }
            foreach (var value in CommonEventHelper.Events.Values)
            {
                dictNew[new Key() { Type = SystemMessageTypeEnum.SchemeEventMeaning, Code = (short)value.Type }] = value.ToString();
            }
            foreach (CheckingMessageEnum value in Enum.GetValues(typeof(CheckingMessageEnum)))
            {
                dictNew[new Key() { Type = SystemMessageTypeEnum.Checking, Code = (short)value }] = value.GetDescription();
            }
            foreach (EquipCustomizingMessageEnum value in Enum.GetValues(typeof(EquipCustomizingMessageEnum)))
            {
                dictNew[new Key() { Type = SystemMessageTypeEnum.EquipCustomizing, Code = (short)value }] = value.GetDescription();
            }

            // Existing rows get their text overwritten. Missing rows are created in the session
            // and have their key fields written first.
            foreach (var item in dictNew)
            {
                if (!dictDb.TryGetValue(item.Key, out var dbItem))
                {
                    dbItem = new DbSystemMessageCodeValue(session);
                    item.Key.ToDb(dbItem);
                }
                dbItem.Value = item.Value;
            }

            // Deleting rows does not change dictDb itself, so iterating over it here stays valid.
            foreach (var item in dictDb)
            {
                if (!dictNew.ContainsKey(item.Key))
                {
                    item.Value.Delete();
                }
            }
        }

        /// <summary>
        /// Turns each set poll-data flag into a source flag, and analyse selects the Analyse
        /// variant. SetParams, EquipEvents and EquipCustomizing all collapse to Current, and other
        /// flags add nothing. For example, ArchiveDay | SetParams with analyse false gives
        /// ArchiveDay | Current.
        /// </summary>
        public static SystemMessageSourceTypeEnum GetMessageSource(PollDataTypeEnum pollData, bool analyse)
        {
            SystemMessageSourceTypeEnum sources = SystemMessageSourceTypeEnum.None;
            foreach (var item in pollData.GetEnumUsedFlagValues())
            {
                switch (item)
                {
                    case PollDataTypeEnum.ArchiveHour:
                        {
                            sources |= analyse ? SystemMessageSourceTypeEnum.AnalyseArchiveHour : SystemMessageSourceTypeEnum.ArchiveHour;
                        }
                        break;
                    case PollDataTypeEnum.ArchiveDay:
                        {
                            sources |= analyse ? SystemMessageSourceTypeEnum.AnalyseArchiveDay : SystemMessageSourceTypeEnum.ArchiveDay;
                        }
                        break;
                    case PollDataTypeEnum.ArchiveMonth:
                        {
                            sources |= analyse ? SystemMessageSourceTypeEnum.AnalyseArchiveMonth : SystemMessageSourceTypeEnum.ArchiveMonth;
                        }
                        break;
                    case PollDataTypeEnum.SetParams:
                    case PollDataTypeEnum.EquipEvents:
                    case PollDataTypeEnum.EquipCustomizing:
                        {
                            sources |= analyse ? SystemMessageSourceTypeEnum.AnalyseCurrent : SystemMessageSourceTypeEnum.Current;
                        }
                        break;
                }
            }
            return sources;
        }

        /// <summary>
        /// Performs the reverse mapping. With onlyAnalyse set, plain sources are skipped and only
        /// Analyse sources count. Current maps back to SetParams alone, so EquipEvents does not
        /// survive a round trip. For example, AnalyseArchiveHour | ArchiveDay with onlyAnalyse true
        /// gives ArchiveHour.
        /// </summary>
        public static PollDataTypeEnum GetPollDataType(SystemMessageSourceTypeEnum messageSource, bool onlyAnalyse)
        {
            PollDataTypeEnum pollData = PollDataTypeEnum.None;
            foreach (var item in messageSource.GetEnumUsedFlagValues())
            {
                switch (item)
                {
                    case SystemMessageSourceTypeEnum.ArchiveHour:
                    case SystemMessageSourceTypeEnum.AnalyseArchiveHour:
                        {
                            if (onlyAnalyse && item == SystemMessageSourceTypeEnum.ArchiveHour)
                            {
                                // This break leaves the switch early and skips the OR for the
                                // plain source.
                                break;
                            }
                            pollData |= PollDataTypeEnum.ArchiveHour;
                        }
                        break;
                    case SystemMessageSourceTypeEnum.ArchiveDay:
                    case SystemMessageSourceTypeEnum.AnalyseArchiveDay:
                        {
                            if (onlyAnalyse && item == SystemMessageSourceTypeEnum.ArchiveDay)
                            {
                                break;
                            }
                            pollData |= PollDataTypeEnum.ArchiveDay;
                        }
                        break;
                    case SystemMessageSourceTypeEnum.ArchiveMonth:
                    case SystemMessageSourceTypeEnum.AnalyseArchiveMonth:
                        {
                            if (onlyAnalyse && item == SystemMessageSourceTypeEnum.ArchiveMonth)
                            {
                                break;
                            }
                            pollData |= PollDataTypeEnum.ArchiveMonth;
                        }
                        break;
                    case SystemMessageSourceTypeEnum.Current:
                    case SystemMessageSourceTypeEnum.AnalyseCurrent:
                        {
                            if (onlyAnalyse && item == SystemMessageSourceTypeEnum.Current)
                            {
                                break;
                            }
                            pollData |= PollDataTypeEnum.SetParams;
                        }
                        break;
                }
            }
            return pollData;
        }

        /// <summary>
        /// Identifies one catalog row. EquipTypeCode and EventGroup are set only for EquipEvent
        /// entries. Equals is not overridden, so the struct's default field-by-field equality
        /// applies, which keeps dictionary lookups consistent with GetHashCode.
        /// </summary>
        private struct Key
        {
            public SystemMessageTypeEnum Type;

            public EquipTypeCodeEnum? EquipTypeCode;

            public string EventGroup;

            public short Code;

            /// <summary>
            /// XORs the hashes of the fields and skips null fields, so keys without an equipment
            /// type or group hash on type and code alone.
            /// </summary>
            public override int GetHashCode()
            {
                var hash = Type.GetHashCode();
                if (EquipTypeCode != null)
                {
                    hash ^= EquipTypeCode.GetHashCode();
                }
                if (EventGroup != null)
                {
                    hash ^= EventGroup.GetHashCode();
                }
                hash ^= Code.GetHashCode();
                return hash;
            }

            /// <summary>
            /// Casts the stored numeric type and equipment type code back to their enums to build
            /// the lookup key.
            /// </summary>
            public static Key FromDb(DbSystemMessageCodeValue db)
            {
                return new Key()
                {
                    Type = (SystemMessageTypeEnum)db.Type,
                    EquipTypeCode = (EquipTypeCodeEnum?)db.EquipTypeCode,
                    EventGroup = db.EventGroup,
                    Code = db.Code,
                };
            }

            /// <summary>
            /// Writes the key fields into a new row, casting the enums back to their stored numeric
            /// forms.
            /// </summary>
            public void ToDb(DbSystemMessageCodeValue db)
            {
                db.Type = (byte)Type;
                db.EquipTypeCode = (int?)EquipTypeCode;
                db.EventGroup = EventGroup;
                db.Code = Code;
            }
        }
    }
}
