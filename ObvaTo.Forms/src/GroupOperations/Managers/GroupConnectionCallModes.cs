/*
 * Records which call modes (modem, VoIP, SMS, no call) each connection group type supports, as
 * flag combinations in a static table. GetFlags returns the stored combination, and the Has
 * methods test a single bit of it. A group type missing from the table gets None from GetFlags and
 * false from every Has method.
 */
using ObvaTo.Data;
using System;
using System.Collections.Generic;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    /// <summary>
    /// Each value is a distinct power of two, so the values can be combined with | and tested with
    /// HasFlag.
    /// </summary>
    [Flags]
    public enum GroupConnectionCallModeFlags
    {
        None = 0,
        Modem = 1,
        VoIP = 2,
        SMS = 4,
        NoCall = 8
    }

    public class GroupConnectionCallModes
    {
        /// <summary>
        /// Static shorthands used as values in the table below.
        /// </summary>
        public static GroupConnectionCallModeFlags None { get => GroupConnectionCallModeFlags.None; }
        public static GroupConnectionCallModeFlags Modem { get => GroupConnectionCallModeFlags.Modem; }
        public static GroupConnectionCallModeFlags VoIP { get => GroupConnectionCallModeFlags.VoIP; }
        public static GroupConnectionCallModeFlags SMS { get => GroupConnectionCallModeFlags.SMS; }
        public static GroupConnectionCallModeFlags NoCall { get => GroupConnectionCallModeFlags.NoCall; }
        /// <summary>
        /// Combined sets: Modem_VoIP_NoCall is 1|2|8 = 11, Modem_NoCall is 1|8 = 9, and
        /// Modem_VoIP_SMS_NoCall is 15.
        /// </summary>
        public static GroupConnectionCallModeFlags Modem_VoIP_NoCall { get => Modem | VoIP | NoCall; }
        public static GroupConnectionCallModeFlags Modem_NoCall { get => Modem | NoCall; }
        public static GroupConnectionCallModeFlags Modem_VoIP_SMS_NoCall { get => Modem | VoIP | NoCall | SMS; }

        /// <summary>
        /// A static table shared by all users of the class. Types mapped to None behave the same as
        /// types that are absent.
        /// </summary>
        protected static Dictionary<ConnectionGroupTypeEnum, GroupConnectionCallModeFlags> CallModes =
            new Dictionary<ConnectionGroupTypeEnum, GroupConnectionCallModeFlags>
            {
                {ConnectionGroupTypeEnum.Network, None},
                {ConnectionGroupTypeEnum.NetworkIEC60870, None},
                {ConnectionGroupTypeEnum.ASSVmodem, Modem_VoIP_NoCall},
                {ConnectionGroupTypeEnum.UNPLmodem, Modem_VoIP_NoCall},
                {ConnectionGroupTypeEnum.Telecore,  Modem_NoCall},
                {ConnectionGroupTypeEnum.COM, None},
                {ConnectionGroupTypeEnum.Nart, None},
                {ConnectionGroupTypeEnum.BBME, None},
                {ConnectionGroupTypeEnum.DMKPKou, None},
                {ConnectionGroupTypeEnum.MercuryTestBench, None},
                {ConnectionGroupTypeEnum.VZNPZmodem, Modem_VoIP_NoCall},
                {ConnectionGroupTypeEnum.Nik2307, None},
                {ConnectionGroupTypeEnum.SITRANS, None},
                {ConnectionGroupTypeEnum.ClimatControl, None},
                {ConnectionGroupTypeEnum.GalaktikaDispatcher, None},
                {ConnectionGroupTypeEnum.SPODESmodem, Modem_VoIP_NoCall},
                {ConnectionGroupTypeEnum.NIIPTdispatcher, None},
                {ConnectionGroupTypeEnum.Elvis, Modem_VoIP_NoCall},
                {ConnectionGroupTypeEnum.RetranClient, None},
                {ConnectionGroupTypeEnum.MKTSA, None},
                {ConnectionGroupTypeEnum.TransInstStand, None},
                {ConnectionGroupTypeEnum.MonitoringVeles, None},
                {ConnectionGroupTypeEnum.VKTZ, Modem_VoIP_NoCall},
                {ConnectionGroupTypeEnum.CoruscantDispatcher, Modem_VoIP_NoCall},
                {ConnectionGroupTypeEnum.PPK01, Modem_VoIP_SMS_NoCall},
                {ConnectionGroupTypeEnum.CAS, Modem_VoIP_SMS_NoCall},
                {ConnectionGroupTypeEnum.emulator_pribor, None}
            };

        /// <summary>
        /// For example, GetFlags(Telecore) returns Modem|NoCall (9), and a type not in the table
        /// returns None.
        /// </summary>
        public static GroupConnectionCallModeFlags GetFlags(ConnectionGroupTypeEnum cgType)
        {
            if (!CallModes.TryGetValue(cgType, out var flags))
            {
                return GroupConnectionCallModeFlags.None;
            }

            return flags;
        }

        public static bool HasModem(ConnectionGroupTypeEnum cgType)
        {
            // True only if the type is in the table and its combination has bit 1. Both PPK01 (15)
            // and ASSVmodem (11) qualify.
            return CallModes.TryGetValue(cgType, out var flags) && flags.HasFlag(GroupConnectionCallModeFlags.Modem);
        }

        public static bool HasVoIP(ConnectionGroupTypeEnum cgType)
        {
            return CallModes.TryGetValue(cgType, out var flags) && flags.HasFlag(GroupConnectionCallModeFlags.VoIP);
        }

        public static bool HasSMS(ConnectionGroupTypeEnum cgType)
        {
            // ASSVmodem (11) lacks bit 4, so this is false for it; PPK01 and CAS (15) give true.
            return CallModes.TryGetValue(cgType, out var flags) && flags.HasFlag(GroupConnectionCallModeFlags.SMS);
        }

        public static bool HasNoCall(ConnectionGroupTypeEnum cgType)
        {
            // Every type in the table that has Modem also has NoCall, so for the types in the
            // table this matches HasModem.
            return CallModes.TryGetValue(cgType, out var flags) && flags.HasFlag(GroupConnectionCallModeFlags.NoCall);
        }
    }
}
