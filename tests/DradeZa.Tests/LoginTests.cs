/*
 * Drives login from end to end. The credentials form must save what was typed and raise Login. The
 * main form must send a LOGIN request over a loopback socket and bring the login form back on
 * refusal. The raw client is fed frames split by hand and connections that reset. Each socket test
 * listens on port 0 and reads the chosen port back. Requests are read and responses written
 * through TestKit on the peer's stream.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DradeZa.Windows;
using Xunit;

namespace DradeZa.Tests
{
	public class LoginTests
	{
		[Fact]
		public void CredentialsFormClosingSavesWhatWasTypedAndRaisesLogin()
		{
			using (new SettingsScope())
			using (CredentialsForm form = new CredentialsForm())
			{
				string login = null, password = null;
				form.Login += (user, secret) => { login = user; password = secret; };
				form.Show();
				TextBox passwordBox = TestKit.Field<TextBox>(form, "textBoxPassword");
				TestKit.Field<TextBox>(form, "textBoxUserId").Text = "кладовщик";
				passwordBox.Text = "секрет";

				// Enter in the password box goes through the form's KeyDown handler, which is
				// reached by name. That one key is expected to raise Login and to store both
				// values in Settings.
				TestKit.Press(form, "control_KeyDown", passwordBox, Keys.Enter);

				Assert.Equal("кладовщик", login);
				Assert.Equal("секрет", password);
				Assert.Equal("кладовщик", Settings.UserId);
				Assert.Equal("секрет", Settings.Password);
				// The password is masked on the screen and not kept as it was typed.
				Assert.Equal('*', passwordBox.PasswordChar);
				// Reading the registry value directly shows that the stored form differs from the
				// typed text, even though Settings.Password returns the typed text.
				Assert.NotEqual("секрет", Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\IXTADOR").GetValue("Password"));
			}
		}

		[Fact]
		public void MainFormSendsLoginAndARefusalBringsTheLoginFormBack()
		{
			using (new SettingsScope())
			{
				// Port 0 lets the system pick a free port, which is read back from LocalEndpoint
				// below.
				TcpListener server = new TcpListener(IPAddress.Loopback, 0);
				server.Start();
				Settings.Server = "127.0.0.1";
				Settings.Port = ((IPEndPoint)server.LocalEndpoint).Port;
				Settings.UserId = "sklad";
				Settings.Password = "sklad";
				using (MainForm form = new MainForm())
				using (TcpClient peer = TestKit.AcceptAfter(server, () => { IntPtr handle = form.Handle; form.Login("оператор", "bad"); }))
				{
					Label status = TestKit.Field<Label>(form, "labelStatus");
					System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
					// Every status text is recorded, so a message that a later one quickly
					// replaces is still seen.
					status.TextChanged += (sender, e) => shown.Add(status.Text);
					Old.Request request = TestKit.ReadRequest(peer.GetStream());
					Assert.Equal(Old.Operation.LOGIN, request.Method);
					Assert.Equal("оператор", request.Login);
					Assert.Equal("bad", request.Password);

					// The returned timer closes the next CredentialsForm to appear. Pumping until
					// the timer is disabled waits for that form to be shown and closed.
					System.Windows.Forms.Timer closer = TestKit.CloseWhenShown<CredentialsForm>();
					TestKit.WriteResponse(peer.GetStream(), new Old.Response(Old.Operation.LOGIN, Old.RESULT.ERROR, "Неверный пароль"));
					TestKit.PumpUntil(() => !closer.Enabled);
					Assert.Contains("Неверный пароль", shown);

					// The login form that came back sends the saved pair when it closes.
					request = TestKit.ReadRequest(peer.GetStream());
					// The second request carries the pair saved in Settings, not the refused one
					// that was typed.
					Assert.Equal("sklad", request.Login);
					TestKit.WriteResponse(peer.GetStream(), new Old.Response(Old.Operation.LOGIN, Old.RESULT.OK, "Добро пожаловать"));
					TestKit.PumpUntil(() => status.Text == "Добро пожаловать");
					// Only after an OK reply does the form hold a processor.
					Assert.NotNull(TestKit.Processor(form));
				}
				server.Stop();
			}
		}

		[Fact]
		public void ClientReadsFramedResponsesLargerThanItsBufferOrWithTheLengthInPartsOneAtATime()
		{
			TcpListener server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			Old.Client client = new Old.Client();
			System.Collections.Generic.List<string> jsons = new System.Collections.Generic.List<string>();
			AutoResetEvent received = new AutoResetEvent(false);
			// The request goes out as soon as the connection is made. The peer reads it right
			// after accepting.
			client.OnConnect += (sender, connected) => sender.Send(new Old.Request(Old.Operation.TASK_LIST) { Count = 2 });
			client.OnResponseReceived += (sender, e) =>
			{
				// Each response body is read as a length-prefixed UTF-8 string, the same form the
				// peer writes.
				jsons.Add(new BinaryReader(e.BufStream, Encoding.UTF8).ReadString());
				received.Set();
			};
			client.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
			using (TcpClient peer = server.AcceptTcpClient())
			{
				Old.Request request = TestKit.ReadRequest(peer.GetStream());
				Assert.Equal(Old.Operation.TASK_LIST, request.Method);
				Assert.Equal(2, request.Count);

				// Each of the 5000 'я' characters takes two bytes in UTF-8, so this message alone
				// is about 10000 bytes.
				Old.Response response = new Old.Response(Old.Operation.TASK_LIST, Old.RESULT.OK, new string('я', 5000));
				response.Tasks = new[] { new Old.Task(Old.TaskType.stt_Shipment) { Number = "ОТ-0002", Status = Old.TaskStatus.IN_WORK } };
				MemoryStream frames = new MemoryStream();
				TestKit.WriteResponse(frames, response);
				TestKit.WriteResponse(frames, new Old.Response(Old.Operation.TASK_LIST, Old.RESULT.EMPTY, "Пусто"));
				byte[] bytes = frames.ToArray();
				// The length comes in two parts, and the next response right behind this one.
				peer.GetStream().Write(bytes, 0, 2);
				// The pause makes the first two bytes arrive as a read of their own, before the
				// rest of the length.
				Thread.Sleep(200);
				peer.GetStream().Write(bytes, 2, bytes.Length - 2);
				Assert.True(received.WaitOne(5000));
				// The second response is already in the stream behind the first. The test sends
				// another request before it waits for that response.
				client.Send(new Old.Request(Old.Operation.TASK_LIST) { Count = 3 });
				Assert.True(received.WaitOne(5000));
			}
			client.Close();
			server.Stop();

			// The responses are parsed after the client is closed, from the texts the handler
			// collected.
			Old.Response back = Json.Converter.Deserialize<Old.Response>(jsons[0]);
			Assert.Equal(Old.RESULT.OK, back.Result);
			Assert.Equal(5000, back.Message.Length);
			Assert.Equal("ОТ-0002", back.Tasks[0].Number);
			Assert.Equal(Old.TaskType.stt_Shipment, back.Tasks[0].Type);
			Assert.Equal("Пусто", Json.Converter.Deserialize<Old.Response>(jsons[1]).Message);
		}

		[Fact]
		public void ClientReportsARefusedConnectAndAConnectionLostBeforeOrDuringAResponseOnce()
		{
			Old.Client refused = new Old.Client();
			ManualResetEvent connectError = new ManualResetEvent(false);
			refused.OnConnectError += (sender, ex) => connectError.Set();
			// FreePort gives a port with no listener, so the connect is refused and OnConnectError
			// must fire.
			refused.Connect("127.0.0.1", TestKit.FreePort());
			Assert.True(connectError.WaitOne(5000));

			// The peer sends the first bytes of a 100-byte response, or none, then resets.
			Func<int, int> disconnects = sent =>
			{
				TcpListener server = new TcpListener(IPAddress.Loopback, 0);
				server.Start();
				Old.Client client = new Old.Client();
				int lost = 0;
				client.OnConnect += (sender, connected) => sender.Send(new Old.Request(Old.Operation.TASK_LIST));
				// Interlocked is used because OnDisconnect is raised off the test thread.
				client.OnDisconnect += (sender, ex) => Interlocked.Increment(ref lost);
				client.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
				using (TcpClient peer = server.AcceptTcpClient())
				{
					TestKit.ReadRequest(peer.GetStream());
					// The first four bytes announce a 100-byte body, and only six body bytes
					// follow. With sent = 0, nothing is written at all.
					peer.GetStream().Write(new byte[] { 100, 0, 0, 0, 1, 2, 3, 4, 5, 6 }, 0, sent);
					Thread.Sleep(200);
					// A linger time of zero makes Close reset the connection instead of closing it
					// gracefully.
					peer.Client.LingerState = new LingerOption(true, 0);
					peer.Client.Close();
				}
				server.Stop();
				// This waits up to 50 × 100 ms = 5 s for the first report. The extra 300 ms after
				// it gives any second report time to arrive, so the count of exactly 1 means
				// something.
				for (int wait = 0; wait < 50 && lost == 0; wait++) Thread.Sleep(100);
				Thread.Sleep(300);
				client.Close();
				return lost;
			};
			// A connection lost in the middle of a response must be reported once.
			Assert.Equal(1, disconnects(10));
			// A connection lost before any response byte must also be reported once.
			Assert.Equal(1, disconnects(0));
		}
	}
}
