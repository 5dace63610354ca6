/*
 * Declares the two attack kinds, melee and ranged, as an enum.
 */
namespace Game.Character
{
    public enum AttackAnimation
    {
        Melee,
        Ranged
    }
}
