/*
 * Three client states numbered implicitly, so Idle is 0 and the default value.
 */
namespace DradeZa.Old {
    public enum ClientStatus {
        Idle,
        Ready,
        Wait,
    }
}
