using UnityEngine;

/// <summary>
/// The rate prompt on "Canvas-TopBar". It links itself to the saver's rate record, and each of its
/// buttons closes it and saves the answer.
/// </summary>
public class RateUIManager : MonoBehaviour
{
    [SerializeField]
    private GameObject rateWindow;

    private RateManager rate;

    /// <summary>
    /// The saver starts only once, so back in Home the new top bar links itself.
    /// </summary>
    private void Start()
    {
        if (DataSaver.Instance.rate != null)
        {
            SetRate();
        }
    }

    public void SetRate()
    {
        rate = DataSaver.Instance.rate;
        rate.SetUI(this);
    }

    internal void Open()
    {
        rateWindow.SetActive(true);
    }

    public void RateNow()
    {
        rate.rated = true;
        Application.OpenURL("market://details?id=com.example.tabletopsoccer");
        Close();
    }

    public void Later()
    {
        Close();
    }

    public void Never()
    {
        rate.neverAsk = true;
        Close();
    }

    private void Close()
    {
        rateWindow.SetActive(false);
        DataSaver.Instance.SavePlayerData();
    }
}
