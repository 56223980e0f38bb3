/*
 * Drives an enemy's Animator: callers set its parameters to start attacking, stun or death, then
 * poll CheckDieFinish to learn when the death clip has played out. Awake must run before any other
 * method, because every call goes through the cached Animator, and Update reapplies the clip
 * speeds each frame.
 */
namespace Game.Enemies
{
	public class AnimEnemyController : UnityEngine.MonoBehaviour
	{
		private UnityEngine.Animator _animator;

		/// <summary>
		/// These multipliers are private and have no setter, so each stays at 1.0 unless this class
		/// itself changes them.
		/// </summary>
		private float _runSpeed = 1.0f;
		private float _stunSpeed = 1.0f;
		private float _attackSpeed = 1.0f;

		private void Awake()
		{
			_animator = this.GetComponent<UnityEngine.Animator>();
		}

		private void Update()
		{
			Game.Utils.AnimatorUtils.SetAnimationClipSpeed( _animator, GlobalConstants.Animations.Enemy.Names.Run, _runSpeed );
			Game.Utils.AnimatorUtils.SetAnimationClipSpeed( _animator, GlobalConstants.Animations.Enemy.Names.Stun, _stunSpeed );
			Game.Utils.AnimatorUtils.SetAnimationClipSpeed( _animator, GlobalConstants.Animations.Enemy.Names.Attacking, _attackSpeed );
			Game.Utils.AnimatorUtils.SetAnimationClipSpeed( _animator, GlobalConstants.Animations.Enemy.Names.Death, 1.0f );
		}

		/// <summary>
		/// Moves the enemy back to its parent's origin and clears the three flags, so a reused
		/// enemy carries no attack, stun or death flag over.
		/// </summary>
		public void Init()
		{
			this.transform.localPosition = UnityEngine.Vector3.zero;
			this.transform.localRotation = UnityEngine.Quaternion.identity;

			_animator.SetBool( GlobalConstants.Animations.Enemy.Params.Attacking, false );
			_animator.SetBool( GlobalConstants.Animations.Enemy.Params.Stun, false );
			_animator.SetBool( GlobalConstants.Animations.Enemy.Params.Death, false );
		}

		/// <summary>
		/// True only once layer 0 is in the Death state, has passed the end of the clip
		/// (normalizedTime above 1, for example 1.02), and is not blending between states.
		/// </summary>
		public bool CheckDieFinish()
		{
			return _animator.GetCurrentAnimatorStateInfo( 0 ).IsName( GlobalConstants.Animations.Enemy.Names.Death )
				&& _animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime > 1.0f 
				&& !_animator.IsInTransition( 0 );
		}

		public void StartAttacking()
		{
			_animator.SetBool( GlobalConstants.Animations.Enemy.Params.Attacking, true );
		}

		public void StartStun()
		{
			_animator.SetTrigger( GlobalConstants.Animations.Enemy.Params.Stun );
		}

		public void StartDeath()
		{
			_animator.SetTrigger( GlobalConstants.Animations.Enemy.Params.Death );
		}

		public void ApplyRootMotion( bool value )
		{
			_animator.applyRootMotion = value;
		}

		public void Stop()
		{
			_animator.Stop();
		}
	}	
}
