using UnityEngine;
using UnityEngine.SceneManagement;

public class loading : MonoBehaviour
{
	/// <summary>
	/// A missing key reads as 0, so a first launch always opens GDPR.
	/// </summary>
	void Start ()
	{
		// A stored GDPR result means consent was already handled, so the GDPR scene is skipped.
		if (PlayerPrefs.GetInt("result_gdpr", 0) != 0)
        {
            SceneManager.LoadScene("AppodealDemo");
        }
		else
        {
            SceneManager.LoadScene("GDPR");
        }
	}
}
