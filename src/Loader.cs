using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// This is the Prologue load with progress bar and dreamfly text.
/// Class work with "TargetSceneSetter" objects in loading scene to load target scene.
/// Requered set IDScene by your own without default values.
/// Has continue after load and smooth hide.
/// </summary>
public class Loader : LocalSingletonBehaviour<Loader>
{
    [SerializeField]
    private TextBar textBar;            // Text-bar of loading progress

    [SerializeField]
    private Image rotationCircle;       // Image of loading indicator

    [SerializeField]
    private GameObject dreamflyText;    // Dreamfly image

    [SerializeField]
    private GameObject buttonDreamfly;  // Button with continue after loading

    private AsyncOperation asyns;       // Target scene

    private bool waitContinue;          // Flag of continue after loading

    public Button ButtonDreamfly
    {
        get
        {
            // Requires a Button component on the buttonDreamfly object.
            return buttonDreamfly.GetComponent<Button>();
        }
    }

    private void Awake()
    {
        dreamflyText.SetActive(true);
        buttonDreamfly.SetActive(false);

        textBar.Value = 0;
    }

    private IEnumerator Start()
    {
        StartCoroutine(LoaderWork());

        yield return null;
    }

    // Worker of loading prologue on scene
    private IEnumerator LoaderWork()
    {
        // -1 means no target has been chosen yet.
        int idScene = -1;

        // Check new game or have saved data. Start loading new game only if userdata was removed (userdata beside at main menu)
        // If userdata was removed need to find TargetSceneSetter object on scene and get target id scene
        // Else direct building porologue. Else - continued
        if (!GlobalSingletonBehaviour<UserData>.I.HasUserData())
        {
            // The first setter found supplies the ID, and the first non-default one after it
            // overrides it. The FindObjectsOfType order is not guaranteed, so with several
            // non-default setters the pick is arbitrary.
            TargetSceneSetter[] setters = FindObjectsOfType(typeof(TargetSceneSetter)) as TargetSceneSetter[];

            for (int i = 0; i < setters.Length; i++)
            {
                if (idScene.Equals(-1))
                {
                    idScene = setters[i].TargetIDScene;
                }
                else
                {
                    if (!setters[i].IsDefault)
                    {
                        idScene = setters[i].TargetIDScene;
                        break;
                    }
                }
            }
        }
        else
        {
            // Players with saved data go straight to the ship scene.
            idScene = TransitionManager.idSceneShip;
        }

        asyns = SceneManager.LoadSceneAsync(idScene, LoadSceneMode.Single);
        // While activation is held back, progress stops at 0.9 and isDone stays false until
        // Continue releases it.
        asyns.allowSceneActivation = false;
        
        // The bar fill is paced, not real. It takes 100 steps of 0.01 with 0.001 s waits, and each
        // wait lasts at least a frame, so the fill takes at least about 100 frames however fast
        // the load is.
        float multiplier = 0.1f;

        while (textBar.Value < 1f)
        {
            yield return new WaitForSeconds(multiplier * 0.01f);
            textBar.Value += 0.01f;
        }

        while (!asyns.isDone)
        {
            // waitContinue makes this block run once. The loop is suspended during SmoothHideUI,
            // roughly 4 s.
            if (asyns.progress >= 0.9f && !waitContinue)
            {
                textBar.Value = 1;
                dreamflyText.SetActive(false);
                buttonDreamfly.SetActive(true);
                yield return SmoothHideUI();
                waitContinue = true;
            }

            yield return null;
        }
    }

    private IEnumerator SmoothHideUI()
    {
        // Expects a TextMeshProUGUI on the same object as the TextBar.
        TextMeshProUGUI tmp = textBar.GetComponent<TextMeshProUGUI>();

        // The percent text and the circle stay visible for 3 s after the button appears, then fade
        // out in about 20 steps of 0.05 s.
        yield return new WaitForSeconds(3);

        for (float i = 1; i > 0; i -= 0.05f)
        {
            rotationCircle.color = new Color(rotationCircle.color.r, rotationCircle.color.g, rotationCircle.color.b, i);
            tmp.color = new Color(tmp.color.r, tmp.color.g, tmp.color.b, i);

            yield return new WaitForSeconds(0.05f);
        }
    }

    // For button
    public void Continue()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);

        // The button is shown only once progress reaches 0.9, so asyns is already set when this
        // runs.
        asyns.allowSceneActivation = true;
        GC.Collect();
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
