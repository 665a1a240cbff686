/*
 * Holds a notification title and message; its start and pause handlers are empty.
 */
using UnityEngine;

public class scr_Notification : MonoBehaviour
{
    string title = "Clean the Beach!";
    string content = "Clean the Beach and get rewarded!";

    void Start ()
    {

    }

    void OnApplicationPause(bool isPause)
    {
    }
}
