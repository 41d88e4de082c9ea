/*
 * Unity component holding an inspector-set key and public methods for showing and hiding banners.
 */
using UnityEngine;

public class AdsInitialize : MonoBehaviour
{

    [SerializeField] string _appKey;

    void Start()
    {
    }

    void RequestBanner()
    {
    }

    public void Show()
    {

    }

    public void ShowBanner()
    {
    }

    public void HideBanner()
    {
    }

}
