/*
 * Wraps a single Symbol Barcode2 scanner reader. InitBarcode creates and configures the reader
 * once, the attach and detach methods hook scan and status handlers onto it, and StartScan and
 * StopScan start and cancel reading. TerminateBarcode stops and disposes the reader so that
 * InitBarcode can run again. The attach, detach, scan and terminate methods do nothing when no
 * reader exists, and errors raised while scanning or terminating are swallowed rather than
 * reported.
 */
using System;
using System.Windows.Forms;

using Symbol.Barcode2;

namespace DradeZa.Old
{
    public class API
    {
        private Barcode2 _barcode2;

        public API()
        {

        }

        /// <summary>
        /// Returns false when a reader already exists or setup throws, and true only after a new
        /// reader is created and configured.
        /// </summary>
        public bool InitBarcode()
        {
            if (this._barcode2 != null)
                return false;
            else
            {
                try
                {
                    this._barcode2 = new Barcode2();
                    // Imager and laser readers get the trigger aim type, and other reader types
                    // are left as they are. The change is applied through Reader.Set.
                    switch (this._barcode2.Config.Reader.ReaderType)
                    {
                        case READER_TYPES.IMAGER:
                            this._barcode2.Config.Reader.ReaderSpecific.ImagerSpecific.AimType = AIM_TYPE.AIM_TYPE_TRIGGER;
                            break;
                        case READER_TYPES.LASER:
                            this._barcode2.Config.Reader.ReaderSpecific.LaserSpecific.AimType = AIM_TYPE.AIM_TYPE_TRIGGER;
                            break;
                    }

                    this._barcode2.Config.Reader.Set();
                }
                catch (Exception ex)
                {
                    // On failure, the message is shown and the partly set up reader is let go, so
                    // a later call can try again.
                    MessageBox.Show(ex.Message);
                    this.TerminateBarcode();
                    return false;
                }
                return true;
            }
        }

        public void TerminateBarcode()
        {
            // Scanning is cancelled before disposal. If Dispose throws, the assignment is skipped
            // and the field keeps the old reader.
            if (this._barcode2 != null)
            {
                try
                {
                    this.StopScan();
                    this._barcode2.Dispose();
                    this._barcode2 = null;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// True selects SOFT_ALWAYS, which is written only when not already set, and false selects
        /// HARD. Any exception from configuring or starting the scan is dropped.
        /// </summary>
        public void StartScan(bool TriggerSoftAlways)
        {
            if (this._barcode2 != null)
            {
                try
                {
                    if (TriggerSoftAlways)
                    {
                        if (this._barcode2.Config.TriggerMode != TRIGGERMODES.SOFT_ALWAYS)
                        {
                            this._barcode2.Config.TriggerMode = TRIGGERMODES.SOFT_ALWAYS;
                        }
                    }
                    else
                    {
                        this._barcode2.Config.TriggerMode = TRIGGERMODES.HARD;
                    }
                    this._barcode2.Config.ScanDataSize = 7905;
                    this._barcode2.Scan();
                }
                catch
                {
                }
            }
        }

        public void StopScan()
        {
            if (this._barcode2 != null)
            {
                try
                {
                    this._barcode2.ScanCancel();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Null before InitBarcode succeeds and after TerminateBarcode.
        /// </summary>
        public Barcode2 Barcode2
        {
            get { return _barcode2; }
        }

        /// <summary>
        /// With no reader the handler is not kept anywhere, so handlers must be attached after
        /// InitBarcode succeeds.
        /// </summary>
        public void AttachScanNotify(Barcode2.OnScanHandler ScanNotifyHandler)
        {
            if (this._barcode2 != null)
            {
                this._barcode2.OnScan += ScanNotifyHandler;
            }
        }

        public void DetachScanNotify(Barcode2.OnScanHandler ScanNotifyHandler)
        {
            if (this._barcode2 != null)
            {
                this._barcode2.OnScan -= ScanNotifyHandler;
            }
        }

        public void AttachStatusNotify(Barcode2.OnStatusHandler StatusNotifyHandler)
        {
            if (this._barcode2 != null)
            {
                this._barcode2.OnStatus += StatusNotifyHandler;
            }
        }

        public void DetachStatusNotify(Barcode2.OnStatusHandler StatusNotifyHandler)
        {
            if (this._barcode2 != null)
            {
                this._barcode2.OnStatus -= StatusNotifyHandler;
            }
        }
    }
}
