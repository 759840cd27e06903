/*
 * Supplies property-change notification and disposal for view models. An explicit Dispose detaches
 * every subscribed PropertyChanged handler and suppresses finalization. The finalizer path only
 * marks the object as disposed, and a second call returns early.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsDisposed
        {
            get; protected set;
        }

        ~ViewModelBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }
            if (disposing && PropertyChanged != null)
            {
                // GetInvocationList returns a separate array, so removing each handler from the
                // event does not disturb this loop.
                foreach(var d in PropertyChanged.GetInvocationList())
                {
                    PropertyChanged -= (PropertyChangedEventHandler)d;
                }
            }
            IsDisposed = true;
        }

        /// <summary>
        /// When a property setter calls this with no argument, CallerMemberName fills in that
        /// property's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
