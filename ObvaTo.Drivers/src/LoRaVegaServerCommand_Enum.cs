/*
 * Command codes 0 to 6; auth and get_data requests precede their responses.
 */
namespace ObvaTo.Drivers;

public enum LoRaVegaServerCommand_Enum {
    auth_req = 0,
    auth_resp=1,
    get_data_req=2,
    get_data_resp=3,
    console=4,
    rx=5,
    tx=6,
}
