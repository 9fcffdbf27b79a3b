using UnityEngine;

/// <summary>
/// The Game3D view: the house of the selected team, one part for each quest it has done, seen
/// through the plain 3D camera or the AR camera.
/// </summary>
public class PanelAR : MonoBehaviour
{
    public static PanelAR instance;

    public GameObject house;
    public GameObject[] parts = new GameObject[24];

    // Layers are the house's floors, bottom first; the ones up to layer show.
    public GameObject[] layers;
    public int layer;

    public GameObject arCamera;
    public GameObject plainCamera;

    public bool arEnabled;

    private void Awake()
    {
        instance = this;
    }

    public void Enable()
    {
        string progress = Backend.teams[Backend.selectedTeam].progress;

        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].SetActive(progress[i] >= '1' && progress[i] <= '6');
        }

        layer = layers.Length - 1;
        ShowLayers();
        house.SetActive(true);
    }

    public void End()
    {
        house.SetActive(false);
        SwitchAR(false);
    }

    public void SwitchAR(bool on)
    {
        arEnabled = on;
        arCamera.SetActive(on);
        plainCamera.SetActive(!on);
    }

    public void SwitchLayer(bool isUp)
    {
        layer = Mathf.Clamp(layer + (isUp ? 1 : -1), 0, layers.Length - 1);
        ShowLayers();
    }

    private void ShowLayers()
    {
        for (int i = 0; i < layers.Length; i++)
        {
            layers[i].SetActive(i <= layer);
        }
    }
}
