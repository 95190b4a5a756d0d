/*
 * Checks LocalizationHelper's language switching, format strings, fallbacks and old-code
 * migration, and which holiday country each language maps to. The language is process-wide, so
 * Dispose sets it back to Japanese after each test.
 */
using PetitCalendar.Helpers;

namespace PetitCalendar.Tests;

public class LocalizationHelperTests : IDisposable
{
    public void Dispose() => LocalizationHelper.SetLanguage("ja");

    [Fact]
    public void StringsDayNamesAndTitlesFollowTheLanguage()
    {
        LocalizationHelper.SetLanguage("ja");
        Assert.True(LocalizationHelper.IsJapanese);
        Assert.Equal("第2金曜日", LocalizationHelper.GetString("RecNthFormat", 2, LocalizationHelper.GetDayOfWeekShort(DayOfWeek.Friday)));
        Assert.Equal("令和8年12月", LocalizationHelper.FormatYearMonth(2026, 12, true));
        Assert.Equal("2026年12月", LocalizationHelper.FormatYearMonth(2026, 12, false));
        // 月だけ（祝日一覧の「1月第2月曜日」）と月日
        Assert.Equal("1月", LocalizationHelper.GetString("DateFormatMD", 1, ""));
        Assert.Equal("4月15日", LocalizationHelper.GetString("DateFormatMD", 4, 15));

        LocalizationHelper.SetLanguage("en-us");
        Assert.Equal("Every Fri", LocalizationHelper.GetString("RecWeeklyFormat", LocalizationHelper.GetDayOfWeekShort(DayOfWeek.Friday)));
        // The era flag gives a Japanese era only under Japanese; in English it is ignored.
        Assert.Equal("December 2026", LocalizationHelper.FormatYearMonth(2026, 12, true));

        // 訳の無い言語は英語の文字列、曜日名はその言語
        LocalizationHelper.SetLanguage("de");
        // A language without its own strings gets the English text, while day names still come
        // from that language.
        Assert.Equal("3 schedules", LocalizationHelper.GetString("ScheduleCount", 3));
        Assert.Equal("Fr", LocalizationHelper.GetDayOfWeekShort(DayOfWeek.Friday));
        // An unknown key comes back as the key itself.
        Assert.Equal("NoSuchKey", LocalizationHelper.GetString("NoSuchKey"));
    }

    [Fact]
    public void OldCodesMigrateAndLanguagesGiveTheirHolidayCountry()
    {
        // Case and region variants map to supported codes, and an unknown code or null gives an
        // empty string.
        Assert.Equal(new[] { "ja", "en-us", "pt-br", "nb", "de", "zh-tw", "", "" },
            new[] { "ja-JP", "EN", "pt", "no", "de_AT", "zh-tw", "xx", null }.Select(LocalizationHelper.MigrateOldCode));
        // The first holiday country for each language, such as ko giving kr.
        Assert.Equal(new[] { "jp", "gb", "kr", "se", "cz", "hk", "fr" },
            new[] { "ja", "en-gb", "ko", "sv", "cs", "zh-hk", "fr" }.Select(c => LocalizationHelper.GetHolidayCountries(c)[0]));
    }
}
