/*
 * Hosts the game loop and owns a Unity container of per-container singletons that all scenes and
 * managers resolve. LoadContent registers the services once the graphics device exists, builds one
 * instance of each scene keyed by navigator name, and loads all their content. It then prepares
 * the game core and navigates to the main menu. Navigation reaches this class as a
 * SceneChangeRequested event, which swaps the scene that Update and Draw forward to. The event is
 * then re-raised as SceneChanged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.Tools;
using InfinityWarclicker.GamePlay;
using InfinityWarclicker.GamePlay.Scenes;
using InfinityWarclicker.GamePlay.Managers;
using System.Collections.Generic;
using InfinityWarclicker.Platform;
using Unity;
using InfinityWarclicker.Data;
using InfinityWarclicker.ScreenHelpers;

namespace InfinityWarclicker
{
  /// <summary>
  /// This is the main type for your game.
  /// </summary>
  public class MainGame : Game
  {
    private GraphicsDeviceManager _graphics;
    /// <summary>
    /// Created in the constructor but filled only in LoadContent, because several registrations
    /// need GraphicsDevice.
    /// </summary>
    private UnityContainer _container;

    public const string Version = "2.20.136";

    private SpriteBatch _spriteBatch;
    private EventSystem _eventSystem;
    private SoundManager _sound;
    private MetricsManager _metrics;
    /// <summary>
    /// Scenes keyed by the SceneNavigator name constants; only names present here can become
    /// current.
    /// </summary>
    private Dictionary<string, IScene> _scenes;
    /// <summary>
    /// Set only by EventSystem_SceneChangeRequested, so a scene must be navigated to before Update
    /// or Draw uses it.
    /// </summary>
    private IScene _currentScene;

    public MainGame()
    {
      _graphics = new GraphicsDeviceManager(this);
      Content.RootDirectory = "Content";
      Window.AllowUserResizing = false;

      Configurator configurator = new Configurator();
      // The configurator sets the back-buffer size and orientation on the manager passed by
      // reference.
      configurator.ConfigureGraphics(ref _graphics);

      _container = new UnityContainer();
    }

    /// <summary>
    /// Every registration uses ContainerControlledLifetimeManager, so each Resolve of a type
    /// returns the same instance for the container's lifetime.
    /// </summary>
    private void ContainerRegisterAll()
    {
      _container.RegisterInstance<SpriteBatch>(
        new SpriteBatch(GraphicsDevice),
        new Unity.Lifetime.ContainerControlledLifetimeManager());

      _container.RegisterType<EventSystem>(
        new Unity.Lifetime.ContainerControlledLifetimeManager());

      _container.RegisterType<SceneNavigator>(
        new Unity.Lifetime.ContainerControlledLifetimeManager());

      // ScreenHelper is given the EventSystem singleton, so it shares the event bus with the rest
      // of the game.
      _container.RegisterInstance<ScreenHelper>(
        new ScreenHelper(Window, _container.Resolve<EventSystem>()),
        new Unity.Lifetime.ContainerControlledLifetimeManager());

      _container.RegisterType<LocalDbContext>(
        new Unity.Lifetime.ContainerControlledLifetimeManager());

      _container.RegisterType<DataManager>(
        new Unity.Lifetime.ContainerControlledLifetimeManager());

      _container.RegisterInstance<GraphicsDevice>(
        GraphicsDevice,
        new Unity.Lifetime.ContainerControlledLifetimeManager());

      _container.RegisterType<CommonContentManager>(
        new Unity.Lifetime.ContainerControlledLifetimeManager());

      _container.RegisterType<SoundManager>(
        new Unity.Lifetime.ContainerControlledLifetimeManager());

      // GameCore is built by hand so it can receive the TeamColor.Blue value alongside its
      // resolved dependencies.
      _container.RegisterInstance<GameCore>(
        new GameCore(
          _container.Resolve<DataManager>(),
          _container.Resolve<EventSystem>(),
          _container.Resolve<SceneNavigator>(),
          TeamColor.Blue),
          new Unity.Lifetime.ContainerControlledLifetimeManager());
    }

    protected override void Initialize()
    {
      IsMouseVisible = true;

      base.Initialize();
    }

    protected override void LoadContent()
    {
      // Runs in LoadContent rather than the constructor because GraphicsDevice is only available
      // once the base Initialize has run.
      ContainerRegisterAll();

      _spriteBatch = _container.Resolve<SpriteBatch>();
      _eventSystem = _container.Resolve<EventSystem>();
      // Subscribed before any navigation happens, so the MainMenu request at the end of this
      // method is not missed.
      _eventSystem.SceneChangeRequested += EventSystem_SceneChangeRequested;
      SceneNavigator navigator = _container.Resolve<SceneNavigator>();
      GameCore gameCore = _container.Resolve<GameCore>();

      // These scene types are not registered explicitly; Unity constructs each one and injects the
      // shared singletons.
      _scenes = new Dictionary<string, IScene>
      {
        { SceneNavigator.MainMenu, _container.Resolve<MainMenuScene>() },
        { SceneNavigator.Battlefield, _container.Resolve<BattlefieldScene>() },
        { SceneNavigator.Victory, _container.Resolve<VictoryScene>() },
        { SceneNavigator.Defeat, _container.Resolve<DefeatScene>() },
        { SceneNavigator.Settings, _container.Resolve<SettingsScene>() },
        { SceneNavigator.Creators, _container.Resolve<CreatorsScene>() },
        { SceneNavigator.Rating, _container.Resolve<RatingScene>() }
      };

      _metrics = _container.Resolve<MetricsManager>();
      _sound = _container.Resolve<SoundManager>();

      CommonContentManager commonContent = _container.Resolve<CommonContentManager>();
      // Common content is loaded before the metrics and the scenes load theirs.
      commonContent.Load(Content);

      _metrics.LoadContent(Content);

      foreach (KeyValuePair<string, IScene> scene in _scenes)
      {
        scene.Value.LoadContent(Content);
      }

      _sound.LoadContent(Content);

      // The game core is prepared after all content is loaded and before the first scene is shown.
      gameCore.PrepareForGame();

      navigator.Navigate(SceneNavigator.MainMenu);
    }

    protected override void UnloadContent()
    {
      Content.Unload();
    }

    protected override void Update(GameTime gameTime)
    {
      _metrics.Update(gameTime);
      _currentScene.Update(gameTime);
      _sound.Update(gameTime);

      base.Update(gameTime);
    }

    protected override void Draw(GameTime gameTime)
    {
      GraphicsDevice.Clear(Color.Black);

      // Sprites in the batch are sorted by their layer depth; the null arguments keep the default
      // blend, sampler, depth-stencil and rasterizer states.
      _spriteBatch.Begin(
        SpriteSortMode.FrontToBack,
        null,
        null,
        null,
        null);

      _currentScene.Draw(gameTime);

      _spriteBatch.End();

      base.Draw(gameTime);
    }

    private void EventSystem_SceneChangeRequested(string sceneName)
    {
      IScene scene;

      // An unknown scene name is ignored: the current scene stays and SceneChanged is not raised.
      if (_scenes.TryGetValue(sceneName, out scene))
      {
        _currentScene = scene;
        _eventSystem.RaiseSceneChanged(sceneName);
      }
    }
  }
}
