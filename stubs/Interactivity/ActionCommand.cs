// Stand-in for ActionCommand from Microsoft.Expression.Interactions (Blend SDK), which is not served
// here: an ICommand that runs the action it was given; it can always execute.
using System;
using System.Windows.Input;

namespace Microsoft.Expression.Interactivity.Core
{
    public sealed class ActionCommand : ICommand
    {
        private readonly Action action;
        private readonly Action<object> objectAction;

        public ActionCommand(Action action)
        {
            this.action = action;
        }

        public ActionCommand(Action<object> objectAction)
        {
            this.objectAction = objectAction;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (objectAction != null)
            {
                objectAction(parameter);
            }
            else if (action != null)
            {
                action();
            }
        }
    }
}
