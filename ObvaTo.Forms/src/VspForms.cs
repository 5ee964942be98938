/*
 * Defines two plain holders: one pairs a form with a flag the caller supplies, and the other keeps
 * a combo's name with its popup width and height.
 */
using System.Windows.Forms;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Результат создания формы
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CreateFormResult<T> where T : Form, new()
    {
        public T Form { get; private set; }
        public bool IsNewForm { get; private set; }
        /// <summary>
        /// Both values are stored as given, and this class never changes them after construction.
        /// </summary>
        public CreateFormResult(T form, bool isNewForm)
        {
            Form = form;
            IsNewForm = isNewForm;
        }
    }

    public class VspFormConfigurationCombo
    {
        /// <summary>
        /// Наименование
        /// </summary>
        public string ComboName { get; set; }
        /// <summary>
        /// Ширина окна
        /// </summary>
        public int PopupWidth { get; set; }
        /// <summary>
        /// Высота окна
        /// </summary>
        public int PopupHeight { get; set; }
        public VspFormConfigurationCombo(string comboName)
        {
            ComboName = comboName;
            // Zero is also the int default, so a new instance starts with no popup size until the
            // setters are used.
            PopupWidth = 0;
            PopupHeight = 0;
        }
    }
}
