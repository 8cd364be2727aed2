/*
 * A maximized, topmost form that lists one page of tasks in a details ListView. On Load it builds
 * five columns, adds a row per task, turns on grid lines through a native message, and sizes the
 * columns as shares of the width. Activating a row stores that task and closes the form, and
 * closing raises Selected. F9 and F10 ask the owner for another page through OnPageChange and set
 * waitingResponse. That flag blocks key handling until the owner passes the new page to
 * UpdateTaskList.
 */
namespace DradeZa.Windows
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for TaskList.
	/// </summary>
	public class TaskList : System.Windows.Forms.Form
	{

		#region Поля

		private System.ComponentModel.IContainer components;

		private ColumnHeader numberColumn;
		private ColumnHeader accountColumn;
		private ColumnHeader totalAmountColumn;
		private ColumnHeader toScanTotalAmountColumn;
		private ColumnHeader sfColumn;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ListView listView;
		private SelectedEventHandler SelectedHandler;
		private OnPageChangeEventHandler OnPageChangeHandler;

		/// <summary>
		/// The row order in listView matches this array, because ListViewItemActivated indexes it
		/// by the selected row. UpdateTaskList replaces both together.
		/// </summary>
		private DradeZa.Old.Task[] items;
		private DradeZa.Old.Task selectedItem;
		/// <summary>
		/// Set when a page request or F14 is sent. Cleared by form_Load and UpdateTaskList.
		/// </summary>
		private bool waitingResponse;

		#endregion

		[DllImport("coredll.dll")]
		private static extern int SendMessageW(int hWnd, uint wMsg, int wParam, ref Point lParam);

		/// <summary>
		/// Used by setGridLines to read and write the list view's extended style on Windows CE.
		/// </summary>
		[DllImport("coredll.dll")]
		private static extern int SendMessageW(int hWnd, int wMsg, int wParam, int lParam);

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.imageList = new System.Windows.Forms.ImageList();
			this.listView = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(1, 42);
			// 
			// listView
			// 
			this.listView.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.LargeImageList = this.imageList;
			this.listView.Location = new System.Drawing.Point(0, 0);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(638, 455);
			this.listView.SmallImageList = this.imageList;
			this.listView.TabIndex = 0;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemActivate += new System.EventHandler(this.ItemActivate);
			this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
			// 
			// TaskList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(638, 455);
			this.Controls.Add(this.listView);
			this.Name = "TaskList";
			this.Text = "Задания к выполнению";
			this.TopMost = true;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Resize += new System.EventHandler(this.form_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.form_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
			this.Load += new System.EventHandler(this.form_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public event SelectedEventHandler Selected
		{
			add { SelectedHandler += value; }
			remove { SelectedHandler -= value; }
		}

		public event OnPageChangeEventHandler OnPageChange
		{
			add { OnPageChangeHandler += value; }
			remove { OnPageChangeHandler -= value; }
		}

		public delegate void OnPageChangeEventHandler(int pageNumber);

		public delegate void SelectedEventHandler(DradeZa.Old.Task task);

		/// <summary>
		/// Starts at 1 and is shown in the window title as "[page] Задания".
		/// </summary>
		private int currentPageNumber=1;

		public TaskList(DradeZa.Old.Task[] o)
		{
			InitializeComponent();
			items = o;
			// Forces an 8-point regular Tahoma whenever the designer font has another size.
			if(listView.Font.Size != 8)
				listView.Font = new Font("Tahoma", 8, FontStyle.Regular);
		}

		#region События

		/// <summary> только для Windows CE
		/// Загрузка окна
		/// </summary>
		private void form_Load(object sender, EventArgs e)
		{
			// колонки
			numberColumn = new ColumnHeader();numberColumn.Text="№";
			accountColumn = new ColumnHeader(); accountColumn.Text = "Контрагент";
			totalAmountColumn = new ColumnHeader();totalAmountColumn.Text="Сумма";
			toScanTotalAmountColumn = new ColumnHeader(); toScanTotalAmountColumn.Text = "На скан.";
			sfColumn = new ColumnHeader();sfColumn.Text="С/Ф";

			// The column headers are created just above, so they must exist before being added
			// here and before being sized below.
			SetListViewColumns();

			loadListView(items);
			setGridLines(listView);
			setListViewColumnWidth();
			waitingResponse = false;
		}

		private void setListViewColumnWidth()
		{
			listView.Width = this.Width; 
			listView.Height = this.Height;

			// The shares add up to 100 percent. Multiplying before dividing keeps precision, so a
			// 320-pixel list gives widths of 64, 160, 32, 32 and 32.
			numberColumn.Width = 20 * listView.Width / 100;
			accountColumn.Width = 50 * listView.Width / 100;
			sfColumn.Width = 10 * listView.Width / 100;
			totalAmountColumn.Width = 10 * listView.Width / 100;
			toScanTotalAmountColumn.Width = 10 * listView.Width / 100;

		}

		public void setGridLines(ListView lvw) 
		{
			int lStyle;
			const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
			const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;
			const int LVS_EX_GRIDLINES = 0x0001;
			// Reading the current extended style and OR-ing in the grid-line bit keeps any other
			// extended bits that are already set.
			lStyle = SendMessageW((int)lvw.Handle, LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
			lStyle = lStyle | LVS_EX_GRIDLINES;
			SendMessageW((int)lvw.Handle, LVM_SETEXTENDEDLISTVIEWSTYLE, 0, lStyle);
		}

		
		/// <summary> только для Windows CE
		/// Изменение размера окна
		/// </summary>
		private void form_Resize(object sender, EventArgs e)
		{
			// Caps each side at 320 pixels. A 480x640 working area gives 320x320, and a 240x294
			// area keeps 240x294.
			Width = Screen.PrimaryScreen.WorkingArea.Width > 320 ? 320 : Screen.PrimaryScreen.WorkingArea.Width;
			Height = Screen.PrimaryScreen.WorkingArea.Height > 320 ? 320 : Screen.PrimaryScreen.WorkingArea.Height;
		}

		#endregion
		/// <summary>
		/// добавление колонок таблице
		/// </summary>
		private void SetListViewColumns()
		{
			// The display order is number, account, invoice, total and to-scan, which matches the
			// cell order built in addListViewItem.
			listView.Columns.Add(numberColumn);
			listView.Columns.Add(accountColumn);
			listView.Columns.Add(sfColumn);
			listView.Columns.Add(totalAmountColumn);
			listView.Columns.Add(toScanTotalAmountColumn);
		}

		private void loadListView(DradeZa.Old.Task[] items)
		{
			Utils.SetText(this, string.Format("[{0}] Задания", currentPageNumber));

			foreach (DradeZa.Old.Task task in items)
			{
				addListViewItem(task);
			}
		}

		private void addListViewItem(DradeZa.Old.Task task)
		{
			// Types other than the two handled keep five empty cells. For ExecutingWaiting, the
			// last cell is the remaining amount, so a total of 100 with 30 executed shows "70".
			// For Shipment, the first cell holds the ID, the third holds Number, and both amount
			// cells show TotalAmount.
			string[] rowItem = new string[] {"", "", "", "", ""};
			switch(task.Type)
			{
				case DradeZa.Old.TaskType.stt_ExecutingWaiting:
				rowItem = new string[] { task.Number, task.Account, task.SupplierSF, task.TotalAmount + "", (task.TotalAmount - task.ExecutedAmount) + "" };
				break;

				case DradeZa.Old.TaskType.stt_Shipment:
				rowItem = new string[] { task.ID, task.Account, task.Number, task.TotalAmount + "", task.TotalAmount + ""};
				break;
			}
	
			// создаем объект задания
			System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(rowItem);
			// устанавливаем цвет текста
			switch (task.Status) 
			{
				case DradeZa.Old.TaskStatus.IN_PLAN: item.ForeColor = Color.Blue; break;
				case DradeZa.Old.TaskStatus.PREPARED: item.ForeColor = Color.Blue; break;
				case DradeZa.Old.TaskStatus.IN_WORK: item.ForeColor = Color.Magenta; break;
				case DradeZa.Old.TaskStatus.PAUSE: item.ForeColor = Color.Magenta; break;
				case DradeZa.Old.TaskStatus.PART_DONE: item.ForeColor = Color.Green; break;
				case DradeZa.Old.TaskStatus.DONE: item.ForeColor = Color.Green; break;
				case DradeZa.Old.TaskStatus.CLOSED: item.ForeColor = Color.Gray; break;
				default: item.ForeColor = Color.Black; break;
			}
			listView.Items.Add(item);
		}

		public void UpdateTaskList(DradeZa.Old.Task[] tasks, int page)
		{
			currentPageNumber = page;
			// An empty page leaves the shown rows and items in place. The page number is still
			// stored and the wait flag is still cleared.
			if (tasks.Length > 0)
			{
				items = tasks;
				listView.Items.Clear();
				loadListView(tasks);
			}
			waitingResponse = false;
		}


		private void ItemActivate(object sender, System.EventArgs e)
		{
			// Activation is acted on only when exactly one row is selected.
			if (listView.SelectedIndices.Count != 1) return;
			ListViewItemActivated(listView.SelectedIndices[0]);
		}


		private void ListViewItemActivated(int selectedIndex)
		{
			selectedItem = items[selectedIndex];
			// Closing runs form_Closing, which is where the Selected event is raised.
			Close();
		}

		private void form_Closing(object sender, CancelEventArgs e)
		{
			// Closing with Escape or F15 leaves selectedItem null, so no selection is reported.
			if(SelectedHandler!=null && selectedItem!=null)
				SelectedHandler(selectedItem);
		}

		private void control_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// While a page request is outstanding, every key on the list or the form is ignored.
			if (waitingResponse) return;

			switch (e.KeyCode)
			{
					case Keys.Escape:
					case Keys.F15:
						Close();
					break;
				#region < pressed
					case Keys.F9:
						// On page 1, the number drops to 0, is reset to 1, and no request is sent.
						currentPageNumber--;
						if(currentPageNumber < 1)
						{
							currentPageNumber = 1;
							break;
						}
						if(OnPageChangeHandler!=null)
						{
							waitingResponse = true;
							OnPageChangeHandler(currentPageNumber);
						}
					break;
				#endregion
				#region > pressed
					// There is no upper bound. The page number is incremented only when a handler
					// is subscribed.
					case Keys.F10:
						if (OnPageChangeHandler != null)
						{
							waitingResponse = true;
							OnPageChangeHandler(++currentPageNumber);
						}
					break;
				#endregion
					case Keys.F14:
						// The flag is set before the synthetic Enter, so control_KeyDown, attached
						// to the form's KeyDown, returns at its first check for that call. The
						// flag stays set until UpdateTaskList runs.
						waitingResponse = true;
						this.OnKeyDown(new KeyEventArgs(Keys.Enter));
					break;
			}
		}
	}
}
