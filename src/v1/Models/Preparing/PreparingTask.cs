/*
 * Preparing task header: a fresh instance has Type set to stt_Preparing and an empty account name,
 * number and invoice number, while ID and Status keep their defaults.
 */
namespace DradeZa.v1.Models.Preparing
{
    using System;

    public class PreparingTask
    {
        public string ID;
        public TaskStatus Status;
        public string AccountName = string.Empty;
        public TaskType Type = TaskType.stt_Preparing;

        public string Number = string.Empty;
        public string InvoiceNumber = string.Empty;
    }
}
