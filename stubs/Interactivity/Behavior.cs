// Stand-in for Behavior<T> from System.Windows.Interactivity (Blend SDK), which is not served here:
// a behaviour attached to one object, which it exposes as AssociatedObject.
using System;
using System.Windows;

namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : Freezable where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
