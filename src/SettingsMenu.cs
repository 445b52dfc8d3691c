/*
 * Fills a resolution dropdown from the screen's supported resolutions, preselects the current one,
 * and applies the fullscreen and resolution choices.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SettingsMenu : MonoBehaviour
{
    public Resolution[] resolutions;
    public TMP_Dropdown resolutionDrop;
    
    // Start is called before the first frame update
    void Start()
    {
        resolutions = Screen.resolutions;

        resolutionDrop.ClearOptions();

        List<string> options = new List<string>();

        int currentres = 0;

        // Dropdown option i is built from resolutions[i], so setres can map a dropdown index
        // straight back to the array.
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + " x " + resolutions[i].height;
            options.Add(option);

            // When several entries share the current width and height, such as different refresh
            // rates, the last match becomes the selection.
            if (resolutions[i].width == Screen.currentResolution.width && resolutions[i].height == Screen.currentResolution.height)
            {
                currentres = i;
            }
        }

        resolutionDrop.AddOptions(options);
        resolutionDrop.value = currentres;
        resolutionDrop.RefreshShownValue();
    }

    public void SetFullscreen(bool isfullscreen)
    {
        Screen.fullScreen = isfullscreen;
    }

    /// <summary>
    /// Keeps the current fullscreen setting while changing the size.
    /// </summary>
    public void setres(int resindex)
    {
        Resolution res = resolutions[resindex];
        Screen.SetResolution(res.width, res.height, Screen.fullScreen);
    }
}
