/*
 * Turns a ScheduleItem into a short date-preview string for a list, choosing the format by its
 * recurrence type and filling localized templates from LocalizationHelper. Yearly and monthly
 * items use only parts of StartDate. Weekly and nth-weekday items use the stored day of week,
 * which LocalizeDayOfWeek maps from its Japanese stored form to the display language. Any other
 * type shows the start date, plus the end date when there is one. Conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PetitCalendar.Models;
using PetitCalendar.Helpers;

namespace PetitCalendar.Converters
{
    /// <summary>
    /// 繰り返し設定に基づいて、一覧に表示する日付のプレビュー文字列を生成するコンバーター
    /// </summary>
    public class ScheduleDateDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a ScheduleItem, including null, gives an empty string, so the
            // binding shows nothing.
            if (value is not ScheduleItem item) return "";

            switch (item.Recurrence.Type)
            {
                case RecurrenceType.Yearly:
                    // A null or unparsable StartDate falls through to the bare label below.
                    // Otherwise only month and day are used, so "2024-04-01" gives 4 and 1.
                    if (item.StartDate != null && DateTime.TryParse(item.StartDate, out var yearlyDate))
                    {
                        // 例: 毎年 4月1日
                        return LocalizationHelper.GetString("RecEveryYear") + " " + LocalizationHelper.GetString("DateFormatMD", yearlyDate.Month, yearlyDate.Day);
                    }
                    return LocalizationHelper.GetString("RecEveryYear");

                case RecurrenceType.Monthly:
                    // Only the day is kept: "2024-03-15" appends 15 after the label, and the year
                    // and month are ignored.
                    if (item.StartDate != null && DateTime.TryParse(item.StartDate, out var monthlyDate))
                    {
                        // 例: 毎月 15
                        return LocalizationHelper.GetString("RecEveryMonth") + " " + monthlyDate.Day.ToString();
                    }
                    return LocalizationHelper.GetString("RecEveryMonth");

                case RecurrenceType.Weekly:
                    // A missing DayOfWeek becomes "", which LocalizeDayOfWeek returns unchanged,
                    // so the template gets an empty name.
                    string weeklyDow = LocalizeDayOfWeek(item.Recurrence.DayOfWeek ?? "");
                    return LocalizationHelper.GetString("RecWeeklyFormat", weeklyDow);

                case RecurrenceType.MonthlyWeekday:
                    string nthDow = LocalizeDayOfWeek(item.Recurrence.DayOfWeek ?? "");
                    // A missing WeekNumber becomes 0 and is passed to the nth template as it is.
                    int wn = item.Recurrence.WeekNumber ?? 0;
                    // -1 means the last week of the month and uses its own template, which takes
                    // no number.
                    if (wn == -1)
                    {
                        return LocalizationHelper.GetString("RecLastNthFormat", nthDow);
                    }
                    return LocalizationHelper.GetString("RecNthFormat", wn, nthDow);

                // Covers None and any unlisted value, which means one-off or multi-day items.
                default:
                    if (item.StartDate != null && DateTime.TryParse(item.StartDate, out var singleDate))
                    {
                        string text = LocalizationHelper.GetString("DateFormatYMD", singleDate.Year, singleDate.Month, singleDate.Day);
                        // The end date is added only when it is non-empty and parses. For example,
                        // 2024-05-03 to 2024-05-05 gives two formatted dates joined by "～".
                        if (!string.IsNullOrEmpty(item.EndDate) && DateTime.TryParse(item.EndDate, out var endDate))
                        {
                            text += "～" + LocalizationHelper.GetString("DateFormatYMD", endDate.Year, endDate.Month, endDate.Day);
                        }
                        return text;
                    }
                    return "";
            }
        }

        private static string GetOrdinalSuffix(int n)
        {
            return n switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 保存形式の曜日（日～土）を表示言語の短い曜日名に変換する
        /// </summary>
        internal static string LocalizeDayOfWeek(string storedDow)
        {
            // Stored values are already Japanese, so no mapping is needed.
            if (LocalizationHelper.IsJapanese)
            {
                return storedDow;
            }

            DayOfWeek? dow = storedDow switch
            {
                "日" => DayOfWeek.Sunday,
                "月" => DayOfWeek.Monday,
                "火" => DayOfWeek.Tuesday,
                "水" => DayOfWeek.Wednesday,
                "木" => DayOfWeek.Thursday,
                "金" => DayOfWeek.Friday,
                "土" => DayOfWeek.Saturday,
                _ => null
            };

            // Unrecognized values, including "", are returned as they are rather than causing an
            // error.
            if (!dow.HasValue)
            {
                return storedDow;
            }
            return LocalizationHelper.GetDayOfWeekShort(dow.Value);
        }
    }
}
