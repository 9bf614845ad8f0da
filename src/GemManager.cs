/*
 * Holds the static gem count and announces each change through GemValueChanged; SetGems also saves
 * the game, while IncreaseGems leaves saving to the caller.
 */
using ZalviZo;
using System;
using UnityEngine;

public class GemManager : MonoBehaviour
{
	public static Action<int> GemValueChanged;
	public static int gems;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

	public static void SetGems(int value)
	{
		gems = value;
		if (GemValueChanged != null)
		{
			GemValueChanged(gems);
		}
		SaveLoad.Instance.SaveGame();
	}

	public static void IncreaseGems(int value)
	{
		gems += value;
		if (GemValueChanged != null)
		{
			GemValueChanged(gems);
		}
	}
}
