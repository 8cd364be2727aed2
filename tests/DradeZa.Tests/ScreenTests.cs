/*
 * Drives each screen directly: tests build forms and controls from made-up products and tasks,
 * call private key and activation handlers through TestKit reflection, and check list cells,
 * colours, labels and the events raised. The last test runs the main form against a loopback TCP
 * listener, reads its framed request and answers with two products to reach the choice and editor
 * screens. Settings the tests change are put back by SettingsScope.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DradeZa.Controls;
using DradeZa.Windows;
using Xunit;

namespace DradeZa.Tests
{
	/// <summary>The screens of the framed protocol and the main form's handlers for them.</summary>
	public class ScreenTests
	{
		/// <summary>
		/// Index becomes "1" plus the name's length, so "Молоко" (six letters) shows "16" in the
		/// offerings list.
		/// </summary>
		static Old.Offering Offering(string name, double quantity, double executed, double onSlot, double cost)
		{
			return new Old.Offering("46000000" + name.Length, name, quantity) { ID = name, Index = "1" + name.Length, Unit = "шт", Executed = executed, OnSlot = onSlot, Cost = cost };
		}

		[Fact]
		public void TaskListF9OnTheFirstPageAsksNothingAndF10AsksPageTwo()
		{
			Old.Task task = new Old.Task(Old.TaskType.stt_ExecutingWaiting) { Number = "ОЖ-0001", TotalAmount = 10, ExecutedAmount = 4 };
			using (TaskList form = new TaskList(new[] { task }))
			{
				List<int> pages = new List<int>();
				form.OnPageChange += pages.Add;
				form.Show();
				ListView list = TestKit.Field<ListView>(form, "listView");
				// The fifth column shows what is left, TotalAmount minus ExecutedAmount: 10 − 4 =
				// 6.
				Assert.Equal("6", list.Items[0].SubItems[4].Text);

				TestKit.Press(form, "control_KeyDown", list, Keys.F9);
				Assert.Empty(pages);
				TestKit.Press(form, "control_KeyDown", list, Keys.F10);
				// Two F10 presses are expected to record a single request for page 2.
				TestKit.Press(form, "control_KeyDown", list, Keys.F10);
				Assert.Equal(new[] { 2 }, pages);

				// Updating with page 2 replaces the rows and puts the page number in the title.
				form.UpdateTaskList(new[] { new Old.Task(Old.TaskType.stt_Shipment) { ID = "7002", Number = "ОТ-0002" } }, 2);
				Assert.Equal("7002", list.Items[0].Text);
				Assert.Equal("[2] Задания", form.Text);
			}
		}

		[Fact]
		public void ViewOfferingsShowsRowsAndTotalsOfAnExecutingWaitingPage()
		{
			Old.Offering[] page = { Offering("Молоко", 5, 2, 3, 10), Offering("Хлеб", 4, 0, 0, 2) };
			page[0].V1 = 58;
			page[0].V2 = 50;
			using (ViewOfferings form = new ViewOfferings(Old.TaskType.stt_ExecutingWaiting.ToString(), page))
			{
				form.Show();
				ListView list = TestKit.Field<ListView>(form, "listView");
				// For "Молоко" the row shows quantity minus executed (5 − 2 = 3), the amount on
				// slot (3) and the left amount times cost (3 × 10 = 30).
				Assert.Equal(new[] { "1", "16", "Молоко", "3", "3", "30" }, list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text));
				// The test expects green for the row with stock on slot and black for the one with
				// none.
				Assert.Equal(Color.Green, list.Items[0].ForeColor);
				Assert.Equal(new[] { "4", "0", "8" }, list.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(3).Select(cell => cell.Text));
				Assert.Equal(Color.Black, list.Items[1].ForeColor);
				Assert.Equal("Итого ожидания", TestKit.Field<Label>(form, "label1").Text);
				// The two total labels carry V1 and V2 of the page's first product.
				Assert.Equal("58", TestKit.Field<Label>(form, "label4").Text);
				Assert.Equal("50", TestKit.Field<Label>(form, "label3").Text);

				form.UpdateOfferingList(new[] { Offering("Соль", 1, 0, 0, 1) }, 2);
				// The first row's text on page 2 is expected to be "13".
				Assert.Equal("13", list.Items[0].Text);

				// An empty page leaves the rows shown, and choosing one still gives its product.
				Old.Offering edited = null;
				form.OnEditOfferingBarcodes += (sender, e) => edited = (Old.Offering)sender;
				form.UpdateOfferingList(new Old.Offering[0], 3);
				list.Items[0].Selected = true;
				TestKit.Press(form, "control_KeyDown", list, Keys.F4);
				Assert.Equal("Соль", edited.Name);
			}
		}

		[Fact]
		public void SelectOfferingClosedWithoutAChoiceReportsTheFirstProduct()
		{
			Old.Offering[] both = { Offering("Кефир", 1, 0, 0, 1), Offering("Сыр", 1, 0, 0, 1) };
			Old.Offering chosen = null;
			using (SelectOffering form = new SelectOffering(both))
			{
				form.Selected += offering => chosen = offering;
				form.Show();
				form.Close();
			}
			Assert.Same(both[0], chosen);
		}

		[Fact]
		public void BarcodesControlHandsItsRowsOnSaveAndAnEmptyRowPrintsNothing()
		{
			using (Form host = new Form())
			{
				BarcodesControl control = new BarcodesControl();
				host.Controls.Add(control);
				host.Show();
				List<Old.OfferingsEventArgs> saves = new List<Old.OfferingsEventArgs>();
				control.SaveOfferingBarcodes += (sender, e) => saves.Add(e);
				control.NewMessage += message => { };
				Old.Offering offering = Offering("Молоко", 0, 0, 0, 0);
				offering.Barcodes = new[] { new Old.OldBarcode("b1", "4600000000001", 1) { NoChange = "0" }, new Old.OldBarcode("b2", "4700000000002", 6) { NoChange = "1" } };
				control.Init(offering);
				ListView list = TestKit.Field<ListView>(control, "listView");
				// A quantifier that is not a number is expected to be sent as 0, and the copies
				// cell as typed.
				list.Items[1].SubItems[2].Text = "шесть";
				list.Items[1].SubItems[3].Text = "3";

				TestKit.Press(control, "control_KeyDown", list, Keys.F2);
				// F2 saves without a selected code and without printing.
				Assert.Equal(-1, saves[0].SelectedBarcode);
				Assert.False(saves[0].Print);
				Old.OldBarcode[] sent = saves[0].Offerings[0].Barcodes;
				Assert.Equal(new[] { "b1", "b2" }, sent.Select(barcode => barcode.ID));
				Assert.Equal(new[] { 1.0, 0.0 }, sent.Select(barcode => barcode.Quantifier));
				Assert.Equal(new[] { 1, 3 }, sent.Select(barcode => barcode.Copies));

				// F7 leaves a third row in the list, which the next lines select.
				TestKit.Press(control, "control_KeyDown", list, Keys.F7);
				list.Items[2].Selected = true;
				TestKit.Press(control, "control_KeyDown", list, Keys.F5);
				Assert.True(saves[1].Print);
				Assert.Equal(-1, saves[1].SelectedBarcode);

				// An activated row keeps its code when the cursor moves on to another row.
				list.Items[2].Selected = false;
				list.Items[0].Selected = true;
				// ItemActivate is called with row 0 selected, then the selection moves to row 1.
				TestKit.Call(control, "ItemActivate", list, EventArgs.Empty);
				list.Items[0].Selected = false;
				list.Items[1].Selected = true;
				Assert.Equal("4600000000001", list.Items[0].SubItems[1].Text);

				// A new product starts on its first row, and one with no codes gives the copies keys
				// no row to touch and F5 no selection.
				control.Init(Offering("Соль", 0, 0, 0, 0));
				TestKit.Press(control, "control_KeyDown", list, Keys.F6);
				Old.Offering bare = Offering("Сода", 0, 0, 0, 0);
				bare.Barcodes = null;
				control.Init(bare);
				TestKit.Call(control, "listView_GotFocus", list, EventArgs.Empty);
				TestKit.Press(control, "control_KeyDown", list, Keys.Right);
				// Only F6 and F5 add saves here; the focus call and the Right key are expected to
				// add none, so exactly two entries follow the first two.
				TestKit.Press(control, "control_KeyDown", list, Keys.F5);
				Assert.Equal(new[] { 0, -1 }, saves.Skip(2).Select(save => save.SelectedBarcode));
			}
		}

		[Fact]
		public void MainFormScanOfASharedBarcodeOpensTheChoiceThenTheEditor()
		{
			using (new SettingsScope())
			{
				// Port 0 lets the system pick a free port, which the settings then point the form
				// at.
				TcpListener server = new TcpListener(IPAddress.Loopback, 0);
				server.Start();
				Settings.Server = "127.0.0.1";
				Settings.Port = ((IPEndPoint)server.LocalEndpoint).Port;
				// Reading Handle creates the window before the scan starts the connection, and
				// AcceptAfter accepts only after that call returns.
				using (MainForm form = new MainForm())
				using (TcpClient peer = TestKit.AcceptAfter(server, () => { IntPtr handle = form.Handle; form.HandleScan("2000000000015"); }))
				{
					Old.Request request = TestKit.ReadRequest(peer.GetStream());
					Assert.Equal(Old.Operation.OFFERING_BARCODES, request.Method);
					Assert.Equal("2000000000015", request.Code);

					Old.Response response = new Old.Response(Old.Operation.OFFERING_BARCODES, Old.RESULT.OK);
					response.Offerings = new[] { Offering("Кефир", 0, 0, 0, 1), Offering("Сыр", 0, 0, 0, 1) };
					TestKit.WriteResponse(peer.GetStream(), response);
					// The message pump runs until the choice form opens, or TimeoutException after
					// ten seconds.
					TestKit.PumpUntil(() => Application.OpenForms.OfType<SelectOffering>().Any());
					// Closing the choice without picking reports the first product, so the editor
					// should load "Кефир".
					Application.OpenForms.OfType<SelectOffering>().First().Close();

					BarcodesControl editor = TestKit.Field<BarcodesControl>(form, "barcodesControl");
					Assert.Equal("Кефир", TestKit.Field<Label>(editor, "labelOfferingName").Text);
				}
				server.Stop();
			}
		}
	}
}
