/*
 * A figure that can be called and reports being filled or skipped.
 */
using UnityEngine.Events;

public interface IHumanFigure
{
    UnityEvent OnFilledHumanFigure { get; set; }
    UnityEvent OnSkippedHumanFigure { get; set; }

    void Call();
}
