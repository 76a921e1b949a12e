using System.Collections.Generic;

using FenveVik.Utils;

/// <summary>
/// Fifteen independent running amounts, each starting at zero.
/// </summary>
internal sealed class Totals
{
	public decimal CoverCharges;
	public decimal Tips;
	public decimal AmountsDue;
	public decimal Amount4;
	public decimal Amount5;
	public decimal Amount6;
	public decimal Amount7;
	public decimal Amount8;
	public decimal Amount9;
	public decimal Amount10;
	public decimal Amount11;
	public decimal Amount12;
	public decimal Amount13;
	public decimal Amount14;
	public decimal Amount15;
}

/// <summary>
/// A named group of sales. Items starts empty and its reference cannot be replaced, only its
/// contents changed.
/// </summary>
internal sealed class Section
{
	public readonly string Name;
	public readonly List<Sale> Items = new List<Sale>();
	public Section(string name)
	{
		this.Name = name;
	}
}
