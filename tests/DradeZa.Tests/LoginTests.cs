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

				TestKit.Press(form, "control_KeyDown", passwordBox, Keys.Enter);

				Assert.Equal("кладовщик", login);
				Assert.Equal("секрет", password);
				Assert.Equal("кладовщик", Settings.UserId);
				Assert.Equal("секрет", Settings.Password);
			}
		}

		[Fact]
		public void MainFormSendsLoginAndARefusalBringsTheLoginFormBack()
		{
			using (new SettingsScope())
			{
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
					status.TextChanged += (sender, e) => shown.Add(status.Text);
					Old.Request request = TestKit.ReadRequest(peer.GetStream());
					Assert.Equal(Old.Operation.LOGIN, request.Method);
					Assert.Equal("оператор", request.Login);
					Assert.Equal("bad", request.Password);

					System.Windows.Forms.Timer closer = TestKit.CloseWhenShown<CredentialsForm>();
					TestKit.WriteResponse(peer.GetStream(), new Old.Response(Old.Operation.LOGIN, Old.RESULT.ERROR, "Неверный пароль"));
					TestKit.PumpUntil(() => !closer.Enabled);
					Assert.Contains("Неверный пароль", shown);

					// The login form that came back sends the saved pair when it closes.
					request = TestKit.ReadRequest(peer.GetStream());
					Assert.Equal("sklad", request.Login);
					TestKit.WriteResponse(peer.GetStream(), new Old.Response(Old.Operation.LOGIN, Old.RESULT.OK, "Добро пожаловать"));
					TestKit.PumpUntil(() => status.Text == "Добро пожаловать");
					Assert.NotNull(TestKit.Processor(form));
				}
				server.Stop();
			}
		}

		[Fact]
		public void ClientReadsAFramedResponseLargerThanItsBuffer()
		{
			TcpListener server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			Old.Client client = new Old.Client();
			string json = null;
			ManualResetEvent received = new ManualResetEvent(false);
			client.OnConnect += (sender, connected) => sender.Send(new Old.Request(Old.Operation.TASK_LIST) { Count = 2 });
			client.OnResponseReceived += (sender, e) =>
			{
				json = new BinaryReader(e.BufStream, Encoding.UTF8).ReadString();
				received.Set();
			};
			client.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
			using (TcpClient peer = server.AcceptTcpClient())
			{
				Old.Request request = TestKit.ReadRequest(peer.GetStream());
				Assert.Equal(Old.Operation.TASK_LIST, request.Method);
				Assert.Equal(2, request.Count);

				Old.Response response = new Old.Response(Old.Operation.TASK_LIST, Old.RESULT.OK, new string('я', 5000));
				response.Tasks = new[] { new Old.Task(Old.TaskType.stt_Shipment) { Number = "ОТ-0002", Status = Old.TaskStatus.IN_WORK } };
				TestKit.WriteResponse(peer.GetStream(), response);
				Assert.True(received.WaitOne(5000));
			}
			client.Close();
			server.Stop();

			Old.Response back = Json.Converter.Deserialize<Old.Response>(json);
			Assert.Equal(Old.RESULT.OK, back.Result);
			Assert.Equal(5000, back.Message.Length);
			Assert.Equal("ОТ-0002", back.Tasks[0].Number);
			Assert.Equal(Old.TaskType.stt_Shipment, back.Tasks[0].Type);
		}
	}
}
