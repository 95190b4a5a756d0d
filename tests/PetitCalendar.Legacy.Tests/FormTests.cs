/*
 * Drives the legacy FormEdit and FormAlarm windows the way Program creates them, then checks the
 * outcome by loading the XML schedule file back from disk. Each test gets its own temporary folder
 * for the schedule file and starts with Western years; Dispose closes every open form, resets the
 * era setting and deletes the folder. The assembly runs its tests one at a time, which keeps tests
 * that set static members such as Program.sheduleFile and CommonClass.japaneseYear apart. Helpers
 * reach private controls through reflection, pump the message loop after showing a form, and
 * answer blocking message boxes from a timer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PetitCalendar.Tests {
	// FormEdit / FormAlarm を Program がつなぐとおりに操作し、予定ファイルを読んで確かめる
	public class FormTests : IDisposable {
		private readonly String dir = Path.Combine(Path.GetTempPath(), "petit-legacy-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Tests return the date picker to this date after moving it elsewhere.
		/// </summary>
		private static readonly DateTime date = new DateTime(2026, 12, 11);	// 金曜日・第2週

		public FormTests() {
			Directory.CreateDirectory(dir);
			Program.sheduleFile = Path.Combine(dir, "schedule.xml");
			CommonClass.japaneseYear = false;
		}

		public void Dispose() {
			// The open-forms list is copied first because disposing a form removes it from
			// Application.OpenForms during the loop.
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Dispose();
			CommonClass.japaneseYear = false;
			Directory.Delete(dir, true);
		}

		internal static void writeSchedule(params String[] items) {
			File.WriteAllText(Program.sheduleFile, "<schedule>" + String.Join("", items) + "</schedule>");
			// setAlarmList runs right after the file is written, so the alarm list and later form
			// loads see the new items.
			CommonClass.setAlarmList();
		}

		private static XmlElement readItem(String id = null) {
			XmlDocument doc = new XmlDocument();
			doc.Load(Program.sheduleFile);
			// With no id the first item is returned; FirstOrDefault gives null when nothing
			// matches, which the delete checks rely on.
			return doc.DocumentElement.GetElementsByTagName("item").Cast<XmlElement>().FirstOrDefault(e => id == null || e.GetAttribute("id") == id);
		}

		internal static T field<T>(object o, String name) {
			// Only instance fields are looked up; a misspelled name makes GetField return null,
			// and the test then fails with a NullReferenceException.
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
		}

		private static void setRefreshByEvent(bool value) {
			// Sets FormEdit's private static refreshByEvent flag; being static, it stays changed
			// for later forms until it is set back.
			typeof(FormEdit).GetField("refreshByEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
		}

		private static FormEdit open(params String[] args) {
			FormEdit f = Program.createFormEdit(args);
			f.Show();
			// DoEvents lets the handlers queued by Show run before the test reads the controls.
			Application.DoEvents();
			return f;
		}

		private static String[] texts(ComboBox c) {
			return c.Items.Cast<object>().Select(o => o.ToString()).ToArray();
		}

		private static String[] listed(FormEdit f) {
			// Each row becomes its text and its second column, the date description, joined by |.
			return field<ListView>(f, "listViewItems").Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text).ToArray();
		}

		// 次に出るメッセージボックスに answer で答える
		internal static void answerMessageBox(DialogResult answer) {
			// A Windows Forms timer ticks on the UI thread even while a message box runs its modal
			// loop, so it must be started before the call that shows the box. Every 100 ms it
			// looks for an open MessageBoxForm and sets that box's DialogResult, which closes it
			// with the given answer.
			Timer t = new Timer { Interval = 100 };
			t.Tick += delegate {
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) {
					if (f.GetType().Name != "MessageBoxForm") continue;
					t.Stop();
					f.DialogResult = answer;
				}
			};
			t.Start();
		}

		[Fact]
		public void noArgumentOpensTodayWithRokuyoCombosAndTodaysSchedules() {
			DateTime today = DateTime.Today;
			// createScheduleFile has to leave a file whose root element is schedule.
			Program.createScheduleFile();
			Assert.Equal("schedule", readRoot().Name);
			writeSchedule("<item id=\"1\" year=\"" + today.Year + "\" month=\"" + today.Month + "\" day=\"" + today.Day + "\" type=\"0\">今日の予定</item>");

			FormEdit f = open();

			// The label ends with the day's rokuyo in square brackets.
			Assert.Equal("の予定 [" + CommonClass.getRokuyo(today.Year, today.Month, today.Day) + "]", field<Label>(f, "label1").Text);
			// The year and month combos offer the shown date's own value followed by 毎年 or 毎月.
			Assert.Equal(new[] { today.Year + "年", "毎年" }, texts(field<ComboBox>(f, "comboBoxYear")));
			Assert.Equal(new[] { today.Month + "月", "毎月" }, texts(field<ComboBox>(f, "comboBoxMonth")));
			Assert.Equal(today.Day + "日", texts(field<ComboBox>(f, "comboBoxDay"))[0]);
			Assert.Equal(new[] { "今日の予定|" + today.Year + "年" + today.Month + "月" + today.Day + "日" }, listed(f));
		}

		private static XmlElement readRoot() {
			XmlDocument doc = new XmlDocument();
			doc.Load(Program.sheduleFile);
			return doc.DocumentElement;
		}

		[Fact]
		public void birthdayWithAlarmAndColoursIsSavedAndListedAgain() {
			writeSchedule();
			FormEdit f = open("2026-12-11");
			field<TextBox>(f, "textBoxMemo").Text = "母の誕生日";
			// Typing a memo adds a row to the list before anything is saved.
			Assert.Equal(new[] { "母の誕生日|2026年12月11日" }, listed(f));

			field<ComboBox>(f, "comboBoxType").SelectedIndex = 3;
			field<NumericUpDown>(f, "numericUpDownBirthYear").Value = 1990;
			// 1990 is Heisei 2.
			Assert.Equal("（平成2年）", field<Label>(f, "labelBirthYearWareki").Text);
			// 年齢は今日までの満年月（12月11日生まれ）
			DateTime today = DateTime.Today;
			// Counts whole months of age for a 12-11 birthday; for example, on 2026-12-10 it gives
			// 36*12 + 12 - 12 - 1 = 431 months, shown as 35歳11ヶ月.
			int months = (today.Year - 1990) * 12 + today.Month - 12 - (today.Day < 11 ? 1 : 0);
			Assert.StartsWith(months / 12 + "歳" + months % 12 + "ヶ月", field<ToolStripStatusLabel>(f, "toolStripStatusLabelAppointmentInfo").Text);
			field<CheckBox>(f, "checkBoxAlarm").Checked = true;
			// Only the time of day counts; it is saved as 10:05.
			field<DateTimePicker>(f, "dateTimePickerAlarm").Value = new DateTime(2000, 1, 1, 10, 5, 0);
			// 色ダイアログで選んだのと同じ状態にする
			setRefreshByEvent(false);
			field<CheckBox>(f, "checkBoxFontColor").Checked = true;
			field<Button>(f, "buttonFontColor").BackColor = Color.FromArgb(0x12, 0x34, 0x56);
			field<CheckBox>(f, "checkBoxBackColor").Checked = true;
			field<Button>(f, "buttonBackColor").BackColor = Color.FromArgb(0xAB, 0xCD, 0xEF);
			setRefreshByEvent(true);
			// Saving writes the file and closes the form.
			field<ToolStripButton>(f, "toolStripButtonSave").PerformClick();

			Assert.True(f.IsDisposed);
			XmlElement item = readItem();
			// The birthday type saves year 0 and keeps the birth year in its own attribute;
			// colours are written as #RRGGBB.
			Assert.Equal(new[] { "0", "12", "11", "3", "1990", "10:05", "#123456", "#ABCDEF", "母の誕生日" },
				new[] { item.GetAttribute("year"), item.GetAttribute("month"), item.GetAttribute("day"), item.GetAttribute("type"), item.GetAttribute("birthYear"), item.GetAttribute("alarm"), item.GetAttribute("color"), item.GetAttribute("bgColor"), item.InnerText });

			FormEdit again = open("2026-12-11");
			ListViewItem row = field<ListView>(again, "listViewItems").Items[0];
			// The row's image index equals the type index 3, and its colours come back from the
			// saved attributes.
			Assert.Equal(new object[] { "母の誕生日|1990年～12月11日", 3, Color.FromArgb(0x12, 0x34, 0x56).ToArgb(), Color.FromArgb(0xAB, 0xCD, 0xEF).ToArgb() },
				new object[] { listed(again)[0], row.ImageIndex, row.ForeColor.ToArgb(), row.BackColor.ToArgb() });
			Assert.Equal("母の誕生日", field<TextBox>(again, "textBoxMemo").Text);
			Assert.Equal("誕生日", field<ComboBox>(again, "comboBoxType").Text);
			Assert.Equal(1990, field<NumericUpDown>(again, "numericUpDownBirthYear").Value);
			Assert.True(field<CheckBox>(again, "checkBoxAlarm").Checked);
		}

		[Fact]
		public void repeatingItemsChosenInTheCombosAreListedOnMatchingDatesOnly() {
			writeSchedule();
			FormEdit f = open("2026-12-11");
			ComboBox day = field<ComboBox>(f, "comboBoxDay");
			// 2026-12-11 is the second Friday of its month, so the day combo offers the fixed day,
			// 第2金曜日 and 毎週金曜日.
			Assert.Equal(new[] { "11日", "第2金曜日", "毎週金曜日" }, texts(day));
			field<TextBox>(f, "textBoxMemo").Text = "燃えるごみ";
			// Month index 1 is 毎月 and day index 2 is the weekly choice, so the item saves weekNum
			// 0, dayOfWeek 金 and month 0, while year stays 2026.
			field<ComboBox>(f, "comboBoxMonth").SelectedIndex = 1;
			day.SelectedIndex = 2;
			field<ToolStripButton>(f, "toolStripButtonSave").PerformClick();
			XmlElement item = readItem();
			Assert.Equal("0|金|2026|0", item.GetAttribute("weekNum") + "|" + item.GetAttribute("dayOfWeek") + "|" + item.GetAttribute("year") + "|" + item.GetAttribute("month"));

			// 2026-01-02 is a Friday and matches; 01-03 is a Saturday, and 2027-01-01 is a Friday
			// but outside the fixed year 2026.
			Assert.Equal(new[] { "燃えるごみ|2026年毎月毎週金曜日" }, listed(open("2026-01-02")));
			Assert.Empty(listed(open("2026-01-03")));
			Assert.Empty(listed(open("2027-01-01")));

			readRoot();
			XmlDocument doc = new XmlDocument();
			doc.Load(Program.sheduleFile);
			// An exclusion element carrying the item's id hides the item on that one date only.
			XmlElement ex = doc.CreateElement("exclusion");
			ex.SetAttribute("id", item.GetAttribute("id")); ex.SetAttribute("year", "2026"); ex.SetAttribute("month", "1"); ex.SetAttribute("day", "2");
			doc.DocumentElement.AppendChild(ex);
			doc.Save(Program.sheduleFile);
			Assert.Empty(listed(open("2026-01-02")));
		}

		[Fact]
		public void weeklyItemEditedIntoAFixedDayKeepsOnlyTheDay() {
			writeSchedule("<item id=\"1\" year=\"0\" month=\"0\" weekNum=\"2\" dayOfWeek=\"金\" type=\"0\">第2金曜</item>");
			FormEdit f = open("2026-12-11");
			field<ComboBox>(f, "comboBoxDay").SelectedIndex = 0;
			field<ToolStripButton>(f, "toolStripButtonSave").PerformClick();
			XmlElement item = readItem("1");
			// GetAttribute gives an empty string for a missing attribute, so the expected value
			// shows that weekNum and dayOfWeek were removed when the item became a fixed day.
			Assert.Equal("11||", item.GetAttribute("day") + "|" + item.GetAttribute("weekNum") + "|" + item.GetAttribute("dayOfWeek"));
		}

		[Fact]
		public void birthYearWithoutTheLeapDayCountsFromTheLastDayOfFebruary() {
			writeSchedule();
			// 2001 has no February 29, but the era label for that birth year still reads Heisei
			// 13.
			FormEdit f = open("2028-02-29");
			field<ComboBox>(f, "comboBoxType").SelectedIndex = 3;
			field<NumericUpDown>(f, "numericUpDownBirthYear").Value = 2001;
			Assert.Equal("（平成13年）", field<Label>(f, "labelBirthYearWareki").Text);
		}

		[Fact]
		public void withNoRowSelectedTypeChangeAndSaveGoToTheItemLastShown() {
			writeSchedule("<item id=\"1\" year=\"2026\" month=\"12\" day=\"11\" type=\"0\">一つ目</item>",
				"<item id=\"2\" year=\"2026\" month=\"12\" day=\"11\" type=\"0\">二つ目</item>");
			FormEdit f = open("2026-12-11");
			ListView list = field<ListView>(f, "listViewItems");
			// Selecting and then clearing the selection leaves no row selected, while the second
			// item stays the one last shown; the type change and the save must apply to it, not to
			// the first item.
			list.Items[1].Selected = true;
			list.SelectedItems.Clear();
			field<ComboBox>(f, "comboBoxType").SelectedIndex = 2;
			field<TextBox>(f, "textBoxMemo").Text = "二つ目を変更";
			field<ToolStripButton>(f, "toolStripButtonSave").PerformClick();
			Assert.True(f.IsDisposed);
			Assert.Equal("一つ目|0", readItem("1").InnerText + "|" + readItem("1").GetAttribute("type"));
			Assert.Equal("二つ目を変更|2", readItem("2").InnerText + "|" + readItem("2").GetAttribute("type"));
		}

		[Fact]
		public void datePickerReloadsUnsavedChangesAskAndDeleteRemovesTheItem() {
			writeSchedule("<item id=\"1\" year=\"2026\" month=\"12\" day=\"11\" type=\"0\">一つ目</item>",
				"<item id=\"2\" year=\"2026\" month=\"12\" day=\"11\" type=\"0\">二つ目</item>",
				"<item id=\"3\" year=\"2026\" month=\"12\" day=\"12\" type=\"0\">翌日</item>");
			FormEdit f = open("2026-12-11");
			DateTimePicker picker = field<DateTimePicker>(f, "dateTimePicker1");
			// Changing the picker reloads the list for the new date.
			picker.Value = new DateTime(2026, 12, 12);
			Assert.Equal(new[] { "翌日|2026年12月12日" }, listed(f));
			picker.Value = date;
			Assert.Equal(2, listed(f).Length);

			// 一つ目を変更したまま二つ目を選ぶと保存を問い合わせる
			field<TextBox>(f, "textBoxMemo").Text = "一つ目を変更";
			ListView list = field<ListView>(f, "listViewItems");
			// The answer is queued first because choosing another row while the memo has unsaved
			// changes asks whether to save; Yes writes item 1 and then loads item 2.
			answerMessageBox(DialogResult.Yes);
			list.Items[1].Selected = true;
			Assert.Equal("一つ目を変更", readItem("1").InnerText);
			Assert.Equal("二つ目", field<TextBox>(f, "textBoxMemo").Text);

			// Delete asks for confirmation before it removes the item from the file and the list.
			answerMessageBox(DialogResult.Yes);
			field<ToolStripButton>(f, "toolStripButtonDelete").PerformClick();
			Assert.Null(readItem("2"));
			Assert.Equal(new[] { "一つ目を変更|2026年12月11日" }, listed(f));
		}

		[Fact]
		public void scheduleIdArgumentOpensTheScheduleOnItsNextDate() {
			DateTime next = DateTime.Today.AddDays(3);
			// The id argument refers to a yearly item three days ahead, so the form opens on that
			// item's next date and shows its memo.
			writeSchedule("<item id=\"260101000000\" year=\"0\" month=\"" + next.Month + "\" day=\"" + next.Day + "\" type=\"2\">記念日</item>");
			FormEdit f = open("260101000000");
			Assert.Equal(next, field<DateTimePicker>(f, "dateTimePicker1").Value.Date);
			Assert.Equal("記念日", field<TextBox>(f, "textBoxMemo").Text);
		}

		[Fact]
		public void alarmOfTodayOpensFormAlarmOnceAndItsChoicesAreSaved() {
			DateTime today = DateTime.Today;
			// The string is indexed by DayOfWeek, where Sunday is 0, to pick today's weekday
			// character, so these weekly items fall on today.
			String day = "year=\"0\" month=\"0\" weekNum=\"0\" dayOfWeek=\"" + "日月火水木金土"[(int)today.DayOfWeek] + "\"";
			// 日付が変わる直前でも今日のうちの時刻にする
			String coming = (DateTime.Now.AddMinutes(2).Date == today ? DateTime.Now.AddMinutes(2) : today.AddHours(23).AddMinutes(59)).ToString("H:mm");
			writeSchedule("<item id=\"1\" " + day + " type=\"0\" alarm=\"" + coming + "\">会議</item>",
				"<item id=\"2\" year=\"" + today.Year + "\" month=\"" + today.Month + "\" day=\"" + today.Day + "\" type=\"0\" alarm=\"" + coming + "\">歯医者</item>",
				"<item id=\"3\" " + day + " type=\"0\" alarm=\"0:00\">済んだ</item>");
			// Item 3's alarm at 0:00 has already passed today and is left out of the list.
			Assert.Equal(new[] { "1", "2" }, CommonClass.alarmList.Select(a => a.Key).ToArray());
			// Both alarms are still minutes away, so no alarm window opens yet.
			Program.checkAlarm();
			Assert.Empty(Application.OpenForms.OfType<FormAlarm>());

			// その分になったとき1回だけ開く
			CommonClass.alarmList[0] = new System.Collections.Generic.KeyValuePair<String, DateTime>("1", DateTime.Now);
			Program.checkAlarm();
			Program.checkAlarm();
			FormAlarm alarm = Application.OpenForms.OfType<FormAlarm>().Single();
			Application.DoEvents();
			Assert.Equal(today.ToString("yyyy年M月d日") + " " + coming + " のアラーム", field<Label>(alarm, "labelAlarmTime").Text);
			Assert.Equal("会議", field<TextBox>(alarm, "textBoxMemo").Text);

			// 再アラーム（繰り返し予定なので確認に答える）
			field<CheckBox>(alarm, "checkBoxAgain").Checked = true;
			// Only the time part is saved, so the alarm becomes 23:30.
			field<DateTimePicker>(alarm, "dateTimePickerAgainTime").Value = today.AddHours(23).AddMinutes(30);
			answerMessageBox(DialogResult.Yes);
			field<Button>(alarm, "buttonOK").PerformClick();
			Assert.Equal("23:30", readItem("1").GetAttribute("alarm"));

			// 予定移動つきの再アラーム
			alarm = showAlarm("2");
			field<CheckBox>(alarm, "checkBoxAgain").Checked = true;
			field<CheckBox>(alarm, "checkBoxMove").Checked = true;
			// With the move option on, the item takes the chosen date as its year, month and day
			// and the chosen time as its alarm.
			field<DateTimePicker>(alarm, "dateTimePickerAgainDate").Value = new DateTime(2030, 2, 3);
			field<DateTimePicker>(alarm, "dateTimePickerAgainTime").Value = today.AddHours(8);
			field<Button>(alarm, "buttonOK").PerformClick();
			XmlElement moved = readItem("2");
			Assert.Equal("2030/2/3 8:00", moved.GetAttribute("year") + "/" + moved.GetAttribute("month") + "/" + moved.GetAttribute("day") + " " + moved.GetAttribute("alarm"));

			// OK だけならアラームを消す
			alarm = showAlarm("1");
			field<Button>(alarm, "buttonOK").PerformClick();
			Assert.False(readItem("1").HasAttribute("alarm"));

			// この予定を削除する
			alarm = showAlarm("3");
			field<CheckBox>(alarm, "checkBoxDelete").Checked = true;
			answerMessageBox(DialogResult.Yes);
			field<Button>(alarm, "buttonOK").PerformClick();
			Assert.Null(readItem("3"));
		}

		private static FormAlarm showAlarm(String id) {
			FormAlarm alarm = new FormAlarm(id);
			alarm.Show();
			Application.DoEvents();
			return alarm;
		}

		[Fact]
		public void japaneseYearShowsReiwaButSavesTheWesternYear() {
			// japaneseYear changes only what is shown; the saved year attribute stays Western.
			CommonClass.japaneseYear = true;
			writeSchedule();
			FormEdit f = open("2026-12-11");
			Assert.Equal(new[] { "令和8年", "毎年" }, texts(field<ComboBox>(f, "comboBoxYear")));
			field<TextBox>(f, "textBoxMemo").Text = "和暦";
			Assert.Equal(new[] { "和暦|令和8年12月11日" }, listed(f));
			field<ToolStripButton>(f, "toolStripButtonSave").PerformClick();
			XmlElement item = readItem();
			Assert.Equal("2026", item.GetAttribute("year"));
			Assert.Equal(new[] { "和暦|令和8年12月11日" }, listed(open("2026-12-11")));

			// This only changes the copy readItem loaded; the alarm the label shows is set on
			// Program.xmldocShedulle after setAlarmList and before Show.
			item.SetAttribute("alarm", "10:05");
			FormAlarm alarm = new FormAlarm(item.GetAttribute("id"));
			CommonClass.setAlarmList();
			Program.xmldocShedulle.DocumentElement.GetElementsByTagName("item").Cast<XmlElement>().Single().SetAttribute("alarm", "10:05");
			alarm.Show();
			Application.DoEvents();
			Assert.Matches("^令和\\d+年\\d+月\\d+日 10:05 のアラーム$", field<Label>(alarm, "labelAlarmTime").Text);
		}
	}
}
