using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;

namespace ObvaTo.Update {
    /// <summary>
    /// Представляет вспомогательный класс для обновления базы данных (версия 1.44.7)
    /// </summary>
    public class DbUpdateHelper_1_44 : DbUpdateHelper {
        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="syncBase"><see cref="SyncBase"/></param>
        /// <param name="syncInfo">Данные, необходимые для синхронизации</param>
        public DbUpdateHelper_1_44(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo, new Version(1, 44, 7)) { }

        /// <summary>
        /// Выполнить шаг обновления
        /// </summary>
        /// <param name="step">Тип операции обновления</param>
        public override void WorkStep(SyncOperationStepEnum step) {
            // This step opens a data layer and session and does nothing, whatever step is passed.
            XPDictionary dictionary = new ReflectionDictionary();
            using (VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider)) {
                // The target version in the constructor is 1.44.7, but no schema or data changes
                // are made for it.
                using (Session session = new Session(dataLayer)) {
                }
            }
        }
    }
}
