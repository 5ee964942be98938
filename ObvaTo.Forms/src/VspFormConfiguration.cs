/*
 * Keeps per-form window settings and stores them in one XML file. VspFormConfigurationFile holds
 * one VspFormConfiguration per form type, keyed by the type's full name, and Load and Save convert
 * the whole set through FromXml and ToXml. Each configuration keeps one location per show type and
 * a list of named element layouts, rebuilt through VspContent. It also keeps a string dictionary
 * of settings, converted with TypeDescriptor in the invariant culture. The Get* methods add
 * missing entries only when asked to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Что форма сохраняет в конфигурации окон.
	/// </summary>
	public class VspFormConfigurationOptions
	{
		/// <summary>Сохранять положение и размер окна (и раскладку элементов).</summary>
		public bool SaveBounds { get; set; } = true;
	}

	/// <summary>
	/// Положение окна для одного способа показа.
	/// </summary>
	public class VspFormConfigurationLocation
	{
		/// <summary>
		/// Fixed at construction; GetLocation finds a location by this value.
		/// </summary>
		public VspFormShowTypeEnum ShowType { get; private set; }
		public string ScreenDeviceName { get; set; }
		public Point? Position { get; set; }
		public Size? Size { get; set; }
		public FormWindowState WindowState { get; set; } = FormWindowState.Normal;

		public VspFormConfigurationLocation(VspFormShowTypeEnum showType)
		{
			ShowType = showType;
		}
	}

	/// <summary>
	/// Настройки столбца таблицы или дерева.
	/// </summary>
	public class ConfigurationElementColumn
	{
		public string Name { get; private set; }
		public int? Width { get; set; }
		public bool Visible { get; set; }
		public int? VisibleIndex { get; set; }
		public FixedStyleEnum Fixed { get; set; }
		public SortOrder SortOrder { get; set; }
		public int? SortIndex { get; set; }

		public ConfigurationElementColumn(string name)
		{
			Name = name;
		}
	}

	[VspContentIdent(InitHelperOfForms.FormConfigurationGridControlContent)]
	public class VspFormConfigurationGridControl : ConfigurationElementWithColumns
	{
	}

	[VspContentIdent(InitHelperOfForms.FormConfigurationTreeListContent)]
	public class VspFormConfigurationTreeList : ConfigurationElementWithColumns
	{
	}

	[VspContentIdent(InitHelperOfForms.FormConfigurationSplitContainerControl)]
	public class VspFormConfigurationSplitContainerControl : ConfigurationElement
	{
		public int? SplitterPosition { get; set; }

		protected override void OnToXml(XElement xObject)
		{
			base.OnToXml(xObject);
			// The attribute is written only when set, and a missing attribute leaves the position
			// null on read, so an unset position round-trips as unset.
			if (SplitterPosition.HasValue)
				xObject.Add(new XAttribute("SplitterPosition", SplitterPosition.Value));
		}

		protected override void OnFromXml(XElement xObject)
		{
			base.OnFromXml(xObject);
			XAttribute xAttr = xObject.Attribute("SplitterPosition");
			if (xAttr != null)
				SplitterPosition = int.Parse(xAttr.Value);
		}
	}

	/// <summary>
	/// Конфигурация одной формы: положения окна, раскладки элементов и произвольные настройки.
	/// </summary>
	public class VspFormConfiguration
	{
		public string TypeName { get; private set; }
		public List<VspFormConfigurationLocation> Locations { get; private set; } = new List<VspFormConfigurationLocation>();
		public List<ConfigurationElement> Elements { get; private set; } = new List<ConfigurationElement>();
		public Dictionary<string, string> Settings { get; private set; } = new Dictionary<string, string>();

		public VspFormConfiguration(string typeName)
		{
			TypeName = typeName;
		}

		public VspFormConfigurationLocation GetLocation(VspFormShowTypeEnum showType, bool createIfDontExist)
		{
			// Returns null when no location exists for showType and createIfDontExist is false.
			// With true, the new location has WindowState Normal and no screen, position or size.
			var location = Locations.FirstOrDefault(c => c.ShowType == showType);
			if (location == null && createIfDontExist)
				Locations.Add(location = new VspFormConfigurationLocation(showType));
			return location;
		}

		public ConfigurationElement GetElementByName(string name)
		{
			return Elements.FirstOrDefault(c => c.Name == name);
		}

		public T GetElementByName<T>(string name, bool createIfDontExist) where T : ConfigurationElement, new()
		{
			// Matching uses both the name and the type T. Ask for a grid layout named "grid1"
			// while a tree layout of that name exists. Without create, the result is null. With
			// create, the tree entry is removed and an empty grid entry is added.
			var element = Elements.OfType<T>().FirstOrDefault(c => c.Name == name);
			if (element == null && createIfDontExist)
			{
				// Элемент того же имени, но другого типа заменяется.
				Elements.RemoveAll(c => c.Name == name);
				element = new T { Name = name };
				Elements.Add(element);
			}
			return element;
		}

		public T GetSettingValue<T>(string name, T defaultValue = default)
		{
			// A missing key, a null value or a failed conversion all return defaultValue. For
			// example, a stored "abc" read as int gives defaultValue instead of throwing.
			if (Settings.TryGetValue(name, out string value) && value != null)
			{
				try
				{
					return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
				}
				catch
				{
				}
			}
			return defaultValue;
		}

		public void SetSettingValue<T>(string name, T value)
		{
			// A null value deletes the key, so a later GetSettingValue returns its default. Any
			// other value is stored as its invariant-culture string.
			if (value == null)
				Settings.Remove(name);
			else
				Settings[name] = TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value);
		}

		internal XElement ToXml()
		{
			// Builds one Form element with a Location child per entry, plus Elements and Settings
			// children only when they are non-empty. FromXml reads the same shape back.
			var xForm = new XElement("Form", new XAttribute("Type", TypeName));
			foreach (var location in Locations)
			{
				// ShowType and WindowState are written as enum names, the form that FromXml parses
				// with Enum.Parse.
				var xLocation = new XElement("Location", new XAttribute("ShowType", location.ShowType), new XAttribute("WindowState", location.WindowState));
				if (location.ScreenDeviceName != null)
					xLocation.Add(new XAttribute("Screen", location.ScreenDeviceName));
				if (location.Position.HasValue)
				{
					xLocation.Add(new XAttribute("X", location.Position.Value.X));
					xLocation.Add(new XAttribute("Y", location.Position.Value.Y));
				}
				if (location.Size.HasValue)
				{
					xLocation.Add(new XAttribute("Width", location.Size.Value.Width));
					xLocation.Add(new XAttribute("Height", location.Size.Value.Height));
				}
				xForm.Add(xLocation);
			}
			if (Elements.Count > 0)
				xForm.Add(new XElement("Elements", Elements.Select(c => c.ToXml())));
			if (Settings.Count > 0)
				xForm.Add(new XElement("Settings", Settings.Select(c => new XElement("Setting", new XAttribute("Name", c.Key), new XAttribute("Value", c.Value)))));
			return xForm;
		}

		internal static VspFormConfiguration FromXml(XElement xForm)
		{
			// A missing Type or ShowType attribute, or an unparsable value, throws here. When
			// called from Load, that exception ends in a false result.
			var configuration = new VspFormConfiguration(xForm.Attribute("Type").Value);
			XAttribute xAttr;
			foreach (var xLocation in xForm.Elements("Location"))
			{
				var location = new VspFormConfigurationLocation((VspFormShowTypeEnum)Enum.Parse(typeof(VspFormShowTypeEnum), xLocation.Attribute("ShowType").Value));
				if ((xAttr = xLocation.Attribute("WindowState")) != null)
					location.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), xAttr.Value);
				location.ScreenDeviceName = xLocation.Attribute("Screen")?.Value;
				// Position and size are restored only when both values of their pair are present.
				// A lone X or Width leaves the value null.
				if (xLocation.Attribute("X") != null && xLocation.Attribute("Y") != null)
					location.Position = new Point(int.Parse(xLocation.Attribute("X").Value), int.Parse(xLocation.Attribute("Y").Value));
				if (xLocation.Attribute("Width") != null && xLocation.Attribute("Height") != null)
					location.Size = new Size(int.Parse(xLocation.Attribute("Width").Value), int.Parse(xLocation.Attribute("Height").Value));
				configuration.Locations.Add(location);
			}
			var xElements = xForm.Element("Elements");
			if (xElements != null)
			{
				foreach (var xElement in xElements.Elements())
				{
					// Элементы незарегистрированных типов пропускаются.
					if (VspContent.GetContentObjectType(xElement) != null)
						configuration.Elements.Add((ConfigurationElement)VspContent.FromXml(xElement));
				}
			}
			var xSettings = xForm.Element("Settings");
			if (xSettings != null)
			{
				foreach (var xSetting in xSettings.Elements("Setting"))
					configuration.Settings[xSetting.Attribute("Name").Value] = xSetting.Attribute("Value").Value;
			}
			return configuration;
		}
	}

	/// <summary>
	/// Файл конфигурации окон (VspFormConfiguration.cfg рядом с конфигурацией клиента).
	/// </summary>
	public class VspFormConfigurationFile
	{
		private const string RootName = "VspFormConfiguration";
		private const string FileName = "VspFormConfiguration.cfg";

		private readonly Dictionary<string, VspFormConfiguration> forms = new Dictionary<string, VspFormConfiguration>();

		private static string FilePath => VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.UserPath), FileName);

		/// <summary>
		/// Нет файла - пустая конфигурация и true; ошибка чтения - false.
		/// </summary>
		public bool Load()
		{
			try
			{
				// The dictionary is cleared first, so after a false result no entries from before
				// the call remain. An exception partway through can leave the forms read up to
				// that point.
				forms.Clear();
				if (File.Exists(FilePath))
				{
					XElement root = XElement.Load(FilePath);
					// A file whose root is not VspFormConfiguration counts as a read error.
					if (root.Name != RootName)
						return false;
					XElement xForms = root.Element("Forms");
					if (xForms != null)
					{
						foreach (XElement xForm in xForms.Elements("Form"))
						{
							var configuration = VspFormConfiguration.FromXml(xForm);
							// When two Form entries share a Type, the later one wins.
							forms[configuration.TypeName] = configuration;
						}
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool Save()
		{
			try
			{
				// The file is rewritten from the whole dictionary on each call. Any exception,
				// such as an unwritable folder, gives false.
				new XElement(RootName, new XElement("Forms", forms.Values.Select(c => c.ToXml()))).Save(FilePath);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public VspFormConfiguration GetFormConfiguration(Type typeOfForm, bool createIfDontExist)
		{
			// Keyed by the type's FullName. Without createIfDontExist, an unknown type returns
			// null.
			if (!forms.TryGetValue(typeOfForm.FullName, out var configuration) && createIfDontExist)
				forms.Add(typeOfForm.FullName, configuration = new VspFormConfiguration(typeOfForm.FullName));
			return configuration;
		}
	}
}
