using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Rate-the-app record: when the prompt was last shown (or the record began), whether the player
/// rated, and whether they asked never to be asked again. The prompt comes back once a day.
/// </summary>
public class RateManager
{
    internal DateTime date;
    internal bool rated;
    internal bool neverAsk;

    private RateUIManager ui;

    public RateManager(DateTime date, bool rated, bool neverAsk)
    {
        this.date = date;
        this.rated = rated;
        this.neverAsk = neverAsk;
    }

    public bool CheckShowWindow()
    {
        return !rated && !neverAsk && (DateTime.UtcNow - date).TotalDays >= 1;
    }

    /// <summary>
    /// Opens the prompt of the Home top bar and counts the day from now.
    /// </summary>
    public void ShowWindow()
    {
        if (ui != null)
        {
            date = DateTime.UtcNow;
            ui.Open();
        }
    }

    /// <summary>
    /// Lets the payout finish on screen before asking.
    /// </summary>
    public IEnumerator StartCeck()
    {
        yield return new WaitForSeconds(1f);
        if (CheckShowWindow())
        {
            ShowWindow();
        }
    }

    internal void SetUI(RateUIManager ui)
    {
        this.ui = ui;
    }
}
