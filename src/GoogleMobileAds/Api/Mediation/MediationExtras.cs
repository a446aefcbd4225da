/*
 * Abstract base for mediation extras: a string dictionary that subclasses fill, plus the builder
 * class name each subclass supplies for Android and iOS.
 */
namespace GoogleMobileAds.Api.Mediation
{
    using System.Collections.Generic;

    public abstract class MediationExtras
    {
        public MediationExtras()
        {
            // Starts empty, so Extras is non-null unless a subclass replaces it.
            Extras = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Extras { get; protected set; }

        public abstract string AndroidMediationExtraBuilderClassName { get; }

        public abstract string IOSMediationExtraBuilderClassName { get; }
    }
}
