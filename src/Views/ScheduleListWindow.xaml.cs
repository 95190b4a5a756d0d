using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PetitCalendar.Models;
using PetitCalendar.Services;
using PetitCalendar.ViewModels;

namespace PetitCalendar.Views;

public partial class ScheduleListWindow : Window
{
    private readonly ScheduleListViewModel _viewModel;
    private readonly ScheduleService _scheduleService;
    private readonly MainWindow _mainWindow;

    public ScheduleListWindow(ScheduleListViewModel viewModel, ScheduleService scheduleService, MainWindow mainWindow)
    {
        InitializeComponent();
        Owner = mainWindow;
        DataContext = _viewModel = viewModel;
        _scheduleService = scheduleService;
        _mainWindow = mainWindow;
        viewModel.RequestEditHoliday += EditHoliday;
        viewModel.RequestHolidayCountryChanged += _ => mainWindow.ApplyHolidayCountry();
    }

    private void EditHoliday(HolidayItem? item, string countryCode)
    {
        var dialogViewModel = new HolidayEditViewModel(item, countryCode);
        if (new HolidayEditWindow(dialogViewModel) { Owner = this }.ShowDialog() != true) return;
        _viewModel.ApplyHolidayEdit(dialogViewModel.BuildItem(), countryCode, dialogViewModel.IsNew);
        _mainWindow.RefreshCalendar();
    }

    private void MonthlyGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) => _viewModel.SelectedMonthlyItems = MonthlyGrid.SelectedItems;

    private void AllGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) => _viewModel.SelectedAllItems = AllGrid.SelectedItems;

    // 予定の行をダブルクリック：その日の編集ウィンドウでその予定を選ぶ
    private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        DateTime? date = null;
        string? id = null;
        if (sender == MonthlyGrid && MonthlyGrid.SelectedItem is MonthlyScheduleRow row)
        {
            date = new DateTime(_viewModel.Year, _viewModel.Month, row.Day);
            id = row.Id;
        }
        else if (sender == AllGrid && AllGrid.SelectedItem is AllScheduleRow allRow
                 && DateTime.TryParse(_scheduleService.GetById(allRow.Id)?.StartDate, out var start))
        {
            date = start;
            id = allRow.Id;
        }
        if (date == null) return;
        var editWindow = _mainWindow.OpenScheduleEdit(date.Value, id);
        editWindow.ViewModel.ScheduleSaved += () => { _viewModel.LoadMonthly(); _viewModel.LoadAll(); };
    }
}
