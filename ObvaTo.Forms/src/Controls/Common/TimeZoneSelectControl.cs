/*
 * Combo for picking a time zone by integer index. The value 0 means the database server's time
 * zone, and each entry of VspGlobal.TimeZones adds its key with its name.
 * EnableUseSystemSettingsItem adds -1 for system settings at the top and selects it. TimeZoneIndex
 * reads and writes the combo's EditValue directly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;

namespace ObvaTo.Forms.Controls.Common
{
	public class TimeZoneSelectControl : XtraUserControl
	{
		private IContainer components;
		private ImageComboBoxEdit combo;

		public TimeZoneSelectControl()
		{
			InitializeComponent();
			InitTimeZoneSelect();
		}

		/// <summary>
		/// Получить/установить индекс TimeZone TimeZoneInfo.Id
		/// </summary>
		public int TimeZoneIndex
		{
			get
			{
				// The cast assumes EditValue holds an int, which is true for every item added by
				// this control.
				return (int)combo.EditValue;
			}
			set
			{
				combo.EditValue = value;
			}
		}

		/// <summary>
		/// Заполнить combo
		/// </summary>
		private void InitTimeZoneSelect()
		{
			ImageComboBoxItemCollection collection = combo.Properties.Items;

			// первый вариант - часовой пояс сервера БД
			collection.Add(new ImageComboBoxItem() { Value = 0, Description = "Совпадает с часовым поясом сервера БД" });

			// Each time zone entry's Key becomes the item value, and its Name becomes the shown
			// text.
			combo.Properties.Items.AddRange(VspGlobal.TimeZones.Select(tz => new ImageComboBoxItem() { Value = tz.Key, Description = tz.Value.Name }).ToArray());

			// значение по умолчанию
			combo.EditValue = 0;
		}

		/// <summary>
		/// Добавить вариант использовать системные настройки
		/// </summary>		
		public void EnableUseSystemSettingsItem()
		{
			ImageComboBoxItemCollection collection = combo.Properties.Items;

			// Inserting at index 0 places -1 above the server item. Each call inserts another such
			// item.
			collection.Insert(0, new ImageComboBoxItem() { Value = -1, Description = "Использовать системные настройки" });

			combo.EditValue = -1;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			combo = new ImageComboBoxEdit();
			((ISupportInitialize)combo.Properties).BeginInit();
			SuspendLayout();

			combo.Dock = DockStyle.Fill;
			combo.Location = new Point(0, 0);
			combo.Margin = new Padding(0);
			combo.MinimumSize = new Size(0, 20);
			combo.Name = "combo";
			combo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
			combo.Size = new Size(156, 20);
			combo.TabIndex = 0;

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(combo);
			Name = "TimeZoneSelectControl";
			Size = new Size(156, 20);
			((ISupportInitialize)combo.Properties).EndInit();
			ResumeLayout(false);
		}
	}
}
