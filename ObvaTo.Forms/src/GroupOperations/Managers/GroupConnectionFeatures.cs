/*
 * Static table of which optional settings each connection group type supports: a timeout, a forced
 * disconnect, or a LoRa-specific timeout. Each query looks up the group type in Features and tests
 * one flag. A type missing from the table is treated as having no features.
 */
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Forms.GroupOperations.Managers
{
  public class GroupConnectionFeatures
  {
    /// <summary>
    /// These short aliases keep the table readable; being expression-bodied, they are evaluated on
    /// each access and work in the static initialiser whatever the field order.
    /// </summary>
    protected static GroupConnectionFeatureFlags None => GroupConnectionFeatureFlags.None;

    /// <summary>
    /// The combined value for types that support both a timeout and a forced disconnect.
    /// </summary>
    protected static GroupConnectionFeatureFlags Timeout_FD => Timeout | FD;

    protected static GroupConnectionFeatureFlags Timeout => GroupConnectionFeatureFlags.Timeout;

    protected static GroupConnectionFeatureFlags FD => GroupConnectionFeatureFlags.ForcedDisconnect;

    /// <summary>
    /// There is one entry per group type, and a repeated key would throw when the class is first
    /// initialised. RS232 and FreewaveModem are listed as None, which gives the same answers as
    /// leaving them out.
    /// </summary>
    protected static Dictionary<ConnectionGroupTypeEnum, GroupConnectionFeatureFlags> Features = new Dictionary<ConnectionGroupTypeEnum, GroupConnectionFeatureFlags>
    {
      { ConnectionGroupTypeEnum.RS232                 , None },
      { ConnectionGroupTypeEnum.ModbusRs8n            , Timeout },
      { ConnectionGroupTypeEnum.ModbusRs8e            , Timeout },
      { ConnectionGroupTypeEnum.USPD                  , Timeout_FD },
      { ConnectionGroupTypeEnum.ModbusNewRS485        , Timeout_FD },
      { ConnectionGroupTypeEnum.ModemSip              , Timeout },
      { ConnectionGroupTypeEnum.LTE_VoIP              , Timeout_FD },
      { ConnectionGroupTypeEnum.UspdVibro             , Timeout_FD },
      { ConnectionGroupTypeEnum.RS232_485             , Timeout_FD },
      { ConnectionGroupTypeEnum.Sv                    , Timeout_FD },
      { ConnectionGroupTypeEnum.ModbusTMPod           , Timeout_FD },
      { ConnectionGroupTypeEnum.ModbusRS232           , Timeout },
      { ConnectionGroupTypeEnum.Sip                   , Timeout },
      { ConnectionGroupTypeEnum.ModbusPodolsk         , Timeout_FD },
      { ConnectionGroupTypeEnum.ModbusSip             , Timeout },
      { ConnectionGroupTypeEnum.FreewaveModem         , None },
      { ConnectionGroupTypeEnum.ModemGsmMts           , Timeout },
      { ConnectionGroupTypeEnum.ModbusSipSetifikatorKg, Timeout_FD },
      { ConnectionGroupTypeEnum.ModemTele2            , Timeout },
      { ConnectionGroupTypeEnum.ModbusSTK             , Timeout_FD },
      { ConnectionGroupTypeEnum.ModemGsmMegafon       , Timeout },
      { ConnectionGroupTypeEnum.Tap80                 , Timeout_FD },
      { ConnectionGroupTypeEnum.ModbusSipSnr          , Timeout_FD },
      { ConnectionGroupTypeEnum.Rand                  , Timeout_FD },
      { ConnectionGroupTypeEnum.Freya                 , Timeout_FD },
      { ConnectionGroupTypeEnum.LoRa                  , GroupConnectionFeatureFlags.LoRa_Timeout },
      { ConnectionGroupTypeEnum.Tlpv                  , Timeout_FD },
      { ConnectionGroupTypeEnum.ModbusSipMleD4000     , Timeout_FD },
    };

    public static bool HasTimeout(ConnectionGroupTypeEnum cgType)
    {
      // HasFlag is true only when every bit of the tested flag is set; for example, USPD maps to
      // Timeout | ForcedDisconnect and returns true, while RS232 and any unlisted type return
      // false.
      return Features.TryGetValue(cgType, out GroupConnectionFeatureFlags flags) && flags.HasFlag(GroupConnectionFeatureFlags.Timeout);
    }

    public static bool HasLoRaTimeout(ConnectionGroupTypeEnum cgType)
    {
      // LoRa is the only entry in the table set to LoRa_Timeout.
      return Features.TryGetValue(cgType, out GroupConnectionFeatureFlags flags) && flags.HasFlag(GroupConnectionFeatureFlags.LoRa_Timeout);
    }

    public static bool HasForcedDisconnect(ConnectionGroupTypeEnum cgType)
    {
      return Features.TryGetValue(cgType, out GroupConnectionFeatureFlags flags) && flags.HasFlag(GroupConnectionFeatureFlags.ForcedDisconnect);
    }

    public static GroupConnectionFeatureFlags GetFlags(ConnectionGroupTypeEnum cgType)
    {
      // An unlisted type returns None rather than throwing, which matches the false answers of the
      // Has methods.
      return Features.TryGetValue(cgType, out GroupConnectionFeatureFlags flags) ? flags : GroupConnectionFeatureFlags.None;
    }
  }
}
