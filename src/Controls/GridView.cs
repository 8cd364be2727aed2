/*
 * A pop-up grid that lies over a parent form, shows rows in a detail ListView under a title bar
 * and reports the row a user picks. Callers chain its setters: Init ties it to a form,
 * SetListBuilder stores a callback that ListSource or SetSource runs to fill it, OnSelectItem can
 * map a picked id back to an object, and ShowControl displays it. Keys drive it: Escape hides it,
 * Enter picks the selected row's first-column text as its id, and F3 previews that row.
 * HideControl clears rows, columns and title, so the grid must be rebuilt before it is shown
 * again.
 */
using DradeZa.Old;
using DradeZa.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DradeZa.Controls
{
    public class GridView : UserControl
    {
        public delegate void OnKeyDownEventHandler(object sender, KeyEventArgs e);
        public delegate void OnHideEventHandler(object source);
        public delegate void OnSelectionChangedEventHandler(int selectedIndex);
        public delegate void OnSelectEventHandler(int index, string id);
        public delegate void OnPreviewEventHandler(int index, string id);
        /// <summary>
        /// Runs each time ListSource is assigned. It gets the grid so it can call the grid's
        /// setters, and it gets the new source.
        /// </summary>
        public delegate void DListBuilder(GridView grid, object listSource);
        /// <summary>
        /// Maps the first-column text of the row picked with Enter, together with ListSource, to
        /// the object kept in SelectedItem.
        /// </summary>
        public delegate object DItemSelector(string id, object listSource);

        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessageW(int hWnd, uint wMsg, int wParam,
            ref Point lParam);
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessageW(int hWnd, int wMsg, int wParam, int lParam);

        private const int LVM_GETITEMPOSITION = 0x00001010;
        private const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x00001037;
        private const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x00001036;
        private const int LVS_EX_GRIDLINES = 0x00000001;

        private IContainer components;
        private Label labelTitle;
        private ListView listView;
        private Panel panelFill;
        private Panel panelMain;

        /// <summary>
        /// Set by the first Init call, so later Init calls change nothing.
        /// </summary>
        private bool inited = false;
        /// <summary>
        /// Makes SetHeaders add columns only once; Clear resets it.
        /// </summary>
        private bool hasHeaders = false;

        /// <summary>
        /// Column widths as percentages, which ResizeControl reapplies by index in step with
        /// listView.Columns.
        /// </summary>
        private List<ListHeader> headers;

        public event OnKeyDownEventHandler OnCustomKeyDown;
        public event OnHideEventHandler OnHide;
        public event OnSelectionChangedEventHandler OnSelectionChanged;
        public event OnSelectEventHandler OnSelect;
        public event OnPreviewEventHandler OnPreview;

        private DListBuilder buildList;
        private DItemSelector selectListItem;
        private object selectedItem;

        private object _listSource;

        /// <summary>What the item selector returned for the row last chosen with Enter.</summary>
        public object SelectedItem { get => selectedItem; }

        public string Title { get => Utils.GetText(this.labelTitle); set => Utils.SetText(this.labelTitle, value); }
        public object ListSource { get => _listSource; set

            {
                this._listSource = value;
                // The value is stored before this check, so it stays assigned even when no builder
                // is set and the exception is thrown.
                if (this.buildList == null) throw new NullReferenceException("Action<GridView> buildList is null. Call SetListBuilder method before setting source");
                // Every assignment runs the builder again, even when the same object is assigned.
                this.buildList(this, this._listSource);            
            }
        }

        private Color _BGColor;
        private Color _TitleColor;
        private Form _ParentForm;
        private Control _CurrentControl;

        /// <summary>
        /// The title bar and the frame around the list share this color with the control itself;
        /// the list keeps its own color.
        /// </summary>
        public Color BGColor { get => _BGColor; set { _BGColor = value; this.BackColor = value; this.panelMain.BackColor = value; this.labelTitle.BackColor = value; } }
        public Color TitleColor { get => _TitleColor; set { _TitleColor = value; this.labelTitle.ForeColor = value; } }
        public Form ParentForm { get => _ParentForm; set => _ParentForm = value; }
        public Control CurrentControl { get => _CurrentControl; set => _CurrentControl = value; }

        /// <summary>
        /// Records the control that is handed to OnHide listeners when the grid is hidden.
        /// </summary>
        public GridView ForControl(Control control) 
        {
            this.CurrentControl = control;
            return this;
        }

        public GridView()
        {
            InitializeComponent();
            // Grid lines are turned on as soon as the list exists, before it has any rows.
            setGridLines(listView);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panelMain, inset 3 pixels, holds the title at the top and panelFill from y 21 down, and
        /// the list fills panelFill. The key handler is attached to both the list and the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelTitle = new Label();
            this.listView = new ListView();
            this.panelFill = new Panel();
            this.panelMain = new Panel();
            this.panelFill.SuspendLayout();
            this.panelMain.SuspendLayout();
            base.SuspendLayout();
            this.labelTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelTitle.BackColor = Color.DodgerBlue;
            this.labelTitle.Font = new Font("Tahoma", 9f, FontStyle.Bold);
            this.labelTitle.ForeColor = Color.Yellow;
            this.labelTitle.Location = new Point(3, 2);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(143, 16);
            this.labelTitle.TextAlign = ContentAlignment.TopCenter;
            this.listView.Dock = DockStyle.Fill;
            this.listView.Font = new Font("Tahoma", 8f, FontStyle.Regular);
            this.listView.FullRowSelect = true;
            this.listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listView.Location = new Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new Size(149, 112);
            this.listView.TabIndex = 1;
            this.listView.View = View.Details;
            this.listView.SelectedIndexChanged += new EventHandler(this.listView_SelectedIndexChanged);
            this.listView.KeyDown += new KeyEventHandler(this.onKeyDown);
            this.panelFill.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelFill.Controls.Add(this.listView);
            this.panelFill.Location = new Point(0, 21);
            this.panelFill.Name = "panelFill";
            this.panelFill.Size = new Size(149, 112);
            this.panelMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelMain.BackColor = Color.DodgerBlue;
            this.panelMain.Controls.Add(this.labelTitle);
            this.panelMain.Controls.Add(this.panelFill);
            this.panelMain.Location = new Point(3, 3);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(149, 133);
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.DodgerBlue;
            base.Controls.Add(this.panelMain);
            base.Name = "GridView";
            base.Size = new Size(155, 139);
            base.KeyDown += new KeyEventHandler(this.onKeyDown);
            this.panelFill.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Reads the list's extended style, ORs in the grid-line bit and writes it back, so other
        /// extended bits on the list stay as they were. Reading Handle creates the native window if
        /// it does not exist yet.
        /// </summary>
        public void setGridLines(ListView lvw)
        {
            var handle = (int)lvw.Handle;
            int style = SendMessageW(handle, LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
            style |= LVS_EX_GRIDLINES;
            SendMessageW(handle, LVM_SETEXTENDEDLISTVIEWSTYLE, 0, style);
        }

        /// <summary>
        /// Sizes the grid 10 pixels smaller than the form in each direction, so a 240 by 320 form
        /// gives 230 by 310, and leaves it hidden. ParentForm is set here and must be set before
        /// ShowControl or SetHeaders, which read it.
        /// </summary>
        public GridView Init(Form parentForm) 
        {
            if (this.inited) return this;
            this.ParentForm = parentForm;
            this.Size = new Size(ParentForm.Size.Width - 10, ParentForm.Size.Height - 10);
            Hide();
            this.inited = true;
            return this;
        }

        public GridView ShowControl() 
        {
            // The grid covers the whole form: its size is copied from ParentForm, the columns are
            // resized to the new width, then it is brought forward and docked to fill.
            Location = new Point(0, 0);
            Size = ParentForm.Size;
            ResizeControl();
            BringToFront();
            Dock = DockStyle.Fill;
            Show();
            // Focus goes to the list so its key handler receives Escape, Enter and F3.
            Utils.Focus(this.listView);
            // The first row, when there is one, takes the cursor.
            if (this.listView.Items.Count == 0) return this;
            this.listView.Items[0].Focused = true;
            this.listView.Items[0].Selected = true;
            return this;
        }

        /// <summary>
        /// Shows the grid at the given place and size without docking, so it can sit over part of
        /// the form. Columns are sized from the given width.
        /// </summary>
        public GridView ShowControl(Point point, Size size)
        {
            Location = point;
            Size = size;
            ResizeControl();
            this.Dock = DockStyle.None;
            Show();
            BringToFront();

            Utils.Focus(this.listView);
            if (this.listView.Items.Count == 0) return this;
            this.listView.Items[0].Focused = true;
            this.listView.Items[0].Selected = true;
            return this;
        }

        public GridView HideControl()
        {
            // Clearing comes first, so OnHide listeners find an empty grid. They get the control
            // set by ForControl, which is null if ForControl was never called.
            Clear();
            Hide();
            if (OnHide != null) OnHide(this.CurrentControl);           
            return this;
        }

        /// <summary>
        /// Each column gets its percentage of the list width, and the list is six pixels narrower
        /// than the control. For example, a 155-pixel control gives a 149-pixel list; a header
        /// width of 30 gives 30*149/100 = 44 by integer division, minus 2 is 42. Values below zero
        /// are clamped to 0. headers needs at least as many entries as there are columns.
        /// </summary>
        private void ResizeControl()
        {
            this.listView.Width = Width - 6;
            for (var i = 0; i < this.listView.Columns.Count; i++) 
            {
                
                var width = this.headers[i].Width * this.listView.Width / 100 - 2;
                this.listView.Columns[i].Width = width < 0 ? 0 : width;
            }
        }

        /// <summary>
        /// Builds columns only once until Clear resets hasHeaders, so later calls keep the first
        /// set. Widths follow the same rule as ResizeControl but start from the parent form's
        /// width, so Init must have run first.
        /// </summary>
        public GridView SetHeaders(List<ListHeader> headers) 
        {
            if (hasHeaders) return this;
            this.headers = headers;
            this.listView.Width = ParentForm.Width - 6;
            foreach (var header in headers)
            {
                var columnHeader = new ColumnHeader();
                columnHeader.Text = header.Name;
                var width = header.Width * this.listView.Width / 100 - 2;
                columnHeader.Width = width < 0 ? 0 : width;
                this.listView.Columns.Add(columnHeader);
            }
            hasHeaders = true;
            return this;
        }

        /// <summary>
        /// Adds rows after any rows already present, each with its own colors. The first value
        /// becomes the text that Enter and F3 report as the id.
        /// </summary>
        public GridView SetListItems(List<ListItem> items) 
        {
            foreach (var item in items)
            {
                var listItem = new ListViewItem(item.Values.ToArray());
                listItem.BackColor = item.BackColor;
                listItem.ForeColor = item.ForeColor;
                this.listView.Items.Add(listItem);
            }
            return this;
        }

        /// <summary>
        /// Removes rows but keeps the columns and the title, unlike Clear.
        /// </summary>
        public GridView ClearList() 
        {
            this.listView.Items.Clear();
            return this;
        }

        /// <summary>
        /// After this the next SetHeaders call builds columns again.
        /// </summary>
        public GridView Clear() 
        {
            this.listView.Items.Clear();
            this.listView.Columns.Clear();
            hasHeaders = false;
            Title = "";
            return this;
        }

        /// <summary>
        /// Handles keys from both the list and the control. Escape hides the grid and stops, and so
        /// does F3 when there is no preview listener. Other keys go on to OnCustomKeyDown, as do
        /// Enter when there is neither a selector nor an OnSelect listener and F3 when a preview
        /// listener exists.
        /// </summary>
        private void onKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode) 
            {
                case Keys.Escape:
                    HideControl();
                    return;
                case Keys.Enter:
                    if (this.selectListItem == null && OnSelect != null) 
                    {
                        try
                        {
                            // The index and id are read before HideControl, which clears the rows
                            // they come from. With no row selected, SelectedIndices[0] throws, and
                            // the catch shows the message and hides the grid.
                            var selectedIndex = this.listView.SelectedIndices[0];
                            var id = this.listView.Items[this.listView.SelectedIndices[0]].SubItems[0].Text;
                            HideControl();
                            OnSelect(selectedIndex, id);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            HideControl();
                        }
                        return;
                    }
                    else if (this.selectListItem != null)
                    {
                        try
                        {
                            var selectedIndex = this.listView.SelectedIndices[0];
                            var id = this.listView.Items[this.listView.SelectedIndices[0]].SubItems[0].Text;
                            HideControl();
                            // The selector runs after the grid is cleared, so it can use only the
                            // id and ListSource, which Clear does not touch.
                            this.selectedItem = this.selectListItem(id, ListSource);
                            // Listeners read what the selector returned from SelectedItem.
                            if (OnSelect != null) OnSelect(selectedIndex, id);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            HideControl();
                        }
                        return;
                    }
                    break;
                case Keys.F3:
                    if(OnPreview != null) 
                    {
                        try
                        {
                            // A preview keeps the grid open, and a failure here, such as no
                            // selected row, is ignored.
                            var selectedIndex = this.listView.SelectedIndices[0];
                            var id = this.listView.Items[this.listView.SelectedIndices[0]].SubItems[0].Text;
                            OnPreview(selectedIndex, id);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else 
                    {
                        HideControl();
                        return;
                    }
                    break;
            }

            if(OnCustomKeyDown != null) 
            {
                OnCustomKeyDown(sender, e);
            }
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reports a change only when exactly one row is selected, so the moment with no
            // selection during a change of row is not passed on.
            if(this.listView.SelectedIndices.Count == 1) 
            {
                if(OnSelectionChanged != null) 
                {
                    OnSelectionChanged(this.listView.SelectedIndices[0]);
                }
            }            
        }

        /// <summary>
        /// Runs the callback against this grid at once; a null callback is ignored.
        /// </summary>
        public GridView SetItems(Action<GridView> buildItems) 
        {
            if (buildItems != null)
            {
                buildItems(this);
            }
            return this;
        }

        /// <summary>
        /// Must be called before ListSource or SetSource is assigned.
        /// </summary>
        public GridView SetListBuilder(DListBuilder buildList) 
        {
            this.buildList = buildList;
            return this;
        }

        /// <summary>
        /// Once a selector is set, Enter stores the selector's result in SelectedItem before
        /// OnSelect is raised.
        /// </summary>
        public GridView OnSelectItem(DItemSelector selectListItem) 
        {
            this.selectListItem = selectListItem;
            return this;
        }

        public GridView SetSource(object offeringsList)
        {
            this.ListSource = offeringsList;
            return this;
        }
    }
}
