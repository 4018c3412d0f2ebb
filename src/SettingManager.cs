using UnityEngine;

public class SettingManager : MonoBehaviour
{
    public static SettingManager Instance;

    public GameObject PausePanel;
    public bool PausePanelIsOn;

    void Awake()
    {
        Instance = this;
    }

    // The pause button passes true, the pause panel's resume button false.
    public void SetPausePanel(bool isOn)
    {
        PausePanelIsOn = isOn;
        PausePanel.SetActive(isOn);
        Time.timeScale = isOn ? 0 : 1;
    }
}
