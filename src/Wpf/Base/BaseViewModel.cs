/*
 * Base for view models that wrap a BaseModel and expose its loading state to bindings, while the
 * model pushes its own property notices back here through the link that SetModel creates.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace SetUp.Wpf.Base
{
    public abstract class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
        public BaseModel? Model { get; set; }

        public Window Window { get; set; } = null!;

        /// <summary>
        /// Links both ways before the hook runs, so InitializeViewModel can already reach Model and
        /// Model can already raise notices here; when MvvmFactory calls this, Window is not yet
        /// set.
        /// </summary>
        public void SetModel(BaseModel model)
        {
            Model = model;
            Model.ViewModel = this;

            InitializeViewModel();
        }

        public virtual void InitializeViewModel()
        {
        }

        /// <summary>
        /// Without a model the getter reports false and the setter does nothing.
        /// </summary>
        public bool IsLoading
        {
            get => Model?.IsLoading == true;
            set
            {
                if (Model != null && Model.IsLoading != value)
                {
                    Model.IsLoading = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Reads an empty string when there is no model or no message, so bindings never get null.
        /// </summary>
        public string LoadingMessage
        {
            get => Model?.LoadingMessage ?? string.Empty;
            set
            {
                if (Model != null && Model.LoadingMessage != value)
                {
                    Model.LoadingMessage = value;
                    OnPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        #region IDisposable Support

        private bool _disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    PropertyChanged = null;
                }

                _disposedValue = true;
            }
        }

        ~BaseViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support
    }
}
