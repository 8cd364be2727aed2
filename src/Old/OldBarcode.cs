/*
 * Holds one barcode of an Old offering as public fields. The parameterless constructor leaves
 * Quantifier at 0 and ID null, while every other constructor sets Quantifier (1.0 when not given)
 * and ID (empty when not given). Copies is only set by the four-argument form and is 0 otherwise.
 */
namespace DradeZa.Old
{
    public class OldBarcode
    {
        #region Fields

        public string Code;
        public string ID;
        public string NoChange;
        public double Quantifier;
        public int Copies;

        #endregion Fields

        #region Constructors

        public OldBarcode()
        {
        }

        public OldBarcode(string barcode)
        {
            this.ID = "";
            this.Code = barcode;
            this.Quantifier = 1.0;
        }

        public OldBarcode(string barcode, double quantifier)
        {
            this.ID = "";
            this.Code = barcode;
            this.Quantifier = quantifier;
        }

        public OldBarcode(string id, string barcode, double quantifier)
        {
            this.ID = id;
            this.Code = barcode;
            this.Quantifier = quantifier;
        }

        public OldBarcode(string id, string barcode, double quantifier, int copies)
        {
            this.ID = id;
            this.Code = barcode;
            this.Quantifier = quantifier;
            this.Copies = copies;
        }

        #endregion Constructors
    }
}
