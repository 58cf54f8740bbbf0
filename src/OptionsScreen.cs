using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Options screen, instantiated by GameController. The Music and Sound switches set the saved
/// flags and the volumes they stand for; Close removes the screen.
/// </summary>
public class OptionsScreen : MonoBehaviour
{
    public Toggle MusicToggle;
    public Toggle SoundToggle;

    void Start()
    {
        MusicToggle.isOn = GlobalVars.Music == 1;
        SoundToggle.isOn = GlobalVars.Sound == 1;
    }

    public void CLICK_Music()
    {
        GlobalVars.Music = MusicToggle.isOn ? 1 : 0;
        GlobalVars.MusicVolume = GlobalVars.Music;
        GlobalVars.Save();
    }

    public void CLICK_Sound()
    {
        GlobalVars.Sound = SoundToggle.isOn ? 1 : 0;
        GlobalVars.SoundVolume = GlobalVars.Sound;
        GlobalVars.Save();
    }

    public void CLICK_Close()
    {
        Destroy(gameObject);
    }
}
