/*
 * Links the options view model to dialogs. Button clicks call into the view model, which raises
 * request events that this window answers with colour or file pickers, writing the results back.
 * Import loads a JSON settings file through SettingsService and passes it to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using PetitCalendar.Services;
using PetitCalendar.ViewModels;

namespace PetitCalendar.Views;

public partial class OptionsWindow : Window
{
    private readonly OptionViewModel _viewModel;
    private readonly SettingsService _settingsService;

    public OptionsWindow(OptionViewModel viewModel, SettingsService settingsService)
    {
        InitializeComponent();
        DataContext = _viewModel = viewModel;
        _settingsService = settingsService;

        // 色のボタンの Tag がプロパティ名
        viewModel.RequestColorDialog += propertyName =>
        {
            // Tag must name a public string property of OptionViewModel. Reflection reads it to
            // seed the dialog and sets it only when a colour is picked, so cancelling leaves it
            // unchanged.
            var property = typeof(OptionViewModel).GetProperty(propertyName)!;
            if (ColorPicker.Pick((string?)property.GetValue(viewModel)) is string color) property.SetValue(viewModel, color);
        };
        viewModel.RequestBgColorDialog += () =>
        {
            if (ColorPicker.Pick(viewModel.BackgroundColor) is string color) viewModel.BackgroundColor = color;
        };
        viewModel.RequestBgImageDialog += () =>
        {
            var dialog = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif" };
            if (dialog.ShowDialog(this) == true) viewModel.BackgroundImagePath = dialog.FileName;
        };
    }

    private void ColorButton_Click(object sender, RoutedEventArgs e) => _viewModel.PickColor((string)((Button)sender).Tag);

    private void BackgroundColor_Click(object sender, RoutedEventArgs e) => _viewModel.PickBackgroundColor();

    private void Browse_Click(object sender, RoutedEventArgs e) => _viewModel.BrowseBackgroundImage();

    private void Import_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new OpenFileDialog { Filter = "JSON|*.json" };
        // Cancelling the file dialog leaves the settings unchanged.
        if (dialog.ShowDialog(this) == true) _viewModel.ApplyImportedSettings(_settingsService.Load(dialog.FileName));
    }

    private void Close_Click(object sender, RoutedEventArgs e) => Close();
}
