/*
 * Edits a picture schema item inside a larger editor. Assigning SchemaItem hands the item to the
 * embedded label editor and loads the checkbox from it. Each change handler first records an undo
 * entry through the item's owning schema, when it has one, and then changes the item: its
 * rotation, its image bytes or its default-text flag. Becoming visible reloads the checkbox from
 * the item.
 */
using DevExpress.XtraEditors;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    public partial class SchemaItemEditorPict : VspUserControl, ISchemaItemEditor
    {
        SchemaItemPict FSchemaItem;
        public VspSymbolScheme VspSymbolScheme;

        public SchemaItem SchemaItem
        {
            set
            {
                // The embedded label editor receives the item before the cast, so it is set even
                // when the cast throws for an item that is not a SchemaItemPict. A null passes
                // both.
                ElemSchemaItemEditorLabel.SchemaItem = value;
                FSchemaItem = (SchemaItemPict)value;
                // VspSymbolScheme is copied at this point, so it must be set before SchemaItem for
                // the label editor to see it.
                ElemSchemaItemEditorLabel.VspSymbolScheme = VspSymbolScheme;
                FillData();
            }
            get { return FSchemaItem; }
        }

        public SchemaItemEditorPict()
        {
            InitializeComponent();
        }

        public void FillData()
        {
            if (FSchemaItem == null)
                return;

            CheckAllowDefaultText.Checked = FSchemaItem.UseDefaultText;
        }

        private void ButtonRotateClockwize_Click(object sender, EventArgs e)
        {
            if (FSchemaItem == null) return;
            if (FSchemaItem.FUzelSchema != null)
            {
                // The undo entry holds only this item, picked out of the schema's item list, and
                // is recorded before the change so that undo restores the earlier state.
                var editorItems = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, editorItems);
            }
            int r = FSchemaItem.RotatePict;
            // Rotation cycles through four values, 0 to 3. Clockwise from 3 gives 4, which wraps
            // to 0.
            r++;
            if (r > 3) r = 0;
            FSchemaItem.RotatePict = r;
        }

        private void ButtonRotateCounterClockwize_Click(object sender, EventArgs e)
        {
            if (FSchemaItem == null) return;
            if (FSchemaItem.FUzelSchema != null)
            {
                var editorItems = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, editorItems);
            }
            int r = FSchemaItem.RotatePict;
            // Counter-clockwise from 0 gives -1, which wraps to 3.
            r--;
            if (r < 0) r = 3;
            FSchemaItem.RotatePict = r;
        }

        private void ButPictureFileNameSet_Click(object sender, EventArgs e)
        {
            FileOpenDialog.FileName = "";
            FileOpenDialog.DefaultExt = "";
            // Entries alternate caption and pattern. The first one matches all the listed image
            // types at once.
            FileOpenDialog.Filter = "Все файлы изображений|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico;*.tiff|bmp|*.bmp|gif|*.gif|jpg|*.jpg|jpeg|*.jpeg|png|*.png|ico|*.ico|tiff|*.tiff";

            if (FileOpenDialog.ShowDialog(this) != DialogResult.OK)
                return;
            if (FSchemaItem == null) return;

            if (FSchemaItem.FUzelSchema != null)
            {
                var editorItems = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, editorItems);

                // The file is read only when the item belongs to a schema.
                try
                {
                    FileStream f1 = new FileStream(FileOpenDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    byte[] p1 = new byte[f1.Length];
                    f1.Position = 0;
                    while (f1.Position < f1.Length)
                    {
                        // ReadByte moves Position forward by one, so the loop fills the buffer in
                        // order and ends at the file length.
                        p1[f1.Position] = (byte)f1.ReadByte();
                    }

                    f1.Close();
                    FSchemaItem.ImagePict = p1;
                }
                catch
                {
                    // On any failure while opening or reading, ImagePict keeps its old bytes,
                    // though the undo entry is already recorded.
                    XtraMessageBox.Show(null, "Не удалось открыть файл изображения.",
                        "Файл изображения", MessageBoxButtons.OK, MessageBoxIcon.Error
                        );
                }
            }
        }

        private void CheckAllowDefaultText_CheckedChanged(object sender, EventArgs e)
        {
            if (FSchemaItem == null)
                return;
            if (FSchemaItem.FUzelSchema != null)
            {
                var editorItems = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, editorItems);
            }

            FSchemaItem.UseDefaultText = CheckAllowDefaultText.Checked;

        }

        private void SchemaItemEditorPict_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
                FillData();
        }
    }
}
