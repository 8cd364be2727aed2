/*
 * Shows one page of goods lines for a task in a list view kept at most 320 by 320 pixels, with the
 * columns, the last-column formula and the first caption chosen by the task-type string given to
 * the constructor. The constructor stores the first page, and Load builds the headers, rows and
 * grid lines. F9 and F10 change currentPageNumber and raise OnPageChange, and UpdateOfferingList
 * replaces the rows with the page passed to it and clears waitingResponse. The offering behind the
 * single selected row is kept so F4 can pass it to OnEditOfferingBarcodes, and F7 raises OnExecute
 * after a Yes/No prompt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Old;

namespace DradeZa.Windows
{
    public class ViewOfferings : Form
    {
        #region Attributes

        /// <summary>
        /// 1-based page shown in the title and used to number rows; F9 and F10 change it before any
        /// new page arrives, and UpdateOfferingList overwrites it with the page it receives.
        /// </summary>
        private int currentPageNumber = 1;
        /// <summary>
        /// Only "stt_ExecutingWaiting", "stt_Shipment" and "stt_Preparing" get headers, row values
        /// and a label1 caption; any other string leaves the list with no columns and with rows of
        /// empty strings.
        /// </summary>
        private string taskType = "";
        /// <summary>
        /// Signature for OnPageChange; the argument is the page number being requested.
        /// </summary>
        public delegate void OnPageChangeEventHandler(int pageNumber);

        #endregion

        #region Constructors

        public ViewOfferings(string taskType, Offering[] o)
        {
            InitializeComponent();
            this.taskType = taskType;
            offerings = o;

            // Only the size is compared, so an 8-point font of another face is kept, while any
            // other size is replaced with 8-point Tahoma.
            if (listView.Font.Size != 8f)
            {
                listView.Font = new Font("Tahoma", 8f, FontStyle.Regular);
            }

            // Picks the first summary caption by task type; an unmatched type keeps the text set
            // in InitializeComponent.
            switch (this.taskType)
            {
                case "stt_ExecutingWaiting":
                    {
                        Utils.SetText(label1, "Итого ожидания");
                        break;
                    }
                case "stt_Preparing":
                    {
                        Utils.SetText(label1, "Итого подготовки");
                        break;
                    }
                case "stt_Shipment":
                    {
                        Utils.SetText(label1, "Итого отгрузки");
                        break;
                    }
            }

        }

        #endregion
        #region Events

        /// <summary>
        /// Raised by F4 with the selected Offering as sender and null event args.
        /// </summary>
        public event EventHandler OnEditOfferingBarcodes;
        /// <summary>
        /// Raised by F7 with null sender and args, and only after the user answers Yes.
        /// </summary>
        public event EventHandler OnExecute;
        /// <summary>
        /// Raised by F9 and F10 with the value already stored in currentPageNumber.
        /// </summary>
        public event OnPageChangeEventHandler OnPageChange;

        #endregion
        #region Form events

        /// <summary>
        /// Runs in this order: headers are created, added for the task type, rows are filled, grid
        /// lines are set, and widths are set last on the header objects created here.
        /// </summary>
        private void ViewOfferings_Load(object sender, EventArgs e)
        {
            numberColumn = new ColumnHeader();
            numberColumn.Text = "№";

            codeColumn = new ColumnHeader();
            codeColumn.Text = "Арт.";

            nameColumn = new ColumnHeader();
            nameColumn.Text = "Название";

            quantityColumn = new ColumnHeader();
            quantityColumn.Text = "Кол.";

            onSlotColumn = new ColumnHeader();
            onSlotColumn.Text = "Отск.";
            
            leftColumn = new ColumnHeader();
            leftColumn.Text = "Стоим";

            SetListViewColumns();

            loadListView(offerings);
            setGridLines(listView);
            setListViewColumnWidth();
        }

        /// <summary>
        /// Stretches the list to the form and splits its width by percentage: 7 + 48 + 15 + 15 + 15
        /// = 100, with the code column at width 0. For a 320-pixel form, integer division gives 22,
        /// 153, 48, 48 and 48.
        /// </summary>
        private void setListViewColumnWidth()
        {
            listView.Width = Width;
            listView.Height = Height;

            numberColumn.Width = 7 * listView.Width / 100;
            codeColumn.Width = 0;
            nameColumn.Width = 48 * listView.Width / 100;
            quantityColumn.Width = 15 * listView.Width / 100;
            onSlotColumn.Width = 15 * listView.Width / 100;
            leftColumn.Width = 15 * listView.Width / 100;
        }

        /// <summary>
        /// Reads the current extended style, ORs in the grid-line bit and writes the result back,
        /// so extended flags already set on the list are kept; it uses lvw.Handle, which refers to
        /// the native control.
        /// </summary>
        public void setGridLines(ListView lvw)
        {
            // get current extended flags
            int currentFlags = SendMessage((int)lvw.Handle, LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
            // add grid lines
            currentFlags = currentFlags | LVS_EX_GRIDLINES;
            // set new extended flags
            SendMessage((int)lvw.Handle, LVM_SETEXTENDEDLISTVIEWSTYLE, 0, currentFlags);
        }

        /// <summary>
        /// Clamps each side to the smaller of 320 and the working area, so a 480 by 272 area gives
        /// a 320 by 272 form.
        /// </summary>
        private void ViewOfferings_Resize(object sender, System.EventArgs e)
        {
            Width = Screen.PrimaryScreen.WorkingArea.Width > 320 ? 320 : Screen.PrimaryScreen.WorkingArea.Width;
            Height = Screen.PrimaryScreen.WorkingArea.Height > 320 ? 320 : Screen.PrimaryScreen.WorkingArea.Height;
        }

        /// <summary>
        /// List-view message ids and the grid-line style bit that setGridLines sends.
        /// </summary>
        private const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;
        private const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
        private const int LVS_EX_GRIDLINES = 0x1;

        /// <summary>
        /// Two SendMessageW imports from coredll: one takes a Point by reference, the other plain
        /// ints; setGridLines uses the int form.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "SendMessageW")]
        private static extern int SendMessage(int hWnd, uint wMsg, int wParam, ref System.Drawing.Point lParam);

        [System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "SendMessageW")]
        private static extern int SendMessage(int hWnd, int wMsg, int wParam, int lParam);

        #endregion

        /// <summary>
        /// Fills the header labels from element 0 only, so the array must hold at least one
        /// offering, then appends one row per offering in array order. As a result, row n matches
        /// offerings[n], which listView_SelectedIndexChanged depends on.
        /// </summary>
        private void loadListView(Offering[] offerings)
        {
            // label4 sits beside label1 on the top line, and label3 sits beside label2 below it.
            label4.Text = offerings[0].V1.ToString();
            label3.Text = offerings[0].V2.ToString();

            Utils.SetText(this, string.Format("[{0}] Продукты", currentPageNumber));
            int i = 1;

            foreach (Offering offering in offerings)
            {
                addOfferingListViewItem(i, offering);
                i++;
            }
        }

        private ColumnHeader numberColumn;
        private ColumnHeader codeColumn;
        private ColumnHeader nameColumn;
        private ColumnHeader quantityColumn;
        private ColumnHeader onSlotColumn;
        private ColumnHeader leftColumn;

        /// <summary>
        /// Both branches add the same six headers in the same order; the code column is added but
        /// sized to 0, so Index stays in each row without being visible.
        /// </summary>
        private void SetListViewColumns() 
        {
            if ("stt_ExecutingWaiting" == taskType)
            {
                listView.Columns.Add(numberColumn);
                listView.Columns.Add(codeColumn);
                listView.Columns.Add(nameColumn);
                listView.Columns.Add(quantityColumn);
                listView.Columns.Add(onSlotColumn);
                listView.Columns.Add(leftColumn);
            }
            if ("stt_Shipment" == taskType || "stt_Preparing" == taskType)
            {
                listView.Columns.Add(numberColumn);
                listView.Columns.Add(codeColumn);
                listView.Columns.Add(nameColumn);
                listView.Columns.Add(quantityColumn);
                listView.Columns.Add(onSlotColumn);
                listView.Columns.Add(leftColumn);
            }
        }

        private void addOfferingListViewItem(int i, Offering o)
        {
            // Numbers rows across pages at 12 per page: on page 3, the first row (i = 1) is 25.
            int k = (currentPageNumber - 1) * 12 + i;

            // These six empty strings are what a task type outside both branches displays.
            string[] row = { "", "", "", "", "", "" };

            double quantity = o.Quantity;
            double executed = o.Executed;
            double cost = o.Cost;
            double onSlot = o.OnSlot;


            // The last column is the remaining cost. For waiting it is (Quantity - Executed) *
            // Cost, while shipment and preparing also subtract OnSlot. With Quantity 10, Executed
            // 2, OnSlot 3 and Cost 5, this gives 40 for waiting versus 25.
            if ("stt_ExecutingWaiting" == taskType)
            {
                row = new string[] { k.ToString(), o.Index, o.Name.ToString(), (quantity - executed).ToString(), onSlot.ToString(), ((quantity - executed) * cost).ToString()    };
            }
            if ("stt_Shipment" == taskType || "stt_Preparing" == taskType)
            {
                row = new string[] { k.ToString(), o.Index, o.Name.ToString(), (quantity - executed).ToString(), onSlot.ToString(), ((quantity - onSlot - executed) * cost).ToString() };
            }
          
            ListViewItem item = new ListViewItem(row);

            // The checks run in order and later ones win. Green needs OnSlot plus Executed to
            // equal Quantity exactly, magenta marks a shortfall, and black applies whenever OnSlot
            // is 0, overriding both. For example, Quantity 10, Executed 10, OnSlot 0 ends black,
            // while a sum above Quantity keeps the default color.
            if (quantity == onSlot + executed)
            {
                item.ForeColor = Color.Green;
            }
            if (o.Quantity > (onSlot + executed))
            {
                item.ForeColor = Color.Magenta;
            }
            if (0.0 == onSlot)
            {
                item.ForeColor = Color.Black;
            }

            listView.Items.Add(item);
        }

        /// <summary>
        /// Clears the pending-request flag so keys work again; an empty page keeps the old rows (and
        /// the goods behind them) on screen but still records the new page number.
        /// </summary>
        public void UpdateOfferingList(Offering[] offerings, int page)
        {
            waitingResponse = false;

            currentPageNumber = page;
            if (0 < offerings.Length)
            {
                this.offerings = offerings;
                // Row indices will now refer to the new array, so the old selection is dropped and
                // F4 does nothing until a row is picked again.
                selectedOffering = null;
                // Cleared first because loadListView only appends rows.
                listView.Items.Clear();
                loadListView(offerings);
            } 
        }
        #region Attributes

        private System.ComponentModel.IContainer components;
        private ListView listView;
        private ImageList imageList;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;

        private Offering[] offerings;
        private Offering selectedOffering;

        #endregion
        #region Control events
        /// <summary>
        /// While set, F3, F4, F7, F9 and F10 are ignored; UpdateOfferingList sets it back to false.
        /// </summary>
        private bool waitingResponse;
        /// <summary>
        /// Attached to both the list's and the form's KeyDown.
        /// </summary>
        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the form here, before the switch runs and regardless of
            // waitingResponse.
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
            switch (e.KeyCode)
            {
                case Keys.Escape:
                case Keys.F3:
                    {
                        if (waitingResponse)
                        {
                            break;
                        }
                        Close();
                        break;
                    }
                case Keys.F4:
                    {
                        if (waitingResponse)
                        {
                            break;
                        }
                        EditOfferingCodes();
                        break;
                    }
                case Keys.F1:
                    {
                        MessageBox.Show("F3 - Выход\nF7 - Оприходовать");
                        // Returns focus to the control that received the key after the message box
                        // closes.
                        Utils.Focus((Control)sender);
                        break;
                    }

                case Keys.F7:
                    {
                        if (waitingResponse)
                        {
                            break;
                        }
                        if (OnExecute != null)
                        {
                            Utils.Beep(BeepType.MB_ICONQUESTION);

                            // The default button is No (Button2), so Enter declines; when not
                            // waiting, the form closes after the prompt whatever the answer.
                            if (DialogResult.Yes == MessageBox.Show("Оприходовать ожидание?", "Подтверждение", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                            {
                                OnExecute(null, null);
                            }
                        }
                        Close();
                        break;
                    }
                case Keys.F9:
                    {
                        if (waitingResponse)
                        {
                            break;
                        }
                        // Decrements first. At page 1 the value drops to 0, is reset to 1 and no
                        // event fires; otherwise OnPageChange gets the lower page, so 3 becomes 2.
                        if (1 > (currentPageNumber -= 1))
                        {
                            currentPageNumber = 1;
                            break;
                        }
                        if (OnPageChange != null)
                        {
                            OnPageChange(currentPageNumber);
                        }
                        break;
                    }
                case Keys.F10:
                    {
                        if (waitingResponse)
                        {
                            break;
                        }
                        if (OnPageChange != null)
                        {
                            // Increments before raising, so the handler gets the next page (2 from
                            // 1); no upper bound is checked here.
                            OnPageChange(currentPageNumber += 1);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Beeps whenever a handler is attached, but raises the event only once a row has been
        /// selected.
        /// </summary>
        private void EditOfferingCodes()
        {
            if (OnEditOfferingBarcodes != null)
            {
                Utils.Beep(BeepType.MB_ICONQUESTION);
                if (selectedOffering != null)
                {
                    OnEditOfferingBarcodes(selectedOffering, null);
                }
            }
        }

        /// <summary>
        /// A selection of zero or several rows leaves the previous offering in place; a single
        /// row's index is used directly as the index into offerings.
        /// </summary>
        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView.SelectedIndices.Count != 1)
            {
                return;
            }
            if (selectedOffering == null)
            {
                selectedOffering = new Offering();
            }
            selectedOffering = offerings[listView.SelectedIndices[0]];
        }

        #endregion

        #region Component Designer generated code

        #region Dispose

        /// <summary>
        /// Disposes the designer component container when disposing, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView = new System.Windows.Forms.ListView();
            this.imageList = new System.Windows.Forms.ImageList();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.listView.FullRowSelect = true;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView.LargeImageList = this.imageList;
            this.listView.Location = new System.Drawing.Point(0, 40);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(638, 414);
            this.listView.SmallImageList = this.imageList;
            this.listView.TabIndex = 1;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // imageList
            // 
            this.imageList.ImageSize = new System.Drawing.Size(1, 16);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Underline);
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(145, 17);
            this.label1.Text = "Итого ожидания";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Underline);
            this.label2.Location = new System.Drawing.Point(3, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(145, 17);
            this.label2.Text = "Итого отсканировано";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.BackColor = System.Drawing.SystemColors.ControlLight;
            this.label3.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label3.Location = new System.Drawing.Point(154, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(481, 17);
            this.label3.Text = "label3";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.BackColor = System.Drawing.SystemColors.ControlLight;
            this.label4.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label4.Location = new System.Drawing.Point(154, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(481, 17);
            this.label4.Text = "label4";
            // 
            // ViewOfferings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewOfferings";
            this.Text = "Продукты";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Resize += new System.EventHandler(this.ViewOfferings_Resize);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            this.Load += new System.EventHandler(this.ViewOfferings_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
