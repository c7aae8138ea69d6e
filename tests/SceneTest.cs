using System;
using System.IO;
using EVP;
using UnityEngine;
using Xunit;

// The tests share static state (UserPrefs, the HUD's statics, the singletons): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a new player's prefs in a file of its own, builds the example's scene and
// unloads it at the end; what the game logs is kept in log.
public abstract class SceneTest : IDisposable
{
    protected CityScene scene;
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter error = Console.Error;

    protected SceneTest()
    {
        PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        UserPrefs.currentLevel = UserPrefs.currentEpisode = 1;
        UserPrefs.unlockLevelsArrays = new[] { 1, 1 };
        UserPrefs.episodeUnlockArray = new[] { true, false };
        UserPrefs.starsAgainstLevel = new int[12];
        UserPrefs.isNewEpisodeUnlocked = false;
        UserPrefs.unlockedEpisodeNumber = UserPrefs.mistakes = 0;
        UserPrefs.isTutorialShown = true;
        UserPrefs.accelerometerFactor = 2;
        Constants.GameMode = Constants.GAME_MODE.NORMAL;
        Time.timeScale = 1;
        Input.acceleration = Vector3.zero;
        RenderSettings.skybox = null;
        Console.SetError(log);
        scene = CityScene.Build();
    }

    public void Dispose()
    {
        Engine.UnloadScene();
        Console.SetError(error);
        File.Delete(PlayerPrefs.filePath);
    }

    protected HUDMenuEventListner Hud => scene.hud;
    protected VehicleController Vehicle => scene.hud.target;
    protected GameManager.GameState State => GameManager.Instance.GetCurrentGameState();

    protected void Start(float seconds)
    {
        Engine.LoadScene();
        Engine.Run(seconds);
    }

    // Past the countdown: the engine is on.
    protected void Ready()
    {
        Start(3.2f);
    }

    // Puts the bus at z on the road and lets the physics see it.
    protected void MoveBusTo(float z)
    {
        scene.bus.transform.position = new Vector3(0, 0, z);
        Engine.Run(0.06f);
    }

    protected void Reload()
    {
        Engine.UnloadScene();
        scene = CityScene.Build();
    }
}
