/*
 * Brings two back ends onto one screen. Login and the task, goods and barcode screens use
 * Old.Client requests, whose replies are decoded in OnResponseReceived and dispatched by operation
 * in HandleResponse. Picking uses a PreparingProcessor, called straight from the key, scan and
 * overlay handlers, whose change events redraw labelInfo through RefreshInfo. Grids, input panels
 * and barcode editors are overlays hidden over the info label, and each gives the focus back to
 * the form when hidden. The processor exists only once the login dialog first closes, so the
 * picking keys do nothing before then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using DradeZa.Controls;
using DradeZa.v1.Models.Preparing;

namespace DradeZa.Windows
{
	/// <summary>
	/// The main screen. It logs in over the framed protocol (Old.Client), opens the task, goods and
	/// barcode screens of that protocol, and drives the picking processor over the HTTP API.
	/// Old.Client answers on a worker thread, so its replies reach the screens through the Utils
	/// helpers and open forms with BeginInvoke.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		#region Поля

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.Label labelStatus;
		private BarcodesControl barcodesControl;
		private GridView tasksGrid;
		private GridView offeringsGrid;
		private SplashSingleInput numberInput;
		private SplashSingleInput countInput;
		private Controls.Editor.BarcodeEdit barcodeEdit;

		/// <summary>
		/// Replaced by Send whenever the connection is not open.
		/// </summary>
		private Old.Client client;
		/// <summary> Запрос, который уйдет после подключения </summary>
		private Old.Request waitingRequest;
		/// <summary>
		/// Null until ShowLogin first returns; key handlers check it before use.
		/// </summary>
		private PreparingProcessor processor;

		/// <summary>
		/// Set while that window is open and cleared by its Closed handler, so a reply refreshes
		/// the open window instead of opening a second one.
		/// </summary>
		private TaskList taskList;
		private ViewOfferings viewOfferings;
		/// <summary>
		/// Set from a task-list choice or the first task of a TASK_BY_NUMBER reply; the goods
		/// window reads its Type, Number and ID.
		/// </summary>
		private Old.Task currentTask;
		/// <summary>
		/// Page numbers start at 1: the first two track the Old.Client screens, the last two the
		/// processor grids.
		/// </summary>
		private int taskPage = 1;
		private int offeringPage = 1;
		private int preparingTaskPage = 1;
		private int queuePage = 1;

		#endregion

		public MainForm()
		{
			InitializeComponent();
			// Each overlay is given the form with Init before it is used.
			tasksGrid.Init(this);
			offeringsGrid.Init(this);
			numberInput.Init(this);
			countInput.Init(this);
			barcodeEdit.Init(this);
			// The input panels refuse to let the focus leave a box that holds no number (a task
			// number may hold letters); the form takes the value on Enter and hides the panel, so
			// their boxes don't validate.
			foreach (Control control in numberInput.Controls) control.CausesValidation = false;
			foreach (Control control in countInput.Controls) control.CausesValidation = false;
		}

		#region Вход

		private void MainForm_Load(object sender, EventArgs e)
		{
			ShowLogin();
		}

		private void ShowLogin()
		{
			// Modal: the Login event fires while the dialog is open, and the reply comes later on
			// the client's worker thread.
			using (CredentialsForm form = new CredentialsForm())
			{
				form.Login += Login;
				form.ShowDialog();
			}
			Focus();
			// ShowLogin runs again after a failed login, so this check keeps one processor with
			// one set of handlers.
			if (processor == null)
				CreateProcessor();
		}

		public void Login(string login, string password)
		{
			SetStatus("Вход: " + login);
			Send(new Old.Request(Old.Operation.LOGIN, login, password));
		}

		#endregion

		#region Old.Client

		/// <summary>
		/// Sends over the open connection, or connects to Settings.Server:Settings.Port first.
		/// </summary>
		private void Send(Old.Request request)
		{
			// An open connection sends the request at once.
			if (client != null && client.Connected)
			{
				client.Send(request);
				return;
			}
			// The old client is closed before a new one replaces it.
			if (client != null)
				client.Close();
			client = new Old.Client();
			// The request is held in waitingRequest and sent from the OnConnect handler.
			client.OnConnect += (sender, connected) => sender.Send(waitingRequest);
			client.OnConnectError += (sender, ex) => SetStatus(ex.Message);
			client.OnError += (sender, ex) => SetStatus(ex.Message);
			client.OnDisconnect += (sender, ex) =>
			{
				SetStatus("Связь с сервером прервана");
				sender.Close();
			};
			client.OnResponseReceived += OnResponseReceived;
			// Stored before Connect so that the OnConnect handler finds it.
			waitingRequest = request;
			client.Connect(Settings.Server, Settings.Port);
		}

		private void OnResponseReceived(Old.Client sender, Old.ReceivedBuffer e)
		{
			try
			{
				// BinaryReader.ReadString reads a length-prefixed UTF-8 string; the raw reply is
				// kept on the client before it is parsed as JSON.
				sender.Response = new BinaryReader(e.BufStream, Encoding.UTF8).ReadString();
				HandleResponse(Json.Converter.Deserialize<Old.Response>(sender.Response));
			}
			catch (Exception ex)
			{
				// Any decode or handling error shows only in the status line.
				SetStatus(ex.Message);
			}
		}

		private void HandleResponse(Old.Response response)
		{
			if (!string.IsNullOrEmpty(response.Message))
				SetStatus(response.Message);
			// Missing arrays become empty so the Length tests below hold.
			Old.Offering[] offerings = response.Offerings ?? new Old.Offering[0];
			Old.Task[] tasks = response.Tasks ?? new Old.Task[0];

			switch (response.Method)
			{
				case Old.Operation.LOGIN:
					if (response.Result != Old.RESULT.OK)
						BeginInvoke(new MethodInvoker(ShowLogin));
					break;

				case Old.Operation.TASK_LIST:
					if (taskList != null)
						Utils.UpdateTaskList(taskList, tasks, taskPage);
					else if (tasks.Length == 0)
						SetStatus("Заданий нет");
					else
						BeginInvoke(new MethodInvoker(() => OpenTaskList(tasks)));
					break;

				case Old.Operation.TASK_BY_NUMBER:
					if (tasks.Length > 0)
						currentTask = tasks[0];
					if (offerings.Length == 0)
						SetStatus(string.IsNullOrEmpty(response.Message) ? "Товаров нет" : response.Message);
					else if (viewOfferings != null)
						Utils.UpdateOfferingList(viewOfferings, offerings, offeringPage);
					else
						BeginInvoke(new MethodInvoker(() => OpenViewOfferings(offerings)));
					break;

				case Old.Operation.OFFERING_BARCODES:
					// One match opens the barcode editor, several open a choice form; with none,
					// the server message, if any, has already been shown.
					if (offerings.Length == 1)
						BeginInvoke(new MethodInvoker(() => ShowBarcodesControl(offerings[0])));
					else if (offerings.Length > 1)
						BeginInvoke(new MethodInvoker(() => OpenSelectOffering(offerings)));
					else if (string.IsNullOrEmpty(response.Message))
						SetStatus("Товар не найден");
					break;

				case Old.Operation.SAVE_OFFERING_BARCODES:
				case Old.Operation.PRINT_LABEL:
					// A save or print reply reloads the editor with the first offering; an empty
					// reply only clears the waiting flag set when the request was sent.
					if (offerings.Length > 0)
						Utils.InitBarcodesControl(barcodesControl, offerings[0]);
					else
						barcodesControl.WaitingResponse = false;
					break;
			}
		}

		private void OpenTaskList(Old.Task[] tasks)
		{
			taskList = new TaskList(tasks);
			taskList.OnPageChange += page =>
			{
				taskPage = page;
				// In TASK_LIST requests Count carries the page number.
				Send(new Old.Request(Old.Operation.TASK_LIST) { Count = page });
			};
			taskList.Selected += task =>
			{
				currentTask = task;
				offeringPage = 1;
				// A new task starts its goods at page 1, so offeringPage is reset to match.
				Send(new Old.Request(Old.Operation.TASK_BY_NUMBER, task.Number) { Count = 1 });
			};
			taskList.Closed += (sender, e) =>
			{
				taskList = null;
				Focus();
			};
			taskList.Show(this);
		}

		private void OpenViewOfferings(Old.Offering[] offerings)
		{
			viewOfferings = new ViewOfferings(currentTask.Type.ToString(), offerings);
			viewOfferings.OnPageChange += page =>
			{
				offeringPage = page;
				// Goods pages ask TASK_BY_NUMBER again with the page in Count.
				Send(new Old.Request(Old.Operation.TASK_BY_NUMBER, currentTask.Number) { Count = page });
			};
			viewOfferings.OnExecute += (sender, e) => Send(new Old.Request(Old.Operation.EW_EXECUTE) { ID = currentTask.ID });
			viewOfferings.OnEditOfferingBarcodes += (sender, e) =>
			{
				// The sender is the chosen Offering; the OFFERING_BARCODES reply opens the barcode
				// editor.
				Send(new Old.Request(Old.Operation.OFFERING_BARCODES) { ID = ((Old.Offering)sender).ID });
				viewOfferings.Close();
			};
			viewOfferings.Closed += (sender, e) =>
			{
				viewOfferings = null;
				Focus();
			};
			viewOfferings.Show(this);
		}

		private void OpenSelectOffering(Old.Offering[] offerings)
		{
			SelectOffering form = new SelectOffering(offerings);
			// A chosen offering goes to the same editor as a single match.
			form.Selected += ShowBarcodesControl;
			form.Closed += (sender, e) => Focus();
			form.Show(this);
		}

		private void ShowBarcodesControl(Old.Offering offering)
		{
			// The editor fills the form and goes above the other overlays.
			Utils.Dock(barcodesControl, DockStyle.Fill);
			Utils.VisibleControl(barcodesControl, true);
			barcodesControl.BringToFront();
			Utils.InitBarcodesControl(barcodesControl, offering);
		}

		private void barcodesControl_SaveOfferingBarcodes(object sender, Old.OfferingsEventArgs e)
		{
			barcodesControl.WaitingResponse = true;
			Old.Request request = new Old.Request(e.Print ? Old.Operation.PRINT_LABEL : Old.Operation.SAVE_OFFERING_BARCODES);
			request.Offerings = e.Offerings;
			// Count carries the selected barcode from the event.
			request.Count = e.SelectedBarcode;
			Send(request);
		}

		private void barcodesControl_SwitchScaner(bool flag)
		{
			// A processor without a scanner ignores the switch.
			if (processor == null || processor.Scanner == null) return;
			if (flag)
				processor.Scanner.StartScan();
			else
				processor.Scanner.StopScan();
		}

		private void barcodesControl_OnHide()
		{
			Utils.VisibleControl(barcodesControl, false);
			Utils.Focus(this);
		}

		#endregion

		#region Подготовка (PreparingProcessor)

		private void CreateProcessor()
		{
			processor = new PreparingProcessor();
			processor.OnScan += HandleScan;
			processor.OnError += SetStatus;
			processor.OnResponse += processor_OnResponse;
			processor.OnStoreTaskChanged += task => RefreshInfo();
			processor.OnTaskStatusChanged += status => RefreshInfo();
			processor.OnBucketSlotChanged += slot => RefreshInfo();
			processor.OnSourceSlotChanged += slot => RefreshInfo();
			processor.OnOfferingChanged += offering => RefreshInfo();
			processor.OnOfferingUpdated += offering => RefreshInfo();
			processor.OnOfferingCodeChanged += code => RefreshInfo();
		}

		private void processor_OnResponse(v1.ResultInfo resultInfo)
		{
			processor.UpdateTaskStatus(resultInfo.TaskStatus);
			if (resultInfo.OperationResult == v1.OperationResult.Error || resultInfo.OperationResult == v1.OperationResult.Warning)
			{
				SetStatus(resultInfo.Message);
				Utils.Beep(BeepType.MB_ICONWARNING);
			}
			else if (!string.IsNullOrEmpty(resultInfo.Message))
			{
				SetStatus(resultInfo.Message);
			}
		}

		/// <summary>
		/// A scan goes to the open barcode editor, else to the product lookup when no picking task
		/// is open, else to the picking step the task is at.
		/// </summary>
		public void HandleScan(string code)
		{
			// Editors take a scan first, so scanning while one is open never moves the picking
			// task.
			if (barcodeEdit.Visible)
			{
				barcodeEdit.SetBarcode(code);
				return;
			}
			if (barcodesControl.Visible)
			{
				barcodesControl.SetBarcodeValue(code);
				return;
			}
			if (processor == null || processor.StoreTask == null)
			{
				// With no picking task, the code is sent as a product lookup over Old.Client.
				Send(new Old.Request(Old.Operation.OFFERING_BARCODES, code));
				return;
			}

			// The first scan sets the bucket slot; after that, with no line, the code is taken as
			// a customer slot. With a line and a source slot set, a code among the line's barcodes
			// picks it. For example, a line's own barcode scanned before any source slot goes to
			// GetSourceSlot.
			if (processor.BucketSlot == null)
				processor.GetBucketSlot(code);
			else if (processor.Offering == null)
				processor.MoveOfferingsToCustomerSlot(code);
			else if (processor.SourceSlot != null && processor.Offering.Barcodes != null
				&& processor.Offering.Barcodes.Any(barcode => barcode.Code == code))
				PickCode(code);
			else
				processor.GetSourceSlot(code);
		}

		/// <summary>
		/// The line's code is checked by the server, then the count is asked (1 by default).
		/// </summary>
		private void PickCode(string code)
		{
			// A null code ends the step without asking the count.
			if (processor.GetOfferingCode(code) == null) return;
			countInput.SetTitle("Количество, " + processor.Offering.Unit).SetText("1");
			countInput.ShowControl();
		}

		private void countInput_OnValueChanged(object sender, EventArgs e)
		{
			// The count is read before the panel hides.
			int count = countInput.Count;
			countInput.HideControl();
			// The line may have been cleared while the panel was open.
			if (processor.Offering == null) return;
			OfferingPostData data = new OfferingPostData();
			data.ID = processor.Offering.ID;
			data.Quantity = count;
			data.Barcode = processor.OfferingCode;
			if (processor.MoveOfferingBetweenSlots(data) == null)
				processor.GetOfferingFromQueue();
		}

		private void numberInput_OnValueChanged(object sender, EventArgs e)
		{
			string number = numberInput.Text;
			numberInput.HideControl();
			// The task number is passed as typed, letters included.
			processor.GetTaskByNumber(number);
		}

		private void ShowTasksGrid(int page)
		{
			List<PreparingTask> tasks = processor.GetTasksList(page);
			// An empty page leaves the page number unchanged, so F10 past the last page stays
			// where it is.
			if (tasks.Count == 0)
			{
				SetStatus("Заданий нет");
				return;
			}
			preparingTaskPage = page;
			ShowGrid(tasksGrid, string.Format("[{0}] Задания на подготовку", page),
				new List<ListHeader> { new ListHeader("ID", 0), new ListHeader("№", 30), new ListHeader("Клиент", 45), new ListHeader("Статус", 25) },
				tasks.Select(task => new ListItem(new List<object> { task.ID, task.Number, task.AccountName, task.Status })).ToList());
		}

		private void ShowOfferingsGrid(int page)
		{
			List<QueueOffering> offerings = processor.GetOfferingsList(page);
			if (offerings == null || offerings.Count == 0)
			{
				SetStatus("Товаров нет");
				return;
			}
			queuePage = page;
			ShowGrid(offeringsGrid, string.Format("[{0}] Товары задания", page),
				new List<ListHeader> { new ListHeader("ID", 0), new ListHeader("Арт.", 20), new ListHeader("Название", 50), new ListHeader("Надо", 15), new ListHeader("Собр.", 15) },
				offerings.Select(o => new ListItem(new List<object> { o.ID, o.Index, o.Name, o.InTask, o.OnBucketSlot + o.PreparedQuantity })).ToList());
		}

		private void ShowGrid(GridView grid, string title, List<ListHeader> headers, List<ListItem> items)
		{
			// A shown grid only swaps its items and keeps its headers; a hidden one gets headers,
			// then is shown.
			if (grid.Visible)
			{
				grid.ClearList().SetListItems(items);
			}
			else
			{
				grid.SetHeaders(headers).SetListItems(items);
				grid.ShowControl();
			}
			// The title is set on both paths, so the page number updates.
			grid.Title = title;
		}

		private void tasksGrid_OnCustomKeyDown(object sender, KeyEventArgs e)
		{
			// F9 stops at page 1; F10 relies on ShowTasksGrid to refuse an empty page.
			if (e.KeyCode == Keys.F9 && preparingTaskPage > 1)
				ShowTasksGrid(preparingTaskPage - 1);
			else if (e.KeyCode == Keys.F10)
				ShowTasksGrid(preparingTaskPage + 1);
		}

		private void offeringsGrid_OnCustomKeyDown(object sender, KeyEventArgs e)
		{
			// Same paging as the task grid, for the goods of the task.
			if (e.KeyCode == Keys.F9 && queuePage > 1)
				ShowOfferingsGrid(queuePage - 1);
			else if (e.KeyCode == Keys.F10)
				ShowOfferingsGrid(queuePage + 1);
		}

		private void ShowBarcodeEdit()
		{
			// Callers check that the processor has a line before this runs.
			QueueOffering line = processor.Offering;
			Controls.Editor.Offering offering = new Controls.Editor.Offering();
			offering.ID = line.ID;
			offering.Index = line.Index;
			offering.Name = line.Name;
			offering.Unit = line.Unit;
			// A line without barcodes gives the editor an empty list.
			offering.Barcodes = (line.Barcodes ?? new List<v1.OfferingCode>())
				.Select(code => new Controls.Editor.Barcode(code.ID, code.Code, code.Quantifier, code.Weight)).ToList();
			barcodeEdit.SetOffering(offering);
		}

		private void barcodeEdit_OnSave(object sender, Controls.Editor.BarcodeEventArgs e)
		{
			List<v1.OfferingCode> codes = processor.SaveOfferingBarcodes(processor.Offering.ID, e.Barcodes);
			// An empty result leaves the editor and the cached line as they were.
			if (codes.Count == 0) return;
			processor.Offering.Barcodes = codes;
			// A selected row closes the editor and picks that code as if scanned; otherwise the
			// editor reloads with the saved codes.
			if (e.SelectedIndex >= 0 && e.SelectedIndex < e.Barcodes.Count)
			{
				barcodeEdit.HideControl();
				PickCode(e.Barcodes[e.SelectedIndex].Code);
			}
			else
			{
				ShowBarcodeEdit();
			}
		}

		private void barcodeEdit_OnDelete(object sender, Controls.Editor.BarcodeEventArgs e)
		{
			// Only the first barcode in the event is deleted.
			string barcodeId = e.Barcodes[0].ID;
			v1.ResultInfo resultInfo;
			// The delete goes straight over HTTP, e.g. "offering/15/barcodes/7".
			processor.DataFetcher.Delete(string.Format("offering/{0}/barcodes/{1}", processor.Offering.ID, barcodeId), out resultInfo);
			if (resultInfo.OperationResult != v1.OperationResult.Ok) return;
			barcodeEdit.DeleteBarcodeRow();
			// The cached line drops the code too, so the editor and RefreshInfo agree with the
			// server.
			if (processor.Offering.Barcodes != null)
				processor.Offering.Barcodes.RemoveAll(code => code.ID == barcodeId);
		}

		private void RefreshInfo()
		{
			if (processor.StoreTask == null)
			{
				Utils.SetText(labelInfo, "Нет задания на подготовку.\nF1 - клавиши");
				return;
			}
			StringBuilder info = new StringBuilder();
			PreparingTask task = processor.StoreTask;
			info.AppendFormat("Задание {0}: {1} [{2}]\n", task.Number, task.AccountName, task.Status);
			info.AppendFormat("Тележка: {0}\n", processor.BucketSlot == null ? "отсканируйте тележку" : processor.BucketSlot.Code);
			QueueOffering line = processor.Offering;
			if (line != null)
			{
				info.AppendFormat("Товар {0}: {1}\n", line.Index, line.Name);
				// Shows the amount still needed and the source slot the line expects, then the
				// slot and code actually scanned.
				info.AppendFormat("Надо: {0} {1} из ячейки {2}\n", processor.NeedQuantity, line.Unit,
					line.SourceSlot == null ? "-" : line.SourceSlot.Code);
				info.AppendFormat("Ячейка: {0}  Код: {1}\n", processor.SourceSlot == null ? "-" : processor.SourceSlot.Code,
					processor.OfferingCode == null ? "-" : processor.OfferingCode.Code);
			}
			else if (processor.BucketSlot != null)
			{
				// A bucket with no line left prompts for a customer slot and lists recent ones.
				info.AppendFormat("Товаров к сбору нет. Отсканируйте ячейку клиента.\nЯчейки клиента: {0}\n", processor.GetRecentCustomerSlots());
			}
			Utils.SetText(labelInfo, info.ToString());
		}

		#endregion

		private void SetStatus(string message)
		{
			// A null message clears the status line.
			Utils.SetText(labelStatus, message ?? "");
		}

		private void MainForm_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F1:
					MessageBox.Show("F2 - Задания\nF3 - Задания на подготовку\nF4 - Задание по номеру\n" +
						"F5 - Товары задания\nF6 - Следующий товар\nF8 - Штрих-коды товара\nEsc - Закрыть задание / Выход\n" +
						"Скан без задания - штрих-коды товара");
					// The focus goes back to the form so it keeps getting keys.
					Focus();
					break;
				case Keys.F2:
					taskPage = 1;
					// F2 opens the Old.Client task list at page 1.
					Send(new Old.Request(Old.Operation.TASK_LIST) { Count = 1 });
					break;
				case Keys.F3:
					if (processor != null) ShowTasksGrid(1);
					break;
				case Keys.F4:
					if (processor != null) numberInput.SetTitle("Номер задания").SetText("").ShowControl();
					break;
				case Keys.F5:
					if (processor != null) ShowOfferingsGrid(1);
					break;
				case Keys.F6:
					// F6 passes true, unlike the call made after a pick.
					if (processor != null) processor.GetOfferingFromQueue(true);
					break;
				case Keys.F8:
					if (processor != null && processor.Offering != null)
					{
						// The grid takes its current cell only once it is shown.
						barcodeEdit.ShowControl();
						// The editor is shown before it is filled, because its grid takes its
						// current cell only once shown.
						ShowBarcodeEdit();
					}
					break;
				case Keys.Escape:
					// The first Esc drops the open picking task; with none open, Esc closes the
					// form.
					if (processor != null && processor.StoreTask != null)
						processor.StoreTask = null;
					else
						Close();
					break;
			}
		}

		private void control_OnHide(object sender, EventArgs e)
		{
			Utils.Focus(this);
		}

		private void MainForm_Closed(object sender, EventArgs e)
		{
			// Closing the form stops the scanner and the server connection.
			if (processor != null && processor.Scanner != null)
				processor.Scanner.Terminate();
			if (client != null)
				client.Close();
		}

		protected override void Dispose(bool disposing)
		{
			// components is disposed only when Dispose runs with disposing true.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// KeyPreview is false, so MainForm_KeyDown fires only while the form itself has focus;
		/// that is why every overlay's hide handler focuses the form.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelInfo = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.barcodesControl = new DradeZa.Controls.BarcodesControl();
			this.tasksGrid = new DradeZa.Controls.GridView();
			this.offeringsGrid = new DradeZa.Controls.GridView();
			this.numberInput = new DradeZa.Controls.SplashSingleInput();
			this.countInput = new DradeZa.Controls.SplashSingleInput();
			this.barcodeEdit = new DradeZa.Controls.Editor.BarcodeEdit();
			this.SuspendLayout();
			// 
			// labelInfo
			// 
			this.labelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelInfo.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Text = "Нет задания на подготовку.\nF1 - клавиши";
			// 
			// labelStatus
			// 
			this.labelStatus.BackColor = System.Drawing.SystemColors.ControlLight;
			this.labelStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.labelStatus.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(638, 40);
			// 
			// barcodesControl
			// 
			this.barcodesControl.Name = "barcodesControl";
			this.barcodesControl.Visible = false;
			this.barcodesControl.SaveOfferingBarcodes += new DradeZa.Controls.BarcodesControl.SaveOfferingBarcodesEventHandler(this.barcodesControl_SaveOfferingBarcodes);
			this.barcodesControl.NewMessage += new DradeZa.Controls.BarcodesControl.NewMessageEventHandler(this.SetStatus);
			this.barcodesControl.SwitchScaner += new DradeZa.Controls.BarcodesControl.SwitchScanerEventHandler(this.barcodesControl_SwitchScaner);
			this.barcodesControl.OnHide += new DradeZa.Controls.BarcodesControl.HideEventHandler(this.barcodesControl_OnHide);
			// 
			// tasksGrid
			// 
			this.tasksGrid.Name = "tasksGrid";
			this.tasksGrid.OnCustomKeyDown += new DradeZa.Controls.GridView.OnKeyDownEventHandler(this.tasksGrid_OnCustomKeyDown);
			this.tasksGrid.OnSelect += (index, id) => this.processor.GetTaskByID(id);
			this.tasksGrid.OnHide += source => Utils.Focus(this);
			// 
			// offeringsGrid
			// 
			this.offeringsGrid.Name = "offeringsGrid";
			this.offeringsGrid.OnCustomKeyDown += new DradeZa.Controls.GridView.OnKeyDownEventHandler(this.offeringsGrid_OnCustomKeyDown);
			this.offeringsGrid.OnSelect += (index, id) => this.processor.GetOfferingByID(id);
			this.offeringsGrid.OnHide += source => Utils.Focus(this);
			// 
			// numberInput
			// 
			this.numberInput.Name = "numberInput";
			this.numberInput.OnValueChanged += new System.EventHandler(this.numberInput_OnValueChanged);
			this.numberInput.OnHide += new System.EventHandler(this.control_OnHide);
			// 
			// countInput
			// 
			this.countInput.Name = "countInput";
			this.countInput.OnValueChanged += new System.EventHandler(this.countInput_OnValueChanged);
			this.countInput.OnHide += new System.EventHandler(this.control_OnHide);
			// 
			// barcodeEdit
			// 
			this.barcodeEdit.Name = "barcodeEdit";
			this.barcodeEdit.OnSave += new DradeZa.Controls.Editor.BarcodeEdit.OnSaveEventHandler(this.barcodeEdit_OnSave);
			this.barcodeEdit.OnDelete += new DradeZa.Controls.Editor.BarcodeEdit.OnDeleteEventHandler(this.barcodeEdit_OnDelete);
			this.barcodeEdit.OnHide += (sender, e) => Utils.Focus(this);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(638, 455);
			this.Controls.Add(this.countInput);
			this.Controls.Add(this.numberInput);
			this.Controls.Add(this.barcodeEdit);
			this.Controls.Add(this.barcodesControl);
			this.Controls.Add(this.tasksGrid);
			this.Controls.Add(this.offeringsGrid);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.labelStatus);
			this.KeyPreview = false;
			this.Name = "MainForm";
			this.Text = "DradeZa";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
