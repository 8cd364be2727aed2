/*
 * Pairs one PreparingOffering with a list of Slot objects.
 */
namespace DradeZa.v1.Models.Preparing
{
    using System.Collections.Generic;

    public class PreparingData
    {
        public PreparingOffering Offering;
        public List<Slot> Slots;
    }
}
