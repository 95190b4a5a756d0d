/*
 * Hosts the schedule list and keeps the main calendar in step with it. Holiday country changes go
 * to MainWindow.ApplyHolidayCountry, and every MonthlyRows change triggers a calendar redraw.
 * Holiday edits run in a modal HolidayEditWindow and apply only when it returns true.
 * Double-clicking a row opens the editor on that schedule's date.
 */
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
        viewModel.RequestHolidayCountryChanged += mainWindow.ApplyHolidayCountry;
        // 一覧での変更（予定の削除、祝日の追加・変更・削除・リセット）は月の行を読み直すので、カレンダーも描き直す
        viewModel.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(ScheduleListViewModel.MonthlyRows)) mainWindow.RefreshCalendar();
        };
    }

    private void EditHoliday(HolidayItem? item, string countryCode)
    {
        var dialogViewModel = new HolidayEditViewModel(item, countryCode);
        // A cancelled or closed dialog returns false or null, so nothing is applied.
        if (new HolidayEditWindow(dialogViewModel) { Owner = this }.ShowDialog() != true) return;
        _viewModel.ApplyHolidayEdit(dialogViewModel.BuildItem(), countryCode, dialogViewModel.IsNew);
    }

    // 表示中のタブの選択だけを渡す（表の SelectionChanged もタブへ上がってくる）
    private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        _viewModel.SelectedMonthlyItems = Tabs.SelectedIndex == 0 ? MonthlyGrid.SelectedItems : null;
        _viewModel.SelectedAllItems = Tabs.SelectedIndex == 1 ? AllGrid.SelectedItems : null;
    }

    // 予定の行をダブルクリック：その日の編集ウィンドウでその予定を選ぶ
    private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        DateTime? date = null;
        string? id = null;
        if (sender == MonthlyGrid && MonthlyGrid.SelectedItem is MonthlyScheduleRow row)
        {
            // Monthly rows carry only the day, so the date comes from the list's current Year and
            // Month.
            date = new DateTime(_viewModel.Year, _viewModel.Month, row.Day);
            id = row.Id;
        }
        else if (sender == AllGrid && AllGrid.SelectedItem is AllScheduleRow allRow
                 && DateTime.TryParse(_scheduleService.GetById(allRow.Id)?.StartDate, out var start))
        {
            // All-rows carry no date, so the stored StartDate is parsed. A deleted item or an
            // unparsable date leaves date null, and nothing opens.
            date = start;
            id = allRow.Id;
        }
        if (date == null) return;
        var editWindow = _mainWindow.OpenScheduleEdit(date.Value, id);
        // Both tabs are reloaded after a save; the calendar is redrawn by ScheduleEditWindow's own
        // ScheduleSaved subscription.
        editWindow.ViewModel.ScheduleSaved += () => { _viewModel.LoadMonthly(); _viewModel.LoadAll(); };
    }
}
