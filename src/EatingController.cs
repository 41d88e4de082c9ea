/*
 * Runs the eating task. On start it shows the task text, copied from the pause panel, for a short
 * time. It then shuffles the spawn points and a pool of the four item prefabs, and instantiates
 * two of each item at points grouped by four. Eaten is called with an item type: it bumps that
 * type's counter, refreshes and pulses its status text, ticks its check once the target is met,
 * and declares victory through LevelUI when all four targets are met. Reshuffle must run before
 * SpawnItems, because SpawnItems reads the lists Reshuffle fills.
 */
using System.Collections;
using System.Collections.Generic;
using calvolor.services;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EatingController : MonoBehaviour {
    AudioService audio_service;

    private int sound_offs;


    [SerializeField] private Text[] _textsStatus;
    [SerializeField] private GameObject[] _checksStatus;
    [SerializeField] private Text _textTask;
    [SerializeField] private string _task1;


    [SerializeField] private Transform[] spawn_points;
    [SerializeField] private float _timeShowingTask = 1f;
    public List<Transform> spawn_objects;

    [Header("Item 1")]
    [SerializeField] private Transform item1;
    [SerializeField] private int num_spawn_items1;
    [SerializeField] private int num_topick_items1;
    private int num_picked_items1;
    private int _eatThingsCount;

    [Header("Item 2")]
    [SerializeField] private Transform item2;
    [SerializeField] private int num_spawn_items2;
    [SerializeField] private int num_topick_items2;
    private int num_picked_items2;

    [Header("Item 3")]
    [SerializeField] private Transform item3;
    [SerializeField] private int num_spawn_items3;
    [SerializeField] private int num_topick_items3;
    private int num_picked_items3;

    [Header("Item 4")]
    [SerializeField] private Transform item4;
    [SerializeField] private int num_spawn_items4;
    [SerializeField] private int num_topick_items4;
    private int num_picked_items4;



    /// <summary>
    /// num_int is how many point groups SpawnItems fills and points_int is the size of each group.
    /// max_points_int is both how many items go into each group and how many copies of each prefab
    /// the pool gets.
    /// </summary>
    private int num_int=4;
    private int points_int=4;
    private int max_points_int=2;

    private int sound_count = 2;
    
    // Start is called before the first frame update
    private void Start() {
        _textTask.gameObject.SetActive(true);
        // The scene's canvas may carry either name. The task text is read from the pause panel
        // description under it, so that path must exist or the lookup fails before the text is
        // set.
        string canvasName = (null != GameObject.Find("Canvas") ? "Canvas" : "Canvas (1)");
        string task = GameObject.Find(canvasName).transform.Find("Panel_Pause/EatingDesc/Destription").GetComponent<Text>().text;
        _textTask.text = task;

        // Counters start at zero, so a target of 3 reads 0 / 3. Indexes 0 to 3 match Bread,
        // Cheese, Meat and Carrot in Eaten.
        _textsStatus[0].text=num_picked_items1+" / "+num_topick_items1;
        _textsStatus[1].text=num_picked_items2+" / "+num_topick_items2;
        _textsStatus[2].text=num_picked_items3+" / "+num_topick_items3;
        _textsStatus[3].text=num_picked_items4+" / "+num_topick_items4;

        // ShowTask clears the text after _timeShowingTask seconds, 1 by default.
        StartCoroutine(ShowTask());

        audio_service=ServiceManager.GetInstance().GetService<AudioService>();
        // The list is created here, so Reshuffle and SpawnItems must come after this line.
        spawn_objects=new List<Transform>();

        Reshuffle();
        SpawnItems();
    }
    private IEnumerator ShowTask() {
        yield return new WaitForSeconds(_timeShowingTask);

        _textTask.text=string.Empty;
    }

    /// <summary>
    /// A type outside the four cases changes no counter and only runs the win check.
    /// </summary>
    public void Eaten(PickableItem.ItemType type) {
        switch(type) {
            case PickableItem.ItemType.Bread:
            num_picked_items1++;
            _textsStatus[0].text=num_picked_items1+" / "+num_topick_items1;
            _textsStatus[0].GetComponent<ElementScaler>().StartScale();

            // Because the test is >=, picking more than the target keeps the check shown.
            if(num_picked_items1>=num_topick_items1) 
                _checksStatus[0].SetActive(true);
            break;
            case PickableItem.ItemType.Cheese:
            num_picked_items2++;
            _textsStatus[1].text=num_picked_items2+" / "+num_topick_items2;
            _textsStatus[1].GetComponent<ElementScaler>().StartScale();
            if(num_picked_items2>=num_topick_items2)
                _checksStatus[1].SetActive(true);
            break;
            case PickableItem.ItemType.Meat:
            num_picked_items3++;
            _textsStatus[2].text=num_picked_items3+" / "+num_topick_items3;
            _textsStatus[2].GetComponent<ElementScaler>().StartScale();
            if(num_picked_items3>=num_topick_items3) 
                _checksStatus[2].SetActive(true);
            break;
            case PickableItem.ItemType.Carrot:
            num_picked_items4++;
            _textsStatus[3].text=num_picked_items4+" / "+num_topick_items4;
            _textsStatus[3].GetComponent<ElementScaler>().StartScale();
            if(num_picked_items4>=num_topick_items4) 
                _checksStatus[3].SetActive(true);
            break;
        }

        // CheckWin needs all four counters at their targets, so a target of zero counts as met
        // from the start.
        if(CheckWin()) {
            FindObjectOfType<LevelUI>().SetVictory();
        }
    }
    private bool CheckWin() {
        return num_picked_items1>=num_topick_items1 && num_picked_items2>=num_topick_items2 && num_picked_items3>=num_topick_items3 &&
    num_picked_items4>=num_topick_items4;
    }
    /// <summary>
    /// Spawn points are shuffled only within consecutive groups of points_int, so each group keeps
    /// its own points; with 4, any of points 0-3 can move into the first max_points_int places,
    /// which are the ones spawned at.
    /// </summary>
    private void Reshuffle() {
        // Integer division drops a trailing partial group. For example, 14 points give 3 shuffled
        // groups, and points 12 and 13 keep their order.
        int length=spawn_points.Length/points_int;
        for(int indn=0;indn<length;indn++) {
            for(int in5=0;in5<max_points_int/2;in5++) {
                // The upper bound of Random.Range is exclusive, so for indn 2 both picks fall in 8
                // to 11. Equal picks leave the group unchanged.
                int in1=Random.Range(points_int*indn,points_int*(indn+1));
                int in2=Random.Range(points_int*indn,points_int*(indn+1));
                Transform tr=spawn_points[in1];
                spawn_points[in1]=spawn_points[in2];
                spawn_points[in2]=tr;
            }
        }

        // Builds a pool of 4 * max_points_int prefabs, two of each item with the default 2, in a
        // fixed order. The next loop mixes it with as many random pair swaps as there are entries.
        for(int n=0;n<max_points_int;n++) {
            spawn_objects.Add(item1);
            spawn_objects.Add(item2);
            spawn_objects.Add(item3);
            spawn_objects.Add(item4);
        }
        for(int n=0;n<4*max_points_int;n++) {
            int in1=Random.Range(0,4*max_points_int);
            int in2=Random.Range(0,4*max_points_int);

            Transform tr=spawn_objects[in1];
            spawn_objects[in1]=spawn_objects[in2];
            spawn_objects[in2]=tr;
        }

    }
    private void SpawnItems() {
        int[] numbers=new int[num_int];
        for(int n=0;n<num_int;n++) {
            numbers[n]=n;
        }

        for(int n=0;n<num_int;n++) {
            int in1=Random.Range(0,num_int);
            int in2=Random.Range(0,num_int);

            int ind_in=numbers[in1];
            numbers[in1]=numbers[in2];
            numbers[in2]=ind_in;
        }

        int i=0;
        // Each group in1 uses its first max_points_int points. With 4 and 2 these are points 0, 1,
        // 4, 5, 8, 9, 12 and 13, consuming the 8 pooled prefabs in order, so spawn_points needs at
        // least 14 entries.
        for(int in1=0;in1<num_int;in1++) {
            for(int in2=0;in2<max_points_int;in2++) {
                // Each copy keeps its prefab's rotation; only the position comes from the point.
                Quaternion rot=spawn_objects[i].rotation;
                Instantiate(spawn_objects[i++],spawn_points[in1*points_int+in2].position,rot);
            }
        }
    }
}
