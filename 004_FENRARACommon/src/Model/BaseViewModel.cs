/*
 * Base class for view models that raises PropertyChanged and detaches its subscribers when
 * disposed. OnPropertyChanged takes the caller's member name by default, so a property setter can
 * call it with no argument. Dispose() runs Dispose(true), which removes every PropertyChanged
 * handler and sets IsDisposed, then suppresses finalization. Later calls return at once. The
 * finalizer calls Dispose(false), which only sets the flag.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FENRARA.Common.Model
{
    public class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
        #region CTOR
        #endregion

        #region Methods

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region  Destructors

        ~BaseViewModel() => Dispose(false);

        #endregion

        #region IDisposable

        public bool IsDisposed { get; protected set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed) return;

            if (disposing)
            {
                if (PropertyChanged != null)
                {
                    // GetInvocationList returns an array copy, so handlers can be removed from the
                    // event while this loop walks it.
                    foreach (PropertyChangedEventHandler handler in PropertyChanged.GetInvocationList())
                        PropertyChanged -= handler;
                }
            }

            IsDisposed = true;
        }

        #endregion
        #region INotifyPropertyChanged Interface
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
