using System.Windows.Forms;
using ObvaTo.Common;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
  /// <summary>
  /// Тип задаиня для чтения текущих значений
  /// </summary>
  public enum TsHelperTaskTypeEnum {
    /// <summary>
    /// Стандартное получение данных
    /// </summary>
    Read, 
    /// <summary>
    /// Стандартная запись
    /// </summary>
    Write,
    /// <summary>
    /// Стандартное получение данных без записи в БД
    /// </summary>
    ReadWithoutDb,
    /// <summary>
    /// Получить статус оборудования
    /// </summary>
    GetStatus,
    /// <summary>
    /// очистить буфер передачи
    /// </summary>
    ClearTransportData,
    /// <summary>
    /// Получить список устройств
    /// </summary>
    GetDevices,

    /// <summary>
    /// Удаление коммуникационных сессий
    /// </summary>
    DeleteSessions,

    /// <summary>
    /// Fленение коммуникационных сессий
    /// </summary>
    FreeSession,

    /// <summary>
    /// Записать произвольную команду в ущсройство
    /// </summary>
    SetAssvControl,

    /// <summary>
    /// Получить список сессий
    /// </summary>
    GetSessionList
  }
  


}
