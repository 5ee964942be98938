/*
 * Completes the work/idle split of ArchivePeriod. Given a non-null ArchivePeriod Value and one of
 * Work or Idle, the other is set to ArchivePeriod minus the known one. Values are written straight
 * into the fields, not through the context.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class MsPresentHandlerTimeReverse : MsPresentHandler<MsPresentValueObjectContext>
    {
        public MsPresentField ArchivePeriod { get; private set; }
        public MsPresentField Work { get; private set; }
        public MsPresentField Idle { get; private set; }

        public MsPresentHandlerTimeReverse(MsPresentField archivePeriod, MsPresentField work, MsPresentField idle)
        {
            ArchivePeriod = archivePeriod;
            Work = work;
            Idle = idle;
        }

        public override void OnGetFields(List<MsPresentField> fields)
        {
            if (ArchivePeriod != null) fields.Add(ArchivePeriod);
            if (Work != null) fields.Add(Work);
            if (Idle != null) fields.Add(Idle);
        }

        protected override void OnCalculateTyped(MsPresentValueObjectContext context)
        {
            // Example: ArchivePeriod 24 and Idle 3 give Work 21. Work is computed first, so the
            // Idle step then finds Idle already set and does nothing. When Work and Idle are both
            // null, neither is written.
            if (ArchivePeriod?.Value != null)
            {
                //  пересчитываем время работы если имеем время простоя:
                //      ВРЕМЯ_РАБОТЫ = ТНАРАБ - ВРЕМЯ_ПРОСТОЯ
                if (Work != null && Work?.Value == null && Idle?.Value != null)
                    Work.Value = Convert.ToDouble(ArchivePeriod.Value) - Convert.ToDouble(Idle.Value);

                //  пересчитываем время простоя если имеем время работы:
                //      ВРЕМЯ_ПРОСТОЯ = ТНАРАБ - ВРЕМЯ_РАБОТЫ
                if (Idle != null && Idle?.Value == null && Work?.Value != null)
                    Idle.Value = Convert.ToDouble(ArchivePeriod.Value) - Convert.ToDouble(Work.Value);
            }
        }
    }
}
