/*
 * Station trigger. When an object with the player's name enters, it sets Control.Stantion. When
 * the last bonus wagon enters, it sets Miss_Stop and calls EndMision.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    public GameObject trainStart;
    public GameObject trainEnd;
    public bool exit;

    private void Start()
    {
        exit = false;
        trainStart = GameObject.Find("PLAYER");
        trainEnd = InitScript.Instance.BonusTrain[
            Global.train[Global.TrainSelect].vagoncount - 1].gameObject;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == trainStart.name)
        {
            exit = true;
            Control.Stantion = true;
        }
        else if (other.gameObject == trainEnd)
        {
            Control.Instance.Miss_Stop = true;
            Control.Instance.EndMision();
        }
    }
    
}
