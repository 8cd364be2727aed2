/*
 * Task record of the Old protocol, held in the Tasks arrays of Request and Response; apart from
 * the parameterless form, the only constructor sets Type.
 */
namespace DradeZa.Old
{
    using System;

    public class Task
    {
        public string Account;
        public double ExecutedAmount;
        public string ID;
        public string Number;
        public double OnSlotAmount;
        public double Percent;
        public double Quantity;
        public TaskStatus Status;
        public string SupplierSF;
        public double TotalAmount;
        public TaskType Type;

        public Task()
        {
        }

        public Task(TaskType type)
        {
            this.Type = type;
        }
    }
}
