/*
 * Tests the legacy CommonClass date helpers. One test checks that an item matches each repetition
 * kind, another that an item's next date comes from the schedule file, another the conversion
 * between Western years and Japanese eras, and the last the rokuyo and week-of-month values. Each
 * test instance points Program.sheduleFile at its own temporary XML file and deletes it
 * afterwards, so tests that load the file never see each other's data.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace PetitCalendar.Tests {
	public class CommonClassTests : IDisposable {
		private readonly String file = Path.Combine(Path.GetTempPath(), "petit-common-" + Guid.NewGuid().ToString("N") + ".xml");

		public CommonClassTests() {
			Program.sheduleFile = file;
		}

		public void Dispose() {
			File.Delete(file);
		}

		/// <summary>
		/// Builds a one-item schedule with id 9 plus optional exclusion elements, then joins the
		/// three parts getYMD returns; a null first part means the item does not fall on y/m/d, and
		/// that case returns null.
		/// </summary>
		private static String ymd(String itemAttributes, int y, int m, int d, String exclusion = "") {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<schedule><item id=\"9\" " + itemAttributes + " type=\"0\">x</item>" + exclusion + "</schedule>");
			String[] r = CommonClass.getYMD(doc.DocumentElement.FirstChild, doc.DocumentElement.GetElementsByTagName("exclusion"), y, m, d);
			return r[0] == null ? null : r[0] + r[1] + r[2];
		}

		[Fact]
		public void getYMDMatchesEachKindOfRepetition() {
			// 2026-12-11 は金曜日・第2週、2026-12-18 は第3金曜日
			Assert.Equal("2026年12月11日", ymd("year=\"2026\" month=\"12\" day=\"11\"", 2026, 12, 11));
			// A fixed year matches only that year, so the same month and day in 2027 gives no
			// match.
			Assert.Null(ymd("year=\"2026\" month=\"12\" day=\"11\"", 2027, 12, 11));
			Assert.Equal("毎年12月11日", ymd("year=\"0\" month=\"12\" day=\"11\"", 2031, 12, 11));
			// A birthYear on a yearly item turns the year part into the start year followed by ～.
			Assert.Equal("2000年～12月11日", ymd("year=\"0\" month=\"12\" day=\"11\" birthYear=\"2000\"", 2026, 12, 11));
			Assert.Equal("2026年毎月11日", ymd("year=\"2026\" month=\"0\" day=\"11\"", 2026, 3, 11));
			Assert.Null(ymd("year=\"2026\" month=\"0\" day=\"11\"", 2026, 3, 12));
			Assert.Equal("毎年毎月毎週金曜日", ymd("year=\"0\" month=\"0\" weekNum=\"0\" dayOfWeek=\"金\"", 2026, 12, 18));
			// 2026-12-17 is a Thursday, so the weekly Friday rule does not match it.
			Assert.Null(ymd("year=\"0\" month=\"0\" weekNum=\"0\" dayOfWeek=\"金\"", 2026, 12, 17));
			Assert.Equal("毎年12月第2金曜日", ymd("year=\"0\" month=\"12\" weekNum=\"2\" dayOfWeek=\"金\"", 2026, 12, 11));
			// 2026-12-18 is the third Friday of its month, so a second-Friday rule skips it.
			Assert.Null(ymd("year=\"0\" month=\"12\" weekNum=\"2\" dayOfWeek=\"金\"", 2026, 12, 18));
			// An exclusion carrying the item's id removes only its own date; the next Friday,
			// 12-25, still matches.
			Assert.Null(ymd("year=\"0\" month=\"0\" weekNum=\"0\" dayOfWeek=\"金\"", 2026, 12, 18, "<exclusion id=\"9\" year=\"2026\" month=\"12\" day=\"18\"/>"));
			Assert.NotNull(ymd("year=\"0\" month=\"0\" weekNum=\"0\" dayOfWeek=\"金\"", 2026, 12, 25, "<exclusion id=\"9\" year=\"2026\" month=\"12\" day=\"18\"/>"));
		}

		[Fact]
		public void nextDateAndAlarmNameComeFromTheScheduleFile() {
			DateTime next = DateTime.Today.AddDays(40);
			// If the date 40 days ahead were February 29, AddYears would land on February 28 and
			// no longer match the stored month and day, so the date moves one day forward.
			if (next.Month == 2 && next.Day == 29) next = next.AddDays(1);
			File.WriteAllText(file, "<schedule><item id=\"5\" year=\"0\" month=\"" + next.Month + "\" day=\"" + next.Day + "\" type=\"0\" alarm=\"7:30\">x</item>"
				+ "<exclusion id=\"5\" year=\"" + next.Year + "\" month=\"" + next.Month + "\" day=\"" + next.Day + "\"/></schedule>");
			CommonClass.setAlarmList();
			// 除外された日の翌年が次の日付
			DateTime expected = next.AddYears(1);
			Assert.Equal(expected.ToString("yyyyMMdd"), CommonClass.getYmdById("5"));
			XmlElement item = (XmlElement)Program.xmldocShedulle.DocumentElement.FirstChild;
			Assert.Equal(new[] { expected.ToString("yyyy年M月d日"), "7:30" }, CommonClass.getYmdName(item));
			// An id not found in the schedule falls back to today's date.
			Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), CommonClass.getYmdById("unknown"));
		}

		[Fact]
		public void erasConvertBothWays() {
			Assert.Equal("令和8年12月11日", CommonClass.ConvertToJapaneseYear("2026年12月11日"));
			// 2019-04-30 is the last day of Heisei and 2019-05-01 the first of Reiwa, whose first
			// year is written 元年.
			Assert.Equal("平成31年4月30日", CommonClass.ConvertToJapaneseYear("2019年4月30日"));
			Assert.Equal("令和元年5月1日", CommonClass.ConvertToJapaneseYear("2019年5月1日"));
			// Text after the year, such as ～, is kept, and text with no year number passes through
			// unchanged.
			Assert.Equal("平成12年～", CommonClass.ConvertToJapaneseYear("2000年～"));
			Assert.Equal("毎年", CommonClass.ConvertToJapaneseYear("毎年"));
			Assert.Equal("2026年12月11日", CommonClass.ConvertToSeireki("令和8年12月11日"));
			Assert.Equal("2019年", CommonClass.ConvertToSeireki("令和元年"));
			Assert.Equal("1989年1月8日", CommonClass.ConvertToSeireki("平成元年1月8日"));
			Assert.Equal("2026年", CommonClass.ConvertToSeireki("2026年"));
		}

		[Fact]
		public void rokuyoOfKnownDatesIncludingALeapMonth() {
			Assert.Equal("先勝", CommonClass.getRokuyo(2026, 12, 11));
			Assert.Equal("大安", CommonClass.getRokuyo(2026, 1, 1));
			// 2023-03-22 は閏2月1日：2月1日と同じ友引
			Assert.Equal("友引", CommonClass.getRokuyo(2023, 3, 22));
			Assert.Equal("", CommonClass.getRokuyo(2100, 1, 1));
			// These agree with counting weeks in blocks of seven days from the 1st: day 14 falls
			// in the second block and day 15 in the third.
			Assert.Equal(2, CommonClass.getWeekNumByDate(14));
			Assert.Equal(3, CommonClass.getWeekNumByDate(15));
		}
	}
}
