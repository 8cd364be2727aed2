using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using System.Reflection;
using System.Data;

namespace DradeZa.Controls.Editor
{
	public partial class BarcodeEdit : UserControl
	{
		#region Events
		public delegate void OnDeleteEventHandler(object sender, BarcodeEventArgs e);
		public event OnDeleteEventHandler OnDelete;
		
		public delegate void OnHideEventHandler(object sender, BarcodeEventArgs e);
		public event OnHideEventHandler OnHide;

		public delegate void OnSaveEventHandler(object sender, BarcodeEventArgs e);
		public event OnSaveEventHandler OnSave;

		public delegate void OnTextBoxFocusEventHandler(bool focused);
		public event OnTextBoxFocusEventHandler OnTextBoxFocus;
		#endregion

		private bool inited = false;	//признак инициализованности

		private DataTable dataTable;
		private DataGridCell currentCell;
		private DataGridColumnStyle currentColumnStyle;
		private string EmptyGuid;
		private Type columnDataType;		// текущий тип данных столбца(Код, Количество)
		private Object currentValue;
		private Object oldValue;

		#region Properties

		private string tableName = "Barcode";

		private Offering _offering = null;
		public Offering Offering
		{
			get { return _offering; }
			set
			{
				// Setting a new product while one is shown first clears the grid and labels, so
				// rows from the previous product are not appended to the new list.
				if (_offering != null && value != null) 
				{
					OfferingChanged(null);
				}

				_offering = value;
				OfferingChanged(_offering);
			}
		}

		private void OfferingChanged(Offering offering)
		{
			if (offering == null) 
			{
				Utils.SetText(textBox);
				Utils.SetText(labelOfferingName);
				Utils.SetText(labelIndex);

				EndCellEdit();
				dataTable.Clear();

				columnDataType = null;
				currentValue = null;

				return;
			}

			Utils.SetText(labelOfferingName, string.Format("{0} [{1}]", offering.Name, offering.Unit));
			Utils.SetText(labelIndex, offering.Index);

			if (offering.Barcodes != null && offering.Barcodes.Count > 0) 
			{
				// Mono's grid stops taking cursor moves when rows come into an emptied table while
				// the box has the focus.
				Utils.Focus(dataGrid);
				AddRow<Barcode>(offering.Barcodes);
				// Column 1 is the code; column 0 holds the hidden ID, so selection starts one to
				// the right.
				dataGrid.CurrentCell = new System.Windows.Forms.DataGridCell(0, 1);
			}
		}

		private Form _ParentForm = null;
		public Form ParentForm
		{
			get { return _ParentForm; }
			set { _ParentForm = value; }
		}

		private bool _IsVisible = false;
		public bool IsVisible
		{
			get
			{
				return _IsVisible;
			}
			set
			{
				_IsVisible = value;
			}
		}
		#endregion


		public BarcodeEdit()
		{
			EmptyGuid = Guid.Empty.ToString();

			InitializeComponent();
			IsVisible = false;
		}

		public BarcodeEdit Init(Form parentForm)
		{
			// A second call is ignored, so the parent form and size are taken from the first call
			// only.
			if (inited)
			{
				return this;
			}
			ParentForm = parentForm;

			//NOTE: для инициализации по размерам родительской формы
			// Вычитаем 10 пикселов для того чтобы поставить границу в 2 пикс
			Size = new System.Drawing.Size(ParentForm.Size.Width - 10, ParentForm.Size.Height - 10);

			// инициализация таблицы данных 
			this.InitDataTable<Barcode>();

			//Устанавливаем свойство Visible для контрола на false ( что-бы при перемещении формы panel2 не был виден на ней)
			Hide();

			inited = true;
			return this;
		}

		public BarcodeEdit SetOffering(Offering offering)
		{
			this.Offering = offering;
			return this;
		}

		//отображение контрола
		public void ShowControl()
		{
			try
			{
				//Устанавливаем размеры контрола и его свойству Visible - true
				//Что-бы убрать граници панели "по пиксельно"
				Location = new System.Drawing.Point(0, 0);
				Size = ParentForm.Size;

				BringToFront();
				Dock = DockStyle.Fill;
				Show();
				IsVisible = true;

				Utils.Focus(dataGrid);

				// Column 3 is Copies, the column edited by keys straight in the grid.
				if (dataTable.Rows.Count > 0) {
					dataGrid.CurrentCell = new System.Windows.Forms.DataGridCell(0, 3);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		// Скрывает контрол
		public BarcodeEdit HideControl()
		{
			// Clearing goes through Offering = null, which empties the table, so the next product
			// starts from an empty grid.
			Clear();
			IsVisible = false;
			Hide();

			if (OnHide != null)
			{
				// OnHide is raised with null arguments, so handlers must not read them.
				OnHide(this, null);
			}

			return this;
		}
		//Чистит все компоненты
		public BarcodeEdit Clear()
		{
			//NOTE: При закрытии окна необходимо сбросить все переменные
			//и почистить текст бокс
			Offering = null;

			return this;
		}

		//Инициализация данных
		// Создает таблицу данных на базе переданного типа
		// Если на одно из полей нету свойства Value
		// значит этого параметра не будет в табличке
		// Обязательно обрабатывать событие создания строки,
		// что-бы значения из таблицы перенести в другие свойства объекта
		private void InitDataTable<T>()
		{
			//Тип для которого нужно создать таблицы и
			// его свойства
			Type T1 = typeof(T);
			dataTable = new DataTable(tableName);

			// получаем список свойств
			System.Reflection.PropertyInfo[] props = T1.GetProperties();
			// Each public property of T becomes a column of the same name; a nullable type is
			// stored as its underlying type because DataTable columns can't take Nullable.
			Type fieldType;

			foreach (System.Reflection.PropertyInfo prop in props)
			{
				fieldType = prop.PropertyType;
				if(fieldType.IsGenericType)
					fieldType = fieldType.GetGenericArguments()[0];

				dataTable.Columns.Add(prop.Name, fieldType);
			}

			dataTable.RowDeleted += new DataRowChangeEventHandler(dataTable_RowDeleted);

			dataGrid.DataSource = dataTable;

			SetTableStyle();
		}
		void dataTable_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			if (dataTable.Rows.Count == 0) 
			{
				Utils.SetText(textBox);

				return;
			} 

			// After a delete the remembered row may point past the end; step it back until it
			// names an existing row, e.g. 3 rows left and row 3 selected gives row 2.
			while (dataTable.Rows.Count < (currentCell.RowNumber + 1)) 
			{
				currentCell.RowNumber -= 1;
			}

			SelectCell(currentCell.RowNumber, currentCell.ColumnNumber);
		}

		private void SetTableStyle()
		{
			// ширину колонок делаем равной размерам клиенской части
			int w = (this.Width - 15) / 100;
			// Стиль таблицы с настройками параметров подключения
			DataGridTableStyle ts = new DataGridTableStyle();
			ts.MappingName = dataTable.TableName;

			//ID [0]
			DataGridColumnStyle column_1 = new DataGridTextBoxColumn();
			column_1.MappingName = "ID";
			column_1.HeaderText = "";
			// Width 0 keeps the ID column in the grid for lookups by index while hiding it.
			column_1.Width = 0;
			ts.GridColumnStyles.Add(column_1);

			//Code [40]
			DataGridColumnStyle column_2 = new DataGridTextBoxColumn();
			column_2.MappingName = "Code";		
			column_2.HeaderText = @"Код";		
			column_2.Width = w*40;					
			ts.GridColumnStyles.Add(column_2);

			//Quantifier [20]
			DataGridColumnStyle column_3 = new DataGridTextBoxColumn();
			column_3.MappingName = "Quantifier";
			column_3.HeaderText = @"Комплектация";
			column_3.Width = w*20;
			ts.GridColumnStyles.Add(column_3);

			//Copies [20]
			DataGridColumnStyle column_4 = new DataGridTextBoxColumn();
			column_4.MappingName = "Copies";
			column_4.HeaderText = @"Печать";
			column_4.Width = w*20;
			ts.GridColumnStyles.Add(column_4);

			//Weight [15]
			DataGridColumnStyle column_5 = new DataGridTextBoxColumn();
			column_5.MappingName = "Weight";
			column_5.HeaderText = @"Вес";
			column_5.Width = w * 15;
			ts.GridColumnStyles.Add(column_5);

			dataGrid.TableStyles.Add(ts);

			// A desktop grid opens an editor on the current cell: it stays read-only, since values
			// are edited in textBox. Its keys go to onKeyDown and onKeyPress as the grid's, but
			// Enter, Escape and F2, which the grid keeps for itself, come through ProcessCmdKey.
			ts.ReadOnly = true;
			foreach (DataGridColumnStyle column in ts.GridColumnStyles)
			{
				((DataGridTextBoxColumn)column).TextBox.KeyDown += new KeyEventHandler(onKeyDown);
				((DataGridTextBoxColumn)column).TextBox.KeyPress += delegate(object sender, KeyPressEventArgs e) { onKeyPress(dataGrid, e); };
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (dataGrid.ContainsFocus && (keyData == Keys.Enter || keyData == Keys.Escape || keyData == Keys.F2))
			{
				onKeyDown(dataGrid, new KeyEventArgs(keyData));
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		// Обновление стилей гридов
		private void ResetTableStyle() {
			// The style is rebuilt on resize so column widths follow the new width; before
			// InitDataTable there is no style to replace.
			if (dataGrid.TableStyles.Count == 0) return;
			dataGrid.TableStyles.RemoveAt(0);
			SetTableStyle();
		}

		/// <summary>
		/// Добавляет строку в таблицу (1ую) на основе свойств переданного типа
		/// </summary>
		/// <typeparam name="T">Тип из которого нужно взять значения</typeparam>
		/// <param name="dataItem">Значения для добавления в таблицу</param>
		public void AddRow<T>(T dataItem)
		{
			Type T1 = typeof(T);
			System.Reflection.PropertyInfo[] props = T1.GetProperties();

			DataRow newRow = dataTable.NewRow();
			newRow.BeginEdit();

			foreach (System.Reflection.PropertyInfo prop in props)
			{

				// Null property values are skipped so the column keeps its default instead of
				// receiving null.
				if (prop.GetValue(dataItem, null) != null)
					newRow[prop.Name] = prop.GetValue(dataItem, null);
			}
			newRow.EndEdit();
			dataTable.Rows.Add(newRow);
		}

		public void AddRow<T>(IEnumerable<T> collection) {
			Type T1 = typeof(T);
			System.Reflection.PropertyInfo[] props = T1.GetProperties();

			foreach (T dataItem in collection) {
				DataRow newRow = dataTable.NewRow();
				newRow.BeginEdit();

				foreach (System.Reflection.PropertyInfo prop in props) {
					if (prop.GetValue(dataItem, null) != null)
						newRow[prop.Name] = prop.GetValue(dataItem, null);
				}
				newRow.EndEdit();
				dataTable.Rows.Add(newRow);
			}
		}

		private void onKeyPress(object sender, KeyPressEventArgs e)
		{
			// Only the Copies column (index 3) is edited key by key in the grid; the other columns
			// are edited through the text box.
			if (dataGrid == (sender as DataGrid) && dataTable.Rows.Count > 0 && 3 == currentCell.ColumnNumber)
			{
				String newText = EditNumber(dataGrid[currentCell.RowNumber, currentCell.ColumnNumber], columnDataType, e);
				dataTable.Rows[currentCell.RowNumber][currentCell.ColumnNumber] = newText;
				// The grid's cell box is reopened so it shows the new number at once.
				EndCellEdit();
				dataGrid.BeginEdit(currentColumnStyle, currentCell.RowNumber);

				Utils.SetText(textBox, newText);
			}
		}

		private void onKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				#region Escape
				case System.Windows.Forms.Keys.Escape:

					// Escape in the text box restores the value the cell had when it was selected;
					// anywhere else it closes the screen.
					if (textBox == (sender as TextBox))
					{
						if (dataTable.Rows.Count > 0)
						{
							Utils.SetText(textBox, oldValue);
							textBox.SelectAll();
						}
					}
					else
					{
						HideControl();
					}

					break;
				#endregion

				#region Enter
				case System.Windows.Forms.Keys.Enter:
					if (textBox == (sender as TextBox)){
						Utils.Focus(dataGrid);
					}

					if (dataGrid == (sender as DataGrid))
					{
						Utils.Focus(textBox);
					}
					break;
				#endregion

				#region F1
				case System.Windows.Forms.Keys.F1:
					MessageBox.Show("F1 - Справка \nF2 - Сохранить \nF5 - Сохр. выбрать \nF7 - Добавить\nF8 - Генер. штрих-код");
					Utils.Focus((Control)sender);
					break;
				#endregion

				#region F2
				case System.Windows.Forms.Keys.F2:
					if (OnSave != null)
					{
						OnSave(this, new BarcodeEventArgs(GetBarcodesData()));
					}
					break;
				#endregion

				#region F5
				case System.Windows.Forms.Keys.F5:
					if (OnSave != null)
					{
						// SelectedIndex carries the grid row so the host can tell which code was
						// chosen with the save.
						OnSave(this, new BarcodeEventArgs(currentCell.RowNumber, GetBarcodesData()));
					}
					break;
				#endregion

				#region F7
				case System.Windows.Forms.Keys.F7:
					AddNewBarcodeRow();
					break;
				#endregion

				#region Delete
				case System.Windows.Forms.Keys.Delete:
					if (textBox != (sender as TextBox))
					{
						DeleteBarcode();
					}
					break;
				#endregion

				#region F8
				case System.Windows.Forms.Keys.F8:
					if (textBox == (sender as TextBox))
					{
						Utils.SetText(textBox, Utils.NewBarcode("T"));
						textBox.SelectAll();
					}
					break;
				#endregion
			}
		}

		// Устанавливает введенный ШК из ядра
		public void SetBarcode(string barcode) {
			// A scanned code is accepted only while the text box has focus, so a scan can't
			// overwrite a cell the user isn't editing.
			if (!textBox.Focused) return;

			Utils.SetText(textBox, barcode);
			textBox.SelectAll();
		}

		/// <summary>
		/// Возвращает список данных штриходов, одобренных для сохранения
		/// </summary>
		/// <returns>Массив структур данных штриходов</returns>
		private List<PayloadBarcode> GetBarcodesData() {
			List<PayloadBarcode> barcodes = new List<PayloadBarcode>();
			foreach (System.Data.DataRow dr in dataTable.Rows) {
				// The casts assume every row has ID, Code, Quantifier, Weight and Copies filled.
				barcodes.Add(
					new PayloadBarcode(
						(String)dr["ID"],
						(String)dr["Code"],
						(Double)dr["Quantifier"],
						(Double)dr["Weight"],
						(Int32)dr["Copies"]
					)
				);
			}

			return barcodes;
		}

		//Удаление штриходов
		private void DeleteBarcode()
		{
			if (dataTable.Rows.Count == 0 || dataTable.Rows.Count < (currentCell.RowNumber + 1)) 
			{
				return;
			}

			// A row whose ID equals the empty Guid text was added on this screen and never stored,
			// so it is dropped without asking and without raising OnDelete. The grid takes the focus
			// back from its cell box, which is hidden when the last row goes.
			if (EmptyGuid.Equals(dataGrid[currentCell.RowNumber, 0].ToString())) 
			{
				DeleteBarcodeRow();
				Utils.Focus(dataGrid);
				return;
			} 

			// A stored row is not removed here: the host gets OnDelete with the row's ID and is
			// expected to call DeleteBarcodeRow once the delete succeeds.
			if (DialogResult.Yes == MessageBox.Show(string.Format("Удалить штрих-код?\n{0}", dataGrid[currentCell.RowNumber, 1].ToString()), "Подтверждение",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
			{
				// событие OnDelete
				if (OnDelete != null)
				{
					OnDelete(this, new BarcodeEventArgs(new PayloadBarcode(dataGrid[currentCell.RowNumber, 0].ToString())));
				}
			}
			Utils.Focus(dataGrid);

		}

		/// <summary>
		/// Removes the row under the remembered cell with no range check, so it must be called
		/// while that cell still names an existing row.
		/// </summary>
		public void DeleteBarcodeRow() {
			EndCellEdit();
			dataTable.Rows.RemoveAt(currentCell.RowNumber);
		}

		// The desktop grid keeps its cell box drawn when the row under it goes, so the box is
		// closed before rows are removed or cleared.
		private void EndCellEdit()
		{
			if (currentColumnStyle != null)
			{
				dataGrid.EndEdit(currentColumnStyle, currentCell.RowNumber, true);
			}
		}

		// Добавление штрихода
		private void buttonAdd_Click(object sender, EventArgs e) 
		{
			AddNewBarcodeRow();
		}

		private void AddNewBarcodeRow() {
			// The box writes its text to the current cell as it loses the focus, so the grid takes
			// the focus before the new row comes too.
			Utils.Focus(dataGrid);
			this.AddRow(new Barcode());
			SelectCell(dataTable.Rows.Count - 1, 3);

			Utils.Focus(dataGrid);
		}

		/// <summary>
		/// Обрабатывается изменение состояния таблицы данных
		/// формируется сслыка на объект и выводится значение
		/// ячейки
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataGrid_CurrentCellChanged(object sender, EventArgs e)
		{
			currentCell = (sender as DataGrid).CurrentCell;
			// Column 0 is the zero-width ID column and the row past the last is the desktop grid's
			// new-row line, so the cursor is pushed back to the last row and from column 0 to the
			// code column, and the ID can't be edited from the text box. The grid ignores a
			// CurrentCell set while it raises this event, so the push waits until it is done.
			if (currentCell.ColumnNumber == 0 || currentCell.RowNumber >= dataTable.Rows.Count) {
				BeginInvoke(new MethodInvoker(delegate { SelectCell(Math.Min(currentCell.RowNumber, dataTable.Rows.Count - 1), currentCell.ColumnNumber); }));
			}

			GetCellData();
		}

		private void SelectCell(int row, int column)
		{
			if (dataTable.Rows.Count == 0) {
				return;
			}

			if(column <= 0) {
				column = 1;
			}

			if(row < 0) {
				row = 0;
			}

			currentCell = dataGrid.CurrentCell = new System.Windows.Forms.DataGridCell(row, column);
			GetCellData();
		}

		private void GetCellData()
		{
			currentColumnStyle = dataGrid.TableStyles[tableName].GridColumnStyles[currentCell.ColumnNumber];
			columnDataType = dataTable.Columns[currentCell.ColumnNumber].DataType;
			
			Utils.SetText(labelFieldName, currentColumnStyle.HeaderText);
			oldValue = dataGrid[currentCell.RowNumber, currentCell.ColumnNumber].ToString();
			Utils.SetText(textBox, oldValue);
		}


		#region TextBox Events
		private void textBox_GotFocus(object sender, EventArgs e)
		{
			(sender as TextBox).SelectAll();
			if (OnTextBoxFocus != null) {
				OnTextBoxFocus(true);
			}
		}

		private void textBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (dataTable.Rows.Count > 0)
			{
				// Copies may be zero or more; a failed parse or a negative value cancels leaving
				// the box and beeps.
				if (columnDataType == typeof(int))
				{
					bool result = Utils.TryParse<int>(((sender as TextBox).Text), out currentValue);
					e.Cancel = !result || (currentColumnStyle != null &&
						"Copies" == currentColumnStyle.MappingName && (int)currentValue < 0);

					if (e.Cancel) {
						Utils.Beep(BeepType.MB_ICONWARNING);
					}
				} 

				// Quantifier must be above zero and Weight zero or more; any other column of type
				// double only has to parse.
				if (columnDataType == typeof(double))
				{
					bool result = Utils.TryParse<double>(((sender as TextBox).Text), out currentValue);
					e.Cancel = !result ||
						(currentColumnStyle != null && "Quantifier" == currentColumnStyle.MappingName && (double)currentValue <= 0.0) ||
						(currentColumnStyle != null && "Weight" == currentColumnStyle.MappingName && (double)currentValue < 0.0);

					if (e.Cancel) {
						Utils.Beep(BeepType.MB_ICONWARNING);
					}
				}
			}
		}

		private void textBox_Validated(object sender, EventArgs e)
		{
			if (dataTable.Rows.Count > 0)
			{
				// Runs only after Validating passed, so the text written to the current cell has
				// already been parsed for numeric columns.
				dataTable.Rows[currentCell.RowNumber][currentCell.ColumnNumber] = Utils.GetText(textBox);
			}
		}
		#endregion


		private void BarcodeEdit_Resize(object sender, EventArgs e)
		{
			ResetTableStyle();
		}

		#region Edit utils
		/// <summary>
		/// Редактирует новое значение числа и фиксирует событие нажатия
		/// </summary>
		/// <param name="text">Редактируемое число</param>
		/// <param name="e">Событиею нажатия клавиши</param>
		/// <param name="ct">Тип данных</param>
		/// <returns>Отредактированная строка</returns>
		public static string EditNumber(object text, Type ct, KeyPressEventArgs e) {
			string newValue = text.ToString();

			//Целочисленое значение с 0 по 9-ку
			if (0 <= "0123456789".IndexOf(e.KeyChar, 0)) {
				//Если введен первый символ и равен 0, то убрать 0
				if (newValue == "0")
					newValue = "";

				newValue += e.KeyChar;
			}
			//Дробное значение которое содержит точку и только с 1 разделителем
			else if (typeof(double) == ct && '.' == e.KeyChar && newValue.IndexOf(e.KeyChar, 0) < 0) {
				newValue += '.';
			}
			//Backspace
			else if (8 == e.KeyChar)
			{
				if (newValue.Length > 0)
					newValue = newValue.Remove(newValue.Length - 1, 1);

				if (newValue.Length == 0)
					newValue = "0";
			}

			return newValue;
		}

		#endregion

		private void textBox_LostFocus(object sender, EventArgs e) {
			if (OnTextBoxFocus != null) {
				OnTextBoxFocus(false);
			}
		}
	}

	/// <summary>
	/// Класс штрихода
	/// </summary>
	public class Barcode 
	{
		/// <summary>
		/// Уникальный код в бд
		/// </summary>
		public string ID {
			get { return _ID; }
			set { _ID = value; }
		}
		private string _ID = "";

		/// <summary>
		/// Код
		/// </summary>
		public string Code {
			get { return _Code; }
			set { _Code = value; }
		}
		private string _Code = "";

		/// <summary>
		/// Единица товара
		/// </summary>
		public double  Quantifier {
			get { return _Quantifier; }
			set { _Quantifier = value; }
		}
		private double _Quantifier = 1;

		/// <summary>
		/// Копий при печати в алкомаркете
		/// </summary>
		public Int32  Copies {
			get { return _Copies; }
			set { _Copies = value; }
		}
		private int _Copies = 0;

		/// <summary>
		/// Вес товара
		/// </summary>
		public double Weight {
			get { return _Weight; }
			set { _Weight = value; }
		}
		private double _Weight = 0.0;
		
		/// <summary>
		/// Коструктор по умолчанию
		/// </summary>
		public Barcode() {
			// The empty Guid marks a code not yet stored; DeleteBarcode relies on this to remove
			// such rows without confirmation.
			ID = Guid.Empty.ToString();
			Code = Utils.GetRandomEAN8();
		}

		public Barcode(string id) {
			ID = id;
		}

		public Barcode(string id, string code, double quantity) {
			ID = id;
			Code = code;
			Quantifier = quantity;
		}

		public Barcode(string id, string code, double quantity, Int32 copies) {
			ID = id;
			Code = code;
			Quantifier = quantity;
			Copies = copies;
		}

		public Barcode(string id, string code, double quantity, double weight) {
			ID = id;
			Code = code;
			Quantifier = quantity;
			Weight = weight;
		}

		public Barcode(string id, string code, double quantity, double weight, Int32 copies) {
			ID = id;
			Code = code;
			Quantifier = quantity;
			Copies = copies;
			Weight = weight;
		}
	}

	/// <summary>
	/// Класс передачи данных штриходов
	/// </summary>
	public class PayloadBarcode {
		/// <summary>
		/// Уникальный код в бд
		/// </summary>
		public string ID = "";

		/// <summary>
		/// Код
		/// </summary>
		public string Code = "";

		/// <summary>
		/// Единица товара
		/// </summary>
		public double Quantifier = 1;

		/// <summary>
		/// Копий при печати в алкомаркете
		/// </summary>
		public Int32 Copies;

		/// <summary>
		/// Вес товара
		/// </summary>
		public double Weight;

		/// <summary>
		/// Коструктор по умолчанию
		/// </summary>
		public PayloadBarcode() {
			ID = Guid.Empty.ToString();
			Code = Utils.GetRandomEAN8();
		}

		public PayloadBarcode(string id) {
			ID = id;
		}

		public PayloadBarcode(string id, string code, double quantity) {
			ID = id;
			Code = code;
			Quantifier = quantity;
		}

		public PayloadBarcode(string id, string code, double quantity, Int32 copies) {
			ID = id;
			Code = code;
			Quantifier = quantity;
			Copies = copies;
		}

		public PayloadBarcode(string id, string code, double quantity, double weight) {
			ID = id;
			Code = code;
			Quantifier = quantity;
			Weight = weight;
		}

		public PayloadBarcode(string id, string code, double quantity, double weight, Int32 copies) {
			ID = id;
			Code = code;
			Quantifier = quantity;
			Copies = copies;
			Weight = weight;
		}
	}

	/// <summary>
	/// Класс товара
	/// </summary>
	public class Offering {
		public string ID;

		public string Index = string.Empty;
		public string Name = string.Empty;
		public string Unit = string.Empty;

		public List<Barcode> Barcodes;
	}

	/// <summary>
	/// Класс данных данный для эвента штриходов
	/// </summary>
	public class BarcodeEventArgs : EventArgs {
		/// <summary>
		/// Штрих-коды
		/// </summary>
		public List<PayloadBarcode> Barcodes;

		/// <summary>
		/// Индекс строки из грида
		/// </summary>
		public int SelectedIndex = -1;

		/// <summary>
		/// Кноструктор класса для события удаления
		/// </summary>
		/// <param name="selectedIndex"></param>
		public BarcodeEventArgs(int selectedIndex) {
			SelectedIndex = selectedIndex;
		}

		/// <summary>
		/// Конструктор класса для события удаления
		/// </summary>
		/// <param name="barcode">Данные удаленного штрихода</param>
		public BarcodeEventArgs(PayloadBarcode barcode) {
			List<PayloadBarcode> barcodes = new List<PayloadBarcode>();
			barcodes.Add(barcode);

			SelectedIndex = -1;
			Barcodes = barcodes;
		}

		/// <summary>
		/// Кноструктор класса для события сохранения
		/// </summary>
		/// <param name="barcodes"></param>
		public BarcodeEventArgs(List<PayloadBarcode> barcodes) {
			SelectedIndex = -1;
			Barcodes = barcodes;
		}

		/// <summary>
		/// Кноструктор класса для события сохранения
		/// </summary>
		/// <param name="selectedIndex"></param>
		/// <param name="barcodes"></param>
		public BarcodeEventArgs(int selectedIndex, List<PayloadBarcode> barcodes) {
			SelectedIndex = selectedIndex;
			Barcodes = barcodes;
		}
	}
}
