using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

public class HPPlayer : MonoBehaviour {
    private FirstPersonController _FPC;

    private int _hp;

    WLSystem _dead;

    [SerializeField] private Image _hpBar;
    [SerializeField] private Text _hpText;

    [SerializeField] AudioClip _stepSounds;
    [SerializeField] AudioClip _jumpSounds;

    private float _currHP;

    public int HP { set { _hp = value; } get { return _hp; } }

    // Start is called before the first frame update
    void Start() {
        // Needs an object tagged "Player" to exist when this starts.
        _FPC = GameObject.FindGameObjectWithTag("Player").GetComponent<FirstPersonController>();
        // WLSystem is looked up on this object or a parent.
        _dead = GetComponentInParent<WLSystem>();
        _hp = 100;
        _hpText.text = "HP: " + _hp + "/100";
    }

    // Update is called once per frame
    void Update() {

        // Sounds are requested only while a FirstPersonController was found: steps while moving, the
        // jump on the Jump press.
        if (_FPC && (CnControls.CnInputManager.GetAxis("Horizontal") != 0 || CnControls.CnInputManager.GetAxis("Vertical") != 0))
            calvolor.services.ServiceManager.GetInstance().GetService<calvolor.services.AudioService>().PlaySound(true, "Step", false, _stepSounds);
        if (_FPC && CnControls.CnInputManager.GetButtonDown("Jump"))
            calvolor.services.ServiceManager.GetInstance().GetService<calvolor.services.AudioService>().PlaySound(true, "Jump", false, _jumpSounds);

        _currHP = _hp;
        _hpText.text = "HP: " + _hp + "/100";
        // _currHP is a float so the division keeps the fraction; 75 HP gives a fill of 0.75, where
        // integer division would give 0.
        _hpBar.fillAmount = _currHP / 100;
        // Runs every frame, so Dead is set again for as long as HP stays at zero or below.
        if (_hp <= 0)
        {
            _dead.Dead = true;
        }

    }
}
