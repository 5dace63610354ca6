/*
 * Lists the three building kinds GameManager can place: archer, bomb, blocker.
 */
namespace Game.Gameplay
{
	public enum BuildingType
	{
		Archer,
		Bomb,
		Blocker
	}
}
