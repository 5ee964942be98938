/*
 * Pairs a group connection with a DevEUI as an immutable value; both are set once by the
 * constructor and only read afterward.
 */
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.DataService
{
    internal struct LoRaGroupInfo
    {
        internal DbGroupConnection GroupConnection { get; }
        internal long DevEUI { get; }

        internal LoRaGroupInfo(DbGroupConnection dbGroupConnection, long devEUI)
        {
            GroupConnection = dbGroupConnection;
            DevEUI = devEUI;
        }
    }
}
