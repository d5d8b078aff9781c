/*
 * Switches between the menu and the game levels behind a loading screen. Scene 0 (the menu) is
 * never unloaded, and levels are loaded additively next to it. currentScene records which scene is
 * showing. Each transition starts the loading screen's start animation and does the scene work in
 * its callback: going to the menu unloads the level, leaving the menu loads a level, and going
 * from one level to another unloads and then loads. The end animation is requested only after that
 * work is done. F1, F5 and R start a level, start scene 2 and restart.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HUDModeManager : MonoBehaviour
{
    public static HUDModeManager instance;

    public static int currentScene { get; private set; }
    [SerializeField] private GameObject menu;
    [SerializeField] private GameObject game;
    [SerializeField] private LoadingScreen loadingScreen;
    [SerializeField] private Camera menuCamera;

    private void Awake()
    {
        instance = this;
        currentScene = 0;
        menu.SetActive(true);
        game.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            StartGame();
        }

        if(Input.GetKeyDown(KeyCode.F5))
        {
            StartLoreGame();
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            RestartLevel();
        }
    }

    public void StartGame()
    {
        LoadScene(1, false);
    }

    public void ExitGame()
    {
        LoadScene(0, false);
    }

    public void StartLoreGame()
    {
        LoadScene(2, false);
    }

    public void RestartLevel()
    {
        // Only a level (index 1 or above) can restart, so R does nothing on the menu.
        if (currentScene >= 1)
        {
            PhotoManager.firstPhoto = null;
            LoadScene(currentScene, true);
        }
    }

    public void LoadScene(int newScene, bool force)
    {
        // A request for the scene already showing is ignored unless it is forced; RestartLevel
        // forces it so the current level reloads.
        if (!force && newScene == currentScene) return;
        // Even a forced request for the menu while on the menu does nothing, because scene 0 is
        // never reloaded.
        if (newScene == 0 && currentScene == 0) return;

        if(newScene == 0)
        {
            // The menu camera is turned on before the fade starts, so something renders once the
            // level is unloaded.
            menuCamera.gameObject.SetActive(true);
            loadingScreen.StartLoadingScreen(() =>
            {
                menu.SetActive(true);
                game.SetActive(false);
                StartCoroutine(UnloadSceneAsync(currentScene, () =>
                {
                    loadingScreen.EndLoadingScreen(null);
                    // currentScene changes only after the unload completes, so calls made during
                    // the transition still see the old level index.
                    currentScene = 0;
                }));
            });
        }
        else if(currentScene == 0)
        {
            loadingScreen.StartLoadingScreen(() =>
            {
                menu.SetActive(false);
                game.SetActive(true);
                StartCoroutine(LoadSceneAsync(newScene, () =>
                {
                    currentScene = newScene;
                    // The menu camera is turned off only after the end animation, so it keeps
                    // rendering until the level appears.
                    loadingScreen.EndLoadingScreen(() => { menuCamera.gameObject.SetActive(false); });
                }));
            });
        }
        else
        {
            loadingScreen.StartLoadingScreen(() =>
            {
                // The old level is fully unloaded before the new one loads, so both are never
                // loaded at the same time.
                StartCoroutine(UnloadSceneAsync(currentScene, () =>
                {
                    StartCoroutine(LoadSceneAsync(newScene, () =>
                    {
                        currentScene = newScene;
                        loadingScreen.EndLoadingScreen(null);
                    }));
                }));
            });
        }
    }

    private IEnumerator LoadSceneAsync(int sceneInt, System.Action onDone)
    {
        // Additive mode keeps scene 0 loaded next to the level; only UnloadSceneAsync removes a
        // level.
        AsyncOperation loadOperation = SceneManager.LoadSceneAsync(sceneInt, LoadSceneMode.Additive);
        yield return loadOperation;
        onDone();
    }

    private IEnumerator UnloadSceneAsync(int sceneInt, System.Action onDone)
    {
        AsyncOperation unloadOperation = SceneManager.UnloadSceneAsync(sceneInt);
        yield return unloadOperation;
        onDone();
    }

    public void Quit()
    {
        Application.Quit();
    }
}
