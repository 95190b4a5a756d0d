/*
 * Hosts the holiday edit dialog. When the view model asks to close, its DialogResult becomes the
 * window's and ends ShowDialog.
 */
using System.Windows;
using PetitCalendar.ViewModels;

namespace PetitCalendar.Views;

public partial class HolidayEditWindow : Window
{
    public HolidayEditWindow(HolidayEditViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.RequestClose += () => DialogResult = viewModel.DialogResult;
    }
}
