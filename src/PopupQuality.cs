/*
 * Lists every Unity quality level in a popup and selects the saved one, which defaults to 2 on the
 * web player and 3 otherwise. OnSelectionChange applies the chosen index and saves it under the
 * same key.
 */
using UnityEngine;
using System;

public class PopupQuality : MonoBehaviour
{
    UIPopupList popup;

    int selQualityInt;

    void Awake()
    {
        popup = GetComponent<UIPopupList>();

        selQualityInt = PlayerPrefs.GetInt("SetQuality", Application.isWebPlayer ? 2 : 3);

        string[] names = QualitySettings.names;
        popup.items.Clear();

        for (int i = 0; i < names.Length; i++)
        {
            popup.items.Add(names[i]);
        }

        // A saved index outside the current name list falls back to the first level.
        if (selQualityInt < 0 || selQualityInt >= names.Length)
        {
            selQualityInt = 0;
        }

        popup.selection = popup.items[selQualityInt];

    }

    void OnSelectionChange(string item)
    {
        // The quality level is the item's position in the popup.
        selQualityInt = popup.items.IndexOf(item);

        QualitySettings.SetQualityLevel(selQualityInt);
        PlayerPrefs.SetInt("SetQuality", selQualityInt);
        PlayerPrefs.Save();
    }

}
