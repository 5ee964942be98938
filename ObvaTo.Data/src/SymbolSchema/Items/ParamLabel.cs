using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System.Drawing;
using System.Xml;

namespace ObvaTo.Data.SymbolSchema.Items
{
	/// <summary>
	/// Parameter label; every setting keeps its default below unless the matching XML element is
	/// present.
	/// </summary>
	public class ParamLabel : Label
	{
		/// <summary>
		/// Указывает на возможность записи параметра ТЛ из мнемосхемы
		/// </summary>
		public bool AllowWrite { get; set; }
		/// <summary>
		/// Указывает на возможность сохранения утавки в изменяемым параметрам ТЛ
		/// </summary>
		public bool AllowSave { get; set; }
		/// <summary>
		/// Указывает какой тип расчета необходимо сделать для нескольких параметров
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
		public TypeSummaryValue SummariValue { get; set; }
		public double? NGD { get; set; }
		public double? NAG { get; set; }
		public double? NRG { get; set; }
		/// <summary>
		/// Включен или выключен контроль критического повышения параметра
		/// </summary>
		public bool GDOnOff { get; set; }
		/// <summary>
		/// Включен или выключен контроль повышения параметра
		/// </summary>
		public bool AGOnOff { get; set; }
		/// <summary>
		/// Включен или выключен контроль критического занижения параметра
		/// </summary>
		public bool RGOnOff { get; set; }
		public bool ConvertMeasureUnit { get; set; }
		/// <summary>
		/// В какие едининцы измерения необходимо преобразовать текущий параметр ТЛ.
		/// Он будет преобразован только в пределах раздела к ФВ.
		/// </summary>
		public MeasureUnitTypeEnum MeasureUnit { get; set; }
		/// <summary>
		/// Выворачивает значениея по битам задом наперед, иначе просто не обрабатывает - работает только с дорожками состояния
		/// </summary>
		public bool ReversBits { get; set; }
		/// <summary>
		/// Номер разряда параметра ТЛ из дорожки состояния, начиная с 0. Работает только для состояния и раскладывает по битам
		/// </summary>
		public int BitNumber { get; set; }
		/// <summary>
		/// Default of two digits after the decimal point, used when the XML omits DotDigitCount.
		/// </summary>
		public int DotDigitCount { get; set; } = 2;
		public double? VGD { get; set; } = 100;
		public double? VAG { get; set; } = 100;
		public double? VRG { get; set; } = 100;
		/// <summary>
		/// StartValue is kept as raw text and is not parsed here.
		/// </summary>
		public string StartValue { get; set; } = "0";
		public string StartText { get; set; } = string.Empty;
		/// <summary>
		/// Разделитель результата - работает только если параметры множественные
		/// </summary>
		public string Separator { get; set; } = string.Empty;
		public string EndText { get; set; } = string.Empty;
		/// <summary>
		/// Использовать только символы которые отправляет сервер
		/// </summary>
		public bool UseSpServerUnit { get; set; } = true;
		/// <summary>
		/// Описывает формат представления параметра ТЛ
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
		public ParamFormat Format { get; set; } = ParamFormat.Decimal;
		/// <summary>
		/// Отображать только результат вычислений - без дополнительных символов
		/// </summary>
		public bool ViewOnlyResult { get; set; } = false;
		/// <summary>
		/// Стиль представления параметров ТЛ, не отображающихся на мнемосхеме
		/// </summary>
		public SchemaItemStyle StyleDisabled { get; set; } = new SchemaItemStyle(
			nameof(StyleDisabled), Color.FromArgb(255, 128, 128, 128), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold));
		/// <summary>
		/// Стиль представления параметров ТЛ с зафиксированными не критическими ошибками
		/// </summary>
		public SchemaItemStyle StyleNotCriticalError { get; set; } = new SchemaItemStyle(
			nameof(StyleNotCriticalError), Color.FromArgb(255, 255, 0, 255), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold));
		/// <summary>
		/// Стиль представления параметров ТЛ с зафиксированными критическими ошибками
		/// </summary>
		public SchemaItemStyle StyleCriticalError { get; set; } = new SchemaItemStyle(
			nameof(StyleCriticalError), Color.FromArgb(255, 128, 0, 128), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold));
		/// <summary>
		/// Стиль представления параметров ТЛ в обычном режиме
		/// </summary>
		public SchemaItemStyle StyleShowValue { get; set; } = new SchemaItemStyle(
			nameof(StyleShowValue), Color.FromArgb(255, 0, 0, 192), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold));
		/// <summary>
		/// Стиль представления параметров ТЛ с неверным форматом данных
		/// </summary>
		public SchemaItemStyle StyleBadFormat { get; set; } = new SchemaItemStyle(
			nameof(StyleBadFormat), Color.FromArgb(255, 255, 128, 255), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold));
		/// <summary>
		/// Стиль представления параметров ТЛ вне пределов установленных уставок критического повышения значения
		/// </summary>
		public SchemaItemStyle StyleHLDFormat { get; set; } = new SchemaItemStyle(
			nameof(StyleHLDFormat), Color.FromArgb(255, 192, 0, 0), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold));
		/// <summary>
		/// Стиль представления параметров ТЛ вне пределов установленных уставок повышения значения
		/// </summary>
		public SchemaItemStyle StyleHLAGFormat { get; set; } = new SchemaItemStyle(
			nameof(StyleHLAGFormat), Color.FromArgb(255, 255, 0, 0), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold));
		/// <summary>
		/// Стиль представления параметров ТЛ вне пределов установленных уставок критического занижения значения
		/// </summary>
		public SchemaItemStyle StyleHLRGFormat { get; set; } = new SchemaItemStyle(
			nameof(StyleHLRGFormat), Color.FromArgb(255, 255, 128, 128), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold));

		public ParamLabel()
		{
		}

		public override void Build(XmlNode node)
		{
			// Base settings are read first, so StyleNormal is filled in before GetStyle copies its
			// font.
			base.Build(node);

			// Each value is assigned only when its element has text; an empty element leaves the
			// default in place.
			if (node.SelectSingleNode("./DotDigitCount/text()") != null) DotDigitCount = int.Parse(node.SelectSingleNode("./DotDigitCount/text()").Value);
			if (node.SelectSingleNode("./AllowWrite/text()") != null) AllowWrite = bool.Parse(node.SelectSingleNode("./AllowWrite/text()").Value);
			if (node.SelectSingleNode("./AllowSave/text()") != null) AllowSave = bool.Parse(node.SelectSingleNode("./AllowSave/text()").Value);
			// SummariValue is stored as a number in the XML and cast without a range check, so
			// unknown numbers become undefined enum values.
			if (node.SelectSingleNode("./SummariValue/text()") != null) SummariValue = (TypeSummaryValue)int.Parse(node.SelectSingleNode("./SummariValue/text()").Value);
			// Threshold bounds go through StringHelper.StringToDouble, unlike the integer and
			// boolean fields, which use the invariant-free Parse methods.
			if (node.SelectSingleNode("./NGD/text()") != null) NGD = StringHelper.StringToDouble(node.SelectSingleNode("./NGD/text()").Value);

			if (node.SelectSingleNode("./VGD/text()") != null) VGD = StringHelper.StringToDouble(node.SelectSingleNode("./VGD/text()").Value);
			if (node.SelectSingleNode("./NAG/text()") != null) NAG = StringHelper.StringToDouble(node.SelectSingleNode("./NAG/text()").Value);
			if (node.SelectSingleNode("./VAG/text()") != null) VAG = StringHelper.StringToDouble(node.SelectSingleNode("./VAG/text()").Value);
			if (node.SelectSingleNode("./NRG/text()") != null) NRG = StringHelper.StringToDouble(node.SelectSingleNode("./NRG/text()").Value);
			if (node.SelectSingleNode("./VRG/text()") != null) VRG = StringHelper.StringToDouble(node.SelectSingleNode("./VRG/text()").Value);
			if (node.SelectSingleNode("./GDOnOff/text()") != null) GDOnOff = bool.Parse(node.SelectSingleNode("./GDOnOff/text()").Value);
			if (node.SelectSingleNode("./AGOnOff/text()") != null) AGOnOff = bool.Parse(node.SelectSingleNode("./AGOnOff/text()").Value);
			if (node.SelectSingleNode("./RGOnOff/text()") != null) RGOnOff = bool.Parse(node.SelectSingleNode("./RGOnOff/text()").Value);
			if (node.SelectSingleNode("./StartValue/text()") != null) StartValue = node.SelectSingleNode("./StartValue/text()").Value;
			if (node.SelectSingleNode("./StartText/text()") != null) StartText = node.SelectSingleNode("./StartText/text()").Value;
			// Separator is read from the Value attribute instead of text, so a separator made only
			// of whitespace survives XML loading.
			if (node.SelectSingleNode("./Separator/@Value") != null) Separator = node.SelectSingleNode("./Separator/@Value").Value;
			if (node.SelectSingleNode("./EndText/text()") != null) EndText = node.SelectSingleNode("./EndText/text()").Value;


			if (node.SelectSingleNode("./UseSpServerUnit/text()") != null) UseSpServerUnit = bool.Parse(node.SelectSingleNode("./UseSpServerUnit/text()").Value);
			if (node.SelectSingleNode("./ReversBits/text()") != null) ReversBits = bool.Parse(node.SelectSingleNode("./ReversBits/text()").Value);

			if (node.SelectSingleNode("./BitNumber/text()") != null) BitNumber = int.Parse(node.SelectSingleNode("./BitNumber/text()").Value);
			// Format is read from the Type attribute by enum member name, not by number; an
			// unknown name throws.
			if (node.SelectSingleNode("./Format/@Type") != null) Format = (ParamFormat)System.Enum.Parse(typeof(ParamFormat), node.SelectSingleNode("./Format/@Type").Value);

			if (node.SelectSingleNode("./ViewOnlyResult/text()") != null) ViewOnlyResult = bool.Parse(node.SelectSingleNode("./ViewOnlyResult/text()").Value);

			if (node.SelectSingleNode("./ConvertMeasureUnit/text()") != null) ConvertMeasureUnit = bool.Parse(node.SelectSingleNode("./ConvertMeasureUnit/text()").Value);
			// MeasureUnit text may be a member name or a number, as Enum.Parse accepts both.
			if (node.SelectSingleNode("./MeasureUnit/text()") != null) MeasureUnit = (MeasureUnitTypeEnum)System.Enum.Parse(typeof(MeasureUnitTypeEnum), node.SelectSingleNode("./MeasureUnit/text()").Value);

			// A style element replaces the whole default style, including its font; missing
			// colours fall back to grey, not to the default colours.
			if (node.SelectSingleNode("./StyleDisabled") != null) StyleDisabled = GetStyle(node, nameof(StyleDisabled));
			if (node.SelectSingleNode("./StyleCriticalError") != null) StyleCriticalError = GetStyle(node, nameof(StyleCriticalError));
			if (node.SelectSingleNode("./StyleNotCriticalError") != null) StyleNotCriticalError = GetStyle(node, nameof(StyleNotCriticalError));
			if (node.SelectSingleNode("./StyleShowValue") != null) StyleShowValue = GetStyle(node, nameof(StyleShowValue));
			if (node.SelectSingleNode("./StyleBadFormat") != null) StyleBadFormat = GetStyle(node, nameof(StyleBadFormat));
			if (node.SelectSingleNode("./StyleHLDFormat") != null) StyleHLDFormat = GetStyle(node, nameof(StyleHLDFormat));
			if (node.SelectSingleNode("./StyleHLAGFormat") != null) StyleHLAGFormat = GetStyle(node, nameof(StyleHLAGFormat));
			if (node.SelectSingleNode("./StyleHLRGFormat") != null) StyleHLRGFormat = GetStyle(node, nameof(StyleHLRGFormat));
		}

		private SchemaItemStyle GetStyle(XmlNode node, string styleName)
		{
			// Colours are hex ARGB integers, e.g. "FF0000C0" gives opaque blue 0,0,192; a value
			// without the alpha byte, such as "C0C0C0", yields a fully transparent colour.
			var backColor = (node.SelectSingleNode($"./{styleName}/BackColor/text()") != null) ? Color.FromArgb(int.Parse(node.SelectSingleNode($"./{styleName}/BackColor/text()").Value, System.Globalization.NumberStyles.AllowHexSpecifier)) : Color.FromArgb(255, 192, 192, 192);
			var foreColor = (node.SelectSingleNode($"./{styleName}/ForeColor/text()") != null) ? Color.FromArgb(int.Parse(node.SelectSingleNode($"./{styleName}/ForeColor/text()").InnerText, System.Globalization.NumberStyles.AllowHexSpecifier)) : Color.FromArgb(255, 192, 192, 192);
			// The font always comes from the base StyleNormal; these style elements in the XML
			// carry no font of their own.
			return new SchemaItemStyle(styleName, foreColor, backColor, StyleNormal.Font);
		}
	}
}
