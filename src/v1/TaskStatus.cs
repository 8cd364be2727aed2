namespace DradeZa.v1
{
    /// <summary>
    /// Members after sts_Undefined carry the same numbers as DradeZa.Old.TaskStatus, e.g.
    /// sts_InWork and IN_WORK are both 3.
    /// </summary>
    public enum TaskStatus
    {
        sts_Undefined,
        sts_InPlan,
        sts_Prepared,
        sts_InWork,
        sts_Pause,
        sts_PartDone,
        sts_Done,
        sts_Closed
    }
}
