/*
 * Models one sale order as a record identified by a series and a sequence number, with scalar
 * setters that mark it Dirty and three string lists: items, additions and removals. Orders are
 * copied with Clone or CopyFrom, combined with MergeFrom, cleared with Reset, and turned into a
 * Sale by BuildReceipt, which looks up labels through PosData.OrderStore. Serialize and
 * Deserialize convert the order to a tilde-separated key=value text in which each list entry gets
 * its own numbered key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using FenveVik.Data.Domain;
using FenveVik.Utils;

internal sealed class SaleOrder : RecordBase
{
	private int _EventType;
	private int _EventHours;
	private string _Reference;
	/// <summary>
	/// The three lists are readonly references, so copying, merging, resetting and deserializing
	/// all change their contents in place instead of replacing them.
	/// </summary>
	private readonly List<string> _Items = new List<string>();
	private string _InvoiceToGuest;
	private string _InvoiceToSponsor;
	private readonly List<string> _DeliveryAddressesGuest = new List<string>();
	private readonly List<string> _DeliveryAddressesSponsor = new List<string>();
	private string _PromoCode;
	private int _CoverUnits;
	private decimal _ItemsTaxable;
	private decimal _ItemsTaxesIncluded;
	private decimal _ItemsTaxesAdded;
	private decimal _RentalFees;
	private decimal _SurCharge;
	private decimal _Tips;
	private PaymentMethods _PaymentType;
	private bool _ProformaInvoice;
	private bool _EventConfirmed;
	private string _ReferenceNumber = string.Empty;
	/// <summary>
	/// A new order already carries its construction time until Timestamp, Reset, CopyFrom or
	/// Deserialize changes it.
	/// </summary>
	private DateTime _Date = DateTime.Now;

	public SaleOrder()
	{
	}
	/// <summary>
	/// Series and sequence have no setters; only this constructor, CopyFrom and Deserialize assign
	/// them.
	/// </summary>
	public SaleOrder(int series, int sequence, string reference)
	{
		_EventType = series;
		_EventHours = sequence;
		_Reference = reference;
	}

	/// <summary>
	/// Joins the two numbers with an underscore; for example series 3 and sequence 17 give "3_17".
	/// </summary>
	public string Key()
	{
		return _EventType + "_" + _EventHours;
	}
	public int Series()
	{
		return _EventType;
	}
	public int Sequence()
	{
		return _EventHours;
	}
	public string Reference()
	{
		return _Reference;
	}
	public void Reference(string reference)
	{
		base.Dirty = true;
		_Reference = reference;
	}
	/// <summary>
	/// Returns a read-only view over the live list, so later changes to the order show through it,
	/// but the caller cannot change the list through it.
	/// </summary>
	public ReadOnlyCollection<string> Items()
	{
		return _Items.AsReadOnly();
	}
	public string Cashier()
	{
		return _InvoiceToGuest;
	}
	public void Cashier(string InvoiceToGuest)
	{
		base.Dirty = true;
		_InvoiceToGuest = InvoiceToGuest;
	}
	public string Till()
	{
		return _InvoiceToSponsor;
	}
	public void Till(string InvoiceToSponsor)
	{
		base.Dirty = true;
		_InvoiceToSponsor = InvoiceToSponsor;
	}
	public ReadOnlyCollection<string> Additions()
	{
		return _DeliveryAddressesGuest.AsReadOnly();
	}
	public ReadOnlyCollection<string> Removals()
	{
		return _DeliveryAddressesSponsor.AsReadOnly();
	}
	public bool HasRemovals()
	{
		return (_DeliveryAddressesSponsor.Count > 0);
	}
	public bool HasChanges()
	{
		return ((_DeliveryAddressesGuest.Count > 0) | (_DeliveryAddressesSponsor.Count > 0));
	}
	public string Comment()
	{
		return _PromoCode;
	}
	public void Comment(string PromoCode)
	{
		base.Dirty = true;
		_PromoCode = PromoCode;
	}
	public int Covers()
	{
		return _CoverUnits;
	}
	public void Covers(int CoverUnits)
	{
		base.Dirty = true;
		_CoverUnits = CoverUnits;
	}
	public decimal CoverCharge()
	{
		return _ItemsTaxable;
	}
	public void CoverCharge(decimal ItemsTaxable)
	{
		base.Dirty = true;
		_ItemsTaxable = ItemsTaxable;
	}
	public decimal Tip()
	{
		return _ItemsTaxesIncluded;
	}
	public void Tip(decimal ItemsTaxesIncluded)
	{
		base.Dirty = true;
		_ItemsTaxesIncluded = ItemsTaxesIncluded;
	}
	public decimal TotalDue()
	{
		return _ItemsTaxesAdded;
	}
	public void TotalDue(decimal ItemsTaxesAdded)
	{
		base.Dirty = true;
		_ItemsTaxesAdded = ItemsTaxesAdded;
	}
	public decimal CashPaid()
	{
		return _RentalFees;
	}
	public void CashPaid(decimal RentalFees)
	{
		base.Dirty = true;
		_RentalFees = RentalFees;
	}
	public decimal OtherPaid()
	{
		return _SurCharge;
	}
	public void OtherPaid(decimal SurCharge)
	{
		base.Dirty = true;
		_SurCharge = SurCharge;
	}
	public decimal ChangeDue()
	{
		return _Tips;
	}
	public void ChangeDue(decimal Tips)
	{
		base.Dirty = true;
		_Tips = Tips;
	}
	public PaymentMethods PaymentMethod()
	{
		return _PaymentType;
	}
	public void PaymentMethod(PaymentMethods PaymentType)
	{
		base.Dirty = true;
		_PaymentType = PaymentType;
	}
	public bool Paid()
	{
		return _ProformaInvoice;
	}
	public void Paid(bool ProformaInvoice)
	{
		base.Dirty = true;
		_ProformaInvoice = ProformaInvoice;
	}
	public bool Closed()
	{
		return _EventConfirmed;
	}
	public void Closed(bool EventConfirmed)
	{
		base.Dirty = true;
		_EventConfirmed = EventConfirmed;
	}
	public string TicketNumber()
	{
		return _ReferenceNumber;
	}
	public void TicketNumber(string ReferenceNumber)
	{
		base.Dirty = true;
		_ReferenceNumber = ReferenceNumber;
	}
	public DateTime Timestamp()
	{
		return _Date;
	}
	public void Timestamp(DateTime Date)
	{
		base.Dirty = true;
		_Date = Date;
	}

	/// <summary>
	/// An id already present is ignored, and Dirty is set only when something is added; AddAddition
	/// and AddRemoval follow the same rule.
	/// </summary>
	public void AddItem(string itemid)
	{
		if (!_Items.Contains(itemid)) {
			_Items.Add(itemid);
			base.Dirty = true;
		}
	}
	/// <summary>
	/// Marks the order Dirty even when the list was already empty; ClearRemovals does the same.
	/// </summary>
	public void ClearAdditions()
	{
		_DeliveryAddressesGuest.Clear();
		base.Dirty = true;
	}
	public void AddAddition(string idaddress)
	{
		if (!_DeliveryAddressesGuest.Contains(idaddress)) {
			_DeliveryAddressesGuest.Add(idaddress);
			base.Dirty = true;
		}
	}
	public void RemoveAddition(string idaddress)
	{
		if (_DeliveryAddressesGuest.Contains(idaddress)) {
			_DeliveryAddressesGuest.Remove(idaddress);
			base.Dirty = true;
		}
	}
	public void ClearRemovals()
	{
		_DeliveryAddressesSponsor.Clear();
		base.Dirty = true;
	}
	public void AddRemoval(string idaddress)
	{
		if (!_DeliveryAddressesSponsor.Contains(idaddress)) {
			_DeliveryAddressesSponsor.Add(idaddress);
			base.Dirty = true;
		}
	}
	/// <summary>
	/// If the order has pending removals, they become the new additions and the items and cashier
	/// stay. If not, the whole order is cleared. In both cases totals, flags and the ticket number
	/// are reset, and the timestamp becomes now.
	/// </summary>
	public void Reset()
	{
		_DeliveryAddressesGuest.Clear();
		if (_DeliveryAddressesSponsor.Count > 0) {
			_DeliveryAddressesGuest.AddRange(_DeliveryAddressesSponsor);
		} else {
			_Items.Clear();
			// These fields get the four-letter text "null", not a null reference, and Serialize
			// writes that text as is.
			_InvoiceToGuest = "null";
			_InvoiceToSponsor = "null";
		}
		_DeliveryAddressesSponsor.Clear();
		_PromoCode = "null";
		_CoverUnits = 0;
		_ItemsTaxable = 0;
		_ItemsTaxesIncluded = 0;
		_ItemsTaxesAdded = 0;
		_RentalFees = 0;
		_SurCharge = 0;
		_Tips = 0;
		_PaymentType = PaymentMethods.cash;
		_ProformaInvoice = false;
		_EventConfirmed = false;
		_ReferenceNumber = string.Empty;
		_Date = DateTime.Now;
		base.Dirty = true;
	}

	public SaleOrder Clone()
	{
		// The copy is built through the public setters, each of which sets Dirty on the new order;
		// DbAction and Revision are not copied and keep their defaults.
		SaleOrder ev = new SaleOrder(_EventType, _EventHours, _Reference);
		foreach (string item in _Items) {
			ev.AddItem(item);
		}
		ev.Cashier(_InvoiceToGuest);
		ev.Till(_InvoiceToSponsor);
		foreach (string delAddGuest in _DeliveryAddressesGuest) {
			ev.AddAddition(delAddGuest);
		}
		foreach (string delAddSponsor in _DeliveryAddressesSponsor) {
			ev.AddRemoval(delAddSponsor);
		}
		ev.Comment(_PromoCode);
		ev.Covers(_CoverUnits);
		ev.CoverCharge(_ItemsTaxable);
		ev.Tip(_ItemsTaxesIncluded);
		ev.TotalDue(_ItemsTaxesAdded);
		ev.CashPaid(_RentalFees);
		ev.OtherPaid(_SurCharge);
		ev.ChangeDue(_Tips);
		ev.PaymentMethod(_PaymentType);
		ev.Paid(_ProformaInvoice);
		ev.Closed(_EventConfirmed);
		ev.TicketNumber(_ReferenceNumber);
		ev.Timestamp(_Date);
		ev.Dirty = true;
		return ev;
	}

	/// <summary>
	/// Overwrites every field and replaces the three lists' contents with ev's while keeping its
	/// own list objects; unlike Clone it leaves Dirty, DbAction and Revision untouched.
	/// </summary>
	public void CopyFrom(SaleOrder ev)
	{
		_EventType = ev.Series();
		_EventHours = ev.Sequence();
		_Reference = ev.Reference();
		_Items.Clear();
		foreach (string item in ev.Items()) {
			_Items.Add(item);
		}
		_InvoiceToGuest = ev.Cashier();
		_InvoiceToSponsor = ev.Till();
		_DeliveryAddressesGuest.Clear();
		foreach (string delAddGuest in ev.Additions()) {
			_DeliveryAddressesGuest.Add(delAddGuest);
		}
		_DeliveryAddressesSponsor.Clear();
		foreach (string delAddSponsor in ev.Removals()) {
			_DeliveryAddressesSponsor.Add(delAddSponsor);
		}
		_PromoCode = ev.Comment();
		_CoverUnits = ev.Covers();
		_ItemsTaxable = ev.CoverCharge();
		_ItemsTaxesIncluded = ev.Tip();
		_ItemsTaxesAdded = ev.TotalDue();
		_RentalFees = ev.CashPaid();
		_SurCharge = ev.OtherPaid();
		_Tips = ev.ChangeDue();
		_PaymentType = ev.PaymentMethod();
		_ProformaInvoice = ev.Paid();
		_EventConfirmed = ev.Closed();
		_ReferenceNumber = ev.TicketNumber();
		_Date = ev.Timestamp();
	}

	/// <summary>
	/// Appends ev's three lists to this order's without the duplicate check AddItem uses, so an id
	/// held by both orders appears twice; scalar fields, series and sequence stay as they are.
	/// </summary>
	public void MergeFrom(SaleOrder ev)
	{
		foreach (string item in ev.Items()) {
			_Items.Add(item);
		}
		foreach (string delAddGuest in ev.Additions()) {
			_DeliveryAddressesGuest.Add(delAddGuest);
		}
		foreach (string delAddSponsor in ev.Removals()) {
			_DeliveryAddressesSponsor.Add(delAddSponsor);
		}
		Dirty = true;
	}

	public Sale BuildReceipt()
	{
		Sale sale = new Sale(_Reference);
		sale.SetTicketNumber(_ReferenceNumber);
		// When the lookup returns null the memo is not set; each item below works the same way, so
		// an item with no match adds nothing to the sale.
		GridCell cell = PosData.OrderStore.FindReceiptPrinter(Cashier());
		if (cell != null) {
			sale.SetMemo(cell.GetLabel());
		}
		foreach (string item in _Items) {
			cell = PosData.OrderStore.FindReceiptPrinter(item);
			if (cell != null) {
				sale.AddPromotion(cell.GetLabel());
			}
		}
		// Only the additions list reaches the sale, as surcharges; removals are not passed on.
		foreach (string delAddGuest in _DeliveryAddressesGuest) {
			sale.AddSurcharge(delAddGuest);
		}
		sale.SetPaymentReference(_PromoCode);
		sale.SetItemCount(_CoverUnits);
		sale.SetCoverCharge(_ItemsTaxable);
		sale.SetTip(_ItemsTaxesIncluded);
		sale.SetTotalDue(_ItemsTaxesAdded);
		sale.SetCashPaid(_RentalFees);
		sale.SetOtherPaid(_SurCharge);
		sale.SetChangeDue(_Tips);
		sale.SetPaymentMethod(_PaymentType);
		// Paid maps to SetRefunded and Closed to SetSettled.
		sale.SetRefunded(_ProformaInvoice);
		sale.SetSettled(_EventConfirmed);
		sale.SetCreatedAt(_Date);
		sale.Dirty = true;
		return sale;
	}

	public override string Serialize()
	{
		StringBuilder sb = new StringBuilder(StringTable.qz(-445529644));
		sb.Append("Event");
		sb.Append('~');
		sb.Append("mode=");
		sb.Append(this.DbAction);
		sb.Append('~');
		sb.Append("eventtype=");
		sb.Append(this._EventType);
		sb.Append('~');
		sb.Append("eventhours=");
		sb.Append(this._EventHours);
		sb.Append('~');
		sb.Append("covercharge=");
		sb.Append(this._Reference);
		sb.Append('~');
		// List keys are numbered from 1 within each list; for example two items give itemid1 and
		// itemid2, which Deserialize reads back in order until the first missing number.
		int datakey = 1;
		foreach (string itemid in this._Items) {
			sb.Append("itemid");
			sb.Append(datakey);
			sb.Append("=");
			sb.Append(itemid);
			sb.Append('~');
			datakey++;
		}
		sb.Append("invoiceto=");
		sb.Append(this._InvoiceToGuest);
		sb.Append('~');
		sb.Append("invoicetoInvited=");
		sb.Append(this._InvoiceToSponsor);
		sb.Append('~');
		datakey = 1;
		foreach (string delivaddr in this._DeliveryAddressesGuest) {
			sb.Append("delivaddr");
			sb.Append(datakey);
			sb.Append("=");
			sb.Append(delivaddr);
			sb.Append('~');
			datakey++;
		}
		datakey = 1;
		foreach (string delivaddrInvited in this._DeliveryAddressesSponsor) {
			sb.Append("delivaddrInvited");
			sb.Append(datakey);
			sb.Append("=");
			sb.Append(delivaddrInvited);
			sb.Append('~');
			datakey++;
		}
		sb.Append("promocode=");
		sb.Append(this._PromoCode);
		sb.Append('~');
		sb.Append("coverunits=");
		sb.Append(this._CoverUnits);
		sb.Append('~');
		sb.Append("itemstaxable=");
		sb.Append(this._ItemsTaxable);
		sb.Append('~');
		sb.Append("itemstaxesincluded=");
		sb.Append(this._ItemsTaxesIncluded);
		sb.Append('~');
		sb.Append("itemstaxesadded=");
		sb.Append(this._ItemsTaxesAdded);
		sb.Append('~');
		sb.Append("rentalfees=");
		sb.Append(this._RentalFees);
		sb.Append('~');
		sb.Append("surcharge=");
		sb.Append(this._SurCharge);
		sb.Append('~');
		sb.Append("tips=");
		sb.Append(this._Tips);
		sb.Append('~');
		sb.Append("paymenttype=");
		sb.Append(this._PaymentType);
		sb.Append('~');
		sb.Append("proformainvoice=");
		sb.Append(this._ProformaInvoice);
		sb.Append('~');
		sb.Append("eventconfirmed=");
		sb.Append(this._EventConfirmed);
		sb.Append('~');
		sb.Append("transactionreference=");
		sb.Append(this._ReferenceNumber);
		sb.Append('~');
		// The date key text comes from StringTable, and the value is the DateTime's default string
		// form in the current culture, which DateTime.Parse reads under the same culture.
		sb.Append(StringTable.qz(-445528541));
		sb.Append((object)this._Date);
		return sb.ToString();
	}

	public override void Deserialize(string payload)
	{
		// Scalar keys are optional and leave fields unchanged when missing, but the list loops
		// append to the existing lists without clearing them, so deserializing into an order that
		// already holds entries adds to them.
		SortedList sl = StringToSortedList(payload);
		int index = sl.IndexOfKey("mode");
		if (index > -1) {
			DbAction = (DBActions)Enum.Parse(typeof(DBActions), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("eventtype");
		if (index > -1) {
			this._EventType = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("eventhours");
		if (index > -1) {
			this._EventHours = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("covercharge");
		if (index > -1) {
			this._Reference = sl.GetByIndex(index) as string;
		}
		int key = 1;
		// Reading stops at the first missing number; with itemid1 and itemid3 present, only
		// itemid1 is read.
		while ((index = sl.IndexOfKey("itemid" + key)) > -1) {
			this._Items.Add(sl.GetByIndex(index) as string);
			key++;
		}
		index = sl.IndexOfKey("invoiceto");
		if (index > -1) {
			this._InvoiceToGuest = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("invoicetoInvited");
		if (index > -1) {
			this._InvoiceToSponsor = sl.GetByIndex(index) as string;
		}
		key = 1;
		while ((index = sl.IndexOfKey("delivaddr" + key)) > -1) {
			this._DeliveryAddressesGuest.Add(sl.GetByIndex(index) as string);
			key++;
		}
		key = 1;
		while ((index = sl.IndexOfKey("delivaddrInvited" + key)) > -1) {
			this._DeliveryAddressesSponsor.Add(sl.GetByIndex(index) as string);
			key++;
		}
		index = sl.IndexOfKey("promocode");
		if (index > -1) {
			this._PromoCode = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("coverunits");
		if (index > -1) {
			this._CoverUnits = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("itemstaxable");
		if (index > -1) {
			this._ItemsTaxable = Convert.ToDecimal(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("itemstaxesincluded");
		if (index > -1) {
			this._ItemsTaxesIncluded = Convert.ToDecimal(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("itemstaxesadded");
		if (index > -1) {
			this._ItemsTaxesAdded = Convert.ToDecimal(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("rentalfees");
		if (index > -1) {
			this._RentalFees = Convert.ToDecimal(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("surcharge");
		if (index > -1) {
			this._SurCharge = Convert.ToDecimal(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("tips");
		if (index > -1) {
			this._Tips = Convert.ToDecimal(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("paymenttype");
		if (index > -1) {
			this._PaymentType = (PaymentMethods)Enum.Parse(typeof(PaymentMethods), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("proformainvoice");
		if (index > -1) {
			// Convert.ToBoolean accepts "True" or "False" in any letter case, the form a bool is
			// written in, gives false for null, and throws on other text.
			this._ProformaInvoice = Convert.ToBoolean(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("eventconfirmed");
		if (index > -1) {
			this._EventConfirmed = Convert.ToBoolean(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("transactionreference");
		if (index > -1) {
			this._ReferenceNumber = sl.GetByIndex(index) as string;
		}
		// Reads the literal key "date"; its value must parse with DateTime.Parse or the call
		// throws FormatException.
		index = sl.IndexOfKey("date");
		if (index > -1) {
			this._Date = DateTime.Parse(sl.GetByIndex(index) as string);
		}
	}
}
