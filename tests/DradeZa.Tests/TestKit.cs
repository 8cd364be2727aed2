using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DradeZa.Tests
{
	/// <summary>
	/// Test helpers: private members of the screens, the message pump, the framed protocol as a
	/// server sees it, an HTTP server and the settings the tests change.
	/// </summary>
	public static class TestKit
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, Private).GetValue(owner);
		}

		/// <summary>Calls a screen's private key handler as its control would.</summary>
		public static void Press(object owner, string handler, object sender, Keys key)
		{
			owner.GetType().GetMethod(handler, Private).Invoke(owner, new object[] { sender, new KeyEventArgs(key) });
		}

		public static object Call(object owner, string method, params object[] args)
		{
			return owner.GetType().GetMethod(method, Private).Invoke(owner, args);
		}

		public static void PumpUntil(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!done())
			{
				if (DateTime.Now > end) throw new TimeoutException();
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public static TcpClient AcceptAfter(TcpListener server, Action connect)
		{
			connect();
			return server.AcceptTcpClient();
		}

		public static Old.Request ReadRequest(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
			reader.ReadInt32();
			return Json.Converter.Deserialize<Old.Request>(reader.ReadString());
		}

		public static void WriteResponse(Stream stream, Old.Response response)
		{
			MemoryStream frame = new MemoryStream();
			new BinaryWriter(frame, Encoding.UTF8).Write(Json.Converter.Serialize(response));
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write((int)frame.Length);
			writer.Write(frame.ToArray());
			writer.Flush();
		}

		static readonly List<TcpListener> Silent = new List<TcpListener>();

		public static v1.Models.Preparing.PreparingProcessor Processor(Windows.MainForm form)
		{
			return Field<v1.Models.Preparing.PreparingProcessor>(form, "processor");
		}

		/// <summary>A main form whose login form came and went, so its processor exists.</summary>
		public static Windows.MainForm MainFormWithProcessor()
		{
			// The login goes to a server that never answers, so nothing else reaches the status line.
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			Silent.Add(silent);
			Settings.Server = "127.0.0.1";
			Settings.Port = ((IPEndPoint)silent.LocalEndpoint).Port;
			Windows.MainForm form = new Windows.MainForm();
			IntPtr handle = form.Handle;
			CloseWhenShown<Windows.CredentialsForm>();
			Call(form, "ShowLogin");
			return form;
		}

		/// <summary>Closes the first form of type T that opens, from within its modal loop.</summary>
		public static System.Windows.Forms.Timer CloseWhenShown<T>() where T : Form
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				foreach (Form open in Application.OpenForms)
				{
					if (open is T && open.Visible)
					{
						timer.Stop();
						open.Close();
						return;
					}
				}
			};
			timer.Start();
			return timer;
		}
	}

	/// <summary>Keeps the settings the tests change and puts them back.</summary>
	public class SettingsScope : IDisposable
	{
		readonly string server = Settings.Server, userId = Settings.UserId, password = Settings.Password;
		readonly int port = Settings.Port;

		public void Dispose()
		{
			Settings.Server = server;
			Settings.Port = port;
			Settings.UserId = userId;
			Settings.Password = password;
		}
	}

	/// <summary>
	/// An HttpListener on this machine that answers each request with the ResponseData its
	/// handler builds (or a bare status code) and records what came.
	/// </summary>
	public class FakeHttp : IDisposable
	{
		public class Call
		{
			public string Method, Path, Query, Authorization, Body;
		}

		readonly HttpListener listener = new HttpListener();
		readonly Func<Call, object> answer;
		public readonly List<Call> Calls = new List<Call>();
		public readonly Uri BaseUri;

		/// <param name="answer">returns a v1.ResponseData, or an int HTTP status</param>
		public FakeHttp(Func<Call, object> answer)
		{
			this.answer = answer;
			int port = TestKit.FreePort();
			BaseUri = new Uri(string.Format("http://127.0.0.1:{0}/api/v1/", port));
			listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			listener.Start();
			v1.DataFetcher.BaseUri = BaseUri;
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				Call call = new Call
				{
					Method = context.Request.HttpMethod,
					Path = context.Request.Url.AbsolutePath.Substring(BaseUri.AbsolutePath.Length),
					Query = context.Request.Url.Query,
					Authorization = context.Request.Headers["Authorization"],
					Body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()
				};
				lock (Calls) Calls.Add(call);
				object reply = answer(call);
				if (reply is int)
				{
					context.Response.StatusCode = (int)reply;
					context.Response.Close();
					continue;
				}
				byte[] data = Encoding.UTF8.GetBytes(Json.Converter.Serialize(reply));
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = data.Length;
				context.Response.OutputStream.Write(data, 0, data.Length);
				context.Response.Close();
			}
		}

		public static v1.ResponseData Reply(object data, v1.TaskStatus status, string message = "")
		{
			return new v1.ResponseData
			{
				Data = data == null ? null : Json.Converter.Serialize(data),
				TaskStatus = status,
				Message = message
			};
		}

		public static v1.ResponseData Error(string message)
		{
			return new v1.ResponseData { OperationResult = v1.OperationResult.Error, Data = null, Message = message, TaskStatus = v1.TaskStatus.sts_Undefined };
		}

		public List<string> Paths()
		{
			lock (Calls) return Calls.ConvertAll(call => call.Method + " " + call.Path + call.Query);
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
