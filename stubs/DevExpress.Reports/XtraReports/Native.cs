// Stand-in for DevExpress reporting (not the vendor's code): data serializers for layouts, embedded fields, the bindings-to-expressions converter, and the global report settings.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Data.Browsing;
using DevExpress.XtraReports.Native.Parameters;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.Native
{
	/// <summary>Writes a report's data source into its layout as text and reads it back.</summary>
	public interface IDataSerializer
	{
		bool CanSerialize(object data, object extensionProvider);
		string Serialize(object data, object extensionProvider);
		bool CanDeserialize(string value, string typeName, object extensionProvider);
		object Deserialize(string value, string typeName, object extensionProvider);
	}

	/// <summary>Named data serializers; a report names its one in Extensions["DataSerializationExtension"].</summary>
	public static class SerializationService
	{
		static readonly ConcurrentDictionary<string, IDataSerializer> serializers = new ConcurrentDictionary<string, IDataSerializer>();

		public static void RegisterSerializer(string name, IDataSerializer serializer) => serializers[name] = serializer;

		internal static IDataSerializer Find(string name) => name != null && serializers.TryGetValue(name, out var s) ? s : null;
	}

	public class EmbeddedFieldInfo
	{
		public EmbeddedFieldInfo(string dataMember) { DataMember = dataMember; }

		public string DataMember { get; }
	}

	/// <summary>Finds the fields written into a control's text in square brackets, e.g. "Адрес: [Settings.Common_Address]".</summary>
	public static class EmbeddedFieldsHelper
	{
		internal static readonly Regex FieldPattern = new Regex(@"\[([^\[\]]+)\]");

		public static EmbeddedFieldInfo[] GetEmbeddedFieldInfos(XRFieldEmbeddableControl control) =>
			FieldPattern.Matches(control.Text ?? "").Cast<Match>().Select(m => new EmbeddedFieldInfo(m.Groups[1].Value)).ToArray();
	}
}

namespace DevExpress.XtraReports.Native.Parameters
{
	/// <summary>Marks an old data binding that reads a report parameter instead of a data field.</summary>
	public class ParametersDataSource { }
}

namespace DevExpress.XtraReports.Native.Data
{
	/// <summary>Resolves data member paths over a data source with the report's calculated fields.</summary>
	public class XRDataContextBase : IDisposable
	{
		public XRDataContextBase(CalculatedFieldCollection calculatedFields, bool suppressListFilling)
		{
			CalculatedFields = calculatedFields;
		}

		public CalculatedFieldCollection CalculatedFields { get; }

		/// <summary>The property a path like "Report.Archive.Heat" ends at: a data column (through the source's typed lists and relations) or a calculated field; null when it names nothing and exceptions are suppressed.</summary>
		public IRelatedDataBrowser GetDataBrowser(object dataSource, string dataMember, bool suppressException)
		{
			var path = (dataMember ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
			if (path.Length == 0)
				return null;
			var owner = string.Join(".", path.Take(path.Length - 1));
			var field = CalculatedFields?.FirstOrDefault(f => f.Name == path[path.Length - 1] && (f.DataMember ?? "") == owner);
			if (field != null)
				return new Browser(new CalculatedFieldDescriptor(field));
			var list = dataSource is IListSource source ? source.GetList() : dataSource;
			var accessors = new List<PropertyDescriptor>();
			foreach (var name in path)
			{
				var properties = list is ITypedList typed ? typed.GetItemProperties(accessors.Count == 0 ? null : accessors.ToArray())
					: accessors.Count == 0 ? TypeDescriptor.GetProperties(dataSource) : accessors[accessors.Count - 1].GetChildProperties();
				var pd = properties.Find(name, false);
				if (pd == null)
					return suppressException ? null : throw new ArgumentException("No data member '" + dataMember + "'.");
				accessors.Add(pd);
			}
			return new Browser(accessors[accessors.Count - 1]);
		}

		public void Dispose() { }

		sealed class Browser : IRelatedDataBrowser
		{
			public Browser(PropertyDescriptor property) { RelatedProperty = property; }

			public PropertyDescriptor RelatedProperty { get; }
		}

		/// <summary>A calculated field seen as a property of the rows of its data member.</summary>
		sealed class CalculatedFieldDescriptor : CalculatedPropertyDescriptorBase, Services.Internal.IContainerComponent
		{
			readonly CalculatedField calculated;

			public CalculatedFieldDescriptor(CalculatedField field) : base(field.Name) { calculated = field; }

			public object Component => calculated;

			public override Type ComponentType => typeof(object);
			public override bool IsReadOnly => true;
			public override Type PropertyType => typeof(object);
			public override bool CanResetValue(object component) => false;
			public override object GetValue(object component) => ReportExpression.Evaluate(calculated.Expression, new Scope(component, null, null, null));
			public override void ResetValue(object component) { }
			public override void SetValue(object component, object value) { }
			public override bool ShouldSerializeValue(object component) => false;
		}
	}
}

namespace DevExpress.Services.Internal
{
	/// <summary>Something that stands for a component, e.g. the property of a calculated field gives the field.</summary>
	public interface IContainerComponent
	{
		object Component { get; }
	}
}

namespace DevExpress.XtraReports.Import
{
	/// <summary>Turns the old data bindings of a report's controls into expression bindings.</summary>
	public class BindingsConverter
	{
		readonly XtraReport report;

		public BindingsConverter(XtraReport report) { this.report = report; }

		IEnumerable<XRControl> Controls => new XRControl[] { report }.Concat(report.AllControls<XRControl>());

		public bool CanConvert() => Controls.Any(c => c.DataBindings.Count > 0);

		public void Convert()
		{
			foreach (var c in Controls)
			{
				var prefix = (c as XtraReportBase ?? c.Report)?.DataMember;
				foreach (var b in c.DataBindings.ToArray())
				{
					var member = b.DataMember;
					// A path under the control's own data member is written relative to it.
					if (!string.IsNullOrEmpty(prefix) && member.StartsWith(prefix + "."))
						member = member.Substring(prefix.Length + 1);
					var expression = b.DataSource is ParametersDataSource ? "?" + member : "[" + member + "]";
					c.ExpressionBindings.Add(new ExpressionBinding(b.PropertyName, expression));
					if (b.PropertyName == "Text" && !string.IsNullOrEmpty(b.FormatString))
						c.TextFormatString = b.FormatString;
					c.DataBindings.Remove(b);
				}
			}
		}
	}
}

namespace DevExpress.XtraReports.UI
{
	public enum PromptBoolean { Prompt, True, False }

	public enum DataBindingMode { Bindings, Expressions, ExpressionsAdvanced }
}

namespace DevExpress.XtraReports.Security
{
	public enum RestrictionLevel { Disabled, Enabled }

	public enum ExecutionMode { Unrestricted, Deny }

	/// <summary>Holds the script permission mode; this engine runs no report scripts.</summary>
	public class ScriptPermissionManager
	{
		public ScriptPermissionManager(ExecutionMode executionMode) { ExecutionMode = executionMode; }

		public ExecutionMode ExecutionMode { get; }

		public static ScriptPermissionManager GlobalInstance { get; set; }
	}
}

namespace DevExpress.XtraReports.Configuration
{
	public class UserDesignerOptions
	{
		public DevExpress.XtraReports.UI.PromptBoolean ConvertBindingsToExpressions { get; set; }
		public DevExpress.XtraReports.UI.DataBindingMode DataBindingMode { get; set; }
		public DevExpress.XtraReports.Security.RestrictionLevel ReportLoadingRestrictionLevel { get; set; }
	}

	public class Settings
	{
		public static Settings Default { get; } = new Settings();

		public UserDesignerOptions UserDesignerOptions { get; } = new UserDesignerOptions();
	}
}

namespace DevExpress.Printing.CrossPlatform
{
	/// <summary>Remembers the drawing engine asked for; nothing here draws.</summary>
	public static class CustomEngineHelper
	{
		public static Type DrawingEngineType { get; private set; }

		public static void RegisterCustomDrawingEngine(Type engineType) => DrawingEngineType = engineType;
	}
}

namespace DevExpress.CrossPlatform.Printing.DrawingEngine
{
	public class PangoCrossPlatformEngine { }
}
