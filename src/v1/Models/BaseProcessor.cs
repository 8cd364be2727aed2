/*
 * Owns a barcode scanner and a data fetcher, passes their scan and response events on to its own
 * listeners, and posts an offering's barcodes to the server. When the scanner fails to start, its
 * error message is kept, and each OnError handler receives it as it subscribes.
 */
using DradeZa.Scanner;
using System;
using System.Collections.Generic;

namespace DradeZa.v1.Models
{
    public class BaseProcessor
    {
        public delegate void OnResponseEventHandler(ResultInfo resultInfo);
        public delegate void OnErrorEventHandler(string message);
        public delegate void OnScanEventHandler(string barcode);

        Scanner.Scanner _scanner = null;
        DataFetcher _dataFetcher = null;

        public Scanner.Scanner Scanner { get => _scanner; }
        public DataFetcher DataFetcher { get => _dataFetcher; }
        /// <summary>
        /// Reads the fetcher that the constructor creates.
        /// </summary>
        public bool DataProcessing { get => _dataFetcher.Processing; }

        public event OnScanEventHandler OnScan;
        public event OnResponseEventHandler OnResponse;

        OnErrorEventHandler _onError;
        string _scannerError;

        /// <summary>
        /// A scanner failure met while the constructor ran, before anyone could listen, is told to
        /// each handler as it is added.
        /// </summary>
        public event OnErrorEventHandler OnError
        {
            add { _onError += value; if (_scannerError != null) value(_scannerError); }
            remove { _onError -= value; }
        }

        /// <summary>
        /// A scanner that reports it is not inited is never started. A thrown exception puts its
        /// message into the same error text. Scans are passed on through OnScan at the moment they
        /// arrive, so handlers added after construction still receive them.
        /// </summary>
        private void InitializeScanner()
        {
            try
            {
                this._scanner = new Scanner.Scanner();
                if (!this._scanner.Inited)
                {
                    _scannerError = "Ошибка инициализации сканера!!!";
                }
                else
                {
                    this._scanner.OnScanCode += (barcode) => 
                    {
                        OnScan?.Invoke(barcode);
                    };
                    this._scanner.StartScan();
                }
            }
            catch (Exception ex) 
            {
                _scannerError = "Ошибка инициализации сканера!!!\n" + ex.Message;
            }
        }
        private void InitializeDataFetcher() 
        {
            this._dataFetcher = new DataFetcher();
            this._dataFetcher.OnResponse += (resultInfo) =>
            {
                OnResponse?.Invoke(resultInfo);
            };
        }

        /// <summary>
        /// The scanner is set up first, so OnScan and OnError are always empty at this point; an
        /// error here waits for the first OnError handler.
        /// </summary>
        public BaseProcessor()
        {
            InitializeScanner();
            InitializeDataFetcher();
        }

        public List<OfferingCode> SaveOfferingBarcodes(string offeringId, List<Controls.Editor.PayloadBarcode> barcodes) 
        {
            // Posts the barcodes as JSON to offering/{id}/barcodes and returns the codes in the
            // reply. A null or empty reply gives a new empty list, so callers never get null.
            var url = new UrlBuilder($"offering/{offeringId}/barcodes");

            var data = Json.Converter.Serialize(barcodes);

            var newCodes = DataFetcher.Post<List<OfferingCode>>(url.ToString(), data);

            return newCodes != null && newCodes.Count > 0 ? newCodes : new List<OfferingCode>();
        }

        /// <summary>
        /// Does nothing here; subclasses can override it.
        /// </summary>
        public virtual void Destroy() { }
    }
}
