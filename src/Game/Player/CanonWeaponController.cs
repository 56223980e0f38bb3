/*
 * Exposes a muzzle Transform assigned in the inspector as a read-only property, so other code can
 * find the barrel position.
 */
using UnityEngine;

namespace Game.Player
{
    public class CanonWeaponController : MonoBehaviour
    {

        [SerializeField]
        private Transform _canonLocation;

        public Transform CanonLocation { get { return _canonLocation; } }
    }
}
