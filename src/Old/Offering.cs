/*
 * Describes an item in the Old message model as public fields, which Request and Response carry in
 * their Offerings arrays. The two code-based constructors wrap the code in a one-element Barcodes
 * array built by OldBarcode(string), so that barcode has an empty ID and a Quantifier of 1.0.
 * Fields a constructor doesn't set keep their default of 0 or null.
 */
namespace DradeZa.Old
{
    using System;

    public class Offering
    {
        public string CustomParts;
        public string ID;
        public OldBarcode[] Barcodes;
        public double Cost;
        public double Executed;
        public string Index;
        public string Name;
        public double OnSlot;
        public double Quantifier;
        public double Quantity;
        public double TotalQuantity;
        public string Unit;
        public double V1;
        public double V2;
        public double V3;
        public double Weight;

        public Offering()
        {
        }

        public Offering(string code, string name, double quantity)
        {
            this.Barcodes = new OldBarcode[] { new OldBarcode(code) };
            this.Name = name;
            this.Quantity = quantity;
        }

        public Offering(string code, double quantity, double weight)
        {
            this.Barcodes = new OldBarcode[] { new OldBarcode(code) };
            this.Quantity = quantity;
            this.Weight = weight;
        }
    }
}
