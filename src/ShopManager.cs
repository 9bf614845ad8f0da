/*
 * Holds the shop's item definitions, merges saved purchase and selection state into them by item
 * name, and rebuilds the scrolling list of item widgets from them. SaveAll and LoadAll convert to
 * and from ShopItemSave, and FillShop runs after each load and fires themesLoaded once the list is
 * built. The free-gems button shows a rewarded video and, on success, adds 10 gems, spawns 10
 * pooled gem effects at the button and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fabric.Answers;
using ZalviZo;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

/// <summary>
/// Definition of one shop entry, set in the editor; the sprites exist only here, while name, cost,
/// bought and selected are also saved.
/// </summary>
[Serializable]
public class ShopItem
{
	public string itemName;
	public Sprite itemImage;
	public Sprite itemMask;
	public int itemCost;
	public bool bought;
	public bool selected;
}

public class ShopManager : Singleton<ShopManager>
{
	public GameObject shopItemPrefab;
	public Transform ContentScroller;
	[SerializeField]
	public ShopItem[] items;
	public Button freeGemButton;

    // Use this for initialization
    void Start()
    {
		GameManager.stateChanged += GameManager_StateChanged;
		SaveLoad.Instance.LoadShopItems();
    }

	void GameManager_StateChanged(GameState currentState)
	{
		if (currentState == GameState.ShopScreen)
		{
			SaveLoad.Instance.LoadShopItems();
			SaveLoad.Instance.LoadGame();
		}
	}

	public static void NewSave()
	{

		ShopManager.Instance.FillShop();
		SaveLoad.Instance.SaveShopItems();
	}
	public void UpdateItemInfo(ShopItem newItem)
	{
		// Every entry with a matching name is replaced, and all items are saved at once.
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].itemName == newItem.itemName)
			{
				items[i] = newItem;
			}
		}

		SaveLoad.Instance.SaveShopItems();
	}

	public static List<ShopItemSave> SaveAll()
	{
		List<ShopItemSave> shopItemSaves = new List<ShopItemSave>();
		foreach (ShopItem item in ShopManager.Instance.items)
		{
			ShopItemSave newSave = new ShopItemSave();
			newSave.itemCost = item.itemCost;
			newSave.itemName = item.itemName;
			newSave.selected = item.selected;
			newSave.bought = item.bought;
			shopItemSaves.Add(newSave);
		}
		return shopItemSaves;
	}

	public static void LoadAll(List<ShopItemSave> itemSaves)
	{
		// Matching is by name: saved entries with no definition are ignored, definitions with no
		// save keep their editor values, and sprites always come from the definition.
		foreach (ShopItemSave itemSave in itemSaves)
		{
			foreach (ShopItem itemDef in ShopManager.Instance.items)
			{
				if (itemDef.itemName == itemSave.itemName)
				{
					itemDef.itemCost = itemSave.itemCost;
					itemDef.bought = itemSave.bought;
					itemDef.selected = itemSave.selected;
				}

			}
		}
		ShopManager.Instance.FillShop();
	}

	public void FillShop()
	{
		foreach (Transform child in ContentScroller)
		{
			// Old widgets are destroyed first so that each call rebuilds the list instead of
			// appending to it.
			Destroy(child.gameObject);
		}
		
		// Sorting rewrites items itself, so later saves and lookups see the items in cost order.
		items = items.OrderBy(f => f.itemCost).ToArray();
		
		foreach (ShopItem item in items)
		{
			GameObject shopItem = Instantiate(shopItemPrefab);
			ShopItemController sic = shopItem.GetComponent<ShopItemController>();
			sic.itemInfo.itemName = item.itemName;
			sic.itemInfo.itemImage = item.itemImage;
			sic.itemInfo.itemMask = item.itemMask;
			sic.itemInfo.itemCost = item.itemCost;
			sic.itemInfo.bought = item.bought;
			sic.itemInfo.selected = item.selected;
			sic.UpdateUI();
			shopItem.transform.SetParent(ContentScroller, false);
		}
		ShopItemController.themesLoaded();
	}

	public void FreeGemsPressed()
	{
		LoadingScreenManager.Instance.ShowSpinner();
        Answers.LogCustom("FreeGemsClicked", null);
		Debug.Log("SHOW AD");
		AnalyticsEvent.AdStart(true, null, "Free Gems Button");
		// The handler removes itself after one result, and the button stays disabled until then,
		// so a single press cannot subscribe twice.
		Ads_Manager.RewardedVideoShown += Ads_Manager_RewardedVideoShown;
		Ads_Manager.Instance.ShowContinueVideo();
		freeGemButton.interactable = false;
	}

	private void Ads_Manager_RewardedVideoShown(bool success)
	{
		LoadingScreenManager.Instance.HideSpinner();
		Ads_Manager.RewardedVideoShown -= Ads_Manager_RewardedVideoShown;
		freeGemButton.interactable = true;
		if (success)
		{
            Answers.LogCustom("FreeGemsRewardSuccess", null);
			GemManager.IncreaseGems(10);
			StartCoroutine(CreateGems(Camera.main.ScreenToWorldPoint(freeGemButton.transform.position) + Vector3.forward * 10, 10));
			SaveLoad.Instance.SaveGame();
			AnalyticsEvent.AdComplete(true, null, "Free Gems Button");
		}
		else
		{
            Answers.LogCustom("FreeGemsRewardFail", null);
			AnalyticsEvent.AdSkip(true, null, "Free Gems Button");
		}
	}

	/// <summary>
	/// Spawns one pooled gem every 0.1 seconds, so ten gems take about a second.
	/// </summary>
	private IEnumerator CreateGems(Vector3 position, int numOfGems) {
		for (int i = 0; i < numOfGems; i++)
		{
			GameObject newGem = ObjectPooler.Instance.GetObject("uiGem");
			newGem.transform.position = position;
			yield return new WaitForSeconds(.1f);
		}
	
	}
	
}
