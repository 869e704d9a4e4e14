/*
 * Drives the sound and music toggle buttons so each shows the sprite that matches its player's
 * mute state. It also starts the looping main theme at volume 0.2.
 */
using UnityEngine;
using UnityEngine.UI;


public class Sound : MonoBehaviour
{
    public Button btnSound;
    public Sprite soundEnabled;
    public Sprite soundDisabled;

    public Button btnMusic;
    public Sprite musicEnabled;
    public Sprite musicDisabled;

    public AudioClip mainTheme;

    // Start is called before the first frame update
    void Start()
    {
        // Two switches in a row leave the saved state as it was but make each button's sprite
        // match it.
        SwitchSound();
        SwitchSound();
        SwitchMusic();
        SwitchMusic();
        MusicPlayer.Instance().Play(mainTheme, true,true, 0.2f);
    }


    public void SwitchSound()
    {
        if(SoundPlayer.Instance().Switch())
        {
            btnSound.image.sprite = soundEnabled;
        }else
        {
            btnSound.image.sprite = soundDisabled;
        }
    }
    public void SwitchMusic()
    {
        if (MusicPlayer.Instance().Switch())
        {
            btnMusic.image.sprite = musicEnabled;
        }
        else
        {
            btnMusic.image.sprite = musicDisabled;
        }
    }
}
