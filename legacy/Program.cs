/*
 * Starts the legacy WinForms calendar. It reads the era setting, creates an empty schedule file if
 * needed, builds today's alarm list, and then polls that list once a second while the edit form
 * chosen from the command line runs. sheduleFile and xmldocShedulle are static state shared with
 * CommonClass, whose setAlarmList reloads the document.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace PetitCalendar {
	static class Program {
		// 予定ファイル（プログラムと同じフォルダの schedule.xml）
		public static String sheduleFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schedule.xml");
		// 読み込んだ予定
		public static XmlDocument xmldocShedulle = new XmlDocument();

		// 引数なし：今日 / yyyy-MM-dd：その日 / それ以外：予定のid
		[STAThread]
		static void Main(string[] args) {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// 和暦表示の設定を読み込む
			bool.TryParse(ConfigurationManager.AppSettings["japaneseYear"], out CommonClass.japaneseYear);

			// 予定ファイルが無ければ空で作成し、アラームリストを作る
			createScheduleFile();
			// Runs after createScheduleFile, so the file exists and setAlarmList loads it into
			// xmldocShedulle instead of returning early.
			CommonClass.setAlarmList();

			// アラームの監視
			Timer timerAlarm = new Timer();
			timerAlarm.Interval = 1000;
			// This is the System.Windows.Forms timer, whose Tick is raised on the UI thread, so
			// checkAlarm can open forms directly.
			timerAlarm.Tick += delegate { checkAlarm(); };
			timerAlarm.Start();

			Application.Run(createFormEdit(args));
		}

		// 予定ファイルが無ければ空で作成
		public static void createScheduleFile() {
			if (File.Exists(sheduleFile)) return;
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			doc.AppendChild(doc.CreateElement("schedule"));
			doc.Save(sheduleFile);
		}

		// 引数に応じた編集画面を作成
		public static FormEdit createFormEdit(string[] args) {
			DateTime dt = DateTime.Today;
			// A first argument that fails TryParseExact is treated as a schedule id. When there
			// are no arguments, dt stays today.
			if (args.Length == 0 || DateTime.TryParseExact(args[0], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) {
				return new FormEdit(dt.Year, dt.Month, dt.Day);
			}
			return new FormEdit(args[0]);
		}

		// 時刻になったアラームの画面を開く（1件につき1回）
		public static void checkAlarm() {
			// Iterates over a ToArray copy because entries are removed during the loop. Each entry
			// is removed before its form opens, so every alarm fires once.
			foreach (KeyValuePair<String, DateTime> alarm in CommonClass.alarmList.ToArray()) {
				if (DateTime.Now < alarm.Value) continue;
				CommonClass.alarmList.Remove(alarm);
				new FormAlarm(alarm.Key).Show();
			}
		}
	}
}
