// Properties.Resources: the members the code reads (blank placeholders in resources/ObvaTo.DataReader.Properties.Resources.resx).
namespace ObvaTo.DataReader.Properties
{
  internal class Resources
  {
    private static global::System.Resources.ResourceManager resourceMan;

    internal static global::System.Resources.ResourceManager ResourceManager => resourceMan ??= new global::System.Resources.ResourceManager("ObvaTo.DataReader.Properties.Resources", typeof(Resources).Assembly);

    /// <summary>
    /// Reads the object stored under the name Application and casts it to SvgImage, so an entry of
    /// another type makes the cast throw.
    /// </summary>
    internal static global::DevExpress.Utils.Svg.SvgImage Application => (global::DevExpress.Utils.Svg.SvgImage)ResourceManager.GetObject(nameof(Application));
  }
}
