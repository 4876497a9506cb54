/*
 * Base for models that hold state behind a view model. It raises property-change notices and
 * forwards each one to the linked view model under the same property name. It also keeps a loading
 * flag and message that derived models set around long work. A view model links itself through the
 * ViewModel property, and after that every notice raised here also fires on the view model, so
 * bindings to view-model properties with matching names refresh.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SetUp.Wpf.Base
{
    public abstract class BaseModel : IDisposable
    {
        public delegate void MessageHandler(string body, string title);

        public event PropertyChangedEventHandler? PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
            ViewModel?.OnPropertyChanged(prop);
        }

        public BaseViewModel? ViewModel { get; set; }

        private bool _isLoading;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    OnPropertyChanged();
                }
            }
        }

        private string? _loadingMessage;

        public string? LoadingMessage
        {
            get => _loadingMessage;
            set
            {
                if (_loadingMessage != value)
                {
                    _loadingMessage = value;
                    OnPropertyChanged();
                }
            }
        }

        internal virtual void Run()
        {
        }

        /// <summary>
        /// Sets the flag first, then the message; a null text gives a default message, so callers
        /// may leave it out.
        /// </summary>
        public void SetLoadingMessage(string? text = null)
        {
            IsLoading = true;
            LoadingMessage = text ?? "Подождите пожалуйста.";
        }

        /// <summary>
        /// Only the flag is reset; the last message stays in LoadingMessage until the next
        /// SetLoadingMessage call.
        /// </summary>
        public void ClearLoadingMessage()
        {
            IsLoading = false;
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

        ~BaseModel()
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
