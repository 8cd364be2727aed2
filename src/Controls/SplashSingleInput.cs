/*
 * A user control that lays a bold title over a single text box and is overlaid on a parent form to
 * ask for one value. Init stores the form and hides the control. ShowControl places it, brings it
 * to the front, shows it and focuses the box. In the box, Enter raises OnValueChanged and Escape
 * clears the text, or hides the control if the box is already empty. HideControl raises OnHide.
 * The Init, Set and Show methods return the control so calls can be chained.
 */
namespace DradeZa.Controls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for SplashSingleInput.
	/// </summary>
	public class SplashSingleInput : System.Windows.Forms.UserControl
	{
		#region Поля

		private System.ComponentModel.IContainer components;
		/// <summary> Заголовок контрола </summary>
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.TextBox textBoxValue;
		/// <summary>
		/// Backing delegates for the explicit event accessors below. SetText, any_KeyDown and
		/// HideControl invoke them directly after a null check.
		/// </summary>
		private EventHandler OnValueChangedHandler;
		private EventHandler OnHideHandler;
		private Form _ParentForm;
		#endregion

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
			this.labelTitle = new System.Windows.Forms.Label();
			this.textBoxValue = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(4, 4);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(270, 18);
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// textBoxValue
			// 
			this.textBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.textBoxValue.Location = new System.Drawing.Point(4, 25);
			this.textBoxValue.Name = "textBoxValue";
			this.textBoxValue.Size = new System.Drawing.Size(270, 23);
			this.textBoxValue.TabIndex = 1;
			this.textBoxValue.KeyDown += new System.Windows.Forms.KeyEventHandler(any_KeyDown);
			this.textBoxValue.Validating += new System.ComponentModel.CancelEventHandler(textBoxValue_Validating);
			// 
			// SplashSingleInput
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.textBoxValue);
			this.Controls.Add(this.labelTitle);
			this.Name = "SplashSingleInput";
			this.Size = new System.Drawing.Size(277, 57);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(any_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

		public event EventHandler OnValueChanged
		{
			add { OnValueChangedHandler += value; }
			remove { OnValueChangedHandler -= value; }
		}

		/// <summary> Событие "Панель ввода скрыта" </summary>
		public event EventHandler OnHide
		{
			add { OnHideHandler += value; }
			remove { OnHideHandler -= value; }
		}

		/// <summary> Родительская форма, на которой расположена данная панель </summary>
		public Form ParentForm
		{
			get {return _ParentForm;}
			set {_ParentForm = value;}
		}

		/// <summary> Заголовок контрола </summary>
		public string Title
		{
			get
			{
				return Utils.GetText(labelTitle);
			}
			set
			{
				Utils.SetText(labelTitle, value);
			}
		}

		public SplashSingleInput SetTitle(string title)
		{
			Utils.SetText(labelTitle, title);
			return this;
		}

		public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				// The label gets the same color so the title blends with the panel background.
				labelTitle.BackColor = value;
			}
		}

		public override System.Drawing.Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
				labelTitle.ForeColor = value;
			}
		}

		public int Count
		{
			get
			{
				// Reads the box text through Utils.StrToInt with 1 as the second argument. The
				// setter round-trips the number through a string and the same call.
				return Utils.StrToInt(Utils.GetText(textBoxValue), 1);
			}
			set
			{
				Utils.SetText(textBoxValue, Utils.StrToInt(value.ToString(), 1));
			}
		}

		public override string Text
		{
			get
			{
				return Utils.GetText(textBoxValue);
			}
			set
			{
				Utils.SetText(textBoxValue, value.ToString());
			}
		}

		public SplashSingleInput SetText(string text)
		{
			return SetText(text, false);
		}

		public SplashSingleInput SetText(string text, bool handleEvents)
		{
			Utils.SetText(textBoxValue, text);
			// Fires only on request and only when someone subscribed. The sender is the text box
			// and the EventArgs is null, so handlers must not rely on the args.
			if (handleEvents && OnValueChangedHandler != null)
				OnValueChangedHandler(textBoxValue, null);

			return this;
		}

		public SplashSingleInput()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Must run before the parameterless ShowControl, which reads ParentForm to place the
		/// control.
		/// </summary>
		public SplashSingleInput Init(Form parent)
		{
			ParentForm = parent;
			Hide();
			return this;
		}

		public SplashSingleInput ShowControl()
		{
			// Places the control by integer fractions of the parent. A 240x320 parent gives point
			// (48, 53) and width 240/5*3 = 144.
			return ShowControl(new Point(ParentForm.Width / 5, ParentForm.Height / 6), ParentForm.Width / 5 * 3);
		}

		public SplashSingleInput ShowControl(Point point, int width)
		{
			Location = point;
			Width = width;
			BringToFront();
			Show();
			Utils.Focus(textBoxValue);
			return this;
		}

		public SplashSingleInput HideControl()
		{
			BringToFront();
			Hide();
			if (OnHideHandler != null)
				OnHideHandler(this, new EventArgs());
			
			return this;
		}

		private void any_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{ 
				switch (e.KeyCode)
				{
					case Keys.Escape:
						// This handler is attached both to the control and to the box. When the
						// sender is the control itself, it hides at once. Short-circuiting keeps
						// the TextBox cast from running in that case. For the box, the first
						// Escape clears the text and a second one hides.
						if (Equals(sender) || (string.IsNullOrEmpty(Utils.GetText((TextBox) sender))))
							HideControl();
						else
							Utils.SetText((TextBox) sender, "");
						break;
					case Keys.Enter:
						// Enter passes the original sender and KeyEventArgs on to the subscribers.
						if (OnValueChangedHandler != null)
							OnValueChangedHandler(sender, e);
						break;
				}
		}

		private void textBoxValue_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Leaving the box is blocked while its text is not a number.
			e.Cancel = !Utils.TryParse<int>(((Control)sender).Text);
		}
	}
}
