/*
 * The concrete enemy type, which runs the shared enemy state machine once per frame.
 */
using UnityEngine;

namespace Game.Character
{
    class Grunt : EnemyBase
    {
        private void Update()
        {
            UpdateEnemy();
        }
    }
}
