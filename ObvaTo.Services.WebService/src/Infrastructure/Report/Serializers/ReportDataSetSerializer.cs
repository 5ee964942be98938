/*
 * Turns report DataSets into XML text with an embedded schema and rebuilds them from that text,
 * through the DevExpress IDataSerializer interface. Serialize accepts any ReportDataSet.
 * Deserialize creates the named type from the ObvaTo.Data assembly by reflection and reads the
 * schema and rows back into it. The fixed name list decides which type names may be deserialized.
 * Any failure is rethrown as a plain Exception that keeps only the original message.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using DevExpress.XtraReports.Native;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Infrastructure.Report.Serializers
{
	/*
	Простейший сериализатор, для сохранения, передачи и восстановления отчетов, построенных на основе класса DataSet.
	*/
	[System.Reflection.Obfuscation]
	class ReportDataSetSerializer : IDataSerializer
	{
		public const string Name = "ReportDataSetSerializer";
		static string _assembly = "ObvaTo.Data";

		/// <summary>
		/// CanDeserialize matches typeName exactly against these full names, so a type not listed
		/// here is refused.
		/// </summary>
		private string[] _names = new string[] {
						_assembly + ".ReportDataSet",
						_assembly + ".ReportDataSetBalance",
						_assembly + ".ReportDataSetEquip",
						_assembly + ".ReportDataSetEquipGroup",
						_assembly + ".ReportDataSetPassport",
						_assembly + ".ReportDataSetSummary",
						_assembly + ".ReportDataSetSummaryBase" };

		public bool CanSerialize(object data, object extensionProvider)
		{
			return data is ReportDataSet;
		}
		public string Serialize(object data, object extensionProvider)
		{
			try
			{
				if (data is ReportDataSet)
				{
					DataSet scheme = data as ReportDataSet;
					StringBuilder writer = new StringBuilder();
					XmlWriter xwriter = XmlWriter.Create(writer);
					// WriteSchema stores the table layout in the text, so Deserialize can rebuild
					// the tables with ReadSchema.
					scheme.WriteXml(xwriter, XmlWriteMode.WriteSchema);
					return writer.ToString();
				}

				// Reached only when data is not a ReportDataSet.
				return string.Empty;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		public bool CanDeserialize(string value, string typeName, object extensionProvider)
		{
			return _names.Contains(typeName);
		}
		public object Deserialize(string value, string typeName, object extensionProvider)
		{
			try
			{
				// Appending the assembly name gives a qualified name, for example
				// "ObvaTo.Data.ReportDataSetEquip, ObvaTo.Data".
				DataSet dataSet = (DataSet) Activator.CreateInstance(Type.GetType(typeName + ", " + _assembly));
				using (XmlReader reader = XmlReader.Create(new StringReader(value)))
				{
					dataSet.ReadXml(reader, XmlReadMode.ReadSchema);
				}

				return dataSet;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
	}
}
