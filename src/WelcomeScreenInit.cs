/*
 * On start, shows the toolbar only when TransitionManager's ChangeColor is set, then fades the
 * screen out.
 */
using System.Collections;
using UnityEngine;

public class WelcomeScreenInit : MonoBehaviour
{
    [SerializeField] private GameObject toolBar;
    
    private IEnumerator Start()
    {
        toolBar.SetActive(GlobalSingletonBehaviour<TransitionManager>.I.ChangeColor);
        
        LocalSingletonBehaviour<FadeScreen>.I.StartFadeOut();

        yield return null;
    }
}
