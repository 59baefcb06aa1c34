// Stand-in for the product licence. It always refuses: every access flag of every financial year
// is false, there is no key and no setting that turns a flag on.
namespace Jalsano.WebLicense
{
    public enum Access
    {
        UBIapiintegration,
        IBenefit,
        UCOapiintegration,
        SBIPartnership,
        CanbankApiIntegration,
        KotakBank,
        CanBankApiICICiIntegration,
        AxisBank,
        UnionBank,
        Syndicate,
        OBC,
        Corporationbank,
        JKbank,
        TamilnaduMercantileBank,
        BankofMaharastra,
        ABConceptFlag
    }
}

namespace Jalsano.WebLicense.BusinessLayer
{
    public class License
    {
        public FeatureList Features { get; } = new FeatureList();
    }

    public class FeatureList
    {
        public Feature this[string financialYear]
        {
            get { return new Feature(); }
        }
    }

    public class Feature
    {
        public AccessControlList AccessControls { get; } = new AccessControlList();
    }

    public class AccessControlList
    {
        public bool this[Jalsano.WebLicense.Access access]
        {
            get { return false; }
        }
    }
}
