/*
 * Holds skin settings, with preset defaults for the skin name and for skinning form titles;
 * Default is one shared instance.
 */
namespace ObvaTo
{
    public class VspClientConfigurationDesign
    {
        public string SkinPaletteName { get; set; }
        public string SkinName { get; set; } = "Office 2016 Colorful";
        public bool SkinFormTitles { get; set; } = true;


        public static VspClientConfigurationDesign Default { get; } = new VspClientConfigurationDesign();
    }
}
