/*
 * Backs a one-day schedule editor. It lists the day's holidays and stored schedules, loads the
 * chosen row into bindable fields, and writes edits back through ScheduleService. The start-date
 * combos hold localized labels, and picking an every-year, every-month, weekly or Nth-weekday
 * label decides the recurrence that PopulateItem builds on save. The _isLoading flag stops setters
 * from marking the editor dirty while code fills fields, and _skipLoadOnSelect stops internal
 * selection changes from reloading them. An unsaved new entry lives in the list as a pending row
 * until Save reloads the list or another selection removes it.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using PetitCalendar.Helpers;
using PetitCalendar.Models;
using PetitCalendar.Services;

namespace PetitCalendar.ViewModels;

public class ScheduleEditViewModel : ViewModelBase
{
    private readonly ScheduleService _scheduleService;
    private readonly HolidayService _holidayService;
    /// <summary>
    /// While true, MarkDirty returns at once and the color toggles raise no dialog requests. Every
    /// bulk fill sets it before writing fields and clears it afterwards.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// The day being edited. Every option list, default field value and list query is derived from
    /// it.
    /// </summary>
    private DateTime _selectedDate;

    public ICommand DeleteCommand { get; }
    public ICommand NewCommand { get; }
    public ICommand SaveCommand { get; }

    public ScheduleEditViewModel(ScheduleService scheduleService, HolidayService holidayService, DateTime date)
    {
        _scheduleService = scheduleService;
        _holidayService = holidayService;
        _selectedDate = date;

        // Delete needs a selection that is not a generated holiday row. Save needs unsaved
        // changes, a non-blank title and no holiday row. The class calls
        // CommandManager.InvalidateRequerySuggested after each change that affects these
        // conditions.
        DeleteCommand = new RelayCommand(Delete, () => SelectedSchedule != null && !IsHolidaySelected);
        NewCommand = new RelayCommand(NewItem);
        SaveCommand = new RelayCommand(Save, () => _isDirty && !string.IsNullOrWhiteSpace(Title) && !IsHolidaySelected);

        // The flag covers the initial fill. LoadSelectedItem and ClearFields, reached through
        // LoadSchedules, also set and clear it themselves.
        _isLoading = true;
        InitStartOptions();
        InitEndOptions();
        LoadSchedules();
        _isLoading = false;
    }

    #region Date headers

    public DateTime SelectedDate
    {
        get => _selectedDate;
        set
        {
            // _selectedDate is stored first because the option builders and the list query below
            // all read it.
            SetProperty(ref _selectedDate, value);
            // Dropping the pending and dirty state before the list is rebuilt means no unsaved
            // entry from the previous day carries over, since LoadSchedules replaces the whole
            // collection.
            _pendingItem = null;
            _isNewItem = false;
            _isDirty = false;
            _isLoading = true;
            InitStartOptions();
            InitEndOptions();
            LoadSchedules();
            _isLoading = false;
            OnPropertyChanged(nameof(DateHeaderShort));
            CommandManager.InvalidateRequerySuggested();
        }
    }

    /// <summary>
    /// For the Japanese UI the label is followed by the RokuyoService result for the selected day
    /// in brackets, as "label [result]". Other languages get the plain label.
    /// </summary>
    public string DateHeaderShort
    {
        get
        {
            // Show full date in right panel only (single date display)
            var label = LocalizationHelper.GetString("ScheduleOf");
            if (LocalizationHelper.IsJapanese)
            {
                var rokuyo = RokuyoService.GetRokuyo(_selectedDate.Year, _selectedDate.Month, _selectedDate.Day);
                return $"{label} [{rokuyo}]";
            }
            return label;
        }
    }

    #endregion

    #region Combo options (localized)

    /// <summary>
    /// Builds a year combo label: Japanese and Chinese append 年, Korean appends 년, and other
    /// languages show the bare number, so 2024 becomes "2024年" in Japanese. StripSuffix later
    /// recovers the number from any of these forms.
    /// </summary>
    private static string FormatYear(int year)
    {
        var lang = LocalizationHelper.GetBaseLanguage(LocalizationHelper.CurrentLanguage);
        return lang switch
        {
            "ja" or "zh" => $"{year}年",
            "ko" => $"{year}년",
            _ => $"{year}",
        };
    }

    /// <summary>
    /// Same pattern as FormatYear. For example, month 3 becomes "3월" in Korean.
    /// </summary>
    private static string FormatMonth(int month)
    {
        var lang = LocalizationHelper.GetBaseLanguage(LocalizationHelper.CurrentLanguage);
        return lang switch
        {
            "ja" or "zh" => $"{month}月",
            "ko" => $"{month}월",
            _ => $"{month}",
        };
    }

    private static string FormatDay(int day)
    {
        var lang = LocalizationHelper.GetBaseLanguage(LocalizationHelper.CurrentLanguage);
        return lang switch
        {
            "ja" or "zh" => $"{day}日",
            "ko" => $"{day}일",
            _ => $"{day}",
        };
    }

    /// <summary>
    /// These labels come from localization. Comparing StartYear or StartMonth with them only
    /// matches while the language is the same as when the fields were filled.
    /// </summary>
    private string EveryYear => LocalizationHelper.GetString("RecEveryYear");
    private string EveryMonth => LocalizationHelper.GetString("RecEveryMonth");

    private string FormatWeekly(string dowName)
        => LocalizationHelper.GetString("RecWeeklyFormat", dowName);

    private string FormatNthWeekday(int n, string dowName)
        => LocalizationHelper.GetString("RecNthFormat", n, dowName);

    private ObservableCollection<string> _startYearOptions = [];
    public ObservableCollection<string> StartYearOptions { get => _startYearOptions; set => SetProperty(ref _startYearOptions, value); }

    private string _startYear = "";
    public string StartYear
    {
        get => _startYear;
        // The end date's visibility is re-raised because a recurrence label here hides it.
        // MarkDirty does nothing while loading.
        set { SetProperty(ref _startYear, value); OnPropertyChanged(nameof(IsEndDateVisible)); MarkDirty(); }
    }

    private ObservableCollection<string> _startMonthOptions = [];
    public ObservableCollection<string> StartMonthOptions { get => _startMonthOptions; set => SetProperty(ref _startMonthOptions, value); }

    private string _startMonth = "";
    public string StartMonth
    {
        get => _startMonth;
        set { SetProperty(ref _startMonth, value); OnPropertyChanged(nameof(IsEndDateVisible)); MarkDirty(); }
    }

    private ObservableCollection<string> _startDayOptions = [];
    public ObservableCollection<string> StartDayOptions { get => _startDayOptions; set => SetProperty(ref _startDayOptions, value); }

    private string _startDay = "";
    public string StartDay
    {
        get => _startDay;
        set { SetProperty(ref _startDay, value); OnPropertyChanged(nameof(IsEndDateVisible)); MarkDirty(); }
    }

    /// <summary>
    /// End dates apply only to one-off entries, so they are hidden whenever any start field holds a
    /// recurrence label.
    /// </summary>
    public bool IsEndDateVisible => !IsRecurrence;

    /// <summary>
    /// True when the year is every-year, the month is every-month, or the day is the weekly or
    /// Nth-weekday label. PopulateItem uses it to decide whether an end date is stored.
    /// </summary>
    private bool IsRecurrence => StartYear == LocalizationHelper.GetString("RecEveryYear") ||
                                 StartMonth == LocalizationHelper.GetString("RecEveryMonth") ||
                                 IsWeeklyOrNth;

    private bool IsWeeklyOrNth =>
        StartDay == WeeklyOption || StartDay == NthWeekdayOption;

    /// <summary>
    /// Rebuilt from _selectedDate on every read, so it equals the label InitStartOptions put into
    /// StartDayOptions for the same day.
    /// </summary>
    private string WeeklyOption => FormatWeekly(LocalizationHelper.GetDayOfWeekShort(_selectedDate.DayOfWeek));
    /// <summary>
    /// The week number is (Day − 1) / 7 + 1 in integer division: days 1–7 give 1, day 15 gives 3,
    /// and days 29–31 give 5.
    /// </summary>
    private string NthWeekdayOption => FormatNthWeekday((_selectedDate.Day - 1) / 7 + 1, LocalizationHelper.GetDayOfWeekShort(_selectedDate.DayOfWeek));

    /// <summary>
    /// Replaces the three start option lists for _selectedDate and resets each selection to the
    /// plain date. The backing fields are written directly, with notifications raised by hand, so
    /// MarkDirty never runs. For Wednesday the 17th, the day list holds the day label, the weekly
    /// label for Wednesday, and the Nth label with n = 3.
    /// </summary>
    private void InitStartOptions()
    {
        var d = _selectedDate;
        var dow = LocalizationHelper.GetDayOfWeekShort(d.DayOfWeek);
        var n = (d.Day - 1) / 7 + 1;

        // Each year and month list offers only the concrete value and the matching every-label.
        StartYearOptions = [FormatYear(d.Year), EveryYear];
        _startYear = FormatYear(d.Year);
        OnPropertyChanged(nameof(StartYear));

        StartMonthOptions = [FormatMonth(d.Month), EveryMonth];
        _startMonth = FormatMonth(d.Month);
        OnPropertyChanged(nameof(StartMonth));

        StartDayOptions = [
            FormatDay(d.Day),
            FormatWeekly(dow),
            FormatNthWeekday(n, dow),
        ];
        _startDay = FormatDay(d.Day);
        OnPropertyChanged(nameof(StartDay));
        OnPropertyChanged(nameof(IsEndDateVisible));
    }

    private ObservableCollection<string> _endYearOptions = [];
    public ObservableCollection<string> EndYearOptions { get => _endYearOptions; set => SetProperty(ref _endYearOptions, value); }

    private string _endYear = "";
    /// <summary>
    /// Changing the end year or month rebuilds the day list to fit that month's length.
    /// </summary>
    public string EndYear { get => _endYear; set { SetProperty(ref _endYear, value); UpdateEndDayOptions(); MarkDirty(); } }

    private ObservableCollection<string> _endMonthOptions = [];
    public ObservableCollection<string> EndMonthOptions { get => _endMonthOptions; set => SetProperty(ref _endMonthOptions, value); }

    private string _endMonth = "";
    public string EndMonth { get => _endMonth; set { SetProperty(ref _endMonth, value); UpdateEndDayOptions(); MarkDirty(); } }

    private ObservableCollection<string> _endDayOptions = [];
    public ObservableCollection<string> EndDayOptions { get => _endDayOptions; set => SetProperty(ref _endDayOptions, value); }

    private string _endDay = "";
    public string EndDay { get => _endDay; set { SetProperty(ref _endDay, value); MarkDirty(); } }

    /// <summary>
    /// The end year choices are the selected year and the next one, and the months run from 1 to
    /// 12. The defaults are the selected year and month. UpdateEndDayOptions then fills the day
    /// list and defaults the day.
    /// </summary>
    private void InitEndOptions()
    {
        var d = _selectedDate;
        var years = new ObservableCollection<string>();
        // For a 2024 date this yields 2024 and 2025.
        for (int i = d.Year; i <= d.Year + 1; i++)
            years.Add(FormatYear(i));
        EndYearOptions = years;
        _endYear = FormatYear(d.Year);
        OnPropertyChanged(nameof(EndYear));

        var months = new ObservableCollection<string>();
        for (int i = 1; i <= 12; i++)
            months.Add(FormatMonth(i));
        EndMonthOptions = months;
        _endMonth = FormatMonth(d.Month);
        OnPropertyChanged(nameof(EndMonth));

        UpdateEndDayOptions();
    }

    /// <summary>
    /// Parses the current end year and month labels back to numbers, falling back to the selected
    /// date's parts when a label has no number, then rebuilds the day list for that month. An
    /// end-day label missing from the new list is replaced by the selected day capped at the month
    /// length. For example, selected day 31 with February 2025 gives day 28.
    /// </summary>
    private void UpdateEndDayOptions()
    {
        int year = _selectedDate.Year, month = _selectedDate.Month;
        if (EndYear != null && int.TryParse(StripSuffix(EndYear), out var y)) year = y;
        if (EndMonth != null && int.TryParse(StripSuffix(EndMonth), out var m)) month = m;
        var daysInMonth = DateTime.DaysInMonth(year, month);

        var days = new ObservableCollection<string>();
        for (int i = 1; i <= daysInMonth; i++)
            days.Add(FormatDay(i));
        EndDayOptions = days;

        // _endDay is written directly so no MarkDirty runs, and a notification is raised only when
        // the day actually had to be replaced.
        if (_endDay == null || !EndDayOptions.Contains(_endDay))
        {
            _endDay = FormatDay(Math.Min(_selectedDate.Day, daysInMonth));
            OnPropertyChanged(nameof(EndDay));
        }
    }

    /// <summary>
    /// Keeps only digits and minus signs, so "2024年" becomes "2024", and a label without digits
    /// becomes empty, which int.TryParse rejects. The Nth label contains its week number, so
    /// callers skip parsing StartDay when it is a weekly or Nth choice.
    /// </summary>
    private static string StripSuffix(string s)
        => new string(s.Where(c => char.IsDigit(c) || c == '-').ToArray()).Trim();

    #endregion

    #region Basic fields

    private string _title = "";
    public string Title
    {
        get => _title;
        // Requeried because SaveCommand depends on the title not being blank.
        set { SetProperty(ref _title, value); CommandManager.InvalidateRequerySuggested(); MarkDirty(); }
    }

    /// <summary>
    /// TypeIndex is cast to and from ScheduleType, so this order has to follow the enum's numeric
    /// order. A new array is built on every read.
    /// </summary>
    public TypeOptionItem[] TypeOptions =>
    [
        new(LocalizationHelper.GetString("TypeNormal"), "/Resources/Icons/normal.png"),
        new(LocalizationHelper.GetString("TypeEvent"), "/Resources/Icons/event.png"),
        new(LocalizationHelper.GetString("TypeMemorial"), "/Resources/Icons/memorial.png"),
        new(LocalizationHelper.GetString("TypeBirthday"), "/Resources/Icons/birthday.png"),
        new(LocalizationHelper.GetString("TypeHoliday"), "/Resources/Icons/holiday.png"),
        new(LocalizationHelper.GetString("TypeNationalHoliday"), "/Resources/Icons/national.png"),
    ];

    private int _typeIndex;
    public int TypeIndex
    {
        get => _typeIndex;
        // Birthday visibility, icon and age text all derive from the index, so each is re-raised.
        set { SetProperty(ref _typeIndex, value); OnPropertyChanged(nameof(IsBirthday)); OnPropertyChanged(nameof(TypeIconPath)); OnPropertyChanged(nameof(AgeText)); MarkDirty(); }
    }

    /// <summary>
    /// An index outside 0–5 falls back to the normal icon.
    /// </summary>
    public string TypeIconPath => _typeIndex switch
    {
        0 => "/Resources/Icons/normal.png",
        1 => "/Resources/Icons/event.png",
        2 => "/Resources/Icons/memorial.png",
        3 => "/Resources/Icons/birthday.png",
        4 => "/Resources/Icons/holiday.png",
        5 => "/Resources/Icons/national.png",
        _ => "/Resources/Icons/normal.png",
    };

    public bool IsBirthday => _typeIndex == (int)ScheduleType.Birthday;

    /// <summary>
    /// 2000 is used both before any load and when a stored birthday has no year.
    /// </summary>
    private int _birthYear = 2000;

    public int BirthYear
    {
        get => _birthYear;
        set { SetProperty(ref _birthYear, value); OnPropertyChanged(nameof(AgeText)); OnPropertyChanged(nameof(BirthYearWareki)); MarkDirty(); }
    }

    public string BirthYearWareki => JapaneseCalendarHelper.ToWareki(_birthYear);

    /// <summary>
    /// Builds the birth date from BirthYear plus the selected month and day, capping the day, so
    /// Feb 29 with 2001 becomes Feb 28. Years drop by one if this year's birthday is still ahead.
    /// Months are the total month difference minus whole years, minus one more if today's day is
    /// before the birth day. Example: born 2000-03-15, today 2024-03-10 gives 23 years, and 288 −
    /// 276 − 1 = 11 months. A year that DateTime rejects makes the catch return an empty string.
    /// </summary>
    public string AgeText
    {
        get
        {
            if (!IsBirthday) return "";
            try
            {
                var birth = new DateTime(BirthYear, _selectedDate.Month,
                    Math.Min(_selectedDate.Day, DateTime.DaysInMonth(BirthYear, _selectedDate.Month)));
                var today = DateTime.Today;
                var ageYears = today.Year - birth.Year;
                // This year's birthday is capped the same way, so a Feb 29 birthday counts as Feb
                // 28 in non-leap years.
                if (new DateTime(today.Year, birth.Month, Math.Min(birth.Day, DateTime.DaysInMonth(today.Year, birth.Month))) > today)
                    ageYears--;
                var ageMonths = today.Day >= birth.Day
                    ? (today.Month - birth.Month) + (today.Year - birth.Year) * 12 - ageYears * 12
                    : (today.Month - birth.Month) + (today.Year - birth.Year) * 12 - ageYears * 12 - 1;
                if (ageMonths < 0) ageMonths += 12;
                var ageDays = (today - birth).Days;
                // The day count is total days since birth, formatted with "N0" so thousands get
                // group separators.
                return LocalizationHelper.GetString("AgeFormat", ageYears, ageMonths, ageDays.ToString("N0"));
            }
            catch { return ""; }
        }
    }

    #endregion

    #region Alarm / color

    private bool _hasAlarm;
    public bool HasAlarm { get => _hasAlarm; set { SetProperty(ref _hasAlarm, value); MarkDirty(); } }

    private string _alarmTime = "09:00";

    public string AlarmTime
    {
        get => _alarmTime;
        set { SetProperty(ref _alarmTime, value); MarkDirty(); }
    }

    /// <summary>
    /// At 14:35 this gives "15:00". At 23:xx the hour would be 24, so it returns "23:59" instead.
    /// </summary>
    private static string GetNextHourAlarmTime()
    {
        var now = DateTime.Now;
        var hour = now.Hour + 1;
        return hour >= 24 ? "23:59" : $"{hour:D2}:00";
    }

    private string _fontColor = "";
    public string FontColor { get => _fontColor; set { SetProperty(ref _fontColor, value); MarkDirty(); } }

    private string _bgColor = "";
    public string BgColor { get => _bgColor; set { SetProperty(ref _bgColor, value); MarkDirty(); } }

    private bool _hasFontColor;
    /// <summary>
    /// Turning it off clears FontColor and marks the editor dirty. Turning it on does not mark the
    /// editor dirty by itself; that happens when FontColor is assigned. During loading the toggle
    /// is only restored, and the loader sets FontColor afterwards.
    /// </summary>
    public bool HasFontColor
    {
        get => _hasFontColor;
        set
        {
            var wasOff = !_hasFontColor;
            SetProperty(ref _hasFontColor, value);
            if (!value) { FontColor = ""; MarkDirty(); return; }
            // Only request color dialog when user actively turned it ON
            if (wasOff && !_isLoading)
                RequestFontColorDialog?.Invoke();
        }
    }

    private bool _hasBgColor;
    /// <summary>
    /// Same rules as HasFontColor, applied to the background color.
    /// </summary>
    public bool HasBgColor
    {
        get => _hasBgColor;
        set
        {
            var wasOff = !_hasBgColor;
            SetProperty(ref _hasBgColor, value);
            if (!value) { BgColor = ""; MarkDirty(); return; }
            // Only request color dialog when user actively turned it ON
            if (wasOff && !_isLoading)
                RequestBgColorDialog?.Invoke();
        }
    }

    /// <summary>
    /// These let the view open color pickers, focus the title after a new entry, refresh after a
    /// save or delete, and close after a save.
    /// </summary>
    public event Action? RequestFontColorDialog;
    public event Action? RequestBgColorDialog;
    public event Action? RequestFocusTitle;
    public event Action? ScheduleSaved;
    public event Action? RequestClose;

    #endregion

    #region Schedule list

    private ObservableCollection<ScheduleItem> _schedules = [];
    /// <summary>
    /// Replaced wholesale on every load, but edited in place for pending rows and preview
    /// refreshes.
    /// </summary>
    public ObservableCollection<ScheduleItem> Schedules { get => _schedules; set => SetProperty(ref _schedules, value); }

    private ScheduleItem? _selectedSchedule;
    public ScheduleItem? SelectedSchedule
    {
        get => _selectedSchedule;
        set
        {
            // Every assignment through this setter reloads the fields from the row. Code that must
            // select without reloading writes _selectedSchedule directly and raises the
            // notifications itself.
            SetProperty(ref _selectedSchedule, value);
            OnPropertyChanged(nameof(IsHolidaySelected));
            OnPropertyChanged(nameof(IsEditable));
            LoadSelectedItem();
        }
    }

    /// <summary>
    /// Rows whose id starts with "holiday:" are built from HolidayService in LoadSchedulesAndSelect
    /// rather than stored, so they cannot be edited, saved or deleted.
    /// </summary>
    public bool IsHolidaySelected => _selectedSchedule?.Id?.StartsWith("holiday:") ?? false;
    public bool IsEditable => !IsHolidaySelected;

    /// <summary>
    /// Not observed automatically, so every change to the list's count re-raises this by hand.
    /// </summary>
    public string StatusText => LocalizationHelper.GetString("ScheduleCount", Schedules.Count);

    /// <summary>
    /// While set, LoadSelectedItem returns early, so a selection write that comes back through
    /// SelectedSchedule during an internal update does not overwrite the fields.
    /// </summary>
    private bool _skipLoadOnSelect;

    private void LoadSchedules() => LoadSchedulesAndSelect(null);

    /// <summary>
    /// Builds the list with holiday rows first, then the stored schedules for the date. The
    /// requested id wins; otherwise the first row is selected, which is a holiday row on holidays,
    /// and an empty list clears the fields. Selecting goes through the setter, so fields reload
    /// unless _skipLoadOnSelect is set, as it is after Save.
    /// </summary>
    private void LoadSchedulesAndSelect(string? selectId)
    {
        var items = new List<ScheduleItem>();
        foreach (var h in _holidayService.GetHolidayNames(_selectedDate.Year, _selectedDate.Month, _selectedDate.Day))
            items.Add(new ScheduleItem { Id = $"holiday:{h}", Title = h, Type = ScheduleType.NationalHoliday, StartDate = _selectedDate.ToString("yyyy-MM-dd") });
        foreach (var s in _scheduleService.GetSchedulesForDate(_selectedDate))
            items.Add(s.Clone()); // Clone so edits go through the save button
        // Replacing the collection drops any pending row from the previous list.
        Schedules = new ObservableCollection<ScheduleItem>(items);
        OnPropertyChanged(nameof(StatusText));

        // Only select a specific schedule if requested
        if (selectId != null)
        {
            // An id that is not found falls through to selecting the first row.
            var match = Schedules.FirstOrDefault(s => s.Id == selectId);
            if (match != null) { SelectedSchedule = match; return; }
        }

        // Otherwise select the first item, or clear the fields when the list is empty
        if (Schedules.Count > 0) SelectedSchedule = Schedules[0];
        else ClearFields();
    }

    /// <summary>Called from outside to select a schedule by ID (e.g. after popup opened).</summary>
    public void SelectScheduleById(string id)
    {
        // An unknown id leaves the current selection and fields untouched.
        var match = Schedules.FirstOrDefault(s => s.Id == id);
        if (match != null) SelectedSchedule = match;
    }

    /// <summary>
    /// Copies the selected row into the editor. A null selection or the skip flag leaves the fields
    /// as they are. For a stored row, the start options are rebuilt for _selectedDate and then
    /// overridden from the recurrence and start date. The end fields come from EndDate or mirror
    /// the start, and the dirty flag is cleared last.
    /// </summary>
    private void LoadSelectedItem()
    {
        if (_selectedSchedule == null)
        {
            return;
        }
        if (_skipLoadOnSelect) return;

        // When user selects a saved/existing item, remove the pending new item from the list
        if (_isNewItem && _pendingItem != null && !ReferenceEquals(_selectedSchedule, _pendingItem))
            RemovePendingItem();

        // Block property setters from marking the item dirty
        _isLoading = true;

        // Holiday rows fill only the title and type. The other fields keep their previous values,
        // and the commands stay disabled through IsHolidaySelected.
        if (IsHolidaySelected)
        {
            Title = _selectedSchedule.Title;
            TypeIndex = (int)ScheduleType.NationalHoliday;
            _isLoading = false;
            return;
        }

        Title = _selectedSchedule.Title;
        TypeIndex = (int)_selectedSchedule.Type;

        // The lists are rebuilt first so the recurrence labels written below exist as options.
        InitStartOptions();

        var rec = _selectedSchedule.Recurrence;
        // Set start date fields
        string YearLabel() => rec.YearFrom.HasValue ? FormatYear(rec.YearFrom.Value) : EveryYear;
        string MonthLabelFromRec() => rec.Month.HasValue ? FormatMonth(rec.Month.Value) : EveryMonth;

        switch (rec.Type)
        {
            // Yearly entries show every-year, with the month and day from StartDate. If StartDate
            // does not parse, the defaults from InitStartOptions remain.
            case RecurrenceType.Yearly:
                _startYear = EveryYear;
                if (_selectedSchedule.StartDate != null && DateTime.TryParse(_selectedSchedule.StartDate, out var yearlyDate))
                { _startMonth = FormatMonth(yearlyDate.Month); _startDay = FormatDay(yearlyDate.Day); }
                break;
            case RecurrenceType.Monthly:
                _startYear = YearLabel();
                _startMonth = EveryMonth;
                if (_selectedSchedule.StartDate != null && DateTime.TryParse(_selectedSchedule.StartDate, out var monthlyDate))
                    _startDay = FormatDay(monthlyDate.Day);
                break;
            // The stored day name is converted to the UI language before building the weekly
            // label, so the label can match the option list.
            case RecurrenceType.Weekly:
                _startYear = YearLabel();
                _startMonth = MonthLabelFromRec();
                if (rec.DayOfWeek != null)
                {
                    var localizedDow = GetLocalizedDow(rec.DayOfWeek);
                    _startDay = FormatWeekly(localizedDow);
                }
                break;
            case RecurrenceType.MonthlyWeekday:
                _startYear = YearLabel();
                _startMonth = MonthLabelFromRec();
                if (rec.WeekNumber != null && rec.DayOfWeek != null)
                {
                    var localizedDow = GetLocalizedDow(rec.DayOfWeek);
                    _startDay = FormatNthWeekday(rec.WeekNumber.Value, localizedDow);
                }
                break;
            // For one-off entries StartDate can name a different day than _selectedDate. Any label
            // missing from its list is inserted at the top so the combo can show it.
            default:
                if (_selectedSchedule.StartDate != null && DateTime.TryParse(_selectedSchedule.StartDate, out var startDate))
                {
                    _startYear = FormatYear(startDate.Year);
                    _startMonth = FormatMonth(startDate.Month);
                    _startDay = FormatDay(startDate.Day);
                    if (!StartDayOptions.Contains(_startDay)) StartDayOptions.Insert(0, _startDay);
                    if (!StartYearOptions.Contains(_startYear)) StartYearOptions.Insert(0, _startYear);
                    if (!StartMonthOptions.Contains(_startMonth)) StartMonthOptions.Insert(0, _startMonth);
                }
                break;
        }
        OnPropertyChanged(nameof(StartYear));
        OnPropertyChanged(nameof(StartMonth));
        OnPropertyChanged(nameof(StartDay));
        OnPropertyChanged(nameof(IsEndDateVisible));

        // End date
        if (!string.IsNullOrEmpty(_selectedSchedule.EndDate) && DateTime.TryParse(_selectedSchedule.EndDate, out var endD))
        {
            _endYear = FormatYear(endD.Year);
            if (!EndYearOptions.Contains(_endYear)) EndYearOptions.Add(_endYear);
            _endMonth = FormatMonth(endD.Month);
            _endDay = FormatDay(endD.Day);
            UpdateEndDayOptions();
        }
        else
        {
            // Without an EndDate the end fields mirror the start. For recurring rows these may be
            // recurrence labels, but the end date is hidden then.
            _endYear = _startYear; _endMonth = _startMonth; _endDay = _startDay;
        }
        OnPropertyChanged(nameof(EndYear)); OnPropertyChanged(nameof(EndMonth)); OnPropertyChanged(nameof(EndDay));

        // These setters run with _isLoading set, so none of them marks the editor dirty and the
        // color toggles request no dialog.
        HasAlarm = !string.IsNullOrEmpty(_selectedSchedule.Alarm);
        // A row without an alarm still gets a next-hour time ready in case the alarm is turned on.
        AlarmTime = _selectedSchedule.Alarm ?? GetNextHourAlarmTime();

        HasFontColor = !string.IsNullOrEmpty(_selectedSchedule.FontColor);
        FontColor = _selectedSchedule.FontColor ?? "";
        HasBgColor = !string.IsNullOrEmpty(_selectedSchedule.BgColor);
        BgColor = _selectedSchedule.BgColor ?? "";

        BirthYear = _selectedSchedule.BirthYear ?? 2000;

        OnPropertyChanged(nameof(AgeText));
        OnPropertyChanged(nameof(IsBirthday));

        // Clearing dirty here also drops any dirty state left from before the selection changed,
        // and the requery updates Save and Delete.
        _isLoading = false;
        _isDirty = false;
        CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>Converts stored Japanese day-of-week to localized for display.</summary>
    private string GetLocalizedDow(string storedDow)
    {
        if (LocalizationHelper.IsJapanese) return storedDow;

        var dayEnum = storedDow switch
        {
            "日" => DayOfWeek.Sunday, "月" => DayOfWeek.Monday, "火" => DayOfWeek.Tuesday,
            "水" => DayOfWeek.Wednesday, "木" => DayOfWeek.Thursday, "金" => DayOfWeek.Friday,
            "土" => DayOfWeek.Saturday, _ => (DayOfWeek?)null,
        };
        return dayEnum != null ? LocalizationHelper.GetDayOfWeekShort(dayEnum.Value) : storedDow;
    }

    /// <summary>
    /// Resets the editor to a blank entry on _selectedDate. The end fields mirror the start, the
    /// alarm is off with a next-hour time ready, there are no colors, and the birth year is 2000.
    /// It leaves _isDirty and the selection alone.
    /// </summary>
    private void ClearFields()
    {
        _isLoading = true;
        Title = "";
        TypeIndex = 0;
        InitStartOptions();
        _endYear = _startYear; _endMonth = _startMonth; _endDay = _startDay;
        OnPropertyChanged(nameof(EndYear)); OnPropertyChanged(nameof(EndMonth)); OnPropertyChanged(nameof(EndDay));
        HasAlarm = false;
        AlarmTime = GetNextHourAlarmTime();
        HasFontColor = false;
        FontColor = "";
        HasBgColor = false;
        BgColor = "";
        BirthYear = 2000;
        _isLoading = false;
    }

    /// <summary>Adds a temporary new item to the list (removed if user switches without saving).</summary>
    private void NewItem()
    {
        // Remove previous pending item if still unsaved
        RemovePendingItem();

        // Deselect first so LoadSelectedItem is not triggered
        _selectedSchedule = null;

        _isNewItem = true;
        // ClearFields clears _isLoading at its end, so loading is flagged again before the default
        // title is written.
        ClearFields();
        _isLoading = true;
        _title = LocalizationHelper.GetString("NewSchedule");
        OnPropertyChanged(nameof(Title));

        // This row only shows the title, type and start date in the list. Save builds a fresh item
        // from the fields rather than storing this one.
        _pendingItem = new ScheduleItem
        {
            Title = _title,
            Type = (ScheduleType)TypeIndex,
            StartDate = _selectedDate.ToString("yyyy-MM-dd"),
        };
        Schedules.Add(_pendingItem);
        OnPropertyChanged(nameof(StatusText));

        // Select without triggering LoadSelectedItem (_skipLoadOnSelect guard)
        _skipLoadOnSelect = true;
        _selectedSchedule = _pendingItem;
        OnPropertyChanged(nameof(SelectedSchedule));
        OnPropertyChanged(nameof(IsHolidaySelected));
        OnPropertyChanged(nameof(IsEditable));
        _skipLoadOnSelect = false;
        _isLoading = false;
        // Dirty is forced on so Save is enabled at once with the default title.
        _isDirty = true;
        CommandManager.InvalidateRequerySuggested();
        RequestFocusTitle?.Invoke();
    }

    /// <summary>
    /// With no pending row in the list, it only resets the pending and new-item state.
    /// </summary>
    private void RemovePendingItem()
    {
        if (_pendingItem != null && Schedules.Contains(_pendingItem))
        {
            Schedules.Remove(_pendingItem);
            OnPropertyChanged(nameof(StatusText));
        }
        _pendingItem = null;
        _isNewItem = false;
    }

    #endregion

    #region Save (dirty tracking + button enable)

    /// <summary>
    /// _isNewItem makes Save add a new schedule instead of updating the selection. _pendingItem is
    /// the placeholder row shown in the list.
    /// </summary>
    private bool _isDirty;
    private bool _isNewItem;
    private ScheduleItem? _pendingItem;
    public bool IsDirty => _isDirty;

    /// <summary>
    /// Does nothing during loading. Otherwise it flags the editor dirty, requeries the commands,
    /// makes sure a row exists for the edit by creating a pending one when nothing is selected, and
    /// copies the title, type and colors onto that row.
    /// </summary>
    private void MarkDirty()
    {
        if (_isLoading) return;
        _isDirty = true;
        CommandManager.InvalidateRequerySuggested();

        // Auto-create preview item so user can see what they're editing
        if (_selectedSchedule == null && _pendingItem == null)
            AutoCreatePreview();

        // Sync edits to the list preview (title, type, color)
        UpdateListPreview();
    }

    /// <summary>When user edits fields without clicking NewCommand, auto-create a preview item.</summary>
    private void AutoCreatePreview()
    {
        // Unlike NewItem, this keeps the current field values, uses the default title only when
        // Title is blank, and selects the row without reloading fields.
        _isNewItem = true;
        _pendingItem = new ScheduleItem
        {
            Title = string.IsNullOrWhiteSpace(Title) ? LocalizationHelper.GetString("NewSchedule") : Title,
            Type = (ScheduleType)TypeIndex,
            StartDate = _selectedDate.ToString("yyyy-MM-dd"),
            FontColor = HasFontColor ? FontColor : null,
            BgColor = HasBgColor ? BgColor : null,
        };
        Schedules.Add(_pendingItem);
        OnPropertyChanged(nameof(StatusText));

        _skipLoadOnSelect = true;
        _selectedSchedule = _pendingItem;
        OnPropertyChanged(nameof(SelectedSchedule));
        OnPropertyChanged(nameof(IsHolidaySelected));
        OnPropertyChanged(nameof(IsEditable));
        _skipLoadOnSelect = false;
    }

    /// <summary>Updates the selected/pending list item's title, type, and color from current VM properties.</summary>
    private void UpdateListPreview()
    {
        // The pending row takes priority over the selected row.
        var target = _pendingItem ?? _selectedSchedule;
        if (target == null || IsHolidaySelected) return;

        target.Title = Title;
        target.Type = (ScheduleType)TypeIndex;
        target.FontColor = HasFontColor ? FontColor : null;
        target.BgColor = HasBgColor ? BgColor : null;

        // Force the ComboBox to re-render by removing and re-inserting
        var idx = Schedules.IndexOf(target);
        if (idx >= 0)
        {
            // The skip flag keeps the remove-and-insert from reloading the fields over the edit in
            // progress. Writing _selectedSchedule afterwards restores the selection if the control
            // lost it.
            _skipLoadOnSelect = true;
            Schedules.RemoveAt(idx);
            Schedules.Insert(idx, target);
            _selectedSchedule = target; // Restore selection
            OnPropertyChanged(nameof(SelectedSchedule));
            _skipLoadOnSelect = false;
        }
    }

    /// <summary>
    /// A new entry gets a fresh item filled from the fields and added through the service. An
    /// existing one is filled in place and updated. In both cases the list is reloaded with the
    /// saved id selected, and the skip flag keeps the fields from reloading. Then dirty is cleared
    /// and the view is told to refresh and close.
    /// </summary>
    private void Save()
    {
        if (_isLoading) return;

        if (_isNewItem)
        {
            if (string.IsNullOrWhiteSpace(Title))
            { _isLoading = true; Title = LocalizationHelper.GetString("NewSchedule"); _isLoading = false; }
            var dto = new ScheduleItem();
            PopulateItem(dto);
            _scheduleService.Add(dto);
            _pendingItem = null;
            _isNewItem = false;
            _isLoading = true;
            _skipLoadOnSelect = true;
            // The list is reloaded selecting dto.Id, read after the service Add. If no row has
            // that id, the first row is selected instead.
            LoadSchedulesAndSelect(dto.Id);
            _skipLoadOnSelect = false;
            _isLoading = false;
        }
        else if (_selectedSchedule != null)
        {
            PopulateItem(_selectedSchedule);
            _scheduleService.Update(_selectedSchedule);
            _skipLoadOnSelect = true;
            LoadSchedulesAndSelect(_selectedSchedule.Id);
            _skipLoadOnSelect = false;
        }

        _isDirty = false;
        CommandManager.InvalidateRequerySuggested();
        ScheduleSaved?.Invoke();
        RequestClose?.Invoke();
    }

    /// <summary>
    /// Maps the combo labels back to data. The weekly day label wins, then the Nth weekday, then
    /// every-month, then every-year; otherwise there is no recurrence. For example, every-year with
    /// "3月" and "10日" gives Yearly starting on March 10 of the selected year. "2024年" with
    /// every-month and "10日" gives Monthly with YearFrom and YearTo of 2024.
    /// </summary>
    private void PopulateItem(ScheduleItem item)
    {
        item.Title = Title;
        item.Type = (ScheduleType)TypeIndex;

        var rec = new RecurrenceInfo { Type = RecurrenceType.None };
        var isEveryYear = StartYear == EveryYear;
        var isEveryMonth = StartMonth == EveryMonth;
        var isWeekly = StartDay == WeeklyOption;
        var isNth = StartDay == NthWeekdayOption;

        // Numbers come from parsed labels, falling back to the selected date for every-labels or
        // labels without digits.
        int startYear = _selectedDate.Year, startMonth = _selectedDate.Month, startDay = _selectedDate.Day;
        if (!isEveryYear && StartYear != null && int.TryParse(StripSuffix(StartYear), out var sy)) startYear = sy;
        if (!isEveryMonth && StartMonth != null && int.TryParse(StripSuffix(StartMonth), out var sm)) startMonth = sm;
        if (!isWeekly && !isNth && StartDay != null && int.TryParse(StripSuffix(StartDay), out var sd)) startDay = sd;

        // Weekly and Nth limits apply only to the concrete year or month. An every-label leaves
        // that bound unset.
        if (isWeekly)
        {
            rec.Type = RecurrenceType.Weekly;
            rec.DayOfWeek = ExtractDayOfWeekForStorage(StartDay ?? "");
            if (!isEveryYear) { rec.YearFrom = startYear; rec.YearTo = startYear; }
            if (!isEveryMonth) { rec.Month = startMonth; }
        }
        else if (isNth)
        {
            rec.Type = RecurrenceType.MonthlyWeekday;
            var (weekNum, dowName) = ExtractNthWeekdayForStorage(StartDay ?? "");
            rec.WeekNumber = weekNum;
            rec.DayOfWeek = dowName;
            if (!isEveryYear) { rec.YearFrom = startYear; rec.YearTo = startYear; }
            if (!isEveryMonth) { rec.Month = startMonth; }
        }
        else if (isEveryMonth)
        {
            rec.Type = RecurrenceType.Monthly;
            if (!isEveryYear) { rec.YearFrom = startYear; rec.YearTo = startYear; }
        }
        else if (isEveryYear)
        {
            rec.Type = RecurrenceType.Yearly;
        }

        // Start date
        try
        {
            // The day is capped to the month length, so 31 in April becomes the 30th. A year or
            // month that DateTime rejects falls back to the selected date.
            item.StartDate = new DateTime(startYear, startMonth,
                Math.Min(startDay, DateTime.DaysInMonth(startYear, startMonth))).ToString("yyyy-MM-dd");
        }
        catch { item.StartDate = _selectedDate.ToString("yyyy-MM-dd"); }

        // End date (non-recurrence only)
        if (!IsRecurrence)
        {
            int ey = startYear, em = startMonth, ed = startDay;
            if (EndYear != null && int.TryParse(StripSuffix(EndYear), out var eyr)) ey = eyr;
            if (EndMonth != null && int.TryParse(StripSuffix(EndMonth), out var emo)) em = emo;
            if (EndDay != null && int.TryParse(StripSuffix(EndDay), out var edy)) ed = edy;
            try
            {
                var endDate = new DateTime(ey, em, Math.Min(ed, DateTime.DaysInMonth(ey, em)));
                var startDate = DateTime.Parse(item.StartDate);
                item.EndDate = endDate > startDate ? endDate.ToString("yyyy-MM-dd") : null;
            }
            catch { item.EndDate = null; }
        }
        else item.EndDate = null;

        item.Recurrence = rec;
        // Only the stored alarm text is normalized; the field shown keeps what the user typed.
        item.Alarm = HasAlarm ? NormalizeAlarmTime(AlarmTime) : null;
        item.FontColor = HasFontColor ? FontColor : null;
        item.BgColor = HasBgColor ? BgColor : null;
        item.BirthYear = IsBirthday ? BirthYear : null;
    }

    /// <summary>Normalizes user-entered time text to HH:mm format. Defaults to next hour.</summary>
    private static string NormalizeAlarmTime(string? text)
    {
        var trimmed = (text ?? "").Trim();
        // Try parsing as "9:00", "09:00"
        var parts = trimmed.Split(':');
        // Both parts are clamped, so "9:5" becomes "09:05" and "25:70" becomes "23:59".
        if (parts.Length == 2 && int.TryParse(parts[0], out var h) && int.TryParse(parts[1], out var m))
        {
            h = Math.Clamp(h, 0, 23);
            m = Math.Clamp(m, 0, 59);
            return $"{h:D2}:{m:D2}";
        }
        // Try parsing as "900" or "0900" (HHmm without colon)
        if (parts.Length == 1 && trimmed.Length is >= 3 and <= 4 && int.TryParse(trimmed, out var val))
        {
            // "930" splits into 9 and 30, and "1275" clamps to "12:59".
            h = val / 100; m = val % 100;
            h = Math.Clamp(h, 0, 23);
            m = Math.Clamp(m, 0, 59);
            return $"{h:D2}:{m:D2}";
        }
        // Try parsing as "9" or "09" (just hour)
        if (parts.Length == 1 && trimmed.Length is >= 1 and <= 2 && int.TryParse(trimmed, out h))
        {
            // "7" becomes "07:00".
            h = Math.Clamp(h, 0, 23);
            return $"{h:D2}:00";
        }
        // Anything else, including empty text or extra colons, falls back to the next whole hour.
        return GetNextHourAlarmTime();
    }

    /// <summary>Returns the Japanese day-of-week for storage.</summary>
    private string ExtractDayOfWeekForStorage(string selected)
    {
        string[] ja = ["日", "月", "火", "水", "木", "金", "土"];
        // DayOfWeek numbers Sunday as 0, which matches this Sunday-first table. The value always
        // follows _selectedDate.
        return ja[(int)_selectedDate.DayOfWeek];
    }

    /// <summary>Returns the Japanese N-th weekday for storage.</summary>
    private (int weekNum, string dowName) ExtractNthWeekdayForStorage(string selected)
    {
        var d = _selectedDate;
        // Same formula as NthWeekdayOption, so the stored week number matches the label that was
        // offered.
        var n = (d.Day - 1) / 7 + 1;
        var dowName = ExtractDayOfWeekForStorage(selected);
        return (n, dowName);
    }

    /// <summary>
    /// Asks for Yes/No confirmation, deletes by id, and reloads the list, which selects the first
    /// remaining row or clears the fields. It then raises ScheduleSaved so listeners refresh.
    /// DeleteCommand keeps holiday rows from reaching here.
    /// </summary>
    private void Delete()
    {
        if (_selectedSchedule == null) return;
        if (System.Windows.MessageBox.Show(
            LocalizationHelper.GetString("DeleteConfirm", _selectedSchedule.Title),
            LocalizationHelper.GetString("DeleteTitle"),
            System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question)
            == System.Windows.MessageBoxResult.Yes)
        {
            _scheduleService.Delete(_selectedSchedule.Id);
            LoadSchedules();
            ScheduleSaved?.Invoke();
        }
    }

    #endregion
}
