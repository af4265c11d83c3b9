using UnityEngine;

/// <summary>
/// Which layer of the UI receives taps. Nothing blocks the HUD buttons; the guide sets its own
/// layer while it shows and gives the normal layer back when tapped.
/// </summary>
public class EventLayerController : MonoBehaviour {

    public static EventLayerController Instance;

    private EventLayer eventLayer = EventLayer.Normal;

    void Awake() {
        Instance = this;
    }

    public void SetEventLayer(EventLayer layer) {
        eventLayer = layer;
    }

    public EventLayer GetEventLayer() {
        return eventLayer;
    }
}
