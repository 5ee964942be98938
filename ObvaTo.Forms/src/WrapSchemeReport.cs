/*
 * Represents one link between a scheme and a report. ReportId and Name are held separately, so a
 * link can exist before any DbSchemeReport does. A wrapper is built either from a stored link or
 * from a DbReport picked in the UI. SaveData creates, updates or deletes the stored link according
 * to IsRemoved and saveAs, and expects args[0] to be the parent DbScheme.
 */
using System;
using ObvaTo.Data;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;


/// <summary>оболочки для работы с объектами</summary>
namespace ObvaTo.Forms
{
    /// <summary>
    /// оболочка для объекта DbSchemeReport
    /// </summary>
    public class WrapSchemeReport : WrapObjectEx, IComparable
    {
        // защищенные///////////////////////////////////////////////////////////
        /// <summary>объект DbSchemeReport</summary>
        public DbSchemeReport Object { get { return (DbSchemeReport)base.Object; } protected set { base.Object = value; } }
		/// <summary>идентификатор отчета</summary>
		public int ReportId { get; set; }
		/// <summary>наименование отчета</summary>
		public string Name { get; set; }

		// конструкторы/////////////////////////////////////////////////////////
		private WrapSchemeReport() : base(null) { }
		public WrapSchemeReport(DbSchemeReport obj) : base(obj)
        {
			if (Object != null)
			{
				// Id and name come from the DbReport that the stored link references.
				ReportId = Object.ReportId.Id;
				Name = Object.ReportId.Name;
			}
		}
		/// <summary>
		/// A link not yet stored has no Object, so its first SaveData creates one.
		/// </summary>
		public WrapSchemeReport(DbReport report) : base(null)
		{
			ReportId = report.Id;
			Name = report.Name;
		}

		// методы///////////////////////////////////////////////////////////////

		public override void SaveData(Session session, bool saveAs, params object[] args)
		{
			if (IsRemoved)
			{
				// When saving as a copy, a removed link is simply not written, and the source link
				// is left alone.
				if (!saveAs)
					Delete();
			}
			else
			{
				// saveAs always creates a new row, so the source scheme keeps its own link.
				if (saveAs || Object == null)
					Object = new DbSchemeReport(session);
				Object.SchemeId = (DbScheme)args[0];
				// The report is resolved by id in the session being saved.
				Object.ReportId = session.GetObjectByKey<DbReport>(ReportId, true);
				// Inside a UnitOfWork the change is left for its commit. Any other session saves
				// the object at once.
				if (!(session is UnitOfWork))
					session.Save(Object);
			}
		}

        /// <summary>
        /// Orders by ReportId, so ids 3 and 8 compare as negative. A null or a non-WrapSchemeReport
        /// argument returns -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            WrapSchemeReport a = obj as WrapSchemeReport;
            if (a != null)
                return ReportId.CompareTo(a.ReportId);
            return -1;
        }

        public void SetObject(DbSchemeReport obj)
        {
            Object = obj;
        }

		/// <summary>
		/// Only Object, ReportId and Name are carried into the copy. The object is cloned only when
		/// both it and a session exist.
		/// </summary>
		public WrapSchemeReport Clone(Session session = null)
		{
			DbSchemeReport obj = Object != null && session != null ? VspDataHelper.CloneObject<DbSchemeReport>(session, Object) : null;
			return new WrapSchemeReport() { Object = obj, ReportId = ReportId, Name = Name };
		}
	}
}
