/*
 * Tracks which cups and characters are unlocked. Each product's name from productIds serves as
 * both a PlayerPrefs key and a cloud storage key holding "True" or "False". Awake starts cloud
 * storage; Update polls until it is ready, then once copies every product the cloud has a value
 * for into PlayerPrefs as unlocked. Unlock writes locally, and also to the cloud if it is ready.
 * ResetPurchases marks everything locked locally.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockManager : NUSingletonMonoBehaviour<UnlockManager>
{
	bool m_bSynchOccurred = false;
	
	public enum eProduct
	{
		// Cups
		CITY_CUP, // FREE
		SCRAPYARD_CUP, // 1000
		CONSTRUCTION_CUP, // 1500
		PIPEPEAK_CUP,
		
		// Characters
		JACK, // FREE
		MAX,
		DAN,
		BIGRIG,
		GABBY,
		PETE

	};

	#region product struct
	struct ProductStruct 
	{
		public string name;
		public int cost;
		
		public ProductStruct(string n, int c)
		{
			name = n;
			cost = c;
		}		
	}
	#endregion

	/// <summary>
	/// Every eProduct value needs an entry: Update, Unlock, IsUnlocked and ResetPurchases index
	/// this table, and a missing key throws.
	/// </summary>
	static Dictionary<eProduct,ProductStruct> productIds = 
		new Dictionary<eProduct, ProductStruct>()
		{
			// Cups
			{ eProduct.CITY_CUP, new ProductStruct("City", 0) }, // FREE
			{ eProduct.SCRAPYARD_CUP, new ProductStruct("Scrapyard", 1000) }, // 1000
			{ eProduct.CONSTRUCTION_CUP, new ProductStruct("Construction", 1500) }, // 1500
			{ eProduct.PIPEPEAK_CUP, new ProductStruct("PipePeak", 300) },
			
			// Characters
			{ eProduct.JACK, new ProductStruct("Jack", 0) }, // FREE
			{ eProduct.MAX, new ProductStruct("Max", 1500) },
			{ eProduct.DAN, new ProductStruct("Dan", 1000) },
			{ eProduct.BIGRIG, new ProductStruct("BigRig", 750) },
			{ eProduct.GABBY, new ProductStruct("Gabby", 500) },
			{ eProduct.PETE, new ProductStruct("Pete", 250) }
			
		};

	public override void Awake()
	{
		base.Awake();
		
		Initialize();	
	}

	public void Initialize()
	{
		NUSingleton<CloudStorage>.Instance.Init();
	}
	
	public void Update()
	{
		if (!m_bSynchOccurred)
		{
			if (NUSingleton<CloudStorage>.Instance.IsReady())
			{
				Debug.Log ("attempting synch");
				
				m_bSynchOccurred = true;
				
				foreach (eProduct prod in System.Enum.GetValues(typeof(eProduct)))
				{
					// if cloud returns a valid value, use it
					if (NUSingleton<CloudStorage>.Instance.HasValue(productIds[prod].name))
					{
						PlayerPrefs.SetString(productIds[prod].name, "True");
					}
				}
			}
		}
	}

	public bool IsUnlocked(eProduct product)
	{
		// Jack is always unlocked.
		if(product == eProduct.JACK)
		{
			return true;
		}
		
		// always ?
		if (product == eProduct.CITY_CUP)
		{
			return true; 
		}

		// check it locally
		return PlayerPrefs.GetString(productIds[product].name) == "True";
	}

	public int GetCost(eProduct product)
	{
		return productIds[product].cost;
	}

	public bool Unlock(eProduct product)
	{
		// for everything, keep in sync with the cloud
		{
			PlayerPrefs.SetString(productIds[product].name, "True");

			if(NUSingleton<CloudStorage>.Instance.IsReady())
			{
				NUSingleton<CloudStorage>.Instance.SetValue(productIds[product].name, "True");
				NUSingleton<CloudStorage>.Instance.Save();
			}
		}

		// Always reports success, even when only the local copy was written.
		return true;
	}

	public void ResetPurchases()
	{		
		foreach (eProduct prod in System.Enum.GetValues(typeof(eProduct)))
		{
			// Cloud values are not changed here.
			PlayerPrefs.SetString(productIds[prod].name, "False");
		}
		
		NUSingletonMonoBehaviour<PurchaseManager>.Instance.ResetPurchases();
	}
}
