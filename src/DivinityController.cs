/*
 * Drives a divinity character through its coming, rolling, cursing and leaving animations. It
 * shows one malus icon while cursing and, after leaving, clears all icons and tells the
 * GameController. The Play methods each pick a voice clip from a serialized VoiceDialog array,
 * play it on the shared AudioSource and send the matching subtitle to the SubtitilesManager. That
 * manager is not set in Awake, so SetSubtitileManager must run before any Play method.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Tables;
using UnityEngine.Localization;

public class DivinityController : MonoBehaviour
{
    [SerializeField] private GameObject game;
    private SubtitilesManager subtitilesManager;
    [SerializeField] private string stringTableName;
    [SerializeField] private VoiceDialog[] confusionVoices;
    [SerializeField] private VoiceDialog[] slowVoices;
    [SerializeField] private VoiceDialog[] fogVoices;
    [SerializeField] private VoiceDialog[] deathVoices;
    [SerializeField] private VoiceDialog[] pointsVoices;
    [SerializeField] private Image iconConfusion;
    [SerializeField] private Image iconFog;
    [SerializeField] private Image iconSlow;
    private Animator animator;
    private AudioSource audioSource;
    
    void Awake ()
    {
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
    }
    
    public void SetSubtitileManager (SubtitilesManager subtitilesManager)
    {
        this.subtitilesManager = subtitilesManager;
    }
    
    void Start ()
    {
    }

    public void Pause ()
    {
        audioSource.Pause();
    }
    
    public void Continue ()
    {
        audioSource.Play();
    }

    public void DivinityIsComing ()
    {
        animator.SetTrigger("coming");
        // Invoke finds the method by its name string, so renaming rolling breaks this delay
        // without a compile error.
        Invoke("rolling", 0.5f);
    }

    

    private void rolling()
    {
        animator.SetTrigger("rolling");
    }

    /// <summary>
    /// malusId 0 shows the confusion icon, 1 shows slow and 2 shows fog. Any other id only fires
    /// the cursing trigger.
    /// </summary>
    public void DivinityIsCursing (int malusId)
    {
        animator.SetTrigger("cursing");
        switch(malusId)
        {
            case 0 :
                iconConfusion.enabled = true;
                break;
            case 1 :
                iconSlow.enabled = true;
                break;
            case 2 :
                iconFog.enabled = true;
                break;
            default :
                break;
        }
    }

    public void DivinityIsLeaving ()
    {
        animator.SetTrigger("leaving");
        // After 3 seconds divinityOut hides all three icons, so an icon shown by DivinityIsCursing
        // stays up until then.
        Invoke("divinityOut", 3);
    }

    private void divinityOut()
    {
        iconConfusion.enabled = false;
        iconSlow.enabled = false;
        iconFog.enabled = false;
        // The game object must carry a GameController for this call to succeed.
        game.GetComponent<GameController>().DivinityOut();
    }

    public void PlayConfusionMalus()
    {
        //play confusion voice
        int randomVoice = UnityEngine.Random.Range(0, confusionVoices.Length);
        audioSource.clip = confusionVoices[randomVoice].audio;
         // Each Play method replaces the clip on the one AudioSource, so a new voice cuts off the
         // one before it.
         audioSource.Play();
         subtitilesManager.PlaySubtitle(stringTableName, confusionVoices[randomVoice].subtitle);

    }
    public void PlayFogMalus()
    {
        int randomVoice = UnityEngine.Random.Range(0, fogVoices.Length);
        audioSource.clip = fogVoices[randomVoice].audio;
        audioSource.Play();
         subtitilesManager.PlaySubtitle(stringTableName, fogVoices[randomVoice].subtitle);


    }
    public void PlaySlowMalus()
    {
        int randomVoice = UnityEngine.Random.Range(0, slowVoices.Length);
        audioSource.clip = slowVoices[randomVoice].audio;
         audioSource.Play();
         subtitilesManager.PlaySubtitle(stringTableName, slowVoices[randomVoice].subtitle);


    
    }

    public void PlayDeathVoice()
    {
        int randomVoice = UnityEngine.Random.Range(0, deathVoices.Length);
        audioSource.clip = deathVoices[randomVoice].audio;
        audioSource.Play();
         subtitilesManager.PlaySubtitle(stringTableName, deathVoices[randomVoice].subtitle);

    }

    /// <summary>
    /// Finds a voice by subtitle key. A point of 5 looks for "Points5" and plays only the first
    /// match. If nothing matches, there is no audio and no subtitle.
    /// </summary>
    public void PlayPointsVoice(int point)
    {
        string pointString = "Points" + point.ToString();
        for (int i = 0; i < pointsVoices.Length; i++)
        {
            if (pointsVoices[i].subtitle.key == pointString)
            {
                subtitilesManager.PlaySubtitle(stringTableName, pointsVoices[i].subtitle);
                audioSource.clip = pointsVoices[i].audio;
                audioSource.Play();
                break;
            }
        }
    }
}
