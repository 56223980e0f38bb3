/*
 * Turns the object once, at Start, to face the player; later movement isn't followed.
 */
using UnityEngine;
using Game.Managers;
using Game.Utils;

public class BasicBillboard : MonoBehaviour
{
    private void Start()
    {
        gameObject.transform.LookAt(Singleton<LevelManager>.Instance.PlayerController.transform);
    }
}
