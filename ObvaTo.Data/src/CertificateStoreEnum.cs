namespace ObvaTo.Data
{
	/// <summary>
	/// None is 0, so an unset choice reads as neither Store nor File.
	/// </summary>
	public enum CertificateStoreEnum
	{
		None = 0,

		Store,

		File,
		// Members used by other parts
		LocalMachineMy = 3,
	}
}
