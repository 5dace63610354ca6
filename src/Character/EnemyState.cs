namespace Game.Character
{
    /// <summary>
    /// Travel comes first: a new enemy starts in it and plans its path.
    /// </summary>
    public enum EnemyState
    {
        Travel,
        Sleep,
        Attack,
        Exit,
        Dead
    }
}
