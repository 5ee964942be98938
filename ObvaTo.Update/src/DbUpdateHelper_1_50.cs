/*
 * Update helper for database version 1.50, handing version 1.50.6 to the base DbUpdateHelper. For
 * any step, WorkStep opens a reflection dictionary, a data layer over the existing schema and a
 * session, then disposes them without doing anything else.
 */
using System;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using ObvaTo.Data;

namespace ObvaTo.Update
{
	// версия БД 1.49 соответствует 1.50
	// 51 - 1.50 (GallezaDG 1.51.0)
	public class DbUpdateHelper_1_50: DbUpdateHelper
	{
		private static readonly Version z_Version = new(1, 50, 6);

		public DbUpdateHelper_1_50(SyncBase syncBase, SyncWorkInfo syncInfo) 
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
