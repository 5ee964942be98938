/*
 * Builds a self-rendering HTML page for a measure scheme's parameter sheet. The constructor
 * rebinds the report object to the definition session. PrepareReport then loads the base report
 * template and the scheme, and fills the report parameters with a single-item parameters-sheet
 * table and the daily archive type. It prepares the report data and lets the AV_PROTOCOL field
 * collect its protocol from the resulting data set. ToHTML embeds that protocol as XML inside a
 * script element, and a browser-side StartUp function parses it on load and writes the whole sheet
 * with document.write.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO.Compression;
using ObvaTo.Data.SpDef;
using DevExpress.XtraReports.UI;

namespace ObvaTo.Data
{
	/// <summary>
	/// The only entry points are the constructor and ToHTML. The page needs a browser with
	/// scripting enabled: it uses DOMParser where present and the ActiveX XMLDOM object otherwise,
	/// and it writes a windows-1251 charset meta into the generated document.
	/// </summary>
	public class ReportHTML
	{
		/// <summary>
		/// Filled once at the end of PrepareReport and serialized on each ToHTML call.
		/// </summary>
		private AV_PROTOCOL PROTOCOL;
        /// <summary>
        /// Supplies both sessions used here: SessionSpDef for the report base, scheme and report
        /// object, and SessionSpData, which is cleared before the report data is prepared.
        /// </summary>
        VspDataSessionBase DataSession;
		/// <summary>
		/// This is the caller's object, not a copy. The constructor replaces its ReportObject, and
		/// PrepareReport overwrites its ReportTableInfo and ArchiveType, so the caller sees these
		/// changes.
		/// </summary>
		private ReportParameters ReportParam;

		/// <summary>
		/// ReportParam.ReportObject must be set and its Object must be a DbMeasureScheme, because
		/// PrepareReport reads the scheme id from it; otherwise that step throws a
		/// NullReferenceException. allowReportObjectData is only passed on to
		/// ReportHelper.PrepareReport.
		/// </summary>
		public ReportHTML(bool allowReportObjectData, VspDataSessionBase dataSession, ReportParameters repParameters)
		{
			// Created before PrepareReport, which fills it as its last step.
			PROTOCOL = new AV_PROTOCOL();

            DataSession = dataSession;
            ReportParam = repParameters;

            // When present, ReportObject is replaced by its CloneToSession result for
            // SessionSpDef, and the scheme lookup in PrepareReport uses that result.
            if (ReportParam.ReportObject != null)
            {
                ReportParam.ReportObject = ReportParam.ReportObject.CloneToSession(DataSession.SessionSpDef);
            }

            // All preparation runs inside the constructor, so a failure in loading the template,
            // scheme or data surfaces from here.
            PrepareReport(allowReportObjectData);
		}

		void PrepareReport(bool allowReportObjectData)
		{
			// The template comes from the base report found through SessionSpDef and stored in the
			// database. repFile is also handed to ReportHelper.PrepareReport together with the
			// report built from it.
			var repFile = ReportInfo.Load(FileStore.FromDatabase(ReportHelper.FindReportBase(DataSession.SessionSpDef)));
            // This report instance is first configured by CreateReport and then filled by
            // ReportHelper.PrepareReport.
            var rs = XtraReport.FromStream(repFile.Template, true);

			// Reads the scheme description file from the database by the report object's SchemeId.
			// The "as" cast yields null for any other object type.
			var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase((ReportParam.ReportObject.Object as DbMeasureScheme).SchemeId));
			// Describes one table, a parameters sheet of a measure scheme over all data sources,
			// with a single item built from the scheme info and a null first argument.
			var tableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.ParametersSheet, ReportObjectTypeEnum.MeasureScheme, ReportDataSourceEnum.All,
				new ReportItemInfo[] { new ReportItemInfo(null, schemeInfo) });
			var tableInfo = new ReportTableInfo(tableInfoSettings);
			// Stored on the shared parameters so that CreateReport and PrepareReport, which both
			// take ReportParam, see the table and the daily archive type.
			ReportParam.ReportTableInfo = tableInfo;
			ReportParam.ArchiveType = ArchiveTypeEnum.Day;

			// Configures the report from the parameters before any data is loaded, so it must run
			// after ReportTableInfo and ArchiveType are set above.
			ReportHelper.CreateReport(ReportParam, rs);

            // Clears SessionSpData before this report's data is prepared into it.
            VspDataHelper.Clear(DataSession.SessionSpData);
			// The data set is built from the same settings as the table info, so its layout
			// matches the single parameters-sheet table.
			var rds = ReportHelper.CreateReportDataSet(tableInfoSettings);
			// Fills the report and rds from the data session using repFile and ReportParam;
			// PROTOCOL reads rds next.
			ReportHelper.PrepareReport(allowReportObjectData, DataSession, rs, rds, repFile, ReportParam, true);

			// The cast requires CreateReportDataSet to return a ReportDataSetEquip for these
			// settings, otherwise an InvalidCastException is thrown. The protocol reads the
			// prepared data, so this call must stay after PrepareReport.
			PROTOCOL.Prepare(DataSession, ReportParam, (ReportDataSetEquip)rds);
		}

		/// <summary>
		/// Returns a page with an empty body: StartUp runs on load, parses the embedded AVProtocol
		/// XML and writes the sheet, and it writes nothing unless both AV_HEADER and AV_DATA exist.
		/// GTC escapes &lt; and &gt; unless its second argument is true. Empty consumer,
		/// subscriber, address, phone and responsible fields get a blank underlined placeholder.
		/// There are max(2, CHANNEL count) channel rows: row 0 shows device type and serial, row 1
		/// shows model and software version. Each existing channel adds GMIN..GMAX m3/h, or else
		/// IMPW l/imp, plus DU mm, so with no channels there are two rows with empty flow cells.
		/// </summary>
		public string ToHTML()
		{
			// For a RECORDS_CAP parameter whose ID holds "|"-separated alternatives, the script
			// uses the first alternative present in any RECORD, or the first one if none is. For
			// "a|b" with only b recorded, index 1 is kept in w and picks the matching NAME and
			// UNITS parts. dGminus and dVminus headers span two columns, dGplus and dVplus headers
			// are skipped, and only these four keep their units unbracketed. Record cells show
			// ERRORS on the left and VALUE on the right, with a centred VALUE in the first column.
			// RECORDS_SUM adds a total row. The totals table shows only parameters whose TOTAL is
			// "1", one row per TOTALS/TOTAL element.
			return @"<HTML>
			<HEAD>
			<meta http-equiv=""X-UA-Compatible"" content=""IE=EmulateIE9"" />
			<meta http-equiv=""content-type"" content=""text/html;"" />
			<TITLE></TITLE>
			<script id='AVProtocol' type='application/xml'>
			" + PROTOCOL.ToXml().ToString() + @"
			</script>
			<script>
			function dwrt(t){ document.write(t)}
						function rall(t, d, r) { return t.replace(new RegExp(d, ""g""), r)}
						function fsc(t) { return rall(rall(t, ""<"", ""&lt;""), "">"", ""&gt;"")}
						function GTC(t, d) { return t ? window.DOMParser ? d ? t.textContent : fsc(t.textContent) : d ? t.text : fsc(t.text) : """"}
						function GEBTN(t, d) { return t.getElementsByTagName(d)}
						function PREx(t, d) { if (t) for (j = 0; j < GEBTN(t, ""RECORD"").length; j++) if (GEBTN(GEBTN(t, ""RECORD"")[j], d)[0]) return !0; return !1}
						function StartUp() { var t, d, r, e, n = GTC(document.getElementById(""AVProtocol""), !0); if (window.DOMParser ? (parser = new DOMParser, t = parser.parseFromString(n, ""application/xml"")) : ((t = new ActiveXObject(""Microsoft.XMLDOM"")).async = !1, t.loadXML(n)),t){ var o = GEBTN(t, ""AV_HEADER"")[0], i = GEBTN(t, ""AV_DATA"")[0]; if (o && i) { var l = GEBTN(i, ""RECORDS_CAP"")[0], w = new Array, T = GEBTN(i, ""RECORDS"")[0], a = GEBTN(i, ""TOTALS"")[0], E = GEBTN(i, ""WORKCOUNTERS"")[0], p = GEBTN(i, ""RECORDS_SUM"")[0], s = GTC(GEBTN(o, ""PROTOCOLTYPE"")[0]), G = GTC(GEBTN(o, ""PROTOCOLMONTH"")[0]), b = GTC(GEBTN(o, ""DATAFROM"")[0]), N = GTC(GEBTN(o, ""DATATO"")[0]), g = GTC(GEBTN(o, ""CONSUMER"")[0]), B = GTC(GEBTN(o, ""ABONENT"")[0]), f = GTC(GEBTN(o, ""ADDRESS"")[0]), c = GTC(GEBTN(o, ""PHONE"")[0]), A = GTC(GEBTN(o, ""RESPONSIBLE"")[0]), C = GTC(GEBTN(o, ""TYPE"")[0]), h = GTC(GEBTN(o, ""SERIAL"")[0]), R = (GTC(GEBTN(o, ""VIRTUAL"")[0]), GTC(GEBTN(o, ""VNAME"")[0])), y = GTC(GEBTN(o, ""MODEL"")[0]), O = GTC(GEBTN(o, ""SWVER"")[0]), x = GTC(GEBTN(o, ""THVCONST"")[0]), m = GTC(GEBTN(o, ""QFORMULA"")[0]), M = GTC(GEBTN(o, ""QFORMULA2"")[0]), P = GEBTN(o, ""CHANNELS"")[0], v = 0, L = GEBTN(o, ""TEMPLATENAME"")[0] ? "" на "" + GTC(GEBTN(o, ""TEMPLATENAME"")[0]) : """", D = ""&nbsp;&emsp;&emsp;&nbsp;"", _ = ""&nbsp;&emsp;&emsp;&emsp;&emsp;&emsp;&emsp;&emsp;&emsp;&nbsp;""; for (P && GEBTN(P, ""CHANNEL"") && (v = GEBTN(P, ""CHANNEL"").length), dwrt(""<html><head>""), dwrt(""<meta http-equiv=Content-Type content='text/html; charset=windows-1251' />""), dwrt(""<meta name='author' content=' ' />""), dwrt(""<meta name='copyright' content=' ' />""), dwrt(""<title>"" + s + "" ведомость учёта тепловой энергии и теплоносителя за "" + G + L + ""</title>""), dwrt(""</head><body style='height:297mm;width:210mm;'>""), dwrt(""<div align='center'>""), dwrt(""<table width=680><tbody>""), dwrt(""<tr><td nowrap align='center' style='font-size:14pt;'>""), dwrt(""<b><u>"" + s + "" ведомость учёта тепловой энергии<br />и теплоносителя за "" + G + L + ""</u></b>""), dwrt(""</td></tr>""), dwrt(""<tr><td nowrap align='center' style='font-size:10pt;'>""), dwrt(""(с "" + b + "" по "" + N + "")""), dwrt(""</td></tr>""), dwrt(""<tr><td nowrap align='center' style='font-size:2pt;'>&nbsp;</td></tr>""), dwrt(""<tr><td nowrap align='center'>""), dwrt(""<table cellpadding='2' style='font-size:10pt;'><tbody>""), dwrt(""<tr>""), dwrt(""<td nowrap width='20%' align='left'><b>Потребитель:</b></td>""), dwrt(""<td nowrap width='100%' align='center' style='border:none;border-bottom:solid windowtext 1px;'><i>"" + (g || _) + ""</i></td>""), dwrt(""<td nowrap width='15%' align='left'><b>Абонент:</b></td>""), dwrt(""<td nowrap width='40%' align='center' style='border:none;border-bottom:solid windowtext 1px;'><i>"" + (B || _) + ""</i></td>""), dwrt(""</tr>""), dwrt(""<tr>""), dwrt(""<td nowrap width='20%' align='left'><b>Адрес потребителя:</b></td>""), dwrt(""<td nowrap width='100%' align='center' style='border:none;border-bottom:solid windowtext 1px;'><i>"" + (f || _) + ""</i></td>""), dwrt(""<td nowrap width='15%' align='left'><b>Телефон:</b></td>""), dwrt(""<td nowrap width='40%' align='center' style='border:none;border-bottom:solid windowtext 1px;'><i>"" + (c || _) + ""</i></td>""), dwrt(""</tr>""), dwrt(""<tr>""), dwrt(""<td nowrap width='20%' align='left'><b>Ответственное лицо:</b></td>""), dwrt(""<td nowrap width='100%' align='center' style='border:none;border-bottom:solid windowtext 1px;'><i>"" + (A || _) + ""</i></td>""), dwrt(""<td nowrap width='55%' align='left'></td>""), dwrt(""</tr>""), dwrt(""</tbody></table>""), dwrt(""</td></tr>""), dwrt(""<tr><td nowrap align='center' style='font-size:2pt;'>&nbsp;</td></tr>""), dwrt(""<tr><td nowrap align='center'>""), dwrt(""<table cellpadding='2'><tbody>""), r = 0; r < (2 < v ? v : 2); r++) { var u = """"; if (r + 1 <= v) { var z = GEBTN(P, ""CHANNEL"")[r]; GEBTN(z, ""GMIN"")[0] ? (u += GTC(GEBTN(z, ""GMIN"")[0]), GEBTN(z, ""GMAX"")[0] && (u += ""&nbsp;..&nbsp;"" + GTC(GEBTN(z, ""GMAX"")[0]) + ""&nbsp;м3/ч"")) : GEBTN(z, ""IMPW"")[0] && (u += GTC(GEBTN(z, ""IMPW"")[0]) + ""&nbsp;л/имп""),GEBTN(z, ""DU"")[0] && (u += (u ? D : """") + ""ДУ "" + GTC(GEBTN(z, ""DU"")[0]) + ""&nbsp;мм"")} switch (dwrt(""<tr style='font-size:10pt;'>""),r){case 0:dwrt(""<td nowrap width='10%' align='left'><b>Прибор:</b></td><td nowrap width='25%' align='left'>"" + C + ""</td>""),dwrt(""<td nowrap width='10%' align='left'><b>Сер.номер:</b></td><td nowrap width='100%' align='left'>"" + h + ""</td>""); break;case 1:dwrt(""<td nowrap width='10%' align='left'><b>Модель:</b></td><td nowrap width='5%' align='left'>"" + y + ""</td>""),dwrt(""<td nowrap width='10%' align='left'><b>Версия ПО:</b></td><td nowrap width='100%' align='left'>"" + O + ""</td>""); break; default:dwrt(""<td nowrap width='10%' align='left'></td><td nowrap width='25%' align='left'></td>""),dwrt(""<td nowrap width='10%' align='left'></td><td nowrap width='100%' align='left'></td>"")} dwrt(""<td nowrap width='10%' align='left'>""),r + 1 <= v && dwrt(""<b>Расход "" + (r + 1) + "":</b>""),dwrt(""</td>""),dwrt(""<td nowrap width='30%' align='left'>""),r + 1 <= v && dwrt(u),dwrt(""</td>""),dwrt(""</tr>"")} if (dwrt(""</tbody></table>""),dwrt(""</td></tr>""),dwrt(""<tr><td nowrap align='center' style='font-size:2pt;'>&nbsp;</td></tr>""),dwrt(""<tr><td nowrap align='left' style='font-size:10pt;'><b>""),R && dwrt(R + D),m && dwrt(""Q="" + m + D),M && dwrt(""Q2="" + M + D),x && dwrt(""Tхв.дог.="" + x + ""°C""),dwrt(""</b></td></tr>""),l){ for (dwrt(""<tr><td nowrap align='center' style='font-size:2pt;'>&nbsp;</td></tr>""), dwrt(""<tr><td>""), dwrt(""<table cellpadding=2 cellspacing=0 width='100%' style='font-size:10pt; border:solid windowtext 1px;border-color: #888888;'><tbody>""), dwrt(""<tr>""), d = 0; d < GEBTN(l, ""PARAMETER"").length; d++) { var S = GTC(GEBTN($= GEBTN(l, ""PARAMETER"")[d], ""ID"")[0]), U = GTC(GEBTN($, ""NAME"")[0]), I = GEBTN($, ""UNITS"")[0] ? """" : ""rowspan=2"", V = GEBTN($, ""UNITS"")[0] ? ""border-bottom:none;"" : """", H = """"; if (w[d] = 0,-1 != S.indexOf(""|"")){ var Q = 123456, X = S.split(""|""); for (e = 0; e < X.length; e++) PREx(T, X[e]) && (Q = Math.min(Q, e)); 123456 == Q && (Q = 0),w[d] = Q,S = S.split(""|"")[w[d]],U = -1 != U.indexOf(""|"") ? U.split(""|"")[Q] : U} ""dGminus"" != S && ""dVminus"" != S || (H = ""colspan=2"", V = """"),""dGplus"" != S && ""dVplus"" != S && dwrt(""<td nowrap "" + H + "" "" + I + "" align='center' valign='center' style='font-size:10pt; border:solid windowtext 1px;border-color: #888888;"" + V + ""'>"" + U + ""</td>"")} for (dwrt(""</tr>""), dwrt(""<tr>""), d = 0; d < GEBTN(l, ""PARAMETER"").length; d++) { U = GTC(GEBTN($= GEBTN(l, ""PARAMETER"")[d], ""NAME"")[0]),S = GTC(GEBTN($, ""ID"")[0]); var j = ""border-top:none;""; if (GEBTN($, ""UNITS"")[0]) { var F = GTC(GEBTN($, ""UNITS"")[0]); -1 != S.indexOf(""|"") && (S = S.split(""|"")[w[d]], U = -1 != U.indexOf(""|"") ? U.split(""|"")[w[d]] : U, F = -1 != F.indexOf(""|"") ? F.split(""|"")[w[d]] : F),""dGminus"" == S || ""dGplus"" == S || ""dVminus"" == S || ""dVplus"" == S ? j = """" : F = ""["" + F + ""]"",dwrt(""<td nowrap align='center' valign='center' style='font-size:10pt; border:solid windowtext 1px;border-color: #888888;"" + j + ""'>"" + F + ""</td>"")} } if (dwrt(""</tr>""), T)for (r = 0; r < GEBTN(T, ""RECORD"").length; r++) { dwrt(""<tr>""); var W = GEBTN(T, ""RECORD"")[r]; for (d = 0; d < GEBTN(l, ""PARAMETER"").length; d++) { -1 != (S = GTC(GEBTN($= GEBTN(l, ""PARAMETER"")[d], ""ID"")[0])).indexOf(""|"") && (S = S.split(""|"")[w[d]]); var k, Y = """", q = """"; GEBTN(W, S)[0] && (Y = GTC(GEBTN(k = GEBTN(W, S)[0], ""VALUE"")[0]), q = GTC(GEBTN(k, ""ERRORS"")[0])),"""" == Y && (Y = ""&nbsp;""),"""" == q && (q = ""&nbsp;""),dwrt(""<td nowrap valign='center' style='border:solid windowtext 1px;border-color: #888888;"" + (r ? ""border-top:none;"" : """") + (r < GEBTN(T, ""RECORD"").length - 1 ? ""border-bottom:none;"" : """") + ""'>""),dwrt(""<table cellpadding=0 cellspacing=0' width='100%' style='font-size:8pt; border:none;'><tbody>""),dwrt(""<tr>""),d ? (dwrt(""<td align='left'><b>"" + q + ""</b></td>""), dwrt(""<td>&nbsp;</td>""), dwrt(""<td align='right'>"" + Y + ""</td>"")) : dwrt(""<td align='center'>"" + Y + ""</td>""),dwrt(""</tr>""),dwrt(""</tbody></table>""),dwrt(""</td>"")} dwrt(""</tr>"")} if (p && p.childNodes.length) { for (dwrt(""<tr>""), d = 0; d < GEBTN(l, ""PARAMETER"").length; d++) -1 != (S = GTC(GEBTN($= GEBTN(l, ""PARAMETER"")[d], ""ID"")[0])).indexOf(""|"") && (S = S.split(""|"")[w[d]]),Y = """",d ? (GEBTN(p, S)[0] && (Y = GTC(GEBTN(p, S)[0])), """" == Y && (Y = ""&nbsp;"")) : Y = ""Итого:"",dwrt(""<td nowrap align='"" + (d ? ""right"" : ""center"") + ""' valign='center' style='font-size:8pt; border:solid windowtext 1px;border-color: #888888;'>"" + Y + ""</td>""); dwrt(""</tr>"")} dwrt(""</tbody></table>""),dwrt(""</td></tr>"")}
						if (E) { for (dwrt(""<tr><td nowrap align='center' style='font-size:2pt;'>&nbsp;</td></tr>""), dwrt(""<tr><td>""), dwrt(""<table cellpadding=5 cellspacing=0' style='font-size:10pt; border:none;'><tbody><tr>""), dwrt(""<td nowrap align='left' valign='center' style='font-size:10pt; border:none;'><br />T [ч]<br />Q [Гкал]</td>""), d = 0; d < GEBTN(E, ""COUNTER"").length; d++) { var K = GEBTN(E, ""COUNTER"")[d], J = GTC(GEBTN(K, ""NAME"")[0]), Z = Y = """"; GEBTN(K, ""VALUE"")[0] && (Y = GTC(GEBTN(K, ""VALUE"")[0])),"""" == Y && (Y = ""&nbsp;""),GEBTN(K, ""QVALUE"")[0] && (Z = GTC(GEBTN(K, ""QVALUE"")[0])),"""" == Z && (Z = ""&nbsp;""),dwrt(""<td nowrap align='center' valign='center' style='font-size:10pt; border:none;'>"" + J + ""<br />"" + Y + (d ? d == GEBTN(E, ""COUNTER"").length - 1 ? """" : "" +"" : "" ="") + ""<br />"" + Z + (d ? d == GEBTN(E, ""COUNTER"").length - 1 ? """" : "" +"" : "" ="") + ""</td>"")} dwrt(""</tr></tbody></table>""),dwrt(""</td></tr>"")}
						if (dwrt(""<tr><td nowrap align='center' style='font-size:2pt; '>&nbsp;</td></tr>""),dwrt(""<tr><td>""),dwrt(""<table cellpadding=2 cellspacing=0 width='100%' style='border:none;'><tbody>""),dwrt(""<tr>""),dwrt(""<td valign='top'>""),l){ for (dwrt(""<table cellpadding=2 cellspacing=0' style='font-size:10pt; border:solid windowtext 1px;border-color: #888888;'><tbody>""), dwrt(""<tr>""), d = 0; d < GEBTN(l, ""PARAMETER"").length; d++) U = GTC(GEBTN($= GEBTN(l, ""PARAMETER"")[d], ""NAME"")[0]),-1 != (S = GTC(GEBTN($, ""ID"")[0])).indexOf(""|"") && (S = S.split(""|"")[w[d]], U = -1 != U.indexOf(""|"") ? U.split(""|"")[w[d]] : U),GEBTN($, ""UNITS"")[0] ? U += ""<br />["" + (F = -1 != (F = GTC(GEBTN($, ""UNITS"")[0])).indexOf(""|"") && -1 != GTC(GEBTN($, ""ID"")[0]).indexOf(""|"") ? F.split(""|"")[w[d]] : F) + ""]"" : d || (U = ""Нарастающим<br />итогом на:""),GEBTN($, ""TOTAL"")[0] && ""1"" == GTC(GEBTN($, ""TOTAL"")[0]) && dwrt(""<td nowrap align='center' valign='center' style='font-size:10pt; border:solid windowtext 1px;border-color: #888888;"" + (d ? ""padding: 2pt 12pt 2pt 12pt;"" : """") + ""'>"" + U + ""</td>""); if (dwrt(""</tr>""),a)for (r = 0; r < GEBTN(a, ""TOTAL"").length; r++) { for (dwrt(""<tr>""), W = GEBTN(a, ""TOTAL"")[r], d = 0; d < GEBTN(l, ""PARAMETER"").length; d++) -1 != (S = GTC(GEBTN($= GEBTN(l, ""PARAMETER"")[d], ""ID"")[0])).indexOf(""|"") && (S = S.split(""|"")[w[d]]),GEBTN($, ""TOTAL"")[0] && ""1"" == GTC(GEBTN($, ""TOTAL"")[0]) && (Y = """", GEBTN(W, S)[0] && (Y = GTC(GEBTN(W, S)[0])), """" == Y && (Y = ""&nbsp;""), dwrt(""<td nowrap align='"" + (d ? ""right"" : ""center"") + ""' valign='center' style='font-size:10pt; border:solid windowtext 1px;border-color: #888888;'>"" + Y + ""</td>"")); dwrt(""</tr>"")} if (p && p.childNodes.length) { for (dwrt(""<tr>""), d = 0; d < GEBTN(l, ""PARAMETER"").length; d++) { var $; -1 != (S = GTC(GEBTN($= GEBTN(l, ""PARAMETER"")[d], ""ID"")[0])).indexOf(""|"") && (S = S.split(""|"")[w[d]]),GEBTN($, ""TOTAL"")[0] && ""1"" == GTC(GEBTN($, ""TOTAL"")[0]) && (Y = """", d ? (GEBTN(p, S)[0] && (Y = GTC(GEBTN(p, S)[0])), """" == Y && (Y = ""&nbsp;"")) : Y = ""Итого:"", dwrt(""<td nowrap align='"" + (d ? ""right"" : ""center"") + ""' valign='center' style='font-size:10pt; border:solid windowtext 1px;border-color: #888888;'>"" + Y + ""</td>""))} dwrt(""</tr>"")} dwrt(""</tbody></table>"")}
						dwrt(""</td>""),dwrt(""<td align='right' valign='top'>""),dwrt(""<table cellpadding=0 cellspacing=0' style='font-size:10pt; border:none;'><tbody>""),dwrt(""<tr><td>(&lt;)</td><td>&nbsp;</td><td>параметр &lt; min</td></tr>""),dwrt(""<tr><td>(&gt;)</td><td>&nbsp;</td><td>параметр &gt; max</td></tr>""),dwrt(""<tr><td>(X)</td><td>&nbsp;</td><td>обрыв датчика</td></tr>""),dwrt(""<tr><td>(T)</td><td>&nbsp;</td><td>delta_t &lt; min</td></tr>""),dwrt(""<tr><td>(R)</td><td>&nbsp;</td><td>перезапуск</td></tr>""),dwrt(""<tr><td>(C)</td><td>&nbsp;</td><td>коррекция часов</td></tr>""),dwrt(""<tr><td>(#)</td><td>&nbsp;</td><td>электропитание</td></tr>""),dwrt(""<tr><td>(E)</td><td>&nbsp;</td><td>функц.отказ</td></tr>""),dwrt(""</tbody></table>""),dwrt(""</td>""),dwrt(""</tr>""),dwrt(""</tbody></table>""),dwrt(""</td></tr>""),dwrt(""<tr><td nowrap align='center' style='font-size:12pt;'>&nbsp;</td></tr>""),dwrt(""<tr><td nowrap valign='bottom' align='right' width='100%' style='font-size:10pt; border:none'>"" + N + ""&nbsp;Подпись ________________________</td></tr>""),dwrt(""</tbody></table>""),dwrt(""</div>""),dwrt(""</body></html>"")}
				}
			}
			</script>
			</HEAD>
			<BODY onload=""StartUp()"">
			</BODY>
			</HTML>";
		}
	}
}
