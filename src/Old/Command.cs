/*
 * Two command kinds with implicit values: String is 0 and Image is 1.
 */
namespace DradeZa.Old {
    public enum Command {
        String,
        Image,
    }
}
