/*
 * Base for Unity components showing localized text: Awake subscribes to the manager's language
 * events and repaints through the subclass's RepaintText. If the manager isn't initialised yet, a
 * coroutine waits, then repaints once.
 */
using UnityEngine;
using System.Collections;

namespace RENDATIA
{
    public abstract class RENDATIA_BaseLocalizationItem : MonoBehaviour
    {
        #region UNITY METHODS
        void Awake()
        {
            GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.OnLanguageChanged += OnLanguageChanged;
            GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.OnLanguageLoaded += OnLanguageLoaded;

            if(GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I == null)
            {
                StartCoroutine(DelayRepaint());
            }
            else if(!GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.isInit)
            {
                StartCoroutine(DelayRepaint());
            }
            else
            {
                // Manager already initialised, so paint at once without waiting a frame.
                RepaintText();
            }
        }

        /// <summary>
        /// The manager outlives the scene, so a destroyed item leaves its events.
        /// </summary>
        void OnDestroy()
        {
            if (GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.Inited)
            {
                GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.OnLanguageChanged -= OnLanguageChanged;
                GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.OnLanguageLoaded -= OnLanguageLoaded;
            }
        }
        #endregion

        /// <summary>
        /// Polls once per frame, first for the singleton, then for its isInit flag, so the
        /// coroutine's RepaintText call runs only after initialisation.
        /// </summary>
        public virtual IEnumerator DelayRepaint()
        {
            while(GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I == null)
            {
                yield return null;
            }

            while(!GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.isInit)
            {
                yield return null;
            }

            RepaintText();
        }

        #region ABSTRACT METHODS
        public virtual void OnLanguageChanged()
        {
            RepaintText();
        }

        public virtual void OnLanguageLoaded()
        {
            RepaintText();
        }

        /// <summary>
        /// Subclasses apply the current language's text here; called from Awake or the delay, and
        /// on each language change or load.
        /// </summary>
        public abstract void RepaintText();

        #endregion
    }
}
