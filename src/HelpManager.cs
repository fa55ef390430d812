/*
 * ShowHelp uses the most recently enabled instance and needs an in-range helpId. An entry without
 * a sprite keeps the previous image, and its text is used as a localization key.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HelpManager : MonoBehaviour
{
    [System.Serializable]
    public class HelpEntry
    {
        public Sprite sprite;
        public string text;
    }

    public List<HelpEntry> helps = new List<HelpEntry>();

    public Image image;
    public Text text;

    private static HelpManager instance;

    void OnEnable()
    {
        instance = this;
    }

    public static void ShowHelp(int helpId)
    {
        if (instance.helps[helpId].sprite != null)
            instance.image.sprite = instance.helps[helpId].sprite;

        instance.text.text = I2.Loc.ScriptLocalization.Get(instance.helps[helpId].text);
    }
}
