using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;

namespace ObvaTo.Drivers
{
	/// <summary>
	/// Reads one device archive file in the text form the data service's archive poll writes
	/// (DsEquipTaskPollArchivePart.CreateFile and SaveDataAsdt): a [Header] section of Name=Value
	/// lines, an optional [EquipSettings] section of one XML element a line, a [TableHeader]
	/// section whose Header= line holds the framed field names, and a [TableRows] section with
	/// one framed row a line, the row's time as its first value.
	/// </summary>
	public class AstFile : AdapterFile
	{
		public AstFile()
		{
		}

		public override ErrorEnum Load(Session session, VspLicense license, CommonProperties commonProperties, Stream stream)
		{
			Dictionary<string, string> header = new Dictionary<string, string>();
			List<XElement> settings = new List<XElement>();
			List<string> rows = new List<string>();
			string tableHeader = null;
			string section = null;

			// The stream is left open: the poll's part that wrote it closes it.
			using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Length == 0)
						continue;
					// Section names stand alone in brackets; rows start with a tab and settings with '<'.
					if (line.StartsWith("[") && line.EndsWith("]"))
					{
						section = line;
						continue;
					}
					switch (section)
					{
						case "[Header]":
							int i = line.IndexOf('=');
							header[line.Substring(0, i)] = line.Substring(i + 1);
							break;
						case "[EquipSettings]":
							settings.Add(XElement.Parse(line));
							break;
						case "[TableHeader]":
							if (line.StartsWith("Header="))
								tableHeader = line.Substring("Header=".Length);
							break;
						case "[TableRows]":
							rows.Add(line);
							break;
					}
				}
			}

			EquipTypeCodeEnum equipTypeCode = (EquipTypeCodeEnum)int.Parse(header["EquipTypeCode"]);
			EquipTypeInfo equipTypeInfo = EquipTypeHelper.FindEquipType(equipTypeCode);
			if (equipTypeInfo == null)
			{
				Equips.Add(CreateErrorEquip(ErrorEnum.UnknonwEquipType, $"Неизвестный тип прибора. Код типа: {(int)equipTypeCode}."));
				return ErrorEnum.Ok;
			}

			Driver driver = DriverHelper.GetDriver(equipTypeInfo.Code);
			if (driver == null)
			{
				Equips.Add(CreateErrorEquip(ErrorEnum.EquipTypeUnsupported, $"Неподдерживаемый тип прибора: \"{equipTypeInfo.Name}\"."));
				return ErrorEnum.Ok;
			}

			// Outside debug builds, only Release drivers are used, and Debug drivers when
			// AllowDebugEquips is set.
			if (VspGlobal.IsDebug == false &&
				driver.EquipTypeInfo.State != UsageStateEnum.Release)
			{
				if (!(driver.EquipTypeInfo.State == UsageStateEnum.Debug && commonProperties.AllowDebugEquips))
				{
					Equips.Add(CreateErrorEquip(ErrorEnum.EquipTypeUnsupported, $"Неподдерживаемый тип прибора: \"{equipTypeInfo.Name}\"."));
					return ErrorEnum.Ok;
				}
			}

			// The file names the polled device by its id.
			EquipDef equipDef = new EquipDef();
			equipDef.Id            = int.Parse(header["EquipId"]);
			equipDef.BusAddress    = driver.EquipTypeInfo.DefaultBusAddress;
			equipDef.EquipTypeCode = driver.EquipTypeInfo.Code;

			AsdvEquip equip = new AsdvEquip(driver, equipDef);
			equip.SerialNumber = header["SerialNumber"];
			Equips.Add(equip);

			// Settings are either the responses read during the poll (Request elements), which the
			// device type applies as the poll did, or the stored settings (Setting elements).
			List<RequestDef> responses = new List<RequestDef>();
			foreach (XElement setting in settings)
			{
				if (setting.Name == "Setting")
					equipDef.Settings[setting.Attribute("Name").Value] = setting.Attribute("Value").Value;
				else
					responses.Add(RequestDef.FromXml(setting));
			}
			if (responses.Count > 0)
				driver.EquipTypeInfo.ProcessEquipSettingResponses(new EquipSettingProcessInfo(EquipSettingProcessReasonEnum.ArchiveBegin, equipDef.Id, equipDef.Settings), responses);

			// A table with no fixed span takes its span from the device settings.
			TableInfo tableInfo = driver.EquipTypeInfo.Tables[int.Parse(header["TableParamId"])];
			ArchiveTable archiveTable = new ArchiveTable();
			archiveTable.TableInfoBag = tableInfo.Span == ArchiveTimeSpan.Empty
				? new TableInfoBag(tableInfo, tableInfo.EquipTypeInfo.GetTableSpan(equipDef.Settings, tableInfo))
				: new TableInfoBag(tableInfo);
			archiveTable.ArchiveHeaders = tableHeader == null ? new string[0] : ResponseData.GetValues(tableHeader);

			// A device type the licence excludes gets its table without rows, marked
			// LicenseExclusionEquipType.
			if (license.IsAllowedEquipType(driver.EquipTypeInfo.Code, ConnectionTypeEnum.Undefine))
			{
				// The drivers write the row time as "dd.MM.yyyy HH:mm:ss" in the Russian culture.
				foreach (string row in rows)
				{
					string[] values = ResponseData.GetValues(row);
					archiveTable.Rows.Add(new ArchiveTableRow(new ArchiveTimeStamp(archiveTable.TableInfoBag.UsedSpan, DateTime.ParseExact(values[0], "dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)), values));
				}
				archiveTable.Error = ErrorEnum.Ok;
			}
			else
			{
				archiveTable.Error = ErrorEnum.LicenseExclusionEquipType;
			}
			equip.ArchiveTables.Add(archiveTable);

			return ErrorEnum.Ok;
		}
	}
}
