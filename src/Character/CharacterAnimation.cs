/*
 * Declares the character animation states: an idle loop and King_Dance.
 */
namespace Game.Character
{
    public enum CharacterAnimation
    {
        Idle,
        King_Dance
    }
}
