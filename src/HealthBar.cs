using UnityEngine;
using TMPro;

public class HealthBar : MonoBehaviour {

    public TextMeshProUGUI hpText;
	

    /// <summary>
    /// Shows the number as given, with no clamping or max value.
    /// </summary>
    public void SetHealth(int currentHealth){
        // change text to current hp
        hpText.text = currentHealth.ToString();
    }
}
