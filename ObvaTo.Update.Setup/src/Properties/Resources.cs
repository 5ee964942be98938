// Properties.Resources: the resource manager the wizard reads its licence text from (resources/ObvaTo.Update.Setup.Properties.Resources.resx).
namespace ObvaTo.Update.Setup.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager => resourceMan ??= new global::System.Resources.ResourceManager("ObvaTo.Update.Setup.Properties.Resources", typeof(Resources).Assembly);
    }
}
