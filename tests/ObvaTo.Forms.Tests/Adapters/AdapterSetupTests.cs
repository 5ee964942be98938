/*
 * Reaches the adapter setup program's internal types only through reflection: the setup assembly
 * is loaded once, and the Get, Set and Call helpers read or write a named property (falling back
 * to a field) or invoke a parameterless method, whatever its visibility. Each test builds a
 * settings object or a DialCom memory image by type name. It pushes that through the program's own
 * save or write path, reads it back through the matching load or read path, and compares the
 * values one by one. The memory-image tests first store a code area from CodeArea, and the
 * AdapterModel made from it, on the DialCom instance. Only then do they call SetAdapterSettings or
 * GetAdapterSettings on a FormMain. The xUnit collection "Adapters" keeps these tests from running
 * in parallel with others in the same collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using ObvaTo.Data;
using Xunit;

namespace ObvaTo.Forms.Tests.Adapters
{
	/// <summary>The adapter setup program (its classes are internal): start, settings file, adapter memory image, code area.</summary>
	[Collection("Adapters")]
	public class AdapterSetupTests
	{
		/// <summary>
		/// Loaded by name once per test run; if the assembly cannot be found, the static
		/// initializer fails and with it every test in the class.
		/// </summary>
		private static readonly Assembly Setup = Assembly.Load("ObvaTo.Adapters.Setup");
		/// <summary>
		/// Covers public and non-public, instance and static members in one mask, so the same flags
		/// serve private fields, internal properties and static methods such as AsSettings.Load.
		/// </summary>
		private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		/// <summary>Settings saved to a file by the program (menu "Сохранить") are read back by its "Открыть".</summary>
		[Fact]
		public void SettingsFileIsReadBack()
		{
			// A new name in the temp folder on every run keeps runs from reading each other's
			// file, and the finally block removes it even when an assertion fails.
			var path = Path.Combine(Path.GetTempPath(), "adapter-" + Guid.NewGuid().ToString("N") + ".xml");
			try
			{
				// Passing true allows a non-public parameterless constructor, since the settings
				// class is internal.
				var saved = Activator.CreateInstance(Setup.GetType("ObvaTo.Adapters.Setup.AssvSettings"), true);
				Set(saved, "AdapterType", AssvDeviceTypeEnum.Assv2);
				Set(saved, "AdapterIdentification", "ID-17");
				Set(saved, "AdapterPassword", "pass");
				Set(saved, "ServIP", "127.0.0.1");
				Set(saved, "ServerPort", 5512);
				Set(saved, "iEquip", 12);
				Set(saved, "TaskAllowStart", new TimeSpan(8, 30, 0));
				// The enum value is built from its underlying number 1 because the enum type is
				// only reachable by name, not at compile time.
				Set(saved, "CommunicationType", Enum.ToObject(Setup.GetType("ObvaTo.Adapters.Setup.AssvCommunicationTypeEnum"), 1));
				Set(saved, "DopBlock", true);
				// The arrays are taken from the new settings object and changed in place, so their
				// sizes come from its constructor; writing [10, 2] in AbnormalSignals needs at
				// least 11 rows and 3 columns there.
				Get<int[,]>(saved, "ExternSignals")[1, 0] = 2;
				Get<int[,]>(saved, "AbnormalSignals")[10, 2] = 1;
				// The first abonent entry must already exist in a freshly constructed settings
				// object; the test edits it rather than adding one.
				var abonent = Get<System.Collections.IList>(saved, "Abonents")[0];
				Set(abonent, "IPAddress", IPAddress.Loopback);
				Set(abonent, "Port", 5513);
				// Save returns a bool for success and gets true as its second argument, as Load
				// does below.
				Assert.True((bool)saved.GetType().GetMethod("Save", Any).Invoke(saved, new object[] { path, true }));

				// Load is static and invoked with a null target; the type check that follows shows
				// it returns the concrete subclass that was saved, not the AsSettings base.
				var read = Setup.GetType("ObvaTo.Adapters.Setup.AsSettings").GetMethod("Load", Any).Invoke(null, new object[] { path, true });
				Assert.Equal(saved.GetType(), read.GetType());
				Assert.Equal(AssvDeviceTypeEnum.Assv2, Get<AssvDeviceTypeEnum>(read, "AdapterType"));
				Assert.Equal("ID-17", Get<string>(read, "AdapterIdentification"));
				Assert.Equal("pass", Get<string>(read, "AdapterPassword"));
				Assert.Equal("127.0.0.1", Get<string>(read, "ServIP"));
				Assert.Equal(5512, Get<int>(read, "ServerPort"));
				Assert.Equal(12, Get<int>(read, "iEquip"));
				Assert.Equal(new TimeSpan(8, 30, 0), Get<TimeSpan>(read, "TaskAllowStart"));
				// Enum fields are compared through Convert.ToInt32 because their types are not
				// referenced directly.
				Assert.Equal(1, Convert.ToInt32(Get<object>(read, "CommunicationType")));
				Assert.True(Get<bool>(read, "DopBlock"));
				Assert.Equal(2, Get<int[,]>(read, "ExternSignals")[1, 0]);
				Assert.Equal(1, Get<int[,]>(read, "AbnormalSignals")[10, 2]);
				var readAbonent = Get<System.Collections.IList>(read, "Abonents")[0];
				Assert.Equal(IPAddress.Loopback, Get<IPAddress>(readAbonent, "IPAddress"));
				Assert.Equal(5513, Get<int>(readAbonent, "Port"));
			}
			finally
			{
				// File.Delete does not throw for a missing file, so cleanup also runs cleanly when
				// Save never wrote one.
				File.Delete(path);
			}
		}

		/// <summary>
		/// The program starts its main window as Program.Main does (its load lists the adapter drivers, which always
		/// begin with the catalogue's drivers 0 and 95), and settings naming the communicator driver show it as the
		/// device type.
		/// </summary>
		[Fact]
		public void MainWindowOpensWithItsDrivers()
		{
			// Errors raised inside program forms reach VspFormManager.CatchError instead of being
			// thrown, so the handler records the last one and the test asserts it stayed null.
			Exception error = null;
			VspFormErrorEventHandler handler = (s, e) => error = e.Error;
			VspFormManager.CatchError += handler;
			try
			{
				// CreateForm returns a wrapper; only its Form is disposed by the using block, and
				// the window's load has already run when IsDataLoaded is checked.
				using (var main = VspFormManager.CreateForm<ObvaTo.Adapters.Setup.FormMain>().Form)
				{
					Assert.Null(error);
					Assert.True(main.IsDataLoaded);
					var settings = Activator.CreateInstance(Setup.GetType("ObvaTo.Adapters.Setup.AssvSettings"), true);
					Set(settings, "AdapterType", AssvDeviceTypeEnum.Assv2);
					Set(settings, "iEquip", (int)EquipTypeCodeEnum.Communicator);
					// LoadAdapterSettings fills the window's editors from a settings object; here
					// the other two arguments are null and false.
					main.GetType().GetMethod("LoadAdapterSettings", Any).Invoke(main, new[] { settings, null, false });
					// The device combo's EditValue is an AssvDriverInfo, and its sEqName must be
					// the communicator's caption once iEquip holds the Communicator code.
					Assert.Equal("Коммуникатор", ((AssvDriverInfo)Get<DevExpress.XtraEditors.LookUpEdit>(main, "comboEquips").EditValue).sEqName);
				}
			}
			finally
			{
				// Unsubscribing in finally keeps this handler off the static event for later tests
				// even when an assertion throws.
				VspFormManager.CatchError -= handler;
			}
			// Checked again after disposal, so an error reported while the window closes also
			// fails the test.
			Assert.Null(error);
		}

		/// <summary>ASEV settings saved to a file keep their own fields (address, clients, modem) when read back.</summary>
		[Fact]
		public void AsevSettingsFileIsReadBack()
		{
			// Same unique temp-file scheme as the ASSV test; the finally block deletes it.
			var path = Path.Combine(Path.GetTempPath(), "adapter-" + Guid.NewGuid().ToString("N") + ".xml");
			try
			{
				// The ASEV settings class has its own fields, so the round trip must keep the
				// subclass as well as the values.
				var saved = Activator.CreateInstance(Setup.GetType("ObvaTo.Adapters.Setup.AsevSettings"), true);
				Set(saved, "AdapterType", AssvDeviceTypeEnum.Asev);
				Set(saved, "AdapterIdentification", "ID-40");
				Set(saved, "iEquip", (int)EquipTypeCodeEnum.Communicator);
				Set(saved, "CommunicationType", Enum.ToObject(Setup.GetType("ObvaTo.Adapters.Setup.AsevCommunicationTypeEnum"), 1));
				Set(saved, "SelfIP", IPAddress.Parse("127.0.0.2"));
				Set(saved, "SelfMask", IPAddress.Parse("255.0.0.0"));
				Set(saved, "GateIP", IPAddress.Parse("127.0.0.1"));
				Set(saved, "SelfPort", 6514);
				Set(saved, "AbonentLimit", true);
				// One abonent with an address and one with none: reading back two entries, the
				// second still null, shows that an empty address is neither dropped nor filled in.
				foreach (var address in new[] { "127.0.0.3", null })
				{
					var abonent = Activator.CreateInstance(Setup.GetType("ObvaTo.Adapters.Setup.AsevAbonent"), true);
					Set(abonent, "IPAddress", address == null ? null : IPAddress.Parse(address));
					Get<System.Collections.IList>(saved, "Abonents").Add(abonent);
				}
				Set(saved, "ModemType", Enum.ToObject(Setup.GetType("ObvaTo.Adapters.Setup.AsevModemTypeEnum"), 1));
				Set(saved, "ModemSpeed", 5);
				Set(saved, "TransmitDelay", 3);
				Set(saved, "AutoAnswer", 4);
				Set(saved, "TcpLog", true);
				// The options are built from the raw flags value 0xA0 and must read back as the
				// same integer.
				Set(saved, "Options", Enum.ToObject(Setup.GetType("ObvaTo.Adapters.Setup.AsevOptionsEnum"), 0xA0));
				Assert.True((bool)saved.GetType().GetMethod("Save", Any).Invoke(saved, new object[] { path, true }));

				// The same static AsSettings.Load reads both kinds of file and must return
				// AsevSettings here.
				var read = Setup.GetType("ObvaTo.Adapters.Setup.AsSettings").GetMethod("Load", Any).Invoke(null, new object[] { path, true });
				Assert.Equal(saved.GetType(), read.GetType());
				Assert.Equal("ID-40", Get<string>(read, "AdapterIdentification"));
				Assert.Equal((int)EquipTypeCodeEnum.Communicator, Get<int>(read, "iEquip"));
				Assert.Equal(1, Convert.ToInt32(Get<object>(read, "CommunicationType")));
				Assert.Equal(IPAddress.Parse("127.0.0.2"), Get<IPAddress>(read, "SelfIP"));
				Assert.Equal(IPAddress.Parse("255.0.0.0"), Get<IPAddress>(read, "SelfMask"));
				Assert.Equal(IPAddress.Parse("127.0.0.1"), Get<IPAddress>(read, "GateIP"));
				Assert.Equal(6514, Get<int>(read, "SelfPort"));
				Assert.True(Get<bool>(read, "AbonentLimit"));
				var abonents = Get<System.Collections.IList>(read, "Abonents");
				Assert.Equal(2, abonents.Count);
				Assert.Equal(IPAddress.Parse("127.0.0.3"), Get<IPAddress>(abonents[0], "IPAddress"));
				Assert.Null(Get<IPAddress>(abonents[1], "IPAddress"));
				Assert.Equal(1, Convert.ToInt32(Get<object>(read, "ModemType")));
				Assert.Equal(5, Get<int>(read, "ModemSpeed"));
				Assert.Equal(3, Get<int>(read, "TransmitDelay"));
				Assert.Equal(4, Get<int>(read, "AutoAnswer"));
				Assert.True(Get<bool>(read, "TcpLog"));
				Assert.Equal(0xA0, Convert.ToInt32(Get<object>(read, "Options")));
			}
			finally
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// Settings the program writes into the adapter's memory image (SetAdapterSettings: EEPROM blocks with their
		/// checksums) are read back by the program's reader of that image (GetAdapterSettings).
		/// </summary>
		[Fact]
		public void SettingsWrittenToTheAdapterMemoryAreReadBack()
		{
			using (var form = new ObvaTo.Adapters.Setup.FormMain())
			{
				// DialCom holds the adapter memory image; each area below gets a zero-filled array
				// sized by Marshal.SizeOf of its structure, the size the program marshals to and
				// from.
				var dialCom = Activator.CreateInstance(Setup.GetType("ObvaTo.Adapters.Setup.DialCom"), true);
				// Each entry pairs a DialCom field with the structure type that sizes it, split at
				// the colon.
				foreach (var area in new[] { "pEepromKernArea:ASSV_EEPROM_KERNEL", "pEepromDrivArea:ASSV_EEPROM_DRIVER", "pEepromDrivAreaAssv20:ASSV_EEPROM_DRIVER_ASSV20",
					"pEeprom2DopArea:ASSV_SYSPAR2", "pEepromCounterArea:ASSV_COUNTER_DIO_ASSV2", "pEepromCounterCurrentValueArea:ASSV_V_ASSV2" })
				{
					var parts = area.Split(':');
					Set(dialCom, parts[0], new byte[Marshal.SizeOf(Setup.GetType("ObvaTo.Adapters.Setup." + parts[1]))]);
				}
				var codeArea = CodeArea("Galleza 12.1.0.0", 3);
				Set(dialCom, "pCodeArea", codeArea);
				// FromCodeArea receives the same area, the offset 140 at which CodeArea wrote the
				// text, and the adapter type; the model is then stored on DialCom for both calls
				// below.
				Set(dialCom, "model", Setup.GetType("ObvaTo.Adapters.Setup.AdapterModel").GetMethod("FromCodeArea", Any).Invoke(null, new object[] { codeArea, 140, AssvDeviceTypeEnum.Assv2 }));

				var settings = Activator.CreateInstance(Setup.GetType("ObvaTo.Adapters.Setup.AssvSettings"), true);
				// The form's editors hand every text over as a string, empty when not filled in.
				foreach (var field in settings.GetType().GetFields(Any).Where(f => f.FieldType == typeof(string)))
					field.SetValue(settings, "");
				// Only writable string properties are set, since SetValue on a property without a
				// setter throws.
				foreach (var property in settings.GetType().GetProperties(Any).Where(c => c.PropertyType == typeof(string) && c.CanWrite))
					property.SetValue(settings, "");
				Set(settings, "AdapterType", AssvDeviceTypeEnum.Assv2);
				Set(settings, "AdapterIdentification", "ID-17");
				Set(settings, "AdapterPassword", "pass");
				Set(settings, "ServIP", "127.0.0.1");
				Set(settings, "ServerPort", 5512);
				Set(settings, "iPollPeriod", 15);
				Set(settings, "TaskAllowStart", new TimeSpan(8, 30, 0));
				Set(settings, "TaskAllowEnd", new TimeSpan(20, 0, 0));
				Set(settings, "CommunicationType", Enum.ToObject(Setup.GetType("ObvaTo.Adapters.Setup.AssvCommunicationTypeEnum"), 1));
				// SetAdapterSettings writes the settings into the DialCom arrays and must return
				// ErrorEnum.Ok; its last two arguments are false and null.
				Assert.Equal(ErrorEnum.Ok, form.GetType().GetMethod("SetAdapterSettings", Any).Invoke(form, new[] { dialCom, settings, false, null }));

				// GetAdapterSettings has an out parameter: Invoke writes its value back into this
				// array, so args[1] holds the settings read from the image.
				var args = new[] { dialCom, null };
				Assert.Equal(ErrorEnum.Ok, form.GetType().GetMethod("GetAdapterSettings", Any).Invoke(form, args));
				var read = args[1];
				Assert.Equal("ID-17", Get<string>(read, "AdapterIdentification"));
				Assert.Equal("pass", Get<string>(read, "AdapterPassword"));
				Assert.Equal("127.0.0.1", Get<string>(read, "ServIP"));
				Assert.Equal(5512, Get<int>(read, "ServerPort"));
				Assert.Equal(15, Get<int>(read, "iPollPeriod"));
				Assert.Equal(new TimeSpan(8, 30, 0), Get<TimeSpan>(read, "TaskAllowStart"));
				Assert.Equal(new TimeSpan(20, 0, 0), Get<TimeSpan>(read, "TaskAllowEnd"));
				Assert.Equal(1, Convert.ToInt32(Get<object>(read, "CommunicationType")));
				Assert.Equal("12.01.00.00", Get<string>(read, "KernelVersion"));
			}
		}

		/// <summary>
		/// The same for an ASEV adapter on Ethernet: its own address, mask, gateway, ports, server and callers go into the
		/// ASEV kernel block (with its checksum) and come back from it.
		/// </summary>
		[Fact]
		public void AsevEthernetSettingsWrittenToTheAdapterMemoryAreReadBack()
		{
			using (var form = new ObvaTo.Adapters.Setup.FormMain())
			{
				var dialCom = Activator.CreateInstance(Setup.GetType("ObvaTo.Adapters.Setup.DialCom"), true);
				// The ASEV image needs only the kernel and driver areas, sized by the ASEV
				// structures.
				Set(dialCom, "pEepromKernArea", new byte[Marshal.SizeOf(Setup.GetType("ObvaTo.Adapters.Setup.ASEV_EEPROM_KERNEL"))]);
				Set(dialCom, "pEepromDrivArea", new byte[Marshal.SizeOf(Setup.GetType("ObvaTo.Adapters.Setup.ASEV_EEPROM_DRIVER"))]);
				var codeArea = CodeArea("Galleza 12.1.0.0", 3);
				Set(dialCom, "pCodeArea", codeArea);
				// Same code area as the ASSV test, but the model is made for an ASEV adapter,
				// which decides the blocks that are written and read.
				Set(dialCom, "model", Setup.GetType("ObvaTo.Adapters.Setup.AdapterModel").GetMethod("FromCodeArea", Any).Invoke(null, new object[] { codeArea, 140, AssvDeviceTypeEnum.Asev }));

				var settings = Activator.CreateInstance(Setup.GetType("ObvaTo.Adapters.Setup.AsevSettings"), true);
				foreach (var field in settings.GetType().GetFields(Any).Where(f => f.FieldType == typeof(string)))
					field.SetValue(settings, "");
				foreach (var property in settings.GetType().GetProperties(Any).Where(c => c.PropertyType == typeof(string) && c.CanWrite))
					property.SetValue(settings, "");
				Set(settings, "AdapterType", AssvDeviceTypeEnum.Asev);
				Set(settings, "AdapterIdentification", "ID-40");
				// Communication type 0 is used here, unlike the file test's 1, and must read back
				// as 0.
				Set(settings, "CommunicationType", Enum.ToObject(Setup.GetType("ObvaTo.Adapters.Setup.AsevCommunicationTypeEnum"), 0));
				Set(settings, "SelfIP", IPAddress.Parse("127.0.0.2"));
				Set(settings, "SelfMask", IPAddress.Parse("255.0.0.0"));
				Set(settings, "GateIP", IPAddress.Parse("127.0.0.1"));
				Set(settings, "SelfPort", 5514);
				Set(settings, "ServIP", "127.0.0.1");
				Set(settings, "ServerPort", 5515);
				Set(settings, "AbonentTime", 5);
				Set(settings, "AbonentLimit", true);
				var abonents = Get<System.Collections.IList>(settings, "Abonents");
				var abonent = Activator.CreateInstance(Setup.GetType("ObvaTo.Adapters.Setup.AsevAbonent"), true);
				Set(abonent, "IPAddress", IPAddress.Parse("127.0.0.3"));
				abonents.Add(abonent);
				Assert.Equal(ErrorEnum.Ok, form.GetType().GetMethod("SetAdapterSettings", Any).Invoke(form, new[] { dialCom, settings, false, null }));

				var args = new[] { dialCom, null };
				Assert.Equal(ErrorEnum.Ok, form.GetType().GetMethod("GetAdapterSettings", Any).Invoke(form, args));
				var read = args[1];
				// The reader chooses the settings class from the model, so it must produce
				// AsevSettings and not the ASSV class.
				Assert.Equal(settings.GetType(), read.GetType());
				Assert.Equal("ID-40", Get<string>(read, "AdapterIdentification"));
				Assert.Equal(0, Convert.ToInt32(Get<object>(read, "CommunicationType")));
				Assert.Equal(IPAddress.Parse("127.0.0.2"), Get<IPAddress>(read, "SelfIP"));
				Assert.Equal(IPAddress.Parse("255.0.0.0"), Get<IPAddress>(read, "SelfMask"));
				Assert.Equal(IPAddress.Parse("127.0.0.1"), Get<IPAddress>(read, "GateIP"));
				Assert.Equal(5514, Get<int>(read, "SelfPort"));
				Assert.Equal("127.0.0.1", Get<string>(read, "ServIP"));
				Assert.Equal(5515, Get<int>(read, "ServerPort"));
				Assert.Equal(5, Get<int>(read, "AbonentTime"));
				Assert.True(Get<bool>(read, "AbonentLimit"));
				Assert.Equal(IPAddress.Parse("127.0.0.3"), Get<IPAddress>(Get<System.Collections.IList>(read, "Abonents")[0], "IPAddress"));
			}
		}

		/// <summary>The memory image of an unconfigured adapter (all zero, so its server port field is empty) is read.</summary>
		[Fact]
		public void BlankAdapterMemoryIsRead()
		{
			// Nothing is written before the read: every area stays all zero, so the reader has to
			// cope with empty fields, and only its Ok result is checked.
			using (var form = new ObvaTo.Adapters.Setup.FormMain())
			{
				var dialCom = Activator.CreateInstance(Setup.GetType("ObvaTo.Adapters.Setup.DialCom"), true);
				foreach (var area in new[] { "pEepromKernArea:ASSV_EEPROM_KERNEL", "pEepromDrivArea:ASSV_EEPROM_DRIVER", "pEepromDrivAreaAssv20:ASSV_EEPROM_DRIVER_ASSV20",
					"pEeprom2DopArea:ASSV_SYSPAR2", "pEepromCounterArea:ASSV_COUNTER_DIO_ASSV2", "pEepromCounterCurrentValueArea:ASSV_V_ASSV2" })
				{
					var parts = area.Split(':');
					Set(dialCom, parts[0], new byte[Marshal.SizeOf(Setup.GetType("ObvaTo.Adapters.Setup." + parts[1]))]);
				}
				var codeArea = CodeArea("Galleza 12.1.0.0", 3);
				Set(dialCom, "pCodeArea", codeArea);
				Set(dialCom, "model", Setup.GetType("ObvaTo.Adapters.Setup.AdapterModel").GetMethod("FromCodeArea", Any).Invoke(null, new object[] { codeArea, 140, AssvDeviceTypeEnum.Assv2 }));

				var args = new[] { dialCom, null };
				Assert.Equal(ErrorEnum.Ok, form.GetType().GetMethod("GetAdapterSettings", Any).Invoke(form, args));
			}
		}

		/// <summary>A counter's impulse weight and start value typed with a decimal comma are taken as decimals.</summary>
		[Fact]
		public void CounterValuesWithADecimalCommaAreTakenAsDecimals()
		{
			using (var form = new ObvaTo.Adapters.Setup.FormMain())
			{
				// Both check edits of the first counter are switched on, so SaveAdapterSettings
				// takes that counter's weight and start text.
				Get<DevExpress.XtraEditors.CheckEdit>(form, "countersCheckEdit1").Checked = true;
				Get<DevExpress.XtraEditors.CheckEdit>(form, "countersCheckEditReset1").Checked = true;
				// Both texts use a comma as the decimal separator and are expected to become 0.5
				// and 1.5.
				Get<DevExpress.XtraEditors.TextEdit>(form, "countersTextWeight1").Text = "0,5";
				Get<DevExpress.XtraEditors.TextEdit>(form, "countersTextStart1").Text = "1,5";
				// SaveAdapterSettings returns the settings it builds through its second, out
				// parameter, which Invoke writes back into args[1].
				var args = new object[] { false, null };
				form.GetType().GetMethod("SaveAdapterSettings", Any).Invoke(form, args);

				// The first counter sits at index 0; weights are stored as float and start values
				// as double.
				Assert.Equal(0.5f, Get<float[]>(args[1], "m_impulseWeght")[0]);
				Assert.Equal(1.5, Get<double[]>(args[1], "m_startValue")[0]);
			}
		}

		/// <summary>
		/// The code area of a "Remote" adapter (version 87.x) names its modem by the fourth version part; its kernel
		/// release follows the version text. A kernel before 87.x.x.3 cannot be set up (AdapterModel.IsNotSupportedAdapter).
		/// </summary>
		[Fact]
		public void RemoteAdapterIsRecognisedFromItsCodeArea()
		{
			var model = FromCodeArea("Galleza 87.2.6.8", 21);
			Assert.Equal(AssvDeviceTypeEnum.AssvRemoteSim800F, Get<AssvDeviceTypeEnum>(model, "AdapterType"));
			Assert.Equal(21, Get<int>(model, "KernelRelease"));
			Assert.Equal("87.2.6.8 R21", model.ToString());
			Assert.False(Call<bool>(model, "IsNotSupportedAdapter"));

			var old = FromCodeArea("Galleza 87.2.6.2", 7);
			Assert.Equal(AssvDeviceTypeEnum.AssvRemoteSim900, Get<AssvDeviceTypeEnum>(old, "AdapterType"));
			Assert.True(Call<bool>(old, "IsNotSupportedAdapter"));
		}

		private static object FromCodeArea(string version, byte release)
		{
			// The type passed in is Unknown, so the adapter type asserted by callers is taken from
			// the code area alone.
			return Setup.GetType("ObvaTo.Adapters.Setup.AdapterModel").GetMethod("FromCodeArea", Any).Invoke(null, new object[] { CodeArea(version, release), 140, AssvDeviceTypeEnum.Unknown });
		}

		private static byte[] CodeArea(string version, byte release)
		{
			// Builds a 200-byte area filled with 0xFF, then adds the text, a zero terminator and
			// the release byte at offset 158; the text must be at most 17 bytes so that the
			// terminator lands before the release byte.
			var area = Enumerable.Repeat((byte)0xFF, 200).ToArray();
			var text = Encoding.ASCII.GetBytes(version);
			Array.Copy(text, 0, area, 140, text.Length);
			area[140 + text.Length] = 0;
			area[140 + 18] = release;
			return area;
		}

		private static T Get<T>(object target, string name)
		{
			var type = target.GetType();
			var property = type.GetProperty(name, Any);
			// A property of that name is preferred, then a field; if neither exists, GetField
			// returns null and the call throws, and a value of a different type throws on the
			// cast.
			return (T)(property != null ? property.GetValue(target) : type.GetField(name, Any).GetValue(target));
		}

		/// <summary>
		/// Writes with the same lookup order as Get; value types arrive boxed and are stored as
		/// they are.
		/// </summary>
		private static void Set(object target, string name, object value)
		{
			var type = target.GetType();
			var property = type.GetProperty(name, Any);
			if (property != null)
				property.SetValue(target, value);
			else
				type.GetField(name, Any).SetValue(target, value);
		}

		/// <summary>
		/// Invokes a parameterless method by name with no arguments and casts its result; this is
		/// used for AdapterModel.IsNotSupportedAdapter.
		/// </summary>
		private static T Call<T>(object target, string name) => (T)target.GetType().GetMethod(name, Any).Invoke(target, null);
	}
}
