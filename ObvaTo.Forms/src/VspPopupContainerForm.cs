using DevExpress.XtraEditors.Popup;
using System.Drawing;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Выпадающая форма для компонента <see cref="VspPopupContainerEdit"/>.
    /// </summary>
    public class VspPopupContainerForm : PopupContainerForm
    {
        /// <summary>
        /// Минимальная ширина по умолчанию.
        /// </summary>
        public const int MinWidth = 50;

        /// <summary>
        /// Минимальная высота по умолчанию.
        /// </summary>
        public const int MinHeight = 50;


        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        /// <param name="ownerEdit">Компонент-хозяин.</param>
        public VspPopupContainerForm(VspPopupContainerEdit ownerEdit) : base(ownerEdit)
        {
            // Keeps a resize from shrinking the popup below 50 by 50.
            MinimumSize = new Size(VspPopupContainerForm.MinWidth, VspPopupContainerForm.MinHeight);
        }


        /// <summary>
        /// Проверить, что произошел клик мыши по внутреннему компоненту данного (группа компонентов).
        /// </summary>
        /// <param name="control">Компонент мыши.</param>
        /// <param name="mousePosition">Позиция курсора мыши.</param>
        /// <returns>True, если это компонент данного (группа компонентов), иначе - false.</returns>
        public override bool AllowMouseClick(Control control, Point mousePosition)
        {
            if ( control != null )
            {
                var form = control.FindForm();
                if ( form != null )
                {
                    // открывающая форма
                    if ( form is DevExpress.XtraBars.Forms.ControlForm )
                    {
                        if ( OwnerEdit != null )
                        {
                            // форма, вызвавшая открытие окна выбора
                            Control owner = null;
                            // A ControlForm belongs to a bar manager; the manager's form is the
                            // control that opened this menu or drop-down.
                            if ( ( ( form as DevExpress.XtraBars.Forms.ControlForm ).Manager != null ) && ( ( form as DevExpress.XtraBars.Forms.ControlForm ).Manager.Form != null ) )
                            {
                                owner = ( form as DevExpress.XtraBars.Forms.ControlForm ).Manager.Form;
                            }
                            if ( ( owner != null ) && ( OwnerEdit.Properties != null ) && ( OwnerEdit.Properties.PopupControl != null ) )
                            {
                                // компонент есть в окне ввода
                                if ( OwnerEdit.Properties.PopupControl.Controls.Find(owner.Name, true).Length > 0 )
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            // Any other click is left to the base popup's rule.
            return base.AllowMouseClick(control, mousePosition);
        }
    }
}
