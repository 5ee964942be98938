using Microsoft.Web.Administration;

namespace ObvaTo.Services
{
  /// <summary>
  /// Keeps its own manager per instance, so unlike the shared one it can be disposed with this
  /// object.
  /// </summary>
  [System.Reflection.Obfuscation]
  public class Iis8 : Iis7
  {
    #region Fields
    /// <summary>
    /// Интерфейс для работы со службой и сайтами IIS.
    /// </summary>
    private ServerManager serverManager;
    #endregion fields

    #region Properties

    /// <summary>
    /// Интерфейс для работы со службой и сайтами IIS.
    /// </summary>
    protected override ServerManager ServerManager
    {
      get
      {
        if (serverManager == null)
        {
          serverManager = new ServerManager();
        }
        return serverManager;
      }
    }
    #endregion Properties

    #region Constructors
    internal Iis8(string physicalPath) : base(physicalPath)
    {
    }
    #endregion Constructors

    #region Helpers
    /// <summary>
    /// The manager is disposed before the base drops the site, application and pool handles.
    /// </summary>
    protected override void OnDispose()
    {
      if (serverManager != null)
      {
        serverManager.Dispose();
        serverManager = null;
      }
      base.OnDispose();
    }
    #endregion Helpers
  }
}
