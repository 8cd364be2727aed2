/*
 * Plain data holder for a task header; Type starts as stt_Storing and the other fields start
 * unset.
 */
using System;

namespace DradeZa.v1.Models.Storing
{
    public class StoringTask
    {
        public string ID;
        public string Number = string.Empty;
        public TaskType Type = TaskType.stt_Storing;
        public TaskStatus Status;
        public string AccountName;
    }
}
