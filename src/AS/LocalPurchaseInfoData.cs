/*
 * Records purchased package indexes and the parts, decoration, motion and preset item indexes
 * unlocked through ads, in five serializable int lists. Each Add method appends only when the
 * matching Is method finds the index absent. Lists filled only through these methods therefore
 * hold no duplicates. IsADSkip derives an ad-skip flag from the purchased packages.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AS
{
    [Serializable]
    public class LocalPurchaseInfoData
    {       
        public List<int> PurchasePackageItemList = new List<int>();
		public List<int> ADPurchasePartsItemList = new List<int>();
		public List<int> ADPurchaseDecorationItemList = new List<int>();
		public List<int> ADPurchasemotionItemList = new List<int>();
		public List<int> ADPurchasePresetItemList = new List<int>();

		/// <summary>
		/// True as soon as any purchased package's info has IsADSkip set; indexes with no package
		/// info are skipped, and an empty list gives false.
		/// </summary>
		public bool IsADSkip
		{
			get
			{
				for(int i = 0; i < PurchasePackageItemList.Count; i++)
				{
					var packageItem = PackageItemUtility.GetPackageItemInfo(PurchasePackageItemList[i]);
					if(packageItem != null)
					{
						if(packageItem.IsADSkip)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		public void Clear()
		{        
			PurchasePackageItemList.Clear();
			ADPurchasePartsItemList.Clear();
			ADPurchaseDecorationItemList.Clear();
			ADPurchasemotionItemList.Clear();
			ADPurchasePresetItemList.Clear();
		}

		/// <summary>
		/// The membership test is a linear Contains scan, so each add costs time in proportion to
		/// the list length.
		/// </summary>
		public void AddPackageItem(int packageItemIndex)
        {
            if(!IsPurchasePackageItem(packageItemIndex))
            {
				PurchasePackageItemList.Add(packageItemIndex);
			}           
        }

		public void AddADPurchasePartsItem(int index)
		{
			if(!IsADPurchasePartsItem(index))
			{
				ADPurchasePartsItemList.Add(index);
			}
		}

		public void AddADPurchaseDecorationItem(int index)
		{
			if(!IsADPurchaseDecorationItem(index))
			{
				ADPurchaseDecorationItemList.Add(index);
			}
		}

		public void AddADPurchaseMotionItem(int index)
		{
			if(!IsADPurchaseMotionItem(index))
			{
				ADPurchasemotionItemList.Add(index);
			}
		}

		public void AddADPurchasePresetItem(int index)
		{
			if(!IsADPurchasePresetItem(index))
			{
				ADPurchasePresetItemList.Add(index);
			}
		}


		/// <summary>
		/// Each Is method is a plain membership test on its own list.
		/// </summary>
		public bool IsPurchasePackageItem(int packageItemIndex)
		{
			return PurchasePackageItemList.Contains(packageItemIndex);
		}

		public bool IsADPurchasePartsItem(int partsIndex)
		{
			return ADPurchasePartsItemList.Contains(partsIndex);
		}

		public bool IsADPurchaseDecorationItem(int decorationItemIndex)
		{
			return ADPurchaseDecorationItemList.Contains(decorationItemIndex);
		}

		public bool IsADPurchaseMotionItem(int motionItemIndex)
		{
			return ADPurchasemotionItemList.Contains(motionItemIndex);
		}

		public bool IsADPurchasePresetItem(int presetItemIndex)
		{
			return ADPurchasePresetItemList.Contains(presetItemIndex);
		}      
	}
}
