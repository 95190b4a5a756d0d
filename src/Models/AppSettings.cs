/*
 * Settings model with defaults for window position, fonts, colours, opacity, background, language,
 * holiday countries, week start and the today marker.
 */
namespace PetitCalendar.Models;

/// <summary>settings.json の内容。既定値は OptionViewModel の初期値と同じ。</summary>
public class AppSettings
{
    /// <summary>
    /// Both window coordinates default to null, unlike the other numeric settings.
    /// </summary>
    public double? WindowLeft { get; set; }
    public double? WindowTop { get; set; }
    public bool AlwaysOnTop { get; set; }
    public bool ShowHolidays { get; set; } = true;
    public int CalendarSize { get; set; }
    public string FontName { get; set; } = "Yu Gothic UI";
    public bool FontBold { get; set; }
    public bool FontItalic { get; set; }
    public int FontSizeOffset { get; set; }
    /// <summary>
    /// Colours are stored as #AARRGGBB text, e.g. #FF448AFF is fully opaque.
    /// </summary>
    public string WeekdayColor { get; set; } = "#FFFFFFFF";
    public string SaturdayColor { get; set; } = "#FF448AFF";
    public string SundayColor { get; set; } = "#FFFF5252";
    public string HolidayColor { get; set; } = "#FFFF5252";
    public bool ShowJapaneseYear { get; set; }
    public double Opacity { get; set; } = 1.0;
    public double ContentOpacity { get; set; } = 1.0;
    public bool CancelTransparencyOnHover { get; set; }
    public bool FlashAlarmIcon { get; set; }
    /// <summary>0 = 背景色、1 = 背景画像</summary>
    public int BackgroundType { get; set; }
    public string BackgroundColor { get; set; } = "#FF000000";
    public string BackgroundImagePath { get; set; } = "";
    public bool BackgroundImageAutoResize { get; set; } = true;
    public bool BackgroundImageKeepAspectRatio { get; set; } = true;
    /// <summary>"" = システムの言語</summary>
    public string Language { get; set; } = "";
    /// <summary>
    /// HolidayService.ApplySettings uses this list only when SelectedHolidayCountry is empty, and
    /// uses the language's country when the list is empty too.
    /// </summary>
    public string[] HolidayCountries { get; set; } = [];
    public string? SelectedHolidayCountry { get; set; }
    /// <summary>0 = 日曜 … 6 = 土曜</summary>
    public int StartDayOfWeek { get; set; }
    /// <summary>0 = 丸、1 = 枠</summary>
    public int TodayIndicatorType { get; set; }
    public string TodayIndicatorColor { get; set; } = "#FF4CAF50";
    public double ScheduleBgOpacity { get; set; } = 0.4;
}
