/*
 * Minimal offering data for posting: an ID, a quantity and one barcode.
 */
namespace DradeZa.v1.Models.Preparing
{
    public class OfferingPostData
    {
        public string ID;
        public double Quantity;
        public OfferingCode Barcode;
    }
}
