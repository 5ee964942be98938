using System.Drawing;
using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms {
    /// <summary>
    /// Предоставляет доступ к графическим ресурсам пользовательского интерфейса <see cref="ObvaTo.Forms"/>.
    /// </summary>
    public static class VspFormsResources {

		#region Свойства (общественные)
		#region Значки

		/// <summary>
		/// Предоставляет доступ к значку "Настройка параметров оборудования".
		/// </summary>
		/// <value>
		/// Свойство имеет значение типа <see cref="Bitmap"/>.
		/// </value>
		public static Bitmap Equip_Settings { get; set; } = Resources.Equip_Settings;
		#endregion
		#endregion
    }
}
