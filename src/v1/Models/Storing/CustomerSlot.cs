/*
 * Plain data pair of an ID and a Code.
 */
namespace DradeZa.v1.Models.Storing
{
    public class CustomerSlot
    {
        public string ID;
        public string Code;
    }
}
