/*
 * Lists the ways a call can be made, with None as zero.
 */
namespace EVNENIA
{
	public enum CallType
	{
		None = 0,
		Phone = 1,
		Zoom = 2,
	}
}
