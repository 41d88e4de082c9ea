/*
 * Drives a CharacterController character from CnControls input. The horizontal axis turns the
 * body, the vertical axis moves it along its facing, and a short downward raycast decides whether
 * a jump is allowed or gravity applies. The flags is_dead, is_eating and is_disabled stop all
 * input handling in Update. RatSave slows the rat through SetMoveSpeedMult, and its IsCarrying
 * state blocks the Accelerator. Start caches components and animator hashes, places the rat at
 * init_pos and starts the squeak loop, so other calls need Start to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using CnControls;
using calvolor.services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(CharacterController))]

public class Rat : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    public float moveSpeed = 6.0f;
    public float moveSpeedCargo = 0.8f;
    public float move_speed_cargo_mult = 0.6f;
    public float rotSpeed = 15.0f;
    public float gravity = -9.8f;
    public float terminalVelocity = -50.0f;
    public float minFall = -1.5f;
    /// <summary>
    /// Whole seconds that DoPisk waits between squeaks.
    /// </summary>
    public int time_pisk = 3;

    [SerializeField]
    private AudioService audio_service;

    private WLSystem wlsystem;

    /// <summary>
    /// With an offset of 8 and a count of 5, DoPisk picks from clips 8 to 12.
    /// </summary>
    private int pisk_offs = 8;
    private int pisk_count = 5;

    public RatStats stats;
    /// <summary>
    /// Only the horizontal axis is scaled by this, so it changes turn rate and the animator speed
    /// but not forward speed.
    /// </summary>
    private float sens;

    private Vector3 prev_pos;
    /// <summary>
    /// Base speed times the last multiplier given to SetMoveSpeedMult; Update uses it for both the
    /// motion and the animator.
    /// </summary>
    private float _current_move_speed;

    [SerializeField]
    private Transform init_pos;

    /// <summary>
    /// Vertical velocity kept across frames so gravity can build up while airborne.
    /// </summary>
    private float _vertSpeed;
    private ControllerColliderHit _contact;
    public RatSave _ratSave;
    private CharacterController _charController;
    private Animator _animator;

    private int anim_speed;
    private int anim_speed_mult;
    private int anim_jump;

    public Accelerator accel;

    public bool is_eating;
    public bool is_dead;
    public bool is_disabled;

    public Text countText;
    public Text winText;
    public int count;

    void Start()
    {
        _vertSpeed = minFall;
        _current_move_speed = moveSpeed;
        _ratSave = this.GetComponent<RatSave>();
        _charController = GetComponent<CharacterController>();
        _animator = GetComponent<Animator>();
        accel = GetComponent<Accelerator>();
        stats = new RatStats();
        is_eating = false;
        is_dead = false;

        sens = PlayerPrefs.GetFloat("Sens_Value", 1f);
        audio_service = ServiceManager.GetInstance().GetService<AudioService>();
        StartCoroutine(DoPisk());
        wlsystem = FindObjectOfType<WLSystem>();

        this.anim_speed = Animator.StringToHash("Speed");
        this.anim_speed_mult = Animator.StringToHash("SpeedMult");
        this.anim_jump = Animator.StringToHash("Jumping");
        // Needs init_pos set in the inspector; the rat starts at its pose.
        this.transform.position = init_pos.position;
        this.transform.rotation = init_pos.rotation;

        this.count = 0;
    }

    public void SetMoveSpeedMult(float mult)
    {
        // For example, moveSpeed 6 and mult 0.5 give 3; passing 1 restores the full speed.
        _current_move_speed = moveSpeed * mult;
    }

    private void FixedUpdate ()
    {
    }

    void Update()
    {
        // While eating (two seconds, see DoEat), dead or disabled, the rat takes no input and does
        // not move or fall.
        if (this.is_dead || this.is_eating || is_disabled)
        {
            return ;
        }

        if (CnInputManager.GetButtonDown("Accel"))
        {
            // Acceleration can only start or stop while RatSave is absent or not carrying.
            if (_ratSave == null || _ratSave.IsCarrying == false)
            {
                if (accel.is_acceled == false && accel.can_accel)
                {
                    _animator.SetBool("Accel", true);
                    accel.StartAccelerate();
                }
            }
        }

        if (CnInputManager.GetButtonUp("Accel"))
        {
            if (_ratSave == null || _ratSave.IsCarrying == false)
            {
                if (accel.is_acceled)
                {
                    _animator.SetBool("Accel", false);
                    accel.StopAccelerate();
                }
            }
        }

        // dir only feeds the animator speed and carries the vertical speed; the actual motion is
        // built further down.
        Vector3 dir = Vector3.zero;
        var h = CnInputManager.GetAxis("Horizontal") * sens;
        var v = CnInputManager.GetAxis("Vertical");

        if (h != 0 || v != 0)
        {
            dir.x = h * _current_move_speed;
            dir.z = v * _current_move_speed;
            // Diagonal input cannot exceed the current speed: h=1 and v=1 at speed 6 give (6,0,6),
            // which is clamped to length 6.
            dir = Vector3.ClampMagnitude(dir, _current_move_speed);
        }

        // Sends the squared speed, so the clamped example above sends 36.
        _animator.SetFloat(this.anim_speed, dir.sqrMagnitude);
        var speed_mult = _current_move_speed / this.moveSpeed;
        // At the cargo multiplier 0.5 the value is 0.5, halved to 0.25 while accelerating.
        _animator.SetFloat(this.anim_speed_mult, accel.is_acceled ? speed_mult / 2f : speed_mult);
        bool hitGround = false;
        // The ground test is skipped while rising, so a jump is not cancelled by the ground still
        // being close under the rat.
        if (_vertSpeed < 0 && Physics.Raycast(transform.position, Vector3.down, out var hit))
        {
            float maxDist = .5f;
            hitGround = hit.distance <= maxDist;  // important!
        }
        if (hitGround)
        {
            if (CnInputManager.GetButtonDown("Jump"))
            {
                audio_service.PlaySound(true, "Прыжок крысы", false, audio_service._clips[18]);
                _vertSpeed = stats.jump_speed;
            }
            else
            {
                // A small constant downward speed keeps the controller pressed onto the ground
                // between frames.
                _vertSpeed = minFall;
                _animator.SetBool(this.anim_jump, false);
            }
        }
        else
        {
            // Gravity is scaled fivefold, giving -49 per second with the default value, and the
            // fall speed is capped at terminalVelocity.
            _vertSpeed += (gravity * 5) * Time.deltaTime;
            if (_vertSpeed < terminalVelocity)
            {
                _vertSpeed = terminalVelocity;
            }

            if (_contact != null) // not standing on ground and colliding with something
            {
                _animator.SetBool(this.anim_jump, true);
            }
        }
        dir.y = _vertSpeed;
        // Full stick turns 90 degrees per second, scaled by sens.
        transform.Rotate(0f, h * 90f * Time.deltaTime, 0f);
        Vector3 moveDir = transform.TransformDirection(Vector3.forward);
        // Backward input gives negative speed, so the rat reverses along its facing.
        var deltaMoveSpeed = _current_move_speed * v;
        Vector3 motion = moveDir * deltaMoveSpeed;
        motion.y = dir.y;
        motion *= Time.deltaTime;

        _charController.Move(motion);
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Remembers the last collider hit during Move, and Update uses it to decide whether to
        // show the jump animation.
        _contact = hit;
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Pick Ups"))
        {
            count += 1;
            SetCountText();
        }
    }

    public void SetCountText()
    {
        // Win text appears once ten or more pickups have been touched.
        if (count >= 10)
        {
            winText.text = "You Win!";
        }
    }

    public void Eat()
    {
        print("eat ");
        this._animator.SetTrigger("Eat");
        this.accel.StopAccelerate();
        // One of three clip indices is chosen at random, and the sound name gets the number 1 to 3
        // that matches it.
        int[] idx_s = {7, 14, 15};
        var i = UnityEngine.Random.Range(0, idx_s.Length);
        calvolor.services.AudioClip clip = audio_service._clips[idx_s[i]];
        audio_service.PlaySound(true, "Еда " + (i + 1), false, 5f, clip);
        this.StartCoroutine(this.DoEat());
    }

    /// <summary>
    /// Holds is_eating true for two seconds, which freezes Update.
    /// </summary>
    IEnumerator DoEat()
    {
        this.is_eating = true;
        yield return new WaitForSeconds(2f);
        this.is_eating = false;
    }

    public void Die()
    {
        if (this.is_disabled) {
            return;
        }
        // Setting is_dead also ends the squeak loop once its current wait finishes.
        this.is_dead = true;
        this._animator.SetTrigger("Dead");
        FindObjectOfType<LevelUI>().SetLose("dead");
    }

    IEnumerator DoPisk()
    {
        while (!this.is_dead)
        {
            yield return new WaitForSeconds(this.time_pisk);
            int i = UnityEngine.Random.Range(1, pisk_count + 1);
            audio_service.PlaySound(true, "Писк крысы " + i, false, audio_service._clips[pisk_offs + i - 1]);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
    }
}
