/*
 * Holds one pricing rule as a record: paired getter and setter methods over private fields, a
 * field-by-field CopyFrom, and a tilde-separated key=value text form. Serialize writes a header,
 * the DbAction mode and each field; Deserialize reads the same keys back through the base
 * StringToSortedList and leaves a field unchanged when its key is absent. The first eight setters
 * mark the record Dirty; the rest only store the value. The effective date has no setter and
 * changes only through Serialize, CopyFrom and Deserialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using FenveVik.Data.Domain;
using FenveVik.Utils;

internal sealed class PricingRule : RecordBase
{
	private string _Name;
	private string _LocalName;
	private string _ShortName;
	private decimal _DefaultValue;
	private TaxModes _TaxMode;
	private string _TypeName;
	private string _SubjectName;
	private string _TriggerName;
	private string _Categories;
	private CoverChargeTypes _Type;
	private CoverChargeSubjects _Subject;
	private CoverChargeTriggers _Trigger;
	private decimal _DiscountItself;
	private CoverChargeValueTypes _Unit;
	private decimal _CoverLimit;
	private DateTime _EffectiveSince;

	public PricingRule()
	{
	}

	public string Name()
	{
		return this._Name;
	}
	public void Name(string name)
	{
		base.Dirty = true; this._Name = name;
	}
	/// <summary>
	/// Accessor names differ from field and key names; for example Code reads _LocalName, which
	/// Serialize writes under the key localname.
	/// </summary>
	public string Code()
	{
		return this._LocalName;
	}
	public void Code(string code)
	{
		base.Dirty = true; this._LocalName = code;
	}
	public string Description()
	{
		return this._ShortName;
	}
	public void Description(string description)
	{
		base.Dirty = true; this._ShortName = description;
	}
	public decimal Amount()
	{
		return this._DefaultValue;
	}
	public void Amount(decimal amount)
	{
		base.Dirty = true; this._DefaultValue = amount;
	}
	public TaxModes TaxMode()
	{
		return this._TaxMode;
	}
	public void TaxMode(TaxModes taxMode)
	{
		base.Dirty = true; this._TaxMode = taxMode;
	}
	public string Category()
	{
		return this._TypeName;
	}
	public void Category(string category)
	{
		base.Dirty = true; this._TypeName = category;
	}
	public string Group()
	{
		return this._SubjectName;
	}
	public void Group(string group)
	{
		base.Dirty = true; this._SubjectName = group;
	}
	public string Label()
	{
		return this._TriggerName;
	}
	public void Label(string label)
	{
		base.Dirty = true; this._TriggerName = label;
	}
	public string Note()
	{
		return this._Categories;
	}
	/// <summary>
	/// From here on the setters store the value without setting Dirty, so a change made only
	/// through them leaves the record's Dirty flag as it was.
	/// </summary>
	public void Note(string note)
	{
		this._Categories = note;
	}
	public CoverChargeTypes ChargeType()
	{
		return this._Type;
	}
	public void ChargeType(CoverChargeTypes chargeType)
	{
		this._Type = chargeType;
	}
	public CoverChargeSubjects Subject()
	{
		return this._Subject;
	}
	public void Subject(CoverChargeSubjects subject)
	{
		this._Subject = subject;
	}
	public CoverChargeTriggers Trigger()
	{
		return this._Trigger;
	}
	public void Trigger(CoverChargeTriggers trigger)
	{
		this._Trigger = trigger;
	}
	public decimal Rate()
	{
		return this._DiscountItself;
	}
	public void Rate(decimal rate)
	{
		this._DiscountItself = rate;
	}
	public CoverChargeValueTypes ValueType()
	{
		return this._Unit;
	}
	public void ValueType(CoverChargeValueTypes valueType)
	{
		this._Unit = valueType;
	}
	public decimal Limit()
	{
		return this._CoverLimit;
	}
	public void Limit(decimal limit)
	{
		this._CoverLimit = limit;
	}
	/// <summary>
	/// There is no matching setter; the date changes only through CopyFrom, Deserialize, or the
	/// adjustment inside Serialize.
	/// </summary>
	public DateTime EffectiveDate()
	{
		return this._EffectiveSince;
	}
	/// <summary>
	/// Copies all sixteen fields through cc's getters; Dirty, DbAction and Revision keep their
	/// current values, and a null cc throws on the first call.
	/// </summary>
	public void CopyFrom(PricingRule cc)
	{
		this._Name = cc.Name();
		this._LocalName = cc.Code();
		this._ShortName = cc.Description();
		this._DefaultValue = cc.Amount();
		this._TaxMode = cc.TaxMode();
		this._TypeName = cc.Category();
		this._SubjectName = cc.Group();
		this._TriggerName = cc.Label();
		this._Categories = cc.Note();
		this._Type = cc.ChargeType();
		this._Subject = cc.Subject();
		this._Trigger = cc.Trigger();
		this._DiscountItself = cc.Rate();
		this._Unit = cc.ValueType();
		this._CoverLimit = cc.Limit();
		this._EffectiveSince = cc.EffectiveDate();
	}

	public override string Serialize()
	{
		// The builder starts with a StringTable text, then the record type name; each field
		// follows as key=value, with '~' between entries and none after the last.
		StringBuilder sb = new StringBuilder(StringTable.qz(-445529644));
		sb.Append("CoverCharge");
		sb.Append('~');
		sb.Append("mode=");
		sb.Append(this.DbAction);
		sb.Append('~');
		sb.Append("name=");
		sb.Append(this._Name);
		sb.Append('~');
		sb.Append("localname=");
		sb.Append(this._LocalName);
		sb.Append('~');
		sb.Append("shortname=");
		sb.Append(this._ShortName);
		sb.Append('~');
		sb.Append("defaultvalue=");
		// Decimals are written with the current culture's number format, which Convert.ToDecimal
		// in Deserialize reads back under the same culture.
		sb.Append(this._DefaultValue);
		sb.Append('~');
		sb.Append("taxmode=");
		// Enums are written by name, the form Enum.Parse in Deserialize expects.
		sb.Append(this._TaxMode);
		sb.Append('~');
		sb.Append("typename=");
		sb.Append(this._TypeName);
		sb.Append('~');
		sb.Append("subjectname=");
		sb.Append(this._SubjectName);
		sb.Append('~');
		sb.Append("triggername=");
		sb.Append(this._TriggerName);
		sb.Append('~');
		sb.Append("categories=");
		sb.Append(this._Categories);
		sb.Append('~');
		sb.Append("type=");
		sb.Append(this._Type);
		sb.Append('~');
		sb.Append("subject=");
		sb.Append(this._Subject);
		sb.Append('~');
		sb.Append("trigger=");
		sb.Append(this._Trigger);
		sb.Append('~');
		sb.Append("discountitself=");
		sb.Append(this._DiscountItself);
		sb.Append('~');
		sb.Append("unit=");
		sb.Append(this._Unit);
		sb.Append('~');
		sb.Append("coverlimit=");
		sb.Append(this._CoverLimit);
		sb.Append('~');
		// Serialize changes state here: a date on or before today is moved to today before
		// writing, while a future date is kept. For example, a date ten days ahead is written as
		// is, but one ten days back is written, and stored, as today.
		if (DateTime.Today >= this._EffectiveSince) {
			this._EffectiveSince = DateTime.Today;
		}
		// The date goes out as three separate integer keys rather than one formatted string, so
		// reading it back does not depend on a date format.
		sb.Append("effectivesinceYear=");
		sb.Append(this._EffectiveSince.Year);
		sb.Append('~');
		sb.Append("effectivesinceMonth=");
		sb.Append(this._EffectiveSince.Month);
		sb.Append('~');
		sb.Append("effectivesinceDay=");
		sb.Append(this._EffectiveSince.Day);
		return sb.ToString();
	}

	public override void Deserialize(string payload)
	{
		// Each key is looked up on its own; a missing key keeps the field's current value, while a
		// present key with an unparsable value throws from Enum.Parse or Convert.
		SortedList sl = StringToSortedList(payload);
		int index = sl.IndexOfKey("mode");
		if (index > -1) {
			DbAction = (DBActions)Enum.Parse(typeof(DBActions), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("name");
		if (index > -1) {
			this._Name = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("localname");
		if (index > -1) {
			this._LocalName = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("shortname");
		if (index > -1) {
			this._ShortName = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("defaultvalue");
		if (index > -1) {
			// Convert.ToDecimal gives 0 for a null value and throws FormatException for text it
			// cannot parse.
			this._DefaultValue = Convert.ToDecimal(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("taxmode");
		if (index > -1) {
			this._TaxMode = (TaxModes)Enum.Parse(typeof(TaxModes), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("typename");
		if (index > -1) {
			this._TypeName = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("subjectname");
		if (index > -1) {
			this._SubjectName = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("triggername");
		if (index > -1) {
			this._TriggerName = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("categories");
		if (index > -1) {
			this._Categories = sl.GetByIndex(index) as string;
		}
		index = sl.IndexOfKey("type");
		if (index > -1) {
			this._Type = (CoverChargeTypes)Enum.Parse(typeof(CoverChargeTypes), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("subject");
		if (index > -1) {
			this._Subject = (CoverChargeSubjects)Enum.Parse(typeof(CoverChargeSubjects), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("trigger");
		if (index > -1) {
			this._Trigger = (CoverChargeTriggers)Enum.Parse(typeof(CoverChargeTriggers), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("discountitself");
		if (index > -1) {
			this._DiscountItself = Convert.ToDecimal(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("unit");
		if (index > -1) {
			this._Unit = (CoverChargeValueTypes)Enum.Parse(typeof(CoverChargeValueTypes), sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("coverlimit");
		if (index > -1) {
			this._CoverLimit = Convert.ToDecimal(sl.GetByIndex(index) as string);
		}
		// Each missing date part falls back to today's part. For example, if only
		// effectivesinceDay is present with 31, year and month come from today, and new DateTime
		// throws when that month has fewer than 31 days.
		int Year, Month, Day;
		Year = DateTime.Today.Year;
		Month = DateTime.Today.Month;
		Day = DateTime.Today.Day;
		index = sl.IndexOfKey("effectivesinceYear");
		if (index > -1) {
			Year = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("effectivesinceMonth");
		if (index > -1) {
			Month = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		index = sl.IndexOfKey("effectivesinceDay");
		if (index > -1) {
			Day = Convert.ToInt32(sl.GetByIndex(index) as string);
		}
		this._EffectiveSince = new DateTime(Year, Month, Day);
	}
}
