/*
 * Decides at startup whether MainScene may load. It loads at once when high contrast is off and
 * the VisualFXSetting registry value is 1, missing or unreadable. Otherwise it shows panels whose
 * buttons call native routines or open the performance options dialog. Those actions set
 * checkStart, and LateUpdate then polls the registry every frame until the value is 1. After a
 * pause, or at the end of ChangeVsIE, a 15-second timer shows manual-change instructions if
 * polling has not yet succeeded.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class WindowsThemeManager : MonoBehaviour
{
    [DllImport("SmurApi.dll")]
    private static extern void TurnOffHighContrast();
    [DllImport("SmurApi.dll")]
    private static extern void SetVisualSettings(int _currentId);

    public Text loadingText;
    public bool checkStart;

    public GameObject wrongVSPanel;
    public GameObject highContrastPanel;

    public GameObject manuallyChangePanel;
    public Button changeVSBttn;
    public Button changeHCBttn;
    public Button quitBttn;
    public Button quitBttn2;
    public Button acceptManuallyChangeBttn;
    public Button openSettingsBttn;

    /// <summary>
    /// Set by CheckStart when a problem panel is shown. If neither flag is set, MainScene loads
    /// immediately.
    /// </summary>
    private bool changeHighContrast = false;
    private bool changeVS = false;

    /// <summary>
    /// The value read at startup, handed back to the native SetVisualSettings.
    /// </summary>
    private int currentWrongVSID = 0;

    private void Start()
    {
        changeVSBttn.onClick.AddListener(delegate { ChangeVisualSettings(); });
        changeHCBttn.onClick.AddListener(delegate { ChangeHighContrast(); });
        acceptManuallyChangeBttn.onClick.AddListener(delegate
        {
            manuallyChangePanel.SetActive(false);
            SceneManager.LoadScene("MainScene");
        });
        openSettingsBttn.onClick.AddListener(delegate
        {
            Process.Start("SystemPropertiesPerformance.exe");
        });
        quitBttn.onClick.AddListener(delegate
       {
           Application.Quit();
       });
        quitBttn2.onClick.AddListener(delegate
        {
            Application.Quit();
        });

        loadingText.text = "LOADING WALLPAPER...";

        Screen.SetResolution(1280, 720, false);
        
        CheckStart();
    }


    private void LateUpdate()
    {
        // Polls only after a change was requested. Clearing checkStart on success makes the scene
        // load just once.
        if (checkStart)
        {
            try
            {
                object visualFXSetting = Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\VisualEffects", "VisualFXSetting", null);
                // The int cast throws if the value is not a boxed int. The catch logs the error
                // and polling retries next frame.
                if (visualFXSetting != null && (int)visualFXSetting == 1)
                {
                    checkStart = false;
                    wrongVSPanel.SetActive(false);
                    SceneManager.LoadScene("MainScene");
                }
            }
            catch (System.Exception _e)
            {
                Debug.LogException(_e);
            }
        }
    }

    /// <summary>
    /// If polling still has not passed after 15 seconds, shows the manual panel and reopens the
    /// dialog.
    /// </summary>
    IEnumerator CheckChangedSettings()
    {
        yield return new WaitForSeconds(15f);
        if (checkStart)
        {
            manuallyChangePanel.SetActive(true);
            Process.Start("SystemPropertiesPerformance.exe");
        }
    }

    /// <summary>
    /// Unity calls this on both pause and resume, so each call starts another timer.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        StartCoroutine(CheckChangedSettings());
    }

    public void CheckStart()
    {
        // In the editor both checks are skipped and the scene loads directly.
        if (!Application.isEditor)
        {
            if (System.Windows.Forms.SystemInformation.HighContrast)
            {
                highContrastPanel.SetActive(true);
                changeHighContrast = true;
            }

            try
            {
                // On any exception here the error is logged and changeVS stays false, so the scene
                // still loads unless high contrast is on.
                object visualFXSetting = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\VisualEffects", false).GetValue("VisualFXSetting");
                if (visualFXSetting != null && (int)visualFXSetting != 1)
                {
                    currentWrongVSID = (int)visualFXSetting;
                    wrongVSPanel.SetActive(true);

                    changeVS = true;

                    VSSingleton.Instance.wrongSettings = true;
                }
            }
            catch (System.Exception _e)
            {
                Debug.LogException(_e);
            }
        }

        if (!changeHighContrast && !changeVS)
        {
            SceneManager.LoadScene("MainScene");
        }
    }

    void ChangeVisualSettings()
    {
        wrongVSPanel.SetActive(false);
        loadingText.text = "CHANGING VISUAL SETTINGS...";
        StartCoroutine(ChangeVsIE());
    }

    /// <summary>
    /// Polling watches only VisualFXSetting, so if that value is already 1 the scene loads on the
    /// next LateUpdate.
    /// </summary>
    void ChangeHighContrast()
    {
        highContrastPanel.SetActive(false);
        loadingText.text = "CHANGING VISUAL SETTINGS...";
        checkStart = true;
        TurnOffHighContrast();
    }

    IEnumerator ChangeVsIE()
    {
        loadingText.text = "CHANGING VISUAL SETTINGS...";

        Process.Start("SystemPropertiesPerformance.exe");

        // Waits half a second after launching the dialog before the native call, then four seconds
        // more before polling starts.
        yield return new WaitForSeconds(0.5f);

        SetVisualSettings(currentWrongVSID);

        yield return new WaitForSeconds(4f);

        checkStart = true;

        StartCoroutine(CheckChangedSettings());

        loadingText.text = "CHECKING...";
    }
}
