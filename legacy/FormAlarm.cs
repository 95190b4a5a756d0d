/*
 * Shows the alarm for one schedule item, found by id in the shared schedule XML document, and lets
 * the user delete the item, re-arm its alarm (optionally moving it to another date) or, with no
 * box checked, just drop the alarm. Load finds the matching item element and fills the label and
 * memo. The check-box handlers keep delete and re-alarm exclusive and show or hide the pickers. OK
 * applies the chosen change to that element, saves the document to the schedule file and rebuilds
 * the alarm list, so it depends on Load having set eItm.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;

namespace PetitCalendar
{
	/// <summary>
	/// FormAlarm の概要の説明です。
	/// </summary>
	public class FormAlarm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelAlarmTime;
		private System.Windows.Forms.TextBox textBoxMemo;
		private System.Windows.Forms.Button buttonOK;

		/// <summary>
		/// Compared with each item's "id" attribute in Load.
		/// </summary>
		string id;
		XmlElement root;
		/// <summary>
		/// Set by Load to the matched item; every branch of ButtonOK_Click edits or removes this
		/// element.
		/// </summary>
		XmlElement eItm;

		private System.Windows.Forms.CheckBox checkBoxDelete;
		private System.Windows.Forms.CheckBox checkBoxAgain;
		private System.Windows.Forms.DateTimePicker dateTimePickerAgainTime;
		private System.Windows.Forms.DateTimePicker dateTimePickerAgainDate;
		private System.Windows.Forms.CheckBox checkBoxMove;

		public FormAlarm(string _id)
		{
			InitializeComponent();
			id=_id;
		}

		private void FormAlarm_Load(object sender, System.EventArgs e)
		{
			root=Program.xmldocShedulle.DocumentElement;
			// GetElementsByTagName returns matching elements at any depth under the root, not only
			// direct children.
			foreach(XmlElement eItm in root.GetElementsByTagName("item")){
				// An item without an "id" attribute throws here and is skipped by the empty catch,
				// as is any failure inside getYmdName.
				try{
					if(eItm.Attributes["id"].Value==id){
						this.eItm=eItm;
						string[] ymd=CommonClass.getYmdName(eItm);
						if(CommonClass.japaneseYear){
							labelAlarmTime.Text=CommonClass.ConvertToJapaneseYear(ymd[0])+" "+ymd[1]+" のアラーム";
						}else{
							labelAlarmTime.Text=ymd[0]+" "+ymd[1]+" のアラーム";
						}
						textBoxMemo.Text=eItm.InnerText;
						break;
					}
				}catch(Exception){}
			}
		}

		private void CheckBoxDelete_CheckedChanged(object sender, System.EventArgs e)
		{
			if(checkBoxDelete.Checked){
				checkBoxAgain.Checked=false;
				checkBoxMove.Checked=false;
			}
		}

		private void CheckBoxAgain_CheckedChanged(object sender, System.EventArgs e)
		{
			if(checkBoxAgain.Checked){
				DateTime dt=DateTime.Now;
				// Adding one hour at 23:xx would give hour 24, which the DateTime constructor
				// rejects, so the default caps at 23:59; e.g. 14:35 gives 15:00, 23:10 gives
				// 23:59.
				if(dt.Hour==23){
					dateTimePickerAgainTime.Value=new DateTime(dt.Year,dt.Month,dt.Day,23,59,0);
				}else{
					dateTimePickerAgainTime.Value=new DateTime(dt.Year,dt.Month,dt.Day,dt.Hour+1,0,0);
				}
				checkBoxDelete.Checked=false;
			}
			// Unchecking hides the move box but leaves its checked state unchanged.
			checkBoxMove.Visible=checkBoxAgain.Checked;
			dateTimePickerAgainTime.Visible=checkBoxAgain.Checked;
		}

		private void CheckBoxMove_CheckedChanged(object sender, System.EventArgs e)
		{
			DateTime dt=DateTime.Now;
			// Every toggle, on or off, resets the date to tomorrow at the current time of day.
			dateTimePickerAgainDate.Value=dt.AddDays(1);
			dateTimePickerAgainDate.Visible=checkBoxMove.Checked;
		}

		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			// Close does not end this handler; the edits and save below still run.
			this.Close();
			if(checkBoxDelete.Checked)
			{
				if(isRepeatAppoint(eItm)){
					DialogResult dr=MessageBox.Show("この予定は繰り返し複数日にまたがる予定です。\r\n"+
						"削除すると、他の設定日にも影響されます。\r\n"+
						"処理を続行しますか？",
						Application.ProductName,MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
					if(dr==DialogResult.Yes){
						root.RemoveChild(eItm);
					}
				}else{
					root.RemoveChild(eItm);
				}
			}else if(checkBoxAgain.Checked){
				if(isRepeatAppoint(eItm)){
					DialogResult dr=MessageBox.Show("この予定は繰り返し複数日にまたがる予定です。\r\n"+
						"再アラームの設定をすると、他の設定日にも影響されます。\r\n"+
						"処理を続行しますか？",
						Application.ProductName,MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
					if(dr==DialogResult.Yes){
						if(checkBoxMove.Checked){
							// XmlAttribute.RemoveAll clears the attribute's value but keeps the
							// attribute itself, so weekNum and dayOfWeek are left empty rather
							// than removed.
							if(eItm.HasAttribute("weekNum") && eItm.Attributes["weekNum"].Value=="0"){
								eItm.Attributes["weekNum"].RemoveAll();
							}
							if(eItm.HasAttribute("dayOfWeek")){
								eItm.Attributes["dayOfWeek"].RemoveAll();
							}
							eItm.Attributes["year"].Value=this.dateTimePickerAgainDate.Value.Year.ToString();
							eItm.Attributes["month"].Value=this.dateTimePickerAgainDate.Value.Month.ToString();
							if(eItm.HasAttribute("day")){
								eItm.Attributes["day"].Value=this.dateTimePickerAgainDate.Value.Day.ToString();
							}else{
								XmlAttribute nattr=Program.xmldocShedulle.CreateAttribute("day");
								nattr.Value=this.dateTimePickerAgainDate.Value.Day.ToString();
								eItm.Attributes.Append(nattr);
							}
						}
						// Stored as unpadded hour and two-digit minute, e.g. 9:05 becomes "9:05".
						eItm.Attributes["alarm"].Value=this.dateTimePickerAgainTime.Value.Hour.ToString()+":"+this.dateTimePickerAgainTime.Value.Minute.ToString("00");
						
					}
				}else{
					//再アラーム設定
					if(checkBoxMove.Checked){
						eItm.Attributes["year"].Value=this.dateTimePickerAgainDate.Value.Year.ToString();
						eItm.Attributes["month"].Value=this.dateTimePickerAgainDate.Value.Month.ToString();
						if(eItm.HasAttribute("day")){
							eItm.Attributes["day"].Value=this.dateTimePickerAgainDate.Value.Day.ToString();
						}else{
							XmlAttribute nattr=Program.xmldocShedulle.CreateAttribute("day");
							nattr.Value=this.dateTimePickerAgainDate.Value.Day.ToString();
							eItm.Attributes.Append(nattr);
						}
					}
					eItm.Attributes["alarm"].Value=this.dateTimePickerAgainTime.Value.Hour.ToString()+":"+this.dateTimePickerAgainTime.Value.Minute.ToString("00");
				}
			}else{	//アラーム削除
				// With neither box checked, only the alarm attribute goes; the item itself stays.
				eItm.Attributes.Remove(eItm.Attributes["alarm"]);
			}
			// Reached on every path, including when the user answered No, so the file is rewritten
			// even when nothing changed.
			Program.xmldocShedulle.Save(Program.sheduleFile);
			CommonClass.setAlarmList();
		}

		/// <summary>
		/// 繰り返し予定かのチェック
		/// </summary>
		private bool isRepeatAppoint(XmlElement eItm)
		{
			// An item counts as repeating if any of year, month or weekNum equals "0"; e.g.
			// year="0" with month="5" is repeating.
			foreach(XmlAttribute attr in eItm.Attributes)
			{
				if((attr.Name=="year"&&attr.Value=="0")
					||(attr.Name=="month"&&attr.Value=="0")
					||(attr.Name=="weekNum"&&attr.Value=="0"))
				{
					return true;
				}
			}
			return false;
		}

		private void dateTimePickerAgainDate_ValueChanged(object sender, System.EventArgs e)
		{//和暦設定の場合のみ、和暦表示に切り替えます。
			if(CommonClass.japaneseYear){
				JapaneseCalendar cc=new JapaneseCalendar();
				CultureInfo jpDateTime=new CultureInfo("ja-JP");
				jpDateTime.DateTimeFormat.Calendar=cc;
				// "ggy" yields the era name and the year within that era, replacing the Gregorian
				// year in the picker's display format.
				dateTimePickerAgainDate.CustomFormat=dateTimePickerAgainDate.Value.ToString("ggy",jpDateTime)+"年M月d日 (ddd)";
			}
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing )
		{
			if(disposing)
			{
				if(components!=null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAlarm));
			this.labelAlarmTime = new System.Windows.Forms.Label();
			this.textBoxMemo = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.checkBoxDelete = new System.Windows.Forms.CheckBox();
			this.checkBoxAgain = new System.Windows.Forms.CheckBox();
			this.dateTimePickerAgainTime = new System.Windows.Forms.DateTimePicker();
			this.dateTimePickerAgainDate = new System.Windows.Forms.DateTimePicker();
			this.checkBoxMove = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// labelAlarmTime
			// 
			this.labelAlarmTime.AutoSize = true;
			this.labelAlarmTime.Location = new System.Drawing.Point(12, 9);
			this.labelAlarmTime.Name = "labelAlarmTime";
			this.labelAlarmTime.Size = new System.Drawing.Size(82, 12);
			this.labelAlarmTime.TabIndex = 1;
			this.labelAlarmTime.Text = "xx:xx のアラーム";
			// 
			// textBoxMemo
			// 
			this.textBoxMemo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxMemo.Location = new System.Drawing.Point(14, 24);
			this.textBoxMemo.Multiline = true;
			this.textBoxMemo.Name = "textBoxMemo";
			this.textBoxMemo.ReadOnly = true;
			this.textBoxMemo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxMemo.Size = new System.Drawing.Size(344, 108);
			this.textBoxMemo.TabIndex = 2;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonOK.Location = new System.Drawing.Point(149, 210);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// checkBoxDelete
			// 
			this.checkBoxDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxDelete.AutoSize = true;
			this.checkBoxDelete.Location = new System.Drawing.Point(14, 138);
			this.checkBoxDelete.Name = "checkBoxDelete";
			this.checkBoxDelete.Size = new System.Drawing.Size(134, 16);
			this.checkBoxDelete.TabIndex = 3;
			this.checkBoxDelete.Text = "この予定を削除する(&D)";
			this.checkBoxDelete.UseVisualStyleBackColor = true;
			this.checkBoxDelete.CheckedChanged += new System.EventHandler(this.CheckBoxDelete_CheckedChanged);
			// 
			// checkBoxAgain
			// 
			this.checkBoxAgain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxAgain.AutoSize = true;
			this.checkBoxAgain.Location = new System.Drawing.Point(14, 160);
			this.checkBoxAgain.Name = "checkBoxAgain";
			this.checkBoxAgain.Size = new System.Drawing.Size(89, 16);
			this.checkBoxAgain.TabIndex = 4;
			this.checkBoxAgain.Text = "再アラーム(&A)";
			this.checkBoxAgain.UseVisualStyleBackColor = true;
			this.checkBoxAgain.CheckedChanged += new System.EventHandler(this.CheckBoxAgain_CheckedChanged);
			// 
			// dateTimePickerAgainTime
			// 
			this.dateTimePickerAgainTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.dateTimePickerAgainTime.CustomFormat = "HH:mm";
			this.dateTimePickerAgainTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerAgainTime.Location = new System.Drawing.Point(109, 160);
			this.dateTimePickerAgainTime.Name = "dateTimePickerAgainTime";
			this.dateTimePickerAgainTime.ShowUpDown = true;
			this.dateTimePickerAgainTime.Size = new System.Drawing.Size(56, 19);
			this.dateTimePickerAgainTime.TabIndex = 5;
			this.dateTimePickerAgainTime.Visible = false;
			// 
			// dateTimePickerAgainDate
			// 
			this.dateTimePickerAgainDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.dateTimePickerAgainDate.CustomFormat = "yyyy年M月d日 (ddd)";
			this.dateTimePickerAgainDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerAgainDate.Location = new System.Drawing.Point(149, 185);
			this.dateTimePickerAgainDate.Name = "dateTimePickerAgainDate";
			this.dateTimePickerAgainDate.Size = new System.Drawing.Size(164, 19);
			this.dateTimePickerAgainDate.TabIndex = 7;
			this.dateTimePickerAgainDate.Visible = false;
			this.dateTimePickerAgainDate.ValueChanged += new System.EventHandler(this.dateTimePickerAgainDate_ValueChanged);
			// 
			// checkBoxMove
			// 
			this.checkBoxMove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxMove.AutoSize = true;
			this.checkBoxMove.Location = new System.Drawing.Point(42, 185);
			this.checkBoxMove.Name = "checkBoxMove";
			this.checkBoxMove.Size = new System.Drawing.Size(89, 16);
			this.checkBoxMove.TabIndex = 6;
			this.checkBoxMove.Text = "予定移動(&M)";
			this.checkBoxMove.UseVisualStyleBackColor = true;
			this.checkBoxMove.Visible = false;
			this.checkBoxMove.CheckedChanged += new System.EventHandler(this.CheckBoxMove_CheckedChanged);
			// 
			// FormAlarm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(370, 243);
			this.Controls.Add(this.checkBoxMove);
			this.Controls.Add(this.dateTimePickerAgainDate);
			this.Controls.Add(this.dateTimePickerAgainTime);
			this.Controls.Add(this.checkBoxAgain);
			this.Controls.Add(this.checkBoxDelete);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxMemo);
			this.Controls.Add(this.labelAlarmTime);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAlarm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "プチカレンダ";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FormAlarm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
