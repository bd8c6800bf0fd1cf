/*
 * Initializes the RiseSdk singleton when this object awakes.
 */
using UnityEngine;
using Assets.Scripts.LorleNex;

namespace Assets.Scripts.LorleNex
{
    public class InitSDK : MonoBehaviour
    {
        void Awake()
        {
            RiseSdk.Instance.Init();
        }
    }
}
