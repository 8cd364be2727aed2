/*
 * Storage slot record of the Old protocol: a code, a quantity, a type, and two further amounts,
 * Empty and Used, that no constructor sets.
 */
namespace DradeZa.Old
{
    using System;

    public class Slot
    {
        public string Code;
        public double Quantity;
        public SlotType Type;
        public double Empty;
        public double Used;

        public Slot()
        {
        }

        public Slot(string code)
        {
            this.Code = code;
        }

        public Slot(string code, double quantity)
        {
            this.Code = code;
            this.Quantity = quantity;
        }

        public Slot(string code, double quantity, string slotType)
        {
            this.Code = code;
            this.Quantity = quantity;
            // A null, non-numeric or out-of-int-range string makes int.Parse throw, which gives
            // SlotType.undefined; any number that parses is cast without checking that it names a
            // declared SlotType member, as the int overload also does.
            try
            {
                this.Type = (SlotType)int.Parse(slotType);
            }
            catch (Exception)
            {
                this.Type = SlotType.undefined;
            }
        }

        public Slot(string code, double quantity, int slotType)
        {
            this.Code = code;
            this.Quantity = quantity;
            this.Type = (SlotType)slotType;
        }

        public Slot(string code, double quantity, SlotType slotType)
        {
            this.Code = code;
            this.Quantity = quantity;
            this.Type = slotType;
        }
    }
}
