// Stand-ins for the third-party assets the scripts use: the on-screen controls (CnControls), the
// tween library (iTween), the first-person controller of the standard assets, and the ad layer
// (MyAdsManager), which shows nothing and logs each request.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, (bool pressed, int frame)> buttons = new Dictionary<string, (bool, int)>();

        public static float GetAxis(string name)
        {
            return axes.TryGetValue(name, out var v) ? v : 0f;
        }

        public static bool GetButton(string name)
        {
            return buttons.TryGetValue(name, out var b) && b.pressed;
        }

        // Down and Up are true only in the frame of the change.
        public static bool GetButtonDown(string name)
        {
            return buttons.TryGetValue(name, out var b) && b.pressed && b.frame == Time.frameCount;
        }

        public static bool GetButtonUp(string name)
        {
            return buttons.TryGetValue(name, out var b) && !b.pressed && b.frame == Time.frameCount;
        }

        // For the host, as the on-screen controls would set them; a change counts for the next frame.
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void SetButton(string name, bool pressed)
        {
            if (GetButton(name) != pressed)
            {
                buttons[name] = (pressed, Time.frameCount + 1);
            }
        }

        internal static void Clear()
        {
            axes.Clear();
            buttons.Clear();
        }
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
    }
}

// Turns its object by amount in full turns (x 360 degrees) over time.
public class iTween : MonoBehaviour
{
    private Vector3 amount;
    private float time, elapsed;

    public static void RotateBy(GameObject target, Vector3 amount, float time)
    {
        if (time <= 0f)
        {
            target.transform.Rotate(amount * 360f);
            return;
        }
        var tween = target.AddComponent<iTween>();
        tween.amount = amount;
        tween.time = time;
    }

    private void Update()
    {
        float dt = Mathf.Min(Time.deltaTime, time - elapsed);
        elapsed += dt;
        transform.Rotate(amount * 360f * dt / time);
        if (elapsed >= time)
        {
            Destroy(this);
        }
    }
}

public enum MyAdsTypes
{
    BANNER,
    INTERSTITIAL
}

public class MyAdsManager
{
    public static MyAdsManager Instance { get; } = new MyAdsManager();

    public void ShowAd(MyAdsTypes type, string placement)
    {
        Debug.Log("ad: " + type + " " + placement);
    }

    public void onExit()
    {
        Debug.Log("ad: exit");
    }
}
