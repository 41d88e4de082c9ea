/*
 * Aims a camera transform at world points and restores the local rotation it had at Start.
 */
using UnityEngine;

public class NPCCamera : MonoBehaviour {
    public enum State
    {
        Normal,
        Approx
    }

    public Vector3 init_cam_angle;
    public float approx_cam_angle;
    State state;

	void Start () {
        state = State.Normal;
        // Captured at Start so that Reset can restore it.
        init_cam_angle = transform.localRotation.eulerAngles;
	}

	void Update () {
		
	}

    public void SetTarget(Vector3 target)
    {
        transform.LookAt(target);
    }

    public void Reset()
    {
        transform.localRotation = Quaternion.Euler(init_cam_angle);
    }

    public void Rotate(State _state)
    {

    }
}
