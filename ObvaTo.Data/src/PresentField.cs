/*
 * Holds the data used when a stored archive row is turned into a presentation row. PresentField
 * joins a table field with two XPO member descriptors, its settings, a display unit, an event
 * group and a current value. MakePresentRowEventArgs gathers, for one row, the table, a read-only
 * view of the fields by name, the integrators, both row objects and a free-form Objects
 * dictionary. PresentIntegrator pairs a total field with a delta field, along with their values, a
 * maximum and start data. EqMakeViewResult collects the produced presentation rows, plus a start
 * row and an end row.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;
using ObvaTo.Data.SpData;
using ObvaTo;

namespace ObvaTo.Data
{
	/// <summary>
	/// MemberNatural and MemberPresent are XPO member descriptors, one for the stored archive row
	/// and one for the presentation row.
	/// </summary>
	internal class PresentField
	{
        internal TableFieldInfo Field { get; set; }
		internal DevExpress.Xpo.Metadata.XPMemberInfo MemberNatural { get; set; }
		internal DevExpress.Xpo.Metadata.XPMemberInfo MemberPresent { get; set; }
		internal TableFieldSettings Settings { get; set; }
		internal MeasureUnitInfo MeasureUnitForView { get; set; }
		internal EquipEventGroup EquipEventGroup { get; set; }
		internal object Value { get; set; }
		/// <summary>
		/// The text comes from Field, so Field must be set or this throws NullReferenceException.
		/// </summary>
		public override string ToString()
		{
			return this.Field.ToString();
		}
	}
	internal class MakePresentRowEventArgs : EventArgs
	{
		internal TableInfo Table { get; private set; }
		internal ReadOnlyDictionary<string, PresentField> Fields { get; private set; }
		internal List<PresentIntegrator> Integrators { get; private set; }
		internal EquipSettingsInfo EquipSettings { get; set; }
		internal DbBaseArchive RowNatural { get; set; }
		internal DbBaseArchivePresent RowPresent { get; set; }
		internal Dictionary<string, object> Objects { get; private set; }
		internal TableContractTimeInfo TableContractTimeInfo { get; set; }
		internal TimeSpan RowTimeSpan { get; set; }
        internal ArchiveTimeStamp TimeStampPresentStart { get; set; }
		/// <summary>
		/// The fields dictionary is wrapped, not copied, and the integrators list is kept by
		/// reference. Objects starts empty for each instance.
		/// </summary>
		internal MakePresentRowEventArgs(TableInfo table, Dictionary<string, PresentField> fields, List<PresentIntegrator> integrators)
		{
			Table = table;
			Fields = new ReadOnlyDictionary<string, PresentField>(fields);
			Integrators = integrators;
			Objects = new Dictionary<string, object>();
        }
	}

	/// <summary>
	/// StartValue holds a start figure and SumOfDelta the sum of the deltas added to it, both as
	/// doubles.
	/// </summary>
	public class PresentStartValue
    {
		public double StartValue { get; set; }
		public double SumOfDelta { get; set; }
    }

    /// <summary>
    /// Rows starts empty. RowStart and RowEnd can be assigned only from inside this assembly.
    /// </summary>
    public class EqMakeViewResult
    {
		public List<DbBaseArchivePresent> Rows { get; private set; }
		public DbBaseArchivePresent RowStart { get; internal set; }
		public DbBaseArchivePresent RowEnd { get; internal set; }
		public EqMakeViewResult()
        {
			Rows = new List<DbBaseArchivePresent>();
        }
    }

	/// <summary>
	/// TotalValue and DeltaValue are typed as object, so they can hold whatever value type the
	/// bound fields use.
	/// </summary>
	internal class PresentIntegrator
    {
		internal TableIntegrator Integrator { get; set; }
		internal PresentField TotalField { get; set; }
		internal PresentField DeltaField { get; set; }
		internal TableIntegratorMaxValue MaxValue { get; set; }
		internal PresentStartValue StartValueData { get; set; }
		internal object TotalValue { get; set; }
		internal object DeltaValue { get; set; }
		internal TableIntegratorBag TotalIntegrator { get; set; }
	}
}
