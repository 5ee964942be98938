using ObvaTo.Data;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Тип задачи; 
    /// </summary>
    internal enum DsEquipTaskTypeEnum
    {
        /// <summary>
        /// Тип задачи не определен;
        /// </summary>
        Unknown,
        /// <summary>
        /// Задача с запросами определенного пакета в конкретной последовательности;
        /// </summary>
        Specified,
        /// <summary>
        /// Задача по опросу (архивы и т.д.); 
        /// </summary>
        PollData,
        /// <summary>
        /// Опрос текущих (моментальных) данных;
        /// </summary>
        PollCurrent,
        /// <summary>
        /// Запись данных;  
        /// </summary>
        SetData,
        /// <summary>
        /// Синхронизация времени;
        /// </summary>
        TimeSync,
    }

    /// <summary>
    /// Задача указанного типа; 
    /// </summary>
    internal enum DsEquipTaskSpecGallezaControlStageEnum
    {
        Init,
        /// <summary>
        /// Основной запрос (настройки и текущие параметры)
        /// </summary>
        Request,
    }

    /// <summary>
    /// Values are spaced by ten, with some offset by one. This keeps the ordering while leaving
    /// room to insert new stages between existing ones.
    /// </summary>
    public enum DsEquipTaskPollArchiveStageEnum
    {
        /// <summary>
        /// До разрешения подключения;
        /// </summary>
        BeforeConnect = 0,
        /// <summary>
        /// Подключение;
        /// </summary>
        Connect = 10,
        /// <summary>
        /// Вкл/Выкл специальных параметров (эл. счетчики и т.д.);
        /// </summary>
        SetDisableEquipControlOn = 20,
        /// <summary>
        /// Поссле подключения;
        /// </summary>
        AfterConnect = 31,
        /// <summary>
        /// Чтение текущуго времени оборудования;
        /// </summary>
        ReadTime = 40,
        /// <summary>
        /// Чтение настроек;
        /// </summary>
        ReadSettings = 50,
        /// <summary>
        /// Чтение Архива;
        /// </summary>
        ReadArchive = 60,
        /// <summary>
        /// Вкл/Выкл специальных параметров (эл. счетчики и т.д.);
        /// </summary>
        SetDisableEquipControlOff = 70,
        /// <summary>
        /// Старт парсинга данных из файла;
        /// </summary>
        FileParsingStart = 81,
        /// <summary>
        /// Ожидания завершения парсинга данных из файла;
        /// </summary>
        FileParsingWaitComplete = 82,
    }
    /// <summary>
    /// Стадия опроса текущих данных;
    /// </summary>
    public enum DsEquipTaskPollCurrentStageEnum
    {
        /// <summary>
        /// Инициализация; 
        /// </summary>
        Init,
        /// <summary>
        /// Чтение настроек;
        /// </summary>
        ReadSettings,
        /// <summary>
        /// Чтение параметров; 
        /// </summary>
        ReadParams,
    }

    public enum DsEquipTaskSetDataStageEnum
    {
        Init,
        ReadSettings,
        ReadParams,
        WriteParams,
    }

    namespace Tasks.TimeSync
    {
        public enum DsEquipTaskTimeSyncStageEnum
        {
            Init,
            WriteTime,
        }
    }

    /// <summary>
    /// States come in pairs, an ongoing step followed by its finished state.
    /// </summary>
    public enum IOTVegaTaskStateEnum
    {
        None,

        Opening,
        Opened,

        Authorization,
        Authorized,

        GetingServerInfo,
        GetedServerInfo,

        Closing,
        Closed,
    }



    /// <summary>
    /// Тип задачи LoRa;
    /// </summary>
    internal enum LoRaMessageTypeEnum
    {
        /// <summary>
        /// Zero is kept for an undefined type, so that a default value never reads as Request or
        /// Response.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Сообщение запроса;
        /// </summary>
        Request = 1,
        /// <summary>
        /// Сообщение ответа (полезный груз);
        /// </summary>
        Response = 2,
    }

    /// <summary>
    /// Тип содержимого данных в задаче LoRa;
    /// </summary>
    internal enum LoRaContentTypeEnum
    {
        /// <summary>
        /// Запись настроек в устройство;
        /// </summary>
        EquipSettings = 251,
        /// <summary>
        /// Устройство ответило, что сообщение пришло, но не может распарсить его; 
        /// </summary>
        EquipResponse = 252,
        /// <summary>
        /// Указывает в пакете, что данные содержат только строку состояния;
        /// </summary>
        StatusWord = 253,
        /// <summary>
        /// Данные содержат пакет "Ident";
        /// </summary>
        Ident = 254,
        /// <summary>
        /// Данные содержат пакет "Текущие параметры и параметры устройства";
        /// </summary>
        Currents = 255,
        /// <summary>
        /// Минимальное значение команды; 
        /// </summary>
        MinCommand = EquipSettings,
    }

    /// <summary>
    /// Текущий архив;
    /// </summary>
    internal enum LoRaArchiveTypeEnum
    {
        /// <summary>
        /// Minus one marks "no archive" so that zero stays Hour.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Часовой;
        /// </summary>
        Hour = 0,
        /// <summary>
        /// Суточный;
        /// </summary>
        Day = 1,
        /// <summary>
        /// Месячный;
        /// </summary>
        Month = 2,
    }

    internal enum LoRaVegaContentTypeEnum
    {
        /// <summary>
        /// Запись параметров преобразования устройства;
        /// </summary>
        EquipSettings = 0,
        /// <summary>
        /// Запрос ТИ, ТС и т.д.;
        /// </summary>
        Currents = 1,
        Alarm = 2,
        /// <summary>
        /// Запись даты и времени;
        /// </summary>
        EditDateTime = 255,
        /// <summary>
        /// Контроль внешнего питания устройства;
        /// </summary>
        ExtenalPower = 4,
        OutputStatus = 5,
        InpitStatus = 6,
    }

    internal enum LoRaVegaRev2ContentTypeEnum
    {
        /// <summary>
        ///  Полные показания + настройки
        /// </summary>
        CurrentsAndEquipSettings = 0,
        /// <summary>
        ///  Тревога
        /// </summary>
        Alarm_1 = 1,
        /// <summary>
        ///  Тревога
        /// </summary>
        Alarm_2 = 2,
        /// <summary>
        ///  Тревога при пересечении максимального порога
        /// </summary>
        Alarm_3 = 3,
        /// <summary>
        ///  Тревога при отсутствии данных
        /// </summary>
        Alarm_4 = 4
    }

    internal enum LoRaVegaTP11ContentTypeEnum
    {
        /// <summary>
        ///  Полные показания + настройки
        /// </summary>
        CurrentsAndEquipSettings = 0,
        /// <summary>
        ///  Тревога
        /// </summary>
        Alarm_1 = 1,
        /// <summary>
        ///  Тревога
        /// </summary>
        Alarm_2 = 2,
        /// <summary>
        ///  Переход в резервный источник
        /// </summary>
        PowerChanged = 3,
        /// <summary>
        /// Параметр вне пределов
        /// </summary>
        OutOfLimitsParam = 4,
        /// <summary>
        /// По запросу
        /// </summary>
        Requested = 5
    }
}
