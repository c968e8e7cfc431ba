using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using InfinityWarclicker.Data;
using InfinityWarclicker.GamePlay.Scenes;
using InfinityWarclicker.Platform;
using InfinityWarclicker.UI;
using Microsoft.Xna.Framework;
using Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InfinityWarclicker.Tests
{
    /// <summary>
    /// One MainGame for the whole run, created as Activity1 creates it (after the host activity's
    /// OnCreate), on a thread of its own: graphics calls stay on the thread that made the device.
    /// Frames run only when a test asks for them.
    /// </summary>
    public sealed class GameHost : IDisposable
    {
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        public AndroidGameActivity Activity { get; }
        public MainGame Game { get; private set; }
        public string Home { get; }

        public GameHost()
        {
            Home = TempHome.Use();
            Activity = new AndroidGameActivity();
            Activity.PerformCreate(null);
            new Thread(() => { foreach (Action action in _work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
            Run(() =>
            {
                Game = new MainGame();
                Game.RunOneFrame();
            });
        }

        public void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Throw(error);
            }
        }

        public void Frames(int count)
        {
            Run(() => { for (int i = 0; i < count; i++) Game.RunOneFrame(); });
        }

        public T Resolve<T>()
        {
            return Private<UnityContainer>(Game, "_container").Resolve<T>();
        }

        public T Scene<T>(string name) where T : IScene
        {
            return (T)Private<Dictionary<string, IScene>>(Game, "_scenes")[name];
        }

        public IScene CurrentScene => Private<IScene>(Game, "_currentScene");

        /// <summary>
        /// What a tap on an enabled, visible element bound to the scene does.
        /// </summary>
        public void Tap(AbstractUI scene, string caption)
        {
            Tap(Element(scene, caption));
        }

        /// <summary>
        /// The scene's one tappable element that carries the caption.
        /// </summary>
        public static UIActiveElement Element(AbstractUI scene, string caption)
        {
            return ActiveElements(scene).Single(e => e.Nodes.OfType<UILabel>().Any(l => l.Caption == caption));
        }

        public void Tap(UIActiveElement element)
        {
            Assert.True(element.IsEnabled && element.IsVisible, "the element takes no tap");
            Run(element.ClickAction);
        }

        public static List<UIActiveElement> ActiveElements(AbstractUI scene)
        {
            return (List<UIActiveElement>)typeof(AbstractUI).GetProperty("ActiveElements", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
        }

        /// <summary>
        /// Every caption drawn in the scene, in tree order.
        /// </summary>
        public static List<string> Captions(AbstractUI scene)
        {
            var captions = new List<string>();
            var root = (UIElement)typeof(AbstractUI).GetProperty("RootPanel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
            void Walk(UIElement element)
            {
                if (!element.IsVisible) return;
                if (element is UILabel label) captions.Add(label.Caption);
                element.Nodes.ForEach(Walk);
            }
            Walk(root);
            return captions;
        }

        public static T Private<T>(object owner, string field)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
                if (info != null) return (T)info.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        /// <summary>
        /// The data layer as the next start of the game finds it.
        /// </summary>
        public DataManager Restarted()
        {
            Environment.SetEnvironmentVariable("HOME", Home);
            return new DataManager(new LocalDbContext(), new SettingsStorage());
        }

        public void Dispose()
        {
            Run(() => Game.Dispose());
            _work.CompleteAdding();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameHost>
    {
    }

    /// <summary>
    /// LocalStorage keeps its files in the home folder: each user of it gets a new one.
    /// </summary>
    public static class TempHome
    {
        public static string Use()
        {
            string home = Path.Combine(Path.GetTempPath(), "iw-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            return home;
        }
    }
}
