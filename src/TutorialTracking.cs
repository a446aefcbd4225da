/*
 * Records progress through a fixed sequence of ten tutorial steps, from loading through opening a
 * pack and choosing a chapa to starting a tournament. Each AdvanceTuto call marks the next step as
 * done, in order. Once all ten are marked, further calls only count up missionsInARow.
 */
using System.Collections.Generic;

using UnityEngine;

public class TutorialTracking{

    /// <summary>
    /// Index of the next step to mark. It runs from 0 to 10 and never goes back.
    /// </summary>
    private int tutoStep;
    List<EventTracked> trackingSteps;

    private int missionsInARow;



    /// <summary>
    /// One named step. Its result string changes from "FALSE" to "TRUE" when the step happens.
    /// </summary>
    class EventTracked
    {
        string eventName;
        string result;

        public EventTracked(string name)
        {
            eventName = name;
            result = "FALSE";
        }

        public void DoEvent()
        {
            result = "TRUE";
        }
    }

    public TutorialTracking()
    {
        tutoStep = 0;
        trackingSteps = new List<EventTracked>();

        missionsInARow = 0;
        trackingSteps.Add(new EventTracked("Loaded"));
        trackingSteps.Add(new EventTracked("Shop_Button"));
        trackingSteps.Add(new EventTracked("Buy_Sobre"));
        trackingSteps.Add(new EventTracked("Open_Sobre"));
        trackingSteps.Add(new EventTracked("Collect_Chapa"));
        trackingSteps.Add(new EventTracked("Catalogo_Button"));
        trackingSteps.Add(new EventTracked("Select_Chapa"));
        trackingSteps.Add(new EventTracked("Back_Button"));
        trackingSteps.Add(new EventTracked("Tournament_Button"));
        trackingSteps.Add(new EventTracked("Play_Tournament"));

    }

    public void AdvanceTuto()
    {
        // Steps are marked strictly in list order, whichever event actually occurred. The bound of
        // 10 matches the number of steps added in the constructor.
        if (tutoStep < 10)
        {
            trackingSteps[tutoStep].DoEvent();
            tutoStep++;
        }
        else
        {
            missionsInARow++;
        }
    }

    public void SendTrackingEvents(int reason)
    {
        
    }
    
}
