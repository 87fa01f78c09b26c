/*
 * Starts the first PipePath whose UIDPath matches the requested id and passes both callbacks on; a
 * null array or a missing id only logs a warning.
 */
using System;

using UnityEngine;

using RENDATIA;

public class PathPipeController : LocalSingletonBehaviour<PathPipeController>
{

    [SerializeField]
    private PipePath[] pipePaths;

    public void StartPath(int uid, Action callbackStart, Action callbackFinish)
    {
        if (pipePaths == null)
        {
            Debug.LogWarning("Array pipe paths is null");
            return;
        }

        if (pipePaths.Length.Equals(0))
        {
            Debug.LogWarning("Array pipe paths is empty");
        }

        var count = pipePaths.Length;
        for (int i = 0; i < count; i++)
        {
            if (pipePaths[i].UIDPath.Equals(uid))
            {
                pipePaths[i].StartPath(callbackStart, callbackFinish);
                break;
            }
            else
            {
                // Reached only when the last path did not match, since a match breaks the loop; an
                // empty array logs its own warning and never gets here.
                if (i.Equals(count - 1))
                {
                    Debug.LogWarning(string.Format("Pipe path with UID {0} not founded.", uid));
                }
            }
        }
    }
}
