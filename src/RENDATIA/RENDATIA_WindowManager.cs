using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENDATIA
{
    /// <summary>
    /// Opens and closes the scene's windows by GameObject name. A window is opening, then open,
    /// then closing for animationTime each; the background blurs while a window that asked for it
    /// is shown.
    /// </summary>
    public class RENDATIA_WindowManager : LocalSingletonBehaviour<RENDATIA_WindowManager>
    {
        private enum WindowState
        {
            Opening,
            Open,
            Closing
        }

        [SerializeField] private GameObject[] windows;
        [SerializeField] private float animationTime = 0.25f;

        private readonly Dictionary<string, WindowState> states = new Dictionary<string, WindowState>();
        private readonly Dictionary<string, int> versions = new Dictionary<string, int>();
        private readonly List<string> blurred = new List<string>();

        /// <summary>
        /// overOthers keeps the windows already shown under this one, else they are hidden first;
        /// blur blurs the background; setFocus selects the window's first input field.
        /// </summary>
        public void OpenWindow(Action onStart, Action onFinish, string name, bool overOthers = false, bool blur = true, bool setFocus = true)
        {
            GameObject window = GetWindow(name);
            if (window == null)
            {
                Debug.LogWarning("Window " + name + " not found");
                return;
            }

            if (!overOthers)
            {
                foreach (string other in new List<string>(states.Keys))
                {
                    if (other != name)
                    {
                        Hide(other);
                    }
                }
            }

            states[name] = WindowState.Opening;
            int version = NextVersion(name);
            if (blur && !blurred.Contains(name))
            {
                blurred.Add(name);
            }
            UpdateBlur();

            window.SetActive(true);
            window.transform.SetAsLastSibling();

            if (onStart != null)
            {
                onStart();
            }

            if (setFocus && EventSystem.current != null)
            {
                InputField input = window.GetComponentInChildren<InputField>();
                EventSystem.current.SetSelectedGameObject(input != null ? input.gameObject : null);
            }

            StartCoroutine(Finish(name, version, onFinish));
        }

        /// <summary>
        /// animate false closes at once; setFocus clears the selected input field. Closing a window
        /// that is not shown only runs the callbacks.
        /// </summary>
        public void CloseWindow(Action onStart, Action onFinish, string name, bool animate = true, bool setFocus = true)
        {
            if (!states.ContainsKey(name))
            {
                if (onStart != null) onStart();
                if (onFinish != null) onFinish();
                return;
            }

            states[name] = WindowState.Closing;
            int version = NextVersion(name);

            if (onStart != null)
            {
                onStart();
            }

            if (setFocus && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

            if (animate)
            {
                StartCoroutine(Finish(name, version, onFinish));
            }
            else
            {
                Hide(name);
                if (onFinish != null) onFinish();
            }
        }

        public bool IsOpen(string name)
        {
            WindowState state;
            return states.TryGetValue(name, out state) && state == WindowState.Open;
        }

        public bool IsOpening(string name)
        {
            WindowState state;
            return states.TryGetValue(name, out state) && state == WindowState.Opening;
        }

        /// <summary>
        /// Counts every window that is shown, opening and closing ones included.
        /// </summary>
        public int CountOpenWindows()
        {
            return states.Count;
        }

        public GameObject GetWindow(string name)
        {
            if (windows != null)
            {
                foreach (GameObject window in windows)
                {
                    if (window != null && window.name == name)
                    {
                        return window;
                    }
                }
            }
            return GameObject.Find(name);
        }

        /// <summary>
        /// Names of the windows shown, in the order they were opened.
        /// </summary>
        public List<string> OpenWindows()
        {
            return new List<string>(states.Keys);
        }

        private IEnumerator Finish(string name, int version, Action onFinish)
        {
            yield return new WaitForSeconds(animationTime);

            // A later open or close of the same window takes over.
            if (versions[name] != version)
            {
                yield break;
            }

            if (states[name] == WindowState.Opening)
            {
                states[name] = WindowState.Open;
            }
            else
            {
                Hide(name);
            }

            if (onFinish != null)
            {
                onFinish();
            }
        }

        private void Hide(string name)
        {
            NextVersion(name);
            states.Remove(name);
            blurred.Remove(name);
            UpdateBlur();

            GameObject window = GetWindow(name);
            if (window != null)
            {
                window.SetActive(false);
            }
        }

        private int NextVersion(string name)
        {
            int version;
            versions.TryGetValue(name, out version);
            versions[name] = ++version;
            return version;
        }

        private void UpdateBlur()
        {
            if (blurred.Count > 0)
            {
                LocalSingletonBehaviour<EffectsManager>.I.TurnOnBlur();
            }
            else
            {
                LocalSingletonBehaviour<EffectsManager>.I.TurnOffBlur();
            }
        }
    }
}
