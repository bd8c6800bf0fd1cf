/*
 * Scene component holding an ordered environment list and a tunnel-transition switch. Awake
 * publishes the switch to Settings under two keys as runtime overrides. currentScene is the first
 * list entry, or WhimsyWoodsId when the list is empty. envCount is 1 while transitions are off;
 * otherwise it is the list size, which can be 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.LorleNex
{
    [System.Serializable]
    public class HLSetting : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; later instances keep running but never replace it.
        /// </summary>
        public static HLSetting Instacne;

        [System.Serializable]
        public enum Environment
        {
            None = 0,
            WhimsyWoodsId = 1,
            DarkForestId = 2,
            YellowBrickRoadId = 3,
            EmeraldCityId = 4
        }

        public bool env_tunneltransition_enable = false;
        public List<Environment> scenes = new List<Environment>();
        [HideInInspector]
        public Environment currentScene
        {
            get
            {
                if (scenes.Count > 0)
                {
                    return scenes[0];
                }
                else
                {
                    return Environment.WhimsyWoodsId;
                }
            }
        }
        public int envCount
        {
            get
            {
                if (!env_tunneltransition_enable)
                {
                    return 1;
                }
                return scenes.Count;
            }
        }

        void Awake()
        {
            if (!Instacne) Instacne = this;
            Settings.SetBool("envset-junction", env_tunneltransition_enable, Settings.SourcePriority.RuntimeOverride);
            Settings.SetBool("allow-environment-set-transition", env_tunneltransition_enable, Settings.SourcePriority.RuntimeOverride);
        }
    }
}
