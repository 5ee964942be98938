using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Adapters.Modem;
using ObvaTo.Data;
using Xunit;
using ModemForm = ObvaTo.Adapters.Modem.FormMain;

namespace ObvaTo.Forms.Tests.Adapters
{
	/// <summary>The modem setup program (005): its main window and the speeds it offers for a device and modem.</summary>
	[Collection("Adapters")]
	public class ModemSetupTests
	{
		[Fact]
		public void MainWindowOpensAsProgramCreatesIt()
		{
			using (var main = Open())
			{
				Assert.True(main.IsDataLoaded);
				Assert.Equal("Velvetro СП. Настройка модема", main.Text);
				main.Close();
			}
		}

		/// <summary>
		/// The speeds offered for a device and modem come from the speed masks of their interface (bit i = the i-th
		/// line speed 300..19200); the highest is preselected, and a GSM modem unlocks the PIN. The description
		/// tables ship empty, so the test gives one interface as a description file would.
		/// </summary>
		[Fact]
		public void SpeedsFollowTheInterfaceMasks()
		{
			var equip = (ModemEquipInfo)Activator.CreateInstance(typeof(ModemEquipInfo), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { 7, 3, "Прибор" }, null);
			var modem = new ModemInfo { Name = "GSM", ModemType = ModemTypeEnum.Gsm };
			ModemHelper.Equips.Add(equip);
			ModemHelper.Modems.Add(modem);
			ModemHelper.Interfaces.Add(new ModemInterface { Id = 1, InterfaceType = 3, ModemType = ModemTypeEnum.Gsm, Warning = "Только 8N1" });
			ModemHelper.Speeds.Add(new ModemSpeedInfo { InterfaceId = 1, SpeedMask = 0x60 });
			ModemHelper.Speeds.Add(new ModemSpeedInfo { InterfaceId = 1, SpeedMask = 0x04 });
			ModemHelper.Speeds.Add(new ModemSpeedInfo { InterfaceId = 2, SpeedMask = 0x01 });
			try
			{
				using (var main = Open())
				{
					Assert.Same(modem, ((ImageComboBoxItem)Field<ImageComboBoxEdit>(main, "comboModems").SelectedItem).Value);
					var speeds = Field<ImageComboBoxEdit>(main, "comboEquipSpeeds");
					Assert.Equal(new[] { "1200", "9600", "19200" }, speeds.Properties.Items.Cast<ImageComboBoxItem>().Select(c => c.Description).ToArray());
					Assert.Equal("19200", ((ImageComboBoxItem)speeds.SelectedItem).Description);
					Assert.True(Field<TextEdit>(main, "textPin").Enabled);
					Assert.Equal("Только 8N1", Field<LabelControl>(main, "labelWarning").Text);
					main.Close();
				}
			}
			finally
			{
				ModemHelper.Equips.Clear();
				ModemHelper.Modems.Clear();
				ModemHelper.Interfaces.Clear();
				ModemHelper.Speeds.Clear();
			}
		}

		private static ModemForm Open()
		{
			Exception error = null;
			VspFormErrorEventHandler handler = (s, e) => error = e.Error;
			VspFormManager.CatchError += handler;
			try
			{
				var main = VspFormManager.CreateForm<ModemForm>().Form;
				main.Show();
				for (int i = 0; i < 10; i++)
					Application.DoEvents();
				Assert.Null(error);
				return main;
			}
			finally
			{
				VspFormManager.CatchError -= handler;
			}
		}

		private static T Field<T>(ModemForm main, string name) => (T)typeof(ModemForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
	}
}
