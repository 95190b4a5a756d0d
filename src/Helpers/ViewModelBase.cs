/*
 * Base class for view models that raises PropertyChanged, with the caller's member name filled in
 * as the property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PetitCalendar.Helpers;

public abstract class ViewModelBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>値が変わったときだけ設定して通知し、true を返す</summary>
    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        // Equal values leave the field unchanged, raise no event, and return false, so callers can
        // skip follow-up work.
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
