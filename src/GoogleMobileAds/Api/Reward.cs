/*
 * Event data for a reward, holding its type string and numeric amount.
 */
namespace GoogleMobileAds.Api
{
    using System;

    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}
