/*
 * Static helpers for a Windows Forms app: lenient number parsing with fallbacks, UI-thread
 * wrappers for control and form updates, EAN-8 and EAN-13 check-digit math, clock-based barcode
 * text, type lookup by name and a native beep. Each UI wrapper checks InvokeRequired and, off the
 * UI thread, calls itself again through Control.Invoke with the same arguments. Invoke blocks
 * until the UI thread finishes, so worker threads can call these wrappers directly and read their
 * results. GetRandomEAN8 repeats the EAN-8 weighting of _checksum_ean8 inline and appends the
 * digit to clock-derived text.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

using DradeZa.v1;

namespace DradeZa
{
	public static class Utils
	{
		/// <summary>
		/// Imports MessageBeep from CoreDll.dll, the Windows CE core library. Where that DLL is
		/// absent, the first call throws DllNotFoundException.
		/// </summary>
		[DllImport("CoreDll.dll")]
		public static extern void MessageBeep(int code);

		public static bool TryParse<T>(object text)
		{
			object obj;

			return TryParse<T>(text, out obj);
		}

		/// <summary>
		/// Reports whether text parses as T and boxes the parsed number into value. text.ToString()
		/// comes first, then Parse applies the current culture. Any exception (bad format, overflow
		/// as in TryParse&lt;short&gt;("40000"), or null text) is caught and gives false.
		/// </summary>
		public static bool TryParse<T>(object text, out object value)
		{
			value = 0;

			try
			{
				if(typeof(T) == typeof(int))
					value = int.Parse(text.ToString());

				if(typeof(T) == typeof(long))
					value = long.Parse(text.ToString());

				if(typeof(T) == typeof(short))
					value = short.Parse(text.ToString());

				if(typeof(T) == typeof(decimal))
					value = decimal.Parse(text.ToString());

				if(typeof(T) == typeof(double))
					value = double.Parse(text.ToString());

				if(typeof(T) == typeof(float))
					value = float.Parse(text.ToString());

				return true;
			}
			catch
			{
				return false;
			}
		}

		public static object Parse<T>(object text)
		{
			return Parse<T>(text, null);
		}

		/// <summary>
		/// Returns the parsed number boxed as object, or def when T is none of the six numeric
		/// types. Parse&lt;int&gt;("42") gives a boxed 42, and Parse&lt;string&gt;("x", "d") gives
		/// "d". Any exception raised while parsing yields null.
		/// </summary>
		public static object Parse<T>(object text, object def)
		{
			try
			{
				if(typeof(T) == typeof(int))
					return int.Parse(text.ToString());

				if(typeof(T) == typeof(long))
					return long.Parse(text.ToString());

				if(typeof(T) == typeof(short))
					return short.Parse(text.ToString());

				if(typeof(T) == typeof(decimal))
					return decimal.Parse(text.ToString());

				if(typeof(T) == typeof(double))
					return double.Parse(text.ToString());

				if(typeof(T) == typeof(float))
					return float.Parse(text.ToString());

				return def;
			}
			catch
			{
				return null;
			}
		}

		public static int StrToInt(String text)
		{
			return Utils.StrToInt(text, 0);
		}

		/// <summary>
		/// Uses int.Parse with the current culture. Null, empty, non-numeric or out-of-range text
		/// is caught and gives def, so StrToInt("3000000000", -1) returns -1.
		/// </summary>
		public static int StrToInt(String text, int def)
		{
			try
			{
				return int.Parse(text);
			}
			catch(Exception)
			{
				return def;
			}
		}

		public static float StrToFloat(String text)
		{
			return Utils.StrToFloat(text, 0.0f);
		}

		/// <summary>
		/// Same fallback pattern as StrToInt. The decimal and group separators follow the current
		/// culture, so the same text can parse to different values under different cultures.
		/// </summary>
		public static float StrToFloat(String text, float def)
		{
			try
			{
				return float.Parse(text);
			}
			catch(Exception)
			{
				return def;
			}
		}

		public static double StrToDouble(String text)
		{
			return Utils.StrToDouble(text, 0.0);
		}

		public static double StrToDouble(String text, double def)
		{
			try
			{
				return double.Parse(text);
			}
			catch(Exception)
			{
				return def;
			}
		}

		public static decimal StrToDecimal(String text)
		{
			return Utils.StrToDecimal(text, 0.0M);
		}

		public static decimal StrToDecimal(String text, decimal def)
		{
			try
			{
				return decimal.Parse(text);
			}
			catch(Exception)
			{
				return def;
			}
		}

		#region Control: Thread Invokation

		/// <summary>
		/// Set Text Delegate
		/// </summary>
		public delegate void ControlEmptyStringConsumer(Control control);

		/// <summary>
		/// Set Text Implementation
		/// </summary>
		public static void SetText(Control control)
		{
			// Off the UI thread, Invoke runs this same method on the control's owning thread and
			// waits. That re-entry sees InvokeRequired as false and clears Text.
			if(control.InvokeRequired)
				control.Invoke(new ControlEmptyStringConsumer(SetText), new object[] { control });
			else
				control.Text = "";
		}

		/// <summary>
		/// Set Text Delegate
		/// </summary>
		public delegate void ControlStringConsumer(Control control, object value);

		/// <summary>
		/// Set Text Implementation
		/// </summary>
		public static void SetText(Control control, object value)
		{
			// value is turned into a string before marshalling, so the UI thread receives a
			// string. A null value throws NullReferenceException on the calling thread.
			if(control.InvokeRequired)
				control.Invoke(new ControlStringConsumer(SetText), new object[] { control, value.ToString() });
			else
				control.Text = value.ToString();
		}

		/// <summary>
		/// Get Text Delegate
		/// </summary>
		public delegate string ControlGetTextConsumer(Control control);

		/// <summary>
		/// Get Text Implementation
		/// </summary>
		public static string GetText(Control control)
		{
			if(control.InvokeRequired)
			{
				// Invoke returns the delegate's result as object, which is cast back to the string
				// read on the UI thread.
				return (string) control.Invoke(new ControlGetTextConsumer(GetText), new object[] { control });
			}
			else
			{
				return control.Text;
			}

		}


		/// <summary>
		/// Enable Delegate
		/// </summary>
		public delegate void ControlEnableOnlyConsumer(Control control);

		/// <summary>
		/// Enable Implementation
		/// </summary>
		public static void Enable(Control control)
		{
			if(control.InvokeRequired)
				control.Invoke(new ControlEnableOnlyConsumer(Enable), new object[] { control });
			else
				control.Enabled = true;
		}

		/// <summary>
		/// Enable Delegate
		/// </summary>
		public delegate void ControlEnabledConsumer(Control control, bool enabled);

		/// <summary>
		/// Enable Implementation
		/// </summary>
		public static void Enable(Control control, bool enabled)
		{
			if(control.InvokeRequired)
				control.Invoke(new ControlEnabledConsumer(Enable), new object[] { control, enabled });
			else
				control.Enabled = enabled;
		}

		/// <summary>
		/// Focus Delegate
		/// </summary>
		public delegate void ControlFocusConsumer(Control control);

		/// <summary>
		/// Focus Implementation
		/// </summary>
		public static void Focus(Control control)
		{
			if(control.InvokeRequired)
				control.Invoke(new ControlFocusConsumer(Focus), new object[] { control });
			else
				control.Focus();
		}

		/// <summary>
		/// Focus Delegate
		/// </summary>
		public delegate void TextBoxFocusConsumer(TextBox control, bool selectText);

		/// <summary>
		/// Focus Implementation
		/// </summary>
		public static void Focus(TextBox control, bool selectText)
		{
			// Focus and the optional SelectAll run together in one UI-thread call. With selectText
			// false, the current selection is left as is.
			if(control.InvokeRequired)
				control.Invoke(new TextBoxFocusConsumer(Focus), new object[] { control, selectText });
			else
			{
				control.Focus();
				if(selectText)
					control.SelectAll();
			}
		}
		
		/// <summary>
		/// Close Delegate
		/// </summary>
		public delegate void FormCloseConsumer(Form form);

		/// <summary>
		/// Close Implementation
		/// </summary>
		public static void CloseForm(Form form)
		{
			// Close runs on the form's own thread, and a caller on another thread waits until it
			// returns.
			if(form.InvokeRequired)
				form.Invoke(new FormCloseConsumer(CloseForm), new object[] { form });
			else
				form.Close();
		}

		/// <summary>
		/// UpdateOfferingList Delegate
		/// </summary>
		public delegate void UpdateOfferingListConsumer(Windows.ViewOfferings form, Old.Offering[] offerings, int page);

		/// <summary>
		/// UpdateOfferingList Implementation
		/// </summary>
		public static void UpdateOfferingList(Windows.ViewOfferings form, Old.Offering[] offerings, int page)
		{
			// Hands the same offerings array reference, not a copy, to the form's
			// UpdateOfferingList on the UI thread.
			if(form.InvokeRequired)
				form.Invoke(new UpdateOfferingListConsumer(UpdateOfferingList), new object[] { form, offerings, page });
			else
				form.UpdateOfferingList(offerings, page);
		}

		/// <summary>
		/// UpdateTaskList Delegate
		/// </summary>
		public delegate void UpdateTaskListConsumer(Windows.TaskList form, Old.Task[] tasks, int page);

		/// <summary>
		/// UpdateTaskList Implementation
		/// </summary>
		public static void UpdateTaskList(Windows.TaskList form, Old.Task[] tasks, int page)
		{
			// Same marshalling as UpdateOfferingList, applied to the task list form and its tasks
			// array.
			if(form.InvokeRequired)
				form.Invoke(new UpdateTaskListConsumer(UpdateTaskList), new object[] { form, tasks, page });
			else
				form.UpdateTaskList(tasks, page);
		}

		/// <summary>
		/// Visible Delegate
		/// </summary>
		public delegate void ControlVisibleConsumer(Control control, bool visible);

		/// <summary>
		/// Visible Implementation
		/// </summary>
		public static void VisibleControl(Control control, bool visible)
		{
			if(control.InvokeRequired)
				control.Invoke(new ControlVisibleConsumer(VisibleControl), new object[] { control, visible });
			else
				control.Visible = visible;
		}

		/// <summary>
		/// Visible Delegate
		/// </summary>
		public delegate bool ControlGetVisibleConsumer(Control control);

		/// <summary>
		/// Visible Implementation
		/// </summary>
		public static bool IsVisibleControl(Control control)
		{
			if(control.InvokeRequired)
			{
				// Unboxes the bool that Invoke returns from the UI-thread call.
				return (bool) control.Invoke(new ControlGetVisibleConsumer(IsVisibleControl), new object[] { control });
			}
			else
			{
				return control.Visible;
			}
		}

		/// <summary>
		/// Dock Delegate
		/// </summary>
		public delegate void ControlDockConsumer(Control control, DockStyle style);

		/// <summary>
		/// Dock Implementation
		/// </summary>
		public static void Dock(Control control, DockStyle style)
		{
			if(control.InvokeRequired)
				control.Invoke(new ControlDockConsumer(Dock), new object[] { control, style });
			else
				control.Dock = style;
		}

		/// <summary>
		/// BarcodesControlInit Delegate
		/// </summary>
		private delegate void BarcodesControlInitConsumer(Controls.BarcodesControl control, Old.Offering offering);

		/// <summary>
		/// The delegate is private, but this public method is the entry point; it re-enters itself
		/// via Invoke before calling Init.
		/// </summary>
		public static void InitBarcodesControl(Controls.BarcodesControl control, Old.Offering offering)
		{
			if(control.InvokeRequired)
				control.Invoke(new BarcodesControlInitConsumer(InitBarcodesControl), new object[] { control, offering });
			else
				control.Init(offering);
		}

		/// <summary>
		/// Set Back Color Delegate
		/// </summary>
		private delegate void ControlSetBackColorConsumer(Control control, System.Drawing.Color color);

		/// <summary>
		/// Set Back Color Implementation
		/// </summary>
		public static void SetBackColor(Control control, System.Drawing.Color color)
		{
			if(control.InvokeRequired)
				control.Invoke(new ControlSetBackColorConsumer(SetBackColor), new object[] { control, color });
			else
				control.BackColor = color;

		}

		/// <summary>
		/// Set Fore Color Delegate
		/// </summary>
		private delegate void ControlSetForeColorConsumer(Control control, System.Drawing.Color color);

		/// <summary>
		/// Set Fore Color Implementation
		/// </summary>
		public static void SetForeColor(Control control, System.Drawing.Color color)
		{
			if(control.InvokeRequired)
				control.Invoke(new ControlSetForeColorConsumer(SetForeColor), new object[] { control, color });
			else
				control.ForeColor = color;

		}

		/// <summary>
		/// Set Color Delegate
		/// </summary>
		private delegate void ControlSetColorConsumer(Control control, System.Drawing.Color backColor, System.Drawing.Color foreColor);

		/// <summary>
		/// Set Color Implementation
		/// </summary>
		public static void SetColor(Control control, System.Drawing.Color backColor, System.Drawing.Color foreColor)
		{
			if(control.InvokeRequired)
				control.Invoke(new ControlSetColorConsumer(SetColor), new object[] { control, backColor, foreColor });
			else
			{
				// Both colours are set within one UI-thread call instead of two separate Invokes.
				control.BackColor = backColor;
				control.ForeColor = foreColor;
			}
		}

		/// <summary>
		/// Set Read-Only Delegate
		/// </summary>
		private delegate void TextBoxReadOnlyConsumer(TextBox control, bool locked);

		/// <summary>
		/// Set Read-Only
		/// </summary>
		public static void ReadOnly(TextBox control, bool locked)
		{
			if(control.InvokeRequired)
				control.Invoke(new TextBoxReadOnlyConsumer(ReadOnly), new object[] { control, locked });
			else
				control.ReadOnly = locked;
		}
		#endregion

		/// <summary>
		/// Standard Win32 list-view message IDs and the extended-style gridlines flag, kept under
		/// their Win32 names.
		/// </summary>
		public const int LVM_GETITEMPOSITION = 0x1010; 
		public const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;
		public const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;

		public const int LVS_EX_GRIDLINES = 0x00000001;

		/// <summary>
		/// Returns the EAN-8 check digit of the first seven characters. It returns -1 when the
		/// length is not 7 or 8 or any character is not an ASCII digit. With eight characters, the
		/// last is only checked to be a digit and is not compared with the result.
		/// </summary>
		public static int _checksum_ean8(string data)
		{
            if ((data.Length != 7) && (data.Length != 8))
            {
                return -1;
            }

            for(int index = 0; index < data.Length; index++)
			{
				if (data[index] < '0' || data[index] > '9')
				{
					return -1;
				}
			}

            int value = 0;
            // Even indices 0, 2, 4 and 6 weigh 3 and odd indices weigh 1. "7351353" gives
            // (7+5+3+3)*3 + (3+1+5) = 63, remainder 3, check digit 7.
            for (int index = 6; index >= 0; index--)
            {
                int dig = data[index] - '0';

                if ((index & 1) != 0)
                {
                    value += dig;
                }
                else
                {
                    value += dig * 3;
                }
            }

            // The check digit is what brings the sum up to the next multiple of 10, so a remainder
            // of 0 gives 0, not 10.
            int rem = value % 10;
            if (rem != 0)
            {
                return 10 - rem;
            }
            else
            {
                return 0;
            }
		}

		/// <summary>
		/// Same contract as _checksum_ean8, applied to EAN-13. It returns -1 for a length other
		/// than 12 or 13 or for a non-digit. Otherwise it returns the check digit of the first
		/// twelve characters, and a thirteenth digit is not compared.
		/// </summary>
		public static int _checksum_ean13(string data)
		{
            if ((data.Length != 12) && (data.Length != 13))
            {
                return -1;
            }

            for (int index = 0; index < data.Length; index++)
			{
				if (data[index] < '0' || data[index] > '9')
				{
					return -1;
				}
			}

            int value = 0;
            // Odd indices carry weight 3 and even indices weight 1. For example, "400638133393"
            // gives (4+0+3+1+3+9) + (0+6+8+3+3+3)*3 = 89, so the result is 1.
            for (int index = 11; index >= 0; index--)
            {
                int dig = data[index] - '0';

                if ((index & 1) != 0)
                {
                    value += dig * 3;
                }
                else
                {
                    value += dig;
                }
            }

            int rem = value % 10;
            if (rem != 0)
            {
                return 10 - rem;
            }
            else
            {
                return 0;
            }
		}

		/// <summary>
		/// Builds a clock-based EAN-8 code from seven digits plus their check digit. It returns
		/// null when the clock-derived text has the wrong length.
		/// </summary>
		public static string GetRandomEAN8()
		{
			Regex rex = new Regex(@"^\d{4}");
			// Ticks count 100 ns units, so dividing by 10000 gives milliseconds and then by 1000
			// whole seconds. The regex drops the first four digits, so 63812345678 becomes
			// 2345678. Calls within the same second return the same code.
			string data = rex.Replace((DateTime.Now.Ticks / 10000 / 1000).ToString(), "");

            // The text comes from a non-negative long, so only this length test can reject it. The
            // digit scan below keeps the same guard as _checksum_ean8.
            if ((data.Length != 7) && (data.Length != 8))
            {
                return null;
            }

            for(int index = 0; index < data.Length; index++)
			{
				if (data[index] < '0' || data[index] > '9')
				{
					return null;
				}
			}

            int value = 0;
            // Same weighting as _checksum_ean8, written out again here; the two must change
            // together.
            for (int index = 6; index >= 0; index--)
            {
                int dig = data[index] - '0';

                if ((index & 1) != 0)
                {
                    value += dig;
                }
                else
                {
                    value += dig * 3;
                }
            }

            int rem = value % 10;

			// A remainder of 0 maps to 0 rather than 10, which keeps a single check digit. The int
			// is appended to data by string concatenation.
			return data + (rem == 0 ? 0 : 10 - rem);
		}

		public static Type GetSchema(string typeName)
		{
			return Utils.GetSchema(typeName, "DradeZa");
		}

		public static Type GetSchema(string typeName, string assemblyName)
		{
			// Looks the type up by the assembly-qualified form "typeName,assemblyName". With
			// throwOnError false, an unknown type yields null instead of an exception.
			return Type.GetType(String.Format("{0},{1}", typeName, assemblyName), false);
		}

		public static string NewBarcode()
		{
			return Utils.NewBarcode("");
		}

		public static string NewBarcode(string prefix)
		{
			return Utils.NewBarcode(prefix, "");
		}

		public static string NewBarcode(string prefix, string sufix)
		{
			long ticks = DateTime.Now.Ticks;
			Regex rex = new Regex(@"^\d{4}");

			// The ^-anchored pattern matches once, so only the leading four digits of the seconds
			// count are replaced by prefix, and then sufix is appended. Seconds 63812345678 with
			// prefix "20" give "202345678". No check digit is added.
			return String.Format("{0}{1}", rex.Replace((ticks / 10000 / 1000).ToString(), prefix), sufix);
		}

		public const double Epsilon = 0.0001;

		/// <summary>
		/// Casts the BeepType value to int and passes it to the native MessageBeep.
		/// </summary>
		public static void Beep(BeepType type) { Utils.MessageBeep((int) type); }
	}
}
