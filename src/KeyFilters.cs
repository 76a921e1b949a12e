/*
 * Classifies Windows Forms key codes for numeric text boxes: editing keys, digits from the top row
 * or the numeric pad, and a decimal point that is allowed only while the box text has none yet.
 * The wider checks fall back to the narrower ones.
 */
using System;
using System.Linq;
using System.Windows.Forms;

sealed class KeyFilters
{
	public static bool IsEditKey(Keys value)
	{
		// The non-short-circuit | evaluates every comparison, but the result is the same as with
		// ||.
		if (value == Keys.Back
			| value == Keys.Left
			| value == Keys.Right
			| value == Keys.Delete
			| value == Keys.Home
			| value == Keys.End
			| value == Keys.Insert)
		{
			return true;
		}

		return false;
	}

	public static bool IsDigitOrEditKey(Keys value)
	{
		if (value == Keys.D0
			| value == Keys.D1
			| value == Keys.D2
			| value == Keys.D3
			| value == Keys.D4
			| value == Keys.D5
			| value == Keys.D6
			| value == Keys.D7
			| value == Keys.D8
			| value == Keys.D9
			| value == Keys.NumPad0
			| value == Keys.NumPad1
			| value == Keys.NumPad2
			| value == Keys.NumPad3
			| value == Keys.NumPad4
			| value == Keys.NumPad5
			| value == Keys.NumPad6
			| value == Keys.NumPad7
			| value == Keys.NumPad8
			| value == Keys.NumPad9)
		{
			return true;
		}

		return IsEditKey(value);
	}

	public static bool IsAllowedDecimalKey(Keys value, string textBoxText)
	{
		if (value == Keys.OemPeriod | value == Keys.Decimal)
		{
			// Blocks a second point: with text "12.5" a further period returns false, and with
			// "125" it returns true.
			return !textBoxText.Contains(".");
		}

		return IsDigitOrEditKey(value);
	}

	public static bool IsAllowedNumericKey(Keys value, string textBoxText)
	{
		if (value == Keys.OemPeriod | value == Keys.Decimal)
		{
			return !textBoxText.Contains(".");
		}

		if (value == Keys.D0 | value == Keys.NumPad0)
		{
			return true;
		}

		return IsEditKey(value);
	}

	public static bool IsNumericOrDecimalKey(Keys value)
	{
		if (value == Keys.OemPeriod | value == Keys.Decimal)
		{
			return true;
		}

		return IsDigitOrEditKey(value);
	}
}
