using UnityEngine;
using UnityEngine.UI;

public class TimerUI : MonoBehaviour
{
    public float time;
    public Text timeText;

    void Update()
    {
        time = Mathf.Max(time - Time.deltaTime, 0);
        timeText.text = ((int)time).ToString();
    }
}
