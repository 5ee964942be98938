/*
 * A modal dialog for choosing how a SchemaItemLabelValue's value is formatted, along with the
 * decimal digit count, bit number or bit reversal that the chosen format uses. Assigning
 * SchemaItem loads the item into the controls. Checking any radio runs Radio_CheckedChanged, which
 * maps that control's Tag back to a ParamFormat stored in Format. FillEnables then enables only
 * the extra editor that format needs. OK writes Format and the matching extra value back into the
 * item and closes with DialogResult.OK; Cancel closes without writing anything.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
	public class FormFormat : VspForm
	{
		/// <summary>
		/// Setting this stores the item and at once refreshes every control from it through
		/// FillData, so the controls reflect the item only after this assignment.
		/// </summary>
		public SchemaItemLabelValue SchemaItem {
			get => FSchemaItem;
			set {
				FSchemaItem = value;
				FillData();
			}
		}

		/// <summary>
		/// Decimal places shown in the decimal radio's caption; it starts at 2 and FillWindow
		/// replaces it with the spin value whenever it handles the decimal format.
		/// </summary>
		int DotDigitCount = 2;

		/// <summary>
		/// Format chosen in the dialog; it is null until some radio becomes checked, and
		/// ButOK_Click will not close while it is null.
		/// </summary>
		ParamFormat? Format;

		SchemaItemLabelValue FSchemaItem;

		IContainer components;
		public SimpleButton ButCancel;
		public SimpleButton ButOK;
		GroupControl groupBox1;
		SpinEdit UpDownDigitCount;
		LabelControl UpDownDigitCountText;
		CheckEdit RBBinaryText_X;
		CheckEdit RBBinaryText_Code;
		CheckEdit RBBinaryText_Hex;
		CheckEdit RBBinaryText01;
		CheckEdit RBListValue;
		CheckEdit RBDecimal;
		CheckEdit RBText;
		CheckEdit RBBinaryInt;
		CheckEdit ReversBitsCheck;
		CheckEdit RBInt_BitOnOff;
		SpinEdit UpDownBitNumber;
		LabelControl BitNumberText;
		CheckEdit RBInt_BitOnOffEn;
		CheckEdit RBInt_BitOnOffRu;
		CheckEdit RBDecText_Code09;
		CheckEdit RBBinaryText_Hex2;

		/// <summary>
		/// Each radio's Tag holds its ParamFormat, which Radio_CheckedChanged casts back, and its
		/// Text is replaced by that enum value's description, overriding the designer caption.
		/// </summary>
		public FormFormat()
		{
			InitializeComponent();
			RBText.Tag = ParamFormat.ptText;
			RBText.Text = ParamFormat.ptText.GetDescription();
			RBDecimal.Tag = ParamFormat.ptDecimal;
			RBDecimal.Text = ParamFormat.ptDecimal.GetDescription();
			RBListValue.Tag = ParamFormat.ptList;
			RBListValue.Text = ParamFormat.ptList.GetDescription();
			RBBinaryInt.Tag = ParamFormat.ptBinaryInt;
			RBBinaryInt.Text = ParamFormat.ptBinaryInt.GetDescription();
			RBBinaryText01.Tag = ParamFormat.ptBinaryText01;
			RBBinaryText01.Text = ParamFormat.ptBinaryText01.GetDescription();
			RBBinaryText_X.Tag = ParamFormat.ptBinaryTextX;
			RBBinaryText_X.Text = ParamFormat.ptBinaryTextX.GetDescription();
			RBBinaryText_Code.Tag = ParamFormat.ptBinaryText_Codes;
			RBBinaryText_Code.Text = ParamFormat.ptBinaryText_Codes.GetDescription();
			RBBinaryText_Hex.Tag = ParamFormat.ptBinaryText_Hex;
			RBBinaryText_Hex.Text = ParamFormat.ptBinaryText_Hex.GetDescription();
			RBBinaryText_Hex2.Tag = ParamFormat.ptBinaryText_Hex2;
			RBBinaryText_Hex2.Text = ParamFormat.ptBinaryText_Hex2.GetDescription();
			RBInt_BitOnOff.Tag = ParamFormat.ptBinInt_Bit_ONOFF;
			RBInt_BitOnOff.Text = ParamFormat.ptBinInt_Bit_ONOFF.GetDescription();
			RBInt_BitOnOffRu.Tag = ParamFormat.ptBinInt_Bit_ONOFFRu;
			RBInt_BitOnOffRu.Text = ParamFormat.ptBinInt_Bit_ONOFFRu.GetDescription();
			RBInt_BitOnOffEn.Tag = ParamFormat.ptBinInt_Bit_ONOFFEn;
			RBInt_BitOnOffEn.Text = ParamFormat.ptBinInt_Bit_ONOFFEn.GetDescription();
			RBDecText_Code09.Tag = ParamFormat.ptDecimalText_Codes09;
			RBDecText_Code09.Text = ParamFormat.ptDecimalText_Codes09.GetDescription();
		}

		/// <summary>
		/// Checking a radio here raises CheckedChanged, so Radio_CheckedChanged sets Format as a
		/// side effect; a null item leaves every control at its default.
		/// </summary>
		public void FillData()
		{
			if (FSchemaItem == null)
				return;

			switch (FSchemaItem.Format) {
				case ParamFormat.ptText:
					RBText.Checked = true;
					break;
				case ParamFormat.ptDecimal:
					RBDecimal.Checked = true;
					RBDecimal.Text = FSchemaItem.Format.GetDescription();

					// Example: with DotDigitCount 2 the caption becomes the description followed
					// by ".xx", since the invariant decimal separator is a dot.
					if (DotDigitCount > 0) { //для формата decimal
						RBDecimal.Text += CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;

						for (var i = 0; i < DotDigitCount; i++)
							RBDecimal.Text += "x";
					}

					break;
				case ParamFormat.ptList:
					RBListValue.Checked = true;
					break;
				case ParamFormat.ptBinaryInt:
					RBBinaryInt.Checked = true;
					break;
				case ParamFormat.ptBinaryText01:
					RBBinaryText01.Checked = true;
					break;
				case ParamFormat.ptBinaryTextX:
					RBBinaryText_X.Checked = true;
					break;
				case ParamFormat.ptBinaryText_Codes:
					RBBinaryText_Code.Checked = true;
					break;
				case ParamFormat.ptDecimalText_Codes09:
					RBDecText_Code09.Checked = true;
					break;
				case ParamFormat.ptBinaryText_Hex:
					RBBinaryText_Hex.Checked = true;
					break;
				case ParamFormat.ptBinaryText_Hex2:
					RBBinaryText_Hex2.Checked = true;
					break;
				case ParamFormat.ptBinInt_Bit_ONOFF:
					RBInt_BitOnOff.Checked = true;
					break;
				case ParamFormat.ptBinInt_Bit_ONOFFRu:
					RBInt_BitOnOffRu.Checked = true;
					break;
				case ParamFormat.ptBinInt_Bit_ONOFFEn:
					RBInt_BitOnOffEn.Checked = true;
					break;
			}

			// These assignments come after the radio is checked because changing the digit spin
			// raises ValueChanged, whose FillWindow call rebuilds the decimal caption from this
			// spin value using the Format just set.
			UpDownDigitCount.Value = FSchemaItem.DotDigitCount;
			UpDownBitNumber.Value = FSchemaItem.BitNumber;
			ReversBitsCheck.Checked = FSchemaItem.ReversBits;

			if (FSchemaItem is SchemaItemGroup) { //группы запрещаем редактировать форматы
				RBText.Enabled = false;
				RBDecimal.Enabled = false;
				RBListValue.Enabled = false;
				RBBinaryInt.Enabled = false;
				RBBinaryText01.Enabled = false;
				RBBinaryText_X.Enabled = false;
				RBBinaryText_Code.Enabled = false;
				RBBinaryText_Hex.Enabled = false;
				RBBinaryText_Hex2.Enabled = false;
				RBInt_BitOnOff.Enabled = false;
				RBInt_BitOnOffRu.Enabled = false;
				RBInt_BitOnOffEn.Enabled = false;
				RBDecText_Code09.Enabled = false;
			}

			FillEnables();
		}

		/// <summary>
		/// Re-checks the radio for the current Format and, for decimal, re-derives DotDigitCount
		/// from the spin and rebuilds the caption; with no Format it only refreshes the enables.
		/// </summary>
		public void FillWindow()
		{
			if (Format != null)
				switch (Format) {
					case ParamFormat.ptText:
						RBText.Checked = true;
						break;
					case ParamFormat.ptDecimal:
						RBDecimal.Checked = true;
						RBDecimal.Text = Format.GetDescription();
						DotDigitCount = Convert.ToInt32(UpDownDigitCount.Value);

						if (DotDigitCount > 0) { //для формата decimal
							RBDecimal.Text += CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;

							for (var i = 0; i < DotDigitCount; i++)
								RBDecimal.Text += "x";
						}

						break;
					case ParamFormat.ptList:
						RBListValue.Checked = true;
						break;
					case ParamFormat.ptBinaryInt:
						RBBinaryInt.Checked = true;
						break;
					case ParamFormat.ptBinaryText01:
						RBBinaryText01.Checked = true;
						break;
					case ParamFormat.ptBinaryTextX:
						RBBinaryText_X.Checked = true;
						break;
					case ParamFormat.ptBinaryText_Codes:
						RBBinaryText_Code.Checked = true;
						break;
					case ParamFormat.ptDecimalText_Codes09:
						RBDecText_Code09.Checked = true;
						break;
					case ParamFormat.ptBinaryText_Hex:
						RBBinaryText_Hex.Checked = true;
						break;
					case ParamFormat.ptBinaryText_Hex2:
						RBBinaryText_Hex2.Checked = true;
						break;
					case ParamFormat.ptBinInt_Bit_ONOFF:
						RBInt_BitOnOff.Checked = true;
						break;
					case ParamFormat.ptBinInt_Bit_ONOFFRu:
						RBInt_BitOnOffRu.Checked = true;
						break;
					case ParamFormat.ptBinInt_Bit_ONOFFEn:
						RBInt_BitOnOffEn.Checked = true;
						break;
				}

			FillEnables();
		}

		/// <summary>
		/// Only the extra setting that belongs to the chosen format is written back; the text
		/// format stores nothing but Format itself, and values left in editors for other formats
		/// are ignored.
		/// </summary>
		private void ButOK_Click(object sender, EventArgs e)
		{
			if (!Format.HasValue) {
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Требуется выбрать один из форматов.", "Форматы", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			FSchemaItem.Format = Format.Value;

			switch (FSchemaItem.Format) {
				case ParamFormat.ptDecimal:
					FSchemaItem.DotDigitCount = Convert.ToInt32(UpDownDigitCount.Value);
					RBDecimal.Text = SchemaItem.Format.GetDescription();

					if (FSchemaItem.DotDigitCount > 0) { //для формата decimal
						RBDecimal.Text += CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;

						for (var i = 0; i < FSchemaItem.DotDigitCount; i++)
							RBDecimal.Text += "x";
					}

					break;
				case ParamFormat.ptBinInt_Bit_ONOFF:
				case ParamFormat.ptBinInt_Bit_ONOFFRu:
				case ParamFormat.ptBinInt_Bit_ONOFFEn:
					FSchemaItem.BitNumber = Convert.ToInt32(UpDownBitNumber.Value);
					break;
				// Each format listed here stores the reverse-bits state, including list and 0-9
				// codes, whose checkbox FillEnables keeps disabled.
				case ParamFormat.ptBinaryInt:
				case ParamFormat.ptBinaryText01:
				case ParamFormat.ptBinaryTextX:
				case ParamFormat.ptList:
				case ParamFormat.ptBinaryText_Codes:
				case ParamFormat.ptBinaryText_Hex:
				case ParamFormat.ptDecimalText_Codes09:
				case ParamFormat.ptBinaryText_Hex2:
					FSchemaItem.ReversBits = ReversBitsCheck.Checked;
					break;
			}

			// Closing with OK tells the caller the item was updated; Cancel closes through its own
			// DialogResult without touching the item.
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Every format radio shares this handler and RadioGroupIndex 0, so checking one also
		/// unchecks the previous one and the handler can run twice; searching for whichever box is
		/// checked makes both calls agree. ReversBitsCheck sits in the same group but is an
		/// independent checkbox, so it is excluded by name. If no radio is checked, Format keeps
		/// its old value.
		/// </summary>
		private void Radio_CheckedChanged(object sender, EventArgs e)
		{
			var radioButton = groupBox1.Controls
				.OfType<CheckEdit>()
				.FirstOrDefault(c => c.Checked && c.Name != ReversBitsCheck.Name);

			if (radioButton?.Tag != null)
				Format = (ParamFormat)radioButton.Tag;

			FillEnables();
		}

		/// <summary>
		/// The digit spin is live only for decimal, the bit number only for the three bit on/off
		/// formats, and reverse bits only for the six binary list formats; any other format
		/// disables all three.
		/// </summary>
		private void FillEnables()
		{
			UpDownDigitCount.Enabled = RBDecimal.Checked;
			ReversBitsCheck.Enabled =
				RBBinaryInt.Checked ||
				RBBinaryText01.Checked ||
				RBBinaryText_X.Checked ||
				RBBinaryText_Code.Checked ||
				RBBinaryText_Hex.Checked ||
				RBBinaryText_Hex2.Checked;
			UpDownBitNumber.Enabled =
				RBInt_BitOnOff.Checked ||
				RBInt_BitOnOffRu.Checked ||
				RBInt_BitOnOffEn.Checked;
		}

		/// <summary>
		/// Any digit-count change rebuilds the decimal caption through FillWindow.
		/// </summary>
		private void UpDownDigitCount_ValueChanged(object sender, EventArgs e) => FillWindow();

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// All format radios use Radio style in group 0 and share the CheckedChanged handler. The
		/// digit spin is capped at 10 and the bit-number spin at 32767, and both start at 0. The
		/// list radio starts disabled, and Enter and Escape map to OK and Cancel through
		/// AcceptButton and CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(FormFormat));
			ButCancel = new SimpleButton();
			ButOK = new SimpleButton();
			groupBox1 = new GroupControl();
			RBBinaryText_Hex2 = new CheckEdit();
			RBDecText_Code09 = new CheckEdit();
			RBInt_BitOnOffRu = new CheckEdit();
			RBInt_BitOnOffEn = new CheckEdit();
			BitNumberText = new LabelControl();
			UpDownBitNumber = new SpinEdit();
			RBInt_BitOnOff = new CheckEdit();
			ReversBitsCheck = new CheckEdit();
			RBBinaryText_Hex = new CheckEdit();
			RBBinaryText_Code = new CheckEdit();
			RBBinaryInt = new CheckEdit();
			UpDownDigitCount = new SpinEdit();
			UpDownDigitCountText = new LabelControl();
			RBBinaryText_X = new CheckEdit();
			RBBinaryText01 = new CheckEdit();
			RBListValue = new CheckEdit();
			RBDecimal = new CheckEdit();
			RBText = new CheckEdit();
			((ISupportInitialize)groupBox1).BeginInit();
			groupBox1.SuspendLayout();
			((ISupportInitialize)RBBinaryText_Hex2.Properties).BeginInit();
			((ISupportInitialize)RBDecText_Code09.Properties).BeginInit();
			((ISupportInitialize)RBInt_BitOnOffRu.Properties).BeginInit();
			((ISupportInitialize)RBInt_BitOnOffEn.Properties).BeginInit();
			((ISupportInitialize)UpDownBitNumber.Properties).BeginInit();
			((ISupportInitialize)RBInt_BitOnOff.Properties).BeginInit();
			((ISupportInitialize)ReversBitsCheck.Properties).BeginInit();
			((ISupportInitialize)RBBinaryText_Hex.Properties).BeginInit();
			((ISupportInitialize)RBBinaryText_Code.Properties).BeginInit();
			((ISupportInitialize)RBBinaryInt.Properties).BeginInit();
			((ISupportInitialize)UpDownDigitCount.Properties).BeginInit();
			((ISupportInitialize)RBBinaryText_X.Properties).BeginInit();
			((ISupportInitialize)RBBinaryText01.Properties).BeginInit();
			((ISupportInitialize)RBListValue.Properties).BeginInit();
			((ISupportInitialize)RBDecimal.Properties).BeginInit();
			((ISupportInitialize)RBText.Properties).BeginInit();
			SuspendLayout();
			// 
			// ButCancel
			// 
			ButCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ButCancel.DialogResult = DialogResult.Cancel;
			ButCancel.Location = new System.Drawing.Point(217, 406);
			ButCancel.Name = "ButCancel";
			ButCancel.Size = new System.Drawing.Size(75, 23);
			ButCancel.TabIndex = 2;
			ButCancel.Text = "Отмена";
			// 
			// ButOK
			// 
			ButOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ButOK.Location = new System.Drawing.Point(136, 406);
			ButOK.Name = "ButOK";
			ButOK.Size = new System.Drawing.Size(75, 23);
			ButOK.TabIndex = 1;
			ButOK.Text = "OK";
			ButOK.Click += ButOK_Click;
			// 
			// groupBox1
			// 
			groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			groupBox1.Controls.Add(RBBinaryText_Hex2);
			groupBox1.Controls.Add(RBDecText_Code09);
			groupBox1.Controls.Add(RBInt_BitOnOffRu);
			groupBox1.Controls.Add(RBInt_BitOnOffEn);
			groupBox1.Controls.Add(BitNumberText);
			groupBox1.Controls.Add(UpDownBitNumber);
			groupBox1.Controls.Add(RBInt_BitOnOff);
			groupBox1.Controls.Add(ReversBitsCheck);
			groupBox1.Controls.Add(RBBinaryText_Hex);
			groupBox1.Controls.Add(RBBinaryText_Code);
			groupBox1.Controls.Add(RBBinaryInt);
			groupBox1.Controls.Add(UpDownDigitCount);
			groupBox1.Controls.Add(UpDownDigitCountText);
			groupBox1.Controls.Add(RBBinaryText_X);
			groupBox1.Controls.Add(RBBinaryText01);
			groupBox1.Controls.Add(RBListValue);
			groupBox1.Controls.Add(RBDecimal);
			groupBox1.Controls.Add(RBText);
			groupBox1.Location = new System.Drawing.Point(12, 12);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(280, 388);
			groupBox1.TabIndex = 0;
			groupBox1.Text = "Форматы";
			// 
			// RBBinaryText_Hex2
			// 
			RBBinaryText_Hex2.Location = new System.Drawing.Point(6, 226);
			RBBinaryText_Hex2.Name = "RBBinaryText_Hex2";
			RBBinaryText_Hex2.Properties.AutoWidth = true;
			RBBinaryText_Hex2.Properties.Caption = "Бинарный список вида FF-00-80-0F";
			RBBinaryText_Hex2.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBBinaryText_Hex2.Properties.RadioGroupIndex = 0;
			RBBinaryText_Hex2.Size = new System.Drawing.Size(198, 17);
			RBBinaryText_Hex2.TabIndex = 10;
			RBBinaryText_Hex2.TabStop = false;
			RBBinaryText_Hex2.CheckedChanged += Radio_CheckedChanged;
			// 
			// RBDecText_Code09
			// 
			RBDecText_Code09.Location = new System.Drawing.Point(6, 249);
			RBDecText_Code09.Name = "RBDecText_Code09";
			RBDecText_Code09.Properties.AutoWidth = true;
			RBDecText_Code09.Properties.Caption = "Список вида 357219";
			RBDecText_Code09.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBDecText_Code09.Properties.RadioGroupIndex = 0;
			RBDecText_Code09.Size = new System.Drawing.Size(123, 17);
			RBDecText_Code09.TabIndex = 11;
			RBDecText_Code09.TabStop = false;
			RBDecText_Code09.CheckedChanged += Radio_CheckedChanged;
			// 
			// RBInt_BitOnOffRu
			// 
			RBInt_BitOnOffRu.Location = new System.Drawing.Point(6, 295);
			RBInt_BitOnOffRu.Name = "RBInt_BitOnOffRu";
			RBInt_BitOnOffRu.Properties.AutoWidth = true;
			RBInt_BitOnOffRu.Properties.Caption = "Бит (Вкл./Выкл.)";
			RBInt_BitOnOffRu.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBInt_BitOnOffRu.Properties.RadioGroupIndex = 0;
			RBInt_BitOnOffRu.Size = new System.Drawing.Size(105, 17);
			RBInt_BitOnOffRu.TabIndex = 13;
			RBInt_BitOnOffRu.TabStop = false;
			RBInt_BitOnOffRu.CheckedChanged += Radio_CheckedChanged;
			// 
			// RBInt_BitOnOffEn
			// 
			RBInt_BitOnOffEn.Location = new System.Drawing.Point(6, 318);
			RBInt_BitOnOffEn.Name = "RBInt_BitOnOffEn";
			RBInt_BitOnOffEn.Properties.AutoWidth = true;
			RBInt_BitOnOffEn.Properties.Caption = "Бит (On/Off)";
			RBInt_BitOnOffEn.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBInt_BitOnOffEn.Properties.RadioGroupIndex = 0;
			RBInt_BitOnOffEn.Size = new System.Drawing.Size(83, 17);
			RBInt_BitOnOffEn.TabIndex = 14;
			RBInt_BitOnOffEn.TabStop = false;
			RBInt_BitOnOffEn.CheckedChanged += Radio_CheckedChanged;
			// 
			// BitNumberText
			// 
			BitNumberText.Location = new System.Drawing.Point(23, 338);
			BitNumberText.Name = "BitNumberText";
			BitNumberText.Size = new System.Drawing.Size(34, 13);
			BitNumberText.TabIndex = 15;
			BitNumberText.Text = "Бит №";
			// 
			// UpDownBitNumber
			// 
			UpDownBitNumber.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			UpDownBitNumber.Location = new System.Drawing.Point(215, 336);
			UpDownBitNumber.Name = "UpDownBitNumber";
			UpDownBitNumber.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			UpDownBitNumber.Properties.Mask.EditMask = "d";
			UpDownBitNumber.Properties.MaxValue = new decimal(new int[] { 32767, 0, 0, 0 });
			UpDownBitNumber.Size = new System.Drawing.Size(62, 20);
			UpDownBitNumber.TabIndex = 16;
			// 
			// RBInt_BitOnOff
			// 
			RBInt_BitOnOff.Location = new System.Drawing.Point(6, 272);
			RBInt_BitOnOff.Name = "RBInt_BitOnOff";
			RBInt_BitOnOff.Properties.AutoWidth = true;
			RBInt_BitOnOff.Properties.Caption = "Бит (Значение)";
			RBInt_BitOnOff.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBInt_BitOnOff.Properties.RadioGroupIndex = 0;
			RBInt_BitOnOff.Size = new System.Drawing.Size(97, 17);
			RBInt_BitOnOff.TabIndex = 12;
			RBInt_BitOnOff.TabStop = false;
			RBInt_BitOnOff.CheckedChanged += Radio_CheckedChanged;
			// 
			// ReversBitsCheck
			// 
			ReversBitsCheck.Location = new System.Drawing.Point(6, 362);
			ReversBitsCheck.Name = "ReversBitsCheck";
			ReversBitsCheck.Properties.AutoWidth = true;
			ReversBitsCheck.Properties.Caption = "Перевернуть биты";
			ReversBitsCheck.Size = new System.Drawing.Size(116, 17);
			ReversBitsCheck.TabIndex = 17;
			// 
			// RBBinaryText_Hex
			// 
			RBBinaryText_Hex.Location = new System.Drawing.Point(6, 203);
			RBBinaryText_Hex.Name = "RBBinaryText_Hex";
			RBBinaryText_Hex.Properties.AutoWidth = true;
			RBBinaryText_Hex.Properties.Caption = "Бинарный список вида FF00AC0F";
			RBBinaryText_Hex.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBBinaryText_Hex.Properties.RadioGroupIndex = 0;
			RBBinaryText_Hex.Size = new System.Drawing.Size(188, 17);
			RBBinaryText_Hex.TabIndex = 9;
			RBBinaryText_Hex.TabStop = false;
			RBBinaryText_Hex.CheckedChanged += Radio_CheckedChanged;
			// 
			// RBBinaryText_Code
			// 
			RBBinaryText_Code.Location = new System.Drawing.Point(6, 180);
			RBBinaryText_Code.Name = "RBBinaryText_Code";
			RBBinaryText_Code.Properties.AutoWidth = true;
			RBBinaryText_Code.Properties.Caption = "Бинарный список вида 0 - 2 3 - 5 - 7";
			RBBinaryText_Code.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBBinaryText_Code.Properties.RadioGroupIndex = 0;
			RBBinaryText_Code.Size = new System.Drawing.Size(201, 17);
			RBBinaryText_Code.TabIndex = 8;
			RBBinaryText_Code.TabStop = false;
			RBBinaryText_Code.CheckedChanged += Radio_CheckedChanged;
			// 
			// RBBinaryInt
			// 
			RBBinaryInt.Location = new System.Drawing.Point(6, 111);
			RBBinaryInt.Name = "RBBinaryInt";
			RBBinaryInt.Properties.AutoWidth = true;
			RBBinaryInt.Properties.Caption = "Бинарный список в виде кода";
			RBBinaryInt.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBBinaryInt.Properties.RadioGroupIndex = 0;
			RBBinaryInt.Size = new System.Drawing.Size(172, 17);
			RBBinaryInt.TabIndex = 5;
			RBBinaryInt.TabStop = false;
			RBBinaryInt.CheckedChanged += Radio_CheckedChanged;
			// 
			// UpDownDigitCount
			// 
			UpDownDigitCount.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			UpDownDigitCount.Location = new System.Drawing.Point(215, 62);
			UpDownDigitCount.Name = "UpDownDigitCount";
			UpDownDigitCount.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			UpDownDigitCount.Properties.Mask.EditMask = "d";
			UpDownDigitCount.Properties.MaxValue = new decimal(new int[] { 10, 0, 0, 0 });
			UpDownDigitCount.Size = new System.Drawing.Size(62, 20);
			UpDownDigitCount.TabIndex = 3;
			UpDownDigitCount.ValueChanged += UpDownDigitCount_ValueChanged;
			// 
			// UpDownDigitCountText
			// 
			UpDownDigitCountText.Location = new System.Drawing.Point(23, 64);
			UpDownDigitCountText.Name = "UpDownDigitCountText";
			UpDownDigitCountText.Size = new System.Drawing.Size(178, 13);
			UpDownDigitCountText.TabIndex = 2;
			UpDownDigitCountText.Text = "Количество знаков после запятой:";
			// 
			// RBBinaryText_X
			// 
			RBBinaryText_X.Location = new System.Drawing.Point(6, 157);
			RBBinaryText_X.Name = "RBBinaryText_X";
			RBBinaryText_X.Properties.AutoWidth = true;
			RBBinaryText_X.Properties.Caption = "Бинарный список вида Х--Х-Х-Х";
			RBBinaryText_X.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBBinaryText_X.Properties.RadioGroupIndex = 0;
			RBBinaryText_X.Size = new System.Drawing.Size(178, 17);
			RBBinaryText_X.TabIndex = 7;
			RBBinaryText_X.TabStop = false;
			RBBinaryText_X.CheckedChanged += Radio_CheckedChanged;
			// 
			// RBBinaryText01
			// 
			RBBinaryText01.Location = new System.Drawing.Point(6, 134);
			RBBinaryText01.Name = "RBBinaryText01";
			RBBinaryText01.Properties.AutoWidth = true;
			RBBinaryText01.Properties.Caption = "Бинарный список вида 10010101";
			RBBinaryText01.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBBinaryText01.Properties.RadioGroupIndex = 0;
			RBBinaryText01.Size = new System.Drawing.Size(186, 17);
			RBBinaryText01.TabIndex = 6;
			RBBinaryText01.TabStop = false;
			RBBinaryText01.CheckedChanged += Radio_CheckedChanged;
			// 
			// RBListValue
			// 
			RBListValue.Enabled = false;
			RBListValue.Location = new System.Drawing.Point(6, 88);
			RBListValue.Name = "RBListValue";
			RBListValue.Properties.AutoWidth = true;
			RBListValue.Properties.Caption = "Список";
			RBListValue.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBListValue.Properties.RadioGroupIndex = 0;
			RBListValue.Size = new System.Drawing.Size(56, 17);
			RBListValue.TabIndex = 4;
			RBListValue.TabStop = false;
			RBListValue.CheckedChanged += Radio_CheckedChanged;
			// 
			// RBDecimal
			// 
			RBDecimal.Location = new System.Drawing.Point(6, 42);
			RBDecimal.Name = "RBDecimal";
			RBDecimal.Properties.AutoWidth = true;
			RBDecimal.Properties.Caption = "Числовой";
			RBDecimal.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBDecimal.Properties.RadioGroupIndex = 0;
			RBDecimal.Size = new System.Drawing.Size(68, 17);
			RBDecimal.TabIndex = 1;
			RBDecimal.TabStop = false;
			RBDecimal.CheckedChanged += Radio_CheckedChanged;
			// 
			// RBText
			// 
			RBText.Location = new System.Drawing.Point(6, 19);
			RBText.Name = "RBText";
			RBText.Properties.AutoWidth = true;
			RBText.Properties.Caption = "Текстовый";
			RBText.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
			RBText.Properties.RadioGroupIndex = 0;
			RBText.Size = new System.Drawing.Size(75, 17);
			RBText.TabIndex = 0;
			RBText.TabStop = false;
			RBText.CheckedChanged += Radio_CheckedChanged;
			// 
			// FormFormat
			// 
			AcceptButton = ButOK;
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			CancelButton = ButCancel;
			ClientSize = new System.Drawing.Size(304, 442);
			Controls.Add(groupBox1);
			Controls.Add(ButCancel);
			Controls.Add(ButOK);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("FormFormat.IconOptions.Icon");
			IconOptions.ShowIcon = false;
			LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			LookAndFeel.UseDefaultLookAndFeel = false;
			LookAndFeel.UseWindowsXPTheme = true;
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(310, 430);
			Name = "FormFormat";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Формат значения";
			((ISupportInitialize)groupBox1).EndInit();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			((ISupportInitialize)RBBinaryText_Hex2.Properties).EndInit();
			((ISupportInitialize)RBDecText_Code09.Properties).EndInit();
			((ISupportInitialize)RBInt_BitOnOffRu.Properties).EndInit();
			((ISupportInitialize)RBInt_BitOnOffEn.Properties).EndInit();
			((ISupportInitialize)UpDownBitNumber.Properties).EndInit();
			((ISupportInitialize)RBInt_BitOnOff.Properties).EndInit();
			((ISupportInitialize)ReversBitsCheck.Properties).EndInit();
			((ISupportInitialize)RBBinaryText_Hex.Properties).EndInit();
			((ISupportInitialize)RBBinaryText_Code.Properties).EndInit();
			((ISupportInitialize)RBBinaryInt.Properties).EndInit();
			((ISupportInitialize)UpDownDigitCount.Properties).EndInit();
			((ISupportInitialize)RBBinaryText_X.Properties).EndInit();
			((ISupportInitialize)RBBinaryText01.Properties).EndInit();
			((ISupportInitialize)RBListValue.Properties).EndInit();
			((ISupportInitialize)RBDecimal.Properties).EndInit();
			((ISupportInitialize)RBText.Properties).EndInit();
			ResumeLayout(false);
		}
	}
}
