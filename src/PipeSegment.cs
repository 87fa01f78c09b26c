/*
 * Reference-counts a pipe piece's Animator IsOn bool through counterPass. Each TurnActive(true)
 * adds a hold and turns the animation on, each TurnActive(false) releases one, and the animation
 * stops only when the count reaches zero. Always-animated segments take a permanent hold at Start.
 */
using System.Collections;
using UnityEngine;

public class PipeSegment : MonoBehaviour {
    [SerializeField]
    public bool animationAlways;

    private int counterPass;

    private void Start() {
        if (animationAlways) {
            TurnActive(true);
        }
    }

    /// <summary>
    /// Example, starting from zero on a normal segment: the counter goes to 1, TurnActive makes it
    /// 2, after delayNext it is 1, and Outing later takes it to 0 and stops the animation.
    /// </summary>
    public IEnumerator WaitPassage(float delayNext, float delayOut) {
        counterPass++;

        if (!animationAlways) {
            TurnActive(true);
        }
        yield return new WaitForSeconds(delayNext);
        counterPass--;

        if (!animationAlways) {
            StartCoroutine(Outing(delayOut));
        }
    }

    public void TurnActive(bool value) {
        if (value) {
            counterPass++;
            GetComponent<Animator>().SetBool("IsOn", true);
        }
        else {
            counterPass--;

            if (counterPass <= 0) {
                counterPass = 0;
                GetComponent<Animator>().SetBool("IsOn", false);
            }
        }
    }

    private IEnumerator Outing(float delay) {
        yield return new WaitForSeconds(delay);

        // Releases the hold this passage's TurnActive took; the animation stops only when no
        // other user holds the segment.
        if (counterPass > 0) {
            TurnActive(false);
        }
    }
}
