/*
 * Holds an upgrade's name, ID, price, amount and note, plus optional per-level price and amount
 * lists; each setter returns the same instance, so calls can be chained after a constructor.
 */
using UnityEngine;
using System.Xml.Serialization;


[System.Serializable]
public class UpgradeDescriptor
{
	public string name;
	public string stringID;

	public double price;
	public double[] priceLevels;

	public double amount;
	public double[] amountLevels;

	public string note;


	public UpgradeDescriptor()
	{
	}

	public UpgradeDescriptor(string _name)
	{
		name = _name;
	}

	public UpgradeDescriptor(string _name, double _price, double _amount)
	{
		name = _name;
		price = _price;
		amount = _amount;
	}

	public UpgradeDescriptor SetStringID (string id)
	{
		stringID = id;
		return this;
	}

	public UpgradeDescriptor SetNote (string _note)
	{
		note = _note;
		return this;
	}

	/// <summary>
	/// The first level also becomes amount; later levels only grow the array by one, copying old
	/// entries, so AddAmountLevel(5).AddAmountLevel(8) gives {5, 8} with amount still 5.
	/// </summary>
	public UpgradeDescriptor AddAmountLevel (double _amount)
	{
		if(amountLevels == null)
		{
			amountLevels = new double[1];
			amountLevels[0] = _amount;
			amount = _amount;
		}
		else
		{
			double[] prev = amountLevels;

			amountLevels = new double[amountLevels.Length + 1];
			for(int i = 0; i < prev.Length; i ++) amountLevels[i] = prev[i];
			amountLevels[prev.Length] = _amount;
		}
		return this;
	}

	/// <summary>
	/// Works like AddAmountLevel: only the first price level is copied into price.
	/// </summary>
	public UpgradeDescriptor AddPriceLevel (double _price)
	{
		if(priceLevels == null)
		{
			priceLevels = new double[1];
			priceLevels[0] = _price;
			price = _price;
		}
		else
		{
			double[] prev = priceLevels;

			priceLevels = new double[priceLevels.Length + 1];
			for(int i = 0; i < prev.Length; i ++) priceLevels[i] = prev[i];
			priceLevels[prev.Length] = _price;
		}
		return this;
	}
}
