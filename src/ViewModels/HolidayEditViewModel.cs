/*
 * Backs a dialog that creates or edits a holiday rule. The constructor builds localized picker
 * lists, wires the OK and Cancel commands, and, when given an existing item, maps its fields onto
 * the editable properties. SelectedCalcTypeIndex picks one of four rule kinds: fixed date, nth
 * weekday of a month, Easter offset or lunar date. It drives the Is* flags and the description
 * text. OK requires a nonblank title before it sets DialogResult and raises RequestClose, and
 * BuildItem turns the current fields into a new HolidayItem holding only the fields of the chosen
 * kind.
 */
using System.Windows.Input;
using PetitCalendar.Helpers;
using PetitCalendar.Models;

namespace PetitCalendar.ViewModels;

public class HolidayEditViewModel : ViewModelBase
{
    /// <summary>
    /// Null for a new holiday; otherwise BuildItem copies its Id and BgColor into the result.
    /// </summary>
    private readonly HolidayItem? _original;

    public bool IsNew { get; }
    public string CountryCode { get; }
    public string WindowTitle => IsNew
        ? LocalizationHelper.GetString("HolidayEditTitleNew")
        : LocalizationHelper.GetString("HolidayEditTitle");

    private string _title = "";
    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    private int _selectedCalcTypeIndex;
    public int SelectedCalcTypeIndex
    {
        get => _selectedCalcTypeIndex;
        set
        {
            // The four Is* flags and the description are all derived from this index, so each one
            // is announced after the index is stored.
            SetProperty(ref _selectedCalcTypeIndex, value);
            OnPropertyChanged(nameof(IsFixedDate));
            OnPropertyChanged(nameof(IsWeekNumber));
            OnPropertyChanged(nameof(IsEaster));
            OnPropertyChanged(nameof(IsLunar));
            OnPropertyChanged(nameof(CalcTypeDescription));
        }
    }

    public bool IsFixedDate => SelectedCalcTypeIndex == 0;
    public bool IsWeekNumber => SelectedCalcTypeIndex == 1;
    public bool IsEaster => SelectedCalcTypeIndex == 2;
    public bool IsLunar => SelectedCalcTypeIndex == 3;

    private static readonly string[] CalcTypeDescKeys = new[] { "HolidayCalcFixedDesc", "HolidayCalcWeekNumberDesc", "HolidayCalcEasterDesc", "HolidayCalcLunarDesc" };
    /// <summary>
    /// An index outside 0–3, such as -1 when no entry is selected, yields an empty string instead
    /// of throwing.
    /// </summary>
    public string CalcTypeDescription => SelectedCalcTypeIndex >= 0 && SelectedCalcTypeIndex < CalcTypeDescKeys.Length ? LocalizationHelper.GetString(CalcTypeDescKeys[SelectedCalcTypeIndex]) : "";

    // Fixed date
    private int _month = 1;
    public int Month
    {
        get => _month;
        set => SetProperty(ref _month, value);
    }

    private int _day = 1;
    public int Day
    {
        get => _day;
        set => SetProperty(ref _day, value);
    }

    // Week-based
    private int _weekNumber = 1;
    public int WeekNumber
    {
        get => _weekNumber;
        set => SetProperty(ref _weekNumber, value);
    }

    public string[] WeekNumberItems { get; }

    private int _selectedWeekNumberIndex;
    public int SelectedWeekNumberIndex
    {
        get => _selectedWeekNumberIndex;
        // Maps list position to the stored week number: positions 0–4 become weeks 1–5, and
        // position 5 (the "last" entry) becomes -1.
        set { SetProperty(ref _selectedWeekNumberIndex, value); WeekNumber = value < 5 ? value + 1 : -1; }
    }

    private int _selectedDowIndex;
    public int SelectedDowIndex
    {
        get => _selectedDowIndex;
        set => SetProperty(ref _selectedDowIndex, value);
    }

    /// <summary>
    /// Stored day-of-week strings; index i lines up with (DayOfWeek)i, the same order used to build
    /// DowItems, so one SelectedDowIndex addresses both arrays.
    /// </summary>
    public static readonly string[] DowValues = { "日", "月", "火", "水", "木", "金", "土" };
    public string[] DowItems { get; }

    // Easter
    private int _dayOffset;
    public int DayOffset
    {
        get => _dayOffset;
        set => SetProperty(ref _dayOffset, value);
    }

    // Chinese lunar (Spring Festival style)
    private int _lunarMonth = 1;
    public int LunarMonth
    {
        get => _lunarMonth;
        set => SetProperty(ref _lunarMonth, value);
    }

    private int _lunarDay = 1;
    public int LunarDay
    {
        get => _lunarDay;
        set => SetProperty(ref _lunarDay, value);
    }

    // Calc type (localized)
    public string[] CalcTypeItems { get; } = new[] {
        LocalizationHelper.GetString("HolidayCalcFixed"),
        LocalizationHelper.GetString("HolidayCalcWeekNumber"),
        LocalizationHelper.GetString("HolidayCalcEaster"),
        LocalizationHelper.GetString("HolidayCalcLunar")
    };

    // Year range
    private string _yearFromText = "";
    public string YearFromText
    {
        get => _yearFromText;
        set => SetProperty(ref _yearFromText, value);
    }

    private string _yearToText = "";
    public string YearToText
    {
        get => _yearToText;
        set => SetProperty(ref _yearToText, value);
    }

    public ICommand OkCommand { get; }
    public ICommand CancelCommand { get; }

    public bool DialogResult { get; private set; }
    public event Action? RequestClose;

    public HolidayEditViewModel(HolidayItem? item, string countryCode)
    {
        _original = item;
        IsNew = item == null;
        CountryCode = countryCode;

        DowItems = new string[7];
        for (int i = 0; i < 7; i++)
            DowItems[i] = LocalizationHelper.GetDayOfWeekShort((DayOfWeek)i);

        // Six entries; the final localized label sits at index 5, which SelectedWeekNumberIndex
        // turns into -1.
        WeekNumberItems = new[] {
            "1", "2", "3", "4", "5", LocalizationHelper.GetString("HolidayWeekLast")
        };

        OkCommand = new RelayCommand(OnOk);
        CancelCommand = new RelayCommand(OnCancel);

        // A new holiday keeps the defaults: calc type index 0, meaning a fixed date of month 1,
        // day 1.
        if (item != null)
            LoadFromItem(item);
    }

    private void LoadFromItem(HolidayItem item)
    {
        Title = item.Title;
        // Null year bounds become empty text, which BuildItem parses back to null.
        YearFromText = item.YearFrom?.ToString() ?? "";
        YearToText = item.YearTo?.ToString() ?? "";

        // CalculationType is checked before the week fields, so an Easter or lunar item is treated
        // as such whatever else it holds; a week-based rule needs both WeekNumber and DayOfWeek,
        // otherwise the item loads as a fixed date.
        if (item.CalculationType == "easter")
        {
            SelectedCalcTypeIndex = 2;
            DayOffset = item.DayOffset ?? 0;
            // BuildItem stores Month 0 for Easter rules, so a zero or negative month is shown as
            // 1.
            Month = item.Month > 0 ? item.Month : 1;
        }
        else if (item.CalculationType == "chinese_lunar")
        {
            SelectedCalcTypeIndex = 3;
            LunarMonth = item.LunarMonth ?? 1;
            LunarDay = item.LunarDay ?? 1;
        }
        else if (item.WeekNumber != null && item.DayOfWeek != null)
        {
            SelectedCalcTypeIndex = 1;
            Month = item.Month;
            // -1 selects the "last" entry at index 5; other weeks shift down by one and clamp at
            // 0, for example 3 gives index 2 and 0 gives 0. The setter then rederives WeekNumber.
            SelectedWeekNumberIndex = item.WeekNumber.Value == -1 ? 5 : Math.Max(0, item.WeekNumber.Value - 1);
            var dowIdx = Array.IndexOf(DowValues, item.DayOfWeek);
            // A day string not found in DowValues falls back to the first entry.
            SelectedDowIndex = dowIdx >= 0 ? dowIdx : 0;
        }
        else
        {
            SelectedCalcTypeIndex = 0;
            Month = item.Month;
            Day = item.Day ?? 1;
        }
    }

    public HolidayItem BuildItem()
    {
        // A fresh object on every call; a new holiday gets an empty Id and the default color.
        var item = new HolidayItem
        {
            Id = _original?.Id ?? "",
            Title = Title.Trim(),
            BgColor = _original?.BgColor ?? "#FFFF6666",
            Type = ScheduleType.NationalHoliday,
            YearFrom = int.TryParse(YearFromText, out var yf) ? yf : null,
            YearTo = int.TryParse(YearToText, out var yt) ? yt : null,
        };

        // Only the fields of the chosen kind are filled. Fixed and week-based rules leave
        // CalculationType unset, and an index outside 0–3 sets no rule fields at all.
        switch (SelectedCalcTypeIndex)
        {
            case 0: // Fixed
                item.Month = Month;
                item.Day = Day;
                break;
            case 1: // Week-based
                item.Month = Month;
                item.WeekNumber = WeekNumber;
                // SelectedDowIndex is used directly as an array index here, so it must be in 0–6.
                item.DayOfWeek = DowValues[SelectedDowIndex];
                break;
            case 2: // Easter
                item.CalculationType = "easter";
                item.DayOffset = DayOffset;
                item.Month = 0;
                break;
            case 3: // Chinese lunar
                item.CalculationType = "chinese_lunar";
                item.LunarMonth = LunarMonth;
                item.LunarDay = LunarDay;
                item.Month = 0;
                break;
        }

        return item;
    }

    private void OnOk()
    {
        // A blank or whitespace-only title leaves the dialog open, with DialogResult unchanged.
        if (string.IsNullOrWhiteSpace(Title)) return;
        DialogResult = true;
        // DialogResult is set before RequestClose fires, so a close handler can read the outcome.
        RequestClose?.Invoke();
    }

    private void OnCancel()
    {
        DialogResult = false;
        RequestClose?.Invoke();
    }
}
