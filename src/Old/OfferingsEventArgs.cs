/*
 * Event data that bundles an offerings array, a message, a selected barcode number and a print
 * flag. Each property reads and writes its backing field with no checks, so all start as null, 0
 * or false.
 */
namespace DradeZa.Old
{
    using System;

    public class OfferingsEventArgs : EventArgs
    {
        private string _message;
        private Offering[] _offerings;
        private int _selectedBarcode;
        private bool _printBarcode;

        public Offering[] Offerings
        {
            get { return _offerings; }
            set { _offerings = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public int SelectedBarcode
        {
            get { return _selectedBarcode; }
            set { _selectedBarcode = value; }
        }

        public bool Print
        {
            get { return _printBarcode; }
            set { _printBarcode = value; }
        }
    }
}
