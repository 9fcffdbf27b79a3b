using UnityEngine;

public class PanelQR : MonoBehaviour
{
    public static PanelQR instance;

    public UILabel lbResult;

    private void Awake()
    {
        instance = this;
    }

    public void Start()
    {
        lbResult.text = "";
    }

    /// <summary>
    /// The scanner hands its code back as this message.
    /// </summary>
    private void OnScanned(string code)
    {
        lbResult.text = PanelQuests.instance.QuestUpdate(code);
    }
}
