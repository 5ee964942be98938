/*
 * Declares a public class in the forms namespace that has no members.
 */
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
  public class DictionaryData
  {
  }
}
