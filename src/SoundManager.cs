/*
 * Keeps one persistent sound player across scenes that plays the click, sound and end clips
 * through a single AudioSource, so starting one clip replaces the one playing. It stores the mute
 * choice in the "sound" preference, where 0 means on and any other value means muted.
 */
using UnityEngine;
 

 public class SoundManager : MonoBehaviour{  
     public static SoundManager instance;  
     
     public AudioClip sound;
     public AudioClip click; 
     public AudioClip end; 

     public AudioSource soundS;
  
     void Awake(){  
         // Called before the duplicate check, so a second copy is also marked persistent and then
         // destroyed.
         DontDestroyOnLoad(gameObject);  
    
         if (instance == null){  
             instance = this;  
          }else if (instance != this){  
             Destroy(gameObject);  
        }  
    }  
	
    void Start () { 
              soundS.clip = click;

        if(PlayerPrefs.GetInt("sound") == 0)
        {
            soundS.mute = false;
        }
        else
        {
            soundS.mute = true;
        }
       
       
}	

	public void SoundOnOFF(bool yn)
	{ 
        soundS.mute = yn;

        if(yn == false)
        {
            PlayerPrefs.SetInt("sound", 0);
        }
        else
        {
             PlayerPrefs.SetInt("sound", 2);
        }
	}

    public void Sound()
    {
        soundS.clip = sound;
        soundS.Play();
    }

    public void Click()
    {
        soundS.clip = click;
        soundS.Play();
    }

    public void End()
    {
        soundS.clip = end;
        soundS.Play();
    }
}
