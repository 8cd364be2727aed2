/*
 * Statuses start at IN_PLAN = 1 and end at CLOSED = 7, so no member is 0.
 */
namespace DradeZa.Old {
    public enum TaskStatus {
        IN_PLAN = 1,
        PREPARED,
        IN_WORK,
        PAUSE,
        PART_DONE,
        DONE,
        CLOSED
    }
}
