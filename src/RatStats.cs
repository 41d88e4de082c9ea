/// <summary>
/// The rat's movement stats: stamina in seconds of sprint, sprint speed factor and jump speed.
/// </summary>
public class RatStats
{
    public float stamina_time = 3f;
    public float accel_speed_mult = 1.5f;
    public float jump_speed = 10f;
}
