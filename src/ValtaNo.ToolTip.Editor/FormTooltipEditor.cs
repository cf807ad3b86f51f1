/*
 * Edits the tooltips kept in an XML file, with one file per culture, in a Windows Forms dialog.
 * LoadFromXML reads the file into the Tooltips list, which is shown filtered by key prefix in the
 * list box. Selecting a row makes that list object the ActiveTooltip, and the change handlers of
 * the key, type, size and HTML fields write back into it. SaveToXML rewrites the whole file from
 * Tooltips after adds, edits, key changes and deletes. Picking a culture rebuilds the path from
 * the base name, the culture suffix and ".xml", then reloads. Most handlers end with
 * CheckEnableds, which recomputes which buttons and fields are usable from ActiveTooltip,
 * TipBackUpCopy and the list state.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using ValtaNo.ToolTip.Editor.Properties;
using Microsoft.ConsultingServices.HtmlEditor;
namespace ValtaNo.TooltipEditor
{
    #region internal class FormTooltipEditor : Form
    /// <summary>
    /// Editor form for one tooltip XML file per language. Edits go into ActiveTooltip, while
    /// TipBackUpCopy holds its state when selected; a null backup marks a tooltip that is not in
    /// the list yet.
    /// </summary>
    internal class FormTooltipEditor : Form
    {
        #region privite fields
        /// <summary>
        /// Written only by the CurrentFilePath setter, so the toolbar label always shows the path
        /// in use.
        /// </summary>
        private string _CurrentFilePath;
        /// <summary>
        /// listCalled is true only while the list selection handler runs a save. IsFileSelected is
        /// set only through ChangeEditorMode.
        /// </summary>
        private bool listCalled, IsFileSelected;
        /// <summary>
        /// A tooltip picked from the list is the same instance Tooltips holds, so field edits
        /// change the stored object at once. TipBackUpCopy is a Clone taken at selection and is the
        /// baseline that Equals checks in save, cancel and CheckEnableds.
        /// </summary>
        private ALTooltip ActiveTooltip, TipBackUpCopy;
        /// <summary>
        /// Holds every tooltip read from or added to the current file, including any hidden by the
        /// filter. SaveToXML writes exactly this list.
        /// </summary>
        private List<ALTooltip> Tooltips;
        #endregion privite fields
        /// <summary>
        /// Static so the caller can still read the chosen key after the dialog has closed with OK.
        /// </summary>
        internal static string LastTooltipKey = "";
        #region Public Methods

        #region FormTooltipEditor(string filePath)
        /// <summary>
        /// Passes true, so a caller using this overload gets the pick-for-control layout with the
        /// file fixed.
        /// </summary>
        public FormTooltipEditor(string filePath)
            : this(filePath, true)
        {
        }

        #endregion FormTooltipEditor(string filePath)

        #region FormTooltipEditor(string filePath, bool isInvokedForControl)
        /// <summary>
        /// The order of steps matters. The handlers and the Tooltips list must exist before
        /// anything fills fields or loads. The path must be set before ChangeEditorMode and
        /// FillCultureInfoList, because both depend on IsFileSelected.
        /// </summary>
        public FormTooltipEditor(string filePath, bool isInvokedForControl)
        {
            InitializeComponent();

            // When opened for a control, the file is fixed, so only the pick-for-control button is
            // shown.
            this.btnSelectFile.Visible = !isInvokedForControl;
            this.btnSetTooltipForControl.Visible = isInvokedForControl;

            // Raises the designer limits (1600 and 999) so any non-negative size read from a file
            // can be assigned to Value without an out-of-range exception.
            this.udWidth.Maximum = this.udHeight.Maximum = int.MaxValue;
            this.udWidth.Minimum = this.udHeight.Minimum = 0;

            // Enter moves focus along key, type, width, height, then HTML.
            this.txtTooltipKey.KeyDown += new KeyEventHandler(this.CTRLKey_KeyDown);
            this.btnPopUp.KeyDown += new KeyEventHandler(this.CTRLKey_KeyDown);
            this.btnWindow.KeyDown += new KeyEventHandler(this.CTRLKey_KeyDown);
            this.udHeight.KeyDown += new KeyEventHandler(this.CTRLKey_KeyDown);
            this.udWidth.KeyDown += new KeyEventHandler(this.CTRLKey_KeyDown);
            // These value and check handlers copy field values into ActiveTooltip, and they do so
            // only while one is active.
            this.udHeight.ValueChanged += new EventHandler(this.ud_ValueChanged);
            this.udWidth.ValueChanged += new EventHandler(this.ud_ValueChanged);
            this.btnPopUp.CheckedChanged += new EventHandler(this.btnType_CheckedChanged);
            this.btnWindow.CheckedChanged += new EventHandler(this.btnType_CheckedChanged);

            // Created before any load or CheckEnableds call, because both read Tooltips.Count.
            this.Tooltips = new List<ALTooltip>();
            // Goes through the setter, so the label updates. A null path leaves only the "Current
            // file: " prefix.
            this.CurrentFilePath = filePath;

            // The list, editor and culture box are usable only when a path was given.
            this.ChangeEditorMode(!string.IsNullOrEmpty(this.CurrentFilePath));

            // With a path given, IsFileSelected is already true here. The culture box is then
            // filled without a default selection, and SelectCultureFromList picks the entry that
            // matches the file's suffix.
            this.FillCultureInfoList();
            this.SelectCultureFromList();

            // Returns without change unless a file is selected and exists on disk. Otherwise the
            // list is cleared and read again.
            this.LoadFromXML();
            this.CheckEnableds();

            // Gets the constructor argument. btnSelectFile_Click later gives the HTML editor
            // CurrentFilePath instead.
            this.txtTooltip.FilePath = filePath;
        }
        #endregion FormTooltipEditor(string filePath, bool isInvokedForControl)

        #endregion Public Methods

        #region Private Methods

        #region InitializeComponent()
        // <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.Windows.Forms.Button btnCreateNewTooltip;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTooltipEditor));
            this.grpTooltipList = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.txtFilter = new System.Windows.Forms.TextBox();
            this.lstTooltipKeys = new System.Windows.Forms.ListBox();
            this.sfd = new System.Windows.Forms.OpenFileDialog();
            this.grpTooltip = new System.Windows.Forms.GroupBox();
            this.btnSetTooltipForControl = new System.Windows.Forms.Button();
            this.txtTooltip = new Microsoft.ConsultingServices.HtmlEditor.HtmlEditorControl();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnDeleteTooltip = new System.Windows.Forms.Button();
            this.lblTooltip = new System.Windows.Forms.Label();
            this.lblTooltipKey = new System.Windows.Forms.Label();
            this.grpTooltipSize = new System.Windows.Forms.GroupBox();
            this.udHeight = new System.Windows.Forms.NumericUpDown();
            this.lblHeight = new System.Windows.Forms.Label();
            this.udWidth = new System.Windows.Forms.NumericUpDown();
            this.lblWidth = new System.Windows.Forms.Label();
            this.grpTooltipType = new System.Windows.Forms.GroupBox();
            this.btnWindow = new System.Windows.Forms.RadioButton();
            this.btnPopUp = new System.Windows.Forms.RadioButton();
            this.txtTooltipKey = new System.Windows.Forms.TextBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnSelectFile = new System.Windows.Forms.ToolStripButton();
            this.ddCulture = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnDeleteLocFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.lblCurrentFile = new System.Windows.Forms.ToolStripLabel();
            btnCreateNewTooltip = new System.Windows.Forms.Button();
            this.grpTooltipList.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.grpTooltip.SuspendLayout();
            this.grpTooltipSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udWidth)).BeginInit();
            this.grpTooltipType.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCreateNewTooltip
            // 
            btnCreateNewTooltip.AutoSize = true;
            btnCreateNewTooltip.Dock = System.Windows.Forms.DockStyle.Left;
            btnCreateNewTooltip.FlatAppearance.BorderSize = 0;
            btnCreateNewTooltip.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            btnCreateNewTooltip.Image = global::ValtaNo.ToolTip.Editor.Properties.Resources._new;
            btnCreateNewTooltip.Location = new System.Drawing.Point(3, 3);
            btnCreateNewTooltip.Name = "btnCreateNewTooltip";
            btnCreateNewTooltip.Size = new System.Drawing.Size(56, 23);
            btnCreateNewTooltip.TabIndex = 0;
            btnCreateNewTooltip.Text = "&New";
            btnCreateNewTooltip.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            btnCreateNewTooltip.UseVisualStyleBackColor = true;
            btnCreateNewTooltip.Click += new System.EventHandler(this.btnCreateNewTooltip_Click);
            // 
            // grpTooltipList
            // 
            this.grpTooltipList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.grpTooltipList.Controls.Add(this.flowLayoutPanel1);
            this.grpTooltipList.Controls.Add(this.lstTooltipKeys);
            this.grpTooltipList.Location = new System.Drawing.Point(5, 28);
            this.grpTooltipList.Name = "grpTooltipList";
            this.grpTooltipList.Size = new System.Drawing.Size(201, 495);
            this.grpTooltipList.TabIndex = 0;
            this.grpTooltipList.TabStop = false;
            this.grpTooltipList.Text = "Tooltips";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(btnCreateNewTooltip);
            this.flowLayoutPanel1.Controls.Add(this.pictureBox1);
            this.flowLayoutPanel1.Controls.Add(this.txtFilter);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(195, 28);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ValtaNo.ToolTip.Editor.Properties.Resources.filter_is;
            this.pictureBox1.Location = new System.Drawing.Point(65, 6);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 6, 0, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 20);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // txtFilter
            // 
            this.txtFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtFilter.Location = new System.Drawing.Point(88, 6);
            this.txtFilter.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Size = new System.Drawing.Size(104, 20);
            this.txtFilter.TabIndex = 1;
            this.txtFilter.TextChanged += new System.EventHandler(this.txtFilter_TextChanged);
            // 
            // lstTooltipKeys
            // 
            this.lstTooltipKeys.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lstTooltipKeys.FormattingEnabled = true;
            this.lstTooltipKeys.HorizontalScrollbar = true;
            this.lstTooltipKeys.Location = new System.Drawing.Point(3, 46);
            this.lstTooltipKeys.Name = "lstTooltipKeys";
            this.lstTooltipKeys.Size = new System.Drawing.Size(195, 446);
            this.lstTooltipKeys.TabIndex = 0;
            this.lstTooltipKeys.SelectedIndexChanged += new System.EventHandler(this.lstTooltipKeys_SelectedIndexChanged);
            this.lstTooltipKeys.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstTooltipKeys_KeyDown);
            // 
            // sfd
            // 
            this.sfd.CheckFileExists = false;
            this.sfd.DefaultExt = "xml";
            this.sfd.FileName = "Tooltips";
            this.sfd.Filter = "XML Files (*.xml)|*.xml";
            this.sfd.SupportMultiDottedExtensions = true;
            this.sfd.Title = "Select file";
            this.sfd.ValidateNames = false;
            // 
            // grpTooltip
            // 
            this.grpTooltip.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpTooltip.Controls.Add(this.btnSetTooltipForControl);
            this.grpTooltip.Controls.Add(this.txtTooltip);
            this.grpTooltip.Controls.Add(this.btnCancel);
            this.grpTooltip.Controls.Add(this.btnSave);
            this.grpTooltip.Controls.Add(this.btnDeleteTooltip);
            this.grpTooltip.Controls.Add(this.lblTooltip);
            this.grpTooltip.Controls.Add(this.lblTooltipKey);
            this.grpTooltip.Controls.Add(this.grpTooltipSize);
            this.grpTooltip.Controls.Add(this.grpTooltipType);
            this.grpTooltip.Controls.Add(this.txtTooltipKey);
            this.grpTooltip.Enabled = false;
            this.grpTooltip.Location = new System.Drawing.Point(222, 28);
            this.grpTooltip.Name = "grpTooltip";
            this.grpTooltip.Size = new System.Drawing.Size(530, 495);
            this.grpTooltip.TabIndex = 1;
            this.grpTooltip.TabStop = false;
            this.grpTooltip.Text = "ALTooltip";
            // 
            // btnSetTooltipForControl
            // 
            this.btnSetTooltipForControl.Image = global::ValtaNo.ToolTip.Editor.Properties.Resources.chooseToolTip;
            this.btnSetTooltipForControl.Location = new System.Drawing.Point(162, 463);
            this.btnSetTooltipForControl.Name = "btnSetTooltipForControl";
            this.btnSetTooltipForControl.Size = new System.Drawing.Size(169, 25);
            this.btnSetTooltipForControl.TabIndex = 5;
            this.btnSetTooltipForControl.Text = "&Select the tip for the control";
            this.btnSetTooltipForControl.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSetTooltipForControl.Click += new System.EventHandler(this.btnSetTooltipForControl_Click);
            // 
            // txtTooltip
            // 
            this.txtTooltip.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTooltip.InnerText = null;
            this.txtTooltip.Location = new System.Drawing.Point(7, 125);
            this.txtTooltip.Name = "txtTooltip";
            this.txtTooltip.NavigateAction = Microsoft.ConsultingServices.HtmlEditor.NavigateActionOption.NewWindow;
            this.txtTooltip.Size = new System.Drawing.Size(517, 332);
            this.txtTooltip.TabIndex = 3;
            this.txtTooltip.ToolbarDock = System.Windows.Forms.DockStyle.Top;
            this.txtTooltip.OnChange += new Microsoft.ConsultingServices.HtmlEditor.HtmlEditorControl.OnChangeEventHandler(this.txtTooltip_OnChange);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Image = global::ValtaNo.ToolTip.Editor.Properties.Resources.CancelEdit;
            this.btnCancel.Location = new System.Drawing.Point(449, 463);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Image = global::ValtaNo.ToolTip.Editor.Properties.Resources.Save;
            this.btnSave.Location = new System.Drawing.Point(368, 463);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "&Save";
            this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnDeleteTooltip
            // 
            this.btnDeleteTooltip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeleteTooltip.Enabled = false;
            this.btnDeleteTooltip.Image = global::ValtaNo.ToolTip.Editor.Properties.Resources.deleteToolTip;
            this.btnDeleteTooltip.Location = new System.Drawing.Point(8, 463);
            this.btnDeleteTooltip.Name = "btnDeleteTooltip";
            this.btnDeleteTooltip.Size = new System.Drawing.Size(117, 25);
            this.btnDeleteTooltip.TabIndex = 4;
            this.btnDeleteTooltip.Text = "&Delete the tooltip";
            this.btnDeleteTooltip.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteTooltip.Click += new System.EventHandler(this.btnDeleteTooltip_Click);
            // 
            // lblTooltip
            // 
            this.lblTooltip.AutoSize = true;
            this.lblTooltip.Location = new System.Drawing.Point(7, 107);
            this.lblTooltip.Name = "lblTooltip";
            this.lblTooltip.Size = new System.Drawing.Size(72, 13);
            this.lblTooltip.TabIndex = 3;
            this.lblTooltip.Text = "Tooltip HTML";
            // 
            // lblTooltipKey
            // 
            this.lblTooltipKey.AutoSize = true;
            this.lblTooltipKey.Location = new System.Drawing.Point(6, 22);
            this.lblTooltipKey.Name = "lblTooltipKey";
            this.lblTooltipKey.Size = new System.Drawing.Size(59, 13);
            this.lblTooltipKey.TabIndex = 0;
            this.lblTooltipKey.Text = "Tooltip key";
            // 
            // grpTooltipSize
            // 
            this.grpTooltipSize.Controls.Add(this.udHeight);
            this.grpTooltipSize.Controls.Add(this.lblHeight);
            this.grpTooltipSize.Controls.Add(this.udWidth);
            this.grpTooltipSize.Controls.Add(this.lblWidth);
            this.grpTooltipSize.Location = new System.Drawing.Point(236, 49);
            this.grpTooltipSize.Name = "grpTooltipSize";
            this.grpTooltipSize.Size = new System.Drawing.Size(285, 46);
            this.grpTooltipSize.TabIndex = 2;
            this.grpTooltipSize.TabStop = false;
            this.grpTooltipSize.Text = "Tooltip size";
            // 
            // udHeight
            // 
            this.udHeight.Location = new System.Drawing.Point(191, 16);
            this.udHeight.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.udHeight.Name = "udHeight";
            this.udHeight.Size = new System.Drawing.Size(52, 20);
            this.udHeight.TabIndex = 1;
            this.udHeight.Value = new decimal(new int[] {
            150,
            0,
            0,
            0});
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(151, 19);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(41, 13);
            this.lblHeight.TabIndex = 1;
            this.lblHeight.Text = "Height:";
            // 
            // udWidth
            // 
            this.udWidth.Location = new System.Drawing.Point(51, 16);
            this.udWidth.Maximum = new decimal(new int[] {
            1600,
            0,
            0,
            0});
            this.udWidth.Name = "udWidth";
            this.udWidth.Size = new System.Drawing.Size(54, 20);
            this.udWidth.TabIndex = 0;
            this.udWidth.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(11, 19);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(38, 13);
            this.lblWidth.TabIndex = 0;
            this.lblWidth.Text = "Width:";
            // 
            // grpTooltipType
            // 
            this.grpTooltipType.Controls.Add(this.btnWindow);
            this.grpTooltipType.Controls.Add(this.btnPopUp);
            this.grpTooltipType.Location = new System.Drawing.Point(7, 49);
            this.grpTooltipType.Name = "grpTooltipType";
            this.grpTooltipType.Size = new System.Drawing.Size(223, 46);
            this.grpTooltipType.TabIndex = 1;
            this.grpTooltipType.TabStop = false;
            this.grpTooltipType.Text = "Tooltip type";
            // 
            // btnWindow
            // 
            this.btnWindow.AutoSize = true;
            this.btnWindow.Location = new System.Drawing.Point(92, 19);
            this.btnWindow.Name = "btnWindow";
            this.btnWindow.Size = new System.Drawing.Size(64, 17);
            this.btnWindow.TabIndex = 1;
            this.btnWindow.Text = "Window";
            // 
            // btnPopUp
            // 
            this.btnPopUp.AutoSize = true;
            this.btnPopUp.Checked = true;
            this.btnPopUp.Location = new System.Drawing.Point(6, 19);
            this.btnPopUp.Name = "btnPopUp";
            this.btnPopUp.Size = new System.Drawing.Size(58, 17);
            this.btnPopUp.TabIndex = 0;
            this.btnPopUp.TabStop = true;
            this.btnPopUp.Text = "PopUp";
            // 
            // txtTooltipKey
            // 
            this.txtTooltipKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTooltipKey.Location = new System.Drawing.Point(67, 19);
            this.txtTooltipKey.Name = "txtTooltipKey";
            this.txtTooltipKey.Size = new System.Drawing.Size(457, 20);
            this.txtTooltipKey.TabIndex = 0;
            this.txtTooltipKey.TextChanged += new System.EventHandler(this.txtTooltipKey_TextChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSelectFile,
            this.ddCulture,
            this.toolStripSeparator2,
            this.btnDeleteLocFile,
            this.toolStripSeparator1,
            this.lblCurrentFile});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(764, 25);
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnSelectFile
            // 
            this.btnSelectFile.Image = ((System.Drawing.Image)(resources.GetObject("btnSelectFile.Image")));
            this.btnSelectFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSelectFile.Name = "btnSelectFile";
            this.btnSelectFile.Size = new System.Drawing.Size(75, 22);
            this.btnSelectFile.Text = "&Open file";
            this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
            // 
            // ddCulture
            // 
            this.ddCulture.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.ddCulture.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ddCulture.DropDownHeight = 200;
            this.ddCulture.DropDownWidth = 150;
            this.ddCulture.IntegralHeight = false;
            this.ddCulture.Name = "ddCulture";
            this.ddCulture.Size = new System.Drawing.Size(121, 25);
            this.ddCulture.Text = "Default";
            this.ddCulture.SelectedIndexChanged += new System.EventHandler(this.ddCulture_SelectedIndexChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // btnDeleteLocFile
            // 
            this.btnDeleteLocFile.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteLocFile.Image")));
            this.btnDeleteLocFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDeleteLocFile.Name = "btnDeleteLocFile";
            this.btnDeleteLocFile.Size = new System.Drawing.Size(158, 22);
            this.btnDeleteLocFile.Text = "Delete the &localizated file";
            this.btnDeleteLocFile.Click += new System.EventHandler(this.btnDeleteLocFile_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // lblCurrentFile
            // 
            this.lblCurrentFile.Name = "lblCurrentFile";
            this.lblCurrentFile.Size = new System.Drawing.Size(69, 22);
            this.lblCurrentFile.Text = "Current file:";
            // 
            // FormTooltipEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(764, 529);
            this.Controls.Add(this.grpTooltip);
            this.Controls.Add(this.grpTooltipList);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(691, 317);
            this.Name = "FormTooltipEditor";
            this.Text = "ValtaNo Tooltip editor";
            this.grpTooltipList.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.grpTooltip.ResumeLayout(false);
            this.grpTooltip.PerformLayout();
            this.grpTooltipSize.ResumeLayout(false);
            this.grpTooltipSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udWidth)).EndInit();
            this.grpTooltipType.ResumeLayout(false);
            this.grpTooltipType.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Windows Form Designer generated code

        #region Designer fields
        /// <summary>
        /// sfd is configured in InitializeComponent with CheckFileExists false, so a name that does
        /// not exist yet can be entered to start a new file.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog sfd;
        private System.Windows.Forms.ListBox lstTooltipKeys;
        private System.Windows.Forms.GroupBox grpTooltip;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnDeleteTooltip;
        private System.Windows.Forms.Label lblTooltip;
        private System.Windows.Forms.Label lblTooltipKey;
        private System.Windows.Forms.GroupBox grpTooltipSize;
        private System.Windows.Forms.NumericUpDown udHeight;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.NumericUpDown udWidth;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.GroupBox grpTooltipType;
        private System.Windows.Forms.RadioButton btnWindow;
        private System.Windows.Forms.RadioButton btnPopUp;
        private System.Windows.Forms.TextBox txtTooltipKey;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripComboBox ddCulture;
        private System.Windows.Forms.ToolStripButton btnDeleteLocFile;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel lblCurrentFile;
        private System.Windows.Forms.ToolStripButton btnSelectFile;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.GroupBox grpTooltipList;
        private System.Windows.Forms.Button btnSetTooltipForControl;
        private Microsoft.ConsultingServices.HtmlEditor.HtmlEditorControl txtTooltip;
        private FlowLayoutPanel flowLayoutPanel1;
        private PictureBox pictureBox1;
        private TextBox txtFilter;
        #endregion

        #endregion InitializeComponent()
        #region Properties

        #region private bool HasActiveTooltip
        /// <summary>
        /// Field handlers test this before writing, because the fields also change while no tooltip
        /// is active, for example when SetTooltipFields clears them after a culture switch.
        /// </summary>
        private bool HasActiveTooltip
        {
            get
            {
                return this.ActiveTooltip != null;
            }
        }
        #endregion private bool HasActiveTooltip

        #region private string CurrentFilePath
        private string CurrentFilePath
        {
            get { return this._CurrentFilePath; }
            set
            {
                this._CurrentFilePath = value;
                // Concatenation with null gives just the prefix, so a null path needs no special
                // case.
                this.lblCurrentFile.Text = "Current file: " + value;
            }
        }
        #endregion private string CurrentFilePath

        #endregion Properties

        #region Methods

        #region Private

        #region private void ChangeEditorMode(bool isEnabled)
        /// <summary>
        /// One switch for the culture box, both group boxes and the IsFileSelected flag, which
        /// LoadFromXML, SaveToXML and the culture handler test.
        /// </summary>
        private void ChangeEditorMode(bool isEnabled)
        {
            // The chained assignment gives all four the same value. Disabling both group boxes
            // also blocks the list and the editor until a file is chosen.
            this.ddCulture.Enabled = this.IsFileSelected = this.grpTooltipList.Enabled = this.grpTooltip.Enabled = isEnabled;
        }

        #endregion private void ChangeEditorMode(bool isEnabled)

        #region private void txtTooltip_TextChanged(object sender, EventArgs e)
        /// <summary>
        /// In this class the only caller is txtTooltip_OnChange, which passes null for both
        /// arguments. Neither argument is read.
        /// </summary>
        private void txtTooltip_TextChanged(object sender, EventArgs e)
        {
            // The editor shows absolute paths; the tooltip stores them as relative ones.
            if (this.HasActiveTooltip) this.ActiveTooltip.Text = this.txtTooltip.ConvertPathsToRelative();
            this.CheckEnableds();
        }

        #endregion private void txtTooltip_TextChanged(object sender, EventArgs e)

        #region private void CTRLKey_KeyDown(object sender, KeyEventArgs e)
        /// <summary>
        /// Each branch tests the sender, not the current focus, so one Return press moves focus
        /// exactly one step.
        /// </summary>
        private void CTRLKey_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (sender == this.txtTooltipKey)
                    this.btnPopUp.Focus();

                if (sender == this.btnPopUp ||
                    sender == this.btnWindow) 
                    this.udWidth.Focus();

                if (sender == this.udWidth)
                    this.udHeight.Focus();

                if (sender == this.udHeight)
                    this.txtTooltip.Focus();
            }
        }
        #endregion private void CTRLKey_KeyDown(object sender, KeyEventArgs e)

        #region private void btnType_CheckedChanged(object sender, EventArgs e)
        /// <summary>
        /// Both radio buttons are wired here, and they share grpTooltipType. One selection change
        /// therefore fires this twice, and both calls store the same type.
        /// </summary>
        private void btnType_CheckedChanged(object sender, EventArgs e)
        {
            // Stored in lower case; readers compare with ToLower, so any casing in the file is
            // accepted.
            if (this.HasActiveTooltip) this.ActiveTooltip.Type = this.btnPopUp.Checked ? "popup" : "window";
            this.CheckEnableds();
        }

        #endregion private void btnType_CheckedChanged(object sender, EventArgs e)

        #region private void ud_ValueChanged(object sender, EventArgs e)
        /// <summary>
        /// Values are converted with Convert.ToInt32. The constructor's 0 to int.MaxValue range
        /// keeps every value within int.
        /// </summary>
        private void ud_ValueChanged(object sender, EventArgs e)
        {
            if (this.HasActiveTooltip)
            {
                // Only the box that changed: filling the boxes from a tooltip must not give it
                // the other box's old value.
                if (sender == this.udHeight) this.ActiveTooltip.Height = Convert.ToInt32(this.udHeight.Value);
                else this.ActiveTooltip.Width = Convert.ToInt32(this.udWidth.Value);
            }
            this.CheckEnableds();
        }

        #endregion private void ud_ValueChanged(object sender, EventArgs e)

        #region private void txtTooltipKey_TextChanged(object sender, EventArgs e)
        /// <summary>
        /// Also runs when the key box is filled programmatically by list selection or
        /// SetTooltipFields. An active tooltip then gets a re-sort and a file write for that change
        /// as well.
        /// </summary>
        private void txtTooltipKey_TextChanged(object sender, EventArgs e)
        {
            if (this.HasActiveTooltip)
            {
                // Skipped when equal so reloading a selected tooltip does not reassign its key.
                // Each real key edit re-sorts the list and rewrites the whole file.
                if (this.txtTooltipKey.Text != this.ActiveTooltip.Key) this.ActiveTooltip.Key = this.txtTooltipKey.Text;
                this.CheckKeyColor();
                this.SortListAndFillListBox();
                // Only Tooltips is written. A new tooltip that Save has not added yet is therefore
                // absent from the file after this write.
                this.SaveToXML();
            }
            this.CheckEnableds();
        }

        #endregion private void txtTooltipKey_TextChanged(object sender, EventArgs e)

        #region private void btnSelectFile_Click(object sender, EventArgs e)
        /// <summary>
        /// A cancelled dialog leaves the path unchanged. After a new path is chosen,
        /// SelectCultureFromList turns on editor mode and loads the file, but only if its suffix
        /// names a known culture.
        /// </summary>
        private void btnSelectFile_Click(object sender, EventArgs e)
        {
            if (this.sfd.ShowDialog() == DialogResult.OK)
            {
                this.CurrentFilePath = this.sfd.FileName;
                // A name without ".xml" in its extension gets it appended, e.g. "Tooltips" becomes
                // "Tooltips.xml" and "Tooltips.txt" becomes "Tooltips.txt.xml".
                if (!Path.GetExtension(this.CurrentFilePath).Contains(".xml")) this.CurrentFilePath += ".xml";
                // Keeps the HTML editor's path in step with the chosen file.
                this.txtTooltip.FilePath = this.CurrentFilePath;
                this.SelectCultureFromList();
            }
            this.CheckEnableds();
        }

        #endregion private void btnSelectFile_Click(object sender, EventArgs e)

        #region private void btnDeleteLocFile_Click(object sender, EventArgs e)
        /// <summary>
        /// File.Exists returns false for a null or empty path, so with no file chosen this handler
        /// only shows the warning.
        /// </summary>
        private void btnDeleteLocFile_Click(object sender, EventArgs e)
        {
            if (File.Exists(this.CurrentFilePath))
            {
                try
                {
                    if (MessageBox.Show(Resources.DoYouReallyWantDeleteFile, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        File.Delete(this.CurrentFilePath);
                        // The list and the list box are emptied together, so no row refers to a
                        // tooltip that is no longer in Tooltips.
                        this.Tooltips.Clear();
                        this.lstTooltipKeys.Items.Clear();
                        // Drops all in-memory tooltips so nothing from the deleted file is written
                        // back by a later save.
                        this.ActiveTooltip = this.TipBackUpCopy = null;
                        MessageBox.Show(Resources.FileDeleted, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                MessageBox.Show(Resources.UnableDeleteFileBecauseIsNotExist, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            this.CheckEnableds();
        }
        #endregion private void btnDeleteLocFile_Click(object sender, EventArgs e)

        #region private void ddCulture_SelectedIndexChanged(object sender, EventArgs e)
        /// <summary>
        /// Does nothing until a file has been chosen. This also covers the selection made while the
        /// constructor fills the box with no path.
        /// </summary>
        private void ddCulture_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.IsFileSelected)
            {
                string newFilePath;
                
                // Everything from the previous language is dropped before the path changes, so no
                // edit is carried into another language's file.
                this.TipBackUpCopy = null;
                this.ActiveTooltip = null;
                this.lstTooltipKeys.Items.Clear();
                this.Tooltips.Clear();
                // ActiveTooltip is already null, so the field handlers fired by this reset write
                // into no tooltip and do not save to the old path.
                this.SetTooltipFields();
                try
                {
                    newFilePath = this.CurrentFilePath;
                    while (Path.HasExtension(newFilePath)) newFilePath = Path.GetDirectoryName(newFilePath) + "\\" + Path.GetFileNameWithoutExtension(newFilePath);
                    // The "(Default)" entry has an empty suffix, so it yields the bare base name
                    // plus ".xml".
                    this.CurrentFilePath = newFilePath + ((TipCultureInfo)this.ddCulture.SelectedItem).Extension + ".xml";
                    // If that language file does not exist yet, the list stays empty and the first
                    // save creates it.
                    if (File.Exists(this.CurrentFilePath)) this.LoadFromXML();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
            }
            this.CheckEnableds();
        }
        #endregion private void ddCulture_SelectedIndexChanged(object sender, EventArgs e)

        #region private void txtFilter_TextChanged(object sender, EventArgs e)
        /// <summary>
        /// Only the visible rows are rebuilt; Tooltips is not changed. With no tooltips loaded,
        /// typing in the filter does nothing.
        /// </summary>
        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            // Case-sensitive prefix filter; selecting the first match loads it into the editor.
            if (this.Tooltips.Count > 0)
            {
                this.lstTooltipKeys.Items.Clear();
                // StartsWith with an empty filter matches every key, so clearing the filter shows
                // all rows again.
                foreach (ALTooltip tip in this.Tooltips) if (tip.Key.StartsWith(this.txtFilter.Text)) this.lstTooltipKeys.Items.Add(tip);
                if (this.lstTooltipKeys.Items.Count > 0) this.lstTooltipKeys.SelectedIndex = 0;
            }
        }
        #endregion private void txtFilter_TextChanged(object sender, EventArgs e)

        #region private void btnCreateNewTooltip_Click(object sender, EventArgs e)
        private void btnCreateNewTooltip_Click(object sender, EventArgs e)
        {
            // Clearing the selection runs the list handler, which drops the backup. That null
            // backup is what save, cancel and delete treat as a new tooltip.
            this.lstTooltipKeys.SelectedIndex = -1;
            // The new object is not added to Tooltips here. It joins the list only when
            // btnSave_Click accepts it.
            this.ActiveTooltip = new ALTooltip();
            // ActiveTooltip is already set, so each field handler fired by this fill writes the
            // same value back into the new object.
            this.SetTooltipFields(true);
            // Set directly because this handler does not end with CheckEnableds.
            this.grpTooltip.Enabled = true;
            this.txtTooltipKey.Focus();
            this.txtTooltipKey.SelectAll();
        }

        #endregion private void btnCreateNewTooltip_Click(object sender, EventArgs e)

        #region private void lstTooltipKeys_SelectedIndexChanged(object sender, EventArgs e)
        /// <summary>
        /// Runs for user clicks and also for programmatic selection from LoadFromXML, the filter,
        /// saves, deletes and SortListAndFillListBox.
        /// </summary>
        private void lstTooltipKeys_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lstTooltipKeys.SelectedIndex != -1)
            {
                // Switching away from an edited tooltip (same UIN as its backup, but different
                // values) saves it first. listCalled keeps the save from reselecting the old row
                // over the new selection.
                if (this.HasActiveTooltip && this.TipBackUpCopy != null && this.ActiveTooltip.UIN == this.TipBackUpCopy.UIN && !this.ActiveTooltip.Equals(this.TipBackUpCopy))
                {
                    this.listCalled = true;
                    this.btnSave.PerformClick();
                    this.listCalled = false;
                }
                // ActiveTooltip and its backup are replaced before the fields are filled. The
                // handlers fired below therefore write into the newly selected tooltip, not the
                // one left behind.
                this.ActiveTooltip = (ALTooltip)this.lstTooltipKeys.SelectedItem;
                // The clone is taken before the fields are filled. Values written back by the
                // field handlers then match the backup, so Save and Cancel stay disabled for an
                // untouched selection.
                this.TipBackUpCopy = this.ActiveTooltip.Clone();
                this.txtTooltipKey.Text = this.ActiveTooltip.Key;
                this.btnPopUp.Checked = this.ActiveTooltip.Type.ToLower() == "popup";
                this.btnWindow.Checked = this.ActiveTooltip.Type.ToLower() == "window";
                // NumericUpDown throws when Value is set below Minimum. A negative width or height
                // stored in the file therefore ends this handler with an exception.
                this.udWidth.Value = this.ActiveTooltip.Width;
                this.udHeight.Value = this.ActiveTooltip.Height;
                // Set from the stored text first, then replaced with its absolute-path form for
                // display.
                this.txtTooltip.InnerHtml = this.ActiveTooltip.Text;
                this.txtTooltip.InnerHtml = this.txtTooltip.ConvertPathsToAbsolute();
            }
            else
            {
                this.TipBackUpCopy = null;
            }
            this.CheckEnableds();
        }

        #endregion private void lstTooltipKeys_SelectedIndexChanged(object sender, EventArgs e)

        #region private void btnSave_Click(object sender, EventArgs e)
        private void btnSave_Click(object sender, EventArgs e)
        {
            // A new tooltip has a null backup and counts as changed.
            if (this.HasActiveTooltip && !this.ActiveTooltip.Equals(this.TipBackUpCopy))
            {
                // A null backup means the active tooltip came from btnCreateNewTooltip_Click and
                // is not in Tooltips yet.
                if (this.TipBackUpCopy == null)
                {
                    // Contains compares through ALTooltip.Equals; an equal tooltip already in the
                    // list blocks the add and shows a warning.
                    if (!this.Tooltips.Contains(this.ActiveTooltip))
                    {
                        this.Tooltips.Add(this.ActiveTooltip);
                        // The rebuild selects the new tooltip. The list handler then clones it as
                        // its backup, so from then on it is treated as an existing tooltip.
                        this.SortListAndFillListBox();
                        this.SaveToXML();
                        this.CheckKeyColor();
                    }
                    else
                    {
                        MessageBox.Show(Resources.UnableSaveTooltip, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    // An edit of the selected tooltip keeps its UIN. Otherwise the result must not
                    // equal any stored tooltip.
                    if (this.ActiveTooltip.UIN == this.TipBackUpCopy.UIN || !this.Tooltips.Contains(this.ActiveTooltip))
                    {
                        if (this.ActiveTooltip.Key.StartsWith(this.txtFilter.Text))
                        {
                            // Removing and reinserting the same object at the same index makes the
                            // ListBox redraw its text.
                            int ind = this.lstTooltipKeys.Items.IndexOf(this.ActiveTooltip);
                            this.lstTooltipKeys.Items.RemoveAt(ind);
                            this.lstTooltipKeys.Items.Insert(ind, this.ActiveTooltip);
                            // Reselecting is skipped when the save was triggered by a list
                            // selection change, so that change is not undone.
                            if (!this.listCalled) this.lstTooltipKeys.SelectedIndex = ind;
                            // Reset here as well as in the list handler, so a stale true cannot
                            // block a later reselect.
                            this.listCalled = false;
                        }
                        else
                        {
                            // The new key no longer matches the filter, so selection falls back to
                            // the first row.
                            this.lstTooltipKeys.SelectedIndex = 0;
                        }
                        // Tooltips already holds the edited instance, so the write includes the
                        // changes without any copy step.
                        this.SaveToXML();
                        this.CheckKeyColor();
                    }
                    else
                    {
                        MessageBox.Show(Resources.UnableSaveTooltip, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
            this.CheckEnableds();
        }

        #endregion private void btnSave_Click(object sender, EventArgs e)

        #region private void btnCancel_Click(object sender, EventArgs e)
        /// <summary>
        /// Does nothing without an active tooltip, and each branch leaves the fields matching what
        /// is stored.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (this.HasActiveTooltip)
            {
                if (this.TipBackUpCopy != null)
                {
                    // Copies the backup values into the same object that the list holds, then
                    // refreshes the fields from it.
                    this.ActiveTooltip.Set(this.TipBackUpCopy);
                    // The field handlers fired here write the restored values into the tooltip
                    // again. Those match the backup, so Save and Cancel turn off.
                    this.SetTooltipFields(true);
                }
                else
                {
                    // Cancelling a new tooltip clears the fields and goes back to the first row,
                    // if there is one.
                    this.SetTooltipFields();
                    if (this.lstTooltipKeys.Items.Count > 0)
                    {
                        this.lstTooltipKeys.SelectedIndex = 0;
                    }
                    else
                    {
                        this.lstTooltipKeys.SelectedIndex = -1;
                    }
                }
            }
            this.CheckEnableds();
        }

        #endregion private void btnCancel_Click(object sender, EventArgs e)

        #region private void btnDeleteTooltip_Click(object sender, EventArgs e)
        /// <summary>
        /// Deletion only changes Tooltips and the list box. The file is rewritten by SaveToXML or
        /// removed at the end.
        /// </summary>
        private void btnDeleteTooltip_Click(object sender, EventArgs e)
        {
            if (this.HasActiveTooltip)
            {
                // An unsaved new tooltip has nothing stored, so deleting it only clears the
                // fields.
                if (this.TipBackUpCopy == null)
                {
                    this.SetTooltipFields();
                }
                else
                {
                    // The index is read before removal. It is -1 when the filter hides the
                    // tooltip; the Contains check below then skips the list update.
                    int ind = this.lstTooltipKeys.Items.IndexOf(this.ActiveTooltip);
                    // List.Remove uses Equals, so it removes the first stored tooltip that
                    // ALTooltip.Equals matches.
                    this.Tooltips.Remove(this.ActiveTooltip);
                    if (this.lstTooltipKeys.Items.Contains(this.ActiveTooltip))
                    {
                        this.lstTooltipKeys.Items.RemoveAt(ind);
                        if (this.lstTooltipKeys.Items.Count > 0)
                        {
                            // Selection moves to the next row, or to the previous one if the last
                            // row was removed. For example, with 3 rows, removing index 2 selects
                            // index 1.
                            if (ind >= this.lstTooltipKeys.Items.Count)
                            {
                                this.lstTooltipKeys.SelectedIndex = ind - 1;
                            }
                            else
                            {
                                this.lstTooltipKeys.SelectedIndex = ind;
                            }
                            // The write happens after the selection change, and Tooltips no longer
                            // holds the removed tooltip.
                            this.SaveToXML();
                            // ActiveTooltip is now the row the list handler just selected, so the
                            // fields show that tooltip.
                            this.SetTooltipFields(true);
                        }
                        else
                        {
                            this.lstTooltipKeys.SelectedIndex = -1;
                            // Clearing the fields writes the file once more; when no tooltips remain,
                            // not even ones the filter hides, it is deleted instead.
                            this.SetTooltipFields();
                            // File.Exists is checked first, so an already missing file is not
                            // deleted again.
                            if (this.Tooltips.Count == 0 && File.Exists(this.CurrentFilePath)) File.Delete(this.CurrentFilePath);
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show(Resources.UnableDeleteTooltip, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            this.CheckEnableds();
            // Overrides the value CheckEnableds just set: the editor stays enabled only while rows
            // are left.
            this.grpTooltip.Enabled = this.lstTooltipKeys.Items.Count > 0;
        }

        #endregion private void btnDeleteTooltip_Click(object sender, EventArgs e)

        #region private void lstTooltipKeys_KeyDown(object sender, KeyEventArgs e)
        /// <summary>
        /// Return on the list hands focus to the key box with its text selected, ready to
        /// overwrite.
        /// </summary>
        private void lstTooltipKeys_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.txtTooltipKey.Focus();
                this.txtTooltipKey.SelectAll();
            }
        }

        #endregion private void lstTooltipKeys_KeyDown(object sender, KeyEventArgs e)

        #region private void btnSetTooltipForControl_Click(object sender, EventArgs e)
        private void btnSetTooltipForControl_Click(object sender, EventArgs e)
        {
            // Reads the key box, not ActiveTooltip.Key, so the caller gets whatever key is typed
            // there, saved or not.
            LastTooltipKey = this.txtTooltipKey.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion private void btnSetTooltipForControl_Click(object sender, EventArgs e)

        #region Helpers

        #region private void SortListAndFillListBox()
        /// <summary>
        /// List.Sort uses ALTooltip's default comparison, so the row order is whatever that
        /// comparison defines. The filter is applied only after sorting.
        /// </summary>
        private void SortListAndFillListBox()
        {
            this.lstTooltipKeys.Items.Clear();
            this.Tooltips.Sort();
            this.lstTooltipKeys.Items.Clear();
            foreach (ALTooltip t in this.Tooltips) if (t.Key.StartsWith(this.txtFilter.Text)) this.lstTooltipKeys.Items.Add(t);
            // Restores the selection to the active tooltip after the rebuild; this runs the list
            // selection handler.
            this.lstTooltipKeys.SelectedItem = this.ActiveTooltip;
        }

        #endregion private void SortListAndFillListBox()

        #region private void CheckKeyColor()
        /// <summary>
        /// For example, with stored keys "a" and "b", typing "a" counts 1 and turns the text
        /// OrangeRed, while "c" counts 0 and keeps it black.
        /// </summary>
        private void CheckKeyColor()
        {
            int ind = 0;
            // Counts every stored tooltip with the typed key. This includes the active tooltip
            // once it is in the list.
            foreach (ALTooltip tip in this.Tooltips) if (tip.Key == this.txtTooltipKey.Text) ind++;
            if (ind >= 1)
            {
                this.txtTooltipKey.ForeColor = Color.OrangeRed;
            }
            else
            {
                this.txtTooltipKey.ForeColor = Color.Black;
            }
        }

        #endregion private void CheckKeyColor()

        #region private void FillCultureInfoList()
        /// <summary>
        /// tci has one entry per culture at the same index as ci. Every slot is filled before
        /// sorting, so Array.Sort sees no nulls.
        /// </summary>
        private void FillCultureInfoList()
        {
            CultureInfo[] ci = CultureInfo.GetCultures(CultureTypes.AllCultures);
            TipCultureInfo[] tci = new TipCultureInfo[ci.Length];
            for (int i = 0; i < ci.Length; i++)
            {
                // The invariant culture has an empty name; it becomes "(Default)" with no file
                // suffix.
                if (ci[i].Name == string.Empty)
                {
                    tci[i] = new TipCultureInfo("(Default)", string.Empty);
                }
                else
                {
                    // For example, a culture named "de-DE" gets the suffix ".de-DE".
                    tci[i] = new TipCultureInfo(ci[i].EnglishName, string.Format(".{0}", ci[i].Name));
                }
            }
            // Sorted by TipCultureInfo's own comparison, then reversed. The entry at index 0 is
            // the first one in that reversed order.
            Array.Sort(tci);
            Array.Reverse(tci);
            foreach (TipCultureInfo tipCulture in tci) this.ddCulture.Items.Add(tipCulture);
            // Selecting runs the culture handler, which rewrites the path: a given file's culture
            // is selected by SelectCultureFromList instead.
            if (!this.IsFileSelected) this.ddCulture.SelectedIndex = 0;
        }

        #endregion private void FillCultureInfoList()

        #region private void CheckEnableds()
        /// <summary>
        /// Derives every enabled state from current data only, so calling it repeatedly is harmless
        /// and its order among other steps does not matter.
        /// </summary>
        private void CheckEnableds()
        {
            // For example, a loaded file with its first row selected enables Delete. A new tooltip
            // after the selection is cleared does not.
            this.btnDeleteTooltip.Enabled = this.Tooltips.Count > 0 && this.lstTooltipKeys.SelectedIndex != -1;
            this.grpTooltip.Enabled = this.HasActiveTooltip;
            this.btnDeleteLocFile.Enabled = File.Exists(this.CurrentFilePath);
            // Save needs unsaved changes and a non-empty key.
            this.btnSave.Enabled = this.HasActiveTooltip && !this.ActiveTooltip.Equals(this.TipBackUpCopy) && !string.IsNullOrEmpty(this.txtTooltipKey.Text);
            // Equals with a null backup is false for a new tooltip, so Cancel is enabled for it as
            // soon as it exists.
            this.btnCancel.Enabled = this.HasActiveTooltip && !this.ActiveTooltip.Equals(this.TipBackUpCopy);
            // The key box is locked while there are changes that can be saved, except for a new
            // tooltip, whose key is typed before its first save.
            this.txtTooltipKey.Enabled = !this.btnSave.Enabled || this.TipBackUpCopy == null;
        }

        #endregion private void CheckEnableds()

        #region private void SetTooltipFields()
        /// <summary>
        /// Resets the fields to the defaults without reading ActiveTooltip.
        /// </summary>
        private void SetTooltipFields()
        {
            this.SetTooltipFields(false);
        }

        #endregion private void SetTooltipFields()

        #region private void SetTooltipFields(bool fromActive)
        /// <summary>
        /// With fromActive true, ActiveTooltip must be non-null. Each assignment fires its field
        /// handler, which writes the value straight back.
        /// </summary>
        private void SetTooltipFields(bool fromActive)
        {
            if (fromActive)
            {
                this.txtTooltipKey.Text = this.ActiveTooltip.Key;
                this.btnPopUp.Checked = this.ActiveTooltip.Type.ToLower() == "popup";
                this.btnWindow.Checked = this.ActiveTooltip.Type.ToLower() == "window";
                this.udWidth.Value = this.ActiveTooltip.Width;
                this.udHeight.Value = this.ActiveTooltip.Height;
                this.txtTooltip.InnerHtml = this.ActiveTooltip.Text;
                this.txtTooltip.InnerHtml = this.txtTooltip.ConvertPathsToAbsolute();
            }
            else
            {
                // With an active tooltip this goes through txtTooltipKey_TextChanged, so an actual
                // change also gives the tooltip an empty key and rewrites the file.
                this.txtTooltipKey.Text = string.Empty;
                // btnWindow is not set here; checking btnPopUp unchecks it because both sit in
                // grpTooltipType.
                this.btnPopUp.Checked = true;
                // 150 and 200 match the designer's starting values for height and width.
                this.udHeight.Value = 150;
                this.udWidth.Value = 200;
                this.txtTooltip.InnerHtml = string.Empty;
            }
        }

        #endregion private void SetTooltipFields(bool fromActive)

        #region private void SelectCultureFromList()
        /// <summary>
        /// Does nothing for an empty path. Otherwise it maps the file name's culture suffix to a
        /// box entry and, if one matches, enables editing and loads.
        /// </summary>
        private void SelectCultureFromList()
        {
            if (!string.IsNullOrEmpty(this.CurrentFilePath))
            {
                bool isRecognized = false;

                // Takes the extension before ".xml" as the culture, e.g. "Tips.de-DE.xml" gives
                // ".de-DE" and then "de-DE". "Tips.xml" gives an empty string, which matches
                // "(Default)".
                string culture = Path.GetExtension(Path.GetFileNameWithoutExtension(this.CurrentFilePath));
                if (culture != string.Empty) culture = culture.Substring(1);

                // The loop does not stop at a match. With duplicate extensions, the last matching
                // item stays selected.
                foreach (TipCultureInfo ci in this.ddCulture.Items)
                {
                    if (culture != string.Empty)
                    {
                        if (ci.Extension == "." + culture)
                        {
                            isRecognized = true;
                            // Setting SelectedItem runs ddCulture_SelectedIndexChanged. While a
                            // file is selected, that handler rebuilds CurrentFilePath from the
                            // base name and this entry's suffix, then loads it if it exists.
                            this.ddCulture.SelectedItem = ci;
                        }
                    }
                    else
                    {
                        if (ci.Extension == string.Empty)
                        {
                            this.ddCulture.SelectedItem = ci;
                            isRecognized = true;
                        }
                    }
                }
                // An unknown suffix leaves the mode unchanged and loads nothing.
                if (!isRecognized)
                {
                    MessageBox.Show(Resources.UnableRecognizeCulture);
                }
                else
                {
                    // Editor mode is turned on before loading, because LoadFromXML requires
                    // IsFileSelected.
                    this.ChangeEditorMode(true);
                    this.LoadFromXML();
                }
            }
        }
        #endregion private void SelectCultureFromList()

        #region private void LoadFromXML()
        /// <summary>
        /// Requires IsFileSelected and an existing file. The list and the list box are cleared only
        /// after both checks pass.
        /// </summary>
        private void LoadFromXML()
            {
            // A missing file loads nothing and keeps the current list.
            if (this.IsFileSelected && File.Exists(this.CurrentFilePath))
            {
                this.Tooltips.Clear();
                this.lstTooltipKeys.Items.Clear();
                // Created outside the try; the finally closes it once construction has succeeded.
                XmlTextReader xtr = new XmlTextReader(this.CurrentFilePath);
                try
                {
                    // No external resources such as DTDs are fetched while reading.
                    xtr.XmlResolver = null;
                    // The file must be a "root" element holding "tooltip" children. Any other start
                    // throws an XmlException, which this method does not catch.
                    xtr.ReadStartElement("root");
                    // The while test reads the reader's position after each ReadXML call, so
                    // ReadXML must leave the reader past the element it read.
                    while (xtr.IsStartElement("tooltip"))
                    {
                        ALTooltip tooltip = new ALTooltip();
                        tooltip.ReadXML(ref xtr);
                        this.Tooltips.Add(tooltip);
                    }
                    // Requires the closing root tag to follow the last tooltip. Otherwise an
                    // XmlException propagates after the finally closes the reader.
                    xtr.ReadEndElement();
                }
                finally
                {
                    xtr.Close();
                }
                // Filled without sorting, so rows keep their file order until
                // SortListAndFillListBox runs.
                foreach (ALTooltip t in this.Tooltips) if (t.Key.StartsWith(this.txtFilter.Text)) this.lstTooltipKeys.Items.Add(t);
                // Selecting the first row runs the list handler, which fills the editor.
                if (this.lstTooltipKeys.Items.Count > 0) this.lstTooltipKeys.SelectedIndex = 0;
            }
        }
        #endregion private void LoadFromXML()

        #region private void SaveToXML()
        /// <summary>
        /// Shows the open dialog when no file is chosen, asks before clearing a read-only flag,
        /// then rewrites the file.
        /// </summary>
        private void SaveToXML()
        {
            try
            {
                if (!this.IsFileSelected)
                {
                    // With no file chosen, the open dialog is shown first. Any later failure,
                    // including an empty path, ends in the catch below.
                    this.btnSelectFile.PerformClick();
                }
                // A read-only file is written only if the user agrees to clear the attribute;
                // otherwise nothing is saved.
                if (File.Exists(this.CurrentFilePath) && (File.GetAttributes(this.CurrentFilePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    if (MessageBox.Show(Resources.DoYouWantClearWriteProtection, Resources.UnableSaveTooltip_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        File.SetAttributes(this.CurrentFilePath, FileAttributes.Normal);
                    }
                    else
                    {
                        return;
                    }
                }

                // Rewrites the whole file from Tooltips as UTF-8, in list order.
                XmlTextWriter xtw = new XmlTextWriter(this.CurrentFilePath, Encoding.UTF8);
                xtw.Formatting = Formatting.Indented;
                xtw.WriteStartDocument();
                xtw.WriteStartElement("root");
                foreach (ALTooltip t in this.Tooltips) t.WriteXML(ref xtw);
                xtw.WriteEndElement();
                xtw.WriteEndDocument();
                // Close flushes the buffered output to the file.
                xtw.Close();
            }
            catch
            {
                // Any exception in the try, from choosing the file through the final write, ends
                // with this same message.
                MessageBox.Show(Resources.UnableSaveTooltipCanBeFileReadOnly, Resources.UnableSaveTooltip_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion private void SaveToXML()

        #endregion Helpers

        #region private void txtTooltip_OnChange()
        /// <summary>
        /// OnChange passes no arguments, so this forwards to the TextChanged logic with null ones.
        /// </summary>
        private void txtTooltip_OnChange()
        {
            // Passing nulls is enough, because txtTooltip_TextChanged uses neither argument.
            txtTooltip_TextChanged(null, null);
        }
        #endregion private void txtTooltip_OnChange()

        #endregion Private

        #endregion Methods

        #endregion
    }
    #endregion internal class FormTooltipEditor : Form
}
