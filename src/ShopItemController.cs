/*
 * Runs one shop entry: buying it with gems, toggling it as the selected theme, and showing its
 * price, bought and highlight state. Every entry shares the static selectedThemes list and the
 * selectedThemesUpdated event. A click rebuilds the list so it holds at most this item, then
 * raises the event; each entry whose name is no longer listed deselects itself and reports to
 * ShopManager. themesLoaded lets other code raise the same event after data is loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalviZo;

public class ShopItemController : MonoBehaviour {
    [HideInInspector] public ShopItem itemInfo;

    public GameObject highLight;
    public GameObject priceParent;
    public GameObject purchasedBackground;
    public Text costText;
    public Image magnetImage;

    public static System.Action selectedThemesUpdated;

    /// <summary>
    /// Shared by all entries and created by the first entry to wake.
    /// </summary>
    public static List<string> selectedThemes;

    void Awake() {
        if (selectedThemes == null) {
            selectedThemes = new List<string>();
        }

        itemInfo = new ShopItem();

        // Each entry subscribes when it wakes and raises the event at once, so entries that woke
        // earlier check their selection again.
        selectedThemesUpdated += ShopItemController_SelectedThemesUpdated;

        if (selectedThemesUpdated != null) {
            selectedThemesUpdated();
        }
    }

    void Update () {

		
	}

    void ShopItemController_SelectedThemesUpdated() {

        if (!selectedThemes.Contains(itemInfo.itemName)) {
            itemInfo.selected = false;
            UpdateUI();

            ShopManager.Instance.UpdateItemInfo(itemInfo);
        }
    }

    public void OnClick() {

        // An unbought item needs at least its cost in gems. For example, 50 gems cannot buy a 60
        // gem item, and the click does nothing.
        if (!itemInfo.bought && GemManager.gems < itemInfo.itemCost) {
            return;
        }

        if (!itemInfo.bought) {
            
            itemInfo.bought = true;
            itemInfo.selected = true;

            //remove gems
            GemManager.IncreaseGems(-itemInfo.itemCost);
            SaveLoad.Instance.SaveGame();

            UpdateUI();

            Core.AnalyticsManager.PurchasedItem(itemInfo.itemName);

        } else {
            // Clicking an item that is already owned toggles it, so a second click deselects it.
            itemInfo.selected = !itemInfo.selected; //flip selection
            highLight.SetActive(itemInfo.selected);
        }

        ShopManager.Instance.UpdateItemInfo(itemInfo);

        //remove other items from list / clear all as we've flipped this item already
        selectedThemes.Clear();

        // The list was cleared just before this, so at most this one name stays in it, which makes
        // selection exclusive.
        if (itemInfo.selected && !selectedThemes.Contains(itemInfo.itemName)) {
            selectedThemes.Add(itemInfo.itemName);
        }

        if (selectedThemesUpdated != null) {
            selectedThemesUpdated();
        }
    }

    public void UpdateUI() {

        costText.text = itemInfo.itemCost.ToString();

        magnetImage.sprite = itemInfo.itemImage;
        purchasedBackground.SetActive(itemInfo.bought);
        priceParent.SetActive(!itemInfo.bought);

        // Showing a selected item also adds its name to the shared list.
        if (itemInfo.selected) {
            selectedThemes.Add(itemInfo.itemName);            
        }
        highLight.SetActive(itemInfo.selected);
    }

    public static void themesLoaded() {
        if (selectedThemesUpdated != null) {
            selectedThemesUpdated();
        }
    }    
}
