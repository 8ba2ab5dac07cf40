// Stand-in for System.Windows.Interactivity (Blend behaviours), which no package registry here
// serves. It holds the two base classes SnsPro derives from; attaching them is left to a caller.
using System.Windows;

namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class TargetedTriggerAction<T> : DependencyObject where T : class
    {
        protected T Target { get; private set; }

        protected abstract void Invoke(object parameter);
    }
}
