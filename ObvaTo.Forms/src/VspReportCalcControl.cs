/*
 * Edits report-calculation settings at system level or as a per-measure-scheme override. LoadData
 * picks which settings to show, fills the editors, then lays out the panels and sets their enabled
 * state. SaveData writes the editors back to the same owner LoadData read from. The checkbox
 * handler refreshes enabled state only after IsDataLoaded is set, so assignments made while
 * loading don't trigger it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;

namespace ObvaTo.Forms
	{
	public partial class VspReportCalcControl: VspUserControl
		{
		#region ================ Private data members =============

		private SystemPropertiesReportCalc propertiesSystem;
		private MeasureSchemePropertiesReportCalc propertiesOverride;					

		#endregion

		#region ================ Constructor =============

		public VspReportCalcControl()
			{
			InitializeComponent();
			}

		public void LoadData(SystemPropertiesReportCalc systemProperties, MeasureSchemePropertiesReportCalc overrideProperties)
			{
			propertiesSystem = systemProperties;
			propertiesOverride = overrideProperties;

			ReportCalcInfo calc;

			// The override's own ReportCalc wins; when there is no override or it holds none,
			// systemProperties.ReportCalc is read, so it must then be non-null.
			if(propertiesOverride != null)
				{
				if(propertiesOverride.ReportCalc != null)
					{
					checkSystem.Checked = false;
					calc = propertiesOverride.ReportCalc;
                    }
				else
					{
					checkSystem.Checked = true;
					calc = systemProperties.ReportCalc;
					}
				}
			else
				{
				checkSystem.Checked = true;
				calc = systemProperties.ReportCalc;
				}

			checkEnableLosses.Checked = calc.EnableLosses;
			checkEnableCorrection.Checked = calc.EnableCorrection;
			checkEnableAvgToPeriod.Checked = calc.EnableAvgToPeriod;
			checkEnableCalcByContract.Checked = calc.EnableContract;

			spinTimeIdleForCorrection.Value = (decimal)calc.TimeIdleForCorrection;
			spinTimeIdleForAvgToPeriod.Value = (decimal)calc.TimeIdleForAvgToPeriod;
			spinTimeWork.Value = (decimal)calc.TimeWork;

			// Layout and enabled state depend on propertiesOverride and checkSystem, so both must
			// be assigned first.
			UpdateControlsVisible();
			UpdateControlsEnabled();

			IsDataLoaded = true;
			}

		#endregion

		#region ================ Private members =============

		private void UpdateControlsVisible()
			{
			var map = new ControlLevelMap(6);
			// The "use system parameters" row appears only when editing an override.
			map.Set(panelSystem, propertiesOverride != null);
			map.Set(panelLosses);
			map.Set(panelCorrection);
			map.Set(panelAvgToPeriod);
			map.Set(panelCalcByContract);
			map.Set(panelTimeWork);

			var area = map.Relocate();

			if(this.AutoSize)
				ClientSize = new Size(ClientSize.Width, area.Bottom + 2 * 8 + 1);
			}

		private void UpdateControlsEnabled()
			{
			// Editing is allowed for system settings, or for an override that doesn't follow the
			// system. For example, with an override, checkSystem unchecked, correction checked and
			// average unchecked: the correction spin and spinTimeWork are enabled, and the average
			// spin is disabled.
			bool aEnabled = propertiesOverride == null || !checkSystem.Checked;
			var panels = groupMain.Controls.OfType<DevExpress.XtraEditors.PanelControl>();
			foreach(var panel in panels)
				{
				if(panel == panelSystem)
					continue;

				foreach(Control control in panel.Controls)
					{
					if(control == spinTimeIdleForCorrection)
						control.Enabled = aEnabled && checkEnableCorrection.Checked;
					else if(control == spinTimeIdleForAvgToPeriod)
						control.Enabled = aEnabled && checkEnableAvgToPeriod.Checked;
					else if(control == spinTimeWork)
						control.Enabled = aEnabled && (checkEnableCorrection.Checked || checkEnableAvgToPeriod.Checked);
					else
						control.Enabled = aEnabled;
					}
				}
			}

		#endregion

		#region ---------------- Валидация и сохранение --------

		internal ValidateDataResult ValidateData()
			{
			return new ValidateDataResult(true);
			}

		private ReportCalcInfo GetReportCalc()
			{
			return new ReportCalcInfo()
				{
				EnableLosses = checkEnableLosses.Checked,
				EnableCorrection = checkEnableCorrection.Checked,
				EnableAvgToPeriod = checkEnableAvgToPeriod.Checked,
				EnableContract = checkEnableCalcByContract.Checked,
				TimeIdleForCorrection = (double)spinTimeIdleForCorrection.Value,
				TimeIdleForAvgToPeriod = (double)spinTimeIdleForAvgToPeriod.Value,
				TimeWork = (double)spinTimeWork.Value
				};
			}

		internal bool SaveData()
			{
			if(!ValidateData().IsValid)
				return false;

			if(propertiesOverride != null)
				{
				// A null ReportCalc makes the scheme fall back to system settings, which LoadData
				// shows as checkSystem checked.
				if(checkSystem.Checked)
					propertiesOverride.ReportCalc = null;
				else
					propertiesOverride.ReportCalc = GetReportCalc();
				}
			else
				{
				propertiesSystem.ReportCalc = GetReportCalc();
				}

			return true;
			}

		#endregion

		#region ---------- Реакция на действия пользователя --------

		private void check_CheckedChanged(object sender, EventArgs e)
			{
			if(IsDataLoaded)
				UpdateControlsEnabled();
			}

		#endregion
		}
	}
