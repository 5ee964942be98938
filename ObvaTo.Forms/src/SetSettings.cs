/*
 * Holds a time period and two conversion flags; the constructor sets them to the static defaults
 * of one second, measure-unit conversion off and display-text conversion on.
 */
using System;

namespace ObvaTo.Forms
{



	internal class SetSettings
	{

		internal SetSettings()
		{
			Period = DefaultPeriod;
			ConvertMeasureUnits = DefaultConvertMeasureUnits;
			ConvertValueDisplayText = DefaultConvertValueDisplayText;
		}

		internal TimeSpan Period { get; set; }
		internal bool ConvertMeasureUnits { get; set; }
		internal bool ConvertValueDisplayText { get; set; }

		internal static readonly TimeSpan DefaultPeriod = TimeSpan.FromSeconds(1.0);
		internal static readonly bool DefaultConvertMeasureUnits = false;
		internal static readonly bool DefaultConvertValueDisplayText = true;
	}
}
