/*
 * Plain data holder for a task header with its number, account, supplier and status fields and
 * amount totals; Type starts as stt_ExecutingWaiting.
 */
using System;

namespace DradeZa.v1.Models.Income
{
    public class IncomeTask
    {
        public string ID;
        public string Number = string.Empty;
        public string AccountName = string.Empty;
        public string SupplierSF = string.Empty;
        public string OMNumber = string.Empty;
        public TaskType Type = TaskType.stt_ExecutingWaiting;
        public TaskStatus Status;
        public double ExecutedAmount;
        public double TotalAmount;
        public double OnSlotAmount;
        public double OnBucketSlotAmount;
        
    }
}
