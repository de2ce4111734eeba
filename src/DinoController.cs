/*
 * Runs one dinosaur's AI as a state machine with roaming, eating, chasing, attacking and dead
 * states, driven from Update through a NavMeshAgent and Animator. Each controller has its own
 * state instances, so per-state timers belong to one dino. Damage and sight of the local player
 * move it into chasing. Closing within AttackDistance switches it to attacking, and health at or
 * below zero switches it to dead. ChangeState runs OnExit of the old state and OnEnter of the new
 * one, and does nothing if the state is unchanged.
 */
using UltimateSurvival;
using UltimateSurvival.AI;
using UnityEngine;
using UnityEngine.AI;

public class DinoController : MonoBehaviour {

	public int SerializationId { get; set; }

    public float AttackInterval = 1f;
    public float AttackAngle;
	public float AttackRotationSpeed = 1f;
	public float AttackDistance = 3f;
	public float Damage = 10f;
	public float SightDistance = 10f;
	public float TimeToDestroyAfterDeath = 60f;
	public float DistanceToStopChasing = 40f;
	public float MinimalChaseDuration = 30f;
	public float EatingProbability = 0.3f;
	public bool CanEat;

	[SerializeField]
	private float m_Health = 100f;
	public float Health
	{
		get { return m_Health; }
		set { m_Health = value; }
	}

	public AudioClip[] AttackSounds;
	public AudioClip[] DeathSounds;

	/// <summary>
	/// Base for the states; every hook defaults to doing nothing.
	/// </summary>
	private abstract class AIState {
		public virtual void OnEnter (DinoController dino)
		{
		}

		public virtual void OnUpdate (DinoController dino)
		{
		}

		public virtual void OnExit (DinoController dino)
		{
		}

		public virtual void OnHit (DinoController dino)
		{
		}
	}

	private class Roaming : AIState
	{
		private float m_EnterTime;
		/// <summary>
		/// True until the first exit, so the sight check runs at once on the first entry and
		/// afterwards waits 3 seconds after each entry.
		/// </summary>
		private bool m_First = true;

		public override void OnEnter (DinoController dino)
		{
			dino.m_Animator.SetBool (s_RunAnimHash, false);
			m_EnterTime = Time.time;
		}

		public override void OnHit (DinoController dino)
		{
			dino.ChangeState (dino.ChasingState);
		}

		public override void OnUpdate (DinoController dino)
		{
			var agent = dino.m_NavMeshAgent;

			// Check if player is in sight
			if (Time.time > m_EnterTime + 3f || m_First) {
				// Sees the player only when the player is alive, within SightDistance and in the
				// half-space in front (positive dot product with forward).
				if (!dino.PlayerDead &&
				    dino.SqrDistanceToPlayer < dino.SightDistance * dino.SightDistance
				    && Vector3.Dot (dino.transform.forward, dino.m_Player.transform.position - dino.transform.position) > 0f) {
					dino.ChangeState (dino.ChasingState);
					return;
				}
			}

			dino.m_Animator.SetBool (s_WalkAnimHash, agent.velocity.sqrMagnitude > 0.1f);

			// With no path, or once inside the stopping distance, either starts eating with
			// probability EatingProbability or picks a random point within 30 units, snapped onto
			// the NavMesh within 30 units. If no NavMesh point is found, it tries again next
			// frame.
			if (!agent.hasPath || agent.remainingDistance <= agent.stoppingDistance) {
				// Reached destination, set new one
				if (dino.CanEat && Random.value <= dino.EatingProbability) {
					dino.ChangeState (dino.EatingState);
				} else {
					var posNav = dino.transform.position + Random.insideUnitSphere * 30f;
					NavMeshHit hit;
					if (NavMesh.SamplePosition (posNav, out hit, 30f, NavMesh.AllAreas)) {
						agent.SetDestination (hit.position);
					}
				}
			}
		}

		public override void OnExit (DinoController dino)
		{
			m_First = false;
			dino.m_Animator.SetBool (s_WalkAnimHash, false);
			dino.m_Animator.SetBool (s_RunAnimHash, false);
		}
	}



	private class Eating : AIState
	{
		private float m_FinishTime;

		public override void OnEnter (DinoController dino)
		{
			// Eats for a random 3 to 15 seconds. It stops early if the player comes within 10
			// units (100 squared).
			m_FinishTime = Time.time + Random.Range (3f, 15f);
			dino.m_Animator.SetBool ("Eat", true);
		}

		public override void OnHit (DinoController dino)
		{
			dino.ChangeState (dino.ChasingState);
		}

		public override void OnUpdate (DinoController dino)
		{
			if (Time.time >= m_FinishTime || dino.SqrDistanceToPlayer < 100f) {
				dino.ChangeState (dino.RoamingState);
			}
		}

		public override void OnExit (DinoController dino)
		{
			dino.m_Animator.SetBool ("Eat", false);
		}
	}

	private class Chasing : AIState
	{
		private float m_OriginalSpeed;
		private float m_EnterTime;
		private float m_LastMovementTime;

		public override void OnEnter (DinoController dino)
		{
			m_OriginalSpeed = dino.m_NavMeshAgent.speed;
			// Runs at 1.5 times the stored speed; OnExit restores the stored value.
			dino.m_NavMeshAgent.speed = m_OriginalSpeed * 1.5f;
			dino.m_Animator.SetBool (s_WalkAnimHash, false);

			m_EnterTime = Time.time;
			m_LastMovementTime = Time.time;
		}

		public override void OnUpdate (DinoController dino)
		{
			// Update last time of movement
			if (dino.m_NavMeshAgent.velocity.sqrMagnitude >= 0.1f * 0.1f) {
				m_LastMovementTime = Time.time;
			}

			dino.m_NavMeshAgent.SetDestination (dino.m_Player.transform.position);

			if (dino.PlayerDead) {
				dino.ChangeState (dino.RoamingState);

				return;
			}

			// Stop chasing if distance from the dino to player is more than [DistanceToStopChasing]
			if (dino.SqrDistanceToPlayer >= dino.DistanceToStopChasing * dino.DistanceToStopChasing &&
			    Time.time > m_EnterTime + dino.MinimalChaseDuration) {
				dino.ChangeState (dino.RoamingState);

				return;
			}

			// Do not chase if stopped moving for 3 seconds, go back to roaming state to avoid getting dino stuck
			if (Time.time > m_LastMovementTime + 3f) {
				dino.ChangeState (dino.RoamingState);

				return;
			}

			// Attack if close to player
			if (dino.m_NavMeshAgent.remainingDistance <= dino.m_NavMeshAgent.stoppingDistance) {
				if (dino.SqrDistanceToPlayer <= dino.AttackDistance * dino.AttackDistance) {
					dino.ChangeState (dino.AttackingState);

					return;
				}
			}

			dino.m_Animator.SetBool (s_RunAnimHash, dino.m_NavMeshAgent.velocity.sqrMagnitude > 0.1f);
		}

		public override void OnExit (DinoController dino)
		{
			dino.m_NavMeshAgent.speed = m_OriginalSpeed;
			dino.m_Animator.SetBool (s_RunAnimHash, false);
		}
	}

	private class Attacking : AIState
	{
		private float m_LastAttackTime;

		public override void OnEnter (DinoController dino)
		{
			dino.m_Animator.SetBool (s_WalkAnimHash, false);
			dino.m_Animator.SetBool (s_RunAnimHash, false);

			m_LastAttackTime = Time.time;
		}

		public override void OnUpdate (DinoController dino)
		{
			if (dino.PlayerDead) {
				dino.ChangeState (dino.RoamingState);

				return;
			}

			if (dino.SqrDistanceToPlayer > dino.AttackDistance * dino.AttackDistance) {
				dino.ChangeState (dino.ChasingState);

				return;
			}

			var toPlayer = dino.m_Player.transform.position - dino.transform.position;
			// Flattens the direction so the dino only turns about the vertical axis. AttackAngle
			// then adds a yaw offset.
			toPlayer.y = 0;
			var targetRot = Quaternion.LookRotation (toPlayer);
			if (dino.AttackAngle != 0) {
				targetRot *= Quaternion.Euler (0, dino.AttackAngle, 0);
			}
			dino.transform.rotation = Quaternion.Lerp (dino.transform.rotation, targetRot,
                Time.deltaTime * dino.AttackRotationSpeed);

			// Strikes at most once per AttackInterval seconds.
			if (Time.time > m_LastAttackTime + dino.AttackInterval) {
				// Check if player is behind low wall, do not attack
				var blocked = false;
				RaycastHit hit;
				var playerPos = dino.m_Player.transform.position;
				var dinoPos = dino.transform.position;
				// Casts a line between points 1 unit above the player and the dino on the Default
				// layer. Any hit collider without a HitBox, such as a wall, blocks the strike,
				// while the dino's own hitboxes do not.
				if (Physics.Linecast (playerPos + Vector3.up, dinoPos + Vector3.up, out hit, dino.m_DefaultLayerMask)) {
					if (!hit.collider.GetComponent<HitBox> ()) {
						blocked = true;
					}
				}

				if (!blocked) {
					dino.m_Animator.SetTrigger (s_AttackAnimHash);
					dino.PlayAttackSound ();

					m_LastAttackTime = Time.time;

					dino.m_Player.ChangeHealth.Try (new HealthEventData (-dino.Damage));
				}
			}

			// Attack again if didn't play last attack animation
			if (Time.time > m_LastAttackTime + 3 * dino.AttackInterval) {
				dino.ChangeState (dino.ChasingState);
			}
		}
	}

	private class Dead : AIState {
		public override void OnEnter (DinoController dino)
		{
			// The loot component is enabled only on death, after Start disabled it.
			var lootObject = dino.GetComponentInChildren<LootObject> ();
			if (lootObject) {
				lootObject.enabled = true;
			}

			dino.GetComponentInParent<AIGroup> ().OnDeath (dino);

			Destroy (dino.gameObject, dino.TimeToDestroyAfterDeath);

			// A dino that dies more than one frame after being enabled plays the death animation
			// and sound. One already dead at enable, as from a loaded save, jumps straight to the
			// end of the Die clip.
			if (Time.frameCount > dino.m_EnableFrame + 1) {
				dino.m_Animator.SetTrigger ("Die");
				dino.m_NavMeshAgent.enabled = false;

				dino.PlayDeathSound ();
			} else {
				dino.m_Animator.Play ("Die", 0, 1f);
			}
		}
	}

	private readonly Eating EatingState = new Eating ();
	private readonly Roaming RoamingState = new Roaming ();
	private readonly Chasing ChasingState = new Chasing ();
	private readonly Attacking AttackingState = new Attacking ();
	private readonly Dead DeadState = new Dead ();

	private AIState m_CurrentState;

	/// <summary>
	/// Bit mask of the Default layer, used by the attack line cast.
	/// </summary>
	private int m_DefaultLayerMask;
	/// <summary>
	/// Frame of the last OnEnable, used by Dead to tell a fresh death from a dino loaded already
	/// dead.
	/// </summary>
	private int m_EnableFrame;

	/// <summary>
	/// Animator parameter hashes shared by all dinos and filled once in Start.
	/// </summary>
	private static int s_WalkAnimHash;
	private static int s_RunAnimHash;
	private static int s_AttackAnimHash;

	private Animator m_Animator;
	private PlayerEventHandler m_Player;
	private NavMeshAgent m_NavMeshAgent;
	private AudioSource m_Audio;

	private void Start ()
	{
        var lootObject = GetComponentInChildren<LootObject>();
        if (lootObject)
        {
            lootObject.enabled = false;
        }

		m_Audio = GetComponent<AudioSource> ();
		m_DefaultLayerMask = 1 << LayerMask.NameToLayer ("Default");

		// A zero attack hash means the hashes have not been computed yet.
		if (s_AttackAnimHash == 0) {
			s_AttackAnimHash = Animator.StringToHash ("Attack");
			s_RunAnimHash = Animator.StringToHash ("Run");
			s_WalkAnimHash = Animator.StringToHash ("Walk");
		}

		// The upper bound of the integer Random.Range is exclusive, so int.MaxValue itself never
		// comes up.
		SerializationId = Random.Range (int.MinValue, int.MaxValue);

		m_NavMeshAgent = GetComponent<NavMeshAgent> ();
		// Stopping 0.5 units inside AttackDistance (2.5 for the default of 3) leaves the dino
		// within attack range when the agent halts.
		m_NavMeshAgent.stoppingDistance = AttackDistance - 0.5f;

		// The first state only needs the Animator, which OnEnable has already fetched. m_Player is
		// set after this call and before the first Update.
		ChangeState (RoamingState);

		m_Player = GameController.LocalPlayer;


		AIDistanceDisabler.Instance.AddAI(gameObject);
	}

	private void OnEnable ()
	{
		m_EnableFrame = Time.frameCount;

		if (m_Animator == null) {
			m_Animator = GetComponent<Animator> ();
		}

		// If save was loaded and dino was enabled, it is most probably dead
		if (m_Health <= 0f) {
			m_Animator.Play ("Die", 0, 1f);
		}
	}

	private void OnDestroy()
	{
		if (AIDistanceDisabler.Instance)
		{
			AIDistanceDisabler.Instance.RemoveAI(gameObject);
		}
	}

	/// <summary>
	/// Each call picks one clip at random from the array.
	/// </summary>
	void PlayDeathSound ()
	{
        var clip = DeathSounds[Random.Range(0, DeathSounds.Length)];
        m_Audio.PlayOneShot(clip);
	}

	void PlayAttackSound ()
	{
        var clip = AttackSounds[Random.Range(0, AttackSounds.Length)];
        m_Audio.PlayOneShot(clip);
	}

	/// <summary>
	/// Squared distance, so callers compare against squared thresholds and avoid a square root.
	/// </summary>
	private float SqrDistanceToPlayer {
		get {
			return (m_Player.transform.position - transform.position).sqrMagnitude;
		}
	}

	private bool PlayerDead
	{
		get { return m_Player.Health.Get() <= 0f; }
	}

	private void Update ()
	{
		// Destroy if dead
		if (m_Health <= 0f) {
			// Once health is at or below zero this runs every frame. ChangeState makes repeats do
			// nothing, so Dead.OnEnter runs once.
			ChangeState (DeadState);
		}

		m_CurrentState.OnUpdate (this);
	}

	public void TakeDamage (float damage)
	{
		// The value is added, so callers pass a negative amount to lower health. The current state
		// then reacts, and roaming or eating dinos start chasing.
		m_Health += damage;

		m_CurrentState.OnHit (this);
	}

	private void ChangeState (AIState newState)
	{
		if (m_CurrentState == newState)
			return;

		if (m_CurrentState != null) {
			m_CurrentState.OnExit (this);
		}

		m_CurrentState = newState;
		m_CurrentState.OnEnter (this);
	}
}
