/*
 * Exercises picking against a fake HTTP server. It checks DataFetcher's authorization and error
 * reporting. It then checks PreparingProcessor and MainForm taking a task through bucket, source
 * slot, barcode, count and customer slot scans, and finally the scanner, grid, count input and
 * barcode editor controls on their own. Warehouse keeps one task's state and answers each call
 * from it, so the reply to a scan depends on the scans before it. Private handlers and fields are
 * reached through TestKit by name, so renaming them breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DradeZa.Controls;
using DradeZa.Controls.Editor;
using DradeZa.v1;
using DradeZa.v1.Models.Preparing;
using DradeZa.Windows;
using Xunit;

namespace DradeZa.Tests
{
	/// <summary>Picking over the HTTP API: DataFetcher, the processor, its screens and the main form.</summary>
	public class PickingTests
	{
		/// <summary>
		/// This is the barcode of the task's only line. It is also scanned in the wrong place to
		/// check refusals.
		/// </summary>
		const string Code = "4600000000001";

		/// <summary>One task of one line, answered from its state like the warehouse would.</summary>
		class Warehouse
		{
			/// <summary>
			/// The status starts in plan and changes when B01 is scanned and again when the bucket
			/// is handed over. Every reply carries the current status.
			/// </summary>
			public TaskStatus Status = TaskStatus.sts_InPlan;
			/// <summary>
			/// The bucket is null until B01 is scanned, unless a test presets it.
			/// </summary>
			public BucketSlot Bucket;
			public QueueOffering Line = new QueueOffering
			{
				ID = "o1", Name = "Кефир", Unit = "шт", InTask = 2, Quantity = 2,
				SourceSlot = new BaseSlot { ID = "s-a1", Code = "A-01" },
				Barcodes = new List<OfferingCode> { new OfferingCode { ID = "c1", Code = Code } }
			};

			/// <summary>
			/// Returning the int 404 lets FakeHttp answer any path not listed with that status
			/// code.
			/// </summary>
			public object Answer(FakeHttp.Call call)
			{
				switch (call.Path)
				{
					case "Preparing/GetTaskByID":
						return FakeHttp.Reply(new PreparingTask { ID = "t1", Number = "P-0001", AccountName = "ООО Лето", Status = Status }, Status);
					case "Preparing/t1/GetBucketSlot":
						// A query carrying the empty Guid gets the current bucket, which is null
						// before B01. Any other code is refused as not a bucket. With that null,
						// an in-plan task opens with no bucket.
						if (call.Query.Contains("B01"))
						{
							Bucket = new BucketSlot { ID = "s-b1", Code = "B01", StoreTaskID = "t1" };
							Status = TaskStatus.sts_InWork;
						}
						else if (!call.Query.Contains(Guid.Empty.ToString()))
							return FakeHttp.Error("Это не тележка");
						return FakeHttp.Reply(Bucket, Status);
					case "Preparing/t1/GetOfferingFromQueue":
						// The queue offers the line while part of it is still off the bucket. With
						// InTask 2: OnBucketSlot 0 gives the line, and 2 gives null.
						return FakeHttp.Reply(Line.OnBucketSlot < Line.InTask ? Line : null, Status);
					case "Preparing/t1/GetSourceSlot":
						return call.Query.Contains("A-01") ? FakeHttp.Reply(Line.SourceSlot, Status) : FakeHttp.Error("Ячейка не найдена");
					case "Preparing/t1/GetOfferingCode":
						return FakeHttp.Reply(Line.Barcodes[0], Status);
					case "Preparing/t1/MoveOfferingBetweenSlots":
						double quantity = Json.Converter.Deserialize<OfferingPostData>(call.Body).Quantity;
						// The request is refused when it asks for more than is left. With InTask 2
						// and OnBucketSlot 0, a request for 5 fails. A request for 1 raises
						// OnBucketSlot to 1, and the line is returned again.
						if (quantity > Line.InTask - Line.OnBucketSlot)
							return FakeHttp.Error("В ячейке A-01 только 2");
						Line.OnBucketSlot += quantity;
						return FakeHttp.Reply(Line.OnBucketSlot < Line.InTask ? Line : null, Status);
					case "Preparing/t1/GetRecentCustomerSlots":
						return FakeHttp.Reply(new[] { "C-01", "C-03" }, Status);
					case "Preparing/t1/MoveOfferingsToCustomerSlot":
						Status = TaskStatus.sts_Done;
						return FakeHttp.Reply(null, Status, "Товары переданы");
				}
				return 404;
			}
		}

		/// <summary>
		/// Reads the text the main form is showing in its status label.
		/// </summary>
		static string Status(MainForm form)
		{
			return TestKit.Field<Label>(form, "labelStatus").Text;
		}

		[Fact]
		public void DataFetcherSendsTheUsersBasicAuthAndReportsTheReply()
		{
			using (new SettingsScope())
			{
				Settings.UserId = "оператор";
				Settings.Password = "p:1";
				// The expected header is Base64 of the percent-encoded name and password joined by
				// a colon. The colon in "p:1" is escaped, so it cannot split the pair.
				string expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("%D0%BE%D0%BF%D0%B5%D1%80%D0%B0%D1%82%D0%BE%D1%80:p%3A1"));
				using (new FakeHttp(call => call.Authorization == expected
					? FakeHttp.Reply(new PreparingTask { Number = "P-0001" }, TaskStatus.sts_InWork, "Готово") : (object)401))
				{
					DataFetcher fetcher = new DataFetcher();
					List<ResultInfo> seen = new List<ResultInfo>();
					// Every Get raises OnResponse, whether it succeeds or fails, so two calls give
					// two entries.
					fetcher.OnResponse += seen.Add;
					ResultInfo info;

					Assert.Equal("P-0001", fetcher.Get<PreparingTask>("Preparing/GetTaskByID?id=t1", out info).Number);
					Assert.Equal(OperationResult.Ok, info.OperationResult);
					Assert.Equal(TaskStatus.sts_InWork, info.TaskStatus);
					Assert.Equal("Готово", info.Message);

					Settings.Password = "wrong";
					// A 401 reply makes Get return null. It is reported as an Error result whose
					// message includes the status code.
					Assert.Null(fetcher.Get<PreparingTask>("Preparing/GetTaskByID?id=t1", out info));
					Assert.Equal(OperationResult.Error, info.OperationResult);
					Assert.Contains("401", info.Message);
					Assert.Equal(2, seen.Count);
				}
			}
		}

		[Fact]
		public void ADeadServerGivesAnErrorResult()
		{
			// BaseUri is static and points at a free port where nothing listens. Post must report
			// an Error with a message rather than throw.
			DataFetcher.BaseUri = new Uri(string.Format("http://127.0.0.1:{0}/api/v1/", TestKit.FreePort()));
			ResultInfo info;
			new DataFetcher().Post("Preparing/t1/GetBucketSlot?barcode=B01", "", out info);
			Assert.Equal(OperationResult.Error, info.OperationResult);
			Assert.NotEmpty(info.Message);
		}

		[Fact]
		public void OpeningATaskInPlanThenScanningItsBucketBringsTheFirstLine()
		{
			Warehouse warehouse = new Warehouse();
			using (new SettingsScope())
			using (FakeHttp http = new FakeHttp(warehouse.Answer))
			using (MainForm form = TestKit.MainFormWithProcessor())
			{
				PreparingProcessor processor = TestKit.Processor(form);
				processor.GetTaskByID("t1");
				// The task is still in plan, so there is neither a bucket nor a line.
				Assert.Null(processor.BucketSlot);
				Assert.Null(processor.Offering);

				// A source slot code scanned before any bucket is sent as a bucket code and
				// refused.
				form.HandleScan("A-01");
				Assert.Equal("Это не тележка", Status(form));

				form.HandleScan("B01");
				Assert.Equal(TaskStatus.sts_InWork, processor.TaskStatus);
				Assert.Equal("B01", processor.BucketSlot.Code);
				Assert.Equal("o1", processor.Offering.ID);
				// The first line is fetched with isNext=False once the bucket is attached.
				Assert.Contains("GET Preparing/t1/GetOfferingFromQueue?isNext=False", http.Paths());
				Assert.Contains("Кефир", TestKit.Field<Label>(form, "labelInfo").Text);
			}
		}

		[Fact]
		public void ALineIsPickedBySourceSlotThenItsCodeThenTheCount()
		{
			// The bucket is already attached and the task is in work. Opening the task therefore
			// loads the line at once.
			Warehouse warehouse = new Warehouse { Status = TaskStatus.sts_InWork, Bucket = new BucketSlot { ID = "s-b1", Code = "B01" } };
			using (new SettingsScope())
			using (FakeHttp http = new FakeHttp(warehouse.Answer))
			using (MainForm form = TestKit.MainFormWithProcessor())
			{
				PreparingProcessor processor = TestKit.Processor(form);
				processor.GetTaskByID("t1");
				Assert.Equal("o1", processor.Offering.ID);

				// The product code scanned before any source slot is looked up as a slot. The
				// Warehouse knows only A-01, so the lookup fails.
				form.HandleScan(Code);
				Assert.Equal("Ячейка не найдена", Status(form));
				form.HandleScan("A-01");
				Assert.Equal("A-01", processor.SourceSlot.Code);

				// Once the slot is set, the same code resolves to the line's barcode and opens the
				// count input.
				form.HandleScan(Code);
				Assert.Equal("c1", processor.OfferingCode.ID);
				SplashSingleInput count = TestKit.Field<SplashSingleInput>(form, "countInput");
				TextBox countBox = TestKit.Field<TextBox>(count, "textBoxValue");
				// Five is more than the 2 left, so the Warehouse refuses the move and the line
				// stays current.
				count.SetText("5");
				TestKit.Press(count, "any_KeyDown", countBox, Keys.Enter);
				Assert.Equal("В ячейке A-01 только 2", Status(form));
				Assert.Equal("o1", processor.Offering.ID);

				form.HandleScan("A-01");
				form.HandleScan(Code);
				// After the refusal, scanning slot and code again resets the count to 1.
				Assert.Equal(1, count.Count);
				TestKit.Press(count, "any_KeyDown", countBox, Keys.Enter);

				FakeHttp.Call move = http.Calls.Last();
				Assert.Equal("Preparing/t1/MoveOfferingBetweenSlots", move.Path);
				// The query carries the scanned source slot's ID and the bucket's ID.
				Assert.Equal("?sourceSlotID=s-a1&destinationSlotID=s-b1", move.Query);
				OfferingPostData posted = Json.Converter.Deserialize<OfferingPostData>(move.Body);
				Assert.Equal("o1", posted.ID);
				Assert.Equal(1, posted.Quantity);
				Assert.Equal(Code, posted.Barcode.Code);
				// NeedQuantity is InTask 2 minus OnBucketSlot 1. The barcode is cleared, so the
				// next count needs a new code scan.
				Assert.Equal(1m, processor.NeedQuantity);
				Assert.Null(processor.OfferingCode);
			}
		}

		[Fact]
		public void WithNoLineLeftTheCustomerSlotScanHandsTheBucketOver()
		{
			Warehouse warehouse = new Warehouse { Status = TaskStatus.sts_InWork, Bucket = new BucketSlot { ID = "s-b1", Code = "B01" } };
			// With both units already on the bucket, the queue answers null, so no line is left.
			warehouse.Line.OnBucketSlot = 2;
			using (new SettingsScope())
			using (FakeHttp http = new FakeHttp(warehouse.Answer))
			using (MainForm form = TestKit.MainFormWithProcessor())
			{
				TestKit.Processor(form).GetTaskByID("t1");
				Assert.Null(TestKit.Processor(form).Offering);
				// With no line left, the info label lists the recent customer slots joined by ",
				// ".
				Assert.Contains("C-01, C-03", TestKit.Field<Label>(form, "labelInfo").Text);

				form.HandleScan("C-03");
				// The handover posts the bucket's ID and the scanned customer slot code.
				Assert.Contains("POST Preparing/t1/MoveOfferingsToCustomerSlot?sourceSlotID=s-b1&customerSlotCode=C-03", http.Paths());
				Assert.Equal(TaskStatus.sts_Done, TestKit.Processor(form).TaskStatus);
				Assert.Equal("Товары переданы", Status(form));
			}
		}

		[Fact]
		public void AMovedLineMergesWhenItIsTheSameAndIsReplacedOtherwise()
		{
			QueueOffering answer = null;
			// Every call gets whatever answer holds at that moment. This lets each step below set
			// the reply before it moves.
			using (new FakeHttp(call => FakeHttp.Reply(answer, TaskStatus.sts_InWork)))
			{
				PreparingProcessor processor = new PreparingProcessor();
				processor.StoreTask = new PreparingTask { ID = "t1", Status = TaskStatus.sts_Closed };
				processor.BucketSlot = new BucketSlot { ID = "s-b1" };
				processor.SourceSlot = new BaseSlot { ID = "s-a1" };
				QueueOffering line = new QueueOffering { ID = "o1", InTask = 3, Quantity = 3 };
				processor.Offering = line;
				int changed = 0, updated = 0;
				processor.OnOfferingChanged += offering => changed++;
				processor.OnOfferingUpdated += offering => updated++;
				OfferingPostData data = new OfferingPostData { ID = "o1", Quantity = 1 };

				answer = new QueueOffering { ID = "o1", OnBucketSlot = 1, SourceSlot = new BaseSlot { ID = "s-a1" } };
				processor.OfferingCode = new OfferingCode();
				// The reply has the same ID, so its figures are merged into the current object.
				// Need drops to 3 − 1 = 2. Only OnOfferingUpdated fires.
				Assert.Same(line, processor.MoveOfferingBetweenSlots(data));
				Assert.Equal(1, line.OnBucketSlot);
				Assert.Equal(2m, processor.NeedQuantity);
				Assert.Null(processor.OfferingCode);
				Assert.Equal(new[] { 0, 1 }, new[] { changed, updated });

				answer = new QueueOffering { ID = "o2", Quantity = 1, SourceSlot = new BaseSlot { ID = "s-a1" } };
				processor.OfferingCode = new OfferingCode();
				// A reply with another ID replaces the line and raises OnOfferingChanged.
				Assert.Equal("o2", processor.MoveOfferingBetweenSlots(data).ID);
				Assert.Equal(1, changed);

				answer = null;
				processor.OfferingCode = new OfferingCode();
				// A null reply means nothing is left, and the source slot is cleared with it.
				Assert.Null(processor.MoveOfferingBetweenSlots(data));
				Assert.Null(processor.SourceSlot);

				// Chosen from the goods before any source slot is scanned, a line is taken as it comes.
				answer = new QueueOffering { ID = "o3", SourceSlot = new BaseSlot { ID = "s-a2" } };
				Assert.Equal("o3", processor.GetOfferingByID("o3").ID);
				Assert.Equal("o3", processor.Offering.ID);

				// Nor does a line whose goods no slot holds any more stop the fetched line from being taken.
				processor.SourceSlot = new BaseSlot { ID = "s-a2" };
				answer = new QueueOffering { ID = "o3", InTask = 5 };
				Assert.Equal(5, processor.GetOfferingByID("o3").InTask);
				// Terminate stops the scanner the processor holds.
				processor.Scanner.Terminate();
			}
		}

		[Fact]
		public void TheScannerStartsAgainAfterAReadInTheTriggerModeItWasStartedIn()
		{
			Scanner.Scanner scanner = new Scanner.Scanner();
			string read = null;
			scanner.OnScanCode += code => read = code;
			scanner.StartScan(true);
			// The private scan handler is called directly with a successful read, by name.
			TestKit.Call(scanner, "_barcode2_OnScan", new Symbol.Barcode2.ScanDataCollection(new Symbol.Barcode2.ScanData { Result = Symbol.Barcode2.Results.SUCCESS, Text = Code }));
			Assert.Equal(Code, read);
			// After the read the scanner is started again in soft-always mode, the mode that
			// StartScan(true) chose.
			Assert.Equal(Symbol.Barcode2.TRIGGERMODES.TRIGGERMODES_SOFTALWAYS, scanner.Barcode2.Config.TriggerMode);
			scanner.Terminate();
		}

		[Fact]
		public void GridViewEnterHidesItAndReportsTheRowWithItsHiddenId()
		{
			using (Form host = new Form())
			{
				GridView grid = new GridView();
				host.Controls.Add(grid);
				host.Show();
				// The ID column has width 0, so the ID is kept but not shown.
				grid.Init(host)
					.SetHeaders(new List<ListHeader> { new ListHeader("ID", 0), new ListHeader("№", 100) })
					.SetListItems(new List<ListItem> { new ListItem(new List<object> { "t1", "P-0001" }), new ListItem(new List<object> { "t2", "P-0002" }) })
					.ShowControl();
				int index = -1;
				string id = null;
				List<Keys> other = new List<Keys>();
				grid.OnSelect += (row, rowId) => { index = row; id = rowId; };
				grid.OnCustomKeyDown += (sender, e) => other.Add(e.KeyCode);
				ListView list = TestKit.Field<ListView>(grid, "listView");
				list.Items[1].Selected = true;
				list.Items[0].Selected = false;

				// F10 is passed on to OnCustomKeyDown. Enter selects the row.
				TestKit.Press(grid, "onKeyDown", list, Keys.F10);
				TestKit.Press(grid, "onKeyDown", list, Keys.Enter);

				Assert.Equal(Keys.F10, Assert.Single(other));
				Assert.Equal(1, index);
				Assert.Equal("t2", id);
				// Enter hides the grid and empties its items after reporting the row.
				Assert.False(grid.Visible);
				Assert.Empty(list.Items);

				// Shown with no rows at a place of its own, then Enter through an item selector:
				// OnSelect comes and SelectedItem holds what the selector returned.
				grid.ShowControl(new System.Drawing.Point(0, 0), new System.Drawing.Size(100, 100));
				// The list builder does nothing, so the rows come from SetListItems. The selector
				// joins source[0] and the row ID, giving "Лето t3".
				grid.SetListBuilder((view, source) => { }).SetSource(new[] { "Лето" })
					.OnSelectItem((rowId, source) => ((string[])source)[0] + " " + rowId);
				grid.SetHeaders(new List<ListHeader> { new ListHeader("ID", 100) })
					.SetListItems(new List<ListItem> { new ListItem(new List<object> { "t3" }) });
				list.Items[0].Selected = true;
				TestKit.Press(grid, "onKeyDown", list, Keys.Enter);
				Assert.Equal("t3", id);
				Assert.Equal("Лето t3", grid.SelectedItem);
			}
		}

		[Fact]
		public void SplashSingleInputReportsEnterAndEscapeClearsThenHides()
		{
			using (Form host = new Form())
			{
				SplashSingleInput input = new SplashSingleInput();
				host.Controls.Add(input);
				host.Show();
				input.Init(host).SetText("3").ShowControl();
				TextBox box = TestKit.Field<TextBox>(input, "textBoxValue");
				int values = 0, hides = 0;
				input.OnValueChanged += (sender, e) => values++;
				input.OnHide += (sender, e) => hides++;

				// Enter raises OnValueChanged once. Count reads 3 from the text set before.
				TestKit.Press(input, "any_KeyDown", box, Keys.Enter);
				Assert.Equal(1, values);
				Assert.Equal(3, input.Count);

				// The box lets the focus go with a count in it, 1 included, and keeps it with no number.
				Func<string, bool> refused = text =>
				{
					System.ComponentModel.CancelEventArgs validating = new System.ComponentModel.CancelEventArgs();
					box.Text = text;
					// The Validating handler is called directly with a fresh CancelEventArgs. Its
					// Cancel flag tells whether the box keeps the focus.
					TestKit.Call(input, "textBoxValue_Validating", box, validating);
					return validating.Cancel;
				};
				Assert.False(refused("1"));
				Assert.True(refused("один"));
				box.Text = "3";

				// The first Escape clears the text and the control stays visible. Only the second
				// Escape hides it.
				TestKit.Press(input, "any_KeyDown", box, Keys.Escape);
				Assert.Equal("", input.Text);
				Assert.Equal(0, hides);
				TestKit.Press(input, "any_KeyDown", box, Keys.Escape);
				Assert.Equal(1, hides);
				Assert.False(input.Visible);
			}
		}

		/// <summary>A shown editor on <paramref name="host"/> holding one stored code.</summary>
		static BarcodeEdit ShownBarcodeEdit(Form host)
		{
			BarcodeEdit edit = new BarcodeEdit();
			host.Controls.Add(edit);
			host.Show();
			edit.Init(host).ShowControl();
			edit.SetOffering(KefirWithOneCode());
			return edit;
		}

		/// <summary>
		/// The single code has ID "c1", quantifier 6.0 and copies 2, the values the save test reads
		/// back.
		/// </summary>
		static Controls.Editor.Offering KefirWithOneCode()
		{
			return new Controls.Editor.Offering
			{
				ID = "o1", Name = "Кефир",
				Barcodes = new List<Barcode> { new Barcode("c1", Code, 6.0, 2) }
			};
		}

		[Fact]
		public void BarcodeEditSavesItsRowsAndDropsANewRowWithoutAskingTheServer()
		{
			using (Form host = new Form())
			{
				BarcodeEdit edit = ShownBarcodeEdit(host);
				List<PayloadBarcode> saved = null;
				int saves = 0, deletes = 0, hides = 0;
				edit.OnSave += (sender, e) => { saved = e.Barcodes; saves++; };
				edit.OnDelete += (sender, e) => deletes++;
				edit.OnHide += (sender, e) => hides++;
				DataGrid grid = TestKit.Field<DataGrid>(edit, "dataGrid");
				// F2 and Escape arrive as a key press does, at the control that has the focus in the grid.
				Action<Keys> keyDown = key =>
				{
					// The key goes to the grid itself, or to the child control that has the focus,
					// such as the cell box.
					Control focused = grid.Focused ? grid : grid.Controls.Cast<Control>().Single(control => control.Focused);
					// 0x100 is the Windows key-down message. PreProcessMessage runs it through the
					// same path as a real key press.
					Message message = Message.Create(focused.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
					focused.PreProcessMessage(ref message);
				};

				// Weight is set straight in the table, so the save must read it back from there.
				TestKit.Field<DataTable>(edit, "dataTable").Rows[0]["Weight"] = 0.5;
				// F7 adds a row. That row is saved with the empty Guid as its ID.
				TestKit.Press(edit, "onKeyDown", grid, Keys.F7);
				keyDown(Keys.F2);
				Assert.Equal(1, saves);
				Assert.Equal(2, saved.Count);
				Assert.Equal(new[] { "c1", Guid.Empty.ToString() }, saved.Select(barcode => barcode.ID));
				Assert.Equal(Code, saved[0].Code);
				Assert.Equal(6.0, saved[0].Quantifier);
				Assert.Equal(0.5, saved[0].Weight);
				Assert.Equal(2, saved[0].Copies);

				// Delete on the new row removes it from the table without raising OnDelete,
				// leaving only the stored row.
				TestKit.Press(edit, "onKeyDown", grid, Keys.Delete);
				Assert.Equal(0, deletes);
				Assert.Equal(1, TestKit.Field<DataTable>(edit, "dataTable").Rows.Count);

				keyDown(Keys.Escape);
				Assert.Equal(1, hides);
				Assert.False(edit.Visible);
			}
		}

		[Fact]
		public void BarcodeEditKeepsTheCursorOnTableRowsOffTheIdAndLeavesNoCellBoxDrawn()
		{
			using (Form host = new Form())
			{
				BarcodeEdit edit = ShownBarcodeEdit(host);
				DataGrid grid = TestKit.Field<DataGrid>(edit, "dataGrid");

				// Column 0 holds the ID, so the cursor is moved on to column 1.
				grid.CurrentCell = new DataGridCell(0, 0);
				Application.DoEvents();
				Assert.Equal(1, grid.CurrentCell.ColumnNumber);
				// Row 1 does not exist with one row, so the cursor returns to row 0.
				grid.CurrentCell = new DataGridCell(1, 3);
				Application.DoEvents();
				Assert.Equal(0, grid.CurrentCell.RowNumber);

				TestKit.Press(edit, "onKeyDown", grid, Keys.F7);
				TestKit.Press(edit, "onKeyDown", grid, Keys.Delete);
				edit.DeleteBarcodeRow();
				Application.DoEvents();
				// Adding, deleting and then deleting the last row must leave no cell edit box
				// visible.
				Assert.DoesNotContain(grid.Controls.OfType<TextBox>(), box => box.Visible);
			}
		}

		[Fact]
		public void BarcodeEditGridKeepsTheKeysAndTheNewCodeWhenRowsComeOrGoAroundTheBox()
		{
			using (Form host = new Form())
			{
				BarcodeEdit edit = ShownBarcodeEdit(host);
				DataGrid grid = TestKit.Field<DataGrid>(edit, "dataGrid");
				TextBox textBox = TestKit.Field<TextBox>(edit, "textBox");

				edit.DeleteBarcodeRow();
				// With no rows left, Enter from the grid and then F7 from the edit box add a row
				// that already holds a code.
				TestKit.Press(edit, "onKeyDown", grid, Keys.Enter);
				TestKit.Press(edit, "onKeyDown", textBox, Keys.F7);
				Assert.NotEqual("", TestKit.Field<DataTable>(edit, "dataTable").Rows[0]["Code"]);
				// A typed Печать opens the grid's cell box, which hides as Delete drops the last row.
				TestKit.Call(edit, "onKeyPress", grid, new KeyPressEventArgs('4'));
				TestKit.Press(edit, "onKeyDown", grid, Keys.Delete);
				// Dropping the row under an open cell box returns the focus to the grid.
				Assert.True(grid.Focused);

				grid.CurrentCell = new DataGridCell(0, 2);
				TestKit.Press(edit, "onKeyDown", grid, Keys.Enter);
				// Reloading the offering after Enter on column 2 must not keep the cursor from
				// reaching column 3.
				edit.SetOffering(KefirWithOneCode());
				grid.CurrentCell = new DataGridCell(0, 3);
				Application.DoEvents();
				Assert.Equal(3, grid.CurrentCell.ColumnNumber);
			}
		}
	}
}
