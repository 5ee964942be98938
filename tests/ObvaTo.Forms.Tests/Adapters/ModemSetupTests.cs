using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Adapters.Modem;
using ObvaTo.Data;
using Xunit;
using ModemForm = ObvaTo.Adapters.Modem.FormMain;

namespace ObvaTo.Forms.Tests.Adapters
{
	/// <summary>The modem setup program: its main window, the speeds it offers for a device and modem, writing a modem.</summary>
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
		/// line speed 300..19200); the highest is preselected, and a GSM modem unlocks the PIN. The
		/// test gives its own interface in place of the shipped tables, as a description file would.
		/// </summary>
		[Fact]
		public void SpeedsFollowTheInterfaceMasks()
		{
			var shipped = (ModemHelper.Equips.ToList(), ModemHelper.Modems.ToList(), ModemHelper.Interfaces.ToList(), ModemHelper.Speeds.ToList());
			ModemHelper.Equips.Clear();
			ModemHelper.Modems.Clear();
			ModemHelper.Interfaces.Clear();
			ModemHelper.Speeds.Clear();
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
				ModemHelper.Equips.AddRange(shipped.Item1);
				ModemHelper.Modems.AddRange(shipped.Item2);
				ModemHelper.Interfaces.AddRange(shipped.Item3);
				ModemHelper.Speeds.AddRange(shipped.Item4);
			}
		}

		/// <summary>
		/// "Запись" on a modem reached through a serial line: for the preselected device, a GSM modem and 9600 the form
		/// finds the modem's speed, resets it, gives the PIN and the rings and reports the write done; a PIN that is not
		/// all digits is refused by the form before anything is sent.
		/// </summary>
		[Fact]
		public void WriteSendsTheAtSequenceToTheModem()
		{
			using (var line = new ModemLine())
			using (var boxes = new MessageBoxes())
			using (var main = Open())
			{
				Field<BarEditItem>(main, "barEditSerialPorts").EditValue = line.PortName;
				var modems = Field<ImageComboBoxEdit>(main, "comboModems");
				modems.SelectedItem = modems.Properties.Items.Cast<ImageComboBoxItem>().Single(c => ((ModemInfo)c.Value).ModemType == ModemTypeEnum.Gsm);
				var speeds = Field<ImageComboBoxEdit>(main, "comboEquipSpeeds");
				speeds.SelectedItem = speeds.Properties.Items.Cast<ImageComboBoxItem>().Single(c => c.Description == "9600");
				var write = typeof(ModemForm).GetMethod("barMenuWrite_ItemClick", BindingFlags.NonPublic | BindingFlags.Instance);

				Field<TextEdit>(main, "textPin").Text = "12a4";
				write.Invoke(main, new object[] { null, null });
				Assert.Equal("Не указан или неверно указан PIN-код для SIM-карты.", boxes.Texts.Last());
				Assert.Empty(line.Commands);

				Field<TextEdit>(main, "textPin").Text = "1234";
				write.Invoke(main, new object[] { null, null });
				Assert.Equal("Запись настроек завершена.", boxes.Texts.Last());
				Assert.Equal(new[] { "AT+ipr=0 300", "AT&f 9600", "AT+CPIN=1234 9600", "AT+CLCK=\"SC\",0,1234 9600", "ATS0=2 9600" }, line.Commands);
				main.Close();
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

		/// <summary>
		/// A serial line to a modem: a pseudo-terminal whose other end echoes each AT command line and answers OK, noting
		/// the command and the line speed it came at. Mono sets DTR and RTS of a serial port through an ioctl that a
		/// pseudo-terminal has no lines for, so that one native call of Mono's serial port is mapped to one that does
		/// nothing; the form's own SerialPort does all the rest.
		/// </summary>
		private sealed class ModemLine : IDisposable
		{
			private static readonly int[] Bauds = { 0, 50, 75, 110, 134, 150, 200, 300, 600, 1200, 1800, 2400, 4800, 9600, 19200, 38400 };
			private readonly int master, slave;
			private readonly Thread responder;
			private readonly List<string> commands = new List<string>();

			public string PortName { get; }
			public string[] Commands { get { lock (commands) return commands.ToArray(); } }

			static ModemLine()
			{
				// set_signal (fd, signal, value) goes to a function of the same library that only returns a positive number.
				mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", "libMonoPosixHelper.so", "Mono_Posix_Stdlib_BUFSIZ");
			}

			public ModemLine()
			{
				master = posix_openpt(0x102); // O_RDWR | O_NOCTTY
				grantpt(master);
				unlockpt(master);
				PortName = Marshal.PtrToStringAnsi(ptsname(master));
				// Held open so that the line stays up while the form closes and reopens its port.
				slave = open(PortName, 0x102);
				responder = new Thread(Answer) { IsBackground = true };
				responder.Start();
			}

			private void Answer()
			{
				var buffer = new byte[256];
				var line = new StringBuilder();
				var termios = new byte[256];
				int count;
				while ((count = read(master, buffer, (IntPtr)buffer.Length)) > 0)
				{
					for (int i = 0; i < count; i++)
					{
						if (buffer[i] != '\r')
						{
							line.Append((char)buffer[i]);
							continue;
						}
						tcgetattr(slave, termios);
						lock (commands) commands.Add(line + " " + Bauds[cfgetospeed(termios)]);
						var answer = Encoding.ASCII.GetBytes(line + "\r\r\nOK\r\n");
						write(master, answer, (IntPtr)answer.Length);
						line.Clear();
					}
				}
			}

			public void Dispose()
			{
				close(slave);
				close(master);
				responder.Join(2000);
			}

			[DllImport("__Internal")] private static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);
			[DllImport("libc")] private static extern int posix_openpt(int flags);
			[DllImport("libc")] private static extern int grantpt(int fd);
			[DllImport("libc")] private static extern int unlockpt(int fd);
			[DllImport("libc")] private static extern IntPtr ptsname(int fd);
			[DllImport("libc")] private static extern int open(string path, int flags);
			[DllImport("libc")] private static extern int close(int fd);
			[DllImport("libc")] private static extern int read(int fd, byte[] buffer, IntPtr count);
			[DllImport("libc")] private static extern int write(int fd, byte[] buffer, IntPtr count);
			[DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
			[DllImport("libc")] private static extern int cfgetospeed(byte[] termios);
		}

		/// <summary>Answers every message box of the program with its first button, keeping the texts shown.</summary>
		internal sealed class MessageBoxes : IDisposable
		{
			private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			public List<string> Texts { get; } = new List<string>();

			public MessageBoxes()
			{
				timer.Tick += (s, e) =>
				{
					foreach (var box in Application.OpenForms.Cast<Form>().Where(c => c.GetType().Name == "MessageBoxForm" && c.Visible).ToArray())
					{
						Texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
						box.DialogResult = DialogResult.OK;
					}
				};
				timer.Start();
			}

			public void Dispose() => timer.Dispose();
		}

		private static T Field<T>(ModemForm main, string name) => (T)typeof(ModemForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
	}
}
