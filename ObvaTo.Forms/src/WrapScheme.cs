/*
 * Wraps a DbScheme with an editable copy of its LimitReports flag and its report links. The public
 * constructor loads both from the stored scheme. SaveData writes the flag back and hands the
 * DbScheme to each report wrapper so it can link or delete itself. Clone builds a copy, optionally
 * bound to another session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;


/// <summary>оболочки для работы с объектами</summary>
namespace ObvaTo.Forms
{
    /// <summary>
    /// Оболочка для объекта DbScheme
    /// </summary>
    public class WrapScheme : WrapObjectEx
    {
        // защищенные///////////////////////////////////////////////////////////
        /// <summary>объект DbScheme</summary>
        public DbScheme Object { get { return (DbScheme)base.Object; } protected set { base.Object = value; } }
        /// <summary>список отчетов</summary>
        public List<WrapSchemeReport> Reports { get; private set; } = new List<WrapSchemeReport>();

		/// <summary>Использовать типы отчетов</summary>
		public bool LimitReports { get; set; }

		// конструкторы/////////////////////////////////////////////////////////
		private WrapScheme() : base(null) { }
        public WrapScheme(object obj) : base(obj)
        {
			// A null object gives an empty report list with LimitReports false, as for a new
			// scheme.
			if (Object != null)
			{
				LimitReports = Object.LimitReports;
				// Every stored DbSchemeReport whose SchemeId points at this scheme becomes a
				// wrapper.
				Reports.AddRange(Object.Session.Query<DbSchemeReport>().Where(it => it.SchemeId == Object).Select(it => new WrapSchemeReport(it)));
            }
        }
        public void SetObject(DbScheme obj)
        {
            Object = obj;
        }
        // методы///////////////////////////////////////////////////////////////
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // The DbScheme is created first, so every report link saved below gets a parent.
            if (Object == null)
                Object = new DbScheme(session);
            Object.LimitReports = LimitReports;
			foreach (var Report in Reports)
			{
				// Removed wrappers also get the call, so they can delete their stored link.
				Report.SaveData(session, saveAs, Object);
			}
        }

		public WrapScheme Clone(Session session = null)
		{
			// Without a session the copy has no DbScheme, so its SaveData creates a new one.
			// Report wrappers are cloned with the same session.
			DbScheme obj = Object != null && session != null ? VspDataHelper.CloneObject<DbScheme>(session, Object) : null;
			WrapScheme res = new WrapScheme() { Object = obj, LimitReports = LimitReports };
			Reports.ForEach(it => res.Reports.Add(it.Clone(session)));
			return res;
		}
	}
}
