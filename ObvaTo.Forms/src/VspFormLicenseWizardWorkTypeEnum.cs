/*
 * Internal license wizard work types: machine id lookup and email, online or offline requests.
 */
namespace ObvaTo.Forms
{
	internal enum VspFormLicenseWizardWorkTypeEnum
	{
		GetMachineId,
		RequestEmail,
		RequestOnline,
		RequestOffline
	}
}
