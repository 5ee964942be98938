/*
 * Shows a schema item as a stretched picture, optionally with the item's text strip above, beside
 * or below it. Assigned image bytes are decoded into the picture editor, and a quarter-turn count
 * rotates that image in place, so later changes apply only the difference between the old and new
 * counts. DoAutoSizeChilds recomputes the layout on resize, status change, image change and
 * text-mode change, and SetTextAlign places the picture around the text. Mouse events from the
 * picture editor are raised again as the item's own, shifted into item coordinates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data.SymbolSchema;
using Color = System.Drawing.Color;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace ObvaTo.Forms
{
    public class SchemaItemPict : SchemaItemLabel, ISchemaItemWithStyle
    {
        #region Переменные

        /// <summary>
        /// Encoded image bytes as assigned; the shown picture is decoded from them.
        /// </summary>
        private byte[] FImagePict = null;

        /// <summary>
        /// Requested rotation in quarter turns clockwise, applied directly to the editor's current
        /// image.
        /// </summary>
        private int FRotatePict = 0;

        private int FOldRotatePict = 0;

        private bool FUseDefaultText = false;

        private IContainer components;

        private PictureEdit pictureEdit;

        #endregion

        #region Свойства

        public byte[] ImagePict
        {
            get => FImagePict;
            set
            {
                // Arrays are compared by reference, so changing the bytes of the same array in
                // place and assigning it again does not decode it anew.
                if (FImagePict != value)
                {
                    FImagePict = value;
                    if (FImagePict != null)
                    {
                        MemoryStream fileMemoryStream = new MemoryStream(FImagePict);
                        pictureEdit.Image = Image.FromStream(fileMemoryStream);
                        // The stream stays open: the image reads from it for its whole lifetime.
                        // A freshly decoded image is unrotated, so the full current turn is
                        // applied to it.
                        OnItemRotateChanged(FRotatePict);
                    }

                    OnChanged();
                }

                // The layout is refreshed even when the same array is assigned again.
                DoAutoSizeChilds();
            }
        }

        public int RotatePict
        {
            get => FRotatePict;
            set
            {
                if (FRotatePict != value)
                {
                    // The previous value is kept to compute the difference applied to the
                    // current picture.
                    FOldRotatePict = FRotatePict;
                    FRotatePict = value;
                    OnItemRotateChanged(FRotatePict - FOldRotatePict);
                    OnChanged();
                }
            }
        }

        public bool UseDefaultText
        {
            get => FUseDefaultText;
            set
            {
                if (FUseDefaultText != value)
                {
                    FUseDefaultText = value;
                    DoAutoSizeChilds();
                    OnChanged();
                }
            }
        }

        #endregion

        #region Конструктор

        public SchemaItemPict()
        {
            InitializeComponent();
            ItemType = SchemaItemType.SimplePict;
        }

        #endregion

        #region Обработчики событий

        private void ChildElement_Click(object sender, EventArgs e)
        {
            OnClick(e);
        }

        private void ChildElement_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(e);
            // A right click opens the item's popup menu only in edit mode.
            if (e.Button == MouseButtons.Right && EditMode)
                popupMenu.ShowPopup(PointToScreen(e.Location));
        }

        private void ChildElement_DoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick(e);
        }

        private void ChildElement_MouseDown(object sender, MouseEventArgs e)
        {
            // Child coordinates are shifted by the child's location before being passed on.
            if (sender is Control control)
                e = new MouseEventArgs(e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta);
            OnMouseDown(e);
        }

        private void ChildElement_MouseMove(object sender, MouseEventArgs e)
        {
            // Same shift as in MouseDown: a point (5, 5) on a picture whose Top is 13 becomes (5,
            // 18) in item coordinates.
            if (sender is Control control)
                e = new MouseEventArgs(e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta);
            OnMouseMove(e);
        }

        private void ChildElement_MouseUp(object sender, MouseEventArgs e)
        {
            if (sender is Control control)
                e = new MouseEventArgs(e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta);
            OnMouseUp(e);
        }

        #endregion

        #region Функции

        public override void DoAutoSizeChilds()
        {
            // Layout needs both children, so it does nothing until they exist.
            if (pictureEdit == null || ElemTextBox == null)
                return;
            // Установить размер картинки на всю ширину области
            pictureEdit.Width = ClientSize.Width;
            pictureEdit.Left = 0;
            // Настройка области вывода картинки в соответствие с шаблоном.
            if (FUseDefaultText)
            {
                // Example: a client height of 53 and a text box 13 high give a picture 40 high,
                // and SetTextAlign then sets its Top.
                pictureEdit.Height = ClientSize.Height - ElemTextBox.Height;
                ElemTextBox.Visible = true;
                SetTextAlign(TextAlign);
            }
            else
            {
                pictureEdit.Top = 0;
                // Without text, the picture fills the whole client area and the text box is
                // hidden.
                pictureEdit.Height = ClientSize.Height;
                ElemTextBox.Visible = false;
            }

            pictureEdit.BackColor = Color.Transparent;
            // InitializeComponent puts the picture editor in front of the text box in z-order, so
            // the text is raised back on top after each layout.
            ElemTextBox.BringToFront();
        }

        #endregion

        #region Защищенные функции

        protected override void OnItemStatusChanged()
        {
            // Here a status change only resets the style to the normal one before the relayout.
            ActiveItemStyle = StyleNormal;
            DoAutoSizeChilds();
        }

        /// <summary>
        /// Each step turns the image 90 degrees clockwise in place and repaints it, so the image
        /// keeps every earlier turn. Before an image exists nothing happens, and that is why
        /// ImagePict applies the full count once it loads one.
        /// </summary>
        protected override void OnItemRotateChanged(int rotateVal)
        {
            if (pictureEdit == null || ElemTextBox == null) return;
            RotateFlipType rft = RotateFlipType.Rotate90FlipNone;
            if (pictureEdit.Image == null) return;
            // A negative difference becomes clockwise turns: going from RotatePict 1 to 0 gives -1
            // + 4 = 3 quarter turns, the same as one counterclockwise turn.
            if (rotateVal < 0) rotateVal += 4;
            for (int i = 0; i < rotateVal; i++)
            {
                pictureEdit.Image.RotateFlip(rft);
                pictureEdit.Refresh();
            }
        }

        protected override void SetTextAlign(ContentAlignment textAlign)
        {
            if (pictureEdit == null || ElemTextBox == null)
                return;
            // Without the text strip, DoAutoSizeChilds has already placed the picture at the top.
            if (FUseDefaultText == false)
                return;
            base.SetTextAlign(textAlign);
            // Выравнивание текста ввиду специфики PicturEdit
            switch (textAlign)
            {
                // Top alignment puts the picture under the text: with a text height of 13, Top is
                // 13 and a 40-high picture ends at 53.
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    pictureEdit.Top = ElemTextBox.Height;
                    break;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    // Middle alignment shifts the picture by half the text height, so 13 >> 1
                    // gives 6.
                    pictureEdit.Top = ElemTextBox.Height >> 1;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    // Bottom alignment keeps the picture at the top, which leaves the text strip
                    // below it.
                    pictureEdit.Top = 0;
                    break;
            }

            ElemTextBox.BringToFront();
        }

        #endregion

        private void PictureBox_Resize(object sender, EventArgs e)
        {
            DoAutoSizeChilds();
        }

        /// <summary>
        /// Sizes the item to the image's pixel size, adding the text strip when it is shown.
        /// Changing the size raises Resize, which lays out the children again through
        /// DoAutoSizeChilds.
        /// </summary>
        public void OriginalSize()
        {
            if ((pictureEdit.Image == null) || (ElemTextBox == null))
                return;
            pictureEdit.BackColor = Color.Transparent;
            Width = pictureEdit.Image.Width;
            if (!FUseDefaultText)
            {
                Height = pictureEdit.Image.Height;
            }
            else
            {
                Height = ElemTextBox.Height + pictureEdit.Image.Height;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the picture editor as read-only, borderless, unfocusable and stretching its
        /// image, forwards its mouse events, and ties Resize to the layout. The last SetChildIndex
        /// call brings the editor to the front, and that is why the layout methods bring the text
        /// box forward again.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof (SchemaItemPict));
            this.pictureEdit = new DevExpress.XtraEditors.PictureEdit();
            ((System.ComponentModel.ISupportInitialize) (this.pictureEdit.Properties)).BeginInit();
            this.SuspendLayout();
            //
            // ElemTextBox
            //
            this.ElemTextBox.AutoEllipsis = true;
            this.ElemTextBox.BackColor = System.Drawing.Color.Transparent;
            this.ElemTextBox.ForeColor = System.Drawing.Color.Gray;
            this.ElemTextBox.Location = new System.Drawing.Point(22, 20);
            //
            // pictureEdit
            //
            this.pictureEdit.Anchor = (System.Windows.Forms.AnchorStyles)
                (System.Windows.Forms.AnchorStyles.Top |
                 System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.pictureEdit.EditValue = resources.GetObject("pictureEdit.EditValue");
            this.pictureEdit.Location = new System.Drawing.Point(0, 0);
            this.pictureEdit.Name = "pictureEdit";
            this.pictureEdit.Properties.AllowFocused = false;
            this.pictureEdit.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureEdit.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.pictureEdit.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.pictureEdit.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.pictureEdit.Properties.ReadOnly = true;
            this.pictureEdit.Properties.ShowMenu = false;
            this.pictureEdit.Properties.ShowZoomSubMenu = DevExpress.Utils.DefaultBoolean.False;
            this.pictureEdit.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
            this.pictureEdit.Size = new System.Drawing.Size(44, 51);
            this.pictureEdit.TabIndex = 10;
            this.pictureEdit.Click += new System.EventHandler(this.ChildElement_Click);
            this.pictureEdit.DoubleClick += new System.EventHandler(this.ChildElement_DoubleClick);
            this.pictureEdit.MouseClick +=
                new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseClick);
            this.pictureEdit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseDown);
            this.pictureEdit.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseMove);
            this.pictureEdit.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseUp);
            //
            // Appearance
            //
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(
                ((int) (((byte) (192)))), ((int) (((byte) (192)))), ((int) (((byte) (192)))));
            this.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte) (204)));
            this.Appearance.ForeColor = System.Drawing.Color.FromArgb(
                ((int) (((byte) (128)))), ((int) (((byte) (128)))), ((int) (((byte) (128)))));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.Appearance.Options.UseForeColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.pictureEdit);
            this.Name = "SchemaItemPict";
            this.Size = new System.Drawing.Size(45, 53);
            this.Resize += new System.EventHandler(this.PictureBox_Resize);
            this.Controls.SetChildIndex(this.ElemTextBox, 0);
            this.Controls.SetChildIndex(this.pictureEdit, 0);
            ((System.ComponentModel.ISupportInitialize) (this.pictureEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
