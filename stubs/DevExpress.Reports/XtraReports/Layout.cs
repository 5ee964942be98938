// Stand-in for DevExpress reporting (not the vendor's code): saves a report layout (controls, their settings, bindings, parameters, calculated fields, the data source through a registered serializer) as XML and loads it back.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Native;
using DevExpress.XtraReports.Native.Parameters;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
	internal static class ReportLayout
	{
		const string DataExtension = "DataSerializationExtension";
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static void Save(XtraReport report, Stream stream) => new XDocument(ToXml(report)).Save(stream);

		public static void Load(XtraReport report, Stream stream)
		{
			var root = XDocument.Load(stream).Root;
			report.Controls.Clear();
			report.Parameters.Clear();
			report.CalculatedFields.Clear();
			report.Extensions.Clear();
			Apply(report, root);
		}

		public static XtraReport Create(Stream stream)
		{
			var root = XDocument.Load(stream).Root;
			var type = FindType((string)root.Attribute("Type"));
			var report = type != null && typeof(XtraReport).IsAssignableFrom(type) ? (XtraReport)Activator.CreateInstance(type) : new XtraReport();
			report.Controls.Clear();
			Apply(report, root);
			return report;
		}

		static Type FindType(string name) =>
			name == null ? null : Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name.Split(',')[0])).FirstOrDefault(t => t != null);

		static PropertyInfo[] SimpleProperties(Type type) =>
			type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.CanRead && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType)
					&& p.GetCustomAttribute<DesignerSerializationVisibilityAttribute>()?.Visibility != DesignerSerializationVisibility.Hidden)
				.ToArray();

		static bool IsSimple(Type t) =>
			t == typeof(string) || t.IsPrimitive || t.IsEnum || t == typeof(decimal) || t == typeof(DateTime)
			|| t == typeof(Color) || t == typeof(Font) || t == typeof(PaddingInfo) || t == typeof(Margins);

		#region Values
		static string ToText(object v)
		{
			switch (v)
			{
				case null: return null;
				case Color c: return c.IsEmpty ? null : c.ToArgb().ToString(Inv);
				case Font f: return string.Join(";", f.OriginalFontName ?? f.Name, f.Size.ToString(Inv), (int)f.Style, (int)f.Unit);
				case Margins m: return string.Join(";", m.Left, m.Right, m.Top, m.Bottom);
				case DateTime d: return d.ToString("o", Inv);
				case IConvertible c: return c.ToString(Inv);
				default: return v.ToString();
			}
		}

		static object FromText(string s, Type t)
		{
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s);
			if (t == typeof(Color)) return Color.FromArgb(int.Parse(s, Inv));
			if (t == typeof(PaddingInfo)) return PaddingInfo.Parse(s);
			if (t == typeof(DateTime)) return DateTime.Parse(s, Inv, DateTimeStyles.RoundtripKind);
			var p = s.Split(';');
			if (t == typeof(Font)) return new Font(p[0], float.Parse(p[1], Inv), (FontStyle)int.Parse(p[2]), (GraphicsUnit)int.Parse(p[3]));
			if (t == typeof(Margins)) return new Margins(int.Parse(p[0]), int.Parse(p[1]), int.Parse(p[2]), int.Parse(p[3]));
			return Convert.ChangeType(s, t, Inv);
		}

		static void WriteProperties(XElement e, object o)
		{
			foreach (var p in SimpleProperties(o.GetType()))
			{
				var text = ToText(p.GetValue(o, null));
				if (text != null)
					e.SetAttributeValue(p.Name, text);
			}
		}

		static void ReadProperties(XElement e, object o)
		{
			foreach (var p in SimpleProperties(o.GetType()))
			{
				var a = e.Attribute(p.Name);
				if (a != null)
					p.SetValue(o, FromText(a.Value, p.PropertyType), null);
			}
		}
		#endregion

		static XElement ToXml(XRControl c)
		{
			var e = new XElement("Control", new XAttribute("Type", c.GetType().FullName + ", " + c.GetType().Assembly.GetName().Name));
			WriteProperties(e, c);
			foreach (var b in c.ExpressionBindings)
				e.Add(new XElement("ExpressionBinding", new XAttribute("EventName", b.EventName ?? ""),
					new XAttribute("PropertyName", b.PropertyName ?? ""), new XAttribute("Expression", b.Expression ?? "")));
			foreach (var b in c.DataBindings)
				e.Add(new XElement("DataBinding", new XAttribute("PropertyName", b.PropertyName ?? ""), new XAttribute("DataMember", b.DataMember),
					new XAttribute("FormatString", b.FormatString ?? ""), new XAttribute("Parameters", b.DataSource is ParametersDataSource)));
			if (c is XRLabel label)
			{
				var s = new XElement("Summary");
				WriteProperties(s, label.Summary);
				e.Add(s);
			}
			if (c is XtraReport r)
			{
				foreach (var p in r.Parameters)
					e.Add(new XElement("Parameter", new XAttribute("Name", p.Name ?? ""), new XAttribute("ParameterType", p.Type.FullName),
						p.Value == null ? null : new XAttribute("Value", ToText(p.Value))));
				foreach (var f in r.CalculatedFields)
				{
					var fe = new XElement("CalculatedField");
					WriteProperties(fe, f);
					e.Add(fe);
				}
				foreach (var x in r.Extensions)
					e.Add(new XElement("Extension", new XAttribute("Key", x.Key), new XAttribute("Value", x.Value ?? "")));
				if (r.DataSource != null && r.Extensions.TryGetValue(DataExtension, out var name)
					&& SerializationService.Find(name) is IDataSerializer ser && ser.CanSerialize(r.DataSource, r))
					e.Add(new XElement("Data", new XAttribute("Serializer", name), new XAttribute("TypeName", r.DataSource.GetType().FullName),
						ser.Serialize(r.DataSource, r)));
			}
			foreach (var child in c.Controls)
				e.Add(ToXml(child));
			return e;
		}

		static void Apply(XRControl c, XElement e)
		{
			ReadProperties(e, c);
			foreach (var b in e.Elements("ExpressionBinding"))
				c.ExpressionBindings.Add(new ExpressionBinding((string)b.Attribute("EventName"), (string)b.Attribute("PropertyName"), (string)b.Attribute("Expression")));
			foreach (var b in e.Elements("DataBinding"))
				c.DataBindings.Add(new XRBinding((string)b.Attribute("PropertyName"), (bool)b.Attribute("Parameters") ? new ParametersDataSource() : null,
					(string)b.Attribute("DataMember"), (string)b.Attribute("FormatString")));
			if (c is XRLabel label && e.Element("Summary") is XElement s)
				ReadProperties(s, label.Summary);
			if (c is XtraReport r)
			{
				foreach (var p in e.Elements("Parameter"))
				{
					var type = Type.GetType((string)p.Attribute("ParameterType")) ?? typeof(string);
					var v = p.Attribute("Value");
					r.Parameters.Add(new Parameter { Name = (string)p.Attribute("Name"), Type = type, Value = v == null ? null : FromText(v.Value, type) });
				}
				foreach (var fe in e.Elements("CalculatedField"))
				{
					var f = new CalculatedField();
					ReadProperties(fe, f);
					r.CalculatedFields.Add(f);
				}
				foreach (var x in e.Elements("Extension"))
					r.Extensions[(string)x.Attribute("Key")] = (string)x.Attribute("Value");
				if (e.Element("Data") is XElement d && SerializationService.Find((string)d.Attribute("Serializer")) is IDataSerializer ser
					&& ser.CanDeserialize(d.Value, (string)d.Attribute("TypeName"), r))
					r.DataSource = ser.Deserialize(d.Value, (string)d.Attribute("TypeName"), r);
			}
			foreach (var ce in e.Elements("Control"))
			{
				var type = FindType((string)ce.Attribute("Type"));
				if (type == null || !typeof(XRControl).IsAssignableFrom(type))
					continue;
				var child = (XRControl)Activator.CreateInstance(type);
				Apply(child, ce);
				c.Controls.Add(child);
			}
		}
	}
}
