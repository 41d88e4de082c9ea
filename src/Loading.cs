/*
 * Shows this scene for _time seconds, then a coroutine started in Start loads the scene at build
 * index 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Loading : MonoBehaviour
{


    [SerializeField]
    private float _time;

    private void Start()
    {
        StartCoroutine(StartLoading());
    }



    private IEnumerator StartLoading()
    {
        yield return new WaitForSeconds(_time);
        SceneManager.LoadScene(3);
    }
}
