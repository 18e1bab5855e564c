// Stand-in for the UniAndroidPermission plugin (Android runtime permissions), written from its callers in src: not that plugin. Nothing is granted unless the host part grants it.
using System;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using UnityEngine.Events;

public enum AndroidPermission
{
    CAMERA
}

public class UniAndroidPermission : Singleton<UniAndroidPermission>
{
    private static readonly HashSet<AndroidPermission> _granted = new HashSet<AndroidPermission>();

    /// <summary>Host part: what the player answers when asked.</summary>
    public static bool GrantWhenAsked;

    internal static void ResetForHost() { _granted.Clear(); GrantWhenAsked = false; }

    public static bool IsPermitted(AndroidPermission permission)
    {
        return _granted.Contains(permission);
    }

    /// <summary>Asks the player; the answer comes as one of the two callbacks.</summary>
    public static void RequestPremission(AndroidPermission permission, UnityAction onAllow, UnityAction onDeny)
    {
        if (GrantWhenAsked) _granted.Add(permission);
        if (_granted.Contains(permission)) onAllow(); else onDeny();
    }
}
