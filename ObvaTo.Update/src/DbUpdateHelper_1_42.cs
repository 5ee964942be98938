using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;

namespace ObvaTo.Update {
    /// <summary>
    /// Представляет вспомогательный класс для обновления базы данных (версия 1.42.0)
    /// </summary>
    public class DbUpdateHelper_1_42 : DbUpdateHelper {
        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="syncBase"><see cref="SyncBase"/></param>
        /// <param name="syncInfo">Данные, необходимые для синхронизации</param>
        public DbUpdateHelper_1_42(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo, new Version(1, 42, 10)) { }

        /// <summary>
        /// Выполнить шаг обновления
        /// </summary>
        /// <param name="step">Тип операции обновления</param>
        public override void WorkStep(SyncOperationStepEnum step) {
            // A reflection dictionary with no class infos is enough here, since the deletions go
            // through the provider and the data layer.
            XPDictionary dictionary = new ReflectionDictionary();
            using (VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider)) { 
                using (Session session = new Session(dataLayer)) {
                    // Only the step after triggers and keys are removed does any work, so the
                    // deletions cannot run into constraints that were already removed.
                    if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys) return;
                    #region 1.42.10
                    // The deletion runs only for databases older than 1.42.10, so a database at
                    // that version or later keeps this data.
                    if (SyncInfo.Args.DBVersionOld.VspCompareTo(new Version(1, 42, 10)) < 0) {
                        EquipTypeCodeEnum[] codes = new EquipTypeCodeEnum[] {
                            EquipTypeCodeEnum.IrisSmodem2,              // ИРИС-Вызов КМ2
                            EquipTypeCodeEnum.IrisSmodem2Binary         // ИРИС-Вызов КМ2 (бинарный протокол)
                        };

                        // Удаление данных
                        DeletePresentData(SyncInfo.Provider, codes);

                        // Удаление статистики
                        DeletePresentStatistic(dataLayer, codes);
                    }
                    #endregion
                }
            }
        }
    }
}
