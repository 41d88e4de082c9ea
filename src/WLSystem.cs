using UnityEngine;

/// <summary>
/// The level's win/lose state.
/// </summary>
public class WLSystem : MonoBehaviour
{
    public bool Dead { get; set; }

    public bool Win { get; set; }

    public bool Gameover => Dead || Win;
}
