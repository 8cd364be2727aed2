/*
 * Offering model for v1 preparing data, holding barcode lists and several quantity figures as
 * public fields. Index, Name and Unit start as empty strings, whereas ID, Barcode and Barcodes
 * start null.
 */
namespace DradeZa.v1.Models.Preparing
{
    using System;
    using System.Collections.Generic;

    public class Offering
    {
        public string ID;
        public OfferingCode Barcode;
        public List<OfferingCode> Barcodes;
        public double InTask;
        public double OnBucketSlot;
        public double Quantity;
        public double OnSlots;
        public double SignedQuantity;
        public double Available;
        public double Reserved;
        public int Completed;

        public string Index = string.Empty;
        public string Name = string.Empty;
        public string Unit = string.Empty;
    }
}
