using System.Drawing;

namespace ObvaTo.Forms.Resources.Images
{
    /// <summary>
    /// Images of ObvaTo.Forms the designer files name (manifest resources "ObvaTo.Forms.Resources.Images.Action.*.png" of that assembly).
    /// </summary>
    internal static class Action
    {
        internal static Image Action_Ok => Load(nameof(Action_Ok));

        internal static Image Action_Cancel => Load(nameof(Action_Cancel));

        private static Image Load(string name)
        {
            using (var stream = typeof(VspForm).Assembly.GetManifestResourceStream($"ObvaTo.Forms.Resources.Images.Action.{name}.png"))
                return stream == null ? null : new Bitmap(Image.FromStream(stream));
        }
    }
}
