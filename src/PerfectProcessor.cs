/*
 * Spawns a PerfectText prefab at spawnPoint and starts it with the text and color at the given
 * index, sending it toward perfectMoveTo.
 */
using UnityEngine;

public class PerfectProcessor : MonoBehaviour
{
    [SerializeField] private RectTransform spawnPoint;
    [SerializeField] private RectTransform perfectMoveTo;
    [SerializeField] private Transform perfectParent;
    
    [SerializeField] private Color[] colors;
    
    [SerializeField] private string[] texts;
    [SerializeField] private string newLineSymbol = "_";
    
    [SerializeField] private GameObject perfectTextPrefab;

    private PerfectText currentPerfect;

    public void SpawnPerfect(int index)
    {
        currentPerfect = Instantiate(perfectTextPrefab, spawnPoint.position, Quaternion.identity, perfectParent)
            .GetComponent<PerfectText>();
        // colors and texts are indexed together, so both arrays need an entry at index.
        currentPerfect.InitializeAndStart(SetNewLine(texts[index]), colors[index], perfectMoveTo);
    }

    private string SetNewLine(string text)
    {
        // With the default symbol, "ab_cd" becomes "ab" and "cd" on two lines.
        return text.Replace(newLineSymbol, "\n");
    }
}
