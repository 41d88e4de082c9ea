/*
 * Each frame, eases a camera that sits under the Rat toward one of three local poses. These are an
 * acceleration pose, an eating pose turned 180 degrees to face back, or the resting pose when
 * neither state applies.
 */
using UnityEngine;

public class OrbitCamera : MonoBehaviour
{
	private Rat target;

	private float _rotY;
	private Vector3 _offset;
	[SerializeField]
	private float _init_angle;
	private Vector3 _init_offset;
	[SerializeField]
	private float _accel_angle;
	[SerializeField]
	private Vector3 _accel_offset;
	[SerializeField]
	private float _eat_angle;
	[SerializeField]
	private Vector3 _eat_offset;

	public float speed;

	void Start()
	{
		print("start orbit cam");
		target = GetComponentInParent<Rat>();
		// The resting position is not serialized, so it is fixed here.
		_init_offset = new Vector3(0f, 1.86f, -4.0f);
	}

	void LateUpdate ()
	{
		if(target.accel.is_acceled==true)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, _accel_offset, speed*Time.deltaTime);
			// Only the x of the eased Euler angles is kept, so the camera pitches while yaw and
			// roll stay pinned.
			transform.localRotation = Quaternion.Euler(Vector3.MoveTowards(transform.localRotation.eulerAngles, Quaternion.Euler(_accel_angle,0.0f,0.0f).eulerAngles, 
			speed*Time.deltaTime).x, 0.0f, 0.0f);
		}
		if(target.is_eating==true)
		{
			// When the Rat is accelerating and eating at once, both blocks run, and this later one
			// sets the final pose.
			float added_speed=(target.accel.is_acceled==true)?8.0f*speed : 4.0f*speed;
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, _eat_offset, added_speed*Time.deltaTime);
			transform.localRotation = Quaternion.Euler(Vector3.MoveTowards(transform.localRotation.eulerAngles, Quaternion.Euler(_eat_angle,-180.0f,0.0f).eulerAngles, 
			8.0f*speed*Time.deltaTime).x,-180.0f, 0.0f);
		}
		if(target.accel.is_acceled==false && target.is_eating==false)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, _init_offset, speed*Time.deltaTime);
			transform.localRotation = Quaternion.Euler(Vector3.MoveTowards(transform.localRotation.eulerAngles, Quaternion.Euler(_init_angle,0.0f,0.0f).eulerAngles, 
			speed*Time.deltaTime).x, 0.0f, 0.0f);
		}
	}
}
