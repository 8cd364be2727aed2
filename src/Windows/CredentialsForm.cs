/*
 * Login dialog that prefills the user and password from Settings and lets a scanned barcode fill
 * the user field. On Load it starts reading through Old.API. OnScanNotify re-arms after each
 * result, just as Scanner does. Closing, whether from OK, Enter or Escape on an empty field, saves
 * both fields to Settings, releases the reader if it started, and then raises Login.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DradeZa.Windows
{
	public class CredentialsForm : System.Windows.Forms.Form
	{
		public delegate void LoginEventHandler(string login, string password);
		
		private System.Windows.Forms.Label labelUserId;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox textBoxUserId;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.Button buttonOK;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Backing delegate for the Login event; its add and remove accessors lock on the form.
		/// </summary>
		private LoginEventHandler loginHandler;
		
		public CredentialsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			textBoxUserId.Text = Settings.UserId;
			// Settings decrypts the stored password, so the box shows plain text behind its mask.
			textBoxPassword.Text = Settings.Password;
		}
		
		private Old.API ScanAPI;
		private Symbol.Barcode2.Barcode2.OnScanHandler ScanNotifyHandler;
		/// <summary>
		/// True only when InitBarcode succeeded; Closing relies on it to decide whether to detach
		/// and terminate.
		/// </summary>
		private bool isBarcodeInitiated;

		private void InitializeBarcode()
		{
			try
			{
				this.ScanAPI = new Old.API();
				this.isBarcodeInitiated = ScanAPI.InitBarcode();
				if (this.isBarcodeInitiated)
				{
					this.ScanNotifyHandler = new Symbol.Barcode2.Barcode2.OnScanHandler(this.OnScanNotify);
					this.ScanAPI.AttachScanNotify(this.ScanNotifyHandler);
					this.ScanAPI.StartScan(false);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void OnScanNotify(Symbol.Barcode2.ScanDataCollection scanDataCollection)
		{
			Symbol.Barcode2.ScanData scanData = scanDataCollection.GetFirst;
			switch (scanData.Result)
			{
				case Symbol.Barcode2.Results.E_SCN_DEVICEFAILURE:
					this.ScanAPI.StopScan();
					this.ScanAPI.StartScan(false);
					break;
				case Symbol.Barcode2.Results.CANCELED:
					// A cancelled read is not re-armed.
					break;
				case Symbol.Barcode2.Results.E_SCN_READTIMEOUT:
					this.ScanAPI.StartScan(false);
					break;
				case Symbol.Barcode2.Results.SUCCESS:
					this.HandleData(scanData);
					this.ScanAPI.StartScan(false);
					break;
			}
		}
		
		private void HandleData(Symbol.Barcode2.ScanData scanData)
		{
		    // The scanned text replaces the user id, and focus moves to the password box so the
		    // next key goes there.
		    this.textBoxUserId.Text = scanData.Text;
            this.textBoxPassword.Focus();
        }
		
		private void CredentialsForm_Load(object sender, System.EventArgs e)
		{
			InitializeBarcode();
			this.textBoxUserId.Focus();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Close raises Closing, which does the saving and raises Login.
			Close();
		}
		
		private void control_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					buttonOK_Click(null, null);
					break;
				case Keys.Escape:
				{
					// Escape on an empty box closes the dialog; on a filled box it only clears the
					// text.
					if (String.IsNullOrEmpty(((TextBox)sender).Text))
					{
						Close();
					}
					((TextBox)sender).Text = String.Empty;
				}
				break;
				case Keys.F11:
				case Keys.F12:
					break;
			}
		}

		private void CredentialsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The values are saved before Login is raised, so handlers receive them as read back
			// from the registry.
			Settings.UserId = textBoxUserId.Text;
			Settings.Password = textBoxPassword.Text;
			if (this.isBarcodeInitiated)
			{
				ScanAPI.DetachScanNotify(ScanNotifyHandler);
				ScanAPI.TerminateBarcode();
				ScanAPI = null;
			}
			if (loginHandler != null)
				loginHandler(Settings.UserId, Settings.Password);
		}
		
		public event LoginEventHandler Login
		{
			add
			{
				lock(this)
				{
					loginHandler += value;
				}
			}
			remove
			{
				lock(this)
				{
					loginHandler -= value;
				}
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.labelUserId = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxUserId = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelUserId
            // 
            this.labelUserId.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelUserId.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelUserId.Location = new System.Drawing.Point(0, 0);
            this.labelUserId.Name = "labelUserId";
            this.labelUserId.Size = new System.Drawing.Size(632, 25);
            this.labelUserId.Text = "Пользователь";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.buttonOK);
            this.panel1.Controls.Add(this.textBoxPassword);
            this.panel1.Controls.Add(this.labelPassword);
            this.panel1.Controls.Add(this.textBoxUserId);
            this.panel1.Controls.Add(this.labelUserId);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(632, 449);
            // 
            // buttonOK
            // 
            this.buttonOK.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonOK.Location = new System.Drawing.Point(0, 374);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(632, 75);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.TabStop = false;
            this.buttonOK.Text = "ОК";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Dock = System.Windows.Forms.DockStyle.Top;
            this.textBoxPassword.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.textBoxPassword.Location = new System.Drawing.Point(0, 76);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(632, 26);
            this.textBoxPassword.TabIndex = 2;
            this.textBoxPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // labelPassword
            // 
            this.labelPassword.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelPassword.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelPassword.Location = new System.Drawing.Point(0, 51);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(632, 25);
            this.labelPassword.Text = "Пароль";
            // 
            // textBoxUserId
            // 
            this.textBoxUserId.Dock = System.Windows.Forms.DockStyle.Top;
            this.textBoxUserId.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.textBoxUserId.Location = new System.Drawing.Point(0, 25);
            this.textBoxUserId.Name = "textBoxUserId";
            this.textBoxUserId.Size = new System.Drawing.Size(632, 26);
            this.textBoxUserId.TabIndex = 1;
            this.textBoxUserId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // CredentialsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CredentialsForm";
            this.Text = "Авторизация";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CredentialsForm_Closing);
            this.Load += new System.EventHandler(this.CredentialsForm_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
	}
}
