/*
 * Root of the value-source tree: GetValue yields one row's value, and GetFields gathers the names
 * a source reads, without duplicates.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
  public abstract class SchemeParamSourceBase
  {
    public abstract object GetValue(object row, bool isTotal);

    public List<string> GetFields()
    {
      var fields = new List<string>();
      OnFillFields(fields);
      return fields.Distinct().ToList();
    }

    protected virtual void OnFillFields(List<string> fields)
    {
    }
  }
}
