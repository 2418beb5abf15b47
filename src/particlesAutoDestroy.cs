/*
 * Destroys its object four seconds after it is enabled, and mutes its sound unless the stored
 * sound preference is 0.
 */
using UnityEngine;

public class particlesAutoDestroy : MonoBehaviour
{
    public AudioSource bang;
    public AudioClip ballDie;

    void Start()
    {
        if(PlayerPrefs.GetInt("sound") == 0)
        {
            bang.mute = false;
        }
        else
        {
            bang.mute = true;
        }
    }


    private void OnEnable()
    {
        Destroy(this.gameObject, 4);
    }
}
