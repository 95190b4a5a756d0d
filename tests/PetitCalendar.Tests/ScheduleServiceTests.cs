/*
 * Checks ScheduleService's JSON-backed store. Items added by one instance are read back by a new
 * instance on the same file, and OccursOn handles each recurrence type within its year and month
 * bounds. Updates and deletes also persist. Item builds a titled item with a recurrence, and Dates
 * lists every day in a range on which OccursOn is true.
 */
using PetitCalendar.Models;
using PetitCalendar.Services;

namespace PetitCalendar.Tests;

public class ScheduleServiceTests : TempFolder
{
    private static ScheduleItem Item(string start, RecurrenceType type = RecurrenceType.None, string? end = null, string? dow = null,
        int? week = null, int? yearFrom = null, int? yearTo = null, int? month = null)
        => new()
        {
            Title = "t", StartDate = start, EndDate = end,
            Recurrence = new RecurrenceInfo { Type = type, DayOfWeek = dow, WeekNumber = week, YearFrom = yearFrom, YearTo = yearTo, Month = month }
        };

    // 2027年までの各日のうち予定がある日
    private static string[] Dates(ScheduleService service, ScheduleItem item, string from = "2026-01-01", string to = "2027-12-31")
    {
        var dates = new List<string>();
        for (var d = DateTime.Parse(from); d <= DateTime.Parse(to); d = d.AddDays(1))
            if (service.OccursOn(item, d)) dates.Add(d.ToString("yyyy-MM-dd"));
        return dates.ToArray();
    }

    [Fact]
    public void AddedScheduleIsReadBackByANewInstanceOnItsDatesOnly()
    {
        var file = PathOf("schedules.json");
        // A second-Friday rule limited to 2026; the scan below covers 2025 to 2027, and only 2026
        // dates may appear.
        new ScheduleService(file).Add(Item("2026-12-11", RecurrenceType.MonthlyWeekday, dow: "金", week: 2, yearFrom: 2026, yearTo: 2026));

        var service = new ScheduleService(file);
        var saved = Assert.Single(service.GetAll());
        var dates = new List<string>();
        for (var d = new DateTime(2025, 1, 1); d < new DateTime(2028, 1, 1); d = d.AddDays(1))
            if (service.GetSchedulesForDate(d).Any(s => s.Id == saved.Id)) dates.Add(d.ToString("MM-dd"));
        // 2026-01-01 is a Thursday, so the first Friday is 01-02 and the second is 01-09.
        Assert.Equal(new[] { "01-09", "02-13", "03-13", "04-10", "05-08", "06-12", "07-10", "08-14", "09-11", "10-09", "11-13", "12-11" }, dates);
    }

    [Fact]
    public void EachRecurrenceKindWithItsBounds()
    {
        var s = new ScheduleService(PathOf("s.json"));
        Assert.Equal(new[] { "2026-12-11" }, Dates(s, Item("2026-12-11")));
        // An end date makes every day from start to end inclusive match, even across the new year.
        Assert.Equal(new[] { "2026-12-30", "2026-12-31", "2027-01-01" }, Dates(s, Item("2026-12-30", end: "2027-01-01")));
        // A yearly item matches the same month and day each year after its start, here February
        // 28.
        Assert.Equal(new[] { "2026-02-28", "2027-02-28" }, Dates(s, Item("2020-02-28", RecurrenceType.Yearly)));
        // 31日は31日のある月だけ
        Assert.Equal(7, Dates(s, Item("2026-01-31", RecurrenceType.Monthly, yearFrom: 2026, yearTo: 2026)).Length);
        // The year and month bounds limit matches to the Thursdays of March 2027, even though the
        // start date is in 2026.
        Assert.Equal(new[] { "2027-03-04", "2027-03-11", "2027-03-18", "2027-03-25" },
            Dates(s, Item("2026-03-04", RecurrenceType.Weekly, dow: "木", yearFrom: 2027, yearTo: 2027, month: 3)));
        // Week -1 means the last such weekday of the month: the last Monday of May is 05-25 in
        // 2026 and 05-31 in 2027.
        Assert.Equal(new[] { "2026-05-25", "2027-05-31" }, Dates(s, Item("2026-05-25", RecurrenceType.MonthlyWeekday, dow: "月", week: -1, month: 5)));
        // 第5曜日の無い月には無い
        Assert.Equal(new[] { "2026-01-30", "2026-05-29", "2026-07-31", "2026-10-30" },
            Dates(s, Item("2026-01-30", RecurrenceType.MonthlyWeekday, dow: "金", week: 5), to: "2026-12-31"));
    }

    [Fact]
    public void UpdateAndDeleteArePersisted()
    {
        var file = PathOf("schedules.json");
        var service = new ScheduleService(file);
        service.Add(Item("2026-12-11"));
        service.Add(Item("2026-12-12"));
        var first = service.GetAll()[0];
        Assert.NotEqual(first.Id, service.GetAll()[1].Id);

        // Clone must copy the recurrence too, since changing the copy's type leaves the original
        // at None.
        var edited = first.Clone();
        edited.Title = "changed";
        edited.Recurrence.Type = RecurrenceType.Yearly;
        Assert.Equal(RecurrenceType.None, first.Recurrence.Type);
        service.Update(edited);
        service.Delete(service.GetAll()[1].Id);

        var reread = Assert.Single(new ScheduleService(file).GetAll());
        Assert.Equal(("changed", RecurrenceType.Yearly), (reread.Title, reread.Recurrence.Type));
        // An unknown id gives null.
        Assert.Null(new ScheduleService(file).GetById("missing"));
    }
}
