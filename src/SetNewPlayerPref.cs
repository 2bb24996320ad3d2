using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps preference pairs until the button's click writes them all.
/// </summary>
public class SetNewPlayerPref : MonoBehaviour
{
    private Dictionary<string, string> m_prefs = new Dictionary<string, string>();

    /// <summary>
    /// A later value for a key replaces the earlier one.
    /// </summary>
    public void AddPref(string key, string value)
    {
        m_prefs[key] = value;
    }

    public void SetPrefs()
    {
        foreach (KeyValuePair<string, string> pref in m_prefs)
        {
            PlayerPrefs.SetString(pref.Key, pref.Value);
        }
        PlayerPrefs.Save();
    }
}
