/*
 * Holds the display state of one day cell in a calendar grid: its day number, month and today
 * flags, colors, tooltip, schedule bars and indicator dots. Most writes go through SetProperty so
 * bound views can be told of changes. HasSchedules is derived from the bars and the indicator flag
 * rather than stored.
 */
using System.Windows.Media;
using PetitCalendar.Helpers;

namespace PetitCalendar.ViewModels;

public class DayCellViewModel : ViewModelBase
{
    private int _day;
    public int Day
    {
        get => _day;
        set => SetProperty(ref _day, value);
    }

    private bool _isCurrentMonth;
    public bool IsCurrentMonth
    {
        get => _isCurrentMonth;
        set => SetProperty(ref _isCurrentMonth, value);
    }

    private bool _isToday;
    public bool IsToday
    {
        get => _isToday;
        set => SetProperty(ref _isToday, value);
    }

    /// <summary>
    /// Cells start with white text on a transparent background until a caller assigns other
    /// brushes.
    /// </summary>
    private Brush _foreground = Brushes.White;
    public Brush Foreground
    {
        get => _foreground;
        set => SetProperty(ref _foreground, value);
    }

    private Brush _background = Brushes.Transparent;
    public Brush Background
    {
        get => _background;
        set => SetProperty(ref _background, value);
    }

    private string _toolTipText = "";
    public string ToolTipText
    {
        get => _toolTipText;
        set => SetProperty(ref _toolTipText, value);
    }

    /// <summary>
    /// These two are plain auto-properties with no change notification, so a bound view only sees
    /// the values present when it reads them.
    /// </summary>
    public DateTime Date { get; set; }
    public DayOfWeek DayOfWeek { get; set; }

    private List<BarInfo> _bars = new();
    public List<BarInfo> Bars
    {
        get => _bars;
        set => SetProperty(ref _bars, value);
    }

    /// <summary>
    /// Computed from Bars and the indicator flag with no backing field; only the HasIndicator
    /// setter announces a change to it.
    /// </summary>
    public bool HasSchedules => Bars.Count > 0 || _hasIndicator;

    private bool _hasIndicator;
    public bool HasIndicator
    {
        get => _hasIndicator;
        // HasSchedules reads _hasIndicator, so its change is raised after the new value is stored.
        set { SetProperty(ref _hasIndicator, value); OnPropertyChanged(nameof(HasSchedules)); }
    }

    private List<Brush> _indicatorDots = new();
    public List<Brush> IndicatorDots
    {
        get => _indicatorDots;
        set => SetProperty(ref _indicatorDots, value);
    }
}
