using System;

namespace ObvaTo.Services.ExtensionService
{
    /// <summary>
    /// Sender of outdoor temperatures to the outside weather service (Alritro worker of <see cref="ServiceCore"/>).
    /// The address and protocol of that service are nowhere in the repository, so it stays off.
    /// </summary>
    internal class IrmeteoService
    {
        internal bool ServiceOn => false;

        internal void Send()
        {
            throw new NotSupportedException("Сервис передачи температуры наружного воздуха не настроен.");
        }
    }
}
