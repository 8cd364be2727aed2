/*
 * Result codes in which ERROR is 0, so an unset RESULT reads as ERROR.
 */
namespace DradeZa.Old {
    public enum RESULT {
        ERROR,
        OK,
        EMPTY,
        COMPLETE
    }
}
