/*
 * Base type whose subclasses build a new instance from JSON text.
 */
namespace ObvaTo.Services.ExtensionService
{
  public abstract class ItbSettings
  {
    public abstract object fromJSON(string val);
  }
}
