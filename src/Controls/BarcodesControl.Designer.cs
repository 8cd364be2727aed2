namespace DradeZa.Controls
{
    partial class BarcodesControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.imageList = new System.Windows.Forms.ImageList();
            this.labelUnit = new System.Windows.Forms.Label();
            this.labelUnitTitle = new System.Windows.Forms.Label();
            this.labelQuantifier = new System.Windows.Forms.Label();
            this.labelBarcode = new System.Windows.Forms.Label();
            this.textBoxQuantity = new System.Windows.Forms.TextBox();
            this.listView = new System.Windows.Forms.ListView();
            this.textBoxCode = new System.Windows.Forms.TextBox();
            this.labelOfferingName = new System.Windows.Forms.Label();
            this.labelCodeCaption = new System.Windows.Forms.Label();
            this.labelIndex = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageSize = new System.Drawing.Size(1, 24);
            // 
            // labelUnit
            // 
            this.labelUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelUnit.BackColor = System.Drawing.SystemColors.Info;
            this.labelUnit.Location = new System.Drawing.Point(214, 74);
            this.labelUnit.Name = "labelUnit";
            this.labelUnit.Size = new System.Drawing.Size(96, 23);
            // 
            // labelUnitTitle
            // 
            this.labelUnitTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelUnitTitle.Location = new System.Drawing.Point(214, 54);
            this.labelUnitTitle.Name = "labelUnitTitle";
            this.labelUnitTitle.Size = new System.Drawing.Size(96, 17);
            this.labelUnitTitle.Text = "Ед. изм.";
            // 
            // labelQuantifier
            // 
            this.labelQuantifier.Location = new System.Drawing.Point(134, 54);
            this.labelQuantifier.Name = "labelQuantifier";
            this.labelQuantifier.Size = new System.Drawing.Size(74, 17);
            this.labelQuantifier.Text = "Количество";
            // 
            // labelBarcode
            // 
            this.labelBarcode.Location = new System.Drawing.Point(1, 54);
            this.labelBarcode.Name = "labelBarcode";
            this.labelBarcode.Size = new System.Drawing.Size(124, 17);
            this.labelBarcode.Text = "Штрих-код";
            // 
            // textBoxQuantity
            // 
            this.textBoxQuantity.Location = new System.Drawing.Point(134, 74);
            this.textBoxQuantity.Name = "textBoxQuantity";
            this.textBoxQuantity.Size = new System.Drawing.Size(74, 23);
            this.textBoxQuantity.TabIndex = 21;
            this.textBoxQuantity.TextChanged += new System.EventHandler(this.textBoxQuantity_TextChanged);
            this.textBoxQuantity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // listView
            // 
            this.listView.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.FullRowSelect = true;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView.LargeImageList = this.imageList;
            this.listView.Location = new System.Drawing.Point(1, 100);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(309, 240);
            this.listView.SmallImageList = this.imageList;
            this.listView.TabIndex = 22;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemActivate += new System.EventHandler(this.ItemActivate);
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            this.listView.LostFocus += new System.EventHandler(this.listView_LostFocus);
            this.listView.GotFocus += new System.EventHandler(this.listView_GotFocus);
            // 
            // textBoxCode
            // 
            this.textBoxCode.Location = new System.Drawing.Point(1, 74);
            this.textBoxCode.Name = "textBoxCode";
            this.textBoxCode.Size = new System.Drawing.Size(127, 23);
            this.textBoxCode.TabIndex = 20;
            this.textBoxCode.LostFocus += new System.EventHandler(this.textBoxCode_LostFocus);
            this.textBoxCode.GotFocus += new System.EventHandler(this.textBoxCode_GotFocus);
            this.textBoxCode.TextChanged += new System.EventHandler(this.textBoxCode_TextChanged);
            this.textBoxCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // labelOfferingName
            // 
            this.labelOfferingName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelOfferingName.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelOfferingName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelOfferingName.Location = new System.Drawing.Point(1, 20);
            this.labelOfferingName.Name = "labelOfferingName";
            this.labelOfferingName.Size = new System.Drawing.Size(309, 34);
            // 
            // labelCodeCaption
            // 
            this.labelCodeCaption.Location = new System.Drawing.Point(1, 0);
            this.labelCodeCaption.Name = "labelCodeCaption";
            this.labelCodeCaption.Size = new System.Drawing.Size(60, 20);
            this.labelCodeCaption.Text = "Артикул";
            // 
            // labelIndex
            // 
            this.labelIndex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelIndex.BackColor = System.Drawing.SystemColors.Info;
            this.labelIndex.Location = new System.Drawing.Point(67, 0);
            this.labelIndex.Name = "labelIndex";
            this.labelIndex.Size = new System.Drawing.Size(243, 20);
            // 
            // BarcodesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.labelUnit);
            this.Controls.Add(this.labelUnitTitle);
            this.Controls.Add(this.labelQuantifier);
            this.Controls.Add(this.labelBarcode);
            this.Controls.Add(this.textBoxQuantity);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.textBoxCode);
            this.Controls.Add(this.labelOfferingName);
            this.Controls.Add(this.labelCodeCaption);
            this.Controls.Add(this.labelIndex);
            this.Name = "BarcodesControl";
            this.Size = new System.Drawing.Size(312, 340);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Label labelUnit;
        private System.Windows.Forms.Label labelUnitTitle;
        private System.Windows.Forms.Label labelQuantifier;
        private System.Windows.Forms.Label labelBarcode;
        private System.Windows.Forms.TextBox textBoxQuantity;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.TextBox textBoxCode;
        private System.Windows.Forms.Label labelOfferingName;
        private System.Windows.Forms.Label labelCodeCaption;
        private System.Windows.Forms.Label labelIndex;
    }
}
