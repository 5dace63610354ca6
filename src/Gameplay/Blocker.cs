/*
 * Weaponless building that creates and draws its range outline on Start.
 */
using UnityEngine;

namespace Game.Gameplay
{
	public class Blocker : BuildingBase
	{
		private void Start()
		{
			InitRangeLine();
			UpdateRangeLine();
		}
	}
}
