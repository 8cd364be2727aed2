/*
 * Hold a returning task and one offering line as public fields with no behaviour. Number, Index,
 * Name and Unit start empty, the other strings and Barcodes start null, and Type defaults to
 * returning.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v1.Models.Returning
{
	public class ReturningTask
	{
		public string ID;
		public TaskStatus Status;
		public String AccountName;
		public string Number = String.Empty;
		public TaskType Type = TaskType.stt_Returning;
		public string InvoiceNumber;
	}
	
	public class ReturningOffering
	{
		public string ID;
		public string Index = String.Empty;
		public string Name = String.Empty;
		public string Unit = String.Empty;
		public double Quantity;
		public OfferingCode Barcode;
		public double OnBucketSlot;
		public double InTask;
		public List<OfferingCode> Barcodes;
	}
}
