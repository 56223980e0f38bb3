/*
 * Drives the player weapon's Animator. Init derives clip speeds from the current weapon's DPS and
 * reload time, and Update writes those speeds into the clips every frame through AnimatorUtils.
 * The Start and Stop methods toggle the Shooting and Reloading bool parameters. Until Init runs,
 * every speed stays at 1.
 */
using UnityEngine;

namespace Game.Player
{
    public class AnimWeaponController : MonoBehaviour
    {

        private Animator _animator;
        [SerializeField]
        private float _DPSFactor = 0.5f;

        private float _reloadInSpeed = 1;
        private float _reloadOutSpeed = 1;
        private float _shootSpeed = 1;

        void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        void Update()
        {
            // The speeds are re-applied every frame, so values set later by Init take effect. Idle
            // stays at 1.
            Game.Utils.AnimatorUtils.SetAnimationClipSpeed(_animator, GlobalConstants.Animations.Player.Names.Idle, 1);
            Game.Utils.AnimatorUtils.SetAnimationClipSpeed(_animator, GlobalConstants.Animations.Player.Names.Shooting, _shootSpeed);
            Game.Utils.AnimatorUtils.SetAnimationClipSpeed(_animator, GlobalConstants.Animations.Player.Names.ReloadIN, _reloadInSpeed);
            Game.Utils.AnimatorUtils.SetAnimationClipSpeed(_animator, GlobalConstants.Animations.Player.Names.ReloadOUT, _reloadOutSpeed);
        }

        public void Init()
        {
            // For example, DPS 4 times 0.5 gives speed 2, so the shooting clip plays twice as
            // fast.
            _shootSpeed = Game.Utils.Singleton<Game.Managers.LevelManager>.Instance.PlayerController.WeaponController.DPS * _DPSFactor;
            // The reload is split into an in half and an out half. Each speed is the clip's
            // nominal duration divided by half the reload time. A 1-second clip with a 4-second
            // reload plays at 0.5 and so lasts 2 seconds.
            _reloadInSpeed = GlobalConstants.Animations.Player.Duration.ReloadINDuration / (Game.Utils.Singleton<Game.Managers.LevelManager>.Instance.PlayerController.WeaponController.ReloadTime / 2);
            _reloadOutSpeed = GlobalConstants.Animations.Player.Duration.ReloadOUTDuration / (Game.Utils.Singleton<Game.Managers.LevelManager>.Instance.PlayerController.WeaponController.ReloadTime / 2);
        }

        public void StartShooting()
        {
            _animator.SetBool(GlobalConstants.Animations.Player.Params.Shooting, true);
        }

        public void StopShooting()
        {
            _animator.SetBool(GlobalConstants.Animations.Player.Params.Shooting, false);
        }


        public void StartReloading()
        {
            _animator.SetBool(GlobalConstants.Animations.Player.Params.Reloading, true);
        }

        public void StopReloading()
        {
            _animator.SetBool(GlobalConstants.Animations.Player.Params.Reloading, false);
        }
    }
}
