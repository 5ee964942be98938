/*
 * Carries one symbol scheme (identity, equipment binding, data source, purpose group and template
 * XML) and moves it between a file and a DbSymbolScheme row. Load and Save dispatch on the
 * FileStore type. Files are read either as VspSymbolSchemeBag XML or, for PAUzelSchema and
 * VspSymbolScheme roots, through the FromAsoiXml import, but they are written only in the bag
 * format. In the database the template is stored as gzip-compressed UTF-16 text, and the CRC is
 * kept in a column so the sync helper can detect changed files.
 */
using DevExpress.Xpo;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
	public class SymbolSchemeInfo
	{
		public Guid Guid { get; set; }
		public string Name { get; set; }

		public bool IsSystem { get; set; }

		/// <summary>
		/// null - Не указанно отображаемое устройство
		/// </summary>
		public EquipTypeCodeEnum? EquipTypeCode { get; set; }

		public Guid? SchemeGuid { get; set; }

		/// <summary>
		/// Тип отображаемого параметра
		/// </summary>
		public TypeParameterViewSymbolSchemeEnum DataSource { get; set; }

		/// <summary>
		/// Группа устройств для использования данного шаблона
		/// </summary>
		public SetTypeEnum PurposeGroup { get; set; }

		/// <summary>
		/// Содержимое шаблона
		/// </summary>
		public string Template { get; set; }

		/// <summary>
		/// Cumputed (on save)
		/// </summary>
		public int? Crc { get; set; }

		/// <summary>
		/// Private, so instances come only from Creat, Load or the XML readers.
		/// </summary>
		private SymbolSchemeInfo()
		{

		}
		public static SymbolSchemeInfo Creat()
		{
			SymbolSchemeInfo result = new SymbolSchemeInfo() {
				Guid = System.Guid.NewGuid() 
			};
			return result;
		}

		public static SymbolSchemeInfo Load(FileStore store)
		{
			switch (store.Type)
			{
				case FileStoreTypeEnum.File:
					return LoadFromFile((string)store.Source);
				case FileStoreTypeEnum.Database:
					return LoadFromDb((DbSymbolScheme)store.Source);
				default:
					// Unlike Save, Load throws on an unknown store type.
					throw new Exception(string.Format("Неизвестный FileStoreTypeEnum - {0}", store.Type.ToString()));
			}
		}

		public DbEquipType GetDbEquipType(Session session)
		{
			if (EquipTypeCode.HasValue == true)
			{
				int code = (int)EquipTypeCode.Value;
				// Returns null when no code is set or when no row has that code; the query is
				// materialized before FirstOrDefault picks the first match.
				return session.Query<DbEquipType>().Where(it => it.Code == code).ToArray().FirstOrDefault();
			}
			return null;
		}

		public EquipTypeDef GetEquipTypeDef(Session session)
		{
			DbEquipType dbEquipType = GetDbEquipType(session);
			if (dbEquipType == null)
				return null;
			return EquipTypeDef.FromDb(dbEquipType);
		}

		private static SymbolSchemeInfo LoadFromDb(DbSymbolScheme dbSymbolScheme)
		{
			SymbolSchemeInfo result = new SymbolSchemeInfo()
			{
				Guid = Guid.ParseExact(dbSymbolScheme.Guid, "D"),
				Name = dbSymbolScheme.Name,
				IsSystem = dbSymbolScheme.IsSystem,
			};

			// A null equipment reference gives a null code, and a null scheme reference gives a
			// null SchemeGuid.
			result.EquipTypeCode = (EquipTypeCodeEnum?)dbSymbolScheme.EquipTypeId?.Code;
			result.SchemeGuid = dbSymbolScheme.SchemeId== null ? null: Guid.ParseExact(dbSymbolScheme.SchemeId.Guid, "D");

			result.DataSource = (TypeParameterViewSymbolSchemeEnum)dbSymbolScheme.DataSource;
			result.PurposeGroup = (SetTypeEnum)dbSymbolScheme.PurposeGroup;
			result.Crc = dbSymbolScheme.Crc;

			// Reverses SaveToDb: the gzip bytes are decompressed first, then decoded as UTF-16.
			result.Template = System.Text.Encoding.Unicode.GetString(dbSymbolScheme.Template.Decompress());
			return result;
		}
		private static SymbolSchemeInfo LoadFromFile(string filePath)
		{
			SymbolSchemeInfo result;
			using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
			{
				using (StreamReader sr = new StreamReader(fs, System.Text.Encoding.Default))
				{
					// The CRC is taken from the same open file stream after the XML has been
					// parsed from it.
					result = FromXml(XElement.Load(sr));
					result.Crc = ZipHelper.GetCrc32(fs);
				}
			}

			// FromAsoiXml results carry no Guid and may carry no name, so the file name and a new
			// Guid fill those gaps; for example, a nameless scheme in a file named pump.xml gets
			// the name pump.
			if (result.Name.IsNullOrWhiteSpace()==true)
				result.Name = Path.GetFileNameWithoutExtension(filePath);
			if (result.Guid==Guid.Empty)
				result.Guid=System.Guid.NewGuid();

			return result;
		}




     private static SymbolSchemeInfo FromXml(XElement xObject)
			{
      if(xObject.Name=="PAUzelSchema"||xObject.Name=="VspSymbolScheme")
        return FromAsoiXml(xObject);
			if (xObject.Name != "VspSymbolSchemeBag")
				throw new UserException("Не верный формат файла");
			XAttribute attribVersion = xObject.Attribute("Version");
			if (attribVersion != null)
			{
				Version version = Version.Parse(attribVersion.Value);
			}

			SymbolSchemeInfo result = new SymbolSchemeInfo();
			XElement xHeader = xObject.Element("Header");
			// Guid, Name, IsSystem, DataSource and PurposeGroup are required header elements. A
			// missing one throws NullReferenceException, and a malformed value throws from its
			// Parse call.
			result.Guid = Guid.ParseExact(xHeader.Element("Guid").Value, "D");
			result.Name = xHeader.Element("Name").Value;
			result.IsSystem = bool.Parse(xHeader.Element("IsSystem").Value);
			XElement xValue;
			if ((xValue = xHeader.Element("EquipTypeCode")) != null)
				result.EquipTypeCode = (EquipTypeCodeEnum)int.Parse(xValue.Value);
			if ((xValue = xHeader.Element("SchemeGuid")) != null)
				result.SchemeGuid = Guid.ParseExact(xValue.Value, "D");
			result.DataSource = (TypeParameterViewSymbolSchemeEnum)int.Parse(xHeader.Element("DataSource").Value);
			result.PurposeGroup = (SetTypeEnum)int.Parse(xHeader.Element("PurposeGroup").Value);
			// Only the first child element of Template is kept, as its XML text; if there is no
			// child, Template becomes null.
			result.Template = xObject.Element("Template").Elements().FirstOrDefault()?.ToString();
			return result;
		}



		private static SymbolSchemeInfo FromAsoiXml(XElement xObject)
			{
			SymbolSchemeInfo result = new SymbolSchemeInfo();
      #region Name

      // A missing or blank NameSchema leaves Name null, so LoadFromFile can fall back to the file
      // name.
      string strName=xObject.Element("NameSchema")?.Attribute("Value")?.Value;
      if (!strName.IsNullOrWhiteSpace()){
        result.Name=strName;
      }
      #endregion Name

      #region EquipType

      string strEquipType = xObject.Element("EquipType")?.Attribute("Value")?.Value;
			int nEquipType;
			// Only a positive numeric EquipType binds the scheme to equipment and sets its purpose
			// group to EquipType; otherwise both keep their defaults.
			if (strEquipType.IsNullOrWhiteSpace() == false && int.TryParse(strEquipType, out nEquipType) == true && nEquipType>0)
			{
				result.EquipTypeCode = (EquipTypeCodeEnum)nEquipType;
				result.PurposeGroup = SetTypeEnum.EquipType;
			}

      #endregion EquipType

      #region TypeArch

      string strTypeArch = xObject.Element("TypeArch")?.Attribute("Value")?.Value;
			int nTypeArch;
			// Any numeric TypeArch other than -1 is rejected. A missing, non-numeric or -1 value
			// takes the else branch below, which sets CurrentValue.
			if (strTypeArch.IsNullOrWhiteSpace() == false && int.TryParse(strTypeArch, out nTypeArch) == true && nTypeArch!=-1)
			{
        throw new UserException("Мнемосхема не поддерживаеться");
			}
			#endregion TypeArch
 			else
				result.DataSource = TypeParameterViewSymbolSchemeEnum.CurrentValue;


			// The whole imported root element is kept as the template.
			result.Template = xObject.ToString();
			return result;
		}



    public void Save(FileStore store)
    {
      // A store type other than File or Database is ignored without error.
      switch (store.Type)
      {
        case FileStoreTypeEnum.File:
          SaveToFile((string)store.Source);
          break;
        case FileStoreTypeEnum.Database:
          SaveToDb((DbSymbolScheme)store.Source);
          break;
      }
    }

    private void SaveToDb(DbSymbolScheme dbSymbolScheme)
    {      
      // ToXml parses Template first, so an invalid template throws before any column of the row is
      // changed.
      XElement xResult = ToXml();
      using (MemoryStream fs = new MemoryStream())
      {
        using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8))
        {
          sw.Write(xResult.ToString());
          sw.Flush();
          // Crc is computed over the UTF-8 bytes of the serialized bag, and that value is then
          // stored in the row.
          this.Crc = ZipHelper.GetCrc32(fs);
        }
      }

      DbEquipType equipType=null;
      if(this.EquipTypeCode.HasValue== true)
      {
        equipType = dbSymbolScheme.Session.Query<DbEquipType>().Where(c=>c.Code==((int)this.EquipTypeCode)).ToArray().FirstOrDefault();
        if( equipType==null){
          // A set EquipTypeCode with no matching row aborts the save, again before the row is
          // touched.
          throw new Exception(string.Format("Не удалось найти модель прибора (Code = {0})",((int)this.EquipTypeCode)));
        }
      }

			dbSymbolScheme.Guid = Guid.ToString("D");
			dbSymbolScheme.Name = Name;
			dbSymbolScheme.IsSystem = IsSystem;

			dbSymbolScheme.EquipTypeId = equipType;
			dbSymbolScheme.SchemeId = (SchemeGuid == null) ? null : SchemeHelper.GetScheme(dbSymbolScheme.Session, SchemeGuid.Value);

			dbSymbolScheme.DataSource = (int)DataSource;
			dbSymbolScheme.PurposeGroup = (int)PurposeGroup;
			dbSymbolScheme.Crc = this.Crc.Value;

			// Stored as gzip-compressed UTF-16 bytes; LoadFromDb expects exactly this encoding.
			dbSymbolScheme.Template = System.Text.Encoding.Unicode.GetBytes(this.Template).Compress();
		}

		private void SaveToFile(string filePath)
		{

			XElement xResult = ToXml();
			// FileMode.Create replaces any existing file at that path.
			using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
			{
				using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8))
				{
					sw.Write(xResult.ToString());
					return;
				}
			}
		}

		private XElement ToXml()
		{

			XElement xResult = new XElement("VspSymbolSchemeBag");
			xResult.Add(new XAttribute("Version", "1.0"));
			XElement xHeader = new XElement("Header");

			xHeader.Add(new XElement("Guid", Guid.ToString("D")));
			xHeader.Add(new XElement("Name", Name));
			xHeader.Add(new XElement("IsSystem", this.IsSystem));
			if (this.EquipTypeCode.HasValue == true)
				xHeader.Add(new XElement("EquipTypeCode", ((int)this.EquipTypeCode.Value).ToString()));
			if (this.SchemeGuid.HasValue == true)
				xHeader.Add(new XElement("SchemeGuid", SchemeGuid.Value.ToString("D")));
			xHeader.Add(new XElement("DataSource", (int)DataSource));
			xHeader.Add(new XElement("PurposeGroup", (int)PurposeGroup));

			xResult.Add(xHeader);
			// Template must parse as a single XML element; it is embedded as a child element, not
			// as escaped text.
			xResult.Add(new XElement("Template", XElement.Parse(this.Template)));
			return xResult;
		}
	}
}
