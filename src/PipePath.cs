/*
 * Lights every segment of one path for 2.5 seconds, calling the start callback before and the
 * finish callback after. Null or empty segment arrays throw before the coroutine starts, so no
 * callback runs.
 */
using System;
using System.Collections;

using UnityEngine;

public class PipePath : MonoBehaviour {
    
    public int UIDPath;

    [SerializeField]
    private PipeSegment[] pipeSegments;

    private const float WaitPipes = 2.5f;

    #region Work

    public void StartPath(Action callBackStart, Action callBackFinish) {
        if (pipeSegments == null) {
            throw new Exception("Array pipe segments is null");
        }

        if (pipeSegments.Length.Equals(0)) {
            throw new Exception("Array pipe segments is empty");
        }

        StartCoroutine(PathWork(callBackStart, callBackFinish));
    }

    private IEnumerator PathWork(Action callBackStart, Action callBackFinish) {
        if (callBackStart != null) {
            callBackStart();
        }

        var countPipeSegments = pipeSegments.Length;
        for (int i = 0; i < countPipeSegments; i++) {
            pipeSegments[i].TurnActive(true);
        }

        yield return new WaitForSeconds(WaitPipes);

        // Each segment drops only the hold taken above; a segment still held by another path or by
        // an always-on animation stays lit.
        for (int i = 0; i < countPipeSegments; i++) {
            pipeSegments[i].TurnActive(false);
        }

        if (callBackFinish != null) {
            callBackFinish();
        }
    }

    #endregion
}
