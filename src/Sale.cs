/*
 * Holds a sale record: ticket number, account code, memo, lists of promotion and surcharge names,
 * a payment reference, an item count, six decimal amounts, a payment method, refunded and settled
 * flags and a creation time. Each setter marks the record Dirty, and the Add methods ignore names
 * already present. Serialize writes the fields as '~'-separated key=value text tagged Receipt, and
 * Deserialize reads the same keys back, leaving a field at its prior value when its key is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using FenveVik.Data.Domain;
using FenveVik.Utils;

/// <summary>
/// A completed sale whose amounts are stored as given; nothing here recomputes one amount from the
/// others.
/// </summary>
sealed class Sale : RecordBase
{
	#region Constructors

	public Sale()
	{
	}

	/// <summary>
	/// Sets only the account code, without marking Dirty; every other field keeps its initial
	/// value.
	/// </summary>
	public Sale(string accountCode)
	{
		this.accountCode = accountCode;
	}

	#endregion

	#region Variables

	/// <summary>
	/// ticketNumber starts as an empty string while the other strings start null; appending a null
	/// string writes nothing, so either way an unset string serializes as an empty value.
	/// </summary>
	private string ticketNumber = string.Empty;
	private string accountCode;
	private readonly List<string> promotions = new List<string>();
	private string memo;
	private readonly List<string> surcharges = new List<string>();
	private string paymentReference;
	private int itemCount;
	private decimal subtotal;
	private decimal discountAmount;
	private decimal serviceCharge;
	private decimal taxAmount;
	private decimal tipAmount;
	private decimal totalAmount;
	private PaymentMethods paymentMethod;
	private bool refunded;
	private bool settled;
	/// <summary>
	/// Stamped with local time when the object is built; Deserialize overwrites it when
	/// CreationDate is present.
	/// </summary>
	private DateTime createdAt = DateTime.Now;

	#endregion

	#region Methods

	public string GetTicketNumber()
	{
		return ticketNumber;
	}

	public void SetTicketNumber(string value)
	{
		Dirty = true;
		ticketNumber = value;
	}

	public string GetAccountCode()
	{
		return accountCode;
	}

	public void SetAccountCode(string value)
	{
		Dirty = true;
		accountCode = value;
	}

	/// <summary>
	/// Returns a read-only view over the live list, so later AddPromotion calls show through it.
	/// </summary>
	public ReadOnlyCollection<string> GetPromotions()
	{
		return promotions.AsReadOnly();
	}

	public string GetMemo()
	{
		return memo;
	}

	public void SetMemo(string value)
	{
		Dirty = true;
		memo = value;
	}

	public ReadOnlyCollection<string> GetSurcharges()
	{
		return surcharges.AsReadOnly();
	}

	/// <summary>
	/// True once any surcharge has been added or deserialized.
	/// </summary>
	public bool HasSurcharges()
	{
		return surcharges.Count > 0;
	}

	public string GetPaymentReference()
	{
		return paymentReference;
	}

	public void SetPaymentReference(string value)
	{
		Dirty = true;
		paymentReference = value;
	}

	public int GetItemCount()
	{
		return itemCount;
	}

	public void SetItemCount(int value)
	{
		Dirty = true;
		itemCount = value;
	}

	/// <summary>
	/// This pair reads and writes the field serialized as Subtotal. Likewise GetTip/SetTip use the
	/// Discount field, GetTotalDue/SetTotalDue ServiceCharge, GetCashPaid/SetCashPaid Tax,
	/// GetOtherPaid/SetOtherPaid Tip, and GetChangeDue/SetChangeDue GrandTotal.
	/// </summary>
	public decimal GetCoverCharge()
	{
		return subtotal;
	}

	public void SetCoverCharge(decimal value)
	{
		Dirty = true;
		subtotal = value;
	}

	public decimal GetTip()
	{
		return discountAmount;
	}

	public void SetTip(decimal value)
	{
		Dirty = true;
		discountAmount = value;
	}

	public decimal GetTotalDue()
	{
		return serviceCharge;
	}

	public void SetTotalDue(decimal value)
	{
		Dirty = true;
		serviceCharge = value;
	}

	public decimal GetCashPaid()
	{
		return taxAmount;
	}

	public void SetCashPaid(decimal value)
	{
		Dirty = true;
		taxAmount = value;
	}

	public decimal GetOtherPaid()
	{
		return tipAmount;
	}

	public void SetOtherPaid(decimal value)
	{
		Dirty = true;
		tipAmount = value;
	}

	public decimal GetChangeDue()
	{
		return totalAmount;
	}

	public void SetChangeDue(decimal value)
	{
		Dirty = true;
		totalAmount = value;
	}

	public PaymentMethods GetPaymentMethod()
	{
		return paymentMethod;
	}

	public void SetPaymentMethod(PaymentMethods value)
	{
		Dirty = true;
		paymentMethod = value;
	}

	public bool GetRefunded()
	{
		return refunded;
	}

	public void SetRefunded(bool value)
	{
		Dirty = true;
		refunded = value;
	}

	public bool GetSettled()
	{
		return settled;
	}

	public void SetSettled(bool value)
	{
		Dirty = true;
		settled = value;
	}

	public DateTime GetCreatedAt()
	{
		return createdAt;
	}

	public void SetCreatedAt(DateTime value)
	{
		Dirty = true;
		createdAt = value;
	}

	/// <summary>
	/// Duplicates are ignored without marking Dirty; adding "X" twice leaves one entry.
	/// </summary>
	public void AddPromotion(string value)
	{
		if (!promotions.Contains(value))
		{
			promotions.Add(value);
			Dirty = true;
		}
	}

	public void AddSurcharge(string value)
	{
		if (!surcharges.Contains(value))
		{
			surcharges.Add(value);
			Dirty = true;
		}
	}

	/// <summary>
	/// Copies every field, including both lists in order, by direct assignment, so this sale's
	/// Dirty and DbAction keep their own values.
	/// </summary>
	public void CopyFrom(Sale sale)
	{
		ticketNumber = sale.GetTicketNumber();
		accountCode = sale.GetAccountCode();
		memo = sale.GetMemo();
		promotions.Clear();
		foreach (string promotion in sale.GetPromotions())
		{
			promotions.Add(promotion);
		}
		surcharges.Clear();
		foreach (string surcharge in sale.GetSurcharges())
		{
			surcharges.Add(surcharge);
		}
		paymentReference = sale.GetPaymentReference();
		itemCount = sale.GetItemCount();
		subtotal = sale.GetCoverCharge();
		discountAmount = sale.GetTip();
		serviceCharge = sale.GetTotalDue();
		taxAmount = sale.GetCashPaid();
		tipAmount = sale.GetOtherPaid();
		totalAmount = sale.GetChangeDue();
		paymentMethod = sale.GetPaymentMethod();
		refunded = sale.GetRefunded();
		settled = sale.GetSettled();
		createdAt = sale.GetCreatedAt();
	}

	/// <summary>
	/// Amounts, the count, the flags, the enum and the date are appended in their default ToString
	/// forms under the current culture. Deserialize parses them back with Convert, Enum.Parse and
	/// DateTime.Parse, so both sides must run under the same culture.
	/// </summary>
	public override string Serialize()
	{
		StringBuilder result = new StringBuilder("Class=Receipt");

		result.Append("~DBAction=");
		result.Append(DbAction);

		result.Append("~DocNumber=");
		result.Append(ticketNumber);

		result.Append("~AccountCode=");
		result.Append(accountCode);

		result.Append("~Notes=");
		result.Append(memo);

		// Promotions and surcharges are each numbered from 1 in list order, as Promotion1,
		// Promotion2 and so on.
		int count = 1;
		foreach (string promotion in promotions)
		{
			result.Append("~Promotion");
			result.Append(count);
			result.Append("=");
			result.Append(promotion);
			count += 1;
		}

		count = 1;
		foreach (string surcharge in surcharges)
		{
			result.Append("~Surcharge");
			result.Append(count);
			result.Append("=");
			result.Append(surcharge);
			count += 1;
		}

		result.Append("~PaymentReference=");
		result.Append(paymentReference);

		result.Append("~ItemCount=");
		result.Append(itemCount);

		result.Append("~Subtotal=");
		result.Append(subtotal);

		result.Append("~Discount=");
		result.Append(discountAmount);

		result.Append("~ServiceCharge=");
		result.Append(serviceCharge);

		result.Append("~Tax=");
		result.Append(taxAmount);

		result.Append("~Tip=");
		result.Append(tipAmount);

		result.Append("~GrandTotal=");
		result.Append(totalAmount);

		result.Append("~PaymentMethod=");
		result.Append(paymentMethod);

		result.Append("~Refunded=");
		result.Append(refunded);

		result.Append("~Settled=");
		result.Append(settled);

		result.Append("~CreationDate=");
		result.Append(createdAt);

		return result.ToString();
	}

	/// <summary>
	/// An unknown PaymentMethod name or a malformed number, boolean or date throws from its parse
	/// call, and any fields read before it stay assigned.
	/// </summary>
	public override void Deserialize(string value)
	{
		SortedList list = ParseFields(value);

		int index = list.IndexOfKey("DBAction");
		if (index > -1)
		{
			DbAction = (DBActions)Enum.Parse(typeof(DBActions), (string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("DocNumber");
		if (index > -1)
		{
			ticketNumber = (string)list.GetByIndex(index);
		}

		index = list.IndexOfKey("AccountCode");
		if (index > -1)
		{
			accountCode = (string)list.GetByIndex(index);
		}

		index = list.IndexOfKey("Notes");
		if (index > -1)
		{
			memo = (string)list.GetByIndex(index);
		}

		// Reads Promotion1, Promotion2, ... up to the first missing number and appends to the
		// existing list; with keys 1, 2 and 4, only two are read.
		int count = 1;
		while (true)
		{
			index = list.IndexOfKey("Promotion" + count.ToString());
			if (index > -1)
			{
				promotions.Add((string)list.GetByIndex(index));
				count += 1;
			}
			else
			{
				break;
			}
		}

		// Surcharges use the same numbering, which also stops at the first missing number, as
		// promotions.
		count = 1;
		while (true)
		{
			index = list.IndexOfKey("Surcharge" + count.ToString());
			if (index > -1)
			{
				surcharges.Add((string)list.GetByIndex(index));
				count += 1;
			}
			else
			{
				break;
			}
		}

		index = list.IndexOfKey("PaymentReference");
		if (index > -1)
		{
			paymentReference = (string)list.GetByIndex(index);
		}

		index = list.IndexOfKey("ItemCount");
		if (index > -1)
		{
			itemCount = Convert.ToInt32((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("Subtotal");
		if (index > -1)
		{
			subtotal = Convert.ToDecimal((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("Discount");
		if (index > -1)
		{
			discountAmount = Convert.ToDecimal((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("ServiceCharge");
		if (index > -1)
		{
			serviceCharge = Convert.ToDecimal((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("Tax");
		if (index > -1)
		{
			taxAmount = Convert.ToDecimal((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("Tip");
		if (index > -1)
		{
			tipAmount = Convert.ToDecimal((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("GrandTotal");
		if (index > -1)
		{
			totalAmount = Convert.ToDecimal((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("PaymentMethod");
		if (index > -1)
		{
			paymentMethod = (PaymentMethods)Enum.Parse(typeof(PaymentMethods), (string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("Refunded");
		if (index > -1)
		{
			refunded = Convert.ToBoolean((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("Settled");
		if (index > -1)
		{
			settled = Convert.ToBoolean((string)list.GetByIndex(index));
		}

		// Without a CreationDate key, the construction-time stamp stays in place.
		index = list.IndexOfKey("CreationDate");
		if (index > -1)
		{
			createdAt = DateTime.Parse((string)list.GetByIndex(index));
		}
	}

	#endregion
}
