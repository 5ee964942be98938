/*
 * Reports progress while a zip update package is saved, and works out which prerequisite
 * components the selected setup still needs. The save handler keeps a running count of written
 * entries in zipFileCount, which it resets when saving starts. The component check rebuilds
 * ComponentToInstall and shows or hides the wizard pages to match.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraWizard;
using Ionic.Zip;
using Microsoft.Win32;
using ObvaTo.Forms;
using ObvaTo.Services;

namespace ObvaTo.Update.Setup {
	public partial class MainForm : VspForm {
		private void zip_SaveProgress(object sender, SaveProgressEventArgs e) {
			switch (e.EventType) {
				case ZipProgressEventType.Saving_Started:
					progressInfo.SetProgress("Создание пакета обновления...", 0, VspProgressBarStyle.Normal);
					// Resetting here means a second package build starts its percent from zero
					// again.
					zipFileCount = 0;
					break;
				case ZipProgressEventType.Saving_BeforeWriteEntry:
					progressInfo.SetProgressSubText(IsUpdateProgressTime(), e.CurrentEntry.FileName);
					break;
				case ZipProgressEventType.Saving_AfterWriteEntry:
					zipFileCount++;
					// Integer math truncates: 3 of 12 entries gives 300 / 12 = 25.
					var curPercent = (zipFileCount * 100) / e.EntriesTotal;
					if (curPercent > 100) {
						curPercent = 100;
					}
					progressInfo.SetProgressPercent(IsUpdateProgressTime(), curPercent);
					break;
			}
		}
		private bool CheckNeedInstallComponent() {
			// Clearing first means repeated checks do not add the same name twice.
			ComponentToInstall.Clear();

			if (SetupInfo.Components.HasFlag(SetupComponent.Guardant) && !CheckGuardant()) {
				ComponentToInstall.Add(ComponentName_Guardant);
			}
			if (SetupInfo.Components.HasFlag(SetupComponent.MainWeb)) {
				if (!IisInstallComponents.Check()) {
					ComponentToInstall.Add("Службы интернета IIS");
				}
				if (!CheckAspNetCoreHostingBundle()) {
					// This is checked only on Windows older than 10, and only when the hosting
					// bundle is missing. It is added ahead of the bundle, so it is listed first.
					if (OperatingSystem.IsWindows() && !OperatingSystem.IsWindowsVersionAtLeast(10, 0) && !CheckVCRedist()) {
						ComponentToInstall.Add(ComponentName_VCRedist);
					}
					ComponentToInstall.Add(ComponentName_AspNetCoreHostingBundle);
				}
			}
			if (SetupInfo.Components.HasFlag(SetupComponent.Assv2Driver) && !CheckAssvDrivers()) {
				ComponentToInstall.Add(ComponentName_Assv2Driver);
			}
			wpComponentInstall.Visible = ComponentToInstall.Count > 0;
			// The external install page always starts hidden here.
			wpInstallExternallComp.Visible = false;
			return ComponentToInstall.Count > 0;
		}
	}
}
