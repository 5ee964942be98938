/*
 * The only member, AvgByHourAndMax, implicitly gets 0, which is also the enum's default value.
 */
namespace ObvaTo.Data
{
  public enum ReportFieldAggregateTypeEnum
  {
    AvgByHourAndMax
  }
}
