using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using System.ComponentModel;
using System.Windows.Forms;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Компонент пользовательского интерфейса для ввода даты и времени.
    /// </summary>
    [ToolboxItem(true)]
    public class VspDateEdit : DateEdit
    {
        /// <summary>
        /// Registration runs when the type is first used so the designer and repositories can
        /// resolve the "VspDateEdit" name.
        /// </summary>
        static VspDateEdit()
        {
            VspDateEditRepositoryItem.RegisterVspDateEdit();
        }

        public VspDateEdit()
        {
        }

        /// <summary>
        /// Возвращает имя типа редактора.
        /// </summary>
        public override string EditorTypeName
        {
            get { return "VspDateEdit"; }
        }

        /// <summary>
        /// Репозиторий, соответствующий редактору.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new VspDateEditRepositoryItem Properties => base.Properties as VspDateEditRepositoryItem;

        /// <summary>
        /// Claims every key, so dialog keys such as Enter or Tab reach the editor instead of the
        /// form.
        /// </summary>
        public override bool IsNeededKey(KeyEventArgs e) => true;
    }

    /// <summary>
    /// Пользовательский репозиторный элемент для редактора DateEdit.
    /// </summary>
    [UserRepositoryItem("RegisterVspDateEdit")]
    public class VspDateEditRepositoryItem : RepositoryItemDateEdit
    {
        /// <summary>
        /// Имя репозиторного элемента редактора DateEdit.
        /// </summary>
        public const string CustomEditName = "VspDateEdit";

        /// <summary>
        /// Возвращает имя репозиторного элемента редактора DateEdit.
        /// </summary>
        public override string EditorTypeName
        {
            get { return CustomEditName; }
        }

        /// <summary>
        /// Both static constructors call registration, so the name may be added twice; the editor
        /// list has to tolerate a repeated entry.
        /// </summary>
        static VspDateEditRepositoryItem()
        {
            RegisterVspDateEdit();
        }

        /// <summary>
        /// Показывает, что вы зарегистрировали репозиторный элемент редактора
        /// и указали класс просмотра и класс раскраски для этого репозиторного элемента.
        /// </summary>
        public static void RegisterVspDateEdit()
        {
            // The registered name must equal EditorTypeName on both the editor and the repository
            // item, or the lookup fails.
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(CustomEditName, typeof(VspDateEdit), typeof(VspDateEditRepositoryItem), typeof(DateEditViewInfo), new ButtonEditPainter(), true));
        }
    }
}
