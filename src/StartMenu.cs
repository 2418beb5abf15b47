/*
 * Drives the start menu by showing the settings panel, toggling sound through SoundManager,
 * keeping the button sprite in step with the stored preference, and loading the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartMenu : MonoBehaviour {

    public GameObject setting;
    public GameObject leaderButton;

    public Image soundBut;
    public Sprite sON;
    public Sprite sOFF;




	void Update () {
       

    }



    public void SoundOnOFF()
    {

        if(soundBut.sprite == sON)
        {
            SoundManager.instance.SoundOnOFF(true);
            soundBut.sprite = sOFF;

            
       
        }
        else
        {
            // Mute does not stop playback, so the click started here is heard once the next call
            // unmutes the source.
            SoundManager.instance.Click();
            SoundManager.instance.SoundOnOFF(false);
            soundBut.sprite = sON;

           
           
        }

      

       
    }



    

    public void SetingsOnOff(bool yN)
    {
        setting.SetActive(yN);


        if(PlayerPrefs.GetInt("sound") == 0)
        {
            soundBut.sprite = sON;
        
        }
        else
        {
            soundBut.sprite = sOFF;
        }

        


    }



    public void startgame()
    {
        SceneManager.LoadScene("game");
    }



    








}
