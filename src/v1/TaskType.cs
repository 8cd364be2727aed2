namespace DradeZa.v1
{
    /// <summary>
    /// stt_Preparing is 1 here but 3 in DradeZa.Old.TaskType, so convert between the two by name.
    /// </summary>
    public enum TaskType
    {
        stе_Undefined,
        stt_Preparing,
        stt_ExecutingWaiting,
        stt_Shipment,
        stt_Storing,
        stt_Accounting,
        stt_Returning,
        stt_ReserveAllocation
    }
}
