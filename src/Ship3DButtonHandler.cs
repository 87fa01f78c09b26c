/*
 * On a pointer click, starts a screen fade-in and passes OnFadeIn as its callback, which saves all
 * user data and loads the ship scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Ship3DButtonHandler : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        LocalSingletonBehaviour<FadeScreen>.I.StartFadeIn(null, OnFadeIn, false);
    }

    private void OnFadeIn()
    {
        GlobalSingletonBehaviour<UserData>.I.SaveAll(false);
        GlobalSingletonBehaviour<TransitionManager>.I.LoadShipScene();
    }
}
