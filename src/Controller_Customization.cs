/*
 * Finds the Model and View by inspector-set tags at Start, leaves only panel 0 of the view active,
 * and loads the Menu scene when the back button is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Controller_Customization : MonoBehaviour
{
    [SerializeField] string _modelTag;
    Model _model;
    [SerializeField] string _viewTag;
    View _view;

    void Start()
    {
        _model = GameObject.FindGameObjectWithTag(_modelTag).GetComponent<Model>();
        _view = GameObject.FindGameObjectWithTag(_viewTag).GetComponent<View>();
        _view.PanelActiveAll(true);
        _view.PanelActiveOne(0);
    }

    void Update()
    {
        
    }
    public void OnButtonBackToMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
