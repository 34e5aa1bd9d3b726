/*
 * Keeps one score holder across scene loads; a later duplicate destroys its own GameObject in
 * Awake.
 */
using UnityEngine;

public class ProtectedScore : MonoBehaviour
{
    [SerializeField] private int score;
    
    public int Score { get => score; set => score = value; }
    
    void Awake()
    {
        Singleton();
    }

    private void Singleton()
    {
        if (FindObjectsOfType<ProtectedScore>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(this);
        }
    }
}
