using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// This is transition controller with only global scenes.
/// Every switchable scene has ID. Scene ID was set on build index and can be changed after adding new scene to table or moving beside.
/// For every next scene was created separate command in inspector.
/// Exception: you can set TypeScene.ThreeShips and TypeScene.History2 by using LoadThreeShipsScene and LoadHistoryScene2.
/// </summary>
public class TransitionManager : GlobalSingletonBehaviour<TransitionManager>
{
    public bool NewDream;
    public bool ChangeColor;

    public int TargetScene;

    // Scenes ID
    public const int idSceneLoader = 0;
    /// <summary>
    /// These IDs are build indexes, so reordering scenes in the build settings changes what each
    /// method loads.
    /// </summary>
    public const int idSceneWelcome = 1;
    private const int idSceneHistory1 = 2;
    public const int idSceneShip = 3;
    private const int idSceneEndTrip = 4;
    private const int idSceneThreeShips = 5;
    /// <summary>
    /// ThreeShips and History2 share index 5, so LoadThreeShipsScene and LoadHistoryScene2 load the
    /// same scene.
    /// </summary>
    private const int idSceneHistory2 = 5;

    // Load scene by ID
    public void LoadScene(int id)
    {
        SceneManager.LoadScene(id, LoadSceneMode.Single);
    }

    // ThreeShipScene banned for load by other methods -> Static code writing
    public void LoadThreeShipsScene()
    {
        LoadScene(idSceneThreeShips);
    }

    // Return to menu
    public void LoadWelcomeScene(bool changeColor)
    {
        // The flag is stored before the load is requested, so it is already set when the welcome
        // scene starts.
        ChangeColor = changeColor;
        SceneManager.LoadScene(idSceneWelcome, LoadSceneMode.Single);
    }

    // History
    public void LoadHistoryScene1()
    {
        SceneManager.LoadScene(idSceneHistory1, LoadSceneMode.Single);
    }

    // Second History
    public void LoadHistoryScene2()
    {
        SceneManager.LoadScene(idSceneHistory2, LoadSceneMode.Single);
    }

    // Ship main scene
    public void LoadShipScene()
    {
        SceneManager.LoadScene(idSceneShip, LoadSceneMode.Single);
    }

    // End trip
    public void LoadEndTripScreen()
    {
        SceneManager.LoadScene(idSceneEndTrip, LoadSceneMode.Single);
    }

    // Reload current loaded scene
    public void ReloadScene()
    {
        // Uses the default Single mode, so every other loaded scene is unloaded too.
        SceneManager.LoadScene(GetIDCurrentScene());
    }

    // Return current scene ID
    public int GetIDCurrentScene()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    // Return type of current scene
    public TypeScene GetTypeOfCurrentScene()
    {
        // This relies on TypeScene values matching build indexes. An index with no matching member
        // still casts without an error.
        return (TypeScene)GetIDCurrentScene();
    }
}
