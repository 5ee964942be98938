/*
 * Sets a parameter's unit name from its measure unit code, using the shared unit lookup.
 */
namespace ObvaTo.Data.Transport
{
  public static class TransportServiceHelper
  {
    public static bool FillDataParam(ParamDef param)
    {
      MeasureUnitInfo measureUnitInfo;
      if (MeasureUnitHelper.MeasureUnits.TryGetValue((MeasureUnitTypeEnum)param.MeasureUnitCode, out measureUnitInfo))
      {
        param.sUnit = measureUnitInfo.Name;
      }
      else
      {
        // An unknown code gets an empty unit name, and the method returns true in both cases.
        param.sUnit = "";
      }
      return true;
    }
  }
}
