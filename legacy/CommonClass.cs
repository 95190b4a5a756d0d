/*
 * Decides whether an XML schedule item falls on a given day and builds its display text for the
 * legacy calendar. getYMD is the core test. getYmdById calls it day by day to find an item's next
 * date, and setAlarmList calls it for today after reloading Program.xmldocShedulle, then rebuilds
 * the static alarmList. Program.checkAlarm reads and trims that list, and Program.Main sets
 * japaneseYear from configuration. The remaining helpers convert between Western and Japanese era
 * year text, compute week-of-month numbers and pass six-day labels through from RokuyoService.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace PetitCalendar {
	public class CommonClass {
		// 和暦で表示するか（App.config の japaneseYear）
		public static bool japaneseYear = false;
		// 今日これから鳴るアラーム（id, 時刻）
		public static List<KeyValuePair<String, DateTime>> alarmList = new List<KeyValuePair<String, DateTime>>();

		/// <summary>
		/// Indexed by (int)DayOfWeek, with Sunday at 0, so one character can be compared with an
		/// item's dayOfWeek attribute.
		/// </summary>
		private const String weekChars = "日月火水木金土";
		// 元号と開始日（新しい順）
		private static readonly String[] eraNames = { "令和", "平成", "昭和", "大正", "明治" };
		/// <summary>
		/// Matches eraNames by position and is ordered newest first, so the first start on or
		/// before a date selects that date's era.
		/// </summary>
		private static readonly DateTime[] eraStarts = { new DateTime(2019, 5, 1), new DateTime(1989, 1, 8), new DateTime(1926, 12, 25), new DateTime(1912, 7, 30), new DateTime(1868, 1, 25) };

		private static String attr(XmlNode node, String name) {
			XmlAttribute a = node.Attributes[name];
			return a == null ? null : a.Value;
		}

		/// <summary>
		/// Returns false for null or non-numeric text, so a missing attribute never counts as a
		/// match.
		/// </summary>
		private static bool sameNumber(String value, int n) {
			int v;
			return int.TryParse(value, out v) && v == n;
		}

		// 予定が指定日にあれば [年, 月, 日] の表示文字列、無ければ null を返す
		public static String[] getYMD(XmlNode node, XmlNodeList exclusionList, int y, int m, int d) {
			// Every early return hands back this array with all three entries still null, so
			// callers test element 0 to tell a miss from a match.
			String[] ymd = new String[3];
			String id = attr(node, "id");
			foreach (XmlNode ex in exclusionList) {
				// An exclusion removes only the single day whose id, year, month and day all
				// match, and the item still matches on its other days.
				if (attr(ex, "id") == id && sameNumber(attr(ex, "year"), y) && sameNumber(attr(ex, "month"), m) && sameNumber(attr(ex, "day"), d)) return ymd;
			}

			String year = attr(node, "year");
			String month = attr(node, "month");
			String dayAttr = attr(node, "day");
			String weekNum = attr(node, "weekNum");
			// "0" means any year or month. A missing attribute is not "0" and fails sameNumber, so
			// such an item never matches.
			if (year != "0" && !sameNumber(year, y)) return ymd;
			if (month != "0" && !sameNumber(month, m)) return ymd;

			DateTime dt = new DateTime(y, m, d);
			String dayText;
			// An item with a day attribute is a fixed date. Without one, it matches by weekday,
			// either every week (weekNum "0") or in one numbered week of the month.
			if (!String.IsNullOrEmpty(dayAttr)) {
				if (!sameNumber(dayAttr, d)) return ymd;
				dayText = d.ToString() + "日";
			} else {
				if (attr(node, "dayOfWeek") != weekChars[(int)dt.DayOfWeek].ToString()) return ymd;
				if (weekNum == "0") {
					dayText = "毎週" + dt.ToString("dddd");
				} else if (sameNumber(weekNum, getWeekNumByDate(d))) {
					dayText = "第" + weekNum + dt.ToString("dddd");
				} else {
					return ymd;
				}
			}

			// The year label is the fixed year, or the birthYear attribute followed by 年～ for a
			// yearly item that has one, and otherwise 毎年.
			if (year != "0") {
				ymd[0] = y.ToString() + "年";
			} else if (attr(node, "birthYear") != null) {
				ymd[0] = attr(node, "birthYear") + "年～";
			} else {
				ymd[0] = "毎年";
			}
			ymd[1] = month == "0" ? "毎月" : m.ToString() + "月";
			ymd[2] = dayText;
			return ymd;
		}

		// アラーム画面用の [日付, アラーム時刻]
		public static String[] getYmdName(XmlElement item) {
			String ymd = getYmdById(item.GetAttribute("id"));
			// Reads the yyyyMMdd text by position, and int.Parse drops leading zeros, so
			// "20260105" becomes 2026年1月5日.
			return new String[] { ymd.Substring(0, 4) + "年" + int.Parse(ymd.Substring(4, 2)) + "月" + int.Parse(ymd.Substring(6, 2)) + "日", item.GetAttribute("alarm") };
		}

		// 予定の今日以降で最初の日付（yyyyMMdd）。見つからなければ今日
		public static String getYmdById(String id) {
			XmlElement root = Program.xmldocShedulle.DocumentElement;
			XmlNodeList exclusionList = root.GetElementsByTagName("exclusion");
			foreach (XmlElement item in root.GetElementsByTagName("item")) {
				if (item.GetAttribute("id") != id) continue;
				// うるう日の毎年の予定まで見つかるよう8年先まで探す
				for (DateTime dt = DateTime.Today; dt < DateTime.Today.AddYears(8); dt = dt.AddDays(1)) {
					// Returns the first matching day. When several items share the id, a later one
					// is searched only if an earlier one never matches within the window.
					if (getYMD(item, exclusionList, dt.Year, dt.Month, dt.Day)[0] != null) return dt.ToString("yyyyMMdd");
				}
			}
			return DateTime.Today.ToString("yyyyMMdd");
		}

		// 六曜
		public static String getRokuyo(int y, int m, int d) {
			return Services.RokuyoService.GetRokuyo(y, m, d);
		}

		// 日から第何週かを求める
		public static int getWeekNumByDate(int day) {
			// Example: days 1 to 7 give 1, day 8 gives 2, and day 29 gives 5.
			return (day - 1) / 7 + 1;
		}

		// 「2026年12月11日」→「令和8年12月11日」（先頭が西暦年でなければそのまま）
		public static String ConvertToJapaneseYear(String text) {
			// Only a leading four-digit year is required. A missing month is taken as December and
			// a missing day as the month's last day, so the era is the one in force at the end of
			// the period the text covers.
			Match mt = Regex.Match(text, @"^(\d{4})年(?:(\d{1,2})月(?:(\d{1,2})日)?)?");
			if (!mt.Success) return text;
			int y = int.Parse(mt.Groups[1].Value);
			int m = mt.Groups[2].Success ? int.Parse(mt.Groups[2].Value) : 12;
			int d = mt.Groups[3].Success ? int.Parse(mt.Groups[3].Value) : DateTime.DaysInMonth(y, m);
			DateTime dt = new DateTime(y, m, d);
			// Example: "2019年4月" gives 30 April 2019, which is before the 令和 start, so 平成 with n =
			// 2019 - 1989 + 1 = 31 gives "平成31年4月", while "2019年" uses 31 December and becomes
			// "令和元年". Dates before the oldest start return the text unchanged.
			for (int i = 0; i < eraNames.Length; i++) {
				if (dt < eraStarts[i]) continue;
				int n = y - eraStarts[i].Year + 1;
				return eraNames[i] + (n == 1 ? "元" : n.ToString()) + text.Substring(4);
			}
			return text;
		}

		// 「令和8年12月11日」→「2026年12月11日」（先頭が元号でなければそのまま）
		public static String ConvertToSeireki(String text) {
			Match mt = Regex.Match(text, @"^(" + String.Join("|", eraNames) + @")(元|\d+)年");
			if (!mt.Success) return text;
			int n = mt.Groups[2].Value == "元" ? 1 : int.Parse(mt.Groups[2].Value);
			int y = eraStarts[Array.IndexOf(eraNames, mt.Groups[1].Value)].Year + n - 1;
			// Keeps everything from 年 onward. Example: "令和8年12月11日" matches 4 characters, y = 2019
			// + 8 - 1 = 2026, and the result is "2026年12月11日".
			return y.ToString() + text.Substring(mt.Length - 1);
		}

		// 予定ファイルを読み直し、今日これから鳴るアラームのリストを作り直す
		public static void setAlarmList() {
			// Cleared first, so when the file is missing the list ends up empty.
			alarmList.Clear();
			if (!File.Exists(Program.sheduleFile)) return;
			// Reloading here also refreshes the shared document that getYmdById searches later.
			Program.xmldocShedulle.Load(Program.sheduleFile);
			XmlElement root = Program.xmldocShedulle.DocumentElement;
			XmlNodeList exclusionList = root.GetElementsByTagName("exclusion");
			DateTime today = DateTime.Today;
			foreach (XmlElement item in root.GetElementsByTagName("item")) {
				String[] hm = item.GetAttribute("alarm").Split(':');
				int h, mi;
				// The alarm attribute must split on ':' into exactly two integers. Items without
				// it, or with any other shape, are skipped.
				if (hm.Length != 2 || !int.TryParse(hm[0], out h) || !int.TryParse(hm[1], out mi)) continue;
				if (getYMD(item, exclusionList, today.Year, today.Month, today.Day)[0] == null) continue;
				DateTime alarmTime = today.AddHours(h).AddMinutes(mi);
				// Only times still ahead of now are kept, so alarms earlier today are dropped when
				// the list is rebuilt.
				if (alarmTime > DateTime.Now) alarmList.Add(new KeyValuePair<String, DateTime>(item.GetAttribute("id"), alarmTime));
			}
		}
	}
}
