/*
 * Wraps a Symbol Barcode2 reader and turns its reads into events. The constructor creates the
 * reader, hooks its scan and status events, sets trigger aiming for imager and laser readers and
 * applies that config; Inited turns true only if all of this succeeded. StartScan sets the trigger
 * mode and arms one read. _barcode2_OnScan forwards the raw result, raises OnScanCode on success
 * and re-arms, so reading loops until StopScan or Terminate. The trigger mode from the last
 * StartScan call is kept in _triggerSoftAlways so that each re-arm reuses it.
 */
using System;
using System.Windows.Forms;
using Symbol.Barcode2;

namespace DradeZa.Scanner
{
	public class Scanner
	{
		public delegate void OnScanCodeHandler(string code);
		public delegate void OnScanDataCollectionHandler(ScanDataCollection scanDataCollection);
		public delegate void OnStatusHandler(StatusData statusData);
		private Symbol.Barcode2.Barcode2 _barcode2;
		/// <summary>
		/// Stays false when the constructor threw; callers must check Inited, because the error is
		/// only shown and not rethrown.
		/// </summary>
		private bool _inited;
		private bool _triggerSoftAlways;
		
		public Scanner()
		{
			try
			{
				_barcode2 = new Symbol.Barcode2.Barcode2();
				_barcode2.OnScan += new Symbol.Barcode2.Barcode2.OnScanHandler(_barcode2_OnScan);
				_barcode2.OnStatus += new Symbol.Barcode2.Barcode2.OnStatusHandler(_barcode2_OnStatus);
				
				// Other reader types keep their existing aim setting.
				switch (_barcode2.Config.Reader.ReaderType)
				{
					case Symbol.Barcode2.READER_TYPES.READER_TYPES_IMAGER:
						_barcode2.Config.Reader.ReaderSpecific.ImagerSpecific.AimType = Symbol.Barcode2.AIM_TYPE.AIM_TYPE_TRIGGER;
						break;
						case Symbol.Barcode2.READER_TYPES.READER_TYPES_LASER:
							_barcode2.Config.Reader.ReaderSpecific.LaserSpecific.AimType = Symbol.Barcode2.AIM_TYPE.AIM_TYPE_TRIGGER;
							break;
				}
				// The aim changes above do not reach the device until Set is called.
				_barcode2.Config.Reader.Set();
				
				_inited = true;
			}
			catch (Exception ex)
			{
				// _barcode2 may still be non-null here if the failure came after it was created.
				MessageBox.Show(ex.Message);
			}
		}
		private void _barcode2_OnStatus(StatusData statusData)
		{
			if (OnStatus != null)
				this.OnStatus(statusData);
			
			switch (statusData.State)
			{
				case Symbol.Barcode2.States.STATE_ERROR:
					break;
				case Symbol.Barcode2.States.STATE_IDLE:
					break;
				case Symbol.Barcode2.States.STATE_WAITING:
					break;
			}
		}
		
		public void Terminate()
		{
			if (_barcode2 == null)
				return;
			try
			{
				// The pending read is cancelled before Dispose; errors from either step are
				// swallowed.
				this.StopScan();
				_barcode2.Dispose();
				// Clearing the field turns later StartScan, StopScan and Terminate calls into
				// no-ops.
				_barcode2 = null;
			}
			catch
			{
			}
		}
		
		public void StartScan()
		{
			this.StartScan(false);
		}
		
		public void StartScan(bool TriggerSoftAlways)
		{
			if (_barcode2 == null)
				return;
			// A scan restarts in the trigger mode it was started in.
			_triggerSoftAlways = TriggerSoftAlways;
			try
			{
				if (TriggerSoftAlways)
				{
					// The soft-always mode is written only when it differs, while the hard mode is
					// always written.
					if (_barcode2.Config.TriggerMode != Symbol.Barcode2.TRIGGERMODES.TRIGGERMODES_SOFTALWAYS)
						_barcode2.Config.TriggerMode = Symbol.Barcode2.TRIGGERMODES.TRIGGERMODES_SOFTALWAYS;
				}
				else
				{
					_barcode2.Config.TriggerMode = Symbol.Barcode2.TRIGGERMODES.TRIGGERMODES_HARD;
				}
				_barcode2.Config.ScanDataSize = 7905u;
				// Arms a single read, and its result arrives through _barcode2_OnScan.
				_barcode2.Scan();
			}
			catch
			{
			}
		}
		
		public void StopScan()
		{
			if (_barcode2 == null)
				return;
			try
			{
				_barcode2.ScanCancel();
			}
			catch
			{
			}
		}
		
		public Symbol.Barcode2.Barcode2 Barcode2
		{
			get
			{
				return _barcode2;
			}
		}
		
		public bool Inited
		{
			get
			{
				return _inited;
			}
		}
		
		public event OnScanDataCollectionHandler OnScanDataCollection;
		public event OnScanCodeHandler OnScanCode;
		public event OnStatusHandler OnStatus;
		
		private void _barcode2_OnScan(ScanDataCollection scanDataCollection)
		{
			if (OnScanDataCollection != null)
				this.OnScanDataCollection(scanDataCollection);
			
			// Only the first entry of the collection decides how the loop continues.
			ScanData scanData = scanDataCollection.GetFirst;
			switch (scanData.Result)
			{
				case Symbol.Barcode2.Results.E_SCN_DEVICEFAILURE:
					// After a device failure the read is cancelled and then re-armed in the same
					// mode.
					this.StopScan();
					this.StartScan(_triggerSoftAlways);
					break;
				case Symbol.Barcode2.Results.CANCELED:
					// No re-arm happens here, so the cancel issued by StopScan ends the loop.
					break;
				case Symbol.Barcode2.Results.E_SCN_READTIMEOUT:
					this.StartScan(_triggerSoftAlways);
					break;
				case Symbol.Barcode2.Results.SUCCESS:
					// Subscribers get the text before the next read is armed.
					if (OnScanCode != null)
						this.OnScanCode(scanData.Text);
					this.StartScan(_triggerSoftAlways);
					break;
			}
		}
	}
}
