/*
 * Holds one order line as a self-contained snapshot: note, quantity, category and product names,
 * unit price, a cooking flag, and options kept as two parallel lists of names and prices. Unlike
 * CartItem, its totals use only the stored prices and need no store lookups. Setters and AddOption
 * mark the record Dirty, and Serialize and Deserialize round-trip the fields as '~'-separated
 * key=value text under the class tag DishCategory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using FenveVik.Data.Domain;

sealed class OrderLine : RecordBase
{
	#region Constructors

	public OrderLine()
	{
	}

	#endregion

	#region Variables

	private string note;
	private int quantity;
	private string category;
	private string productName;
	private decimal unitPrice;
	/// <summary>
	/// optionNames and optionPrices pair by index; AddOption appends to both together, so entry i
	/// of each list belongs to the same option.
	/// </summary>
	private readonly List<string> optionNames = new List<string>();
	private readonly List<decimal> optionPrices = new List<decimal>();
	private bool needsCooking;

	#endregion

	#region Methods

	public string GetNote()
	{
		return note;
	}

	public void SetNote(string value)
	{
		Dirty = true;
		note = value;
	}

	public int GetQuantity()
	{
		return quantity;
	}

	public void SetQuantity(int value)
	{
		Dirty = true;
		quantity = value;
	}

	public string GetCategory()
	{
		return category;
	}

	public void SetCategory(string value)
	{
		Dirty = true;
		category = value;
	}

	public string GetProductName()
	{
		return productName;
	}

	public void SetProductName(string value)
	{
		Dirty = true;
		productName = value;
	}

	public decimal GetUnitPrice()
	{
		return unitPrice;
	}

	public void SetUnitPrice(decimal value)
	{
		Dirty = true;
		unitPrice = value;
	}

	public ReadOnlyCollection<string> GetOptionNames()
	{
		return optionNames.AsReadOnly();
	}

	public ReadOnlyCollection<decimal> GetOptionPrices()
	{
		return optionPrices.AsReadOnly();
	}

	public bool GetNeedsCooking()
	{
		return needsCooking;
	}

	public void SetNeedsCooking(bool value)
	{
		Dirty = true;
		needsCooking = value;
	}

	/// <summary>
	/// Sums all option prices; a line with no options gives 0.
	/// </summary>
	public decimal GetOptionTotal()
	{
		decimal result = new decimal(0);

		foreach (decimal price in optionPrices)
		{
			result += price;
		}

		return result;
	}

	/// <summary>
	/// Example: quantity 2, unit price 4.00 and options priced 0.50 and 1.00 give 2 × 5.50 = 11.00.
	/// </summary>
	public decimal GetTotal()
	{
		return (decimal)GetQuantity() * (unitPrice + GetOptionTotal());
	}

	/// <summary>
	/// A name already present is ignored together with its price, so the first price for a name
	/// wins and Dirty stays unchanged.
	/// </summary>
	public void AddOption(string value, decimal price)
	{
		if (!optionNames.Contains(value))
		{
			optionNames.Add(value);
			optionPrices.Add(price);

			Dirty = true;
		}
	}

	/// <summary>
	/// Copies both option lists from line in order, keeping their pairing; this line's Dirty and
	/// DbAction are not touched.
	/// </summary>
	public void CopyFrom(OrderLine line)
	{
		note = line.GetNote();
		quantity = line.GetQuantity();
		category = line.GetCategory();
		productName = line.GetProductName();
		unitPrice = line.GetUnitPrice();
		optionNames.Clear();
		foreach (string optionName in line.GetOptionNames())
		{
			optionNames.Add(optionName);
		}
		optionPrices.Clear();
		foreach (decimal optionPrice in line.GetOptionPrices())
		{
			optionPrices.Add(optionPrice);
		}
		needsCooking = line.GetNeedsCooking();
	}

	public override string Serialize()
	{
		StringBuilder result = new StringBuilder("Class=DishCategory");

		result.Append("~DBAction=");
		result.Append(DbAction);

		result.Append("~DishName=");
		result.Append(note);

		result.Append("~Count=");
		result.Append(quantity);

		result.Append("~Category=");
		result.Append(category);

		result.Append("~ProductName=");
		result.Append(productName);

		result.Append("~Price=");
		result.Append(unitPrice);

		// Names are written as Option1..n and then prices as OptionPrice1..n, so entry i of each
		// list carries the number i.
		int count = 1;
		foreach (string optionName in optionNames)
		{
			result.Append("~Option");
			result.Append(count);
			result.Append("=");
			result.Append(optionName);
			count += 1;
		}

		count = 1;
		foreach (decimal price in optionPrices)
		{
			result.Append("~OptionPrice");
			result.Append(count);
			result.Append("=");
			result.Append(price);
			count += 1;
		}

		result.Append("~NeedsCooking=");
		result.Append(needsCooking);

		return result.ToString();
	}

	/// <summary>
	/// Keys absent from the text leave their fields unchanged; Count, Price and the option prices
	/// parse with the current culture.
	/// </summary>
	public override void Deserialize(string value)
	{
		SortedList list = ParseFields(value);

		int index = list.IndexOfKey("DBAction");
		if (index > -1)
		{
			DbAction = (DBActions)Enum.Parse(typeof(DBActions), (string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("DishName");
		if (index > -1)
		{
			note = (string)list.GetByIndex(index);
		}

		index = list.IndexOfKey("Count");
		if (index > -1)
		{
			quantity = Convert.ToInt32((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("Category");
		if (index > -1)
		{
			category = (string)list.GetByIndex(index);
		}

		index = list.IndexOfKey("ProductName");
		if (index > -1)
		{
			productName = (string)list.GetByIndex(index);
		}

		index = list.IndexOfKey("Price");
		if (index > -1)
		{
			unitPrice = Convert.ToDecimal((string)list.GetByIndex(index));
		}

		// Reads Option1, Option2, ... up to the first missing number and appends to the existing
		// list; the price loop below works the same way, and names and prices stay paired only if
		// both runs have the same length.
		int count = 1;
		while (true)
		{
			index = list.IndexOfKey("Option" + count.ToString());
			if (index > -1)
			{
				optionNames.Add((string)list.GetByIndex(index));
				count += 1;
			}
			else
			{
				break;
			}
		}

		count = 1;
		while (true)
		{
			index = list.IndexOfKey("OptionPrice" + count.ToString());
			if (index > -1)
			{
				optionPrices.Add(Convert.ToDecimal((string)list.GetByIndex(index)));
				count += 1;
			}
			else
			{
				break;
			}
		}

		index = list.IndexOfKey("NeedsCooking");
		if (index > -1)
		{
			needsCooking = Convert.ToBoolean((string)list.GetByIndex(index));
		}
	}

	#endregion
}
