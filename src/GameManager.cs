using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the player and the game's shared state, plays system sounds and shows the 2D controller
/// and the game-over screen.
/// </summary>
public class GameManager : MonoBehaviour {

    public static GameManager Instance;

    public GameObject player;
    public GameObject controller2D;
    public GameObject gameOverScreen;

    public bool hiden;
    public bool caught;
    public bool canMove = true;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Plays the clip on the manager's own AudioSource.
    /// </summary>
    public void SystemPlayBack(AudioClip clip)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = clip;
        source.Play();
    }

    /// <summary>
    /// Shows or hides the on-screen 2D controller.
    /// </summary>
    public void Controller2DEnable(bool enable)
    {
        controller2D.SetActive(enable);
    }

    /// <summary>
    /// After delay seconds sets obj active again; a "Zomb" also gets its stats reset.
    /// </summary>
    public void Activate(float delay, GameObject obj, string kind)
    {
        StartCoroutine(ActivateCoroutine(delay, obj, kind));
    }

    IEnumerator ActivateCoroutine(float delay, GameObject obj, string kind)
    {
        yield return new WaitForSeconds(delay);
        obj.SetActive(true);
        if (kind == "Zomb") obj.GetComponent<ZombieManager>().ResetStats();
    }

    /// <summary>
    /// Shows the game-over screen.
    /// </summary>
    public void GameOver()
    {
        gameOverScreen.SetActive(true);
    }
}
