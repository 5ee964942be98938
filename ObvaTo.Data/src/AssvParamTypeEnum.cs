namespace ObvaTo.Data
{
	public enum AssvParamTypeEnum
	{
		/// <summary>
		/// None is -1 so ProtocolVersion stays 0 and later members follow in order; reordering
		/// changes their numbers.
		/// </summary>
		None = -1,
		ProtocolVersion = 0,
		DisableEquipControl,
		DeviceType,
		DeviceVersionName,
		InfoFlags,
		ActiveSim,
		SignalLevel,
		RealEquipAddress,
		RealTypeEquip,
		Measuremets,
		// A reserved block is no parameter of the list above (SpDataProtocol of ObvaTo.Drivers skips it).
		Reserv = None,
	}
}
