/*
 * Shows frames per second in this object's Text component, averaged over each updateInterval
 * seconds and coloured by speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDFPS3DText : MonoBehaviour
{
public float updateInterval = 0.5f;
private float accum        = 0;
private int frames         = 0;
private float timeleft;


private GameObject player;

void Start()
{
timeleft = updateInterval;
player=GameObject.Find("RabbitPlayer2");
}

void Update()
{
if (Time.deltaTime == 0) return;
timeleft -= Time.deltaTime;
// Each frame adds its own rate scaled by timeScale; at timeScale 1, 30 frames of 1/60 s give accum
// 1800 and fps 60.
accum += Time.timeScale / Time.deltaTime;
++frames;

// Interval ended - update GUI text and start new interval
if( timeleft <= 0.0 )
{
float fps = accum/frames;
string format = System.String.Format("{0:F2} FPS",fps);
GetComponent<Text>().text = format;

if(fps < 15)
GetComponent<Text>().color = Color.red;
else if(fps < 25)
GetComponent<Text>().color = Color.yellow;
else
GetComponent<Text>().color = Color.green; 
timeleft = updateInterval;
accum = 0.0f;
frames = 0;
}
}
}
