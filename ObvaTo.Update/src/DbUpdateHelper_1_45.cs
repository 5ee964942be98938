/*
 * Update helper for database version 1.45, handing version 1.45.14 to the base DbUpdateHelper. For
 * any step, WorkStep opens a reflection dictionary, a data layer over the existing schema and a
 * session, then disposes them without doing anything else.
 */
using System;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using ObvaTo.Data;

namespace ObvaTo.Update
{
	// версия БД
	// версия БД 1.44 соответствует 1.46
	// 47 - 1.46 (GallezaDG 1.47.0)
	public class DbUpdateHelper_1_45: DbUpdateHelper
	{
		private static readonly Version z_Version = new(1, 45, 14);

		public DbUpdateHelper_1_45(SyncBase syncBase, SyncWorkInfo syncInfo)
			: base(syncBase, syncInfo, z_Version)
		{
		}

		public override void WorkStep(SyncOperationStepEnum step)
		{
			var metadata = new DevExpress.Xpo.Metadata.ReflectionDictionary();
            using var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(metadata, SyncInfo.Provider);
			using var session = new Session(dataLayer);
		}
	}
}
