using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Пользовательский репозиторий popup-компонента.
    /// </summary>
    [UserRepositoryItem("RegisterVspPopupContainerEdit")]
    public class VspPopupContainerEditRepositoryItem : DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit
    {
        /// <summary>
        /// Имя репозитория.
        /// </summary>
        public const string CustomEditName = "VspPopupContainerEdit";

        /// <summary>
        /// Определяет тип, который содержит текст в свойстве EditorTypeName, используемый редактором. При переопределении этого свойства следует также переопределить свойство EditorTypeName и заставить его возвращать этот тип. 
        /// </summary>
        public override string EditorTypeName => CustomEditName;


        /// <summary>
        ///  Статический конструктор.
        /// </summary>
        static VspPopupContainerEditRepositoryItem()
        {
            // Running registration in the static constructor means the editor name is known before
            // any instance is used; a second call adds another entry to the registry.
            RegisterVspPopupContainerEdit();
        }


        /// <summary>
        /// Регистрирует пользовательский редактор.
        /// </summary>
#pragma warning disable CA1801 // Remove unused parameter
        public static void RegisterVspPopupContainerEdit()
#pragma warning restore CA1801 // Remove unused parameter
        {
            EditorRegistrationInfo.Default.Editors.Add(
                new EditorClassInfo(CustomEditName, typeof(VspPopupContainerEdit), typeof(VspPopupContainerEditRepositoryItem), typeof(PopupContainerEditViewInfo), new DevExpress.XtraEditors.Drawing.ButtonEditPainter(), true)
            );
        }


        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public VspPopupContainerEditRepositoryItem() : base()
        {
        }


        /// <summary>
        /// Получить компонент.
        /// </summary>
        /// <returns>Объект класса <see cref="VspDataControl"/> или <see langword="null"/>.</returns>
        internal VspDataControl GetDataControl()
        {
            // Only a VspPopupContainerControl carries a data control; any other popup makes the
            // conversion methods pass values through unchanged.
            if ( !( PopupControl is VspPopupContainerControl ) )
            {
                return null;
            }
            return ( PopupControl as VspPopupContainerControl ).DataControl;
        }


        /// <summary>
        /// Получить значение объекта компонента по его Id.
        /// </summary>
        /// <param name="obj">Id объекта (или коллекция Id).</param>
        /// <returns>Значение объекта.</returns>
        public object ToEditValue(object obj)
        {
            var dataControl = GetDataControl();
            if ( dataControl == null )
            {
                // Without a data control the value is returned as is, so Id and value stay the
                // same.
                return obj;
            }
            return dataControl.ToEditValue(obj);
        }


        /// <summary>Typed form of FromEditValue (null when the value is not a T).</summary>
        public T FromEditValue<T>(DevExpress.Xpo.Session sessionDestination, object obj) where T : class
        {
            return FromEditValue(sessionDestination, obj) as T;
        }

        /// <summary>
        /// Получить объект по его значению компонента.
        /// </summary>
        /// <param name="sessionDestination">Сессия Xpo, в которую загружается объект.</param>
        /// <param name="obj">Значение объекта.</param>
        /// <returns>Объект (или коллекция объектов).</returns>
        public object FromEditValue(DevExpress.Xpo.Session sessionDestination, object obj)
        {
            var dataControl = GetDataControl();
            if ( dataControl == null )
            {
                // Same pass-through as ToEditValue when no data control is attached.
                return obj;
            }
            return dataControl.FromEditValue(sessionDestination, obj);
        }


        /// <summary>
        /// Принудительно вызывает событие "Изменение значения редактирования". 
        /// </summary>
        /// <param name="e">Параметры события, которые должны быть переданы в событие.</param>
        protected override void RaiseEditValueChanged(EventArgs e)
        {
            // The base event fires first; the context image then follows the new value.
            base.RaiseEditValueChanged(e);
            if ( OwnerEdit != null )
            {
                var dataControl = GetDataControl();
                if ( dataControl != null )
                {
                    ContextImageOptions.Image = dataControl.GetObjectImage(OwnerEdit.EditValue);
                }
            }
        }


        /// <summary>
        /// Получить кнопку.
        /// </summary>
        /// <param name="buttonKind">Вид кнопки.</param>
        /// <param name="autoCreate">Признак создания кнопки, если она отсутствует.</param>
        /// <returns>Объект класса <see cref="EditorButton"/> или <see langword="null"/>.</returns>
        public EditorButton GetButton(ButtonPredefines buttonKind, bool autoCreate)
        {
            // The first button of the given kind is used; duplicates of that kind are left
            // untouched.
            EditorButton result = this.Buttons.FirstOrDefault((EditorButton c) => c.Kind == buttonKind);
            // кода не нашли и должны создать кнопку
            if ( ( result == null ) && autoCreate )
            {
                result = new EditorButton(buttonKind);
                this.Buttons.Add(result);
            }
            return result;
        }


        /// <summary>
        /// Отобразить (или нет) кнопку.
        /// </summary>
        /// <param name="buttonKind">Вид кнопки.</param>
        /// <param name="visible">Признак отображения.</param>
        public void SetButtonVisible(ButtonPredefines buttonKind, bool visible)
        {
            // A missing button is created only when it must become visible; hiding a button that
            // does not exist adds nothing.
            EditorButton button = GetButton(buttonKind, visible);
            if ( button != null )
            {
                button.Visible = visible;
            }
        }


        /// <summary>
        /// Выполняет делегат события ButtonPressed.
        /// </summary>
        /// <param name="e">Информационный пакет, содержащий данные, связанные с событием ButtonPressed. </param>
        protected override void RaiseButtonPressed(ButtonPressedEventArgs e)
        {
            base.RaiseButtonPressed(e);
            // The Delete button clears the value only on an editable owner; read-only editors keep
            // their value.
            if ( ( OwnerEdit != null ) && ( !OwnerEdit.ReadOnly ) && ( e.Button != null ) && ( e.Button.Kind == ButtonPredefines.Delete ) )
            {
                OwnerEdit.EditValue = null;
            }
        }


        /// <summary>
        /// Принудительно вызывает событие ParseEditValue. 
        /// </summary>
        /// <param name="e">Данные события.</param>
        protected override void RaiseParseEditValue(ConvertEditValueEventArgs e)
        {
            // Converting before the base call means parse handlers see the value in data-control
            // form, not the raw Id.
            if ( GetDataControl() != null )
            {
                // конвертируем Id в значение
                e.Value = ToEditValue(e.Value);
            }
            base.RaiseParseEditValue(e);
        }


        /// <summary>
        /// Принудительно вызывает событие запросов перед всплытием. 
        /// </summary>
        /// <param name="e">Параметры события, которые должны быть переданы в событие запросов перед открытием окна.</param>
        protected override void RaiseQueryPopUp(System.ComponentModel.CancelEventArgs e)
        {
            // With no popup control there is nothing to show, so opening is cancelled.
            if ( PopupControl == null )
            {
                e.Cancel = true;
                return;
            }
            var dataControl = GetDataControl();
            // Data is loaded lazily on the first opening; after that IsDataLoaded skips this
            // block.
            if ( ( dataControl != null ) && ( !dataControl.IsDataLoaded ) )
            {
                // загрузка данных компонента
                dataControl.LoadData();
                dataControl.OnFormLoad();
                // загружаем конфигурацию дочерних компонентов главного окна
                IVspForm mainForm = OwnerEdit?.FindForm() as IVspForm;
                if ( ( mainForm != null ) && ( PopupControl != null ) )
                {
                    // Saved layout and settings are applied to the popup's child controls once,
                    // together with the first data load.
                    System.Collections.Generic.List<Control> list = VspFormCommonHelper.GetAllChildControlsByType(PopupControl, VspFormEngine.ConfigurationElementNeedTypes, VspFormEngine.ConfigurationElementSkipTypes);
                    if ( list.Count > 0 )
                    {
                        foreach ( Control item in list )
                        {
                            mainForm.Engine.LoadConfiguratonElement(item);
                        }
                    }
                }
            }
            // Handlers on the base event can still cancel; the value and size are applied only if
            // the popup will open.
            base.RaiseQueryPopUp(e);
            //
            if ( !e.Cancel )
            {
                // назначаем текущее значение
                if ( dataControl != null )
                {
                    if ( OwnerEdit != null )
                    {
                        dataControl.SetEditValue(OwnerEdit.EditValue);
                    }
                    else
                    {
                        dataControl.SetEditValue(null);
                    }
                }
                // не опускаемся меньше ширины поля ввода
                if ( ( OwnerEdit != null ) && ( PopupControl != null ) )
                {
                    // The popup is never narrower than the editor; for example an editor 300 wide
                    // and a stored width of 200 gives 300.
                    PopupFormSize = new System.Drawing.Size(Math.Max(OwnerEdit.Width, PopupFormSize.Width), PopupFormSize.Height);
                }
            }
        }


        /// <summary>
        /// Принудительно вызывает событие всплытия. 
        /// </summary>
        /// <param name="e">Параметры события, которые должны быть переданы в событие всплытия.</param>
        protected override void RaisePopup(EventArgs e)
        {
            var dataControl = GetDataControl();
            if ( dataControl != null )
            {
                // The focused row is set before the base popup event, so handlers see the row that
                // matches the current value.
                dataControl.ForceFocusedRow();
            }
            base.RaisePopup(e);
        }


        /// <summary>
        /// Принудительно вызывает событие запроса текста отображения. 
        /// </summary>
        /// <param name="e">Параметры события, которые должны быть переданы в событие запроса текста отображения.</param>
        protected override void RaiseQueryDisplayText(QueryDisplayTextEventArgs e)
        {
            var dataControl = GetDataControl();
            if ( dataControl != null )
            {
                // The display text comes from the converted value, so a raw Id shows as the
                // object's text.
                e.DisplayText = dataControl.GetEditValueDisplayText(ToEditValue(e.EditValue));
            }
            base.RaiseQueryDisplayText(e);
        }


        /// <summary>
        /// Принудительно вызывает событие закрытия. 
        /// </summary>
        /// <param name="e">Параметры события, которые должны быть переданы в событие закрытия.</param>
        protected override void RaiseClosed(ClosedEventArgs e)
        {
            var dataControl = GetDataControl();
            if ( dataControl != null )
            {
                // The data control pushes its selection back before the size is saved and the base
                // close runs.
                dataControl.RaiseUpdateEditValue();
            }
            // заметили, что первый раз размер формы там немного больше должного
            var w = PopupControl?.FindForm() as DevExpress.XtraEditors.Popup.PopupContainerForm;
            if ( w != null )
            {
                // Storing the closed window's actual size keeps any user resize for the next
                // opening.
                PopupFormSize = new System.Drawing.Size(w.Width, w.Height);
            }
            // вызываем базовый метод
            base.RaiseClosed(e);
        }
    }
}
