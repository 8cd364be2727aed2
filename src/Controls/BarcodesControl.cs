/*
 * Lets the user view and edit one product's barcodes in a five-column list, where only the code,
 * quantity and print-count columns are visible, and hands the result back through events. Init
 * loads the product and rebuilds the list. Selecting a row copies its code and quantity into the
 * text boxes, and activating it lets edits in those boxes flow back into that row. A single key
 * handler, shared by the list and both text boxes, drives saving, printing, adding rows,
 * generating codes and changing the copy count. Save reads every row back into the product and
 * raises SaveOfferingBarcodes, while focus on the code box turns the scanner on and off through
 * SwitchScaner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa.Old;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Drawing;

namespace DradeZa.Controls
{
    public partial class BarcodesControl : UserControl
    {
        #region Переменные

        /// <summary>
        /// Product being edited. Init sets it, and Save replaces its Barcodes.
        /// </summary>
        Offering offering;
        /// <summary>
        /// Index of the row that edits and key commands act on. It is taken from the selection or
        /// activation, and Init resets it to 0.
        /// </summary>
        int rowNumber;
        /// <summary>
        /// Copy count written into column 3. It is shared by all rows, is not reset by Init, and
        /// the Left key keeps it at 1 or more.
        /// </summary>
        int copies = 1;

        /// <summary>
        /// True only after an item is activated (a second tap, since Activation is TwoClick). It is
        /// cleared whenever the list gets focus or the selection moves. The text boxes write back to
        /// the row only while it is true.
        /// </summary>
        bool activated;
        /// <summary>
        /// True while the list has focus. Left and Right write the copy count into the row only
        /// then.
        /// </summary>
        bool selected;
        /// <summary>
        /// True when the selected row's column 4 is "0"; the text boxes are enabled only then.
        /// </summary>
        bool isEnabled;

        /// <summary>
        /// While true, F2, F5, F7 and F8 are ignored, and Init sets it back to false. F6 and the
        /// keys that share its case are not blocked.
        /// </summary>
        public bool WaitingResponse; // Сигнализирует иничиализации нового товара

        #endregion

        #region События

        public event SaveOfferingBarcodesEventHandler SaveOfferingBarcodes;
        public delegate void SaveOfferingBarcodesEventHandler(object sender, OfferingsEventArgs e);

        public event NewMessageEventHandler NewMessage;
        public delegate void NewMessageEventHandler(string message);

        public event SwitchScanerEventHandler SwitchScaner;
        public delegate void SwitchScanerEventHandler(bool flag);

        public event HideEventHandler OnHide;
        public delegate void HideEventHandler();

        public GetStatusHandler GetStatus;
        public delegate bool GetStatusHandler();

        #endregion

        #region Конструктор и методы

        public BarcodesControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows a new product and rebuilds the list from scratch. Clear also drops the columns, so
        /// InitializeListView adds them again. The row and its activation start over as well.
        /// </summary>
        public void Init(Offering o)
        {
            offering = o;
            rowNumber = 0;
            activated = false;
            Utils.SetText(labelIndex, offering.Index);
            Utils.SetText(labelOfferingName, offering.Name);
            Utils.SetText(labelUnit, offering.Unit);
            this.WaitingResponse = false;

            listView.Clear();
            InitializeListView();
        }

        #region Методы выделенные из событий
        /// <summary>
        /// Without an activated row the list gets focus and nothing is made. Otherwise ticks, which
        /// are 100 ns units, are divided down to whole seconds, and the first four digits are
        /// replaced by "T"; for example 63812345678 gives "T2345678". Setting the code box raises
        /// TextChanged, which writes the code into the active row.
        /// </summary>
        private void GenerateBarcode()
        {
            if (!activated)
            {
                listView.Focus();
                return;
            }

            long id = DateTime.Now.Ticks / 10000 / 1000;

            Regex r = new Regex("^\\d{4}");

            textBoxCode.Text = r.Replace(id.ToString(), "T");
        }

        /// <summary>
        /// Rebuilds the product's barcodes from every row in list order, reading columns 0 to 3 by
        /// position, so the column order set in loadListView must be kept.
        /// </summary>
        private void Save(OfferingsEventArgs args)
        {
            List<OldBarcode> barcodes = new List<OldBarcode>();
            foreach (ListViewItem item in listView.Items)
                barcodes.Add(new OldBarcode(item.SubItems[0].Text,
                    item.SubItems[1].Text,
                    Utils.StrToDouble(item.SubItems[2].Text, 0d),
                    Utils.StrToInt(item.SubItems[3].Text, 1)));
            offering.Barcodes = barcodes.ToArray();

            // A selected row that is not in the list or has no code is sent as no selection (-1).
            if (args.SelectedBarcode >= 0
                && (args.SelectedBarcode >= offering.Barcodes.Length
                    || string.IsNullOrEmpty(offering.Barcodes[args.SelectedBarcode].Code)))
                args.SelectedBarcode = -1;

            // Only this one product is sent, and the event is raised only when it has a
            // subscriber.
            args.Offerings = new Offering[] { offering };
            if (SaveOfferingBarcodes != null) SaveOfferingBarcodes(this, args);
        }
        #endregion

        #endregion


        #region ListView

        private ColumnHeader idColumn;
        private ColumnHeader barcodeColumn;
        private ColumnHeader quantityColumn;
        private ColumnHeader copiesColumn;
        private ColumnHeader noChangeColumn;

        /// <summary>
        /// New headers are made each time because Clear removed the old ones, and the order in
        /// which they are added fixes the SubItems indices used elsewhere. Grid lines need the
        /// list's handle, and widths are set once the columns exist.
        /// </summary>
        private void InitializeListView()
        {
            #region Создание колонок
            idColumn = new ColumnHeader();
            idColumn.Text = "Старый";
            barcodeColumn = new ColumnHeader();
            barcodeColumn.Text = "Новый";
            quantityColumn = new ColumnHeader();
            quantityColumn.Text = "Колич.";
            copiesColumn = new ColumnHeader();
            copiesColumn.Text = "Печать";
            noChangeColumn = new ColumnHeader();
            noChangeColumn.Text = "Не изм.";
            #endregion

            loadListView();
            setGridLines(listView); 
            setListViewColumnWidth();

            this.listView.Focus();
        }

        /// <summary>
        /// Subtracting 6 fits the list inside the control, and column widths are integer
        /// percentages of that width, with the first and last columns set to 0 to hide them. For a
        /// 312-pixel control the list is 306, the code column 153 and the other two 76 each.
        /// </summary>
        private void setListViewColumnWidth()
        {
            this.listView.Width = this.Width - 6;
            idColumn.Width = 0 * this.listView.Width / 100;
            barcodeColumn.Width = 50 * this.listView.Width / 100;
            quantityColumn.Width = 25 * this.listView.Width / 100;
            copiesColumn.Width = 25 * this.listView.Width / 100;
            noChangeColumn.Width = 0 * this.listView.Width / 100;
        }


        /// <summary>
        /// coredll.dll is the Windows CE system library. The two overloads let the last argument be
        /// either a point or a plain int.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessageW")]
        private static extern int SendMessageW(int hWnd, uint wMsg, int wParam, ref Point lParam);

        [DllImport("coredll.dll", EntryPoint = "SendMessageW")]
        private static extern int SendMessageW(int hWnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// Reads the current extended style first and ORs in the grid bit, so styles already set
        /// are kept.
        /// </summary>
        public void setGridLines(ListView lvw)
        {
            int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;
            int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;

            int style = SendMessageW((int)lvw.Handle, LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
            style = style | 0x00000001; // это константа для сетки
            SendMessageW((int)lvw.Handle, LVM_SETEXTENDEDLISTVIEWSTYLE, 0, style);
        }

        /// <summary>
        /// Columns go in as ID, code, quantity, copies, no-change, and SubItems 0 to 4 follow that
        /// order. With no barcodes the list keeps only its columns.
        /// </summary>
        private void loadListView()
        {
            listView.Columns.Add(idColumn);
            listView.Columns.Add(barcodeColumn);
            listView.Columns.Add(quantityColumn);
            listView.Columns.Add(copiesColumn);
            listView.Columns.Add(noChangeColumn);

            if (offering.Barcodes == null) return;
            foreach (OldBarcode barcode in offering.Barcodes)
            {
                addListViewItem(barcode);
            }
        }

        /// <summary>
        /// A null barcode makes an empty row with quantity 1, one copy and no-change "0", so its
        /// text boxes stay enabled. Other rows take the shared copy count rather than a value from
        /// the barcode, and rows with no-change "1" are drawn in magenta and later lock the text
        /// boxes.
        /// </summary>
        private void addListViewItem(OldBarcode barcode)
        {
            if (barcode == null)
            {
                listView.Items.Add(new ListViewItem(new string[] { "", "", "1", "1", "0" }));
                return;
            }

            string[] item = new string[] { barcode.ID, barcode.Code, barcode.Quantifier.ToString(), copies.ToString(), barcode.NoChange };
            ListViewItem i = new ListViewItem(item);

            if (barcode.NoChange == "1")
                i.ForeColor = Color.Magenta;

            listView.Items.Add(i);
        }

        private void ItemActivate(object sender, EventArgs e)
        {
            // Activation counts only for a single selected row, which then becomes the row that
            // edits are written to.
            if (listView.SelectedIndices.Count != 1) return;
            else this.rowNumber = listView.SelectedIndices[0];
            activated = true;
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView.SelectedIndices.Count != 1) return;

            // A new selection ends the activation of the row before it, so setting these texts
            // (which raises TextChanged) does not write the new row's values back into the old one.
            activated = false;
            // Columns 1 and 2 fill the boxes, and column 4 decides whether they can be edited. The
            // control's text shows the 1-based row, such as "[1]" for the first row.
            textBoxCode.Text = listView.Items[((ListView)sender).SelectedIndices[0]].SubItems[1].Text;
            textBoxQuantity.Text = listView.Items[listView.SelectedIndices[0]].SubItems[2].Text;
            isEnabled = (listView.Items[listView.SelectedIndices[0]].SubItems[4].Text == "0");
            textBoxQuantity.Enabled = isEnabled;
            textBoxCode.Enabled = isEnabled;
            this.rowNumber = listView.SelectedIndices[0];
            Utils.SetText(this, "[" + (rowNumber + 1).ToString() + "]");
        }

        /// <summary>
        /// Any return of focus to the list ends the activation, so the row must be activated again
        /// before edits are written back.
        /// </summary>
        private void listView_GotFocus(object sender, EventArgs e)
        {
            activated = false;
            selected = true;
        }

        private void listView_LostFocus(object sender, EventArgs e)
        {
            selected = false;
        }

        /// <summary>
        /// Without activation the list is given focus and nothing is written; otherwise the text
        /// goes to column 2 of rowNumber.
        /// </summary>
        private void textBoxQuantity_TextChanged(object sender, EventArgs e)
        {
            if (!activated)
            {
                this.listView.Focus();
                return;
            }

            listView.Items[rowNumber].SubItems[2].Text = ((TextBox)sender).Text;
        }

        /// <summary>
        /// The scanner is on only while the code box has focus.
        /// </summary>
        private void textBoxCode_LostFocus(object sender, EventArgs e)
        {
            if (this.SwitchScaner != null) SwitchScaner(false);
        }

        private void textBoxCode_GotFocus(object sender, EventArgs e)
        {
            if (this.SwitchScaner != null) SwitchScaner(true);
        }

        /// <summary>
        /// Same rule as the quantity box, but writing to column 1.
        /// </summary>
        private void textBoxCode_TextChanged(object sender, EventArgs e)
        {
            if (!activated)
            {
                this.listView.Focus();
                return;
            }

            listView.Items[rowNumber].SubItems[1].Text = ((TextBox)sender).Text;
        }

        /// <summary>
        /// Puts a scanned or given code in the code box. It reaches the row only through
        /// textBoxCode_TextChanged, so only while a row is activated.
        /// </summary>
        public void SetBarcodeValue(string barcode)
        {
            Utils.SetText(textBoxCode, barcode);
        }

        #endregion


        /// <summary>
        /// Handles keys for the list and both text boxes. The sender tells which one raised the
        /// key, and each row command works on rowNumber.
        /// </summary>
        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            NewMessage(e.KeyCode.ToString());

            switch (e.KeyCode)
            {
                case Keys.F1://Хелп
                    MessageBox.Show("F1 - Справка " + "\n" +
                        "F2 - Сохранить " + "\n" +
                        "F5 - Печать " + "\n" +
                        "F6 - Сохр. выбрать " + "\n" +
                        "F7 - Добавить" + "\n" +
                        "F8 - Генер. штрих-код");
                    Utils.Focus((Control)sender);
                    break;
                case Keys.Right://Копии +
                    copies++;
                    if (selected && rowNumber < listView.Items.Count)
                        listView.Items[rowNumber].SubItems[3].Text = copies.ToString();
                    break;
                case Keys.Left://Колии -
                    // Going below 1 snaps back: with copies at 1, Left gives 0 and then 1 again.
                    if (--copies == 0) copies = 1;
                    if (selected && rowNumber < listView.Items.Count)
                        listView.Items[rowNumber].SubItems[3].Text = copies.ToString();
                    break;
                case Keys.Enter://След элемент
                    // Moves forward to the next tab stop, looking into nested controls and
                    // wrapping around at the end.
                    this.SelectNextControl((Control)sender,
                        true, true, true, true);
                    break;
                case Keys.Escape:
                case Keys.F15://ВОйти
                    // From the list, Escape hides the control and turns the scanner on. From a
                    // text box, the first press clears the text and a second press on the empty
                    // box returns to the list.
                    if (sender.GetType() == listView.GetType())
                    {
                        if (this.OnHide != null)
                            this.OnHide();
                        if (this.SwitchScaner != null)
                            this.SwitchScaner(true);
                    }
                    else if (sender.GetType() == typeof(TextBox))
                    {
                        if (string.IsNullOrEmpty(((TextBox)sender).Text))
                            listView.Focus();
                        else
                            ((TextBox)sender).Text = "";
                    }
                    break;
                case Keys.F5://Печать
                    if (this.WaitingResponse) return;
                    // Prints with the current row, and Save turns an out-of-range or empty-code
                    // row into -1.
                    OfferingsEventArgs print = new OfferingsEventArgs();
                    print.SelectedBarcode = rowNumber;
                    print.Print = true;
                    Save(print);
                    break;
                case Keys.F7://Вставить
                    if (this.WaitingResponse) return;
                    addListViewItem(null);
                    break;
                case Keys.F8://Ген.ШК
                    if (this.WaitingResponse) return;
                    GenerateBarcode();
                    break;
                case Keys.F2:
                    if (this.WaitingResponse) return;
                    // Plain save with no selected barcode.
                    OfferingsEventArgs args = new OfferingsEventArgs();
                    args.SelectedBarcode = -1;
                    args.Print = false;
                    Save(args);
                    break;
                case Keys.F14:
                case Keys.RMenu:
                case Keys.F6://Сохр.выбр
                    // Saves with the current row selected, even while WaitingResponse is true.
                    OfferingsEventArgs save = new OfferingsEventArgs();
                    save.SelectedBarcode = rowNumber;
                    save.Print = false;
                    Save(save);
                    break;
            }
        }
    }
}
