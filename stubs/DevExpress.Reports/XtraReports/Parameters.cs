// Stand-in for DevExpress reporting (not the vendor's code): report parameters and calculated fields.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.XtraReports.Parameters
{
	public class Parameter
	{
		public string Name { get; set; }
		public Type Type { get; set; } = typeof(string);
		public object Value { get; set; }
	}

	public class ParameterCollection : Collection<Parameter>
	{
		public Parameter this[string name] => this.FirstOrDefault(p => p.Name == name);
	}
}

namespace DevExpress.XtraReports.UI
{
	/// <summary>A field computed per data row from an expression over the data member.</summary>
	public class CalculatedField
	{
		public string Name { get; set; }
		public string DataMember { get; set; } = "";
		public string Expression { get; set; }
	}

	public class CalculatedFieldCollection : Collection<CalculatedField>
	{
		public CalculatedField this[string name] => this.FirstOrDefault(p => p.Name == name);
	}
}
