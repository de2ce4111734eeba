/*
 * Saves the game through the SerializationManager on the same object every Interval seconds and
 * shows JustSavedUI for three seconds after each save. If the static flag was set beforehand,
 * Start first loads saved progress, and OnDestroy clears the flag again.
 */
using UnityEngine;
using System.Collections;

public class AutoSaving : MonoBehaviour
{
    public GameObject JustSavedUI;

    private SerializationManager m_SerializationManager;
    public float Interval = 60f;

    public static bool ShouldLoadGameProgressOnStart { private get; set; }

    void Awake()
    {
        m_SerializationManager = GetComponent<SerializationManager>();
    }

    void Update()
    {
    }

    private IEnumerator Start()
    {
        JustSavedUI.SetActive(false);
        if (ShouldLoadGameProgressOnStart)
        {
            // Loading waits one frame after Start begins.
            yield return null;
            m_SerializationManager.LoadGame();
        }
        while (true)
        {
            // With the default of 60, the first save happens 60 seconds after start.
            yield return new WaitForSeconds(Interval);
            ForceSaveGame();
        }
    }

    public void ForceSaveGame()
    {
        m_SerializationManager.SaveGame();
        StartCoroutine(SaveMessageCoroutine());
    }

    private IEnumerator SaveMessageCoroutine()
    {
        JustSavedUI.SetActive(true);
        yield return new WaitForSeconds(3f);
        JustSavedUI.SetActive(false);
    }

    private void OnDestroy()
    {
        ShouldLoadGameProgressOnStart = false;
    }
}
