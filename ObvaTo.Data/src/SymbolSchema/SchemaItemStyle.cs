using System.Drawing;

namespace ObvaTo.Data.SymbolSchema
{
    /// <summary>
    /// Стиль элемента
    /// </summary>
    public class SchemaItemStyle
    {
        /// <summary>
        /// Родительский объект
        /// </summary>
        private ISchemaItemWithStyle _ParentObject;

        /// <summary>
        /// Имя стиля
        /// </summary>
        private string _Name;

        /// <summary>
        /// Цвет текста
        /// </summary>
        private Color _ForeColor;

        /// <summary>
        /// Цвет фона
        /// </summary>
        private Color _BackColor;

        /// <summary>
        /// Шрифт
        /// </summary>
        private Font _Font;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="pName">Имя стиля</param>
        /// <param name="pForeColor">Цвет текста</param>
        /// <param name="pBackColor">Цвет фона</param>
        /// <param name="pFont">Шрифт</param>
        public SchemaItemStyle(string pName, ISchemaItemWithStyle pParent, Color pForeColor, Color pBackColor, Font pFont)
        {
            // A null, empty or whitespace-only name is stored as an empty string, so Name starts
            // out non-null.
            _Name = string.Empty;
            if (!StringHelper.IsNullOrWhiteSpace(pName))
            {
                _Name = pName;
            }

            if (pParent != null)
            {
                _ParentObject = pParent;
            }

            _ForeColor = pForeColor;
            _BackColor = pBackColor;

            // A null font leaves _Font unset, so Font can return null.
            if (pFont != null)
            {
                _Font = pFont;
            }
        }

        /// <summary>
        /// Цвет текста
        /// </summary>
        /// <summary>
        /// Стиль без родительского объекта (элементы мнемосхемы в данных)
        /// </summary>
        public SchemaItemStyle(string pName, Color pForeColor, Color pBackColor, Font pFont)
            : this(pName, null, pForeColor, pBackColor, pFont)
        {
        }

        public Color ForeColor
        {
            get
            {
                return _ForeColor;
            }
            set
            {
                // The owner is notified only when the colour actually differs, so assigning the
                // current value raises no notification.
                if (_ForeColor != value)
                {
                    _ForeColor = value;
                    // Every change goes to the owner, but _ParentObject is set only when the
                    // constructor received a non-null parent; it stays null otherwise and this
                    // call then throws NullReferenceException.
                    _ParentObject.OnItemStyleChanged(this);
                }
            }
        }

        /// <summary>
        /// Цвет фона
        /// </summary>
        public Color BackColor
        {
            get
            {
                return _BackColor;
            }
            set
            {
                if (_BackColor != value)
                {
                    _BackColor = value;
                    _ParentObject.OnItemStyleChanged(this);
                }
            }
        }

        /// <summary>
        /// Имя стиля
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            // Unlike the other properties, renaming does not notify the owner and does not apply
            // the constructor's whitespace check, so null can be stored here.
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Шрифт
        /// </summary>
        public Font Font
        {
            get
            {
                return _Font;
            }
            set
            {
                // Font is compared by reference, so a different Font instance with identical
                // settings still counts as a change and notifies the owner.
                if (_Font != value)
                {
                    _Font = value;
                    _ParentObject.OnItemStyleChanged(this);
                }
            }
        }
    }
}
