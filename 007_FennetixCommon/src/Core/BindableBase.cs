using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Fennetix.Common.Core
{
    /// <summary>
    /// Implementación de INotifyPropertyChanged que puede usarse en los ViewModel. 
    /// Los de UI son mejores en BindableUI
    /// </summary>
    
    public abstract class BindableBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Checks if a property already matches a desired value.  Sets the property and
        /// notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="value">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers that
        /// support CallerMemberName.</param>
        /// <returns>True if the value was changed, false if the existing value matched the
        /// desired value.</returns>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Uses object.Equals, so value types are compared by value and two nulls count as
            // equal. When they are equal, no event is raised.
            if (object.Equals(storage, value)) return false;
            // The field is assigned before notifying, so handlers read the new value.
            storage = value;
            // Notificar que cambió la propiedad
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propname">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers
        /// that support <see cref="CallerMemberNameAttribute"/>.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propname = null)
        {
            // Takes a snapshot of the delegate through ?. so a handler removed concurrently does
            // not cause a null call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propname));
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// Notifica el cambio de un valor de propiedad.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fuerza a notificar el cambio de todas las propiedades
        /// </summary>
        protected virtual void OnAllPropertyChanged()
        {
            // Under the INotifyPropertyChanged convention, a null or empty name means every
            // property changed.
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Returns false when the loaded key already equals the foreign key, meaning there is
        /// nothing to reload. Two nulls also count as equal.
        /// </summary>
        protected bool ShoudLoadNavigationProperty<T1, T2>(T1 navProp_Pk, T2 fkKey)
        {
            if (System.Object.Equals(navProp_Pk, fkKey))
            {
                return false;
                //no hay nada que recargar
            }
            return true;
        }

    }
}
