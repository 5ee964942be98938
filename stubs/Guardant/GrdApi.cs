// Stand-in for the Guardant dongle API (not the vendor's code): search and read of a dongle; no dongle is ever present.
namespace Guardant
{
	/// <summary>
	/// Result codes of the dongle calls.
	/// </summary>
	public enum GrdE
	{
		OK = 0,
		DongleNotFound = 1,
		NotInitialized = 2,
	}

	/// <summary>
	/// What a search reports about a found dongle: its serial number and model.
	/// </summary>
	public struct FindInfo
	{
		public uint dwID;
		public uint dwModel;
	}

	/// <summary>
	/// The dongle interface. This machine has no dongle and no dongle driver, so every search
	/// answers that no key is present and nothing can be read.
	/// </summary>
	public static class GrdApi
	{
		private static bool started;

		public static GrdE Startup()
		{
			started = true;
			return GrdE.OK;
		}

		/// <summary>
		/// Looks for the next dongle whose public code and level match (level 0 = any dongle).
		/// </summary>
		public static GrdE Find(uint publicCode, int level, out FindInfo findInfo)
		{
			findInfo = default;
			return started ? GrdE.DongleNotFound : GrdE.NotInitialized;
		}

		/// <summary>
		/// Reads length bytes of the dongle memory at address.
		/// </summary>
		public static GrdE Read(uint id, int address, int length, out byte[] data)
		{
			data = null;
			return started ? GrdE.DongleNotFound : GrdE.NotInitialized;
		}

		public static void Cleanup()
		{
			started = false;
		}
	}
}
