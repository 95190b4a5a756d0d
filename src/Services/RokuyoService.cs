/*
 * Computes the six-day label for a Gregorian date from its Japanese lunisolar month and day.
 */
using System;
using System.Globalization;

namespace PetitCalendar.Services;

/// <summary>
/// 六曜（旧暦の月＋日 を 6 で割った余り）を求める。旧版（legacy）とも共用する。
/// </summary>
public static class RokuyoService
{
    private static readonly string[] Names = { "大安", "赤口", "先勝", "友引", "先負", "仏滅" };
    private static readonly JapaneseLunisolarCalendar Calendar = new();

    public static string GetRokuyo(int year, int month, int day)
    {
        var date = new DateTime(year, month, day);
        // Dates outside the lunisolar calendar's range give "".
        if (date < Calendar.MinSupportedDateTime || date > Calendar.MaxSupportedDateTime) return "";

        int lunarMonth = Calendar.GetMonth(date);
        int leapMonth = Calendar.GetLeapMonth(Calendar.GetYear(date));
        // 閏月は繰り返す月として数える（閏月以降は 1 つ前の月番号）
        if (leapMonth > 0 && lunarMonth >= leapMonth) lunarMonth--;
        // Example: lunar 1/1 gives (1 + 1) % 6 = 2, which is 先勝.
        return Names[(lunarMonth + Calendar.GetDayOfMonth(date)) % 6];
    }
}
