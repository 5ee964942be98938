/*
 * Registers the SPT-943 type with an ASDV connection for all cases; everything else is inherited
 * from EquipTypeInfoM4.
 */
namespace ObvaTo.Data {
    /// <summary>
	/// Расчетно-измерительный вычислитель СПТ-943.2082
	/// </summary>
	public sealed class EquipTypeInfo_SPT943 : EquipTypeInfoM4 {
		#region ctor

		internal EquipTypeInfo_SPT943(EquipTypeInfoSettings settings)
			: base(settings) {
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
		}

		#endregion ctor
	}
}
