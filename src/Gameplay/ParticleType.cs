/*
 * Lists particle effects; GameManager spawns Explosion when a building is destroyed.
 */
namespace Game.Gameplay
{
	public enum ParticleType
	{
		SplashDamage,
		Explosion
	}
}
