using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;

namespace ObvaTo.Services.WebService.Infrastructure.EquipmentCollection
{
    /// <summary>
    /// Сервис для работы с коллекцией оборудования
    /// </summary>
    internal class EquipmentCollectionService : BaseService
    {
        /// <summary>
        /// Builds a summary of the equipment collection for display; dates are formatted as
        /// dd.MM.yyyy.
        /// </summary>
        public EquipmentCollectionService(VspClient vspClient, StatusInfo statusInfo) : base(vspClient, statusInfo)
        {
        }

        /// <summary>
        /// Получить сводную информацию по оборудованию из коллекции
        /// </summary>
        /// <returns>Список элементов в формате json</returns>
        public async Task<string> GetEquipmentItems()
        {
            return await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork())
                {
                    // Only the first connect-point record is used; it may be null, and GetEndpoint
                    // passes null storage on in that case.
                    var sc = uow.Query<DbSystemConnectPoints>().FirstOrDefault();
                    return GetCollectionItemObjsFromUOW(uow, sc, uow.Query<DbEquipment>()).ToJson();
                }
            });
        }

        /// <summary>
        /// Получить коллекцию объектов <see cref="EquipmentCollectionItem"/> по коллекции объектов БД <see cref="DbEquipment"/>
        /// </summary>
        /// <param name="uow">UnitOfWork</param>
        /// <param name="systemConnectPoints">Список объектов внутренних сетей Интернет</param>
        /// <param name="equipments">Коллекция объектов БД</param>
        /// <returns>Список объектов <see cref="EquipmentCollectionItem"/></returns>
        private IList<EquipmentCollectionItem> GetCollectionItemObjsFromUOW(UnitOfWork uow, DbSystemConnectPoints systemConnectPoints, IEnumerable<DbEquipment> equipments)
        {
            var commonProperties = CommonProperties.FromDb((Session) uow);

            // System equipment is excluded. For every item HasConnection is called twice, and each
            // call opens its own unit of work and query.
            var result = equipments.Where(r=>!r.IsSystem).Select(equipment => 
                new EquipmentCollectionItem
                {
                    Id = equipment.Id,
                    State = equipment.State,
                    Name = equipment.EquipType.Name,
                    ModelName = EquipTypeHelper.GetEquipTypeInfoOrGeneric((EquipTypeCodeEnum) equipment.EquipType.Code).Name,
                    NodeInfo = GetNodeInfo(equipment, commonProperties.DefaultPortName),
                    SerialNumber = equipment.SerialNumber,
                    EndPoint = GetEndpoint(systemConnectPoints, equipment),
                    LastCheckDate = equipment.LastCheckDate?.ToString("dd.MM.yyyy"),
                    NextCheckDate = GetNextCheckDate(equipment),
                    HasNode = (NodeTypeCodeEnum) equipment.EquipType.Code == NodeTypeCodeEnum.CNTRNODE,
                    HasGroupConnection = HasConnection(equipment.Id, ConnectionGroup.ReleInputConnect),
                    HasNoGroupConnection = HasConnection(equipment.Id, ConnectionGroup.NoGroupConnect)
                });
            return result.ToList();
        }

        /// <summary>
        /// Получить информацию о точке подключения первого устройства (в контексте БД - объекта внутренних сетей Интернет VA)
        /// </summary>
        /// <param name="systemConnectPoints">Список объектов внутренних сетей Интернет</param>
        /// <param name="equipment">Объект БД</param>
        /// <returns>Строка с информацией о точке подключения первого устройства</returns>
        private string GetEndpoint(DbSystemConnectPoints systemConnectPoints, DbEquipment equipment)
        {
            // Only DriverVA devices have an endpoint; every other type gets an empty string.
            if ((EquipTypeCodeEnum) equipment.EquipType.Code == EquipTypeCodeEnum.DriverVA)
            {
                var portConnectionInfo = new PortConnectionInfo(systemConnectPoints?.Storage, equipment.Id, equipment.EquipType.IoServerDevicePattern);
                return $"{portConnectionInfo.ChannelName} ({portConnectionInfo.Description})";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Получить информацию о следующей дате поверки
        /// </summary>
        /// <param name="equipment">Объект БД</param>
        /// <returns>Строка с датой поверки</returns>
        private string GetNextCheckDate(DbEquipment equipment)
        {
            if (!equipment.LastCheckDate.HasValue)
            {
                return null;
            }

            // Next check date is the last check date plus the type's interval in months, e.g.
            // 15.03.2020 with 48 months gives 15.03.2024; with no last check there is no next
            // date.
            return equipment.LastCheckDate.Value.AddMonthsNormal(equipment.EquipType.CheckingInterval)
                .ToString("dd.MM.yyyy");
        }

        /// <summary>
        /// Получить информацию об узле связи
        /// </summary>
        /// <param name="equipment">Объект БД</param>
        /// <param name="defaultPortName">Порт по умолчанию</param>
        /// <returns>Строка с информацией об узле связи</returns>
        private string GetNodeInfo(DbEquipment equipment, string defaultPortName)
        {
            // Equipment with no children has no node, so the node text is empty.
            if (equipment.ChildEquipment.IsEmpty())
            {
                return string.Empty;
            }

            // Equipment whose children include no COBRANODE has no node, so the node text is empty.
            var trueNode = equipment.ChildEquipment.FirstOrDefault(eq => eq.EquipType.Code == (int) NodeTypeCodeEnum.COBRANODE);
            if (trueNode == null)
            {
                return string.Empty;
            }
            // Unknown codes fall back to the numeric value of the Baud9600 enum member, not to the
            // number 9600.
            var baudRate = trueNode.BaudRate switch
            {
                (uint) BaudRateEnum.Baud300 => 300,
                (uint) BaudRateEnum.Baud600 => 600,
                (uint) BaudRateEnum.Baud1200 => 1200,
                (uint) BaudRateEnum.Baud2400 => 2400,
                (uint) BaudRateEnum.Baud4800 => 4800,
                (uint) BaudRateEnum.Baud9600 => 9600,
                (uint) BaudRateEnum.Baud19200 => 19200,
                (uint) BaudRateEnum.Baud38400 => 38400,
                (uint) BaudRateEnum.Baud57600 => 57600,
                (uint) BaudRateEnum.Baud115200 => 115200,
                _ => (uint) BaudRateEnum.Baud9600
            };
            var format = "{0}, {1}, {2}";
            // An empty port name falls back to the driver's port prefix plus the default port from
            // the common properties.
            var port = string.IsNullOrEmpty(trueNode.PortName)
                ? $"{VspStorageHelper.GetPortPrefixByDrv(equipment.PortPool.ConnectionDriver)}{defaultPortName}"
                : trueNode.PortName;

            // Example result: "COM1, 9600, 8", meaning port, baud rate and a fixed 8.
            return string.Format(format, port, baudRate, 8);
        }
        
        /// <summary>
        /// Проверить, подключен ли к контроллеру датчик расхода, соответствующий группе подключения <see cref="ConnectionGroup"/>
        /// </summary>
        /// <param name="equipmentId">Id оборудования</param>
        /// <param name="connectionType">Номер группы подключения <see cref="ConnectionGroup"/></param>
        /// <returns>true - датчик расхода, соответствующей группы подключения подключен; false - датчик расхода, соответствующей группы подключения не подключен</returns>
        private bool HasConnection(int equipmentId, ConnectionGroup connectionType)
        {
            using (var uow = VspClient.CreateUnitOfWork())
            {
                var equipment = uow.Query<DbEquipment>().Where(r => r.Id == equipmentId).FirstOrDefault();
                // Only CNTRNODE equipment can report a connection; all other types return false.
                if(equipment.EquipType.Code == (int)NodeTypeCodeEnum.CNTRNODE)
                {
                    // Looks for a CNTRNODE child of the node; if there is none, there is no
                    // connection.
                    var contrN = equipment.ChildEquipment.Where(r => (NodeTypeCodeEnum)r.EquipType.Code == NodeTypeCodeEnum.CNTRNODE).FirstOrDefault();
                    if (contrN == null)
                    {
                        return false;
                    }
                    var isFutureConn = contrN.ChildEquipment.Where(r => r.State == (int)AddNodeConst.FUTURECONNSTATE && r.EquipType.Code == (int)CounterCodeEnum.DriverTempPress).FirstOrDefault();
                    if(isFutureConn == null)
                    {
                        return false;
                    }

                    // True when any child of the future-connection temperature/pressure driver is
                    // in the requested connection group.
                    var isConnected = isFutureConn.ChildEquipment.Any(er => er.ConnectionGroup == (uint)connectionType);
                    return isConnected;
                }
            }
            return false;
        }
    }
}
