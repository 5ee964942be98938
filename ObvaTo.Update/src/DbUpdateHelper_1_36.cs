/*
 * Declares the update helper for the 1.36 line, which targets database version 1.36.54 and adds no
 * steps beyond the base helper.
 */
using System;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using ObvaTo.Data;

namespace ObvaTo.Update
{
	public class DbUpdateHelper_1_36 : DbUpdateHelper
	{
			public DbUpdateHelper_1_36(SyncBase syncBase, SyncWorkInfo syncInfo)
			: base(syncBase, syncInfo, new Version(1, 36, 54)) { }
	}
}
