/*
 * Converts a Western year into Japanese era text, using the era in force on 31 December of that
 * year.
 */
using System.Globalization;

namespace PetitCalendar.Helpers;

public static class JapaneseCalendarHelper
{
    private static readonly JapaneseCalendar Calendar = new();

    /// <summary>西暦年を和暦にする（その年の末日の元号。例: 2000 → 平成12年、2019 → 令和元年）</summary>
    public static string ToWareki(int year)
    {
        // Returns "" for the calendar's first supported year and for any year outside the
        // calendar's range.
        if (year <= Calendar.MinSupportedDateTime.Year || year > Calendar.MaxSupportedDateTime.Year) return "";
        var date = new DateTime(year, 12, 31);
        var culture = new CultureInfo("ja-JP");
        culture.DateTimeFormat.Calendar = Calendar;
        var eraYear = Calendar.GetYear(date);
        // "gg" gives the era name. Example: 2019 gives 31 December 2019, era year 1, and therefore
        // 令和元年.
        return date.ToString("gg", culture) + (eraYear == 1 ? "元" : eraYear.ToString()) + "年";
    }
}
