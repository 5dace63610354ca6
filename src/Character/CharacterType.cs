/*
 * Lists the eight character kinds, from Villager to Queen, as values.
 */
namespace Game.Character
{
    public enum CharacterType
    {
        Villager,
        Adventurer,
        Elite,
        Mercenary,
        Soldier,
        King,
        Jester,
        Queen
    }
}
