/*
 * Provides a DevExpress memo editor that can be made to act as a single-line box through the
 * AllowMultiLines flag on its repository item. Both classes' static constructors call
 * RegisterVspMemoEdit, so the editor name is registered with DevExpress before either type is
 * used. The editor installs its own mask box and swallows Enter when the flag is off. The mask box
 * catches paste messages in that mode, strips newlines from the clipboard text, and passes it to
 * PasteWithLimit, which trims it to the room MaxLength leaves once the selection is replaced.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using System.ComponentModel;

namespace ObvaTo.Forms
{
    [UserRepositoryItem("RegisterVspMemoEdit")]
    public class RepositoryItemVspMemoEdit : RepositoryItemMemoEdit
    {
        static RepositoryItemVspMemoEdit()
        {
            RegisterVspMemoEdit();
        }

        public RepositoryItemVspMemoEdit() : base()
        {
        }

        public const string CustomEditName = "VspMemoEdit";
        /// <summary>
        /// This must equal the name registered below so DevExpress can map the name to the editor,
        /// item, view-info and painter types.
        /// </summary>
        public override string EditorTypeName { get { return CustomEditName; } }


        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool AllowMultiLines { get; set; } = true;


        public static void RegisterVspMemoEdit() 
        {
            Image img = null;
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(CustomEditName,
                typeof(VspMemoEdit), typeof(RepositoryItemVspMemoEdit),typeof(MemoEditViewInfo),
                new MemoEditPainter(), true, img));
        }

        public override void Assign(RepositoryItem item)
        {
            // Begin/EndUpdate bracket the copy, and the finally block ensures EndUpdate still runs
            // if base.Assign throws.
            BeginUpdate();
            try
            {
                base.Assign(item);
                RepositoryItemVspMemoEdit source = item as RepositoryItemVspMemoEdit;
                // A source of another item type still supplies the base settings, and
                // AllowMultiLines keeps its current value.
                if (source != null)
                {
                    AllowMultiLines = source.AllowMultiLines;
                }
            }
            finally
            {
                EndUpdate();
            }
        }
    }

    [ToolboxItem(true)]
    public class VspMemoEdit : MemoEdit
    {
        static VspMemoEdit()
        {
            RepositoryItemVspMemoEdit.RegisterVspMemoEdit();
        }

        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public new RepositoryItemVspMemoEdit Properties
        {
            // Yields null if the base item is not a RepositoryItemVspMemoEdit.
            get { return base.Properties as RepositoryItemVspMemoEdit; }
        }

        public override string EditorTypeName { get { return RepositoryItemVspMemoEdit.CustomEditName; } }

        protected override TextBoxMaskBox CreateMaskBoxInstance()
        {
            // Supplying this mask box routes WM_PASTE through the newline-stripping handler.
            return new VspTextBoxMaskBox(this);
        }
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Чтобы при не многострочном режиме не добавлялись переносы строк
            if(e.KeyCode == System.Windows.Forms.Keys.Enter && !this.Properties.AllowMultiLines)
            {
                // Setting both flags keeps the key from reaching the text box, so no line break is
                // inserted; in multiline mode Enter falls through to the base.
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
            base.OnKeyDown(e);

        }

        // В основе принцип, что мы часть вставляем и обрезаем от длины доступной длины, учитывая выделение 
        // https://stackoverflow.com/a/23321682
        public void PasteWithLimit(string text)
        {
            // A MaxLength of 0 means no limit, so the text is pasted whole.
            if(Properties.MaxLength == 0)
            {
                MaskBox.Paste(text);
                return;
            }
            // Если есть выделение, то не учитываем текст, который мы удалим из выделения

            int length = Text != null ? Text.Length - SelectionLength : 0;
            // Example: MaxLength 10, Text of 8 chars with 3 selected gives length 5, so pasting
            // "123456789" inserts "12345"; with no room left nothing is pasted.
            if (length < Properties.MaxLength)
                MaskBox.Paste(text.Substring(0, Math.Min(text.Length, Properties.MaxLength - length)));
        }
    }

    class VspTextBoxMaskBox : TextBoxMaskBox
    {
        // http://msdn.microsoft.com/en-us/library/ms632629.aspx
        const int WM_PASTE = 0x0302;
        public VspTextBoxMaskBox(TextEdit owner) : base(owner)
        {
        }

        protected override void WndProc(ref System.Windows.Forms.Message msg)
        {
            // Если это срабатывание вызвано вставкой
            if (msg.Msg == WM_PASTE)
            {
                // Owners of other types get null here and fall through to the default paste.
                VspMemoEdit textEdit = OwnerEdit as VspMemoEdit;
                // Если в этот момент не многострочный
                if (textEdit != null && !textEdit.Properties.AllowMultiLines)
                {
                    // Ограничиваем длину текста, удаляя перенос строк (NewLine)
                    textEdit.PasteWithLimit(System.Windows.Forms.Clipboard.GetText().Replace(Environment.NewLine, ""));
                    // Returning skips base.WndProc, which would otherwise paste the raw clipboard
                    // text as well.
                    return;
                }
            }
            base.WndProc(ref msg);
        }
    }
}
