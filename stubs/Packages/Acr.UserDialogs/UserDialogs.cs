// Stand-in for the Acr.UserDialogs package (not served here): the loading box and the alerts
// the app opens are kept here, where the device screen shows them and closes an alert when the
// user taps its button.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title = null);
        void HideLoading();
        IDisposable Alert(string message, string title = null, string okText = null);
    }

    public class AlertConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; }
    }

    /// <summary>
    /// The open dialogs: at most one loading box, and the alerts in the order they were opened.
    /// </summary>
    public class DeviceDialogs : IUserDialogs
    {
        private readonly object _lock = new object();
        private readonly List<AlertConfig> _alerts = new List<AlertConfig>();

        public string LoadingTitle { get; private set; }

        public bool IsLoading { get; private set; }

        public IReadOnlyList<AlertConfig> Alerts
        {
            get { lock (_lock) return _alerts.ToArray(); }
        }

        public void ShowLoading(string title = null)
        {
            LoadingTitle = title;
            IsLoading = true;
        }

        public void HideLoading()
        {
            IsLoading = false;
            LoadingTitle = null;
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            var alert = new AlertConfig { Title = title, Message = message, OkText = okText ?? "OK" };
            lock (_lock) _alerts.Add(alert);
            return new Closer(() => Close(alert));
        }

        /// <summary>Closes an alert, as tapping its button does.</summary>
        public void Close(AlertConfig alert)
        {
            lock (_lock) _alerts.Remove(alert);
        }

        private class Closer : IDisposable
        {
            private readonly Action _close;
            public Closer(Action close) { _close = close; }
            public void Dispose() => _close();
        }
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new DeviceDialogs();
    }
}
