/*
 * Connection settings for the ObvaTo3 external source, saved to and loaded from XML. A SourceType
 * attribute is always written. In Auto mode nothing else is stored or read; otherwise up to two
 * data-source child elements, SpDef and SpData, hold the server, database, user and a password
 * passed through CryptHelper. OnToXml and OnFromXml extend the base class's XML handling by
 * calling it first.
 */
using System;
using ObvaTo.Data;
using System.Xml.Linq;
using ObvaTo.Services;

namespace ObvaTo.External.ObvaTo3 {
	[VspContentIdent("Connection:ObvaTo3")]
	public class ExternalConnectionSettingsObvaTo3 : ExternalConnectionSettings {

		public ObvaTo3SourceTypeEnum SourceType { get; set; }
		public DataSourceConfiguration DataSourceSpDef { get; set; }
		public DataSourceConfiguration DataSourceSpData { get; set; }

		public ExternalConnectionSettingsObvaTo3() : base (ExternalConnectionTypeEnum.ObvaTo3) {
			SourceType = ObvaTo3SourceTypeEnum.Auto;
		}

		protected override void OnToXml(XElement xObject) {
			base.OnToXml(xObject);

			xObject.Add(new XAttribute("SourceType", (int) SourceType));
			if (SourceType != ObvaTo3SourceTypeEnum.Auto) {
				if (this.DataSourceSpDef != null) {
					xObject.Add(this.DataSourceToXml(this.DataSourceSpDef, "SpDef"));
				}

				if (this.DataSourceSpData != null) {
					// SpData is written only when its connection string differs from SpDef's, so
					// identical sources leave a single SpDef element, and reading then leaves
					// DataSourceSpData as it was.
					if (this.DataSourceSpDef == null || 
					    this.DataSourceSpDef.GetConnectionString() != this.DataSourceSpData.GetConnectionString()) {
						xObject.Add(this.DataSourceToXml(this.DataSourceSpData, "SpData"));
					}
				}
			}
		}

		protected override void OnFromXml(XElement xObject) {
			base.OnFromXml(xObject);
			
			// Requires a numeric SourceType attribute; DataSourceSpDef and DataSourceSpData are
			// only assigned when the mode is not Auto and the matching element exists.
			this.SourceType = (ObvaTo3SourceTypeEnum) int.Parse(xObject.Attribute("SourceType").Value);
			if (SourceType != ObvaTo3SourceTypeEnum.Auto) {
				XElement xElement;
				if ((xElement = xObject.Element("SpDef")) != null) {
					this.DataSourceSpDef = this.DataSourceFromXml(xElement, SourceType);
				}
				if ((xElement = xObject.Element("SpData")) != null) {
					this.DataSourceSpData = this.DataSourceFromXml(xElement, SourceType);
				}
			}
		}

		/// <summary>
		/// Writes only the non-blank fields as attributes; the password is stored as the output of
		/// CryptHelper.CryptStringToStringUTF8 with its second argument false, and
		/// DataSourceFromXml reads it back with true.
		/// </summary>
		private XElement DataSourceToXml(DataSourceConfiguration dataSource, string name) {
			XElement xDataSource = new XElement(name);
			if (!string.IsNullOrWhiteSpace(dataSource.Server)) {
				xDataSource.Add(new XAttribute("Server", dataSource.Server));
			}
			if (!string.IsNullOrWhiteSpace(dataSource.Database)) {
				xDataSource.Add(new XAttribute("Database", dataSource.Database));
			}
			if (!string.IsNullOrWhiteSpace(dataSource.User)) {
				xDataSource.Add(new XAttribute("User", dataSource.User));
			}
			if (!string.IsNullOrWhiteSpace(dataSource.Password)) {
				xDataSource.Add(new XAttribute("Password", CryptHelper.CryptStringToStringUTF8(dataSource.Password, false, true)));
			}

			return xDataSource;
		}

		private DataSourceConfiguration DataSourceFromXml(XElement xElement, ObvaTo3SourceTypeEnum sourceType) {
			var result = new DataSourceConfiguration();
			// Provider comes from the source type, not the XML; a type other than MsSql or
			// MsAccess leaves it at its default.
			switch (sourceType) {
				case ObvaTo3SourceTypeEnum.MsSql:
					result.Provider = "MSSqlServer";
					break;
				case ObvaTo3SourceTypeEnum.MsAccess:
					result.Provider = "MSAccess";
					break;
			}

			XAttribute xAttribute;
			if ((xAttribute = xElement.Attribute("Server")) != null) {
				result.Server = xAttribute.Value;
			}
			if ((xAttribute = xElement.Attribute("Database")) != null) {
				result.Database = xAttribute.Value;
			}
			if ((xAttribute = xElement.Attribute("User")) != null) {
				result.User = xAttribute.Value;
			}
			if ((xAttribute = xElement.Attribute("Password")) != null) {
				result.Password = CryptHelper.CryptStringToStringUTF8(xAttribute.Value, true, true);
			}

			return result;
		}
	}
}
