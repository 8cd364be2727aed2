/*
 * Plain data records for slots, offering codes and offerings, with public fields and no behaviour.
 * String fields start as String.Empty except in BaseOffering, where they start null.
 * OfferingCode.Quantifier starts at 1, and the other numeric fields start at 0.
 */
using System;

using DradeZa.Json;

namespace DradeZa.v1
{
	 public class BucketSlot
	 {
		 public string ID = String.Empty;
		 public string Code = String.Empty;
		 public double Quantity;
		 public string StoreTaskID = String.Empty;
	 }

	 public class BaseSlot
	 {
		 public string ID = String.Empty;
		 public string Code = String.Empty;
	 }
	 
	 public class Slot
	 {
	     public string ID = String.Empty;
	     public string Code = String.Empty;
         public double Quantity;
	 }

	 public class OfferingCode
	 {
	     public string ID = String.Empty;
	     public string Code = String.Empty;
         public double Quantifier = 1;
         public double Weight;
	 }

    public class BaseOffering
    {
		public string ID;
		public string Index;
		public string Name;
		public OfferingCode Barcode;
        public double Quantity;
    }
}
