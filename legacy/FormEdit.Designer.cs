namespace PetitCalendar {
	partial class FormEdit {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEdit));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabelNumOfAppointments = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabelAppointmentInfo = new System.Windows.Forms.ToolStripStatusLabel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.splitContainer3 = new System.Windows.Forms.SplitContainer();
			this.label1 = new System.Windows.Forms.Label();
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.listViewItems = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.imageListType = new System.Windows.Forms.ImageList(this.components);
			this.labelBirthYearWareki = new System.Windows.Forms.Label();
			this.numericUpDownBirthYear = new System.Windows.Forms.NumericUpDown();
			this.labelBirthYearSeireki = new System.Windows.Forms.Label();
			this.pictureBoxType = new System.Windows.Forms.PictureBox();
			this.comboBoxType = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.buttonBackColor = new System.Windows.Forms.Button();
			this.buttonFontColor = new System.Windows.Forms.Button();
			this.checkBoxBackColor = new System.Windows.Forms.CheckBox();
			this.checkBoxFontColor = new System.Windows.Forms.CheckBox();
			this.dateTimePickerAlarm = new System.Windows.Forms.DateTimePicker();
			this.checkBoxAlarm = new System.Windows.Forms.CheckBox();
			this.comboBoxDay = new System.Windows.Forms.ComboBox();
			this.comboBoxMonth = new System.Windows.Forms.ComboBox();
			this.comboBoxYear = new System.Windows.Forms.ComboBox();
			this.textBoxMemo = new System.Windows.Forms.TextBox();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonNew = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
			this.splitContainer3.Panel1.SuspendLayout();
			this.splitContainer3.Panel2.SuspendLayout();
			this.splitContainer3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBirthYear)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxType)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			// 
			// toolStripContainer1.BottomToolStripPanel
			// 
			this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.statusStrip1);
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainer1);
			this.toolStripContainer1.ContentPanel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(719, 551);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.Size = new System.Drawing.Size(719, 598);
			this.toolStripContainer1.TabIndex = 0;
			this.toolStripContainer1.Text = "toolStripContainer1";
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripStatusLabelNumOfAppointments,
			this.toolStripStatusLabelAppointmentInfo});
			this.statusStrip1.Location = new System.Drawing.Point(0, 0);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(719, 22);
			this.statusStrip1.TabIndex = 0;
			// 
			// toolStripStatusLabelNumOfAppointments
			// 
			this.toolStripStatusLabelNumOfAppointments.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.toolStripStatusLabelNumOfAppointments.Name = "toolStripStatusLabelNumOfAppointments";
			this.toolStripStatusLabelNumOfAppointments.Size = new System.Drawing.Size(4, 17);
			// 
			// toolStripStatusLabelAppointmentInfo
			// 
			this.toolStripStatusLabelAppointmentInfo.Name = "toolStripStatusLabelAppointmentInfo";
			this.toolStripStatusLabelAppointmentInfo.Size = new System.Drawing.Size(0, 17);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.textBoxMemo);
			this.splitContainer1.Size = new System.Drawing.Size(719, 551);
			this.splitContainer1.SplitterDistance = 257;
			this.splitContainer1.SplitterWidth = 5;
			this.splitContainer1.TabIndex = 0;
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.splitContainer3);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.labelBirthYearWareki);
			this.splitContainer2.Panel2.Controls.Add(this.numericUpDownBirthYear);
			this.splitContainer2.Panel2.Controls.Add(this.labelBirthYearSeireki);
			this.splitContainer2.Panel2.Controls.Add(this.pictureBoxType);
			this.splitContainer2.Panel2.Controls.Add(this.comboBoxType);
			this.splitContainer2.Panel2.Controls.Add(this.label4);
			this.splitContainer2.Panel2.Controls.Add(this.buttonBackColor);
			this.splitContainer2.Panel2.Controls.Add(this.buttonFontColor);
			this.splitContainer2.Panel2.Controls.Add(this.checkBoxBackColor);
			this.splitContainer2.Panel2.Controls.Add(this.checkBoxFontColor);
			this.splitContainer2.Panel2.Controls.Add(this.dateTimePickerAlarm);
			this.splitContainer2.Panel2.Controls.Add(this.checkBoxAlarm);
			this.splitContainer2.Panel2.Controls.Add(this.comboBoxDay);
			this.splitContainer2.Panel2.Controls.Add(this.comboBoxMonth);
			this.splitContainer2.Panel2.Controls.Add(this.comboBoxYear);
			this.splitContainer2.Size = new System.Drawing.Size(719, 257);
			this.splitContainer2.SplitterDistance = 342;
			this.splitContainer2.SplitterWidth = 5;
			this.splitContainer2.TabIndex = 0;
			// 
			// splitContainer3
			// 
			this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer3.Location = new System.Drawing.Point(0, 0);
			this.splitContainer3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.splitContainer3.Name = "splitContainer3";
			this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer3.Panel1
			// 
			this.splitContainer3.Panel1.Controls.Add(this.label1);
			this.splitContainer3.Panel1.Controls.Add(this.dateTimePicker1);
			// 
			// splitContainer3.Panel2
			// 
			this.splitContainer3.Panel2.Controls.Add(this.listViewItems);
			this.splitContainer3.Size = new System.Drawing.Size(342, 257);
			this.splitContainer3.SplitterDistance = 25;
			this.splitContainer3.SplitterWidth = 3;
			this.splitContainer3.TabIndex = 36;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(203, 8);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 15);
			this.label1.TabIndex = 36;
			this.label1.Text = "の予定";
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.CustomFormat = "yyyy年M月d日 (ddd)";
			this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePicker1.Location = new System.Drawing.Point(4, 4);
			this.dateTimePicker1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new System.Drawing.Size(190, 23);
			this.dateTimePicker1.TabIndex = 35;
			this.dateTimePicker1.ValueChanged += new System.EventHandler(this.dateTimePicker1_ValueChanged);
			// 
			// listViewItems
			// 
			this.listViewItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1,
			this.columnHeader2});
			this.listViewItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewItems.FullRowSelect = true;
			this.listViewItems.GridLines = true;
			this.listViewItems.Location = new System.Drawing.Point(0, 0);
			this.listViewItems.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.listViewItems.MultiSelect = false;
			this.listViewItems.Name = "listViewItems";
			this.listViewItems.Size = new System.Drawing.Size(342, 229);
			this.listViewItems.SmallImageList = this.imageListType;
			this.listViewItems.TabIndex = 36;
			this.listViewItems.UseCompatibleStateImageBehavior = false;
			this.listViewItems.View = System.Windows.Forms.View.Details;
			this.listViewItems.SelectedIndexChanged += new System.EventHandler(this.listViewItems_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "内容";
			this.columnHeader1.Width = 160;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "予定日";
			this.columnHeader2.Width = 120;
			// 
			// imageListType
			// 
			this.imageListType.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageListType.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListType.ImageStream")));
			this.imageListType.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListType.Images.SetKeyName(0, "normal.ico");
			this.imageListType.Images.SetKeyName(1, "Icon1.ico");
			this.imageListType.Images.SetKeyName(2, "記念日.ico");
			this.imageListType.Images.SetKeyName(3, "誕生日.ico");
			this.imageListType.Images.SetKeyName(4, "休日.ico");
			this.imageListType.Images.SetKeyName(5, "祝日.ico");
			// 
			// labelBirthYearWareki
			// 
			this.labelBirthYearWareki.AutoSize = true;
			this.labelBirthYearWareki.Location = new System.Drawing.Point(173, 85);
			this.labelBirthYearWareki.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelBirthYearWareki.Name = "labelBirthYearWareki";
			this.labelBirthYearWareki.Size = new System.Drawing.Size(55, 15);
			this.labelBirthYearWareki.TabIndex = 43;
			this.labelBirthYearWareki.Text = "（和暦）";
			this.labelBirthYearWareki.Visible = false;
			// 
			// numericUpDownBirthYear
			// 
			this.numericUpDownBirthYear.Location = new System.Drawing.Point(104, 80);
			this.numericUpDownBirthYear.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.numericUpDownBirthYear.Maximum = new decimal(new int[] {
			2100,
			0,
			0,
			0});
			this.numericUpDownBirthYear.Minimum = new decimal(new int[] {
			1900,
			0,
			0,
			0});
			this.numericUpDownBirthYear.Name = "numericUpDownBirthYear";
			this.numericUpDownBirthYear.Size = new System.Drawing.Size(61, 23);
			this.numericUpDownBirthYear.TabIndex = 42;
			this.numericUpDownBirthYear.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numericUpDownBirthYear.Value = new decimal(new int[] {
			1900,
			0,
			0,
			0});
			this.numericUpDownBirthYear.Visible = false;
			this.numericUpDownBirthYear.ValueChanged += new System.EventHandler(this.numericUpDownBirthYear_ValueChanged);
			this.numericUpDownBirthYear.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numericUpDownBirthYear_KeyUp);
			// 
			// labelBirthYearSeireki
			// 
			this.labelBirthYearSeireki.AutoSize = true;
			this.labelBirthYearSeireki.Location = new System.Drawing.Point(5, 82);
			this.labelBirthYearSeireki.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelBirthYearSeireki.Name = "labelBirthYearSeireki";
			this.labelBirthYearSeireki.Size = new System.Drawing.Size(58, 15);
			this.labelBirthYearSeireki.TabIndex = 41;
			this.labelBirthYearSeireki.Text = "誕生年(&Y)";
			this.labelBirthYearSeireki.Visible = false;
			// 
			// pictureBoxType
			// 
			this.pictureBoxType.Location = new System.Drawing.Point(78, 43);
			this.pictureBoxType.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.pictureBoxType.Name = "pictureBoxType";
			this.pictureBoxType.Size = new System.Drawing.Size(23, 25);
			this.pictureBoxType.TabIndex = 52;
			this.pictureBoxType.TabStop = false;
			// 
			// comboBoxType
			// 
			this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxType.FormattingEnabled = true;
			this.comboBoxType.Items.AddRange(new object[] {
			"普通の予定",
			"イベント",
			"記念日",
			"誕生日",
			"休日",
			"祝日"});
			this.comboBoxType.Location = new System.Drawing.Point(104, 42);
			this.comboBoxType.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.comboBoxType.Name = "comboBoxType";
			this.comboBoxType.Size = new System.Drawing.Size(115, 23);
			this.comboBoxType.TabIndex = 40;
			this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(5, 46);
			this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(45, 15);
			this.label4.TabIndex = 39;
			this.label4.Text = "種別(&T)";
			// 
			// buttonBackColor
			// 
			this.buttonBackColor.Location = new System.Drawing.Point(104, 192);
			this.buttonBackColor.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.buttonBackColor.Name = "buttonBackColor";
			this.buttonBackColor.Size = new System.Drawing.Size(88, 29);
			this.buttonBackColor.TabIndex = 49;
			this.buttonBackColor.UseVisualStyleBackColor = true;
			this.buttonBackColor.Visible = false;
			this.buttonBackColor.Click += new System.EventHandler(this.buttonBackColor_Click);
			// 
			// buttonFontColor
			// 
			this.buttonFontColor.Location = new System.Drawing.Point(104, 154);
			this.buttonFontColor.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.buttonFontColor.Name = "buttonFontColor";
			this.buttonFontColor.Size = new System.Drawing.Size(88, 29);
			this.buttonFontColor.TabIndex = 47;
			this.buttonFontColor.UseVisualStyleBackColor = true;
			this.buttonFontColor.Visible = false;
			this.buttonFontColor.Click += new System.EventHandler(this.buttonFontColor_Click);
			// 
			// checkBoxBackColor
			// 
			this.checkBoxBackColor.AutoSize = true;
			this.checkBoxBackColor.Location = new System.Drawing.Point(7, 198);
			this.checkBoxBackColor.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.checkBoxBackColor.Name = "checkBoxBackColor";
			this.checkBoxBackColor.Size = new System.Drawing.Size(77, 19);
			this.checkBoxBackColor.TabIndex = 48;
			this.checkBoxBackColor.Text = "背景色(&B)";
			this.checkBoxBackColor.UseVisualStyleBackColor = true;
			this.checkBoxBackColor.CheckedChanged += new System.EventHandler(this.checkBoxBackColor_CheckedChanged);
			// 
			// checkBoxFontColor
			// 
			this.checkBoxFontColor.AutoSize = true;
			this.checkBoxFontColor.Location = new System.Drawing.Point(7, 159);
			this.checkBoxFontColor.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.checkBoxFontColor.Name = "checkBoxFontColor";
			this.checkBoxFontColor.Size = new System.Drawing.Size(76, 19);
			this.checkBoxFontColor.TabIndex = 46;
			this.checkBoxFontColor.Text = "文字色(&F)";
			this.checkBoxFontColor.UseVisualStyleBackColor = true;
			this.checkBoxFontColor.CheckedChanged += new System.EventHandler(this.checkBoxFontColor_CheckedChanged);
			// 
			// dateTimePickerAlarm
			// 
			this.dateTimePickerAlarm.CustomFormat = "HH:mm";
			this.dateTimePickerAlarm.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerAlarm.Location = new System.Drawing.Point(104, 115);
			this.dateTimePickerAlarm.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.dateTimePickerAlarm.Name = "dateTimePickerAlarm";
			this.dateTimePickerAlarm.ShowUpDown = true;
			this.dateTimePickerAlarm.Size = new System.Drawing.Size(65, 23);
			this.dateTimePickerAlarm.TabIndex = 45;
			this.dateTimePickerAlarm.Value = new System.DateTime(2017, 7, 17, 0, 0, 0, 0);
			this.dateTimePickerAlarm.Visible = false;
			this.dateTimePickerAlarm.ValueChanged += new System.EventHandler(this.dateTimePickerAlarm_ValueChanged);
			// 
			// checkBoxAlarm
			// 
			this.checkBoxAlarm.AutoSize = true;
			this.checkBoxAlarm.Location = new System.Drawing.Point(7, 120);
			this.checkBoxAlarm.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.checkBoxAlarm.Name = "checkBoxAlarm";
			this.checkBoxAlarm.Size = new System.Drawing.Size(76, 19);
			this.checkBoxAlarm.TabIndex = 44;
			this.checkBoxAlarm.Text = "アラーム(&A)";
			this.checkBoxAlarm.UseVisualStyleBackColor = true;
			this.checkBoxAlarm.CheckedChanged += new System.EventHandler(this.checkBoxAlarm_CheckedChanged);
			// 
			// comboBoxDay
			// 
			this.comboBoxDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDay.FormattingEnabled = true;
			this.comboBoxDay.Location = new System.Drawing.Point(168, 6);
			this.comboBoxDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.comboBoxDay.Name = "comboBoxDay";
			this.comboBoxDay.Size = new System.Drawing.Size(111, 23);
			this.comboBoxDay.TabIndex = 38;
			this.comboBoxDay.SelectedIndexChanged += new System.EventHandler(this.comboBoxDay_SelectedIndexChanged);
			// 
			// comboBoxMonth
			// 
			this.comboBoxMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMonth.FormattingEnabled = true;
			this.comboBoxMonth.Location = new System.Drawing.Point(92, 6);
			this.comboBoxMonth.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.comboBoxMonth.Name = "comboBoxMonth";
			this.comboBoxMonth.Size = new System.Drawing.Size(68, 23);
			this.comboBoxMonth.TabIndex = 37;
			this.comboBoxMonth.SelectedIndexChanged += new System.EventHandler(this.comboBoxMonth_SelectedIndexChanged);
			// 
			// comboBoxYear
			// 
			this.comboBoxYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxYear.FormattingEnabled = true;
			this.comboBoxYear.Location = new System.Drawing.Point(4, 6);
			this.comboBoxYear.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.comboBoxYear.Name = "comboBoxYear";
			this.comboBoxYear.Size = new System.Drawing.Size(81, 23);
			this.comboBoxYear.TabIndex = 36;
			this.comboBoxYear.SelectedIndexChanged += new System.EventHandler(this.comboBoxYear_SelectedIndexChanged);
			// 
			// textBoxMemo
			// 
			this.textBoxMemo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxMemo.Location = new System.Drawing.Point(0, 0);
			this.textBoxMemo.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.textBoxMemo.Multiline = true;
			this.textBoxMemo.Name = "textBoxMemo";
			this.textBoxMemo.Size = new System.Drawing.Size(719, 289);
			this.textBoxMemo.TabIndex = 52;
			this.textBoxMemo.TextChanged += new System.EventHandler(this.textBoxMemo_TextChanged);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButtonNew,
			this.toolStripButtonSave,
			this.toolStripSeparator1,
			this.toolStripButtonDelete});
			this.toolStrip1.Location = new System.Drawing.Point(3, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(242, 25);
			this.toolStrip1.TabIndex = 0;
			// 
			// toolStripButtonNew
			// 
			this.toolStripButtonNew.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonNew.Image")));
			this.toolStripButtonNew.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonNew.Name = "toolStripButtonNew";
			this.toolStripButtonNew.Size = new System.Drawing.Size(92, 22);
			this.toolStripButtonNew.Text = "新規作成(&N)";
			this.toolStripButtonNew.Click += new System.EventHandler(this.toolStripButtonNew_Click);
			// 
			// toolStripButtonSave
			// 
			this.toolStripButtonSave.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSave.Image")));
			this.toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonSave.Name = "toolStripButtonSave";
			this.toolStripButtonSave.Size = new System.Drawing.Size(65, 22);
			this.toolStripButtonSave.Text = "保存(&S)";
			this.toolStripButtonSave.ToolTipText = "保存して閉じる";
			this.toolStripButtonSave.Click += new System.EventHandler(this.toolStripButtonSave_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButtonDelete
			// 
			this.toolStripButtonDelete.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonDelete.Image")));
			this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonDelete.Name = "toolStripButtonDelete";
			this.toolStripButtonDelete.Size = new System.Drawing.Size(67, 22);
			this.toolStripButtonDelete.Text = "削除(&D)";
			this.toolStripButtonDelete.ToolTipText = "予定の削除";
			this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
			// 
			// FormEdit
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(719, 598);
			this.Controls.Add(this.toolStripContainer1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "FormEdit";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "予定編集";
			this.Load += new System.EventHandler(this.FormEdit_Load);
			this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
			this.splitContainer2.ResumeLayout(false);
			this.splitContainer3.Panel1.ResumeLayout(false);
			this.splitContainer3.Panel1.PerformLayout();
			this.splitContainer3.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
			this.splitContainer3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBirthYear)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxType)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelNumOfAppointments;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton toolStripButtonNew;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private System.Windows.Forms.CheckBox checkBoxBackColor;
		private System.Windows.Forms.CheckBox checkBoxFontColor;
		private System.Windows.Forms.DateTimePicker dateTimePickerAlarm;
		private System.Windows.Forms.CheckBox checkBoxAlarm;
		private System.Windows.Forms.ComboBox comboBoxDay;
		private System.Windows.Forms.ComboBox comboBoxMonth;
		private System.Windows.Forms.ComboBox comboBoxYear;
		private System.Windows.Forms.ToolStripButton toolStripButtonSave;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
		private System.Windows.Forms.Button buttonBackColor;
		private System.Windows.Forms.Button buttonFontColor;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.ComboBox comboBoxType;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ImageList imageListType;
		private System.Windows.Forms.PictureBox pictureBoxType;
		public System.Windows.Forms.TextBox textBoxMemo;
		private System.Windows.Forms.Label labelBirthYearWareki;
		private System.Windows.Forms.NumericUpDown numericUpDownBirthYear;
		private System.Windows.Forms.Label labelBirthYearSeireki;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelAppointmentInfo;
		private System.Windows.Forms.SplitContainer splitContainer3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DateTimePicker dateTimePicker1;
		private System.Windows.Forms.ListView listViewItems;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
	}
}
