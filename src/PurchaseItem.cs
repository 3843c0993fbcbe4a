/*
 * Holds a store item's data and chooses which price string to show, based on what a tk2d font's
 * character dictionary covers.
 */
using System;
using System.Collections.Generic;


public class PurchaseItem
{
	public string purchaseID;
	public string price;
	public string priceAlt;
	public string title;
	public string subtitle;
	public string description;
	public bool restored;
	public Dictionary<string, object> purchaseData;

	public PurchaseItem(string aPurchaseID)
	{
		this.purchaseID = aPurchaseID;
	}

	public string GetDisplayPrice(tk2dFontData fontData)
	{
		if (!fontData.useDictionary) {
			return price;
		}

		if (String.IsNullOrEmpty(priceAlt)) {
			return price;
		}

		// Each character's numeric value is used as the dictionary key, with -1 for non-digits
		// such as '$'; one missing key switches to priceAlt.
		foreach (char c in price) {
			int n = (int)Char.GetNumericValue(c);
			if (!fontData.charDict.ContainsKey(n)) {
				return priceAlt;
			}
		}
		return price;
	}
}
