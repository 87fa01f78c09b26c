/*
 * Team window whose Init sizes each shape and team button from the parent canvas width and
 * initialises the buttons. It can also open the dream editor with the stored names.
 */
using UnityEngine;
using RENDATIA;
using UnityEngine.UI;

public class WindowTeam : MonoBehaviour
{
    [SerializeField] private BaseButtonTeam[] buttonsTeam;
    [SerializeField] private LayoutElement[] shapes;

    public void Init()
    {
        RectTransform canvas = transform.parent.GetComponent<RectTransform>();

        for (int i = 0; i < shapes.Length; i++)
        {
            InitSize(canvas, shapes[i].GetComponent<LayoutElement>());
        }

        for (int i = 0; i < buttonsTeam.Length; i++)
        {
            InitSize(canvas, buttonsTeam[i].GetComponent<LayoutElement>());

            // Each button is sized before its Init runs.
            buttonsTeam[i].Init();
        }
    }

    private void InitSize(RectTransform canvas, LayoutElement le)
    {
        Vector2 size = canvas.sizeDelta;

        // Exact float match: a canvas 1536 wide gives minWidth 1354, and any other width, even
        // 1535.9, gives 945.
        if (size.x.Equals(1536))
        {
            le.minWidth = 1354;
        }
        else
        {
            le.minWidth = 945;
        }
    }

    public void Close()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowTeam", true, false);
    }

    public void OpenDreamWindow()
    {
        // Opens with firstOpen false, and the fields take the stored dream and user names.
        LocalSingletonBehaviour<UIManager>.I.WindowCreateDream.Init(UserData.I.NameDream, UserData.I.NameUser, false);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null, null, "WindowCreateDream", false, true);
    }
}
