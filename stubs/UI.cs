// Stand-in for Unity's UI and event-system modules (UnityEngine.UI, UnityEngine.EventSystems):
// plain components holding what the game sets and reads; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        [SerializeField] private float m_value;

        public float value
        {
            get => m_value;
            set => m_value = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}

namespace UnityEngine.EventSystems
{
    // The scripts import this namespace; nothing in it is called.
    public class EventSystem : Behaviour
    {
    }
}
