/*
 * Main menu controller that loads scenes by name, keeps run-wide stat bonuses and the volume
 * setting, and plays the menu music. The bonus counters, levelController and volumeSliderValue are
 * static, so they keep their values across scene loads. Awake zeroes the counters each time the
 * menu scene loads, then restores the slider from the stored volume. StatRandomizer needs no menu
 * instance and raises one random bonus, while the Plus buttons raise a chosen bonus up to a cap
 * and refresh the stats text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class MainMenu : MonoBehaviour
{
    public static int levelController = 0;

    public static string statUpgraded;

    public static int damagePlus = 0;
    public static int speedPlus = 0;
    public static int hpPlus = 0;
    public Slider volumeSlider;

    public TextMeshProUGUI statsController;

    public AudioMixer audioMixer;
    public static float volumeSliderValue = -10;



    void Awake()
    {
        // Reset runs first, so any bonuses earned in earlier scenes are dropped whenever the menu
        // loads.
        ResetStats();
        volumeSlider.value = volumeSliderValue;
    }

    private void Start()
    {
        FindObjectOfType<AudioManager>().Play("MenuTheme");
    }



    public void ResetStats()
    {
        levelController = 0;
        damagePlus = 0;
        speedPlus = 0;
        hpPlus = 0;
    }

    public void LoadTutorial1()
    {
        SceneManager.LoadScene("Level 1 Tutorial");
        
    }
    public void LoadTutorial2()
    {
        SceneManager.LoadScene("Level 2 Tutorial");
    }
    public void LoadTutorial3()
    {
        SceneManager.LoadScene("Level 3 Tutorial");

    }
    public void LoadTutorial4()
    {
        SceneManager.LoadScene("Level 4 Tutorial");
    }
    public void LoadTutorial5()
    {
        SceneManager.LoadScene("Level 5 Tutorial");
    }

    public void LoadTutorial6()
    {
        SceneManager.LoadScene("Level 6 Tutorial");
    }

    public void LoadStandard()
    {
        levelController = 1;
        // With int arguments Random.Range excludes the upper bound, so this draws 1, 2 or 3, one
        // per scene.
        int random = Random.Range(1,4);
        switch (random)
        {
            case 1:
                SceneManager.LoadScene("Level 1_1");
                break;
            case 2:
                SceneManager.LoadScene("Level 1_2");
                break;
            case 3:
                SceneManager.LoadScene("Level 1_3");
                break;
            default:
                SceneManager.LoadScene("Menu");
                break;
        }
    }

    public void Load1_1()
    {
        SceneManager.LoadScene("Level 1_1");
    }
    public void Load1_2()
    {
        SceneManager.LoadScene("Level 1_2");
    }
    public void Load1_3()
    {
        SceneManager.LoadScene("Level 1_3");
    }
    public void Load2_1()
    {
        SceneManager.LoadScene("Level 2_1");
    }
    public void Load2_2()
    {
        SceneManager.LoadScene("Level 2_2");
    }
    public void Load2_3()
    {
        SceneManager.LoadScene("Level 2_3");
    }
    public void Load3_1()
    {
        SceneManager.LoadScene("Level 3_1");
    }
    public void Load3_2()
    {
        SceneManager.LoadScene("Level 3_2");
    }
    public void Load3_3()
    {
        SceneManager.LoadScene("Level 3_3");
    }

    public void QuitGame()
    {
        Debug.Log("Quit");
        Application.Quit();
    }

    /// <summary>
    /// Returns the number drawn, and statUpgraded names the stat raised so callers can show it.
    /// </summary>
    public static int StatRandomizer()
    {
        int random = Random.Range(1, 4);
        switch (random)
        {
            case 1:
                hpPlus++;
                statUpgraded = "health";
                break;
            case 2:
                speedPlus++;
                statUpgraded = "speed";
                break;
            case 3:
                damagePlus++;
                statUpgraded = "damage";
                break;
            default:
                statUpgraded = "error";
                break;
        }

        return random;
    }

    public void PlusHP()
    {
        // Caps the shown total, bonus plus base 3, below 10: with hpPlus 5 the test is 5+1+3=9, so
        // it rises to 6 and shows 9; at 6 the test gives 10 and it stays. Speed and damage use
        // bases 2 and 1, capping their bonuses at 7 and 8.
        if (hpPlus + 1 + 3 < 10)
        {
            hpPlus++;
        }
        UpdateStatsText();
    }
    public void PlusSpeed()
    {
        if (speedPlus + 1 + 2 < 10)
        {
            speedPlus++;
        }
        UpdateStatsText();
    }
    public void PlusDamage()
    {
        if (damagePlus + 1 + 1 < 10)
        {
            damagePlus++;
        }
        UpdateStatsText();
    }
    public void UpdateStatsText()
    {
        // Three lines: health, speed and damage, each shown as base plus bonus.
        statsController.text = (hpPlus + 3)+"\n"+(speedPlus + 2) + "\n" + (damagePlus + 1);
    }

    public void SetVolume (float volume)
    {
        // Without an assigned mixer the value is neither applied nor stored.
        if(audioMixer)
        {
            audioMixer.SetFloat("volume", volume);
            volumeSliderValue = volume;
        }
        
    }
}
