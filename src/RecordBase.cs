/*
 * Shared record state: pending database action, dirty flag and revision number.
 */
using FenveVik.Data.Domain;

internal partial class RecordBase
{
	public DBActions DbAction;
	public bool Dirty;
	public int Revision;

	public RecordBase()
	{
	}
}
