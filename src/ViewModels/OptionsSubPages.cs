/*
 * Holds the plain data shapes that the options pages fill and show: a type choice with its icon
 * path, rows for a monthly schedule list, an all-schedules list and a holiday list, and a country
 * choice with an optional flag image. Each one is a set of settable properties with defaults and
 * has no logic of its own.
 */
using System;

using System.Windows;
using System.Windows.Media;

using PetitCalendar.Helpers;
using PetitCalendar.Models;

namespace PetitCalendar.ViewModels
{
    /// <summary>
    /// As a positional record, two items with equal Label and IconPath compare equal.
    /// </summary>
    public record TypeOptionItem(string Label, string IconPath);

    public class MonthlyScheduleRow : ViewModelBase
    {
        public string DayText { get; set; } = "";
        public string DayOfWeek { get; set; } = "";
        public string Rokuyo { get; set; } = "";
        public bool IsToday { get; set; }
        /// <summary>
        /// Colors are stored as strings, not brushes, and the day color starts as "Black".
        /// </summary>
        public string DayColor { get; set; } = "Black";
        public FontWeight RowFontWeight { get; set; } = FontWeights.Normal;
        public string FontColor { get; set; }
        public string BgColor { get; set; }
        public ScheduleType Type { get; set; }
        public bool HasSchedule { get; set; } = false;
        public string ScheduleText { get; set; } = "";
        public string AlarmText { get; set; } = "";
        public int Day { get; set; } = 0;
        public string Id { get; set; }
    }

    public class AllScheduleRow : ViewModelBase
    {
        public string FontColor { get; set; }
        public string BgColor { get; set; }
        public ScheduleType Type { get; set; }
        public string DateInfo { get; set; } = "";
        public string Title { get; set; } = "";
        public string Alarm { get; set; } = "";
        public string Id { get; set; } = "";
    }

    public class HolidayRow : ViewModelBase
    {
        public string Id { get; set; } = "";
        public string DateInfo { get; set; } = "";
        public string Title { get; set; } = "";
        public string CountryName { get; set; } = "";
        public string CountryCode { get; set; } = "";
        public bool IsUserAdded { get; set; }
        public bool IsModified { get; set; }
        /// <summary>
        /// A holiday row built without setting Type counts as a national holiday.
        /// </summary>
        public ScheduleType Type { get; set; } = ScheduleType.NationalHoliday;
    }

    public class CountryOption
    {
        public string Code { get; set; } = "";
        public string Name { get; set; } = "";
        /// <summary>
        /// This is nullable, so a country may have no flag image.
        /// </summary>
        public ImageSource? FlagImage { get; set; }
    }
}
