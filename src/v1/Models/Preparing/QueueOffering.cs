/*
 * Offering queued for preparing, adding a source slot and a prepared quantity to the usual
 * quantity and barcode fields. Index, Name, Unit and Description start as empty strings, and the
 * rest start null or 0.
 */
namespace DradeZa.v1.Models.Preparing
{
    using System.Collections.Generic;

    public class QueueOffering
    {
        public string ID;
        public double Quantity;
        public double OnBucketSlot;
        public double OnSourceSlot;
        public double PreparedQuantity;
        public double InTask;
        public OfferingCode Barcode;
        public List<OfferingCode> Barcodes;
        public BaseSlot SourceSlot;

        public string Index = string.Empty;
        public string Name = string.Empty;
        public string Unit = string.Empty;
        public string Description = string.Empty;
    }
}
