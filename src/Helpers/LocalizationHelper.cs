/*
 * Holds the current display language and the CultureInfo built from it, which GetString, day names
 * and month headings all use. Every input code goes through MigrateOldCode, which maps it onto
 * SupportedCodes or returns "", and "" falls back to the system UI language and then to en-us. The
 * same mapping supplies the holiday country for a language.
 */
using System.Globalization;
using System.Resources;

namespace PetitCalendar.Helpers;

/// <summary>
/// 表示言語。文字列は Resources/Strings.resx（英語・既定）と Strings.ja.resx、曜日名などは言語のカルチャから。
/// </summary>
public static class LocalizationHelper
{
    private static readonly ResourceManager Strings = new("PetitCalendar.Resources.Strings", typeof(LocalizationHelper).Assembly);

    // OptionViewModel.LanguageOptions の言語コード
    private static readonly string[] SupportedCodes =
    {
        "ja", "en-us", "en-gb", "en-au", "en-ca", "de", "fr", "es", "pt-br", "pt-pt", "it", "ko", "nl", "pl",
        "sv", "nb", "da", "fi", "cs", "tr", "zh-cn", "zh-tw", "zh-hk", "zh-sg"
    };

    // 国コードが言語コードと違う言語（"en-us" などは後半が国コード）
    private static readonly Dictionary<string, string> CountryOfLanguage = new()
    {
        ["ja"] = "jp", ["ko"] = "kr", ["sv"] = "se", ["nb"] = "no", ["da"] = "dk", ["cs"] = "cz"
    };

    public static string CurrentLanguage { get; private set; } = DetectSystemLanguage();

    /// <summary>
    /// Declared after CurrentLanguage, so that initializer has already run when this one reads it.
    /// </summary>
    private static CultureInfo _culture = new(CurrentLanguage);
    public static bool IsJapanese => GetBaseLanguage(CurrentLanguage) == "ja";
    public static bool IsChinese => GetBaseLanguage(CurrentLanguage) == "zh";

    /// <summary>表示言語を設定する（"" はシステムの言語）</summary>
    public static void SetLanguage(string? code)
    {
        // SetLanguage replaces the code and the culture together, which keeps GetString and the
        // day names in step.
        var lang = MigrateOldCode(code);
        CurrentLanguage = lang == "" ? DetectSystemLanguage() : lang;
        _culture = new CultureInfo(CurrentLanguage);
    }

    /// <summary>システムの言語に近い対応言語（無ければ en-us）</summary>
    public static string DetectSystemLanguage()
    {
        var lang = MigrateOldCode(CultureInfo.CurrentUICulture.Name);
        return lang == "" ? "en-us" : lang;
    }

    /// <summary>"ja-JP" → "ja"、"EN" → "en-us" のように対応する言語コードにする。対応しなければ ""</summary>
    public static string MigrateOldCode(string? code)
    {
        var lang = (code ?? "").Trim().Replace('_', '-').ToLowerInvariant();
        // The code is first trimmed, lower-cased, and has '_' changed to '-'. For example, "ja_JP"
        // becomes "ja-jp", which is not in the list and so goes on to the base-language check.
        if (lang == "" || SupportedCodes.Contains(lang)) return lang;
        var baseLang = GetBaseLanguage(lang);
        // Norwegian "no" or "nn" maps to the one Norwegian entry, nb.
        if (baseLang is "no" or "nn") return "nb";
        if (SupportedCodes.Contains(baseLang)) return baseLang;
        // As a last step, the first listed regional variant wins. Examples: "en" or "en-in" gives
        // en-us, "pt" gives pt-br, "zh-mo" gives zh-cn, and an unknown language gives "".
        return SupportedCodes.FirstOrDefault(c => c.StartsWith(baseLang + "-")) ?? "";
    }

    public static string GetBaseLanguage(string? code) => (code ?? "").Split('-', '_')[0].ToLowerInvariant();

    /// <summary>言語に対応する祝日の国（"" はシステムの言語）</summary>
    public static string[] GetHolidayCountries(string? code)
    {
        var lang = MigrateOldCode(code);
        if (lang == "") lang = DetectSystemLanguage();
        var dash = lang.IndexOf('-');
        // Always returns a single country. The region part is used when there is one, e.g. en-gb
        // gives gb. Otherwise CountryOfLanguage or the code itself is used, e.g. ja gives jp and
        // de gives de.
        return [dash >= 0 ? lang[(dash + 1)..] : CountryOfLanguage.GetValueOrDefault(lang, lang)];
    }

    public static string GetString(string key, params object?[] args)
    {
        // A missing resource shows the key itself. string.Format runs only when arguments are
        // given, so braces in a plain string are left as they are.
        var text = Strings.GetString(key, _culture) ?? key;
        return args.Length == 0 ? text : string.Format(_culture, text, args);
    }

    /// <summary>
    /// Indexed by DayOfWeek, so Sunday comes first in every culture.
    /// </summary>
    public static string GetDayOfWeekShort(DayOfWeek dayOfWeek) => _culture.DateTimeFormat.AbbreviatedDayNames[(int)dayOfWeek];

    /// <summary>カレンダーの見出し（日本語で japaneseYear のときは和暦）</summary>
    public static string FormatYearMonth(int year, int month, bool japaneseYear)
        => japaneseYear && IsJapanese
            ? $"{JapaneseCalendarHelper.ToWareki(year)}{month}月"
            : new DateTime(year, month, 1).ToString("Y", _culture);
}
