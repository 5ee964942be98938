/*
 * Ties a picture item to one bit of a numeric reading or to an equipment state and shows the
 * result as a status style. SetValue extracts the bit into FValue and works out the status from
 * it. It then appends a record to a history list bounded by BufVal and raises ValuesChanged.
 * SetValueArch takes an archived value with its status already known and skips the bit extraction
 * and the history. OnItemStatusChanged maps each status to one of six styles built in the
 * constructor, or to the inherited normal style.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Timers;
using System.Windows.Forms;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    public class SchemaItemPictValue : SchemaItemPict
    {
        /// <summary>
        /// Styles made active by OnItemStatusChanged, one for each status apart from Normal, which
        /// uses the inherited StyleNormal.
        /// </summary>
        internal SchemaItemStyle StyleDisabled;

        internal SchemaItemStyle StyleNotCriticalError;

        internal SchemaItemStyle StyleCriticalError;

        internal SchemaItemStyle StyleBadFormat;

        internal SchemaItemStyle StyleOnFormat;

        internal SchemaItemStyle StyleOffFormat;

        private bool FAllowSave = false;

        private bool FAllowBlink = false;

        /// <summary>
        /// Position of the bit this item shows within the integer reading; 0 is the least
        /// significant bit.
        /// </summary>
        private int FBitNumber = 0;

        private StructLabelValue FStructVal;

        /// <summary>
        /// Capacity of the StructLabelValue history. The default 0 means each record is dropped
        /// right after ValuesChanged has seen it.
        /// </summary>
        public int BufVal = 0;

        public string TextValue;

        private IContainer components;

        public event ValuesChangedEventHandler ValuesChanged;

        public bool AllowSave
        {
            get => FAllowSave;
            set
            {
                if (FAllowSave != value)
                {
                    FAllowSave = value;
                    OnChanged();
                }
            }
        }

        public bool AllowBlink
        {
            get => FAllowBlink;
            set
            {
                if (FAllowBlink != value)
                {
                    FAllowBlink = value;
                    OnChanged();
                }
            }
        }

        public int BitNumber
        {
            get => FBitNumber;
            set
            {
                if (FBitNumber != value)
                {
                    FBitNumber = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gives plain access to FValue: setting it changes neither the status nor the history, and
        /// raises no event.
        /// </summary>
        public string Value
        {
            get
            {
                return FValue;
            }

            set
            {
                FValue = value;
            }
        }

        private string FValue = string.Empty;

        private string FOldValue = string.Empty;

        /// <summary>
        /// Status from before the latest change, kept by OnItemStatusChanged and SetValueArch.
        /// </summary>
        public SchemaItemStatus FOldItemStatus = SchemaItemStatus.Disabled;

        private String FSpServerValue = string.Empty;

        /// <summary>
        /// Recent readings, oldest first, appended by SetValue and trimmed from the front once they
        /// pass BufVal.
        /// </summary>
        public BindingList<StructLabelValue> StructLabelValue = new BindingList<StructLabelValue>();

        public BindingList<StructLabelValue> StructArchLabelValue = new BindingList<StructLabelValue>();

        public SchemaItemPictValue()
        {
            InitializeComponent();

            ItemType = SchemaItemType.ParamPict;
            // InitializeComponent runs first so that Font is already bold 8.25 when each style
            // copies it. All six styles share a gray background and differ only in foreground
            // color.
            StyleDisabled = new SchemaItemStyle("StyleDisabled", this,
                                                Color.FromArgb(255, 192, 192, 192),
                                                Color.FromArgb(255, 128, 128, 128),
                                                new Font(Font, FontStyle.Bold));

            StyleCriticalError = new SchemaItemStyle("StyleCriticalError", this,
                                                     Color.FromArgb(255, 192, 192, 192),
                                                     Color.FromArgb(255, 128, 0, 128),
                                                     new Font(Font, FontStyle.Bold));
            StyleNotCriticalError = new SchemaItemStyle("StyleNotCriticalError", this,
                                                        Color.FromArgb(255, 192, 192, 192),
                                                        Color.FromArgb(255, 255, 0, 255),
                                                        new Font(Font, FontStyle.Bold));
            StyleBadFormat = new SchemaItemStyle("StyleBadFormat", this,
                                                 Color.FromArgb(255, 192, 192, 192),
                                                 Color.FromArgb(255, 255, 128, 255),
                                                 new Font(Font, FontStyle.Bold));
            StyleOnFormat = new SchemaItemStyle("StyleOnFormat", this,
                                                Color.FromArgb(255, 192, 192, 192),
                                                Color.FromArgb(255, 0, 128, 0),
                                                new Font(Font, FontStyle.Bold));
            StyleOffFormat = new SchemaItemStyle("StyleOffFormat", this,
                                                 Color.FromArgb(255, 192, 192, 192),
                                                 Color.FromArgb(255, 64, 64, 64),
                                                 new Font(Font, FontStyle.Bold));
        }

        /// <summary>
        /// Takes a device reading or an equipment state. For a device reading, status is worked out
        /// again from the new bit value once FValue is updated.
        /// </summary>
        public void SetValue(SchemaItemSetValueType valueType, string newValue, string newUnit, bool real = true)
        {
            //////// Обновить состояние и значение ////////

            if (newValue != null)
            {
                // A null value keeps the previous raw server value.
                FSpServerValue = newValue;
            }

            // FValue still holds the previous bit at this point. Equipment cases overwrite this
            // status, and ConContent works it out again after the update. In blink mode the call
            // can also show or hide the item.
            ItemStatus = VerifyValue(valueType, newValue);

            TextValue = newValue;

            try
            {
                int val;

                switch (valueType)
                {
                    case SchemaItemSetValueType.ConContent:
                        // Convert.ToInt32 throws on text that is not a number. The empty catch
                        // then skips the history record and the event, and FValue and FOldValue
                        // stay as they were.
                        val = Convert.ToInt32(newValue);
                        FOldValue = FValue;
                        // Example: reading 6 (binary 110) with BitNumber 1 gives (6 & 2) >> 1 = 1,
                        // so "1"; with BitNumber 0 it gives "0".
                        FValue = ((val & (1 << BitNumber)) >> BitNumber).ToString();
                        ItemStatus = VerifyValue(valueType, newValue);
                        break;
                    case SchemaItemSetValueType.ConSave:
                        val = Convert.ToInt32(newValue);
                        FOldValue = FValue;
                        FValue = ((val & (1 << BitNumber)) >> BitNumber).ToString();
                        // A saved reading stores its bit but shows as disabled.
                        ItemStatus = SchemaItemStatus.Disabled;
                        break;
                    case SchemaItemSetValueType.EquipNormal:
                        ItemStatus = SchemaItemStatus.Normal;
                        break;
                    case SchemaItemSetValueType.EquipNotDiagnostic:
                        ItemStatus = SchemaItemStatus.NotCriticalError;
                        break;
                    case SchemaItemSetValueType.EquipDiagnostic:
                        ItemStatus = SchemaItemStatus.CriticalError;
                        break;
                }

                // Equipment states record the unchanged FValue together with their new status.
                FStructVal.idItem = IDItem;
                FStructVal.idParam = IDParam;
                FStructVal.idEquipAsoi = EquipIdAsoi;
                FStructVal.value = FValue;
                FStructVal.statusVal = ItemStatus;
                FStructVal.timeVal = DateTime.Now;

                // The record is added even when real is false; in that case only the event is left
                // out.
                StructLabelValue.Add(FStructVal);

                if ((real) && (ValuesChanged != null))
                {
                    // Handlers see the new record before the history is trimmed.
                    ValuesChanged(this, new EventArgs());
                }

                if (StructLabelValue.Count > BufVal)
                {
                    // Only one record is removed per call, so lowering BufVal shrinks the list by
                    // one record per reading.
                    StructLabelValue.RemoveAt(0);
                }

                FError.FErrorText.Remove(0, FError.FErrorText.Length);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes an archived value whose status is already known: no bit extraction, no status
        /// check and no history record.
        /// </summary>
        public void SetValueArch(SchemaItemStatus newItemStatus, string newValue, string newUnit)
        {
            try
            {
                if (newValue != null)
                    FSpServerValue = newValue;
                if (newUnit != null)
                    FValue = newValue;
                FOldValue = FValue;
                // The old status is captured before ItemStatus is replaced.
                FOldItemStatus = ItemStatus;
                FValue = newValue;
                ItemStatus = newItemStatus;
            }
            catch
            {
            }

            // The event is raised even if the try block failed, and the text is then refreshed
            // through GetText, which also applies the active style again.
            if (ValuesChanged != null)
                ValuesChanged(this, new EventArgs());

            ElemTextBox.Text = GetText();
        }

        /// <summary>
        /// Outside edit mode, "" gives Disabled, "0" gives OffFormat and anything else, such as
        /// "1", gives OnFormat; in edit mode the result is always Normal. With AllowBlink the item
        /// is hidden while off and shown otherwise.
        /// </summary>
        private SchemaItemStatus VerifyValue(SchemaItemSetValueType valueType, string newValue)
        {
            if (EditMode == false)
            {
                try
                {
                    if (AllowBlink)
                    {
                        if (FValue == string.Empty)
                        {
                            Visible = true;
                            return SchemaItemStatus.Disabled;
                        }

                        if (FValue != "0")
                        {
                            Visible = true;
                            return SchemaItemStatus.OnFormat;
                        }

                        Visible = false;
                        return SchemaItemStatus.OffFormat;
                    }

                    Visible = true;
                    if (FValue == string.Empty)
                        return SchemaItemStatus.Disabled;
                    if (FValue != "0")
                        return SchemaItemStatus.OnFormat;

                    return SchemaItemStatus.OffFormat;
                }
                catch
                {
                }

                // Reached only if the try block throws.
                return SchemaItemStatus.BadFormat;
            }

            return SchemaItemStatus.Normal;
        }

        protected override void OnItemStatusChanged()
        {
            // FOldItemStatus ends up equal to the new status here.
            FOldItemStatus = ItemStatus;

            switch (ItemStatus)
            {
                case SchemaItemStatus.Normal:
                    ActiveItemStyle = StyleNormal;
                    break;
                case SchemaItemStatus.OnFormat:
                    ActiveItemStyle = StyleOnFormat;
                    break;
                case SchemaItemStatus.OffFormat:
                    ActiveItemStyle = StyleOffFormat;
                    break;
                case SchemaItemStatus.Disabled:
                    ActiveItemStyle = StyleDisabled;
                    break;
                case SchemaItemStatus.CriticalError:
                    ActiveItemStyle = StyleCriticalError;
                    break;
                case SchemaItemStatus.NotCriticalError:
                    ActiveItemStyle = StyleNotCriticalError;
                    break;
                case SchemaItemStatus.BadFormat:
                    ActiveItemStyle = StyleBadFormat;
                    break;
            }

            // The active style always takes the normal font, whatever the status.
            ActiveItemStyle.Font = StyleNormal.Font;

            // The text box colors always come from StyleNormal, so they do not follow the status.
            ElemTextBox.ForeColor = StyleNormal.ForeColor;
            ElemTextBox.BackColor = StyleNormal.BackColor;
        }

        /// <summary>
        /// Always returns DefaultText. As a side effect it also writes that text to the text box
        /// and applies the active style again.
        /// </summary>
        public override string GetText()
        {
            ElemTextBox.Text = DefaultText;

            OnItemStyleChanged(ActiveItemStyle);

            return DefaultText;
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Moves the text box and sets the bold font that the constructor copies into the status
        /// styles.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // ElemTextBox
            //
            this.ElemTextBox.Location = new System.Drawing.Point(30, 10);
            //
            // SchemaItemPictValue
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.Name = "SchemaItemPictValue";
            this.Size = new System.Drawing.Size(53, 53);
            this.Controls.SetChildIndex(this.ElemTextBox, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
