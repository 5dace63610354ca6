/*
 * Drives an enemy through a state machine. It takes the first reachable destination from its
 * stats' priority list and walks the node path it gets back. On arrival it attacks a building,
 * walks off a map edge, or sleeps when nothing is reachable. Init must run first, and a subclass
 * must call UpdateEnemy every frame. Map changes arrive through OnMapUpdated, which may re-plan
 * the route; hits arrive through Damage, and the enemy's own blows come from an animation event.
 * The wave manager is told when the enemy is killed, escapes or enters the castle.
 */
using UnityEngine;

using Game.Data;
using Game.Gameplay;
using Game.Global;

namespace Game.Character {
    [DisallowMultipleComponent]
    public abstract class EnemyBase : MonoBehaviour
    {
        protected CharacterSetup characterSetup;

        protected float healthMax;
        protected float health;
        protected float speed;
        protected float damage;

        private string weaponName;
		/// <summary>
		/// This is the animator Speed value used while moving, derived from speed in Init.
		/// </summary>
		private float animRunValue;

		/// <summary>
		/// Seconds the body stays in the Dead state before the kill is reported.
		/// </summary>
		private float showDeadTime = 2.0f;
        private DestinationType currentDestination;
        /// <summary>
        /// Path nodes are indexed by currentNodeTarget. An index of 0 means the path is not set up
        /// yet; an index past the end means it is finished.
        /// </summary>
        private Node[] currentPathNodes;
        private int currentNodeTarget;
        private Vector3 targetPosition;
        private BuildingBase targetBuilding;
        /// <summary>
        /// This stays true until the enemy reaches its attack spot. After that, Attack stops moving
        /// it, and hits come only from AnimEvent.
        /// </summary>
        private bool moveCloser;

        private EnemyState currentEnemyState;

        /// <summary>
        /// This offset is added to every waypoint, so each enemy walks its own line through the
        /// tile centres.
        /// </summary>
        private Vector3 offsetTilePosition;

        private EnemyStatsData statsData;
        private WorldBuilder worldBuilder;
        private WaveManager waveManager;
        private GameManager gameManager;
        private WeaponData weapon;
        private bool isMelee;

        public void Init(float level, EnemyStatsData data, GameManager gameManager)
        {
            this.gameManager = gameManager;
            worldBuilder = gameManager.WorldBuilder;
            waveManager = gameManager.WaveManager;

            characterSetup = GetComponent<CharacterSetup>();
            statsData = data;
            weapon = statsData.Weapons.GetRandomMember();
            // A weapon with no projectile counts as melee. AnimEvent then damages the building
            // directly instead of firing.
            isMelee = weapon.Projectile == null;
            characterSetup.Animator.SetInteger("AttackType", (int)weapon.AttackAnimation);
            GameObject randomWeapon = weapon.Weapons.GetRandomMember();
            weaponName = randomWeapon.name;
            Instantiate(randomWeapon, characterSetup.Hand, false);

            // Each component falls in [-5, 5), drawn once per enemy.
            offsetTilePosition = new Vector3(-5 + 10.0f * Random.value, 0, -5 + 10.0f * Random.value);

            // The level is evaluated on each stat curve, and the result blends min to max. For
            // example, MinHealth 100, MaxHealth 300 and a curve value of 0.5 give 200. Mathf.Lerp
            // clamps the blend to [0, 1].
            healthMax = health = Mathf.Lerp(data.MinHealth, data.MaxHealth, data.Health.Evaluate(level));
            speed = Mathf.Lerp(data.MinSpeed, data.MaxSpeed, data.Speed.Evaluate(level));
            damage = Mathf.Lerp(data.MinDamage, data.MaxDamage, data.Damage.Evaluate(level));

	        // For example, speed 2 gives 0.1 + 0.5 = 0.6, and any speed of 3.6 or more gives 1.
	        animRunValue = Mathf.Clamp01(0.1f + speed / 4.0f);
        }

        protected void UpdateEnemy()
        {
            switch (currentEnemyState)
            {
                case EnemyState.Exit:
                    Exit();
                    break;
                case EnemyState.Sleep:
                    Sleep();
                    break;
                case EnemyState.Travel:
                    Travel();
                    break;
                case EnemyState.Attack:
                    Attack();
                    break;
                case EnemyState.Dead:
                    Dead();
                    break;

            }
        }

        private void Dead()
        {
	        // The kill is reported only after the countdown ends, so the death animation stays on
	        // screen meanwhile.
	        if (showDeadTime <= 0.0f)
	        {
		        waveManager.EnemyKilled(this);
	        }
	        else
	        {
		        showDeadTime -= Time.deltaTime;
	        }
        }

        private void Travel()
        {
            // With no path, or every node passed, the enemy re-plans. UpdateAI sets the next
            // state, and the enemy stands still for this frame.
            if (currentPathNodes == null || currentNodeTarget >= currentPathNodes.Length)
            {
                UpdateAI();
                characterSetup.Animator.SetFloat("Speed", 0.0f);
            }
            else
            {
	            // process path
	            if (currentNodeTarget == 0)
	            {
		            if (currentPathNodes.Length >= 2) // skip the start node if the path has two or more nodes
		            {
			            currentNodeTarget++;
			            targetPosition = currentPathNodes[currentNodeTarget].GetWorldPosition() + offsetTilePosition;
		            }
		            else if (currentPathNodes.Length == 1) // just go to the last path
		            {
			            currentNodeTarget = 0;
			            // The enemy already stands on the only node, so there is nothing to walk
			            // and arrival is handled at once.
			            if (transform.position.GetNode().Equals(currentPathNodes[currentNodeTarget]))
			            {
				            characterSetup.Animator.SetFloat("Speed", 0.0f);
				            Arrived();
				            return;
			            }

			            // A one-node path is rebuilt as [current node, target]. The advance logic
			            // below can then walk it from index 1, like any longer path.
			            Node tempNode = currentPathNodes[currentNodeTarget];
			            currentPathNodes = new Node[2];
			            currentPathNodes[0] = transform.position.GetNode();
			            currentPathNodes[1] = tempNode;
			            currentNodeTarget++;
			            targetPosition = currentPathNodes[currentNodeTarget].GetWorldPosition() + offsetTilePosition;
		            }
		            else
		            {
			            characterSetup.Animator.SetFloat("Speed", 0.0f);
			            return;
		            }

		            // Setting up the first target uses the whole frame, and movement starts on the
		            // next call.
		            return;
	            }

	            characterSetup.Animator.SetFloat("Speed", animRunValue);

                // normal update
                Vector3 diff = targetPosition - transform.position;
                // This step follows the full 3D difference, so height gaps are closed too.
                transform.position = transform.position + diff.normalized * (speed * Time.deltaTime);

                // Y is zeroed only after moving. This makes the facing and the arrival test
                // horizontal.
                diff.y = 0;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(diff), Time.deltaTime * 4);

                // The test passes within 1 unit horizontally. It is measured before this frame's
                // step.
                if (diff.sqrMagnitude < 1.0f)
                {
                    currentNodeTarget++;

                    if (currentNodeTarget < currentPathNodes.Length)
                    {
                        Node path = currentPathNodes[currentNodeTarget];
                        targetPosition = path.GetWorldPosition() + offsetTilePosition;
                    }
                    else
                    {
                        Arrived();
                    }
                }
            }
        }

        private void Arrived()
        {
            switch (currentDestination)
            {
                case DestinationType.Escape:
                    // Escape counts only when the path ends on the last row, and Castle only when
                    // it ends on row 0. Otherwise the state stays Travel, and the cleared path
                    // makes the next Travel call re-plan.
                    if (currentPathNodes[currentPathNodes.Length - 1].y == worldBuilder.WorldHeight - 1)
                    {
                        currentEnemyState = EnemyState.Exit;
                    }
                    break;
                case DestinationType.Castle:
                    if (currentPathNodes[currentPathNodes.Length - 1].y == 0)
                    {
                        currentEnemyState = EnemyState.Exit;
                    }
                    break;
                case DestinationType.Building:
                    // If no building is within reach of the final node, the state stays Travel and
                    // the enemy re-plans next frame.
                    targetBuilding = worldBuilder.GetBuildingWithinReach(currentPathNodes[currentPathNodes.Length - 1]);
                    moveCloser = true;
                    if (targetBuilding != null)
                        currentEnemyState = EnemyState.Attack;
                    break;
            }

            currentPathNodes = null;
        }

        private void Attack()
        {
            // Make sure they don't get stuck
            if (targetBuilding == null || targetBuilding.CurrentHealth <= 0.0f)
            {
                // A missing or destroyed target sends the enemy back to planning, so it never
                // waits on a dead building.
                UpdateAI();
            }
            else if (moveCloser)
            {
				if (isMelee)
				{
					Node enemyNode = transform.position.GetNode();
					Node buildingNode = targetBuilding.transform.position.GetNode();
					// This is the raw tile difference and is not normalized. A building one tile
					// north gives (0, 0, 1), so the spot is 2.5 units north of the tile centre; a
					// building two tiles away gives 5 units.
					Vector3 direction = new Vector3((buildingNode.x - enemyNode.x), 0, (buildingNode.y - enemyNode.y));
					// The enemy walks to the side of its own tile that faces the building, 2.5 units
					// from the tile's centre, and attacks from there.
					Vector3 targetPos = enemyNode.GetWorldPosition() + direction * 2.5f;
					
					// The squared distance must be below 3, which means within about 1.73 units.
					if (Vector3.SqrMagnitude(transform.position - targetPos) < 3.0f)
					{
						characterSetup.Animator.SetBool("Attack", true);
						characterSetup.Animator.SetFloat("Speed", 0.0f);
						// From here on, this method does nothing until the target is gone. The
						// Attack animation drives hits through AnimEvent.
						moveCloser = false;
						Vector3 targetDir = targetBuilding.transform.position - transform.position;
                                targetDir.y = 0;
                                transform.rotation = Quaternion.LookRotation(targetDir);
					}
					else
					{
						characterSetup.Animator.SetFloat("Speed", animRunValue);
						transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
						transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 4);
					}
				}
                else
                {
                    Vector3 diff = targetBuilding.transform.position - transform.position;
                    // A ranged attacker stops within about 9.5 units (sqrt 90) of the building's
                    // position, measured in 3D.
                    if (diff.sqrMagnitude < 90)
                    {
						characterSetup.Animator.SetBool("Attack", true);
						characterSetup.Animator.SetFloat("Speed", 0.0f);
						transform.LookAt(targetBuilding.transform.position);
						moveCloser = false;
                    }
						else
						{
							characterSetup.Animator.SetFloat("Speed", animRunValue);
							transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(diff), Time.deltaTime * 4);
							transform.position = Vector3.MoveTowards(transform.position, targetBuilding.transform.position, speed * Time.deltaTime);
						}
                }
            }
        }

        private void Exit()
        {
            Vector3 dir;

			// Escape walks toward +z and Castle walks toward -z, matching the rows that Arrived
			// checks.
			if (currentDestination == DestinationType.Escape)
				dir = Vector3.forward;
            else
                dir = Vector3.back;

			characterSetup.Animator.SetFloat("Speed", animRunValue);
			transform.position = transform.position + dir * (speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 4);

            if (currentDestination == DestinationType.Escape)
            {
                // Past the far edge of the map in world units.
                if (transform.position.z > worldBuilder.WorldHeight * WorldBuilder.TileScale)
                {
                    waveManager.EnemyEscaped(this);
                }
            }
            else
            {
                // More than one tile behind z = 0.
                if (transform.position.z < -WorldBuilder.TileScale)
                {
                    waveManager.EnemyEnterCastle(this);
                }
            }
        }

        public void Damage(float amount)
        {
            // Hits on a dead enemy are ignored, so the death sound, the animator flags and the
            // switch to Dead happen only once.
            if (health <= 0.0f)
                return;

            health -= amount;
			gameManager.PlaySfx(transform.position, SfxType.WeaponImpact);

			if (health <= 0.0f)
            {
				gameManager.PlaySfx(transform.position, SfxType.EnemyDie);
				// Health is clamped, so the Health property never reports a negative value.
				health = 0.0f;
                characterSetup.Animator.SetBool("Dead", true);
                characterSetup.Animator.SetBool("Attack", false);
                currentEnemyState = EnemyState.Dead;
            }
        }

        /// <summary>
        /// The enemy leaves this state only when OnMapUpdated re-plans or Damage kills it, because
        /// UpdateEnemy never re-plans from Sleep.
        /// </summary>
        private void Sleep() {

	        characterSetup.Animator.SetFloat("Speed", 0.0f);

        }

        private void UpdateAI()
        {
            // Attack is cleared even when the enemy will attack again, so the animation restarts
            // from the new plan.
            characterSetup.Animator.SetBool("Attack", false);
            Node startNode = transform.position.GetNode();

            // Priorities are tried in order, and the first non-empty path wins. If none is found,
            // currentDestination is left at the last priority tried.
            for (int i = 0; i < statsData.Priorities.Length; i++)
            {
                currentNodeTarget = 0;
                currentDestination = statsData.Priorities[i];
                currentPathNodes = worldBuilder.GetWaypointNodes(startNode, currentDestination);

                if (currentPathNodes != null && currentPathNodes.Length > 0)
                {
                    break;
                }
            }

            if (currentPathNodes == null || currentPathNodes.Length == 0)
            {
                currentEnemyState = EnemyState.Sleep;
            }
            else
            {
                currentEnemyState = EnemyState.Travel;
            }
        }

        public void OnMapUpdated(Node updatedNode)
        {
            if (currentEnemyState == EnemyState.Exit || currentEnemyState == EnemyState.Dead)
            {
                // Ignore all changes
                return;
            }

            // An attacking enemy re-plans only when the changed node is its own tile or the target
            // building's tile.
            if (currentEnemyState == EnemyState.Attack)
            {
                Node enemyNode = transform.position.GetNode();
                Node targetNode = targetBuilding.transform.position.GetNode();

                if (!updatedNode.Equals(enemyNode) &&
                    !updatedNode.Equals(targetNode))
                {
                    return;
                }
            }

            // In every other state, any map change triggers a re-plan, even in the middle of a
            // path.
            UpdateAI();

            if (currentPathNodes == null || currentPathNodes.Length == 0)
            {
                Node startNode = transform.position.GetNode();
                // The enemy has no path and stands on a blocked tile. It steps to a random
                // walkable neighbour; once it gets there, the emptied path makes it re-plan. If
                // there is no neighbour, it stays in Sleep.
                if (worldBuilder.Blocked(startNode))
                {
                    // Emergency routing

                    Node[] neighbours = worldBuilder.GetNeigboursWalkableNodes(startNode);
                    if (neighbours.Length > 0)
                    {
                        currentPathNodes = new Node[2];

                        currentPathNodes[0] = startNode;
                        currentPathNodes[1] = neighbours.GetRandomMember();
                        currentNodeTarget = 0;

                        currentEnemyState = EnemyState.Travel;
                    }
                }
            }
        }

        /// <summary>
        /// Unity calls this by name from animation events. Only the "attack" event deals damage,
        /// and it does nothing once the target is cleared.
        /// </summary>
        private void AnimEvent(string animID) {
            if (animID == "attack")
            {
	            if (targetBuilding != null)
	            {
		            if (isMelee)
		            {
			            targetBuilding.Damage(damage);
		            }
		            else
		            {
						// The projectile is spawned under this enemy's parent, and Init starts it
						// at the hand's position.
						EnemyProjectile projectile = Instantiate(weapon.Projectile, transform.parent, false);
						projectile.Init(characterSetup.Hand.position, targetBuilding, damage);
		            }
	            }
            }
        }

        public float Health
        {
            get { return health; }
        }

        public float HealthMax
        {
            get { return healthMax; }
        }

        public string CharacterName
        {
            get { return characterSetup.CharacterName; }
        }

        public string WeaponName
        {
            get { return weaponName; }
        }
    }
}
