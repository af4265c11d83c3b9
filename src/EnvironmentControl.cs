using UnityEngine;

/// <summary>
/// Sets up the scene's surroundings when the game starts: the background waits for the run.
/// </summary>
public class EnvironmentControl : MonoBehaviour
{
    public static EnvironmentControl Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        BackgroundControl.Instance.StopMove();
    }
}
