// Stand-in for the terminal's scanner SDK (Symbol.Barcode2), a device that is not here.
// It holds only the members the program calls. A scan is one line typed on the program's
// standard input: it goes to the reader with a pending Scan(), raised as OnScan on the thread
// that created that reader, as the device raises it on the UI thread.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Symbol.Barcode2
{
	public enum READER_TYPES { READER_TYPES_IMAGER, READER_TYPES_LASER, IMAGER = READER_TYPES_IMAGER, LASER = READER_TYPES_LASER }

	public enum AIM_TYPE { AIM_TYPE_TRIGGER }

	public enum TRIGGERMODES { TRIGGERMODES_HARD, TRIGGERMODES_SOFTALWAYS, HARD = TRIGGERMODES_HARD, SOFT_ALWAYS = TRIGGERMODES_SOFTALWAYS }

	public enum States { STATE_IDLE, STATE_WAITING, STATE_ERROR }

	public enum Results { SUCCESS, CANCELED, E_SCN_READTIMEOUT, E_SCN_DEVICEFAILURE }

	public class AimSpecific { public AIM_TYPE AimType; }

	public class ReaderSpecific
	{
		public AimSpecific ImagerSpecific = new AimSpecific();
		public AimSpecific LaserSpecific = new AimSpecific();
	}

	public class Reader
	{
		public READER_TYPES ReaderType = READER_TYPES.READER_TYPES_IMAGER;
		public ReaderSpecific ReaderSpecific = new ReaderSpecific();
		public void Set() { }
	}

	public class Config
	{
		public Reader Reader = new Reader();
		public TRIGGERMODES TriggerMode;
		public uint ScanDataSize;
	}

	public class StatusData { public States State; }

	public class ScanData
	{
		public Results Result;
		public string Text;
	}

	public class ScanDataCollection
	{
		readonly ScanData first;
		public ScanDataCollection(ScanData first) { this.first = first; }
		public ScanData GetFirst { get { return first; } }
	}

	public class Barcode2 : IDisposable
	{
		public delegate void OnScanHandler(ScanDataCollection scanDataCollection);
		public delegate void OnStatusHandler(StatusData statusData);
		public event OnScanHandler OnScan;
		public event OnStatusHandler OnStatus;
		public Config Config = new Config();

		static readonly List<Barcode2> pending = new List<Barcode2>();
		static Thread reader;
		readonly Control owner = new Control();

		public Barcode2()
		{
			owner.CreateControl();
			IntPtr forceHandle = owner.Handle;
			lock (pending)
			{
				if (reader == null)
				{
					reader = new Thread(ReadLines) { IsBackground = true };
					reader.Start();
				}
			}
		}

		public void Scan()
		{
			lock (pending) { pending.Remove(this); pending.Add(this); }
			RaiseStatus(States.STATE_WAITING);
		}

		public void ScanCancel()
		{
			lock (pending) pending.Remove(this);
			RaiseStatus(States.STATE_IDLE);
		}

		public void Dispose()
		{
			ScanCancel();
			owner.Dispose();
		}

		void RaiseStatus(States state)
		{
			if (OnStatus != null) OnStatus(new StatusData { State = state });
		}

		static void ReadLines()
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				Barcode2 target = null;
				lock (pending)
				{
					// The reader that asked last gets the line; it scans again when it wants more.
					if (pending.Count > 0)
					{
						target = pending[pending.Count - 1];
						pending.RemoveAt(pending.Count - 1);
					}
				}
				if (target == null || target.owner.IsDisposed) continue;
				ScanData data = new ScanData { Result = Results.SUCCESS, Text = line.Trim() };
				target.owner.BeginInvoke((MethodInvoker)delegate
				{
					if (target.OnScan != null) target.OnScan(new ScanDataCollection(data));
				});
			}
		}
	}
}
