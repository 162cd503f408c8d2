using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using StandIns;
using StandIns.Phone;
using StandIns.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MitaDex.Tests
{
    /// <summary>
    /// One run of the app as a person has it: its own data folder, the server stand-in on a free
    /// loopback port with the seed data, and the app started on the phone stand-in.
    /// </summary>
    internal sealed class Session : IDisposable
    {
        public Store Store { get; }
        public WebApplication Server { get; }
        public Phone Phone { get; private set; }

        /// <summary>What the person answers to the devices' questions, in order.</summary>
        public Queue<string> Answers { get; } = new Queue<string>();

        public Session(bool signIn = true, TimeSpan? tokenLifetime = null, bool start = true)
        {
            NewDataFolder();
            Store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            Server = MitaDexServer.Create(Store, 0, tokenLifetime ?? TimeSpan.FromHours(1));
            Server.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("MITADEX_API_URL", Server.Urls.First() + "/");
            Handset.Online = true;
            Handset.Ask = question => Answers.Count > 0 ? Answers.Dequeue() : null;
            Handset.TakeShown();
            if (start)
                Restart();
            if (signIn)
                SignIn("ana", "ana123", "mitacampo");
        }

        public static void NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "mitadex-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }

        /// <summary>Starts the app anew on the phone, as a person reopening it.</summary>
        public void Restart()
        {
            Phone = Phone.Start(() => new App());
            Screen();
        }

        /// <summary>Types into the login page's entries and taps Sign in.</summary>
        public string SignIn(string login, string password, string tenant)
        {
            Screen();
            Do($"type 1 {login}");
            Do($"type 2 {password}");
            Do($"type 3 {tenant}");
            return Do("tap 4");
        }

        /// <summary>Carries out the commands and returns the screen after the last.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                _typed |= command.StartsWith("type");
                Phone.Do(command);
                Last = Screen();
            }
            return Last;
        }

        public string Last { get; private set; }

        private bool _typed;

        /// <summary>Lets time pass (the lists search after a pause), then shows the screen.</summary>
        public string Wait(int milliseconds)
        {
            System.Threading.Thread.Sleep(milliseconds);
            Phone.Settle();
            return Screen();
        }

        public string Screen() => Last = Phone.Render();

        /// <summary>
        /// The number that the last screen gives the first line holding text, or else the nearest
        /// numbered line above it (the tile or list item that holds the text).
        /// </summary>
        public int Number(string text)
        {
            var lines = Last.Split('\n').Select(l => l.TrimStart()).ToList();
            var at = lines.FindIndex(l => l.Contains(text));
            if (at < 0)
                throw new Xunit.Sdk.XunitException($"\"{text}\" is not on the screen:\n{Last}");
            var numbered = lines.Take(at + 1).Last(l => l.StartsWith("["));
            return int.Parse(numbered.Substring(1, numbered.IndexOf(']') - 1));
        }

        /// <summary>Taps the control that Number finds for text.</summary>
        public string Tap(string text) => Do($"tap {Number(text)}");

        public T ViewModel<T>() => (T)Phone.CurrentPage.BindingContext;

        public void Dispose()
        {
            // The lists search two seconds after the last key; that search ends here, not in the
            // next test.
            if (_typed)
                Wait(2100);
            Phone?.Settle();
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            Xamarin.Forms.Application.ClearCurrent();
            Server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
