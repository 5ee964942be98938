/*
 * Four authorization states, from unauthenticated through waiting and activation to authenticated.
 */
namespace ObvaTo.Drivers;

public enum AuthStateEnum {
    UNAUTH,
    WAIT,
    ACTIVATION,
    AUTH,
}
