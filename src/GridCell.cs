/*
 * Stores one labelled cell of a grid, addressed by row and column, with a string value. Row and
 * column are set only at construction, by CopyFrom or by Deserialize; label and value have setters
 * that mark the record Dirty. Serialize writes the fields as '~'-separated key=value text tagged
 * Setting, with row under Index and label under Name, and Deserialize reads those keys back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using FenveVik.Data.Domain;

sealed class GridCell : RecordBase
{
	#region Constructors

	/// <summary>
	/// Leaves value null, whereas the three-argument constructor sets it to an empty string.
	/// </summary>
	public GridCell()
	{
	}

	public GridCell(int row, int column, string label)
	{
		this.row = row;
		this.column = column;
		this.label = label;
		value = string.Empty;
	}

	#endregion

	#region Variables

	private int row;
	private int column;
	private string label;
	private string value;

	#endregion

	#region Methods

	/// <summary>
	/// Builds a lookup key from the position; row 2, column 5 gives "2,5".
	/// </summary>
	public string ToKey()
	{
		return row.ToString() + "," + column.ToString();
	}

	public int GetRow()
	{
		return row;
	}

	public int GetColumn()
	{
		return column;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		Dirty = true;
		label = value;
	}

	public string GetValue()
	{
		return value;
	}

	public void SetValue(string value)
	{
		Dirty = true;
		this.value = value;
	}

	/// <summary>
	/// Direct assignment leaves this cell's Dirty and DbAction unchanged.
	/// </summary>
	public void CopyFrom(GridCell cell)
	{
		row = cell.GetRow();
		column = cell.GetColumn();
		label = cell.GetLabel();
		value = cell.GetValue();
	}

	public override string Serialize()
	{
		StringBuilder result = new StringBuilder("Class=Setting");

		result.Append("~DBAction=");
		result.Append(DbAction);

		result.Append("~Index=");
		result.Append(row);

		result.Append("~Column=");
		result.Append(column);

		result.Append("~Name=");
		result.Append(label);

		result.Append("~Value=");
		result.Append(value);

		return result.ToString();
	}

	/// <summary>
	/// Absent keys keep their current values; a non-numeric Index or Column makes Convert.ToInt32
	/// throw.
	/// </summary>
	public override void Deserialize(string value)
	{
		SortedList list = ParseFields(value);

		int index = list.IndexOfKey("DBAction");
		if (index > -1)
		{
			DbAction = (DBActions)Enum.Parse(typeof(DBActions), (string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("Index");
		if (index > -1)
		{
			row = Convert.ToInt32((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("Column");
		if (index > -1)
		{
			column = Convert.ToInt32((string)list.GetByIndex(index));
		}

		index = list.IndexOfKey("Name");
		if (index > -1)
		{
			label = (string)list.GetByIndex(index);
		}

		index = list.IndexOfKey("Value");
		if (index > -1)
		{
			this.value = (string)list.GetByIndex(index);
		}
	}

	#endregion
}
