/*
 * Lists four destination kinds: Castle, Building, Escape and MoveFoward.
 */
namespace Game.Data
{
	public enum DestinationType
	{
		Castle,
		Building,
		Escape,
		MoveFoward
	}
}
