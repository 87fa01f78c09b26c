using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GarvotoLibrary
{
    /// <summary>
    /// The cheat console's records; they are kept across scenes and shown on the console's text.
    /// </summary>
    public class UIConsole : LocalSingletonBehaviour<UIConsole>
    {
        private static readonly List<string> records = new List<string>();

        [SerializeField] private Text output;

        public void AddRecord(string record)
        {
            records.Add(record);
            Debug.Log("Console: " + record);
            Show();
        }

        private void OnEnable()
        {
            Show();
        }

        private void Show()
        {
            if (output != null)
            {
                output.text = string.Join("\n", records);
            }
        }
    }
}
