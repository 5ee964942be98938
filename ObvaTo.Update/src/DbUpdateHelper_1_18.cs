using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Ionic.Zip;
using Ionic.Zlib;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    /// <summary>
    /// Helper для обновления БД 1.17 -> 1.18
    /// </summary>
    public class DbUpdateHelper_1_18 : DbUpdateHelper
    {
        /// <summary>
        /// Pins this helper to 1.18.4; patch upgrades inside 1.18 are chosen by the old database
        /// version below.
        /// </summary>
        public DbUpdateHelper_1_18(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo,
            new Version(1, 18,
                4)) //Можно использовать SyncTable.GetActualVersion() - будет последняя версия, для кот. есть Helper. Здесь нужна конкретная - для кот. пишется этот Helper
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            var xpoDictionary = new ReflectionDictionary(); //чтобы не искать в текущей сборке
            // The dictionary is empty so the existing schema is read as it stands, not from
            // current classes.
            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(xpoDictionary, SyncInfo.Provider))
            using (new Session(dataLayer))
            {
                switch (step)
                {
                    case SyncOperationStepEnum.AfterRemoveTriggersAndKeys:
                        //в 1.18.1 поменяли структуру MeasureScheme - координаты геоточки как float
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 18, 1)) == -1)
                        {
                            UpdateColumn("MeasureScheme", "Latitude", DBColumnType.Double, true,
                                0); //Latitude
                            UpdateColumn("MeasureScheme", "Longitude", DBColumnType.Double, true,
                                0); //Longitude
                        }

                        //в 1.18.2 поменяли структуру MeasureScheme - координаты геоточки как float
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 18, 2)) == -1)
                        {
                            UpdateColumn("Node", "Latitude", DBColumnType.Double, true,
                                0); //Latitude
                            UpdateColumn("Node", "Longitude", DBColumnType.Double, true,
                                0); //Longitude
                        }

                        break;
                }
            }
        }
    }
}
