/*
 * Pairs a scheme's main analysis settings with an optional summer set, and moves the pair between
 * database rows, XML and callers that look up settings by scheme event or poll data type. Summer
 * is filled only when SchemeHelper.IsHaveSeasons is true for the scheme's system type; otherwise
 * it stays null. Loading and saving both split stored rows into seasons by IsSummer through
 * GetSeasonSettings. Static helpers query stored rows across several schemes and count how many
 * rows before the start row an analysis needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{


	public class AnalysisSettingsTuple
	{
		public AnalysisSettings Main { get; private set; }
		public AnalysisSettings Summer { get; private set; }



		/// <summary>
		/// Main is read without a null check, so it must already be set, as FromDb and FromXml do;
		/// a scheme without seasons gives null for summer.
		/// </summary>
		public AnalysisSetting GetSetting(SchemeEventMeaning schemeEvent, bool isSummer) {
			return isSummer ? Summer?.GetSetting(schemeEvent) : Main.GetSetting(schemeEvent);
		}

		/// <summary>
		/// Returns null when the main set lacks the event, even if summer has it; a missing summer
		/// setting still yields a pair with a null summer part.
		/// </summary>
		public AnalysisSettingTuple GetSetting(SchemeEventMeaning schemeEvent) {
			AnalysisSetting mainSetting = Main.GetSetting(schemeEvent);
			AnalysisSetting summerSetting = Summer?.GetSetting(schemeEvent);
			return (mainSetting != null) ? new AnalysisSettingTuple(mainSetting, summerSetting) : null;
		}

		/// <summary>
		/// Only events the main set lists for the poll data type appear, each paired with the
		/// summer setting of the same event, which may be null.
		/// </summary>
		public List<AnalysisSettingTuple> GetSettings(PollDataTypeEnum pollData) {
			List<AnalysisSettingTuple> result = new List<AnalysisSettingTuple>();
			IEnumerable<AnalysisSetting> settings = Main.GetSettings(pollData);
			foreach(AnalysisSetting mainSetting in settings) {
				AnalysisSetting summerSetting = Summer?.GetSetting(mainSetting.SchemeEvent);
				result.Add(new AnalysisSettingTuple(mainSetting, summerSetting));
			}
			return result;
		}



		public static AnalysisSettingsTuple FromDb(DbMeasureScheme measureScheme, SchemeInfo scheme) {
			// Loads every stored row of this measuring scheme, both seasons, in one query.
			DbMeasureSchemeAnalysisSetting[] dbSettings = measureScheme.Session.Query<DbMeasureSchemeAnalysisSetting>().Where(it => it.MeasureSchemeId == measureScheme).ToArray();
			return FromDb(scheme, dbSettings);
		}

		
		public static AnalysisSettingsTuple FromDb(SchemeInfo scheme, IEnumerable<DbMeasureSchemeAnalysisSetting> dbSettings = null) {
			AnalysisSettingsTuple result = new AnalysisSettingsTuple();

			// A null dbSettings makes GetSeasonSettings return null, so AnalysisSettings.FromDb
			// receives null for the season.
			result.Main = AnalysisSettings.FromDb(scheme, GetSeasonSettings(dbSettings, isSummer: false));
			if(SchemeHelper.IsHaveSeasons(scheme.SystemType)) {
				result.Summer = AnalysisSettings.FromDb(scheme, GetSeasonSettings(dbSettings, isSummer: true));
			}

			return result;
		}

		public void ToDb(DbMeasureScheme measureScheme) {
			DbMeasureSchemeAnalysisSetting[] dbAnalysedSettings = measureScheme.Session.Query<DbMeasureSchemeAnalysisSetting>().Where(it => it.MeasureSchemeId == measureScheme).ToArray();

			Dictionary<SchemeEventMeaning, DbMeasureSchemeAnalysisSetting> dbSettingsMap;

			dbSettingsMap = GetSeasonSettings(dbAnalysedSettings, isSummer: false);
			Main.Save(measureScheme, isSummer: false, dbSettingsMap);
			// Every row still in the map once Save returns is deleted.
			dbSettingsMap.Values.ForEach(it => it.Delete());

			dbSettingsMap = GetSeasonSettings(dbAnalysedSettings, isSummer: true);
			// When Summer is null, Save is skipped and every stored summer row is deleted on the
			// next line.
			if(Summer != null) Summer.Save(measureScheme, isSummer: true, dbSettingsMap);
			dbSettingsMap.Values.ForEach(it => it.Delete());

		}

		public static Dictionary<SchemeEventMeaning, DbMeasureSchemeAnalysisSetting> GetSeasonSettings(IEnumerable<DbMeasureSchemeAnalysisSetting> dbSettings, bool isSummer) {
			// Returns null for null input; rows whose event SchemeEventMeaning.FromDb cannot build
			// are dropped, and two rows of one season with the same event make ToDictionary throw
			// ArgumentException.
			return dbSettings?
				.Where(it => it.IsSummer == isSummer)
				.Select(it => new { key = SchemeEventMeaning.FromDb(it), value = it })
				.Where(it => it.key != null)
				.ToDictionary(it => it.key, it => it.value);
		}
		



		public static AnalysisSettingsTuple FromXml(SchemeInfo scheme, XElement xObject) {
			AnalysisSettingsTuple result = new AnalysisSettingsTuple();

			// Starts from settings built with no database rows and overlays the Main element only
			// if present, so a missing element keeps those values.
			result.Main = AnalysisSettings.FromDb(scheme);
			if(xObject.TryGetElement("Main", out XElement xMain)) {
				result.Main.FromXml(xMain);
			}

			// A Summer element is ignored for schemes without seasons, while a seasonal scheme
			// gets summer settings even without one.
			if(SchemeHelper.IsHaveSeasons(scheme.SystemType)) {
				result.Summer = AnalysisSettings.FromDb(scheme);
				if(xObject.TryGetElement("Summer", out XElement xSummer)) {
					result.Summer.FromXml(xSummer);
				}
			}

			return result;
		}

		public XElement ToXml(string name) {
			XElement xObject = new XElement(name);

			XElement xMain = new XElement("Main");
			Main.ToXml(xMain);
			xObject.Add(xMain);

			// Summer is written only when present, matching FromXml, which reads it only for
			// seasonal schemes.
			if(Summer != null) {
				XElement xSummer = new XElement("Summer");
				Summer.ToXml(xSummer);
				xObject.Add(xSummer);
			}

			return xObject;
		}
		


		public static DbMeasureSchemeAnalysisSetting[] GetDbMeasureSchemeAnalysisSetting(DbMeasureScheme[] measureSchemes, bool isSummer, SchemeEventMeaning schemeEvent) {
			// Without this return, First() below would throw on an empty array.
			if(measureSchemes.Length == 0) {
				return new DbMeasureSchemeAnalysisSetting[0];
			}
			
			DbMeasureScheme[] main = null;
			DbMeasureScheme[] summer = null;
			// For a summer request, schemes without seasons contribute their main rows and
			// seasonal schemes their summer rows; otherwise every scheme contributes main rows.
			if(isSummer) {
				main = measureSchemes.Where(it => !SchemeHelper.IsHaveSeasons((SchemeSystemTypeEnum)it.SchemeId.SystemType)).ToArray();
				summer = measureSchemes.Where(it => SchemeHelper.IsHaveSeasons((SchemeSystemTypeEnum)it.SchemeId.SystemType)).ToArray();
			} else {
				main = measureSchemes;
				summer = new DbMeasureScheme[0];
			}

			short commonEvent = (short)(int)schemeEvent.CommonEvent.Type;
			// The scope All is stored as a null system type.
			short? scopeSystemType = (schemeEvent.Scope.SystemType == SchemeSystemTypeEnum.All) ? (short?)null : (short)(int)schemeEvent.Scope.SystemType;
			byte? scopeChannelType = (byte?)schemeEvent.Scope.Channel?.ChannelType;
			byte? scopeChannelNumber = (byte?)schemeEvent.Scope.Channel?.Number;
			bool? scopeChannelIsExclude = schemeEvent.Scope.Channel?.IsExclude;
			var SettingsByScheme = measureSchemes.First().Session.Query<DbMeasureSchemeAnalysisSetting>()
				.Where(it => (((main.Contains(it.MeasureSchemeId) && !it.IsSummer) || (summer.Contains(it.MeasureSchemeId) && it.IsSummer)) && it.CommonEvent == commonEvent
				));
			// Each scope part must match exactly: a null part selects only rows whose column is
			// null, not rows of any value.
			SettingsByScheme = scopeSystemType.HasValue ? SettingsByScheme.Where(it => ((short?)it.ScopeSystemType) == scopeSystemType.Value) : SettingsByScheme.Where(it => it.ScopeSystemType == null);
			SettingsByScheme = scopeChannelType.HasValue ? SettingsByScheme.Where(it => ((byte?)it.ScopeChannelType) == scopeChannelType.Value) : SettingsByScheme.Where(it => it.ScopeChannelType == null);
			SettingsByScheme = scopeChannelNumber.HasValue ? SettingsByScheme.Where(it => ((byte?)it.ScopeChannelNumber) == scopeChannelNumber.Value) : SettingsByScheme.Where(it => it.ScopeChannelNumber == null);
			SettingsByScheme = scopeChannelIsExclude.HasValue ? SettingsByScheme.Where(it => it.ScopeChannelIsExclude == scopeChannelIsExclude.Value) : SettingsByScheme.Where(it => it.ScopeChannelIsExclude == null);
			return SettingsByScheme.ToArray();
		}

		/// <summary>
		/// Получение количества строк, сохранявшихся пдо начальной строкой 
		/// </summary>
		public static int GetCountPreviousRows(IEnumerable<AnalysisSettingTuple> settings) {
			// Takes the largest count over every setting and both seasons, 0 for an empty
			// sequence; a leak setting in main and an out-of-average setting with Count 30 in
			// summer give 30.
			int result = 0;
			foreach(var setting in settings) {
				foreach(var isSummer in new[] { false, true }) {
					int countRow = GetCountPreviousRows(setting.GetSetting(isSummer));
					if (result < countRow) {
						result = countRow;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Получение количества строк, сохранявшихся пдо начальной строкой 
		/// </summary>
		public static int GetCountPreviousRows(AnalysisSetting analysisSetting) {
			// Null and disabled settings need no earlier rows.
			if (analysisSetting == null || !analysisSetting.Enable) {
				return 0;
			} 

			switch (analysisSetting.SchemeEvent.CommonEvent.EventGroupType) {
				case CommonEventGroupTypeEnum.OutOfAvgDay:
					// An OutOfAvgDay setting of another type falls through to 0.
					if (analysisSetting is AnalysisSettingOutOfAvg asOutOfAvg) {
						return asOutOfAvg.Count;
					}
					break;
				// Leak needs 12 * 2 - 1 = 23 rows.
				case CommonEventGroupTypeEnum.Leak:
					//утечек (-12:-12, 0:11);
					return 12 * 2 - 1;
				// Discharge needs 3 * 2 + 1 = 7 rows; unlisted event groups fall to 0.
				case CommonEventGroupTypeEnum.Discharge:
					//сбросов (-3:-3, 0:3);
					return 3 * 2 + 1;
			}

			return 0;
		}
    }



}
