using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;

namespace ObvaTo.Update {
    /// <summary>
    /// Представляет вспомогательный класс для обновления базы данных (версия 1.41)
    /// </summary>
    public class DbUpdateHelper_1_41 : DbUpdateHelper {
        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="syncBase"><see cref="SyncBase"/></param>
        /// <param name="syncInfo">Данные, необходимые для синхронизации</param>
        public DbUpdateHelper_1_41(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo, new Version(1, 41, 13)) { }

        /// <summary>
        /// Выполнить шаг обновления
        /// </summary>
        /// <param name="step">Тип операции обновления</param>
        public override void WorkStep(SyncOperationStepEnum step) {
            // The data layer and session are opened to match the other steps, but nothing is done
            // with them for this version.
            XPDictionary dictionary = new ReflectionDictionary();
            using (VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider)) {
                // The method does nothing for any step, even though the target version in the
                // constructor is 1.41.13.
                using (Session session = new Session(dataLayer)) {
                    // Ничего не нужно
                }
            }            
        }
    }
}
