/*
 * Internal loader work types: read from an adapter or from a file.
 */
namespace ObvaTo.Forms
{
	internal enum VspFormAsdvLoaderWorkTypeEnum
	{
		ReadAsdvAdapter,
		ReadAsdvFile,
	}
}
