using UnityEngine;

public class ImageLoadRotator : MonoBehaviour
{
    GameObject img;
    // Start is called before the first frame update
    void Start()
    {
        img = this.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // Issued once per frame, 20 degrees each (RotateBy counts full turns), so the turning
        // speed follows the frame rate.
        iTween.RotateBy(img, new Vector3(0, 0, 20f / 360f), 0);
    }
}
