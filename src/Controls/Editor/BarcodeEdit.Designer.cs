namespace DradeZa.Controls.Editor
{
	public partial class BarcodeEdit
	{
		private global::System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.panelMain = new global::System.Windows.Forms.Panel();
			this.buttonAdd = new global::System.Windows.Forms.Button();
			this.dataGrid = new global::System.Windows.Forms.DataGrid();
			this.labelFieldName = new global::System.Windows.Forms.Label();
			this.textBox = new global::System.Windows.Forms.TextBox();
			this.labelOfferingName = new global::System.Windows.Forms.Label();
			this.labelCodeCaption = new global::System.Windows.Forms.Label();
			this.labelIndex = new global::System.Windows.Forms.Label();
			this.panelMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			this.panelMain.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom)
						| global::System.Windows.Forms.AnchorStyles.Left)
						| global::System.Windows.Forms.AnchorStyles.Right)));
			this.panelMain.Controls.Add(this.buttonAdd);
			this.panelMain.Controls.Add(this.dataGrid);
			this.panelMain.Controls.Add(this.labelFieldName);
			this.panelMain.Controls.Add(this.textBox);
			this.panelMain.Controls.Add(this.labelOfferingName);
			this.panelMain.Controls.Add(this.labelCodeCaption);
			this.panelMain.Controls.Add(this.labelIndex);
			this.panelMain.Location = new global::System.Drawing.Point(3, 3);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new global::System.Drawing.Size(587, 546);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
						| global::System.Windows.Forms.AnchorStyles.Right)));
			this.buttonAdd.Location = new global::System.Drawing.Point(136, 61);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new global::System.Drawing.Size(448, 42);
			this.buttonAdd.TabIndex = 52;
			this.buttonAdd.Text = "Добавить";
			this.buttonAdd.Click += new global::System.EventHandler(this.buttonAdd_Click);
			// 
			// dataGrid
			// 
			this.dataGrid.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom)
						| global::System.Windows.Forms.AnchorStyles.Left)
						| global::System.Windows.Forms.AnchorStyles.Right)));
			this.dataGrid.BackgroundColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
			this.dataGrid.Location = new global::System.Drawing.Point(3, 106);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.RowHeadersVisible = false;
			this.dataGrid.Size = new global::System.Drawing.Size(581, 437);
			this.dataGrid.TabIndex = 44;
			this.dataGrid.CurrentCellChanged += new global::System.EventHandler(this.dataGrid_CurrentCellChanged);
			this.dataGrid.KeyPress += new global::System.Windows.Forms.KeyPressEventHandler(this.onKeyPress);
			this.dataGrid.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.onKeyDown);
			// 
			// labelFieldName
			// 
			this.labelFieldName.Location = new global::System.Drawing.Point(3, 60);
			this.labelFieldName.Name = "labelFieldName";
			this.labelFieldName.Size = new global::System.Drawing.Size(124, 17);
			this.labelFieldName.Text = "Значение";
			// 
			// textBox
			// 
			this.textBox.Location = new global::System.Drawing.Point(3, 80);
			this.textBox.Name = "textBox";
			this.textBox.Size = new global::System.Drawing.Size(127, 23);
			this.textBox.TabIndex = 30;
			this.textBox.LostFocus += new global::System.EventHandler(this.textBox_LostFocus);
			this.textBox.GotFocus += new global::System.EventHandler(this.textBox_GotFocus);
			this.textBox.Validated += new global::System.EventHandler(this.textBox_Validated);
			this.textBox.Validating += new global::System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			this.textBox.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.onKeyDown);
			// 
			// labelOfferingName
			// 
			this.labelOfferingName.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
						| global::System.Windows.Forms.AnchorStyles.Right)));
			this.labelOfferingName.BackColor = global::System.Drawing.SystemColors.ControlLight;
			this.labelOfferingName.Font = new global::System.Drawing.Font("Tahoma", 8F, global::System.Drawing.FontStyle.Regular);
			this.labelOfferingName.Location = new global::System.Drawing.Point(3, 24);
			this.labelOfferingName.Name = "labelOfferingName";
			this.labelOfferingName.Size = new global::System.Drawing.Size(581, 34);
			// 
			// labelCodeCaption
			// 
			this.labelCodeCaption.Location = new global::System.Drawing.Point(3, 2);
			this.labelCodeCaption.Name = "labelCodeCaption";
			this.labelCodeCaption.Size = new global::System.Drawing.Size(60, 20);
			this.labelCodeCaption.Text = "Артикул";
			// 
			// labelIndex
			// 
			this.labelIndex.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
						| global::System.Windows.Forms.AnchorStyles.Right)));
			this.labelIndex.BackColor = global::System.Drawing.SystemColors.Info;
			this.labelIndex.Location = new global::System.Drawing.Point(69, 2);
			this.labelIndex.Name = "labelIndex";
			this.labelIndex.Size = new global::System.Drawing.Size(515, 20);
			// 
			// BarcodeEdit
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = global::System.Drawing.Color.DodgerBlue;
			this.Controls.Add(this.panelMain);
			this.Name = "BarcodeEdit";
			this.Size = new global::System.Drawing.Size(593, 552);
			this.Resize += new global::System.EventHandler(this.BarcodeEdit_Resize);
			this.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.onKeyDown);
			this.panelMain.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private global::System.Windows.Forms.Panel panelMain;
		private global::System.Windows.Forms.Label labelFieldName;
		private global::System.Windows.Forms.TextBox textBox;
		private global::System.Windows.Forms.Label labelOfferingName;
		private global::System.Windows.Forms.Label labelCodeCaption;
		private global::System.Windows.Forms.Label labelIndex;
		private global::System.Windows.Forms.DataGrid dataGrid;
		private global::System.Windows.Forms.Button buttonAdd;
	}
}
