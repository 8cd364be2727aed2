/*
 * Plain data holder for one goods line: identity, unit, quantity figures, a single barcode and a
 * barcode list, with no behavior.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v1.Models.Income
{
    public class IncomeOffering
    {
        public string ID;
        public string Index = string.Empty;
        public string Name = string.Empty;
        public string Unit = string.Empty;
        public double Quantity;
        public OfferingCode Barcode;
        public double OnBucketSlot;
        public double InTask;
        public double Executed;
        public List<OfferingCode> Barcodes;
    }
}
