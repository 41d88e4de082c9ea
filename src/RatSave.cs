/*
 * Lets the rat pick up and deliver a dead-rat target. Entering a "Dead Rat Area" enables the save
 * button. Pressing Fire1 inside that area parents the target to this rat, marks it as carrying and
 * slows Rat to cargo_speed_mult. Staying in a "RatDropArea" while carrying releases the target,
 * reports the save to the controller and restores full speed. Rat reads IsCarrying to block
 * acceleration.
 */
using CnControls;
using UnityEngine;
using UnityEngine.UI;



public class RatSave : MonoBehaviour
{
    [SerializeField]
    private Button save_btn;
    [SerializeField]
    private Transform target;
    public GameObject isEntered;
    [SerializeField]
    private SavingController _controller;

    private Rigidbody rb;

    private Rat rat_movement;

    private bool isCarrying;
    private float cargo_speed_mult = 0.5f;

    void Start()
    {
        this.rat_movement = GetComponent<Rat>();
        this.save_btn.interactable = false;
        // The target's parent is passed before any pickup, while the target is still attached to
        // it.
        _controller.SetTargets(this.target.parent);
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // The button changes only while nothing is carried, so leaving an area during a carry does
        // not affect it.
        if (other.gameObject.CompareTag("Dead Rat Area") && isCarrying == false)
        {
            save_btn.interactable = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Dead Rat Area")  && isCarrying == false)
        {
            save_btn.interactable = false;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("RatDropArea") && isCarrying == true)
        {
            if (_controller != null)
            {
                print("drop rat");
                // The drop is reported before the target is detached and speed is restored.
                _controller.RatIsSaved();
            }
            print("if 1");
            target.parent = null;
            isCarrying = false;
            this.rat_movement.SetMoveSpeedMult(1f);

        }
        // Fire1 has to be pressed during a frame in which the rat is still inside the area.
        if (other.gameObject.CompareTag("Dead Rat Area") && CnInputManager.GetButtonDown("Fire1"))
        {
            print("1");
            if (_controller != null)
            {
                _controller.PickedUp();
                save_btn.interactable = false;
                print("tags: " + other.gameObject.tag + " " + this.gameObject.tag);
                // Every child of the area's parent, the area itself included, takes this object's
                // tag, so those objects stop matching "Dead Rat Area" unless this object has that
                // same tag.
                foreach (Transform t in other.transform.parent)
                {
                    t.tag = this.gameObject.tag;
                }
            }
            print("if 2");
            target.parent = transform;
            // Fixed local pose of the carried target on the rat's body.
            target.localPosition = new Vector3(-0.47f, 1.09f, 0.06f);
            target.localRotation = Quaternion.Euler(0f, 0f, 180f);
            isCarrying = true;
            // The flag is cleared directly, and with IsCarrying true Rat ignores the Accel button
            // until the target is dropped.
            this.GetComponent<Accelerator>().is_acceled = false;
            this.rat_movement.SetMoveSpeedMult(this.cargo_speed_mult);
        }
    }


    private void OnCollisionEnter(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.CompareTag("Dead Rat") && CnInputManager.GetButtonDown("Fire1"))
        {
            if (CnInputManager.GetButtonDown("Fire1"))
                {
                    target.parent = transform;
                    target.localPosition = new Vector3(0f, 0.5f, 0f);
                    target.localRotation = Quaternion.Euler(0f, 90f, 180f);
                    isCarrying = true;
                }
        }
    }

    private void OnCollisionExit(Collision collisionInfo)
    {
        print("OnCollisionExit dead rat");
        // Re-parents the target at this offset when a dead rat stops touching while it is carried.
        if (collisionInfo.gameObject.CompareTag("Dead Rat") && isCarrying)
        {
            target.parent = transform;
            target.localPosition = new Vector3(0f, 0.5f, 0f);
            target.localRotation = Quaternion.Euler(0f, 90f, 180f);
        }
    }


    public bool IsCarrying { get => isCarrying; set => isCarrying = value; }
}
