/*
 * Reports tampering when the checking method's run-time name is not IsPrivate.
 */
using System;
using System.Reflection;

sealed class IntegrityGuard
{
	private static bool IsPrivate()
	{
		return !"IsPrivate".Equals(MethodBase.GetCurrentMethod().Name);
	}

	public static bool IsTampered()
	{
		return IsPrivate();
	}
}
