namespace DradeZa.Old {
    /// <summary>
    /// Numbering differs from DradeZa.v1.TaskType: stt_Preparing is 3 here and 1 there.
    /// </summary>
    public enum TaskType {
        any,
        stt_ExecutingWaiting,
        stt_Shipment,
        stt_Preparing,
        stt_Movement,
    }

}
