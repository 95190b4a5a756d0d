using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using PetitCalendar.Helpers;

using System.Text.Json.Serialization;

namespace PetitCalendar.Models
{
    public enum RecurrenceType
    {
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
}
