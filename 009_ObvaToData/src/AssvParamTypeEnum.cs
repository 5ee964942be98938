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
		// Members used by other parts
		DriverTypeCode = 10, Param_ASR010, Param_ASR165, Param_ASR192, Param_DPOINTCONFIGVERSION, Param_FIRMWAREVERSION,
		Param_LASR010, Param_NETWORKADDRID, Reserv,
	}
}
