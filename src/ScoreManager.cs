/*
 * Adds up points and declares a win once the total reaches the generator's total_count, setting
 * WLSystem.Win and showing the win text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    [SerializeField]
    public Generator generator;
    private WLSystem wlsystem;
    public Text countText;
    public Text winText;

    private int _totalScore;

    // Start is called before the first frame update
    void Start()
    {
        this.wlsystem = FindObjectOfType<WLSystem>();
        this._totalScore = 0;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetCountText(int points)
    {
        this.TotalScore += points;
        // With total_count 10, adding 4, 4 and then 2 triggers the win on the third call.
        if (this.TotalScore >= this.generator.total_count)
        {
            this.wlsystem.Win = true;
            winText.text = "You Win!";
        }
    }

    public int TotalScore { get => _totalScore; set => _totalScore = value; }
}
