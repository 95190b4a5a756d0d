/*
 * Edits the appointments for one calendar date, which are stored in the XML schedule file at
 * Program.sheduleFile. setFormEdit fills the year, month and day combo boxes for that date, and
 * loadSchedule lists every XML item that CommonClass.getYMD matches for it. idList holds each
 * row's XML id at the same index as the row. Selecting a row loads its element into the editing
 * controls, and every control change goes through updateListItem into the selected row and enables
 * Save; saveSchedule and deleteSchedule then rewrite the file. The static refreshByEvent flag
 * controls all of this: code that fills controls turns it off so the change events it raises do
 * not write back into the list.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Globalization;

namespace PetitCalendar {
	public partial class FormEdit : Form {
		/// <summary>
		/// Snapshot of a row's shown text, date text, icon and colors, taken on selection so that
		/// answering No to the save prompt can put the row back as it was.
		/// </summary>
		public class BeforeItem {
			public int selectIndex;
			public String Text;
			public String SubItemText;
			public int ImageIndex;
			public Color ForeColor;
			public Color BackColor;
		}

		/// <summary>
		/// The date the form shows. These fields and the two flags below are static, so every
		/// FormEdit instance shares them.
		/// </summary>
		private static int year, month, day;
		/// <summary>
		/// XML id of each list row, at the same index as listViewItems.Items; a null entry marks a
		/// row never saved, which saveSchedule treats as a new item.
		/// </summary>
		private String[] idList = new String[0];

		/// <summary>
		/// True only while control change events should be written into the list; setFormEdit and
		/// refreshFrm clear it, loadSchedule sets it at its end, and handlers that set controls
		/// themselves save and restore it.
		/// </summary>
		private static bool refreshByEvent;
		/// <summary>
		/// Set by the Load event; until then the controls are known to be empty, so setFormEdit
		/// skips clearing them.
		/// </summary>
		private static bool loadedFlg;

		/// <summary>
		/// Index of the last selected row, or -1 before any selection; when the selection event
		/// fires the old row is no longer selected, so this is how the row just left gets saved.
		/// </summary>
		private int justBeforeListViewSelectIndex = -1;
		private BeforeItem beforeItem = new BeforeItem();

		// コンストラクタ
		public FormEdit(int _year, int _month, int _day) {
			InitializeComponent();
			// The controls must exist before setFormEdit fills them, so this runs after
			// InitializeComponent.
			setFormEdit(_year, _month, _day);
		}

		// コンストラクタ
		public FormEdit(String _id) {
			InitializeComponent();
			// The date is taken from the id, and the form then shows every appointment on that
			// date.
			setFormEdit(_id);
		}

		// 誕生年と予定日の月日から誕生日を求める（2/29は平年なら2/28）
		private DateTime getBirthDay() {
			int birthYear = Convert.ToInt32(numericUpDownBirthYear.Value);
			// The day is clamped to the month length in the birth year: a date of Feb 29 with
			// birth year 2001 gets DaysInMonth 28, giving 2001-02-28.
			return new DateTime(birthYear, dateTimePicker1.Value.Month, Math.Min(dateTimePicker1.Value.Day, DateTime.DaysInMonth(birthYear, dateTimePicker1.Value.Month)));
		}

		/// <summary>
		/// Shows the row count; for the birthday type it also shows age in years, months and
		/// elapsed days, and otherwise the info label is cleared and has no border.
		/// </summary>
		private void refreshStatusBar(){
			// ステータスバーの予定数表示を更新
			toolStripStatusLabelNumOfAppointments.Text = listViewItems.Items.Count.ToString() + "件の予定";
			toolStripStatusLabelAppointmentInfo.Text = null;
			toolStripStatusLabelAppointmentInfo.BorderSides = ToolStripStatusLabelBorderSides.None;

			// The comparison is against the combo item's literal text, so renaming items in the
			// designer changes which branch runs.
			if (comboBoxType.Text == "誕生日") {
				/***** 誕生日の場合 *****/
				// 誕生日変更時の年齢表示を更新
				DateTime birthDay = getBirthDay();	// 誕生日
				DateTime now = DateTime.Today;																											// 現在の日時
				double _day = (now - birthDay).TotalDays;																								// 誕生日から現在までの日数

				toolStripStatusLabelAppointmentInfo.BorderSides = ToolStripStatusLabelBorderSides.All;
				// A birth date later than today leaves the bordered label empty.
				if (birthDay > now) {
					toolStripStatusLabelAppointmentInfo.Text = null;
					return;
				}

				// Example: born 2000-03-15, today 2024-02-10 gives 24 years and -1 months; March
				// is after February, so this becomes 23 and 11.
				int ageByY = now.Year - birthDay.Year;			// 歳
				int ageByM = now.Month - birthDay.Month;		// 月
				if (birthDay.Month > now.Month) {
					ageByY--;
					ageByM = 12 + ageByM;
				}

				// True when tomorrow falls in another month, meaning today is a month end; on that
				// day the day comparison below takes no month off.
				bool isLastDay = false;
				if (now.Month != now.AddDays(1).Month) {
					isLastDay = true;
				}
				int _y = ageByY;
				int _m = ageByM;
				// Continuing the example: day 15 is after day 10 and Feb 10 is not a month end, so
				// months become 10, giving 23歳10ヶ月.
				if (birthDay.Day > now.Day && !isLastDay) {
					_m = ageByM - 1;
				}
				// Born 2000-05-20, today 2024-05-10: months 0 minus one gives -1, which wraps to
				// 11 months with one year less, 23.
				if (_m == -1) {
					_y = ageByY - 1;
					_m = 11;
				}

				// In the format, ",0" adds digit grouping and the brackets and 日経過 are literal
				// text, so 8732 days shows as （8,732日経過） when the current culture groups with
				// commas.
				toolStripStatusLabelAppointmentInfo.Text = _y.ToString() + "歳" + _m.ToString() + "ヶ月" + _day.ToString("（#,0日経過）");
			}

		}

		// 編集画面の設定（指定した日付）
		public void setFormEdit(int _year, int _month, int _day) {
			// Turned off first so the combo, picker and text changes below do not reach
			// updateListItem; loadSchedule turns it back on.
			refreshByEvent = false;
			// 編集画面を初期化
			if (loadedFlg) {
				// Clearing before refilling keeps each combo at exactly the items added below;
				// idList entries become null, but its length stays the same.
				comboBoxYear.Items.Clear();
				comboBoxMonth.Items.Clear();
				comboBoxDay.Items.Clear();
				listViewItems.Items.Clear();
				Array.Clear(idList, 0, idList.Length);
			}

			// 年月日を保持
			year = _year;
			month = _month;
			day = _day;

			DateTime dt = new DateTime(year, month, day);
			// Setting the picker raises dateTimePicker1_ValueChanged; with refreshByEvent off that
			// handler only updates the display format and does not call refreshFrm again.
			dateTimePicker1.Value = dt;
			// The label shows the getRokuyo result for the date in brackets.
			label1.Text = "の予定 [" + CommonClass.getRokuyo(year, month, day) + "]";

			// 年コンボボックスのアイテムをセット
			if (CommonClass.japaneseYear) {
				// Year item 0 is the date's year, in era form when CommonClass.japaneseYear is
				// set; item 1 is "毎年", which saveSchedule stores as year 0.
				comboBoxYear.Items.Add(CommonClass.ConvertToJapaneseYear(year.ToString() + "年"));
			} else {
				comboBoxYear.Items.Add(year.ToString() + "年");
			}
			comboBoxYear.Items.Add("毎年");

			// 月コンボボックスのアイテムをセット
			comboBoxMonth.Items.Add(month.ToString() + "月");
			// Item 1 "毎月" is stored as month 0.
			comboBoxMonth.Items.Add("毎月");

			// 日コンボボックスのアイテムをセット
			comboBoxDay.Items.Add(day.ToString() + "日");
			// Day items: index 0 is the day number, 1 is "第" plus getWeekNumByDate plus the
			// weekday name, and 2 is "毎週" plus the weekday name; names come from the current
			// culture, and saveSchedule parses these texts back.
			comboBoxDay.Items.Add("第" + CommonClass.getWeekNumByDate(day).ToString() + dt.ToString("dddd"));
			comboBoxDay.Items.Add("毎週" + dt.ToString("dddd"));

			pictureBoxType.Image = null;
			// Index 0 in each combo is the specific-date choice; with refreshByEvent off, these
			// selections raise events that return without writing.
			comboBoxType.SelectedIndex = 0;
			comboBoxYear.SelectedIndex = 0;
			comboBoxMonth.SelectedIndex = 0;
			comboBoxDay.SelectedIndex = 0;

			// コントロールにデフォルトアイテムをセット
			setDefaultItem();

			// 予定読み込み
			loadSchedule();

			// toolStripボタン[保存]を無効化
			toolStripButtonSave.Enabled = false;
		}

		// 編集画面の設定（指定したid）
		public void setFormEdit(String _id) {
			String ymd = CommonClass.getYmdById(_id);
			int _year = Convert.ToInt32(ymd.Substring(0, 4));
			int _month = Convert.ToInt32(ymd.Substring(4, 2));
			int _day = Convert.ToInt32(ymd.Substring(6, 2));

			// 編集画面の設定
			setFormEdit(_year, _month, _day);
		}

		private void FormEdit_Load(object sender, EventArgs e) {
			// From here on, setFormEdit clears the existing controls before refilling them.
			loadedFlg = true;
		}

		private void refreshFrm() {
			// Reloads the form for the picker's date after a delete or a date change; setFormEdit
			// clears the same controls again, and both happen with refreshByEvent off.
			refreshByEvent = false;
			// 編集画面を初期化
			comboBoxYear.Items.Clear();
			comboBoxMonth.Items.Clear();
			comboBoxDay.Items.Clear();
			listViewItems.Items.Clear();
			// This runs with an empty list, so the count reads 0 until loadSchedule refreshes it.
			refreshStatusBar();
			Array.Clear(idList, 0, idList.Length);

			// コントロールにデフォルトアイテムをセット
			setDefaultItem();

			// 編集画面の設定
			setFormEdit(dateTimePicker1.Value.Year, dateTimePicker1.Value.Month, dateTimePicker1.Value.Day);

			// toolStripボタン[保存]を無効化
			toolStripButtonSave.Enabled = false;

		}

		// comboBox [種別] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e) {
			// Runs only for user changes. It first writes the new type index into the row, then
			// resets the dependent controls with events off so those resets are not written back
			// one by one.
			if (refreshByEvent) {
				// ListViewの選択アイテムを更新
				updateListItem();

				// [選択行更新で更新]フラグを偽にして
				bool oldRefreshByEvents = refreshByEvent;
				refreshByEvent = false;
				{
					// The ImageList index equals the type combo index, matching the six icons
					// added in the designer.
					pictureBoxType.Image = imageListType.Images[comboBoxType.SelectedIndex];
					if (listViewItems.SelectedItems.Count > 0) listViewItems.SelectedItems[0].ImageIndex = comboBoxType.SelectedIndex;
					checkBoxFontColor.Checked = false;
					buttonFontColor.Visible = false;
					buttonFontColor.BackColor = Color.White;
					// Every type starts from year item 0 and no font color. "祝日" and "休日" then get
					// a red font color, and "誕生日" switches the year to "毎年" and shows the
					// birth-year controls.
					comboBoxYear.SelectedIndex = 0;
					labelBirthYearSeireki.Visible = false;
					numericUpDownBirthYear.Visible = false;
					labelBirthYearWareki.Visible = false;
					switch (comboBoxType.Text) {
						case "祝日":
						case "休日":
							checkBoxFontColor.Checked = true;
							buttonFontColor.BackColor = Color.Red;
							buttonFontColor.Visible = true;
							break;
						case "誕生日":
							comboBoxYear.SelectedIndex = 1;
							labelBirthYearSeireki.Visible = true;
							numericUpDownBirthYear.Visible = true;
							labelBirthYearWareki.Visible = true;
							break;
						default:
							break;
					}

					// toolStripボタン[保存]を有効化
					toolStripButtonSave.Enabled = true;
				}

				// [選択行更新で更新]フラグを戻す
				refreshByEvent = oldRefreshByEvents;
			}
		}
	
		// checkBox [アラーム] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void checkBoxAlarm_CheckedChanged(object sender, EventArgs e) {
			// Visibility follows the box even while events are off, so loading a saved alarm also
			// shows its time picker.
			dateTimePickerAlarm.Visible = checkBoxAlarm.Checked;

			if (refreshByEvent) {
				// ListViewの選択アイテムを更新
				updateListItem();
			}
		}

		// checkBox [フォント色有無] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void checkBoxFontColor_CheckedChanged(object sender, EventArgs e) {
			if (refreshByEvent) {
				// With no rows yet, a row is created first so the color has something to attach
				// to. Creating it runs setDefaultItem, which unchecks this box, so the box is
				// checked again below with events off.
				if (listViewItems.Items.Count == 0) {
					// フォント色を指定する前に予定が未登録の場合は、予定を新規作成してから処理する
					toolStripButtonNew_Click(null, null);

					// refrshByEventを偽にして
					bool oldRefreshByEvents = refreshByEvent;
					refreshByEvent = false;

					// [フォント色有無]をONにする
					checkBoxFontColor.Checked = true;

					// refrshByEventを戻して
					refreshByEvent = oldRefreshByEvents;

					// ColorDialogの戻り値で分岐させる
					if (colorDialog1.ShowDialog() == DialogResult.OK) {
						// ColorDialogで選択された色が設定
						buttonFontColor.BackColor = colorDialog1.Color;
						// ListViewの選択アイテムを更新
						updateListItem();
					} else {
						// [フォント色有無]を戻す
						checkBoxFontColor.Checked = false;
					}
					// The button stays visible only if the box is still checked after the dialog;
					// Cancel unchecks it.
					buttonFontColor.Visible = checkBoxFontColor.Checked;
					// ListViewの選択アイテムを更新
					updateListItem();
					return;
				}
				// ColorDialogを開いて選択された色で更新
				buttonFontColor_Click(null, null);
				// buttonFontColor_Click opens the dialog only when the box is checked, so
				// unchecking just hides the button. Cancel in the dialog unchecks the box, which
				// raises this handler again with the box off.
				buttonFontColor.Visible = checkBoxFontColor.Checked;
				// ListViewの選択アイテムを更新
				updateListItem();
			}

		}

		// checkBox [背景色有無] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void checkBoxBackColor_CheckedChanged(object sender, EventArgs e) {
			if (refreshByEvent) {
				// Same flow as the font color handler, applied to the background color and its
				// button.
				if (listViewItems.Items.Count == 0) {
					// 背景色を指定する前に予定が未登録の場合は、予定を新規作成してから処理する
					toolStripButtonNew_Click(null, null);

					// refrshByEventを偽にして
					bool oldRefreshByEvents = refreshByEvent;
					refreshByEvent = false;

					// [背景色有無]をONにする
					checkBoxBackColor.Checked = true;

					// refrshByEventを戻して
					refreshByEvent = oldRefreshByEvents;

					// ColorDialogの戻り値で分岐させる
					if (colorDialog1.ShowDialog() == DialogResult.OK) {
						// ColorDialogで選択された色が設定
						buttonBackColor.BackColor = colorDialog1.Color;
						// ListViewの選択アイテムを更新
						updateListItem();
					} else {
						// [背景色有無]を戻す
						checkBoxBackColor.Checked = false;
					}
					buttonBackColor.Visible = checkBoxBackColor.Checked;
					// ListViewの選択アイテムを更新
					updateListItem();
					return;
				}
				// ColorDialogを開いて選択された色で更新
				buttonBackColor_Click(null, null);
				buttonBackColor.Visible = checkBoxBackColor.Checked;
				// ListViewの選択アイテムを更新
				updateListItem();
			}
		}

		// button [フォント色] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void buttonFontColor_Click(object sender, EventArgs e) {
			// すでにフォント色が登録済みならば
			if (checkBoxFontColor.Checked) {
				// ColorDialogの戻り値で分岐させる
				if (colorDialog1.ShowDialog() == DialogResult.OK) {
					// ColorDialogで選択された色が設定
					buttonFontColor.BackColor = colorDialog1.Color;
					// ListViewの選択アイテムを更新
					updateListItem();
				} else {
					// [フォント色有無]を戻す
					checkBoxFontColor.Checked = false;
				}
			}
		}

		// button [背景色] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void buttonBackColor_Click(object sender, EventArgs e) {
			// すでに背景色が登録済みならば
			if (checkBoxBackColor.Checked) {
				// ColorDialogの戻り値で分岐させる
				if (colorDialog1.ShowDialog() == DialogResult.OK) {
					// ColorDialogで選択された色が設定
					buttonBackColor.BackColor = colorDialog1.Color;
					// ListViewの選択アイテムを更新
					updateListItem();
				} else {
					// [背景色有無]を戻す
					checkBoxBackColor.Checked = false;
				}
			}
		}

		// TextBox [内容] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void textBoxMemo_TextChanged(object sender, EventArgs e) {
			// ListViewの選択アイテムを更新
			updateListItem();
		}

		// ComboBox [年] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void comboBoxYear_SelectedIndexChanged(object sender, EventArgs e) {
			// ListViewの選択アイテムを更新
			updateListItem();
		}

		// ComboBox [月] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void comboBoxMonth_SelectedIndexChanged(object sender, EventArgs e) {
			// ListViewの選択アイテムを更新
			updateListItem();
		}

		// ComboBox [日] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void comboBoxDay_SelectedIndexChanged(object sender, EventArgs e) {
			// ListViewの選択アイテムを更新
			updateListItem();
		}

		// DateTimePicker [アラーム] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void dateTimePickerAlarm_ValueChanged(object sender, EventArgs e) {
			// ListViewの選択アイテムを更新
			updateListItem();
		}

		// ListView選択アイテムを更新
		private void updateListItem() {
			// Every editing control passes through here, and nothing is written while
			// refreshByEvent is off.
			if (refreshByEvent == false) return;

			if (listViewItems.Items.Count > 0) {		// 予定が登録済みの場合
				// When rows exist but none is selected, the first row receives the edit.
				int selectedIndexListView = 0;			// selectedIndexListViewを初期化

				// 選択行があれば
				if (listViewItems.SelectedItems.Count > 0) {
					// 選択行のインデックスを取得
					selectedIndexListView = listViewItems.SelectedItems[0].Index;   
				}

				ListViewItem selectedItemListView = listViewItems.Items[selectedIndexListView];
				selectedItemListView.Text = textBoxMemo.Text;
				// The date column is the three combo texts joined, e.g. "2024年3月15日" or "毎年3月15日".
				selectedItemListView.SubItems[1].Text = comboBoxYear.Text + comboBoxMonth.Text + comboBoxDay.Text;
				selectedItemListView.ImageIndex = comboBoxType.SelectedIndex;
				// Colors are written into the row only while their check box is on.
				if (checkBoxFontColor.Checked) selectedItemListView.ForeColor = buttonFontColor.BackColor;
				if (checkBoxBackColor.Checked) selectedItemListView.BackColor = buttonBackColor.BackColor;

				// toolStripボタン[保存]を有効化
				toolStripButtonSave.Enabled = true;
			}

			// With an empty list, the first edit creates a row. New clears textBoxMemo through
			// setDefaultItem, so the typed text is kept and put back; putting it back raises
			// TextChanged, which now finds the row and writes it.
			if (listViewItems.Items.Count == 0) {       // 予定が未登録の場合
				// [内容]TextBoxの値を保持
				String memo = textBoxMemo.Text;

				// toolStripボタン[新規作成]をクリック
				toolStripButtonNew_Click(null, null);

				// 保持しておいた[内容]TextBoxの値を戻す
				textBoxMemo.Text = memo;

				// [内容]TextBoxのカーソル位置をTextBoxの中の末尾に移動
				textBoxMemo.Select(textBoxMemo.TextLength, 0);
			}

		}

		// toolStripボタン [新規作成] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void toolStripButtonNew_Click(object sender, EventArgs e) {
			// idList grows by one before the row is added, so the new row's slot exists and is
			// null; listViewItems_SelectedIndexChanged, raised when the row is selected below,
			// returns early on an empty idList.
			int oldCount = listViewItems.Items.Count;

			// 予定保存用配列の値を1つ増やす
			Array.Resize(ref idList, listViewItems.Items.Count + 1);

			// 内容[タイトル]がNullのアイテムをリストに追加
			ListViewItem lvi = listViewItems.Items.Add("");

			// 日付に現在の[年][月][日]をセット
			lvi.SubItems.Add(comboBoxYear.Text + comboBoxMonth.Text + comboBoxDay.Text);

			// [toolStripボタン[保存]の有効無効状態を保持
			bool oldSaveItemState = toolStripButtonSave.Enabled;

			// Resetting the type can raise comboBoxType_SelectedIndexChanged, which enables Save;
			// the previous Save state is restored right after.
			if (oldCount > 0) {
				// [種別]ComboBoxを1番目に設定
				comboBoxType.SelectedIndex = 0;
			}

			// toolStripボタン[保存]の状態を戻す
			toolStripButtonSave.Enabled = oldSaveItemState;

			// The new row's icon follows the type currently selected.
			lvi.ImageIndex = comboBoxType.SelectedIndex;

			// リストに追加したアイテムを選択状態にする
			listViewItems.Items[listViewItems.Items.Count - 1].Selected = true;

			// toolStripボタン[保存]を無効化
			toolStripButtonSave.Enabled = false;

			// Selecting the new row loads nothing from the file because its id is null, so the
			// controls are reset here and Save stays off until the first edit.
			comboBoxYear.SelectedIndex = 0;
			comboBoxMonth.SelectedIndex = 0;
			comboBoxDay.SelectedIndex = 0;
			textBoxMemo.Text = "";
			textBoxMemo.Focus();

			// コントロールにデフォルトアイテムをセット
			this.setDefaultItem();

			// ステータスバー更新
			refreshStatusBar();
		}

		// toolStripボタン [保存] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void toolStripButtonSave_Click(object sender, EventArgs e) {
			// 選択行が無いときは直前に選択していた予定を保存する
			this.saveSchedule(listViewItems.SelectedItems.Count > 0 ? listViewItems.SelectedItems[0].Index : justBeforeListViewSelectIndex);
			// 保存に失敗したとき（[保存]が有効のまま）は閉じない
			if (!toolStripButtonSave.Enabled) this.Close();
		}

		// toolStripボタン [削除] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void toolStripButtonDelete_Click(object sender, EventArgs e) {
			// 選択中の予定が1件以上のとき予定を削除する
			deleteSchedule();
		}

		// コントロールにデフォルトアイテムをセット
		private void setDefaultItem() {
			// Resets the editing controls to an empty appointment; callers that must not write
			// these resets into a row turn refreshByEvent off first. The alarm uses the fixed date
			// 2000-01-01 because only HH:mm is stored, and birth year 2000 lies inside the
			// designer's 1900 to 2100 range.
			checkBoxAlarm.Checked = false;
			dateTimePickerAlarm.Value = new DateTime(2000, 1, 1, 0, 0, 0);
			checkBoxFontColor.Checked = false;
			buttonFontColor.Visible = false;
			checkBoxBackColor.Checked = false;
			buttonBackColor.Visible = false;
			labelBirthYearSeireki.Visible = false;
			numericUpDownBirthYear.Visible = false;
			numericUpDownBirthYear.Value = 2000;
			labelBirthYearWareki.Visible = false;
			textBoxMemo.Text = "";
		}

		// 予定読み込み
		private void loadSchedule() {
			// A missing file just gives an empty list; any read or parse error is shown in a
			// message box, and the steps after the catch still run.
			try {
				if (File.Exists(Program.sheduleFile)) {
					XmlDocument xd = new XmlDocument();
					xd.Load(Program.sheduleFile);
					XmlElement xroot = xd.DocumentElement;

					// [item]ｲﾝﾃﾞｯｸｽを示す変数を定義
					int iItems;
					XmlNodeList xnlist = xroot.GetElementsByTagName("item");
					// The exclusion elements are passed to getYMD together with each item and the
					// shown date.
					XmlNodeList exclusionList = xroot.GetElementsByTagName("exclusion");
					// [item]の数だけ繰り返す
					for (iItems = 0; iItems < xnlist.Count; iItems++) {
						String yearRemark = "";
						String monthRemark = "";
						String dayRemark = "";
						XmlNode xn = xnlist[iItems];

						// 指定日の年月日の値をゲットする
						String[] YMD = CommonClass.getYMD(xn, exclusionList, year, month, day);
						// getYMD returns the year, month and day display texts of an item that
						// falls on the shown date; if any of them is null, the item is not listed.
						yearRemark = YMD[0];
						monthRemark = YMD[1];
						dayRemark = YMD[2];

						// XmlElement [item] から YMDをゲットできたら
						if (yearRemark != null && monthRemark != null && dayRemark != null) {
							ListViewItem item = listViewItems.Items.Add(xn.InnerText);
							if (CommonClass.japaneseYear) {
								item.SubItems.Add(CommonClass.ConvertToJapaneseYear(yearRemark) + monthRemark + dayRemark);
							} else {
								item.SubItems.Add(yearRemark + monthRemark + dayRemark);
							}
							// The type attribute is read without a check and becomes the row icon.
							item.ImageIndex = Convert.ToInt32(xn.Attributes["type"].Value);
							if (xn.Attributes["color"] != null) {
								String _c = xn.Attributes["color"].Value;
								// "#RRGGBB" is parsed as hex pairs, e.g. "#FF8000" gives 255, 128,
								// 0.
								item.ForeColor = Color.FromArgb(Convert.ToInt32(_c.Substring(1, 2), 16), Convert.ToInt32(_c.Substring(3, 2), 16), Convert.ToInt32(_c.Substring(5, 2), 16));
							}
							if (xn.Attributes["bgColor"] != null) {
								String _c = xn.Attributes["bgColor"].Value;
								item.BackColor = Color.FromArgb(Convert.ToInt32(_c.Substring(1, 2), 16), Convert.ToInt32(_c.Substring(3, 2), 16), Convert.ToInt32(_c.Substring(5, 2), 16));
							}
							// idList is resized after each added row so that idList[i] matches row
							// i; an item without an id leaves a null slot.
							Array.Resize(ref idList, listViewItems.Items.Count);
							if (xn.Attributes["id"] != null) {
								idList[listViewItems.Items.Count - 1] = xn.Attributes["id"].Value;
							}
						}
					}
				}
				// Selecting the first row raises listViewItems_SelectedIndexChanged while
				// refreshByEvent is still off, so the row's fields fill the controls without being
				// written back.
				if (listViewItems.Items.Count > 0) listViewItems.Items[0].Selected = true;

			} catch (Exception ex) {
				// Even after this message, the alarm list and status bar are refreshed and
				// event-driven updates are switched back on.
				MessageBox.Show("スケジュールの読み込みに失敗しました。\n(" + ex.Message + ")\n", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// アラームリストを更新
			CommonClass.setAlarmList();

			// ステータスバーの予定数表示を更新
			refreshStatusBar();

			// 値変更の都度 各項目へ値反映を開始
			refreshByEvent = true;

		}

		// numericUpDownBirthYear 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void numericUpDownBirthYear_ValueChanged(object sender, EventArgs e) {
			// 現在のアイテムを一旦更新
			updateListItem();

			// ステータスバーの予定数表示を更新したあと
			refreshStatusBar();

			// 和暦年号をラベルで表示
			CultureInfo ci = new CultureInfo("ja-JP", true);
			ci.DateTimeFormat.Calendar = new JapaneseCalendar();
			DateTime birthDay = getBirthDay();	// 誕生日
			// Set after updateListItem and refreshStatusBar, from the same clamped birth date the
			// age calculation uses.
			labelBirthYearWareki.Text = birthDay.ToString("（ggy年）", ci);
		}

		/// <summary>
		/// Typing in the box may not change Value until the control commits it, so key presses also
		/// go through updateListItem, which marks the row as changed and enables Save.
		/// </summary>
		private void numericUpDownBirthYear_KeyUp(object sender, KeyEventArgs e) {
			// 現在のアイテムを更新
			updateListItem();
		}

		// 予定保存
		private void saveSchedule(int idx) {
			// Loads the whole file, updates or adds the element for row idx, and writes the file
			// back. Save is disabled only after a successful write, and toolStripButtonSave_Click
			// relies on that to decide whether to close. An idx of -1 throws inside the try and
			// ends in the error message.
			try {
				String newId = null;

				XmlDocument doc = new XmlDocument();

				XmlElement xroot;		// xmlの最上位
				if (File.Exists(Program.sheduleFile)) {
					// 予定DBファイルが在れば読み込む
					doc.Load(Program.sheduleFile);
					xroot = doc.DocumentElement;
				} else {
					// 予定DBファイルが無ければ作成する
					xroot = doc.CreateElement("schedule");
					// A new file gets a "schedule" root element.
					doc.AppendChild(xroot);
				}

				XmlElement item = null;				// 予定そのもの	新規追加時に生成
				if (idList[idx] == null) {              // idリストが無い場合
					// A new id is the current time to the second, in yyMMddHHmmss form.
					newId = DateTime.Now.ToString("yyMMddHHmmss");
					item = doc.CreateElement("item");
					XmlAttribute xIdAttribute = doc.CreateAttribute("id");
					xIdAttribute.Value = newId;
					item.Attributes.Append(xIdAttribute);
				} else {                                // idリストが有る場合
					XmlNodeList xnode = xroot.GetElementsByTagName("item");
					// idListとidが一致するxnodeを探す
					bool exists = false;
					foreach (XmlElement xe in xnode) {
						if (xe.Attributes["id"].Value == idList[idx]) {
							item = xe;
							exists = true;
							break;
						}
					}
					// An id with no matching element returns before the write and before
					// setAlarmList, leaving Save enabled, so the form stays open.
					if (!exists) {
						MessageBox.Show("更新対象が見つかりません。");
						return;
					}
				}

				// Appending an attribute whose name already exists on the element replaces the old
				// one, so re-saving updates year, month, type and colors in place.
				XmlAttribute XyearAttribute = doc.CreateAttribute("year");
				if (comboBoxYear.Text == "毎年") {
					XyearAttribute.Value = "0";
				} else {
					if (CommonClass.japaneseYear) {
						// Era text is converted back with ConvertToSeireki and its first four
						// characters are kept; plain "2024年" gives "2024".
						XyearAttribute.Value = CommonClass.ConvertToSeireki(comboBoxYear.Text).Substring(0, 4);
					} else {
						XyearAttribute.Value = comboBoxYear.Text.Substring(0, 4);
					}
				}
				item.Attributes.Append(XyearAttribute);

				XmlAttribute XmonthAttribute = doc.CreateAttribute("month");
				if (comboBoxMonth.Text == "毎月") {
					XmonthAttribute.Value = "0";
				} else {
					// "3月" becomes "3".
					XmonthAttribute.Value = comboBoxMonth.Text.Replace("月", "");
				}
				item.Attributes.Append(XmonthAttribute);

				// dayに関してはValueを決めてから属性を付加する（Valueが無い場合は属性を付加しない）
				item.RemoveAttribute("day");
				// All three day attributes are removed first because each day choice writes a
				// different subset; only attributes that get a value below are appended.
				item.RemoveAttribute("dayOfWeek");
				item.RemoveAttribute("weekNum");
				XmlAttribute XdayAttribute = doc.CreateAttribute("day");
				XmlAttribute XdayOfWeekAttribute = doc.CreateAttribute("dayOfWeek");
				XmlAttribute XWeekNumAttribute = doc.CreateAttribute("weekNum");
				// Under a Japanese culture, "毎週水曜日" gives weekNum 0 and dayOfWeek 水, "第3水曜日" gives
				// weekNum 3 and dayOfWeek 水 by fixed character positions (so a one-digit week
				// number is assumed), and "15日" gives day 15.
				if (comboBoxDay.Text.IndexOf("毎週") != -1) {
					XWeekNumAttribute.Value = "0";
					XdayOfWeekAttribute.Value = comboBoxDay.Text.Replace("毎週", "").Replace("曜日", "");
				} else if (comboBoxDay.Text.IndexOf("第") != -1) {
					XWeekNumAttribute.Value = comboBoxDay.Text.Substring(1, 1);
					XdayOfWeekAttribute.Value = comboBoxDay.Text.Substring(2, 1);
				} else {
					XdayAttribute.Value = comboBoxDay.Text.Replace("日", "");
				}
				if (XdayAttribute.Value != "") item.Attributes.Append(XdayAttribute);
				if (XdayOfWeekAttribute.Value != "") item.Attributes.Append(XdayOfWeekAttribute);
				if (XWeekNumAttribute.Value != "") item.Attributes.Append(XWeekNumAttribute);

				XmlAttribute XtypeAttribute = doc.CreateAttribute("type");
				// The type is stored as the combo index, the same number loadSchedule uses as the
				// icon index.
				XtypeAttribute.Value = comboBoxType.SelectedIndex.ToString();
				item.Attributes.Append(XtypeAttribute);

				if (comboBoxType.Text == "誕生日") {
					//誕生日の場合は、生まれ年をXmlに追加
					XmlAttribute xBirthYearAttribute = doc.CreateAttribute("birthYear");
					xBirthYearAttribute.Value = numericUpDownBirthYear.Value.ToString();
					item.Attributes.Append(xBirthYearAttribute);
				}

				if (checkBoxAlarm.Checked) {
					XmlAttribute XalarmAttribute = doc.CreateAttribute("alarm");
					// Stored as HH:mm; listViewItems_SelectedIndexChanged splits it at the colon.
					XalarmAttribute.Value = dateTimePickerAlarm.Value.ToString("HH:mm");
					item.Attributes.Append(XalarmAttribute);
				} else {
					if (item.Attributes["alarm"] != null) item.RemoveAttribute("alarm");
				}

				if (checkBoxFontColor.Checked) {
					Color c = buttonFontColor.BackColor;
					// Alpha is dropped: Color.Red gives "#FF0000".
					String hex = "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
					XmlAttribute XcolorAttribute = doc.CreateAttribute("color");
					XcolorAttribute.Value = hex;
					item.Attributes.Append(XcolorAttribute);
				} else {
					item.RemoveAttribute("color");
				}

				if (checkBoxBackColor.Checked) {
					Color c = buttonBackColor.BackColor;
					String hex = "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
					XmlAttribute XbackColorAttribute = doc.CreateAttribute("bgColor");
					XbackColorAttribute.Value = hex;
					item.Attributes.Append(XbackColorAttribute);
				} else {
					item.RemoveAttribute("bgColor");
				}

				// InnerText replaces any child content of the element with the memo text.
				item.InnerText = textBoxMemo.Text;

				// Only a new element is attached to the root, and its id is recorded so the next
				// save of this row updates it.
				if (idList[idx] == null) {
					xroot.AppendChild(item);
					idList[idx] = newId;
				}

				doc.Save(Program.sheduleFile);

				// 各種保存ボタンをを無効化する
				toolStripButtonSave.Enabled = false;
			} catch (Exception e) {
				// Save stays enabled, so toolStripButtonSave_Click does not close the form.
				MessageBox.Show("スケジュールの保存に失敗しました。\n\n(" + e.Message + ")\n\n" + e.StackTrace, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// アラームリストを更新
			CommonClass.setAlarmList();

		}

		// 予定削除
		private void deleteSchedule() {
			// 選択項目が無い場合は削除対象無し
			if (listViewItems.SelectedItems.Count == 0) return;

			// The user is asked first, with the row's text shown in the question.
			DialogResult dr = MessageBox.Show("「" + listViewItems.SelectedItems[0].Text + "」\r\nを削除しても宜しいですか？", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			if (dr == DialogResult.Yes) {
				try {
					// The row index picks the row's XML id from idList; a row never saved has a
					// null id, matches no element and gets the not-found message.
					int idx = listViewItems.SelectedIndices[0];

					// 予定が選択されているときは、XmlDocumentに保存されている予定から削除する
					XmlDocument xd = new XmlDocument();
					XmlElement xroot;
					XmlElement item = null;

					// If the file does not exist, Load throws and the catch shows the failure
					// message.
					xd.Load(Program.sheduleFile);
					xroot = xd.DocumentElement;
					XmlNodeList xnode = xroot.GetElementsByTagName("item");
					bool existsIdList = false;
					// idListとidが一致するxnodeを探す
					for (int i = 0; i < xnode.Count; i++) {
						if (((XmlElement)xnode[i]).Attributes["id"].Value == idList[idx]) {
							item = (XmlElement)xnode[i];
							existsIdList = true;
							break;
						}
					}
					if (existsIdList == false) {
						MessageBox.Show("削除対象が見つかりません。");
					} else {
						// itemをrootから削除する
						xroot.RemoveChild(item);
						// Whether or not an element was removed, refreshFrm then reloads the list
						// from the file, which also drops rows that were never saved.
						xd.Save(Program.sheduleFile);
					}
					// リフレッシュ
					refreshFrm();

				} catch (Exception e) {
					MessageBox.Show("スケジュールの削除に失敗しました。\n\n(" + e.Message + ")\n\n" + e.StackTrace, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				// アラームリストを更新
				CommonClass.setAlarmList();

				// ステータスバーの予定数表示を更新
				refreshStatusBar();
			}
		}

		// DateTimePicker [予定日] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void dateTimePicker1_ValueChanged(object sender, EventArgs e) {
			// 和暦表示の場合は元号で表示する
			if (CommonClass.japaneseYear) {
				// With era display, the era and year for the current value are baked into
				// CustomFormat as literal text, so the format is rebuilt on every change.
				JapaneseCalendar jCal = new JapaneseCalendar();
				CultureInfo culture = new CultureInfo("ja-JP");
				culture.DateTimeFormat.Calendar = jCal;
				dateTimePicker1.CustomFormat = dateTimePicker1.Value.ToString("ggy", culture) + "年M月d日 (ddd)";
			}
			// 値変更の都度 各項目へ値反映を開始していれば
			if (refreshByEvent) {
				// 予定リストしなおし
				refreshFrm();
			}
		}

		// ListView [予定一覧] 既定のｲﾍﾞﾝﾄﾊﾝﾄﾞﾗ
		private void listViewItems_SelectedIndexChanged(object sender, EventArgs e) {
			// idListに値がセットされていない場合は処理しない
			if (idList.Length == 0) return;

			// 未保存の予定がある場合は問い合わせダイアログを表示
			if (toolStripButtonSave.Enabled == true) {
				//いったん保存ボタンを不可化しておく
				toolStripButtonSave.Enabled = false;

				// ListView also raises this event when the old row is deselected; Save is turned
				// off before the prompt, so one change prompts only once. Yes saves the row just
				// left (justBeforeListViewSelectIndex); No restores that row's display from
				// beforeItem.
				if (MessageBox.Show("予定内容 「" + textBoxMemo.Text.Replace("\r\n", "") + "」 が変更されています。\n\n変更を保存しますか？", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
					if (justBeforeListViewSelectIndex != -1)
						saveSchedule(justBeforeListViewSelectIndex);
				} else {
					// ダイアログから[いいえ]が押されたら戻す
					int oldIndex = beforeItem.selectIndex;
					// Only the row's display is restored; the file was not changed, so selecting
					// the row again reads the old values.
					listViewItems.Items[oldIndex].Text						= beforeItem.Text;
					listViewItems.Items[oldIndex].SubItems[1].Text			= beforeItem.SubItemText;
					listViewItems.Items[oldIndex].ImageIndex				= beforeItem.ImageIndex;
					listViewItems.Items[oldIndex].ForeColor					= beforeItem.ForeColor;
					listViewItems.Items[oldIndex].BackColor					= beforeItem.BackColor;
				}
			}

			// refrshByEventを偽にして
			bool oldRefreshByEvents = refreshByEvent;
			// Events are off while the selected element is copied into the controls, so filling
			// them writes nothing back.
			refreshByEvent = false;

			// 選択中の予定が1件以上のとき選択した予定を編集画面に反映する
			if (listViewItems.SelectedItems.Count > 0) {
				// コントロールにデフォルトアイテムをセット
				setDefaultItem();

				// XmlDocumentに保存されている予定から選択されているアイテムを見つける
				if (File.Exists(Program.sheduleFile)) {
					XmlDocument xd = new XmlDocument();
					xd.Load(Program.sheduleFile);
					XmlElement xroot = xd.DocumentElement;
					XmlNodeList xnlist = xroot.GetElementsByTagName("item");
					XmlNodeList exclusionList = xroot.GetElementsByTagName("exclusion");

					int iItems;                          
					// [item]の数だけ繰り返す
					for (iItems = 0; iItems < xnlist.Count; iItems++) {
						XmlNode xn = xnlist[iItems];

						// Matching is by id; a new row's null id matches no element, so its
						// controls keep the setDefaultItem values.
						if (xn.Attributes["id"].Value == idList[listViewItems.SelectedItems[0].Index]) {
							String yearRemark = "";
							String monthRemark = "";
							String dayRemark = "";

							// 指定日の年月日の値をゲットする
							String[] YMD = CommonClass.getYMD(xn, exclusionList, year, month, day);
							yearRemark = YMD[0];
							monthRemark = YMD[1];
							dayRemark = YMD[2];
								
							// 表示用エリアに展開する
							if (yearRemark != null) {
								// A year text containing "～" is shown as "毎年".
								if (yearRemark.IndexOf("～") == -1) {
									if (CommonClass.japaneseYear) {
										comboBoxYear.Text = CommonClass.ConvertToJapaneseYear(yearRemark);
									} else {
										comboBoxYear.Text = yearRemark;
									}
								} else {
									comboBoxYear.Text = "毎年";
								}
							}

							comboBoxMonth.Text = monthRemark;
							comboBoxDay.Text = dayRemark;
							// Setting the type index raises comboBoxType_SelectedIndexChanged,
							// which does nothing while events are off, so the icon and birthday
							// controls are set here instead.
							comboBoxType.SelectedIndex = Convert.ToInt32(xn.Attributes["type"].Value);

							pictureBoxType.Image = imageListType.Images[comboBoxType.SelectedIndex];
							if (comboBoxType.Text == "誕生日") {
								// 誕生日の場合は西暦の誕生年を表示
								if (((XmlElement)xn).HasAttribute("birthYear")) {
									// The stored birth year must lie inside the 1900 to 2100 range
									// set in InitializeComponent, or this assignment throws.
									numericUpDownBirthYear.Value = Convert.ToInt32(xn.Attributes["birthYear"].Value);
								}
								labelBirthYearSeireki.Visible = true;
								numericUpDownBirthYear.Visible = true;
								labelBirthYearWareki.Visible = true;
							}

							if (xn.Attributes["alarm"] != null && xn.Attributes["alarm"].Value.Trim().Length > 0) {
								String aStr = xn.Attributes["alarm"].Value;
								int sep = aStr.IndexOf(":");
								String hh = aStr.Substring(0, sep);
								String mm = aStr.Substring(sep + 1, aStr.Length - sep - 1);
								checkBoxAlarm.Checked = true;
								// "07:30" gives 7 and 30 on the fixed date 2000-01-01, the same
								// date setDefaultItem uses.
								DateTime a = new DateTime(2000, 1, 1, Convert.ToInt32(hh), Convert.ToInt32(mm), 0);
								dateTimePickerAlarm.Value = a;
							}

							// 文字色
							if (xn.Attributes["color"] != null) {
								// フレームの文字色変更
								String fColor = xn.Attributes["color"].Value;
								checkBoxFontColor.Checked = true;
								int r = Convert.ToInt32(fColor.Substring(1, 2), 16);
								int g = Convert.ToInt32(fColor.Substring(3, 2), 16);
								int b = Convert.ToInt32(fColor.Substring(5, 2), 16);
								buttonFontColor.BackColor = Color.FromArgb(r, g, b);
								buttonFontColor.Visible = true;
							}

							// 背景色
							if (xn.Attributes["bgColor"] != null) {
								// 内容欄の背景色変更
								String bColor = xn.Attributes["bgColor"].Value;
								checkBoxBackColor.Checked = true;
								int r = Convert.ToInt32(bColor.Substring(1, 2), 16);
								int g = Convert.ToInt32(bColor.Substring(3, 2), 16);
								int b = Convert.ToInt32(bColor.Substring(5, 2), 16);
								buttonBackColor.BackColor = Color.FromArgb(r, g, b);
								buttonBackColor.Visible = true;
							}

							// 内容TextBox[textBoxMemo]の設定
							if (xn.InnerText != null) textBoxMemo.Text = xn.InnerText;

							// Only the first element with a matching id is loaded.
							break;
						}
					}
				}

				// 変更前のリストビューアイテムを保持しておく
				beforeItem.selectIndex			= listViewItems.SelectedItems[0].Index;
				// Taken after the controls are filled, so it records the row exactly as the file
				// describes it.
				beforeItem.Text					= listViewItems.SelectedItems[0].Text;
				beforeItem.SubItemText			= listViewItems.SelectedItems[0].SubItems[1].Text;
				beforeItem.ImageIndex			= listViewItems.SelectedItems[0].ImageIndex;
				// 文字色：ListViewの選択アイテムに文字色があればセットする
				if (checkBoxFontColor.Checked) {
					beforeItem.ForeColor	= listViewItems.SelectedItems[0].ForeColor;
				} else {
					// When no color is set, the default window colors are recorded, and those are
					// what answering No restores.
					beforeItem.ForeColor	= SystemColors.WindowText;
				}
				// 背景色：ListViewの選択アイテムに背景色があればセットする
				if (checkBoxBackColor.Checked) {
					beforeItem.BackColor	= listViewItems.SelectedItems[0].BackColor;
				} else {
					beforeItem.BackColor	= SystemColors.Window;
				}
			}

			// [選択行更新で更新]フラグを戻す
			refreshByEvent = oldRefreshByEvents;

			// リストビューが変更されたとき１つ前の選択アイテムを保持しておく
			if (listViewItems.SelectedItems.Count > 0) {
				// Updated only when a row is selected, so the deselection event keeps the old
				// row's index for the save prompt.
				justBeforeListViewSelectIndex = listViewItems.SelectedItems[0].Index;
			}

			// ステータスバーの予定数表示を更新
			refreshStatusBar();
		}

	}
}
