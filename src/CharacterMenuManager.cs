/*
 * Runs the character shop: on Awake it loads the owned character ids and the saved active
 * character name from ObscuredPrefs, marks the matching CharacterButton children as purchased, and
 * previews the saved character. CycleCharacter and SelectCharacter move currentCharacterId,
 * refresh the price, icon and button labels on UiManager, and call SwapCharacter to put that
 * character's mesh and material on the player. PurchaseOrActivate then acts on currentCharacterId.
 * It activates an owned character, spends coins, or hands off to AdManager or IAPManager, and
 * UnlockDonald and UnlockKim finish the real-money path. Unlocks are saved as a JSON id list, and
 * the active character is saved by name, which OnShopClose restores to the preview.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;

public class CharacterMenuManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other managers can reach the shop; the last instance to wake replaces
    /// any earlier one.
    /// </summary>
    public static CharacterMenuManager instance;

    public GameObject notEnoughPanel;

    public Text characterNameText;

    /// <summary>
    /// Id of the character being previewed, which PurchaseOrActivate acts on; it differs from the
    /// saved active character until that one is activated.
    /// </summary>
    public int currentCharacterId = default;

    public Image buttonImage;
    public Sprite buySprite;
    public Sprite useSprite;
    public Sprite diamondSprite;
    public Sprite videoSprite;

    /// <summary>
    /// Collected in Awake from children, inactive ones included; every lookup by Id or PlayerName
    /// searches this list and takes the first match.
    /// </summary>
    public List<CharacterButton> characters;

    /// <summary>
    /// Owned ids, saved under Prefs.UNLOCKED_CHARACTERS as the JSON form of UnlockedCharacters.
    /// </summary>
    public List<int> unlockedCharacterIds;

    private void Awake()
    {
        instance = this;

        characters = GetComponentsInChildren<CharacterButton>(true).ToList();

        // With no saved unlock data, only id 0 starts as owned.
        if (ObscuredPrefs.GetString(Prefs.UNLOCKED_CHARACTERS, string.Empty) == string.Empty)
        {
            unlockedCharacterIds = new List<int>();

            unlockedCharacterIds.Add(0);
        }
        else
        {
            UnlockedCharacters unlockedCharacters = JsonUtility.FromJson<UnlockedCharacters>(ObscuredPrefs.GetString(Prefs.UNLOCKED_CHARACTERS, string.Empty));

            unlockedCharacterIds = unlockedCharacters.unlockedCharacterIDs;
        }

        // "basicCube" is the fallback name when no character has been activated yet.
        CharacterButton character = characters.Where(x => x.PlayerName == ObscuredPrefs.GetString(Prefs.PLAYER_CHARACTER_NAME, "basicCube")).FirstOrDefault();

        currentCharacterId = character.Id;
        characterNameText.text = character.name;

        // Saved ids with no matching button are skipped.
        foreach (int id in unlockedCharacterIds)
        {
            CharacterButton unlockedCharacter = characters.Where(x => x.Id == id).FirstOrDefault();

            if (unlockedCharacter != null)
                unlockedCharacter.IsPurchased = true;
        }

        UiManager.instance.shopMenuPriceText.text = "USE";
    }

    /// <summary>
    /// Adds the id once, so a duplicate is ignored, flags its button as purchased and writes the
    /// whole list to prefs straight away so the unlock survives a restart.
    /// </summary>
    public void UnlockCharacter(int id)
    {
        if(unlockedCharacterIds.Contains(id) == false)
        { unlockedCharacterIds.Add(id); }

        UnlockedCharacters unlockedCharacters = new UnlockedCharacters();
        // The wrapper holds the same list, so the JSON includes the id just added.
        unlockedCharacters.unlockedCharacterIDs = unlockedCharacterIds;

        CharacterButton character = characters.Where(x => x.Id == id).FirstOrDefault();

        character.IsPurchased = true;

        ObscuredPrefs.SetString(Prefs.UNLOCKED_CHARACTERS, JsonUtility.ToJson(unlockedCharacters));
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Changes only the player's look and resets the player with a fresh Model; nothing is saved
    /// here.
    /// </summary>
    public void SwapCharacter(CharacterButton cube)
    {
        GameManager.instance.Player.GetComponent<MeshFilter>().mesh = cube.mesh;
        GameManager.instance.Player.GetComponent<MeshRenderer>().material = cube.material;
        GameManager.instance.Player.OnResetGame(new Model());

        currentCharacterId = characters.Where(x => x.PlayerName == cube.PlayerName).FirstOrDefault().Id;
    }

    /// <summary>
    /// Saves the name as the active character, then closes the shop through UiManager.
    /// </summary>
    public void ActivateCharacter(string playerName)
    {
        ObscuredPrefs.SetString(Prefs.PLAYER_CHARACTER_NAME, playerName);
        ObscuredPrefs.Save();

        UiManager.instance.OnShopMenuCloseButtonClick();
    }

    /// <summary>
    /// SHOP MENU CLOSE BUTTON
    /// </summary>
    public void OnShopClose()
    {
        // Puts the preview back to the saved active character and drops whatever was being
        // browsed.
        CharacterButton character = characters.Where(x => x.PlayerName == ObscuredPrefs.GetString(Prefs.PLAYER_CHARACTER_NAME, "basicCube")).FirstOrDefault();
        SwapCharacter(character);
    }

    /// <summary>
    /// CHARACTER ARROWS
    /// </summary>
    public void CycleCharacter(int id)
    {
        // The argument is a step, such as -1 or +1, not an id.
        currentCharacterId += id;

        // Wraps around: with 5 characters, 0 + -1 = -1 becomes 4, and 4 + 1 = 5 becomes 0 on the
        // next line.
        currentCharacterId = currentCharacterId < 0 ? characters.Count - 1 : currentCharacterId;
        currentCharacterId = currentCharacterId >= characters.Count ? 0 : currentCharacterId;

        // Finding a button here relies on ids matching list positions 0 to Count-1.
        CharacterButton ch = characters.Where(x => x.Id == currentCharacterId).FirstOrDefault();

        if (ch.IsRealMoney == true)
        {
            UiManager.instance.ShopMenuCoinIcon.enabled = false;
            // Real-money characters show the store price string instead of a coin icon.
            UiManager.instance.shopMenuPriceText.text = ch.IsPurchased == true ? "USE" : IAPManager.instance.GetDonaldPrice();
        }
        else
        {
            UiManager.instance.ShopMenuCoinIcon.enabled = ch.IsPurchased == true ? false : true;
            UiManager.instance.shopMenuPriceText.text = ch.IsPurchased == true ? "USE" : ch.Price.ToString();
        }

        UiManager.instance.shopMenuPurchaseButtonText.text = ch.IsPurchased == true ? "USE" : "BUY";

        SwapCharacter(ch);
    }

    public void SelectCharacter(int id)
    {
        currentCharacterId = id;

        CharacterButton ch = characters.Where(x => x.Id == currentCharacterId).FirstOrDefault();

        // A character with both flags set takes the video branch, because the first branch needs
        // IsAdSupported to be false.
        if (ch.IsRealMoney == true && ch.IsAdSupported == false)
        {
            UiManager.instance.ShopMenuCoinIcon.enabled = false;
            UiManager.instance.shopMenuPriceText.text = ch.IsPurchased == true ? "USE" : IAPManager.instance.GetDonaldPrice();
        }
        else if (ch.IsAdSupported == true)
        {
            UiManager.instance.ShopMenuCoinIcon.enabled = ch.IsPurchased == true ? false : true;
            UiManager.instance.ShopMenuCoinIcon.sprite = videoSprite;
            UiManager.instance.shopMenuPriceText.text = ch.IsPurchased == true ? "USE" : "VIDEO";           
        }
        else
        {
            UiManager.instance.ShopMenuCoinIcon.enabled = ch.IsPurchased == true ? false : true;
            UiManager.instance.ShopMenuCoinIcon.sprite = diamondSprite;
            UiManager.instance.shopMenuPriceText.text = ch.IsPurchased == true ? "USE" : ch.Price.ToString();
        }

        // Owned characters get the use sprite and the others the buy sprite.
        buttonImage.sprite = ch.IsPurchased == true ? useSprite : buySprite;

        characterNameText.text = ch.name;

        SwapCharacter(ch);
    }

    #region SHOP BUTTONS

    public void PurchaseOrActivate()
    {
        CharacterButton character = characters.Where(x => x.Id == currentCharacterId).FirstOrDefault();

        if (character.IsPurchased == true)
        {
            ActivateCharacter(character.PlayerName);
        }
        else if (character.IsRealMoney == false && character.IsAdSupported == false)
        {
            // Example: with 120 coins and a Price of 100, the character is unlocked and 20 coins
            // remain; with 90 coins the warning flashes instead.
            if (ObscuredPrefs.GetInt(Prefs.PLAYER_COIN, 0) >= character.Price)
            {
                UnlockCharacter(character.Id);

                ObscuredPrefs.SetInt(Prefs.PLAYER_COIN, ObscuredPrefs.GetInt(Prefs.PLAYER_COIN, 0) - (int)character.Price);
                ObscuredPrefs.Save();

                // The new balance is copied into GameManager and both coin labels so they match
                // the saved value.
                GameManager.instance.PlayerCoin = ObscuredPrefs.GetInt(Prefs.PLAYER_COIN, 0);
                UiManager.instance.coinText.text = GameManager.instance.PlayerCoin.ToString();
                UiManager.instance.shopMenuPlayerCoinText.text = ObscuredPrefs.GetInt(Prefs.PLAYER_COIN, 0).ToString();

                UiManager.instance.shopMenuPurchaseButtonText.text = "USE";

                ActivateCharacter(character.PlayerName);
            }
            else
            {
                ShowNotEnoughDiamonds();
            }
        }
        else if (character.IsAdSupported == true)
        {
            // AdManager receives the name so that watching the video can unlock this character.
            AdManager.instance.WatchVideoToUnlockCharacter(character.PlayerName);
        }
        else if (character.IsRealMoney == true)
        {
            // Each real-money character maps by name to its own store purchase; any other name
            // makes no call.
            if (character.PlayerName == "trump")
            { IAPManager.instance.BuyDonald(); }
            else if (character.PlayerName == "kimJong")
            { IAPManager.instance.BuyKim(); }
        }
    }

    private void ShowNotEnoughDiamonds()
    {
        // Completing the tagged sequence first makes repeated taps restart the flash instead of
        // stacking fades.
        DOTween.Complete("NotEnoughDiamonds");

        // Fades in for 0.5 s and out for 0.5 s, a one-second flash.
        Sequence s = DOTween.Sequence();
        s.Append(notEnoughPanel.GetComponent<CanvasGroup>().DOFade(1, 0.5f));
        s.Append(notEnoughPanel.GetComponent<CanvasGroup>().DOFade(0, 0.5f));
        s.SetId("NotEnoughDiamonds");
    }
    #endregion

    #region IAP SHOP Button

    /// <summary>
    /// Finishes the real-money path: unlocks the character, sets the label to USE and activates it,
    /// which also closes the shop. First() throws if no button has that name.
    /// </summary>
    public void UnlockDonald()
    {
        CharacterButton character = characters.Where(x => x.PlayerName == "trump").First();

        UnlockCharacter(character.Id);

        UiManager.instance.shopMenuPurchaseButtonText.text = "USE";

        ActivateCharacter(character.PlayerName);
    }

    /// <summary>
    /// Same steps as UnlockDonald for the other real-money character.
    /// </summary>
    public void UnlockKim()
    {
        CharacterButton character = characters.Where(x => x.PlayerName == "kimJong").First();

        UnlockCharacter(character.Id);

        UiManager.instance.shopMenuPurchaseButtonText.text = "USE";

        ActivateCharacter(character.PlayerName);
    }

    #endregion
}
