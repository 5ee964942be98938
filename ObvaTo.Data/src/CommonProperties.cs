/*
 * Keeps system-wide settings as name/value string rows of DbSystemProperty whose names begin with
 * "Common.". FromDb loads all such rows into a new instance, and ToDb writes a subset back,
 * creating missing rows. The static helpers read or write single values directly, so callers can
 * avoid building the whole object. GetActiveServerMode uses GetSystemNodeComponents to turn
 * ArchiveReader into Server when the database holds more than one system node. The time zone index
 * is not a "Common." row; it goes through SystemPropertiesEquipDefaultTimeZone on both load and
 * save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// The constructor is private, so instances come only from FromDb. Property initializers and
    /// the constructor supply the values used when a row is missing or fails to parse.
    /// </summary>
    public class CommonProperties
    {
        /// <summary>
        /// StartsWith with this prefix also matches names such as "CommonX" that lack the dot.
        /// FromDb ignores such rows, and ToDb includes them in its lookup of existing rows.
        /// </summary>
        private const string Prefix = "Common";

        /// <summary>
        /// Не рассчитывать дельты после мгновенного провала напряжения без измерения(null)
        /// </summary>
        public bool NotMakeDeltaAfterNull { get; set; }

        /// <summary>
        ///     Разрешить отладочное оборудование для всех пользователей
        /// </summary>
        public bool AllowDebugEquips { get; set; }

        /// <summary>
        ///     Автоматически создавать новое оборудование
        /// </summary>
        public bool AutoCreateEquips { get; set; }

        /// <summary>
        ///     Порядковый номер системы в модуле лицензирования
        /// </summary>
        public int LicenseSystemNode { get; set; }

        /// <summary>
        ///     Порядковый номер системы в Всеобщих задачах
        /// </summary>
        public int CommonTasksSystemNode { get; set; }

        /// <summary>
        ///     Порядковый номер системы, предлагаемый по умолчанию при создании оборудования (если достаточно лицензий)
        /// </summary>
        public int DefaultSystemNode { get; set; }
        /// <summary>
        ///     Отображать идентификаторы объектов в таблицах
        /// </summary>
        public bool ShowIds { get; set; }
        
        /// <summary>
        ///     Разрешать расчет индексов вредных воздействий по ГОСТ 13109-97 и срока службы изоляции
        /// </summary>
        public bool AllowCalcAlritro { get; set; }
        /// <summary>
        ///     Разрешить экспорт результатов расчета в формат Excel для программы Иркутск ГРАД 
        /// </summary>
        public bool AllowAlritroExcel { get; set; }
        
        /// <summary>
        /// Stored as the enum's integer in text form. The constructor sets it to Server.
        /// </summary>
        public ServerModeEnum ServerMode { get; set; }

        /// <summary>
        /// Default true. Stored as "True" or "False" under Common.AutoClearSystemMessage.
        /// </summary>
        public bool AutoClearSystemMessage { get; set; } = true;

        /// <summary>
        /// Default 30. Stored as decimal text under Common.SystemMessageAge.
        /// </summary>
        public int SystemMessageAge { get; set; } = 30;
        
        /// <summary>
        ///     Автоматическое удаление старых файлов
        /// </summary>
        public bool AutoClearFiles { get; set; } = true;
        
        /// <summary>
        ///     Количество дней, по истечению которых файлы автоматически удаляются
        /// </summary>
        public int FileAge { get; set; } = 7;
        
        /// <summary>
        ///     Выполнять контроль истечения срока лицензионной подписки
        /// </summary>
        public bool CheckingExpired { get; set; } = true;
        
        /// <summary>
        ///     Выполнять контроль приближения срока лицензионной подписки к концу
        /// </summary>
        public bool CheckingDeadline { get; set; } = true;
        
        /// <summary>
        ///     Количество дней до истечения срока лицензионной подписки, при
        ///     котором выполняется контроль (CheckingDeadline)
        /// </summary>
        public int CheckingDeadlineDays { get; set; } = 30;
        
        /// <summary>
        ///     Общие параметры
        /// </summary>
        CommonProperties()
        {
            // These bool assignments repeat the C# defaults. The ServerMode line is what makes a
            // database without a Common.ServerMode row load as Server.
            AllowDebugEquips = false;
            AutoCreateEquips = false;
            ShowIds = false;
            AllowCalcAlritro = false;
            AllowAlritroExcel = false;
            ServerMode = ServerModeEnum.Server;
        }

        /// <summary>
        /// Selects only the Value column of the Common.ServerMode row through SelectData, without
        /// loading DbSystemProperty objects. dbVersion is passed on to GetSystemNodeComponents.
        /// </summary>
        public static ServerModeEnum GetActiveServerMode(Session dbSession, Version dbVersion)
        {
            var criteria = new CriteriaOperatorCollection
            {
                new OperandProperty("Value")
            };
            var filter = new BinaryOperator(new OperandProperty("Name"),
                new ConstantValue("Common.ServerMode"), BinaryOperatorType.Equal);
            var rows = dbSession.SelectData(VspDataHelper.XpoClasses.DbSystemProperty, criteria,
                filter, null, null, false, 0, 0, null);
            // Server is kept when there is no row, more than one row, a non-string value, or text
            // that is not an integer.
            var serverMode = ServerModeEnum.Server;
            if (rows.Count == 1 && rows[0].Length == 1 && rows[0][0] is string svalue)
            {
                if (int.TryParse(svalue, out var value))
                {
                    // The cast does not check the range, so text "7" gives (ServerModeEnum)7 even
                    // if no such member exists.
                    serverMode = (ServerModeEnum) value;
                    // ArchiveReader is kept only when the database has zero or one system node.
                    // With two or more nodes it becomes Server.
                    if (serverMode == ServerModeEnum.ArchiveReader 
                        && GetSystemNodeComponents(dbSession, dbVersion).Count > 1)
                        serverMode = ServerModeEnum.Server;
                }
            }

            return serverMode;
        }
        
        
        /// <summary>
        /// Updates the first row named Common.ServerMode or creates one, writes the integer text,
        /// and commits the unit of work at once. ToDb, by contrast, leaves committing to the
        /// caller.
        /// </summary>
        public static void SaveActiveServerMode(UnitOfWork dbSession, ServerModeEnum serverMode)
        {
            var prop = dbSession.Query<DbSystemProperty>().FirstOrDefault(it => it.Name == "Common.ServerMode") 
                       ?? new DbSystemProperty(dbSession){Name = "Common.ServerMode"};
            prop.Value = ((int) serverMode).ToString();
            dbSession.CommitChanges();
        }
        
        /// <summary>
        ///     Возвращает номер системы в модуле лицензирования
        /// </summary>
        public static SystemNodeDef? GetLicenseSystemNode(Session session)
        {
            SystemNodeDef? licenseSystemNode = null;
            // A LicenseSystemNode of 0 means no license node is set, and the method then returns
            // null.
            var cp = CommonProperties.FromDb(session);
            if (cp != null && cp.LicenseSystemNode != 0)
            {
                // If no DbSystemNode exists with that key, the result stays null.
                var systemNode = session.GetObjectByKey<DbSystemNode>(cp.LicenseSystemNode, true);
                if (systemNode != null)
                    licenseSystemNode = SystemNodeDef.FromDb(systemNode);
            }

            return licenseSystemNode;
        }
        
        /// <summary>
        ///     Возвращает номера систем используемых в настоящее время
        /// </summary>
        public static List<int> GetUsedSystemNodeIds(Session dbSession)
        {
            // Collects only the nonzero license and common-tasks node ids. For example,
            // LicenseSystemNode 3 with CommonTasksSystemNode 0 yields a list holding just 3.
            var usedSystemNodeIds = new List<int>();
            var s = CommonProperties.FromDb(dbSession);
            if (s != null)
            {
                if (s.LicenseSystemNode != 0)
                    usedSystemNodeIds.Upsert(s.LicenseSystemNode);
                if (s.CommonTasksSystemNode != 0) 
                    usedSystemNodeIds.Upsert(s.CommonTasksSystemNode);
            }

            return usedSystemNodeIds;
        }
        
        /// <summary>
        /// Получить набор компонентов комплекса для сиcтем, созданных в данной базе
        /// </summary>
        public static Dictionary<int, SetupComponent?> GetSystemNodeComponents(Session dbSession, Version dbVersion)
        {
            // When VspCompareTo reports dbVersion below 1.11, only Id is selected and every node
            // maps to null. Newer databases also read Components.
            if (dbVersion.VspCompareTo(new Version(1, 11)) < 0)
            {
                var criteria1 = new CriteriaOperatorCollection
                {
                    new OperandProperty("Id")
                };
                var data = (List<object[]>) dbSession.SelectData(VspDataHelper.XpoClasses.DbSystemNode, criteria1,
                    null, null, null, false, 0, 0, null);
                return data.ToDictionary(c => (int) c[0], c => default(SetupComponent?));
            }

            var criteria2 = new CriteriaOperatorCollection
            {
                new OperandProperty("Id"), new OperandProperty("Components")
            };
            var data2 = (List<object[]>) dbSession.SelectData(VspDataHelper.XpoClasses.DbSystemNode, criteria2, null, 
                null, null, false, 0, 0, null);
            // A non-null Components value goes through Convert.ToInt32 and a cast, so row [5, 3]
            // becomes entry 5 → (SetupComponent)3. A null column gives null.
            return data2.ToDictionary(c => (int) c[0], c => 
                c[1] != null ? (SetupComponent?) Convert.ToInt32(c[1]) : default);
        }

        /// <summary>
        ///     Дата и время, до которых действует подписка
        /// </summary>
        public static DateTime? GetSubscriptionEndTimeName(Session session)
        {
            // Reads License.SubscriptionEndTime. Because that name lacks the Common prefix, FromDb
            // never loads it.
            var criteria = new CriteriaOperatorCollection
            {
                new OperandProperty("Value")
            };
            var filter = new BinaryOperator(new OperandProperty("Name"),
                new ConstantValue("License.SubscriptionEndTime"), BinaryOperatorType.Equal);
            var rows = session.SelectData(VspDataHelper.XpoClasses.DbSystemProperty, criteria,
                filter, null, null, false, 0, 0, null);
            // Only text in the exact pattern day.month.year hour:minute:second, with two-digit
            // fields and a four-digit year, is accepted. The result has unspecified Kind. A
            // missing row, duplicate rows or any other text give null.
            if (rows.Count == 1 && rows[0].Length == 1 && rows[0][0] is string value
                && DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", 
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out var time))
                return time;

            return null;
        }

        /// <summary>
        ///     Не рассчитывать дельты после мгновенного провала напряжения без измерения(null)
        /// </summary>
        public static bool GetNotMakeDeltaAfterNull(Session session)
        {
            // Reads this one flag without building the whole object. bool.TryParse accepts "true"
            // or "false" in any letter case. A missing row or other text gives false.
            var parameter = session.Query<DbSystemProperty>()
                .FirstOrDefault(it => it.Name == "Common.NotMakeDeltaAfterNull");
            if (parameter != null && bool.TryParse(parameter.Value, out var value))
                return value;

            return false;
        }
        /// <summary>
        ///     Создать экземпляр на основе параметров в базе
        /// </summary>
        public static CommonProperties FromDb(Session session)
        {
            // ToArray loads all matching rows before the loop. Rows are then applied in query
            // order.
            var result = new CommonProperties();
            foreach (var parameter in session.Query<DbSystemProperty>()
                .Where(it => it.Name.StartsWith(Prefix)).ToArray())
            {
                // Each row is parsed on its own. A parse failure leaves that property at its
                // default and moves on to the next row.
                try
                {
                    // This test stands apart from the else-if chain below. For this name the chain
                    // then runs through without a match.
                    if(parameter.Name == "Common.NotMakeDeltaAfterNull")
                        result.NotMakeDeltaAfterNull = bool.Parse(parameter.Value);
                    // Names are compared exactly and with case. A row whose name matches no branch
                    // is ignored.
                    if (parameter.Name == "Common.AllowDebugEquips")
                        result.AllowDebugEquips = bool.Parse(parameter.Value);
                    else if (parameter.Name == "Common.AutoCreateEquips")
                        result.AutoCreateEquips = bool.Parse(parameter.Value);
                    else if (parameter.Name == "Common.LicenseSystemNode")
                        result.LicenseSystemNode = int.Parse(parameter.Value);
                    else if (parameter.Name == "Common.CommonTasksSystemNode")
                        result.CommonTasksSystemNode = int.Parse(parameter.Value);
                    else if (parameter.Name == "Common.DefaultSystemNode")
                        result.DefaultSystemNode = int.Parse(parameter.Value);
                    else if (parameter.Name == "Common.ShowIds")
                        result.ShowIds = bool.Parse(parameter.Value);
                    else if (parameter.Name == "Common.AllowCalcAlritro")
                        result.AllowCalcAlritro = bool.Parse(parameter.Value);
                    else if (parameter.Name == "Common.AllowAlritroExcel")
                        result.AllowAlritroExcel = bool.Parse(parameter.Value);
                    else if (parameter.Name == "Common.ServerMode")
                        result.ServerMode = (ServerModeEnum) int.Parse(parameter.Value);
                    else if (parameter.Name == "Common.AutoClearSystemMessage")
                        result.AutoClearSystemMessage = bool.Parse(parameter.Value);
                    else if (parameter.Name == "Common.SystemMessageAge")
                        result.SystemMessageAge = int.Parse(parameter.Value);
                    else if (parameter.Name == "Common.AutoClearFiles")
                        result.AutoClearFiles = bool.Parse(parameter.Value);
                    else if (parameter.Name == "Common.FileAge")
                        result.FileAge = int.Parse(parameter.Value);
                    else if (parameter.Name == "Common.CheckingExpired")
                        result.CheckingExpired = bool.Parse(parameter.Value);
                    else if (parameter.Name == "Common.CheckingDeadline")
                        result.CheckingDeadline = bool.Parse(parameter.Value);
                    else if (parameter.Name == "Common.CheckingDeadlineDays")
                        result.CheckingDeadlineDays = int.Parse(parameter.Value);
                }
                catch
                {
                    // ignored
                }
            }
            
            // The time zone index comes from its own settings object, not from a "Common." row.
            var dt = SystemPropertiesEquipDefaultTimeZone.FromDb(session);
            result.TimeZonesTypeSystem = dt.TimeZoneIndex;
            return result;
        }
        /// <summary>
        /// Default 0. FromDb overwrites it, and ToDb saves it through
        /// SystemPropertiesEquipDefaultTimeZone.
        /// </summary>
        public int TimeZonesTypeSystem { get; set; } = 0;

        /// <summary>
        ///     Сохранить значения параметров в базу
        /// </summary>
        public void ToDb(Session session)
        {
            // AllowDebugEquips, AutoCreateEquips, ShowIds, AllowCalcAlritro and AllowAlritroExcel
            // are not written here, so their stored rows keep their values.
            var dataToSave = new Dictionary<string, string>();
            // bool.ToString writes "True" or "False", which bool.Parse in FromDb reads back.
            dataToSave["Common.NotMakeDeltaAfterNull"] = NotMakeDeltaAfterNull.ToString();
            dataToSave["Common.LicenseSystemNode"] = LicenseSystemNode.ToString();
            dataToSave["Common.CommonTasksSystemNode"] = CommonTasksSystemNode.ToString();
            // A DefaultSystemNode of 0 or below is not written, so any stored row keeps its
            // previous value.
            if(DefaultSystemNode > 0) 
                dataToSave["Common.DefaultSystemNode"] = DefaultSystemNode.ToString();
            // Written as integer text, matching the int.Parse in FromDb and GetActiveServerMode.
            dataToSave["Common.ServerMode"] = ((int) ServerMode).ToString();
            dataToSave["Common.AutoClearSystemMessage"] = AutoClearSystemMessage.ToString();
            dataToSave["Common.SystemMessageAge"] = SystemMessageAge.ToString();
            dataToSave["Common.AutoClearFiles"] = AutoClearFiles.ToString();
            dataToSave["Common.FileAge"] = FileAge.ToString();
            dataToSave["Common.CheckingExpired"] = CheckingExpired.ToString();
            dataToSave["Common.CheckingDeadline"] = CheckingDeadline.ToString();
            dataToSave["Common.CheckingDeadlineDays"] = CheckingDeadlineDays.ToString();
            // The time zone is loaded, changed and saved before the "Common." rows are handled.
            var dt = SystemPropertiesEquipDefaultTimeZone.FromDb(session);
            dt.TimeZoneIndex = TimeZonesTypeSystem;  
            dt.Save(session);
            // ToDictionary throws if two stored rows share a name, and then no "Common." row is
            // updated.
            var existedParameters = session.Query<DbSystemProperty>().Where(it => it.Name.StartsWith(Prefix))
                .ToDictionary(it => it.Name);
            foreach (var data in dataToSave)
            {
                // A missing name gets a new DbSystemProperty in the same session. ToDb calls no
                // commit itself.
                if (!existedParameters.TryGetValue(data.Key, out var parameter))
                {
                    parameter = new DbSystemProperty(session);
                    parameter.Name = data.Key;
                }

                // Rows whose text already matches are not assigned again.
                if (parameter.Value != data.Value)
                    parameter.Value = data.Value;
            }
        }
    }
}
