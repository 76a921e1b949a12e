/*
 * Holds one cart entry (product code, quantity, unit price, note, modifier names and a cooking
 * flag) and prices it by looking up each modifier name in PosData.ProductStore on every call.
 * Setters mark the record Dirty. ToOrderLine turns the entry into an OrderLine and copies the
 * looked-up names and prices into it, so that line no longer needs the stores. Serialize and
 * Deserialize round-trip the fields as '~'-separated key=value text, read back through the
 * inherited ParseFields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using FenveVik.Data.Domain;

sealed class CartItem : RecordBase
{
	#region Constructors

	public CartItem() { }

	#endregion

	#region Variables

	private string note;
	private int quantity;
	private string productCode;
	private decimal unitPrice;
	/// <summary>
	/// Holds modifier names only; prices are looked up whenever totals are computed, so a changed
	/// store price changes this item's total.
	/// </summary>
	private readonly List<string> modifiers = new List<string>();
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

	public string GetProductCode()
	{
		return productCode;
	}

	public void SetProductCode(string value)
	{
		Dirty = true;
		productCode = value;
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

	public ReadOnlyCollection<string> GetModifiers()
	{
		return modifiers.AsReadOnly();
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
	/// Sums the price of each modifier name that FindPayment finds; names not found add nothing,
	/// and an empty list gives 0.
	/// </summary>
	public decimal GetModifierTotal()
	{
		decimal totalModifierPrice = 0;
		foreach (string modifierName in modifiers)
		{
			ModifierOption modifier = PosData.ProductStore.FindPayment(modifierName);

			if (modifier != null)
			{
				totalModifierPrice += modifier.GetPrice();
			}
		}

		return totalModifierPrice;
	}

	/// <summary>
	/// Example: quantity 3, unit price 2.00 and modifiers priced 0.50 and 0.25 give 3 × (2.00 +
	/// 0.75) = 8.25.
	/// </summary>
	public decimal GetTotal()
	{
		return (GetQuantity() * (unitPrice + GetModifierTotal()));
	}

	/// <summary>
	/// Replaces the list as given, keeping any duplicates, and marks Dirty even when the contents
	/// are unchanged.
	/// </summary>
	public void SetModifiers(ReadOnlyCollection<string> value)
	{
		modifiers.Clear();
		foreach (string modifierName in value)
		{
			modifiers.Add(modifierName);
		}
		Dirty = true;
	}

	public void AddModifier(string value)
	{
		if (!modifiers.Contains(value))
		{
			modifiers.Add(value);
			Dirty = true;
		}
	}

	/// <summary>
	/// Assigns fields directly rather than through setters, so this item's Dirty and DbAction keep
	/// their own values.
	/// </summary>
	public void CopyFrom(CartItem item)
	{
		note = item.GetNote();
		quantity = item.GetQuantity();
		productCode = item.GetProductCode();
		unitPrice = item.GetUnitPrice();
		modifiers.Clear();
		foreach (string modifierName in item.GetModifiers())
		{
			modifiers.Add(modifierName);
		}
		needsCooking = item.GetNeedsCooking();
	}

	/// <summary>
	/// A product code missing from TableStore leaves category and product name unset; modifiers
	/// missing from ProductStore are skipped, and AddOption drops repeated names.
	/// </summary>
	public OrderLine ToOrderLine()
	{
		OrderLine result = new OrderLine();

		result.SetNote(note);
		result.SetQuantity(quantity);

		AlertRequest product = PosData.TableStore.FindCoverCharge(productCode);
		if (product != null)
		{
			ValueEntry category = PosData.GratuityStore.FindGratuity(product.GetCategoryKey());
			if (category != null)
			{
				result.SetCategory(category.GetText());
			}
			result.SetProductName(product.GetName());
		}

		result.SetUnitPrice(unitPrice);

		foreach (string modifierName in modifiers)
		{
			ModifierOption modifier = PosData.ProductStore.FindPayment(modifierName);
			if (modifier != null)
			{
				result.AddOption(modifier.GetName(), modifier.GetPrice());
			}
		}

		result.SetNeedsCooking(needsCooking);
		result.Dirty = true;

		return result;
	}

	/// <summary>
	/// Builds a fixed-width row. Example: quantity 2, name "Tea", unit price 1.50 and no modifiers
	/// give "  2", the name padded to 22 and "      3.00". Names longer than 22 characters are not
	/// cut, and an unknown product code gives an empty string.
	/// </summary>
	public override string ToString()
	{
		AlertRequest product = PosData.TableStore.FindCoverCharge(productCode);

		if (product != null)
		{
			string productName = product.GetName().PadRight(22, ' ');
			string count = quantity.ToString().PadLeft(3, ' ');
			string finalPrice = (GetQuantity() * (unitPrice + GetModifierTotal())).ToString("#,##0.00").PadLeft(10, ' ');

			return "  " + count + " x " + productName + " ~ " + finalPrice;
		}

		return string.Empty;
	}

	public string ToShortString()
	{
		AlertRequest product = PosData.TableStore.FindCoverCharge(productCode);

		if (product != null)
		{
			string productName = product.GetName().PadRight(22, ' ');
			string count = quantity.ToString().PadLeft(3, ' ');

			return "  " + count + " x " + productName;
		}

		return string.Empty;
	}

	/// <summary>
	/// Keys differ from field names: note is written as DishName and product code as
	/// KitchenTicketPaperName; Deserialize must use the same keys.
	/// </summary>
	public override string Serialize()
	{
		StringBuilder result = new StringBuilder("Class=Order");

		result.Append("~DBAction=");
		result.Append(DbAction);

		result.Append("~DishName=");
		result.Append(note);

		result.Append("~Count=");
		result.Append(quantity);

		result.Append("~KitchenTicketPaperName=");
		result.Append(productCode);

		result.Append("~Price=");
		result.Append(unitPrice);

		// Modifiers are numbered from 1 in list order, for example ~DishCategoryName1=..., and
		// Deserialize reads them back in the same sequence.
		int count = 1;
		foreach (string modifierName in modifiers)
		{
			result.Append("~DishCategoryName");
			result.Append(count);
			result.Append("=");
			result.Append(modifierName);
			count += 1;
		}

		result.Append("~NeedsCooking=");
		result.Append(needsCooking);

		return result.ToString();
	}

	/// <summary>
	/// Keys absent from the text leave their fields unchanged; Count and Price parse with the
	/// current culture, the same culture Append used in Serialize.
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

		index = list.IndexOfKey("KitchenTicketPaperName");
		if (index > -1)
		{
			productCode = (string)list.GetByIndex(index);
		}

		index = list.IndexOfKey("Price");
		if (index > -1)
		{
			unitPrice = Convert.ToDecimal((string)list.GetByIndex(index));
		}

		// Reads DishCategoryName1, 2, ... up to the first missing number and appends to the
		// existing list; with keys 1, 2 and 4, only the first two are read.
		int count = 1;
		while (true)
		{
			index = list.IndexOfKey("DishCategoryName" + count.ToString());
			if (index > -1)
			{
				modifiers.Add((string)list.GetByIndex(index));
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
