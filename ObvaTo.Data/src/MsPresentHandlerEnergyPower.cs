/*
 * Fills in a missing energy or power value from the other one over an archive period, as a handler
 * over MsPresentValueObjectContext. OnGetFields reports the non-null fields it uses, and
 * OnCalculateTyped does the derivation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
	public class MsPresentHandlerEnergyPower : MsPresentHandler<MsPresentValueObjectContext>
	{
		public MsPresentField ArchivePeriod { get; private set; }
		public MsPresentField Energy { get; private set; }
		public MsPresentField Power { get; private set; }

		public MsPresentHandlerEnergyPower(MsPresentField archivePeriod, MsPresentField energy, MsPresentField power)
        {
            ArchivePeriod = archivePeriod;
			Energy = energy;
			Power = power;
        }

        public override void OnGetFields(List<MsPresentField> fields)
        {
			if (ArchivePeriod != null) fields.Add(ArchivePeriod);
            if (Energy != null) fields.Add(Energy);
            if (Power != null) fields.Add(Power);
        }

        protected override void OnCalculateTyped(ObvaTo.Data.MsPresentValueObjectContext context)
        {
			if (ArchivePeriod?.Value != null)
            {
                // Energy becomes power times the period converted from seconds to hours; with 3600
                // seconds per hour, power 10 over 1800 seconds gives 5. The return means at most
                // one field is filled per call.
                if (Energy != null && Energy?.Value == null)
                    if (Power?.Value != null)
                    {
                        Energy.Value = Convert.ToDouble(Power.Value) * MeasureUnitHelper.Convert(Convert.ToDouble(ArchivePeriod.Value), MeasureUnitTypeEnum.Second, MeasureUnitTypeEnum.Hour);
                        return;
                    }

                // Power becomes energy divided by the period in hours, so energy 5 over 1800
                // seconds gives 10.
                if (Power != null && Power?.Value == null)
                    if (Energy?.Value != null)
                        Power.Value = Convert.ToDouble(Energy.Value) / MeasureUnitHelper.Convert(Convert.ToDouble(ArchivePeriod.Value), MeasureUnitTypeEnum.Second, MeasureUnitTypeEnum.Hour);
            }
        }
    }
}
