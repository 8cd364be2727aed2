/*
 * A full-screen dialog lists offerings, one row each, with a running number, the name, the first
 * barcode's quantifier and its NoChange flag, and hands one offering back through Selected when it
 * closes. The constructor stores the array. Load adds the four columns, fills the rows in array
 * order, turns on grid lines and sets the column widths. Activating a row records the offering at
 * the same index and closes the form, while Escape closes it with nothing recorded. Closing raises
 * Selected with the recorded offering, or with the first one when none was recorded.
 */
using DradeZa.Old;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DradeZa.Windows
{
    public class SelectOffering : Form
    {
        public delegate void SelectedEventHandler(Offering offering);

        public event SelectedEventHandler Selected;
        
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessageW(int hWnd, uint wMsg, int wParam,
            ref Point lParam);
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessageW(int hWnd, int wMsg, int wParam, int lParam);

        private const int LVM_GETITEMPOSITION           = 0x00001010;
        private const int LVM_GETEXTENDEDLISTVIEWSTYLE  = 0x00001037;
        private const int LVM_SETEXTENDEDLISTVIEWSTYLE  = 0x00001036;
        private const int LVS_EX_GRIDLINES              = 0x00000001;

        private Offering[] items;
        private Offering selectedItem;

        private ColumnHeader numberColumn;
        private ColumnHeader nameColumn;
        private ColumnHeader quantifierColumn;
        private ColumnHeader isUsedColumn;

        private IContainer components;
        private ListView listView;
        private ImageList imageList;

        public SelectOffering(Offering[] o)
        {
            this.InitializeComponent();

            this.items = o;

            // Sets an 11-point Tahoma font when the list's font has any other size.
            if (this.listView.Font.Size != 11)
            {
                this.listView.Font = new Font("Tahoma", 11, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Columns are created here, not in InitializeComponent, so the list has none until the
        /// form loads. Rows are added before the widths are set.
        /// </summary>
        private void form_Load(object sender, EventArgs e) 
        {
            this.numberColumn = new ColumnHeader();
            this.nameColumn = new ColumnHeader();
            this.quantifierColumn = new ColumnHeader();
            this.isUsedColumn = new ColumnHeader();
            
            this.loadOfferingListView(this.items);
            this.setGridLines(this.listView);
            this.setListViewColumnWidth();
        }

        /// <summary>
        /// Splits the list width 10/70/20/0 percent, so a 320-pixel list gives 32, 224, 64 and 0.
        /// The last column has zero width, so the flag stays in each row but is not shown.
        /// </summary>
        private void setListViewColumnWidth()
        {
            this.listView.Width = this.Width;
            this.listView.Height = this.Height;

            this.numberColumn.Width = 10 * this.listView.Width / 100;
            this.nameColumn.Width = 70 * this.listView.Width / 100;
            this.quantifierColumn.Width = 20 * this.listView.Width / 100;
            this.isUsedColumn.Width = 0 * this.listView.Width / 100;
        }

        public void setGridLines(ListView lvw)
        {
            var handle = (int)lvw.Handle;
            int testisUsedColumn = SendMessageW(handle, LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
            testisUsedColumn |= LVS_EX_GRIDLINES;
            SendMessageW(handle, LVM_SETEXTENDEDLISTVIEWSTYLE, 0, testisUsedColumn);
        }

        /// <summary>
        /// On every resize the form is held to at most 320 by 320 pixels, or to the screen's
        /// working area when that is smaller.
        /// </summary>
        private void form_Resize(object sender, EventArgs e) 
        {
            this.Width = Screen.PrimaryScreen.WorkingArea.Width > 320 ? 320 : Screen.PrimaryScreen.WorkingArea.Width;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height > 320 ? 320 : Screen.PrimaryScreen.WorkingArea.Height;
        }

        /// <summary>
        /// Rows follow the array order, and ListViewItemActivated relies on this to map a row index
        /// back to an offering. Each offering needs at least one barcode, since Barcodes[0] is
        /// read.
        /// </summary>
        private void loadOfferingListView(Offering[] offerings)
        {
            this.listView.Columns.Add(this.numberColumn);
            this.listView.Columns.Add(this.nameColumn);
            this.listView.Columns.Add(this.quantifierColumn);
            this.listView.Columns.Add(this.isUsedColumn);

            var number = 1;
            foreach (var offering in offerings)
            {
                this.addOfferingListViewItem(number, offering.Name, offering.Barcodes[0].Quantifier, offering.Barcodes[0].NoChange);
                number++;
            }
        }

        private void addOfferingListViewItem(int number, string name, double quantifier, string isUsed)
        {
            var itemNames = new string[] { number + "", name, quantifier + "", isUsed };

            var item = new ListViewItem(itemNames);

            // Rows whose flag is exactly "1" are drawn in magenta.
            if("1" == isUsed)
            {
                item.ForeColor = Color.Magenta;
            }

            this.listView.Items.Add(item);
        }

        private void ItemActivate(object sender, EventArgs e) 
        {
            // Activation takes two clicks, as set in InitializeComponent, and acts only when
            // exactly one row is selected.
            if (1 != this.listView.SelectedIndices.Count) return;
            
            this.ListViewItemActivated(this.listView.SelectedIndices[0]);
        }

        private void ListViewItemActivated(int selectedIndex) 
        {
            this.selectedItem = this.items[selectedIndex];
            this.Close();
        }

        private void form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, Escape included, so any Selected listener gets an offering: the
            // activated one, or items[0] when none was picked. With an empty array that fallback
            // throws.
            if (this.Selected != null) 
            {
                if (this.selectedItem != null)
                {
                    this.Selected(this.selectedItem);
                }
                else
                {
                    this.Selected(this.items[0]);
                }
            }
        }

        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Escape is handled here. It closes the form, and form_Closing still raises
            // Selected.
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    this.Close();
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listView = new ListView();
            this.imageList = new ImageList();
            base.SuspendLayout();
            this.listView.Activation = ItemActivation.TwoClick;
            this.listView.Dock = DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.HeaderStyle = ColumnHeaderStyle.None;
            this.listView.Location = new Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new Size(638, 0x1c7);
            this.listView.SmallImageList = this.imageList;
            this.listView.TabIndex = 0;
            this.listView.View = View.Details;
            this.listView.ItemActivate += new EventHandler(this.ItemActivate);
            this.listView.KeyDown += new KeyEventHandler(this.control_KeyDown);
            this.imageList.ImageSize = new Size(1, 0x30);
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(638, 0x1c7);
            base.Controls.Add(this.listView);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "SelectOffering";
            this.Text = "Выбор продукта";
            base.WindowState = FormWindowState.Maximized;
            base.Resize += new EventHandler(this.form_Resize);
            base.Closing += new System.ComponentModel.CancelEventHandler(this.form_Closing);
            base.KeyDown += new KeyEventHandler(this.control_KeyDown);
            base.Load += new EventHandler(this.form_Load);
            base.ResumeLayout(false);
        }
    }
}
