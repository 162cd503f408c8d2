// Stand-in for Xamarin.Forms' platform part (Android or iOS, not served here): the platform
// services, a UI thread, the stored Application.Properties, a ticker, and the pages that a
// renderer would realise.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using StandIns;

namespace StandIns.Phone
{
    /// <summary>
    /// The UI thread: work posted to it waits in a queue until the main thread runs it.
    /// </summary>
    public class UiThread : SynchronizationContext, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private readonly Queue<(SendOrPostCallback Callback, object State)> _queue = new Queue<(SendOrPostCallback, object)>();
        private readonly int _threadId = Environment.CurrentManagedThreadId;

        /// <summary>The busy pool threads when the app does nothing: the fewest seen.</summary>
        private static int _idleBusyThreads = int.MaxValue;

        /// <summary>The app's async void methods (handlers, commands) and HTTP requests under way.</summary>
        private int _running;

        /// <summary>The phone's UI thread now; the HTTP requests count on it.</summary>
        private static UiThread _current;

        public UiThread()
        {
            for (int i = 0; i < 20; i++, Thread.Sleep(5))
                _idleBusyThreads = Math.Min(_idleBusyThreads, BusyThreads());
            if (Interlocked.Exchange(ref _current, this) == null)
                DiagnosticListener.AllListeners.Subscribe(this);
        }

        public bool IsCurrent => Environment.CurrentManagedThreadId == _threadId;

        public override void OperationStarted() => Interlocked.Increment(ref _running);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _running);
            // Wakes the queue, so a whole quiet spell follows the end before the app counts as quiet.
            Post(_ => { }, null);
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key.EndsWith("HttpRequestOut.Start"))
                _current.OperationStarted();
            else if (e.Key.EndsWith("HttpRequestOut.Stop"))
                _current.OperationCompleted();
        }

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }

        public override void Post(SendOrPostCallback callback, object state)
        {
            lock (_queue)
            {
                _queue.Enqueue((callback, state));
                Monitor.PulseAll(_queue);
            }
        }

        public override void Send(SendOrPostCallback callback, object state)
        {
            if (IsCurrent)
                callback(state);
            else
            {
                var done = new ManualResetEventSlim();
                Post(s => { try { callback(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        /// <summary>The pool threads running work, which the app's awaited database and network work occupies.</summary>
        private static int BusyThreads()
        {
            ThreadPool.GetMaxThreads(out int max, out _);
            ThreadPool.GetAvailableThreads(out int available, out _);
            return max - available;
        }

        /// <summary>
        /// Runs the queued work until none has come for quietMs while none of the app's async
        /// void methods or requests, no pool work is under way and realise has nothing to do, or
        /// until timeout.
        /// </summary>
        public void RunUntilQuiet(int quietMs, TimeSpan timeout, Func<bool> realise)
        {
            var end = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < end)
            {
                (SendOrPostCallback Callback, object State) next;
                lock (_queue)
                {
                    if (_queue.Count == 0 && !Monitor.Wait(_queue, quietMs))
                    {
                        int busy = BusyThreads();
                        _idleBusyThreads = Math.Min(_idleBusyThreads, busy);
                        if (_running > 0 || ThreadPool.PendingWorkItemCount > 0 || busy > _idleBusyThreads || realise())
                            continue;
                        return;
                    }
                    next = _queue.Dequeue();
                }
                try
                {
                    next.Callback(next.State);
                }
                catch (Exception ex)
                {
                    Handset.Show("[crash] " + ex);
                }
            }
        }
    }

    public class PhonePlatform : IPlatformServices
    {
        private readonly UiThread _ui;

        public PhonePlatform(UiThread ui) { _ui = ui; }

        public bool IsInvokeRequired => !_ui.IsCurrent;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => "Phone";

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new PhoneTicker(_ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            => size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 20, NamedSize.Title => 24, _ => 14 };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Handset.Show($"[launcher opens] {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
        }

        public void QuitApplication() => Environment.Exit(0);

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }

    /// <summary>Animations finish at once.</summary>
    public class PhoneTicker : Ticker
    {
        private readonly UiThread _ui;

        public PhoneTicker(UiThread ui) { _ui = ui; }

        protected override void EnableTimer() => _ui.Post(_ => SendFinish(), null);

        protected override void DisableTimer() { }
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties, kept as JSON in the app's data folder.</summary>
    public class PropertiesStore : IDeserializer
    {
        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "app.properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> values = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                foreach (var (key, value) in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
                    values[key] = value;
            return Task.FromResult(values);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var values = new Dictionary<string, string>();
            foreach (var (key, value) in properties)
                values[key] = value?.ToString();
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            return Task.CompletedTask;
        }
    }

    public class FormsLog : LogListener
    {
        public override void Warning(string category, string message) => Handset.Show($"[forms] {category}: {message}");
    }
}
