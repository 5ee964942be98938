using System.Drawing;

namespace ObvaTo.Data.Properties
{
    /// <summary>
    /// Ресурсы сборки. Изображения в репозитории отсутствуют: вместо них пустые заглушки нужного размера.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Логотип для отчетов (48x48), пустая заглушка.
        /// </summary>
        internal static Bitmap GallezaLogo_48x48 => new Bitmap(48, 48);
    }
}
