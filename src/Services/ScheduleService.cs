/*
 * Keeps schedule items in memory, loaded once from a JSON data file, and rewrites the whole file
 * after every add, update or delete that changes something. OccursOn decides whether an item falls
 * on a date. A one-off item matches an inclusive start to end range. A recurring item passes
 * optional year and month filters and then its yearly, monthly, weekly or nth-weekday rule.
 * GetSchedulesForDate applies that test to every item.
 */
using PetitCalendar.Helpers;
using PetitCalendar.Models;

namespace PetitCalendar.Services;

/// <summary>予定（schedules.json）。変更の都度保存する。</summary>
public class ScheduleService
{
    /// <summary>保存形式の曜日（日～土）</summary>
    internal static readonly string[] StoredDayOfWeek = { "日", "月", "火", "水", "木", "金", "土" };

    private readonly string _filePath;
    private readonly List<ScheduleItem> _items;

    public ScheduleService(string? filePath = null)
    {
        _filePath = filePath ?? JsonFile.DataPath("schedules.json");
        _items = JsonFile.Load<List<ScheduleItem>>(_filePath) ?? new List<ScheduleItem>();
    }

    /// <summary>
    /// Returns the live list, so later changes show through this view.
    /// </summary>
    public IReadOnlyList<ScheduleItem> GetAll() => _items;

    public ScheduleItem? GetById(string id) => _items.FirstOrDefault(s => s.Id == id);

    public List<ScheduleItem> GetSchedulesForDate(DateTime date) => _items.Where(s => OccursOn(s, date)).ToList();

    public bool OccursOn(ScheduleItem item, DateTime date)
    {
        date = date.Date;
        // An item whose StartDate does not parse never occurs.
        if (!DateTime.TryParse(item.StartDate, out var start)) return false;
        var rec = item.Recurrence;
        if (rec.Type == RecurrenceType.None)
        {
            // A missing or unparsable EndDate makes the item a one-day event on its start date.
            var end = DateTime.TryParse(item.EndDate, out var e) ? e : start;
            return date >= start && date <= end;
        }

        if (rec.YearFrom is int from && date.Year < from) return false;
        if (rec.YearTo is int to && date.Year > to) return false;
        if (rec.Month is int month && date.Month != month) return false;

        return rec.Type switch
        {
            RecurrenceType.Yearly => date.Month == start.Month && date.Day == start.Day,
            RecurrenceType.Monthly => date.Day == start.Day,
            RecurrenceType.Weekly => StoredDayOfWeek[(int)date.DayOfWeek] == rec.DayOfWeek,
            RecurrenceType.MonthlyWeekday => StoredDayOfWeek[(int)date.DayOfWeek] == rec.DayOfWeek
                && (rec.WeekNumber == -1 ? date.AddDays(7).Month != date.Month : (date.Day - 1) / 7 + 1 == rec.WeekNumber),
            _ => false
        };
    }

    /// <summary>新しい Id を付けて追加する</summary>
    public void Add(ScheduleItem item)
    {
        // Any Id the caller already set is replaced.
        item.Id = Guid.NewGuid().ToString("N");
        _items.Add(item);
        Save();
    }

    public void Update(ScheduleItem item)
    {
        var index = _items.FindIndex(s => s.Id == item.Id);
        // An unknown Id changes nothing and does not save.
        if (index < 0) return;
        // The list stores the result of item.Clone() in place of the entry that has the same Id.
        _items[index] = item.Clone();
        Save();
    }

    public void Delete(string id)
    {
        // The file is saved only when at least one item was removed.
        if (_items.RemoveAll(s => s.Id == id) > 0) Save();
    }

    private void Save() => JsonFile.Save(_filePath, _items);
}
