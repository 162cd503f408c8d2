/*
 * Gives view models a SetProperty helper that stores a new value and raises PropertyChanged
 * through BindableObject only when the value has changed.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MitaDex.ViewModels
{
    public class ObservableObject : BindableObject
    {
        protected bool SetProperty<T>(ref T backingStore, T value,
           [CallerMemberName] string propertyName = "",
           Action onChanged = null)
        {
            // Equality uses the default comparer for T. An equal value returns false and skips
            // both onChanged and the notification.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // onChanged runs after the new value is stored and before listeners are notified, so
            // handlers already see the new value.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
