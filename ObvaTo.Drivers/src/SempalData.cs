/*
 * Carries a single untyped parameter list field with no behavior.
 */
using ObvaTo.Services;


namespace ObvaTo.Drivers
{
  internal class SempalData
  {
    internal object ParamList;
  }
}
