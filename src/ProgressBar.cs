/*
 * Fills a row of UI image sections one at a time. A coroutine copies GameData.SectionProgress into
 * the current section's fillAmount on each frame while continueDisplayProgress is set.
 * MoveToNextSection advances the shared GameData.CurrentSectionIndex, fills the finished section
 * completely and starts on the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [SerializeField] private List<Image> sections;

    private Image currentSection;

    private GameData gameData;
    private bool continueDisplayProgress;
    /// <summary>
    /// StopShowingProgress and MoveToNextSection stop this coroutine, so one must already have been
    /// started by ShowProgressOfCurrentSection.
    /// </summary>
    private Coroutine showingProgress;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();

        EraseSections();

        currentSection = sections[0];
    }

    public void Deactivate()
    {
        EraseSections();
        gameObject.SetActive(false);
    }

    public void EraseSections()
    {
        // Resets the displayed section only; GameData.CurrentSectionIndex is left as it is.
        currentSection = sections[0];
        foreach (var section in sections)
        {
            section.fillAmount = 0f;
        }
    }

    public void MoveToNextSection()
    {
        gameData.CurrentSectionIndex++;
        StopCoroutine(showingProgress);
        SetCurrentSectionPassed();
        // CurrentSectionIndex must stay below sections.Count.
        currentSection = sections[gameData.CurrentSectionIndex];
        ShowProgressOfCurrentSection();
    }

    public void SetCurrentSectionPassed()
    {
        currentSection.fillAmount = 1f;
    }

    public void StartShowingProgress()
    {
        EraseSections();
        continueDisplayProgress = true;
        ShowProgressOfCurrentSection();
    }

    public void ContinueShowingProgressOnContinue()
    {
        continueDisplayProgress = true;
        ShowProgressOfCurrentSection();
    }

    public void StopShowingProgress()
    {
        continueDisplayProgress = false;
        StopCoroutine(showingProgress);
    }

    public void ShowProgressOfCurrentSection()
    {
        currentSection.fillAmount = 0f;
        showingProgress = StartCoroutine(ShowingProgressCoroutine());
    }

    IEnumerator ShowingProgressCoroutine()
    {
        // Because this is a do-while, at least one update runs even if the flag is already false.
        do
        {
            currentSection.fillAmount = gameData.SectionProgress;
            yield return new WaitForEndOfFrame();
        }
        while (continueDisplayProgress);
    }

}
