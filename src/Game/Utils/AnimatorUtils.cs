/*
 * Sets the animator's overall speed, but only while base layer 0 is in the named state.
 */
namespace Game.Utils {

    using UnityEngine;

    public class AnimatorUtils : MonoBehaviour {

        public static void SetAnimationClipSpeed(Animator animator, string name, float speed) {
            if(animator.GetCurrentAnimatorStateInfo(0).IsName(name)) {
                animator.speed = speed;
            }
        }
    }
}
