/*
 * Debug cheats bound to keys: each frame Update looks up every pressed key in CheatCommands and
 * calls the mapped method by name through SendMessage. An entry keyed -1 fires in any scene, while
 * other keys are scene build indexes matched against the active scene. ClearSaves and
 * FillAllHumans are the key targets; OpenHideConsole and SwitchVip are public for other callers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is class with user cheats. Only for debugging.
/// </summary>
public class CheatManager : LocalSingletonBehaviour<CheatManager>
{
    [SerializeField]
    private GameObject console;

    [SerializeField]
    private Button btnUnlockVip;

    /// <summary>
    /// Inner keys are scene build indexes (-1 means any scene), and each value must name a method
    /// reachable by SendMessage.
    /// </summary>
    public static readonly Dictionary<KeyCode, Dictionary<int, string>> CheatCommands = new Dictionary<KeyCode, Dictionary<int, string>>() {
        { KeyCode.Insert, new Dictionary<int, string>() { {-1, "ClearSaves"} } },
        { KeyCode.Delete, new Dictionary<int, string>() { {TransitionManager.idSceneShip, "FillAllHumans"} } }
    };

    protected override void Awake()
    {
        base.Awake();
    }

    private void Update()
    {
        foreach (KeyCode code in CheatCommands.Keys)
        {
            if (Input.GetKeyDown(code))
            {
                // The -1 entry is checked first, so a global command on a key takes precedence
                // over any scene-specific one.
                if (CheatCommands[code].ContainsKey(-1))
                {
                    string method = CheatCommands[code][-1];
                    // SendMessage invokes the named method on every MonoBehaviour attached to this
                    // GameObject.
                    SendMessage(method);
                }
                else if (CheatCommands[code].ContainsKey(GlobalSingletonBehaviour<TransitionManager>.I.GetIDCurrentScene()))
                {
                    string method = CheatCommands[code][GlobalSingletonBehaviour<TransitionManager>.I.GetIDCurrentScene()];
                    SendMessage(method);
                }
            }
        }
    }

    public void ClearSaves()
    {
        // Prefs are wiped and flushed before UserData reloads and writes back, and only then is
        // the loader scene loaded.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        // Reloading with the prefs gone and saving right away writes UserData's fresh state back
        // to the cleared storage.
        GlobalSingletonBehaviour<UserData>.I.LoadAll(true);
        GlobalSingletonBehaviour<UserData>.I.SaveAll(true);

        GlobalSingletonBehaviour<TransitionManager>.I.LoadScene(TransitionManager.idSceneLoader);

        Debug.Log("All saves was success deleted!");
    }

    public void FillAllHumans()
    {
        int length = LocalSingletonBehaviour<Overseer>.I.Humans.Length;

        for (int i = 0; i < length; i++)
        {
            // Manually fillable slots get a new Human and a redrawn figure; slots that are neither
            // fillable nor skippable get OnHumanFigureCall; skippable ones are left alone.
            if (LocalSingletonBehaviour<Overseer>.I.Humans[i].CanBeFilledManual)
            {
                LocalSingletonBehaviour<Overseer>.I.Humans[i].Fill(new Human("Default name"));
                LocalSingletonBehaviour<Overseer>.I.Humans[i].UpdateFigure();
            }
            else if (!LocalSingletonBehaviour<Overseer>.I.Humans[i].CanBeFilledManual && !LocalSingletonBehaviour<Overseer>.I.Humans[i].CanBeSkipped)
            {
                LocalSingletonBehaviour<Overseer>.I.Humans[i].OnHumanFigureCall();
            }
        }

        LocalSingletonBehaviour<Overseer>.I.StopAllCoroutines();
        LocalSingletonBehaviour<Overseer>.I.StopPulsation();

        LocalSingletonBehaviour<ShipScreenInit>.I.ScreenIsUnlock = true;
    }

    public void OpenHideConsole()
    {
        console.gameObject.SetActive(!console.gameObject.activeSelf);

        // Resets the grandchild's anchored position to the origin each time the console is
        // toggled.
        console.gameObject.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void SwitchVip()
    {
        // Each call flips the flag, so two calls restore the original value.
        GlobalSingletonBehaviour<UserData>.I.LimitUnclocked = !GlobalSingletonBehaviour<UserData>.I.LimitUnclocked;
    }
}
