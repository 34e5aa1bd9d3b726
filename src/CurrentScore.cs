/*
 * Animates a floating score label. Every text change plays a pop-up. On finish, the label gains a
 * "+" prefix, waits, then fades out while sliding to the main score's position. It then asks
 * GameUI to refresh the score and destroys itself. Initialize must supply the main score's
 * transform before the finish animation starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CurrentScore : MonoBehaviour
{
    [SerializeField] private float pauseTimer = 0.5f;
    [SerializeField] private float animationTimer = 0.2f;

    private RectTransform rectTransform;
    private RectTransform mainScore;
    private Text currentScoreText;
    private TextPopUp textPopUp;
    private Vector3 startPosition;
    private GameUI gameUI;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        currentScoreText = GetComponent<Text>();
        textPopUp = GetComponent<TextPopUp>();
        gameUI = FindObjectOfType<GameUI>();
        startPosition = rectTransform.anchoredPosition;
    }

    public void Initialize(RectTransform mainScoreToSet)
    {
        mainScore = mainScoreToSet;
    }

    public string Text
    {
        get => currentScoreText.text;
        set
        {
            currentScoreText.text = value;
            textPopUp.PopUp();
        }
    }

    public void ProcessFinishAnimation()
    {
        // The change goes through the property setter, so adding the prefix also plays a pop-up.
        Text = "+" + Text;
        StartCoroutine(FadeAndMoveToScore());
    }

    private IEnumerator FadeAndMoveToScore()
    {
        yield return new WaitForSeconds(pauseTimer);
        float t = 0f;
        Color startColor = currentScoreText.color;
        do
        {
            t += Time.deltaTime;
            // Alpha falls from 1 to 0 as t reaches animationTimer.
            currentScoreText.color = new Color(startColor.r, startColor.g, startColor.b, 1f - t / animationTimer);
            // With animationTimer 0.2, at t = 0.05 the label is a quarter of the way to the main
            // score.
            rectTransform.anchoredPosition = Vector3.Lerp(startPosition, mainScore.anchoredPosition, t / animationTimer);
            yield return new WaitForFixedUpdate();
        }
        while (t < animationTimer);

        gameUI.UpdateScore();
        Destroy(gameObject);
    }
}
