/*
 * Data model for one schedule entry and its recurrence settings, serialized with System.Text.Json.
 * Its two enum properties are written as member names rather than numbers. Dates and times are
 * kept as strings and parsed by consumers such as the date converter. Clone gives a copy that does
 * not share its RecurrenceInfo with the original.
 */
using System.Text.Json.Serialization;

namespace PetitCalendar.Models
{
    public enum RecurrenceType
    {
        /// <summary>
        /// None is the default value (0), so an item whose recurrence type is never set is treated
        /// as non-repeating and displayed as a date.
        /// </summary>
        None,
        Yearly,
        Monthly,
        Weekly,
        MonthlyWeekday
    }

    public enum ScheduleType
    {
        Normal,
        Event,
        Memorial,
        Birthday,
        Holiday,
        NationalHoliday
    }

    /// <summary>予定（schedules.json の1件）</summary>
    public class ScheduleItem
    {
        public string Id { get; set; } = "";
        public string Title { get; set; } = "";
        /// <summary>
        /// The enum is stored by name, so renaming a member would stop existing data from reading
        /// back.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public ScheduleType Type { get; set; }
        /// <summary>yyyy-MM-dd</summary>
        public string? StartDate { get; set; }
        /// <summary>yyyy-MM-dd（複数日の予定のみ）</summary>
        public string? EndDate { get; set; }
        /// <summary>
        /// Initialized so that a new item never has a null Recurrence. The date converter reads
        /// Recurrence.Type without a null check.
        /// </summary>
        public RecurrenceInfo Recurrence { get; set; } = new();
        /// <summary>HH:mm</summary>
        public string? Alarm { get; set; }
        public string? FontColor { get; set; }
        public string? BgColor { get; set; }
        public int? BirthYear { get; set; }

        public ScheduleItem Clone()
        {
            // MemberwiseClone would leave Recurrence shared between both items, so it is replaced
            // with its own copy. Strings and nullable ints need no deeper copy.
            var copy = (ScheduleItem)MemberwiseClone();
            copy.Recurrence = Recurrence.Clone();
            return copy;
        }
    }

    /// <summary>繰り返しの設定</summary>
    public class RecurrenceInfo
    {
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public RecurrenceType Type { get; set; }
        /// <summary>日～土（日本語で保存）</summary>
        public string? DayOfWeek { get; set; }
        /// <summary>第1～5週、-1 = 最終週</summary>
        public int? WeekNumber { get; set; }
        public int? YearFrom { get; set; }
        public int? YearTo { get; set; }
        public int? Month { get; set; }

        /// <summary>
        /// All members are value types or strings, so a shallow copy is enough.
        /// </summary>
        public RecurrenceInfo Clone() => (RecurrenceInfo)MemberwiseClone();
    }
}
