/*
 * Holiday definition that HolidayService.DateOf turns into a date for a given year.
 */
namespace PetitCalendar.Models;

/// <summary>
/// 祝日の定義。日付は次のどれか：固定の月日、月の第n（-1 = 最終）曜日、
/// CalculationType = easter（復活祭＋DayOffset）/ chinese_lunar（旧暦の月日＋DayOffset）/ vernal_equinox / autumnal_equinox。
/// </summary>
public class HolidayItem
{
    public string Id { get; set; } = "";
    public string Title { get; set; } = "";
    public string? BgColor { get; set; }
    public ScheduleType Type { get; set; } = ScheduleType.NationalHoliday;
    public int Month { get; set; }
    /// <summary>
    /// When neither CalculationType nor WeekNumber with DayOfWeek applies, a null Day is treated as
    /// the 1st of Month.
    /// </summary>
    public int? Day { get; set; }
    public int? WeekNumber { get; set; }
    /// <summary>
    /// DateOf looks this value up in ScheduleService.StoredDayOfWeek, so it is stored as one of
    /// those day characters.
    /// </summary>
    public string? DayOfWeek { get; set; }
    public string? CalculationType { get; set; }
    public int? DayOffset { get; set; }
    public int? LunarMonth { get; set; }
    public int? LunarDay { get; set; }
    /// <summary>
    /// A null bound never excludes a year, because DateOf's comparisons against a null value are
    /// false.
    /// </summary>
    public int? YearFrom { get; set; }
    public int? YearTo { get; set; }
}
