/*
 * Builds the month grid for the main window. Refresh finds the first cell from the month and
 * StartDayOfWeek, then rebuilds Days as 42 cells. It also raises change events for the header
 * properties that depend on settings. Each cell's colours, tooltip, bars and dots come from the
 * holiday and schedule services for that date. The month commands and ApplySettings all go through
 * Refresh, so the whole grid is rebuilt every time.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using PetitCalendar.Helpers;
using PetitCalendar.Models;
using PetitCalendar.Services;

namespace PetitCalendar.ViewModels;

/// <summary>メインウィンドウの月カレンダー（StartDayOfWeek から始まる6週間）</summary>
public class MainViewModel : ViewModelBase
{
    private readonly ScheduleService _scheduleService;
    private readonly HolidayService _holidayService;
    private AppSettings _settings;
    /// <summary>
    /// Always the first day of a month, since AddMonths on day 1 stays on day 1; Refresh relies on
    /// this to find the week offset.
    /// </summary>
    private DateTime _month = new(DateTime.Today.Year, DateTime.Today.Month, 1);

    public ObservableCollection<DayCellViewModel> Days { get; } = new();
    public string[] WeekdayNames { get; private set; } = [];
    public string Title => LocalizationHelper.FormatYearMonth(_month.Year, _month.Month, _settings.ShowJapaneseYear);
    /// <summary>
    /// Only 0 counts as a circle; every other value gives false.
    /// </summary>
    public bool IsTodayCircle => _settings.TodayIndicatorType == 0;
    public Brush TodayBrush => ToBrush(_settings.TodayIndicatorColor, 1);
    public Brush HeaderBrush => ToBrush(_settings.WeekdayColor, 1);

    private bool _isAlarmFlashing;
    public bool IsAlarmFlashing
    {
        get => _isAlarmFlashing;
        set => SetProperty(ref _isAlarmFlashing, value);
    }

    public ICommand PrevMonthCommand { get; }
    public ICommand NextMonthCommand { get; }

    public MainViewModel(ScheduleService scheduleService, HolidayService holidayService, AppSettings settings)
    {
        _scheduleService = scheduleService;
        _holidayService = holidayService;
        _settings = settings;
        PrevMonthCommand = new RelayCommand(() => { _month = _month.AddMonths(-1); Refresh(); });
        NextMonthCommand = new RelayCommand(() => { _month = _month.AddMonths(1); Refresh(); });
        Refresh();
    }

    public void ApplySettings(AppSettings settings)
    {
        _settings = settings;
        Refresh();
    }

    public void Refresh()
    {
        // Names rotate by StartDayOfWeek. With StartDayOfWeek 1, index 0 maps to (0+1)%7 = Monday
        // and index 6 maps to (6+1)%7 = Sunday.
        WeekdayNames = Enumerable.Range(0, 7)
            .Select(i => LocalizationHelper.GetDayOfWeekShort((DayOfWeek)((i + _settings.StartDayOfWeek) % 7))).ToArray();
        // Steps back to the week start. A month starting on Wednesday (3) with StartDayOfWeek 1
        // gives (3-1+7)%7 = 2, so the grid opens two days earlier on Monday. The +7 keeps the
        // remainder non-negative when the 1st falls before the start day.
        var start = _month.AddDays(-(((int)_month.DayOfWeek - _settings.StartDayOfWeek + 7) % 7));
        Days.Clear();
        // Six full weeks fit any month: at most 6 leading days plus 31 days is 37 cells.
        for (int i = 0; i < 42; i++)
            Days.Add(BuildCell(start.AddDays(i)));
        // These are computed, setter-less properties, so their change events are raised by hand
        // after each rebuild.
        foreach (var name in new[] { nameof(WeekdayNames), nameof(Title), nameof(IsTodayCircle), nameof(TodayBrush), nameof(HeaderBrush) })
            OnPropertyChanged(name);
    }

    private DayCellViewModel BuildCell(DateTime date)
    {
        var holidays = _settings.ShowHolidays ? _holidayService.GetHolidayNames(date.Year, date.Month, date.Day) : new List<string>();
        var schedules = _scheduleService.GetSchedulesForDate(date);
        // The holiday colour wins over the Sunday and Saturday colours. When ShowHolidays is off
        // the list is empty, so only the weekday colours apply.
        var color = holidays.Count > 0 ? _settings.HolidayColor
            : date.DayOfWeek == DayOfWeek.Sunday ? _settings.SundayColor
            : date.DayOfWeek == DayOfWeek.Saturday ? _settings.SaturdayColor
            : _settings.WeekdayColor;
        // Only the month is compared. The 42-day window spans under three months, so no leading or
        // trailing day can share _month's month number.
        var isCurrentMonth = date.Month == _month.Month;
        // The first schedule with a non-empty BgColor colours the cell; null leaves it
        // transparent.
        var bgColor = schedules.Select(s => s.BgColor).FirstOrDefault(c => !string.IsNullOrEmpty(c));
        // Schedules with an EndDate become bars and the rest become dots. Colours fall back
        // through FirstColor; for example, a dot with no FontColor uses BgColor, then
        // WeekdayColor.
        var cell = new DayCellViewModel
        {
            Day = date.Day,
            Date = date,
            DayOfWeek = date.DayOfWeek,
            IsCurrentMonth = isCurrentMonth,
            IsToday = date == DateTime.Today,
            // 他の月の日は薄く
            Foreground = ToBrush(color, isCurrentMonth ? 1.0 : 0.4),
            Background = bgColor != null ? ToBrush(bgColor, _settings.ScheduleBgOpacity) : Brushes.Transparent,
            ToolTipText = string.Join("\n", holidays.Concat(schedules.Select(s => string.IsNullOrEmpty(s.Alarm) ? s.Title : $"{s.Alarm} {s.Title}"))),
            Bars = schedules.Where(s => !string.IsNullOrEmpty(s.EndDate))
                .Select(s => new BarInfo { Title = s.Title, BgColor = FirstColor(s.BgColor, s.FontColor, _settings.TodayIndicatorColor) }).ToList(),
            IndicatorDots = schedules.Where(s => string.IsNullOrEmpty(s.EndDate))
                .Select(s => ToBrush(FirstColor(s.FontColor, s.BgColor, _settings.WeekdayColor), 1)).ToList(),
        };
        // Set after the initializer because it reads the dot list built there.
        cell.HasIndicator = cell.IndicatorDots.Count > 0;
        return cell;
    }

    /// <summary>
    /// Returns the first non-empty argument; callers pass a settings colour last as the fallback.
    /// </summary>
    private static string FirstColor(params string?[] colors) => colors.First(c => !string.IsNullOrEmpty(c))!;

    private static Brush ToBrush(string color, double opacity)
    {
        // Freezing makes the brush unmodifiable, so cells can share it without change tracking.
        var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color)) { Opacity = opacity };
        brush.Freeze();
        return brush;
    }
}
