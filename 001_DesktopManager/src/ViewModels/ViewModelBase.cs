/*
 * Base for view models: raises PropertyChanged by name, or by a lambda naming the property.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace DesktopManager
{
    /// <summary>
    /// Base of the view models: property change notification.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            // Reads the member name from a lambda such as () => Name; a body that is not a member
            // access makes the cast throw.
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
