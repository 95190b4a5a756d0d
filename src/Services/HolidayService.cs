/*
 * Provides holidays for the active countries and manages the user's edits to them. Built-in
 * definitions are read lazily from embedded JSON resources, one per country code. User additions,
 * replacements and deletions are kept per country in one JSON file, which is rewritten after every
 * edit. Effective merges the two for a country, and DateOf turns each merged item into a concrete
 * date for a year, either from a fixed date, a weekday rule, Easter, a lunisolar calendar or an
 * equinox formula. GetHolidayNames joins these for one day.
 */
using System.Globalization;
using System.Text.Json;
using PetitCalendar.Helpers;
using PetitCalendar.Models;

namespace PetitCalendar.Services;

/// <summary>
/// 国ごとの祝日。組み込みの定義（Resources/Holidays/{国}.json）に、利用者の追加・変更・削除（holidays_user.json）を重ねる。
/// </summary>
public class HolidayService
{
    private class CountryData
    {
        public string Name { get; set; } = "";
        public List<HolidayItem> Holidays { get; set; } = new();
    }

    private class UserChanges
    {
        /// <summary>
        /// Added holds user-created holidays. Modified holds full replacements of built-in items
        /// with the same Id, and Deleted holds the Ids of hidden built-in items.
        /// </summary>
        public List<HolidayItem> Added { get; set; } = new();
        public List<HolidayItem> Modified { get; set; } = new();
        public List<string> Deleted { get; set; } = new();
    }

    private static readonly ChineseLunisolarCalendar Lunar = new();
    // 韓国の旧暦（新月が中国より一日遅れる年がある）
    private static readonly KoreanLunisolarCalendar KoreanLunar = new();

    private readonly string _userFilePath;
    /// <summary>
    /// Cache of loaded countries. A country with no embedded resource is stored once as an empty
    /// entry and is not looked up again.
    /// </summary>
    private readonly Dictionary<string, CountryData> _builtIn = new();
    private readonly Dictionary<string, UserChanges> _user;
    private string[] _activeCountries = [];

    public HolidayService(AppSettings settings, string? userFilePath = null)
    {
        _userFilePath = userFilePath ?? JsonFile.DataPath("holidays_user.json");
        // The file holds a map from country code to changes. A missing or unreadable file gives an
        // empty map.
        _user = JsonFile.Load<Dictionary<string, UserChanges>>(_userFilePath) ?? new();
        ApplySettings(settings);
    }

    /// <summary>表示する国：SelectedHolidayCountry、無ければ HolidayCountries、無ければ言語の国</summary>
    public void ApplySettings(AppSettings settings)
    {
        // A selected country or a derived language country gives one active country, while
        // HolidayCountries can supply several.
        _activeCountries = !string.IsNullOrEmpty(settings.SelectedHolidayCountry) ? [settings.SelectedHolidayCountry]
            : settings.HolidayCountries.Length > 0 ? settings.HolidayCountries
            : LocalizationHelper.GetHolidayCountries(settings.Language);
        foreach (var code in _activeCountries) EnsureCountryLoaded(code);
    }

    public void EnsureCountryLoaded(string countryCode)
    {
        if (_builtIn.ContainsKey(countryCode)) return;
        using var stream = typeof(HolidayService).Assembly.GetManifestResourceStream($"PetitCalendar.Holidays.{countryCode}.json");
        // A missing resource gives an empty country named by its upper-cased code, e.g. "se"
        // becomes "SE".
        _builtIn[countryCode] = stream == null
            ? new CountryData { Name = countryCode.ToUpperInvariant() }
            : JsonSerializer.Deserialize<CountryData>(stream, JsonFile.Options)!;
    }

    public List<string> GetHolidayNames(int year, int month, int day)
    {
        var date = new DateTime(year, month, day);
        // Titles are de-duplicated across active countries, so a holiday shared by two countries
        // is listed once.
        return _activeCountries.SelectMany(c => Effective(c).Where(h => DateOf(h, year, c) == date)).Select(h => h.Title).Distinct().ToList();
    }

    /// <summary>
    /// Covers every loaded country, including ones loaded only through user edits, not just the
    /// active ones.
    /// </summary>
    public IEnumerable<HolidayItem> GetAll() => _builtIn.Keys.SelectMany(Effective);

    public IEnumerable<(HolidayItem Item, string CountryName, string CountryCode, bool IsUserAdded, bool IsModified)> GetAllWithCountryAndStatus()
    {
        foreach (var (code, data) in _builtIn)
        {
            var changes = _user.GetValueOrDefault(code);
            foreach (var h in Effective(code))
                yield return (h, data.Name, code, changes?.Added.Any(a => a.Id == h.Id) == true, changes?.Modified.Any(m => m.Id == h.Id) == true);
        }
    }

    public void UserAddHoliday(string countryCode, HolidayItem item)
    {
        // An item without an Id gets a generated one, so later edits and deletes can find it.
        if (string.IsNullOrEmpty(item.Id)) item.Id = "user-" + Guid.NewGuid().ToString("N");
        Changes(countryCode).Added.Add(item);
        SaveUser();
    }

    public void UserModifyHoliday(string countryCode, HolidayItem item)
    {
        var changes = Changes(countryCode);
        // A user-added item is edited in place in Added. Any other Id is stored as a replacement
        // in Modified.
        var list = changes.Added.Any(a => a.Id == item.Id) ? changes.Added : changes.Modified;
        list.RemoveAll(h => h.Id == item.Id);
        list.Add(item);
        SaveUser();
    }

    public void UserDeleteHoliday(string countryCode, string id)
    {
        var changes = Changes(countryCode);
        // A user-added item is simply removed. Otherwise the item is treated as built-in, its
        // replacement is dropped, and its Id is recorded in Deleted.
        if (changes.Added.RemoveAll(h => h.Id == id) == 0)
        {
            changes.Modified.RemoveAll(h => h.Id == id);
            changes.Deleted.Add(id);
        }
        SaveUser();
    }

    /// <summary>組み込みの祝日を出荷時の定義に戻す</summary>
    public void UserResetHoliday(string countryCode, string id)
    {
        var changes = Changes(countryCode);
        changes.Modified.RemoveAll(h => h.Id == id);
        // Removes one Deleted entry, after which Effective shows the built-in definition again.
        changes.Deleted.Remove(id);
        SaveUser();
    }

    private UserChanges Changes(string countryCode)
    {
        // Loading the country here makes it appear in GetAll and GetAllWithCountryAndStatus once
        // the user has edited it.
        EnsureCountryLoaded(countryCode);
        if (!_user.TryGetValue(countryCode, out var changes)) _user[countryCode] = changes = new UserChanges();
        return changes;
    }

    private void SaveUser() => JsonFile.Save(_userFilePath, _user);

    // 組み込みの祝日に利用者の変更を重ねたもの
    private IEnumerable<HolidayItem> Effective(string countryCode)
    {
        EnsureCountryLoaded(countryCode);
        var changes = _user.GetValueOrDefault(countryCode) ?? new UserChanges();
        // Order: drop deleted built-ins, swap in replacements by Id, then append user additions.
        return _builtIn[countryCode].Holidays
            .Where(h => !changes.Deleted.Contains(h.Id))
            .Select(h => changes.Modified.FirstOrDefault(m => m.Id == h.Id) ?? h)
            .Concat(changes.Added);
    }

    /// <summary>その年の祝日の日付（その年に無ければ null）</summary>
    public static DateTime? DateOf(HolidayItem h, int year, string countryCode = "")
    {
        // A year outside YearFrom to YearTo gives null. Invalid dates, such as 30 February or a
        // year outside a lunisolar calendar's range, throw ArgumentOutOfRangeException and also
        // give null.
        if (year < h.YearFrom || year > h.YearTo) return null;
        try
        {
            // CalculationType takes priority. Next comes a WeekNumber with DayOfWeek, and any
            // other item is a fixed Month and Day.
            return h.CalculationType switch
            {
                "easter" => Easter(year).AddDays(h.DayOffset ?? 0),
                "chinese_lunar" => LunarDate(h, year, countryCode == "kr" ? KoreanLunar : Lunar),
                "vernal_equinox" => new DateTime(year, 3, EquinoxDay(year, 20.8431)),
                "autumnal_equinox" => new DateTime(year, 9, EquinoxDay(year, 23.2488)),
                _ when h.WeekNumber is int n && h.DayOfWeek != null => NthWeekday(year, h.Month, n, Array.IndexOf(ScheduleService.StoredDayOfWeek, h.DayOfWeek)),
                _ => new DateTime(year, h.Month, h.Day ?? 1)
            };
        }
        catch (ArgumentOutOfRangeException)
        {
            return null;
        }
    }

    // 西方教会の復活祭（グレゴリオ暦）
    private static DateTime Easter(int year)
    {
        int a = year % 19, b = year / 100, c = year % 100, d = b / 4, e = b % 4;
        int f = (b + 8) / 25, g = (b - f + 1) / 3, h = (19 * a + b - d - g + 15) % 30;
        int i = c / 4, k = c % 4, l = (32 + 2 * e + 2 * i - h - k) % 7, m = (a + 11 * h + 22 * l) / 451;
        int month = (h + l - 7 * m + 114) / 31, day = (h + l - 7 * m + 114) % 31 + 1;
        // Example: for 2024, a = 10, h = 4, l = 5 and m = 0 give (4 + 5 + 114) = 123, so month 123
        // / 31 = 3 and day 123 % 31 + 1 = 31, which is 31 March 2024.
        return new DateTime(year, month, day);
    }

    // 旧暦の月日（閏月は飛ばす）＋DayOffset。前年の旧暦の年に当たる日も探す
    private static DateTime? LunarDate(HolidayItem h, int year, EastAsianLunisolarCalendar lunar)
    {
        int month = h.LunarMonth ?? 1, day = h.LunarDay ?? 1;
        // The previous lunar year is checked first, because a date late in that lunar year, or
        // moved by DayOffset, can land in the requested Gregorian year.
        foreach (var lunarYear in new[] { year - 1, year })
        {
            int leap = lunar.GetLeapMonth(lunarYear);
            // GetLeapMonth returns the index of the inserted month, or 0 if there is none. Regular
            // months at or after that index move up by one, e.g. with leap 5, month 5 is at index
            // 6.
            int index = leap > 0 && month >= leap ? month + 1 : month;
            // A lunar day beyond that month's length, such as day 30 in a 29-day month, is skipped
            // for that lunar year.
            if (day > lunar.GetDaysInMonth(lunarYear, index)) continue;
            var date = lunar.ToDateTime(lunarYear, index, day, 0, 0, 0, 0).AddDays(h.DayOffset ?? 0);
            if (date.Year == year) return date;
        }
        return null;
    }

    // 春分・秋分の日（1980～2099年の近似式）
    private static int EquinoxDay(int year, double baseDay)
        => (int)Math.Floor(baseDay + 0.242194 * (year - 1980) - Math.Floor((year - 1980) / 4.0));

    // 第n（-1 = 最終）曜日
    private static DateTime? NthWeekday(int year, int month, int n, int dayOfWeek)
    {
        if (n == -1)
        {
            var last = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            // Steps back from the month's last day to the wanted weekday. Example: 31 May 2024 is
            // a Friday (5), so the last Monday is (5 - 1 + 7) % 7 = 4 days earlier, 27 May.
            return last.AddDays(-(((int)last.DayOfWeek - dayOfWeek + 7) % 7));
        }
        var first = new DateTime(year, month, 1);
        // Example: 1 January 2024 is a Monday, so n = 2 for Monday gives offset 0 + 7, which is 8
        // January.
        var date = first.AddDays((dayOfWeek - (int)first.DayOfWeek + 7) % 7 + 7 * (n - 1));
        // A date that falls outside the month, such as n = 5 in a month with only four of that
        // weekday, or n = 0, gives null.
        return date.Month == month ? date : null;
    }
}
