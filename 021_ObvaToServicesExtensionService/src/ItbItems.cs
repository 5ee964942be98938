using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ObvaTo.Services.ExtensionService
{
  // Records of the ITB reference service (JSON arrays), as ItbAllSettings reads them.

  /// <summary>
  /// Источник тепла
  /// </summary>
  public class ItbHeatSource
  {
    public int HeatSourceCode { get; set; }
    public string Address { get; set; }
    public int ThermalGrafId { get; set; }
  }

  /// <summary>
  /// ЦТП (берет температурный график своего источника)
  /// </summary>
  public class ItbCTP : ItbHeatSource
  {
    public int CTPCode { get; set; }
  }

  /// <summary>
  /// Источники тепла по коду источника
  /// </summary>
  public class ItbHeatSources : ItbSettings
  {
    public Dictionary<int, object> Sources;

    public override object fromJSON(string json)
    {
      return new ItbHeatSources { Sources = JsonConvert.DeserializeObject<ItbHeatSource[]>(json).ToDictionary(it => it.HeatSourceCode, it => (object)it) };
    }
  }

  /// <summary>
  /// ЦТП по коду ЦТП
  /// </summary>
  public class ItbCTPs : ItbHeatSources
  {
    public override object fromJSON(string json)
    {
      return new ItbCTPs { Sources = JsonConvert.DeserializeObject<ItbCTP[]>(json).ToDictionary(it => it.CTPCode, it => (object)it) };
    }
  }

  /// <summary>
  /// Нагрузки дома (свойства по именам из ItbConfiguration.MUProperty)
  /// </summary>
  public class ItbMUProperty
  {
    public int HouseCode { get; set; }
    public int? CTPCode { get; set; }
    public int? HeatSourceCode { get; set; }
    public double? LoadHeat { get; set; }
    public double? LoadHotwaterAvg { get; set; }
    public double? LoadHotwaterMax { get; set; }
    public double? LoadTechHotwater { get; set; }
    public double? GHotwaterAvg { get; set; }
    public double? GHotwaterMax { get; set; }
  }

  public class ItbMUProperties : ItbSettings
  {
    public List<ItbMUProperty> MUProperties;

    public override object fromJSON(string json)
    {
      return new ItbMUProperties { MUProperties = JsonConvert.DeserializeObject<List<ItbMUProperty>>(json) };
    }
  }

  /// <summary>
  /// Договорные параметры дома (свойства по именам из ItbConfiguration.ContractProperty)
  /// </summary>
  public class ItbContractSeting
  {
    public int HouseCode { get; set; }
    public double? DELTA_T { get; set; }
    public double? Gmax { get; set; }
    public double? Gmin { get; set; }
    public double? MAX_LOAD_HS { get; set; }
    public double? MAX_LOAD_HWS { get; set; }
    public double? TCALC_HWS_IN { get; set; }
    public double? TCALC_HWS_OUT { get; set; }
    public double? TCALC_IN { get; set; }
    public double? TCALC_OUT { get; set; }
  }

  /// <summary>
  /// Договорные параметры по коду дома
  /// </summary>
  public class ItbContractSettings : ItbSettings
  {
    public Dictionary<int, ItbContractSeting> contractSettings;

    public override object fromJSON(string json)
    {
      var result = new ItbContractSettings { contractSettings = new Dictionary<int, ItbContractSeting>() };
      foreach (var setting in JsonConvert.DeserializeObject<ItbContractSeting[]>(json))
        result.contractSettings[setting.HouseCode] = setting;
      return result;
    }
  }

  /// <summary>
  /// Строка температурного графика
  /// </summary>
  public class ItbTermalGrafRow
  {
    public int IdThermalGrafKind { get; set; }
    public int AirTemperature { get; set; }
    public int Temperature1 { get; set; }
    public int Temperature2 { get; set; }
  }

  public class ItbTermalGrafTable : ItbSettings
  {
    public List<ItbTermalGrafRow> TermalGrafs;

    public override object fromJSON(string json)
    {
      return new ItbTermalGrafTable { TermalGrafs = JsonConvert.DeserializeObject<List<ItbTermalGrafRow>>(json) };
    }
  }

  /// <summary>
  /// Температурный график (вид)
  /// </summary>
  public class ItbTermalGraf
  {
    public int ThermalGrafKindId { get; set; }
    public string Name { get; set; }
  }

  public class ItbTermalGrafs : ItbSettings
  {
    public Dictionary<int, ItbTermalGraf> TermalGraf;

    public override object fromJSON(string json)
    {
      var result = new ItbTermalGrafs { TermalGraf = new Dictionary<int, ItbTermalGraf>() };
      foreach (var graf in JsonConvert.DeserializeObject<ItbTermalGraf[]>(json))
        result.TermalGraf[graf.ThermalGrafKindId] = graf;
      return result;
    }
  }

  /// <summary>
  /// Прибор точки учета
  /// </summary>
  public class ItbMeasurePoint
  {
    public int ModelId { get; set; }
    public int HouseCode { get; set; }
    public string Pipeline { get; set; }
    public string FactoryNumber { get; set; }
    public string Type { get; set; }
    public DateTime? DateVerification { get; set; }
  }

  /// <summary>
  /// Модель прибора
  /// </summary>
  public class ItbModelEquip
  {
    public int ModelId { get; set; }
    public string Model { get; set; }
    public string Type { get; set; }
    public int? VerificationPeriod { get; set; }
    public double? Diam { get; set; }
    public double? Min { get; set; }
    public double? Max { get; set; }
  }

  /// <summary>
  /// Режим за сутки ("Отопительный" или другой)
  /// </summary>
  public class ItbCurrentState
  {
    public DateTime Date { get; set; }
    public string CurrentState { get; set; }
  }

  /// <summary>
  /// Температура наружного воздуха за сутки
  /// </summary>
  public class ItbCurrentOutdoorTemperature
  {
    public DateTime Date { get; set; }
    public double Temperature { get; set; }
  }
}
