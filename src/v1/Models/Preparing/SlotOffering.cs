/*
 * Offering amounts tied to one slot code, with SlotCode and Name starting as empty strings.
 */
namespace DradeZa.v1.Models.Preparing
{
    public class SlotOffering
    {
        public string ID;
        public double Quantity;
        public double InTask;
        public double OnBucketSlot;
        public string SlotCode = string.Empty;
        public string Name = string.Empty;

    }
}
