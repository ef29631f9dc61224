/*
 * LocalizationManager keeps a key-to-text dictionary for the current language, which DesignHelper
 * fills on each SetLanguage. Each LocalizationTextController replaces its Text with the looked-up
 * string on Start. LocalizeGameTexts refreshes all of them in one go after a language change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LocalizationManager : PineGameObject
{
    public static LocalizationManager Instance;

    public Dictionary<string, string> LocalizationDictionary { get; private set; }
    public LANGUAGE CurrentLanguage { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        this.CreateSingleton<LocalizationManager>(ref Instance, true);

        this.LocalizationDictionary = new Dictionary<string, string>();
    }

    public void Initialize(LANGUAGE language)
    {
        this.SetLanguage(language);
    }

    public void SetLanguage(LANGUAGE language)
    {
        this.CurrentLanguage = language;
        // The dictionary is cleared before filling, so keys from the previous language do not
        // linger.
        this.LocalizationDictionary.Clear();

        DesignHelper.GetDesignLanguage(this.CurrentLanguage, this.LocalizationDictionary);
    }

    public string GetLocalizationText(string textID)
    {
        // Throws KeyNotFoundException for an unknown key, and for every key before any language
        // has been set.
        return this.LocalizationDictionary[textID];
    }

    public void LocalizeGameTexts()
    {
        // An empty dictionary means no refresh is done, so no lookups fail.
        if (this.LocalizationDictionary.Count > 0)
        {
            // Only objects that are active are found, so inactive texts keep their old language.
            var uiTexts = GameObject.FindObjectsOfType<LocalizationTextController>();
            for (int i = 0, countI = uiTexts.Length; i < countI; i++)
            {
                uiTexts[i].RefreshLocalizationText();
            }
        }
    }
}

public class LocalizationTextController : MonoBehaviour
{
    #region Constants definitions
    public string TextID;

    public Text LocalizationText { get; private set; }
    #endregion

    #region MonoBehaviour's Methods
    private void Start()
    {
        this.RefreshLocalizationText();
    }
    #endregion

    #region Support Methods
    public void RefreshLocalizationText()
    {
        if (this.LocalizationText == null)
        {
            this.LocalizationText = this.GetComponent<Text>();
        }

        // On the first refresh the displayed text becomes the key. Later refreshes reuse that
        // stored key rather than the translated text now on screen.
        if (string.IsNullOrEmpty(this.TextID))
        {
            this.TextID = this.LocalizationText.text;
        }

        this.LocalizationText.text = LocalizationManager.Instance.GetLocalizationText(this.TextID);
    }
    #endregion
}
