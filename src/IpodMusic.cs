using System.Runtime.InteropServices;
using UnityEngine;

public class IpodMusic {

#if UNITY_IOS && !UNITY_EDITOR
    [DllImport("__Internal")]
    public static extern bool _getIsIpodMusicPlaying();
#endif

    public static bool IsIpodMusicPlaying(){
#if UNITY_IOS && !UNITY_EDITOR
        return _getIsIpodMusicPlaying();
#else
        return false;
#endif
    }
}
