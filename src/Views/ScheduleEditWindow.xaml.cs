/*
 * Hosts the schedule editor, owned by the main window. It answers the view model's colour, focus
 * and close requests and redraws the calendar after each save.
 */
using System.Windows;
using PetitCalendar.ViewModels;

namespace PetitCalendar.Views;

public partial class ScheduleEditWindow : Window
{
    public ScheduleEditViewModel ViewModel { get; }

    public ScheduleEditWindow(ScheduleEditViewModel viewModel, MainWindow mainWindow)
    {
        InitializeComponent();
        Owner = mainWindow;
        DataContext = ViewModel = viewModel;
        // 色ダイアログをキャンセルしたら指定を外す
        viewModel.RequestFontColorDialog += () =>
        {
            // Unlike the options window, cancelling here turns the colour setting off instead of
            // keeping the old colour.
            if (ColorPicker.Pick(viewModel.FontColor) is string color) viewModel.FontColor = color;
            else viewModel.HasFontColor = false;
        };
        viewModel.RequestBgColorDialog += () =>
        {
            if (ColorPicker.Pick(viewModel.BgColor) is string color) viewModel.BgColor = color;
            else viewModel.HasBgColor = false;
        };
        viewModel.RequestFocusTitle += () => TitleBox.Focus();
        viewModel.RequestClose += Close;
        viewModel.ScheduleSaved += mainWindow.RefreshCalendar;
    }
}
