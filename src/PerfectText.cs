/*
 * Animates a spawned praise label. It pops up on Start, waits pauseTimer seconds, then shrinks to
 * zero scale while sliding its anchored position to the target over animTimer seconds. At the end
 * it asks GameUI to play the current-score finish animation and destroys itself.
 * InitializeAndStart supplies the text, color and target that the coroutine uses.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PerfectText : MonoBehaviour
{
   [SerializeField] private float animTimer = 0.5f;
   [SerializeField] private float pauseTimer = 0.5f;

   private RectTransform moveTo;
   private GameUI gameUI;
   
   private RectTransform rectTransform;
   private TMP_Text perfectText;
   private TextPopUp textPopUp;

   private void Awake()
   {
      rectTransform = GetComponent<RectTransform>();
      perfectText = GetComponent<TMP_Text>();
      textPopUp = GetComponent<TextPopUp>();
      gameUI = FindObjectOfType<GameUI>();
   }

   private void Start()
   {
      textPopUp.PopUp();
   }

   public void InitializeAndStart(string text, Color color, RectTransform moveToPoint)
   {
      perfectText.text = text;
      perfectText.color = color;
      moveTo = moveToPoint;
      StartAnim();
   }

   private void StartAnim()
   {
      StartCoroutine(AnimatePerfect());
   }

   private IEnumerator AnimatePerfect()
   {
      yield return new WaitForSeconds(pauseTimer);
      
      // Start values are captured after the pause, so the slide begins from wherever the label is
      // at that moment.
      var baseScale = rectTransform.localScale;
      var baseAnchoredPos = rectTransform.anchoredPosition;
      var t = 0f;
      do
      {
         t += Time.deltaTime;
         // t / animTimer runs from 0 toward 1 and Lerp clamps it, so the last step lands exactly
         // on zero scale and on the target even if t overshoots.
         rectTransform.localScale = Vector3.Lerp(baseScale, Vector2.zero, t / animTimer);
         rectTransform.anchoredPosition = Vector3.Lerp(baseAnchoredPos, moveTo.anchoredPosition, t / animTimer);
            
         yield return new WaitForFixedUpdate();
      } while (t < animTimer);
      gameUI.ProcessCurrentScoreAnim();
      Destroy(gameObject);
   }
}
