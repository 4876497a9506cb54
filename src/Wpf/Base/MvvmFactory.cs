/*
 * Links the model, view model and window, then starts the model last, because Run may need
 * ViewModel.Window; the window is returned without being shown.
 */
using System.Windows;

namespace SetUp.Wpf.Base
{
    public static class MvvmFactory
    {
        public static Window CreateWindow<TWindow>(BaseModel model, BaseViewModel viewModel, TWindow view)
            where TWindow : Window
        {
            viewModel.SetModel(model);

            viewModel.Window = view;
            view.DataContext = viewModel;
            model.Run();

            return view;
        }
    }
}
