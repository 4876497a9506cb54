/*
 * A command whose parameter type is fixed to object; canExecute may be left out.
 */
using System;

namespace SetUp.Wpf.Base
{
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action<object> execute, Func<object, bool>? canExecute = null) : base(execute, canExecute)
        {
        }
    }
}
