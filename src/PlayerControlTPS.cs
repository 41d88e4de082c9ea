/*
 * Moves a Rigidbody player relative to the main camera using on-screen joystick axes, and sets the
 * Run and Jump animator flags. Update reads input, turns _rotate toward the move direction and
 * pushes the body, capping speed on each axis. Jump requires a ground raycast hit and a two-second
 * cooldown that FixedUpdate advances. Setting End stops the pushing force, but input and turning
 * continue.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody))]
public class PlayerControlTPS : MonoBehaviour
{
    [SerializeField] private Transform _rotate;
    [SerializeField] private float _speed = 1.5f;
    [SerializeField] private float _acceleration = 100f;
    [SerializeField] private float _jumpForce = 10f;
    [SerializeField] private float _jumpDistance = 1.2f;
    [SerializeField] private bool _end;

    public bool End
    {
        get => _end;
        set => _end = value;
    }


    private Vector3 _direction;
    private float _h;
    private float _v;
    private int _layerMask;
    private Rigidbody _body;
    private float _rotationY;
    private float _rotationX;
    private float _currTime = 0f;
    private float _maxTime = 2f;

    private Animator _animation;
    private bool _run;
    private bool _jump;
    private bool _time = true;



    private void Start()
    {
        _end = false;
        _animation = GetComponent<Animator>();

        _body = GetComponent<Rigidbody>();
        _body.freezeRotation = true;
        gameObject.tag = "Player";

        // The << operator binds tighter than |, so on layer 8 the mask is 256 | 4 = 260. Inverting
        // it makes the ground ray ignore the player's own layer and layer 2.
        _layerMask = 1 << gameObject.layer | 4;
        _layerMask = ~_layerMask;
    }

    private void FixedUpdate()
    {
     
        _animation.SetBool("Run", _run);
        _animation.SetBool("Jump", _jump);

        // _time starts true, which holds the cooldown full so the first jump is allowed. Once Jump
        // clears it, the Jump flag is dropped on the next step and _currTime counts up until it
        // reaches _maxTime again.
        if (_time == false)
        {   
            _jump = false;
            _currTime += Time.deltaTime;
        }
        else
        {
            _currTime = _maxTime;
        }

    }


    private bool GetJump()
    {
        bool getJump = false;

        RaycastHit hit;
        var ray = new Ray(transform.position, Vector3.down);

        if (Physics.Raycast(ray, out hit, _jumpDistance, _layerMask))
        {
            getJump = true;
        }

        return getJump;
    }

    private void Update()
    {


        if (_end==false)
        {
            // _direction is still the value computed on the previous frame, because input is read
            // further down.
            _body.AddForce(_direction.normalized * _acceleration * _body.mass * _speed);
            // x and z are capped separately, so a diagonal run can reach about 1.41 times _speed.
            // For example, with _speed 1.5, an x velocity of -2 becomes -1.5.
            if (Mathf.Abs(_body.velocity.x) > _speed)
            {
                _body.velocity = new Vector3(Mathf.Sign(_body.velocity.x) * _speed, _body.velocity.y, _body.velocity.z);
            }
            if (Mathf.Abs(_body.velocity.z) > _speed)
            {
                _body.velocity = new Vector3(_body.velocity.x, _body.velocity.y, Mathf.Sign(_body.velocity.z) * _speed);
            }
        }


        _h = CnControls.CnInputManager.GetAxis("Horizontal");
        _v = CnControls.CnInputManager.GetAxis("Vertical");
        _direction = new Vector3(_h, 0f, _v);
        _direction = Camera.main.transform.TransformDirection(_direction);
        // Dropping y keeps movement flat even when the camera pitches down.
        _direction = new Vector3(_direction.x, 0f, _direction.z);

        //проверка по движению - если есть, то бежим в эту сторону
        if (Mathf.Abs(_v) > 0 ||Mathf.Abs(_h) > 0)
        {
            if(_jump == false)
            {
                _run = true;
            }
            _rotate.rotation = Quaternion.Lerp(_rotate.rotation, Quaternion.LookRotation(_direction), 10f * Time.deltaTime);
        }
        else
        {
            _run = false;
        }

        Debug.DrawRay(transform.position, Vector3.down * _jumpDistance,  Color.red);
    }

    public void Jump()
    {
        if (_currTime >= _maxTime && GetJump())
        {
            //анимация прыжка - если мы еще НЕ прыгаем!
            _jump = true;
            // The Vector2 converts to (0, _jumpForce, 0), so horizontal velocity is zeroed at
            // take-off.
            _body.velocity = new Vector2(0, _jumpForce);
            _currTime = 0;
            _time = false;
        }
    }

    public void UP()
    {
        if(_animation.enabled == false)
        {
            
        }
    }

}
