/*
 * Copies the inspector-set filled and skipped events onto the IHumanFigure on the same GameObject;
 * callbacked stops any reassignment once such a component has been found.
 */
using UnityEngine;
using UnityEngine.Events;

public class HumanFigureCallback : MonoBehaviour {

    [SerializeField]
    private UnityEvent onFilledHumanFigure;
    [SerializeField]
    private UnityEvent onSkippedHumanFigure;

    private bool callbacked;

    private void Start() {
        if (!callbacked) {
            Init();
        }
    }

    private void OnEnabled() {
        if (!callbacked) {
            Init();
        }
    }

    private void Init() {
        // If no component is found, callbacked stays false and a later call tries again.
        var humanFigure = GetComponent<IHumanFigure>();
        if (humanFigure != null) {
            humanFigure.OnFilledHumanFigure = onFilledHumanFigure;
            humanFigure.OnSkippedHumanFigure = onSkippedHumanFigure;
            callbacked = true;
        }
    }
}
