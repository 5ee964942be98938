/*
 * Holds settable values for a license wizard form: the kind of work, the system node, machine
 * identifier and license file, plus activation request data such as the request type, licensee
 * name, email and phone, an activation code, a file path and request text.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Remote.Spl;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Класс для передачи параметров формы мастера лицензий
    /// </summary>
    internal class VspFormLicenseWizardWork
    {
        internal VspFormLicenseWizardWorkTypeEnum Type { get; set; }
        internal SystemNodeDef LicenseSystemNode {get; set;}
        internal Guardant.VspMachineId MachineId { get; set; }
        internal string LicenseFile { get; set; }

        internal ActivateRequestTypeEnum ActivateRequestType { get; set; }
        internal string LicenseeName { get; set; }
        internal string LicenseeEmail { get; set; }
        internal string LicenseePhone { get; set; }
        /// <summary>
        /// Nullable, so an unset activation code stays null and is distinct from any Guid value.
        /// </summary>
        internal Guid? ActivateCode { get; set; }
        internal string LicenseFilePath { get; set; }
        internal string ActivateRequest { get; set; }
    }
}
