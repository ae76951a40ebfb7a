/*
 * Loads button sprites from Resources for the sprite set the options name, and reports
 * PlatformManager's build platform.
 */
using UnityEngine;

public class PlatformButtonsManager : MonoBehaviour
{
    public enum PlatformType
    {
        KEYBOARD,
        SWITCH
    }

    string spriteSet;

    public PlatformType GetBuildPlatform()
    {
        return man.platformManager.buildPlatform;
    }

    /// <summary>
    /// The sprite set is the one that the "InterfaceSprites" option names.
    /// </summary>
    public void UpdateSprites()
    {
        // The set is cached, so a changed option reaches the sprites only after this runs again.
        spriteSet = OptionsManager.optionsDictionary.serializableDictionary["InterfaceSprites"];
    }

    public Sprite GetSpriteForActionElem(int element, bool arrow)
    {
        // Element 5 with the arrow flag and the default set loads "ButtonSprites/Xbox/5_Arrow".
        return Resources.Load<Sprite>("ButtonSprites/" + spriteSet + "/" + element + (arrow ? "_Arrow" : string.Empty));
    }
}
