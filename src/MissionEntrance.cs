/*
 * Shows the mission button's badge image while any mission can be claimed, and opens the mission
 * dialog on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionEntrance : MonoBehaviour
{
    public Image img;

    public MissionEntrance()
    {

    }

    void Awake()
    {
        // Subscribing calls back at once, so the badge is correct from Awake on; OnDestroy removes
        // the same listener.
        MissionCenter.Instance.subscribeStatusChange(onMissionStatusChanged);
    }

    void OnDestroy()
    {
        MissionCenter.Instance.unsubscribeStatusChange(onMissionStatusChanged);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void onMissionStatusChanged(bool hasMissionComplete)
    {
        img.gameObject.SetActive(hasMissionComplete);
    }

    public void onClick()
    {
        DialogController.instance.ShowDialog(DialogType.Mission, DialogShow.REPLACE_CURRENT, string.Empty);
    }
}
