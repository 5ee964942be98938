/*
 * Defines two persistent classes: a named temperature graph in the TemperatureGraph table and its
 * value points in TemperatureGraphValue. A graph holds integer Tnv, T1 and T2 plus optional T1max
 * and T1min, and owns its points through TemperatureGraphValues. Each point stores Tnv, T1 and T2
 * as doubles and refers back to its graph through TemperatureGraphId. A graph also exposes the
 * DbMeasureScheme objects linked to it.
 */
#region using
using DevExpress.Xpo;
using System.Reflection;
#endregion

namespace ObvaTo.Data.SpDef
{
	/// <summary>
	/// Температурный график СОТИАССО
	/// </summary>
	[Obfuscation]
	[Persistent("TemperatureGraph"), OptimisticLocking("RowVersion")]
	[Custom("NotNull", "Name")]
	public class DbTemperatureGraph : XPLiteObject
	{
		private int fId;
		private string fName;
		private int fTnv;
		private int fT1;
		private int fT2;
		private int? fT1max;
		private int? fT1min;

		public DbTemperatureGraph(Session session) : base(session) { }

		public override void AfterConstruction() { base.AfterConstruction(); }

		[Key(AutoGenerate = true)]
		public int Id
        {
			get { return fId; }
			set { SetPropertyValue<int>("Id", ref fId, value); }
		}

		/// <summary>
		/// Has no Size attribute, so the column uses the default XPO string length; the class-level
		/// Custom attribute marks it NotNull.
		/// </summary>
		public string Name
        {
			get { return fName; }
			set { SetPropertyValue<string>("Name", ref fName, value); }
		}

		public int Tnv
        {
			get { return fTnv; }
			set { SetPropertyValue<int>("Tnv", ref fTnv, value); }
		}

		public int T1
        {
			get { return fT1; }
			set { SetPropertyValue<int>("T1", ref fT1, value); }
		}

		public int T2
        {
			get { return fT2; }
			set { SetPropertyValue<int>("T2", ref fT2, value); }
		}

		/// <summary>
		/// T1max and T1min are nullable, so a graph can leave either limit unset.
		/// </summary>
		public int? T1max
        {
			get { return fT1max; }
			set { SetPropertyValue<int?>("T1max", ref fT1max, value); }
		}

		public int? T1min
        {
			get { return fT1min; }
			set { SetPropertyValue<int?>("T1min", ref fT1min, value); }
		}

		[Association("DbTemperatureGraphValueReferencesDbTemperatureGraph")]
		public XPCollection<DbTemperatureGraphValue> TemperatureGraphValues { get { return GetCollection<DbTemperatureGraphValue>("TemperatureGraphValues"); } }

		/// <summary>
		/// Collection side of a link whose other end is a reference on DbMeasureScheme with the
		/// same association name.
		/// </summary>
		[Association("DbMeasureSchemeReferencesDbTemperatureGraph")]
		public XPCollection<DbMeasureScheme> MeasureSchemes { get { return GetCollection<DbMeasureScheme>("MeasureSchemes"); } }
	}

	/// <summary>
	/// Значения температурных графиков СОТИАССО
	/// </summary>
	[Obfuscation]
	[Persistent("TemperatureGraphValue")]
	[Custom("NotNull", "TemperatureGraphId")]
	public class DbTemperatureGraphValue : XPLiteObject
	{
		/// <summary>
		/// Value rows declare no optimistic locking column, unlike the graph itself.
		/// </summary>
		private int fId;
		private DbTemperatureGraph fTemperatureGraphId;
		private double fTnv;
		private double fT1;
		private double fT2;

		public DbTemperatureGraphValue(Session session) : base(session) { }

		public override void AfterConstruction() { base.AfterConstruction(); }

		[Key(AutoGenerate = true)]
		public int Id
        {
			get { return fId; }
			set { SetPropertyValue<int>("Id", ref fId, value); }
		}

		/// <summary>
		/// Unique index on TemperatureGraphId plus Tnv allows only one point per Tnv in each graph;
		/// adding two points with Tnv = -10.0 to the same graph fails when the session commits.
		/// </summary>
		[Indexed("Tnv", Name = "iTemperatureGraphValue", Unique = true)]
		[Association("DbTemperatureGraphValueReferencesDbTemperatureGraph")]
		public DbTemperatureGraph TemperatureGraphId
        {
			get { return fTemperatureGraphId; }
			set { SetPropertyValue<DbTemperatureGraph>("TemperatureGraphId", ref fTemperatureGraphId, value); }
		}

		/// <summary>
		/// Point values are doubles, while the graph row stores Tnv, T1 and T2 as integers.
		/// </summary>
		public double Tnv
        {
			get { return fTnv; }
			set { SetPropertyValue<double>("Tnv", ref fTnv, value); }
		}

		public double T1
        {
			get { return fT1; }
			set { SetPropertyValue<double>("T1", ref fT1, value); }
		}

		public double T2
        {
			get { return fT2; }
			set { SetPropertyValue<double>("T2", ref fT2, value); }
		}
	}
}
