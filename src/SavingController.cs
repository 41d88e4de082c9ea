/*
 * Runs a two-step rescue task. Start copies the task description from the pause panel into an
 * on-screen label and clears it after _timeShowingTask seconds. PickedUp ticks the first status
 * check once, and RatIsSaved ticks the second and ends the level through LevelUI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SavingController : MonoBehaviour
{
    [SerializeField]
    private Text _textTask;

    [SerializeField]
    private Text [] _textsStatus;

    [SerializeField]
    private GameObject [] _checksStatus;

    [SerializeField]
    private Transform[] rat_targets;

    [SerializeField]
    private Transform save_zone_target;

    [SerializeField]
    private Transform save_zone;

    [SerializeField]
    private string _task1;

    [SerializeField]
    private string _task2;

    // Время показа информации
    [SerializeField]
    private float _timeShowingTask = 1.0f;

    private bool saved = false;

    private void Start()
    {
        _textTask.gameObject.SetActive(true);

        // Пишем иформацию о задании
        string level = null;
        // The scene's canvas may have either name; if neither exists, the lookup below throws.
        if (null != GameObject.Find("Canvas"))
            level = "Canvas";
        else
            level = "Canvas (1)";
        var textDesc = GameObject.Find(level).transform.Find("Panel_Pause/SavingDesc/Destription").GetComponent<Text>().text;

        _textTask.text = textDesc;

        _textsStatus[0].text = "找到毒老鼠";
        _textsStatus[1].text = "带到绿色区域";

        // Запускаем выполнение задания
        StartCoroutine(ShowTask());
    }

    public void SetTargets(Transform _rat_dead)
    {
        // The integer Random.Range excludes its maximum, so with three targets the index is 0, 1
        // or 2; an empty array throws.
        int index = Random.Range(0, rat_targets.Length);
        _rat_dead.position = rat_targets[index].position;
        save_zone.position = save_zone_target.position;
    }


    public void PickedUp()
    {
        // Если посыл уже схвачен, выходим
        if (saved)
            return;
        // пишем условие
        _textTask.text = "带到绿色区域";
        // ставим Чек статусу
        _checksStatus[0].SetActive(true);
        // запускаем показ задания
        saved = true;
        StartCoroutine(ShowTask());
    }


    public void RatIsSaved()
    {
        // Чекаем второй статус 
        _checksStatus[1].SetActive(true);
        // Оканчиваем уровень
        FindObjectOfType<LevelUI>().SetVictory();
    }

    // Показ задания на определенное время
    private IEnumerator ShowTask()
    {
        // Ждем заданное время
        yield return new WaitForSeconds(_timeShowingTask);
        _textTask.text = string.Empty;
    }
}
