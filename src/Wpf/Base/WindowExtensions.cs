/*
 * Lets a window wire itself as view.ViewModelInit(model, viewModel) and returns that same window
 * from MvvmFactory.
 */
using System.Windows;

namespace SetUp.Wpf.Base
{
    public static class WindowExtensions
    {
        public static Window ViewModelInit<TWindow>(this TWindow view, BaseModel model, BaseViewModel viewModel)
            where TWindow : Window => MvvmFactory.CreateWindow(model, viewModel, view);
    }
}
