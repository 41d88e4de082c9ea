/*
 * Wraps four inspector-filled lists of panels, buttons, images and texts, so controllers can show,
 * hide or change UI elements by index. Indexes follow the list order set in the inspector, so the
 * controllers' panel numbers depend on it. An out-of-range index throws from the list indexer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class View : MonoBehaviour
{
    [SerializeField] List<GameObject> _panels;
    [SerializeField] List<GameObject> _buttons;
    [SerializeField] List<GameObject> _images;
    [SerializeField] List<GameObject> _texts;

    public List<GameObject> Panels { get => _panels; set => _panels = value; }
    public List<GameObject> Buttons { get => _buttons; set => _buttons = value; }
    public List<GameObject> Images { get => _images; set => _images = value; }
    public List<GameObject> Texts { get => _texts; set => _texts = value; }

    public bool PanelActive(int index, bool active)
    {
        _panels[index].SetActive(active);
        // Returns the requested flag unchanged.
        return active;
    }
    public void PanelActiveAll(bool active)
    {
        // i <= Count - 1 behaves as i < Count, so an empty list skips the loop.
        for (int i = 0; i <= _panels.Count - 1; i++)
        {
            _panels[i].SetActive(active);
        }
    }
    public void PanelActiveOne(int index)
    {
        // Deactivates every panel before enabling the chosen one, so only that panel in the list
        // stays active.
        for (int i = 0; i <= _panels.Count - 1; i++)
        {
            _panels[i].SetActive(false);
        }
        _panels[index].SetActive(true);
    }

    public bool ButtonActive(int index, bool active)
    {
        _buttons[index].SetActive(active);
        return active;
    }
    public void ButtonActiveAll(bool active)
    {
        for (int i = 0; i <= _buttons.Count - 1; i++)
        {
            _buttons[i].SetActive(active);
        }
    }

    public bool ImageActive(int index, bool active)
    {
        _images[index].SetActive(active);
        return active;
    }
    public void ImageActiveAll(bool active)
    {
        for (int i = 0; i <= _images.Count - 1; i++)
        {
            _images[i].SetActive(active);
        }
    }
    public void ImageChange(int index, Sprite image)
    {
        // Needs a UI Image component on the listed object, because GetComponent returns null
        // otherwise and the sprite assignment throws.
        Image temp = _images[index].GetComponent<Image>();
        temp.sprite = image;
    }

    public bool TextActive(int index, bool active)
    {
        _texts[index].SetActive(active);
        return active;
    }
    public void TextActiveAll(bool active)
    {
        for (int i = 0; i <= _texts.Count - 1; i++)
        {
            _texts[i].SetActive(active);
        }
    }
    public void TextChange(int index, string text)
    {
        Text temp = _texts[index].GetComponent<Text>();
        temp.text = text;
    }
    public void TextClear(int index)
    {
        Text temp = _texts[index].GetComponent<Text>();
        // Clears the text by writing an empty string and leaves the object active.
        temp.text = string.Empty;
    }
}
